using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using LoCoL.Collections;

namespace LoCoL.Collections
{
	/// <summary>
	/// Представляет множество переходов автоматов.
	/// </summary>
	[Serializable]
	public class TransitionSet : IEnumerable, IChangeable, ISerializable
	{
		#region Fields

		/// <summary>
		/// Storage, ID comparison and replacement of a duplicate ID are all delegated to this set.
		/// </summary>
		private NamedObjectSet m_Set;

		/// <summary>
		/// Наступает когда содержимое данного множества изменяется.
		/// </summary>
		private event ChangedEventHandler Changed_;

		#endregion

		#region Constructors

		/// <summary>
		/// Инициализирует новый экземпляр класса TransitionSet.
		/// </summary>
		public TransitionSet()
		{
			m_Set = new NamedObjectSet();
			m_Set.Changed += new ChangedEventHandler(RaiseChangedEvent);
		}

		/// <summary>
		/// Инициализирует новый экземпляр класса TransitionSet, который будет содержать копии переданных
		/// переходов.
		/// </summary>
		public TransitionSet(TransitionSet transitions)
		{
			// The copy clones the inner set and starts with no subscribers; a null argument
			// throws.
			m_Set = transitions.m_Set.Clone();
			m_Set.Changed += new ChangedEventHandler(RaiseChangedEvent);
		}

		/// <summary>
		/// Event handlers are not serialized, so the subscription is restored after loading.
		/// </summary>
		protected TransitionSet(SerializationInfo info, StreamingContext context)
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
		/// Создает копию данного множества, включающего все переходы автомата.
		/// </summary>
		public TransitionSet Clone()
		{
			return new TransitionSet(this);
		}

		/// <summary>
		/// Возвращает переход в множестве по его ID.
		/// </summary>
		public Transition this[int id]
		{
			get
			{
				// The cast holds because Add accepts only Transition objects.
				return (Transition)m_Set[id];
			}
		}

		/// <summary>
		/// Удаляет все переходы из множества.
		/// </summary>
		public void Clear()
		{
			m_Set.Clear();
		}

		/// <summary>
		/// Добавялет переход в множество.
		/// </summary>
		/// <param name="transition">Переход, который необходимо добавить.</param>
		///	<remarks>Если в множестве присутствует уже переход с такой ID,
		/// то старый переход с таким ID	удаляется из множества и добавляется новый.</remarks>
		public void Add(Transition transition)
		{
			m_Set.Add(transition);
		}

		/// <summary>
		/// Определяет содержит ли множество данный переход.
		/// </summary>
		/// <param name="transition">Переход, присутствие которого необходимо проверить.</param>
		/// <remarks>Переходы сравниваются по ID, так что если в множестве есть переход
		/// с тем же ID то метод вернет true.</remarks>
		/// <returns>Возвращает true, если в множестве присутствует данный(а фактически с тем же ID) переход.
		/// И false в противном случае.</returns>
		public bool Contains(Transition transition)
		{
			return m_Set.Contains(transition);
		}

		/// <summary>
		/// Удаляет переход из множества.
		/// </summary>
		/// <param name="transition">Переход, который необходимо удалить.</param>
		///	<remarks>Если такого перехода нет в множестве, то ничего не происходит.</remarks>
		public void Remove(Transition transition)
		{
			m_Set.Remove(transition);
		}
		
		#endregion

		#region Public properties

		/// <summary>
		/// Получает количество переходов автомата.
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
			// Items are returned as object and need a cast to Transition.
			return m_Set.GetEnumerator();
		}

		#endregion

		#region Methods of IChangeable interface

		/// <summary>
		/// Наступает когда содержимое данного множества переходов изменяется.
		/// </summary>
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
		/// Inner-set changes are re-raised with this set as sender.
		/// </summary>
		private void RaiseChangedEvent(object sender, ChangedEventArgs e)
		{
			if (Changed_ != null)
				Changed_(this, e);
		}

		#endregion
	}
}
