using System;
using System.Collections;
using System.Runtime.Serialization;
using LoCoL.Exceptions;

namespace LoCoL.Collections
{
	/// <summary>
	/// Автоматные воздействия, независящие от входных
	/// переменных и внутренних состояний автоматов.
	/// </summary>
	[Serializable]
	public class AutomatonActionArray : IEnumerable, IChangeable, ISerializable
	{
		ArrayList m_Array;

		/// <summary>
		/// Создает экземпляр класса.
		/// </summary>
		public AutomatonActionArray()
		{
			m_Array = new ArrayList();
		}

		/// <summary>
		///  Создает экземпляр класса. и устанавливает начальные действия.
		/// </summary>
		public AutomatonActionArray( params IAutomatonAction[] actions )
		{
			m_Array = new ArrayList();

			foreach ( IAutomatonAction a in actions )
				Add( a );
		}

		/// <summary>
		/// Создает экземпляр класса. и устанавливает начальные действия.
		/// </summary>
		/// <param name="actions">Автоматные дейтсвия.</param>
		public AutomatonActionArray( AutomatonActionArray actions )
		{
			// Shallow copy: the new array shares the same action objects but can be changed
			// independently.
			m_Array = (ArrayList) actions.m_Array.Clone();
		}

		/// <summary>
		/// Создает экземпляр объекта, извлека из потока его состояние..
		/// </summary>
		/// <param name="info">Информация.</param>
		/// <param name="context">Контекст.</param>
		protected AutomatonActionArray( SerializationInfo info, StreamingContext context )
		{
			// Every serialized member is read back as an action, so MemberCount must equal the
			// number of "Value_i" entries.
			m_Array = new ArrayList();
			
			for ( int i = 0; i < info.MemberCount; i++ )
			{
				IAutomatonAction action = (IAutomatonAction) info.GetValue( "Value_" + i, typeof( object ) );
				// Goes through Add, but no handler is attached yet during deserialization, so no
				// Changed event fires.
				Add( action );
			}
		}

		/// <summary>
		/// Saves the state of this object to the stream.
		/// </summary>
		/// <param name="info">Information.</param>
		/// <param name="context">Context.</param>
		public virtual void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			int j = 0;
			foreach(IAutomatonAction value in m_Array) {
				info.AddValue( "Value_" + j,  value);
				++j;
			}
		}

		/// <summary>
		/// Возвращает копию экземпляра данного класса.
		/// </summary>
		public AutomatonActionArray Clone()
		{
			return new AutomatonActionArray( this );
		}


		/// <summary>
		/// Выполнение автоматных воздействий.
		/// </summary>
		/// <param name="automaton">Автомат, который выполняет воздействия.</param>
		public void DoActions( Automaton automaton )
		{
			// Actions run in insertion order; a null element, which Add permits, would throw here.
			foreach ( IAutomatonAction a in this )
				a.DoAction( automaton );
		}

		/// <summary>
		/// Очищает коллекцию.
		/// </summary>
		public void Clear()
		{
			m_Array.Clear();
			RaiseChangedEvent( this, ChangedEventArgs.Empty );
		}

		/// <summary>
		/// Добавляет автоматное действие в конец коллекции.
		/// </summary>
		/// <param name="action">Автоматное действие для добавления в конец
		/// коллекции. Значение может быть равно null.</param>
		/// <returns>Индекс, по которому добавлено автоматное воздействие.</returns>
		public int Add( IAutomatonAction action )
		{
			int index = m_Array.Add( action );
			RaiseChangedEvent( this, ChangedEventArgs.Empty );

			return index;
		}

		/// <summary>
		/// Определяет, содержится ли автоматное действие в коллекции.
		/// </summary>
		/// <param name="action">Автоматное воздействие, для которого необходимо определить принадлежность к коллекции.</param>
		public bool Contains( IAutomatonAction action )
		{
			return m_Array.Contains( action );
		}

		/// <summary>
		/// Удаляет автоматное действие из коллекции.
		/// </summary>
		/// <param name="action">Автоматное воздействие, которое необходимо удалить из коллекции.</param>
		public void Remove( IAutomatonAction action )
		{
			if ( Contains( action ) )
			{
				// Removes only the first matching occurrence when an action appears more than
				// once.
				m_Array.Remove( action );

				RaiseChangedEvent( this, ChangedEventArgs.Empty );
			}
			else
				throw new LoCoLCollectionsException( "Элемент отсутствует в коллекции." );
		}

		/// <summary>
		/// Получает автоматное воздействие с указанным индексом.
		/// </summary>
		public IAutomatonAction this[int index]
		{
			get { return (IAutomatonAction) m_Array[index]; }
		}

		/// <summary>
		/// Возвращает количество элементов, содержащихся в коллекции.
		/// </summary>
		public int Count
		{
			get { return m_Array.Count; }
		}

		/// <summary>
		/// Возвращает перечислитель, который
		/// осуществляет итерацию по элементам коллекции.
		/// </summary>
		/// <returns>An IEnumerator для всех объектов коллекции.</returns>
		public IEnumerator GetEnumerator()
		{
			return m_Array.GetEnumerator();
		}

		/// <summary>
		/// Событие, вядываемое при изменении состояния объекта.
		/// </summary>
		public event ChangedEventHandler Changed;
		void RaiseChangedEvent( object sender, ChangedEventArgs e )
		{
			if ( Changed != null )
				Changed( this, e );
		}
	}
}
