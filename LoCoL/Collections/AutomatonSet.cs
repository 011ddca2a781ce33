/*
 * Holds a system's automata by delegating storage, lookup by ID and enumeration to an inner
 * NamedObjectSet. Each Changed event of the inner set is raised again as this set's own Changed
 * event, with this set as sender. That is what lets AutomatonManager match the sender against its
 * own collection by reference.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;

namespace LoCoL.Collections
{
	/// <summary>
	/// Коллекция автоматов
	/// </summary>
	[Serializable()]
	public class AutomatonSet : IEnumerable, IChangeable, ISerializable
	{
		/// <summary>
		/// Owned by this set; every constructor subscribes to its Changed event.
		/// </summary>
		private NamedObjectSet m_Set;

		#region Конструкторы

		public AutomatonSet()
		{
			m_Set = new NamedObjectSet();
			m_Set.Changed += new ChangedEventHandler(RaiseChangedEvent);
		}

		public AutomatonSet(AutomatonSet automatons)
		{
			// The copy subscribes to its own cloned inner set, so its Changed event follows
			// changes made to the copy.
			m_Set = automatons.m_Set.Clone();
			m_Set.Changed += new ChangedEventHandler(RaiseChangedEvent);
		}

		#endregion

		#region Методы

		#region Сериализация

		/// <summary>
		/// Конструктор для сериализации
		/// </summary>
		protected AutomatonSet(
			SerializationInfo info,
			StreamingContext context)
		{
			// Only the inner set is stored, so the subscription to its Changed event must be
			// attached again here after reading it back.
			m_Set = (NamedObjectSet)info.GetValue("Value", typeof(NamedObjectSet));
			m_Set.Changed += new ChangedEventHandler(RaiseChangedEvent);
		}

		public virtual void GetObjectData(
			SerializationInfo info,
			StreamingContext context)
		{
			info.AddValue("Value", m_Set);
		}

		#endregion

		/// <summary>
		/// Создает копию множества
		/// </summary>
		public AutomatonSet Clone()
		{
			return new AutomatonSet(this);
		}

		/// <summary>
		/// Очищает множество
		/// </summary>
		public void Clear()
		{
			m_Set.Clear();
		}

		public void Add(Automaton automaton)
		{
			m_Set.Add(automaton);
		}

		public bool Contains(Automaton automaton)
		{
			return m_Set.Contains(automaton);
		}

		public void Remove(Automaton automaton)
		{
			m_Set.Remove(automaton);
		}

		#endregion

		#region Свойства

		public Automaton this[int id]
		{
			get { return (Automaton)m_Set[id]; }
		}

		public int Count
		{
			get { return m_Set.Count; }
		}

		#endregion

		#region IEnumerable Members

		/// <summary>
		/// Возвращает перечислитель
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return m_Set.GetEnumerator();
		}

		#endregion

		#region IChangeable Members

		public event ChangedEventHandler Changed;

		private void RaiseChangedEvent(object sender, ChangedEventArgs e)
		{
			if (Changed != null)
				Changed(this, e);
		}

		#endregion
	}
}
