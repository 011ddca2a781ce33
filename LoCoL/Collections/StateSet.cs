using System;
using System.Collections;
using LoCoL.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace LoCoL.Collections
{
	/// <summary>
	/// Представляет множество состояний.
	/// </summary>
	[Serializable]
	public class StateSet : IEnumerable, IChangeable, ISerializable
	{
		#region Fields

		/// <summary>
		/// Storage, ID comparison and replacement on duplicate ID are delegated to this set.
		/// </summary>
		private NamedObjectSet m_Set;

		/// <summary>
		/// Наступает когда содержимое данного множества изменяется.
		/// </summary>
		private event ChangedEventHandler Changed_;

		#endregion

		#region Constructors

		public StateSet()
		{
			m_Set = new NamedObjectSet();
			m_Set.Changed += new ChangedEventHandler(RaiseChangedEvent);
		}

		/// <summary>
		/// Copies by cloning the inner set; the new set starts with no Changed subscribers.
		/// </summary>
		public StateSet(StateSet states)
		{
			// A null argument throws here, since its field is accessed directly.
			m_Set = states.m_Set.Clone();
			m_Set.Changed += new ChangedEventHandler(RaiseChangedEvent);
		}

		/// <summary>
		/// Deserialization does not restore event handlers, so the subscription to the inner set is
		/// made again.
		/// </summary>
		protected StateSet(SerializationInfo info, StreamingContext context)
		{
			m_Set = (NamedObjectSet)info.GetValue("Value", typeof(NamedObjectSet));
			m_Set.Changed += new ChangedEventHandler(RaiseChangedEvent);
		}

		/// <summary>
		/// Метод вызывается при инициации сохранения объекта.
		/// </summary>
		/// <param name="info">Это аргумент, используемый для сохранения информации об объекте.</param>
		/// <param name="context">Это аргумент используемый для указания контекста сохранения.</param>
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Просто сохраняем ссылку на множество, которое отвечает за хранение
			// объектов.
			info.AddValue("Value", m_Set);
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Создает копию данного множества, включающего все состояния.
		/// </summary>
		public StateSet Clone()
		{
			// StateGroup relies on this to keep its own copy of the states it was built with.
			return new StateSet(this);
		}

		/// <summary>
		/// Удаляет все состояния из множества.
		/// </summary>
		public void Clear()
		{
			m_Set.Clear();
		}

		/// <summary>
		/// Добавляет состояние в множество.
		/// </summary>
		/// <param name="state">Состояние, которое необходимо добавить.</param>
		///	<remarks>Если в множестве присутствует уже состояние с таким ID,
		/// то старое состояние удаляется из множества и добавляется новое.</remarks>
		public void Add(State state)
		{
			m_Set.Add(state);
		}

		/// <summary>
		/// Определяет содержит ли множество данное состояние.
		/// </summary>
		/// <param name="state">Состояние, присутствие которого необходимо проверить.</param>
		/// <remarks>Состояния сравниваются по ID, так что если в множестве есть состояние
		/// с тем же ID то метод вернет true.</remarks>
		/// <returns>Возвращает true, если в множестве присутствует данное(а фактически с тем же ID) состояние.
		/// И false в противном случае.</returns>
		public bool Contains(State state)
		{
			return m_Set.Contains(state);
		}

		/// <summary>
		/// Удаляет состояние из множества.
		/// </summary>
		/// <param name="state">Состояние, которое необходимо удалить.</param>
		///	<remarks>Если такого состояния нет в множестве, то ничего не происходит.</remarks>
		public void Remove(State state)
		{
			m_Set.Remove(state);
		}

		#endregion

		#region Indexers

		/// <summary>
		///	Возвращает состояние в множестве по его ID.
		/// </summary>
		public State this[int id]
		{
			get
			{
				// The cast holds because only State objects can be added through Add.
				return (State)m_Set[id];
			}
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Получает количество состояний в множестве.
		/// </summary>
		public int Count
		{
			get
			{
				return m_Set.Count;
			}
		}

		#endregion

		#region Methods of IEnumerable interface

		public IEnumerator GetEnumerator()
		{
			// Items are returned as object and must be cast to State by the caller.
			return m_Set.GetEnumerator();
		}

		#endregion

		#region Events

		public event ChangedEventHandler Changed
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				Changed_ += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				Changed_ -= value;
			}
		}

		/// <summary>
		/// Replaces the inner set as sender so listeners see this StateSet.
		/// </summary>
		private void RaiseChangedEvent(object sender, ChangedEventArgs e)
		{
			if (Changed_ != null)
				Changed_(this, e);
		}

		#endregion
	}
}
