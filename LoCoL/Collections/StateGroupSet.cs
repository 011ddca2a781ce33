using System;
using System.Collections;
using LoCoL.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace LoCoL.Collections
{
	/// <summary>
	/// Представляет множество групп состояний.
	/// </summary>
	[Serializable]
	public class StateGroupSet : IEnumerable, IChangeable, ISerializable
	{
		#region Fields

		/// <summary>
		/// All storage and ID-based replace, lookup and removal rules come from this inner set.
		/// </summary>
		private NamedObjectSet m_Set;

		/// <summary>
		/// Наступает когда содержимое данного множества изменяется.
		/// </summary>
		private event ChangedEventHandler Changed_;

		#endregion

		#region Constructors

		public StateGroupSet()
		{
			m_Set = new NamedObjectSet();
			m_Set.Changed += new ChangedEventHandler(RaiseChangedEvent);
		}

		/// <summary>
		/// The copy gets its own cloned inner set and its own subscription; subscribers of the
		/// source are not carried over.
		/// </summary>
		public StateGroupSet(StateGroupSet groups)
		{
			// Throws on a null argument because the field is read before anything else.
			m_Set = groups.m_Set.Clone();
			m_Set.Changed += new ChangedEventHandler(RaiseChangedEvent);
		}

		/// <summary>
		/// Handlers are not serialized, so the subscription to the inner set is restored here.
		/// </summary>
		protected StateGroupSet(SerializationInfo info, StreamingContext context)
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
		/// Создает копию данного множества, включающего все группы состояний.
		/// </summary>
		public StateGroupSet Clone()
		{
			// Returns a set whose contents can change independently of this one.
			return new StateGroupSet(this);
		}

		/// <summary>
		/// Удаляет все группы состояний из множества.
		/// </summary>
		public void Clear()
		{
			m_Set.Clear();
		}

		/// <summary>
		/// Добавляет группу состояний в множество.
		/// </summary>
		/// <param name="group">Группа состояний, которую необходимо добавить.</param>
		///	<remarks>Если в множестве присутствует уже группа состояний с таким ID,
		/// то старая группа удаляется из множества и добавляется новая.</remarks>
		public void Add(StateGroup group)
		{
			m_Set.Add(group);
		}

		/// <summary>
		/// Определяет содержит ли множество данную группу состояний.
		/// </summary>
		/// <param name="group">Группа состояний, присутствие которой необходимо проверить.</param>
		/// <remarks>Группы состояний сравниваются по ID, так что если в множестве есть группа состояний
		/// с тем же ID то метод вернет true.</remarks>
		/// <returns>Возвращает true, если в множестве присутствует данная(а фактически с тем же ID) группа состояний.
		/// И false в противном случае.</returns>
		public bool Contains(StateGroup group)
		{
			return m_Set.Contains(group);
		}

		/// <summary>
		/// Удаляет группу состояний из множества.
		/// </summary>
		/// <param name="group">Группа состояний, которую необходимо удалить.</param>
		///	<remarks>Если такой группы нет в множестве, то ничего не происходит.</remarks>
		public void Remove(StateGroup group)
		{
			m_Set.Remove(group);
		}

		#endregion

		#region Indexers

		/// <summary>
		///	Возвращает группу состояний в множестве по ее ID.
		/// </summary>
		public StateGroup this[int id]
		{
			get
			{
				// The cast assumes only StateGroup objects were added, which Add enforces by its
				// parameter type.
				return (StateGroup)m_Set[id];
			}
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Получает количество групп состояний в множестве.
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
			// Enumerates the inner set directly; items come back as object and need a cast to
			// StateGroup.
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
		/// Every inner-set change surfaces with this set as sender, so listeners never see the
		/// inner set.
		/// </summary>
		private void RaiseChangedEvent(object sender, ChangedEventArgs e)
		{
			if (Changed_ != null)
				Changed_(this, e);
		}

		#endregion
	}
}
