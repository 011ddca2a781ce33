/*
 * Limits a NamedObjectSet to OutputAction items and re-raises its Changed with itself as sender.
 * Looking up an unknown ID returns null, which is what OutputAction.CheckValid tests for. The
 * serialized form is the inner set alone, under the key Value.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using LoCoL;
using LoCoL.Exceptions;

namespace LoCoL.Collections
{
	[Serializable]
	public class OutputActionSet : IEnumerable, IChangeable, ISerializable
	{
		private NamedObjectSet m_Set;

		public OutputActionSet()
		{
			m_Set = new NamedObjectSet();
			m_Set.Changed += new ChangedEventHandler(RaiseChangedEvent);
		}

		public OutputActionSet(OutputActionSet actions)
		{
			// The items stay shared with the source; only the set is copied, and this instance
			// subscribes to the copy.
			m_Set = actions.m_Set.Clone();
			m_Set.Changed += new ChangedEventHandler(RaiseChangedEvent);
		}

		protected OutputActionSet(SerializationInfo info, StreamingContext context)
		{
			m_Set = (NamedObjectSet)info.GetValue("Value", typeof(NamedObjectSet));
			m_Set.Changed += new ChangedEventHandler(RaiseChangedEvent);
		}
	
		/// <summary>
		/// Must write the same key that the serialization constructor reads.
		/// </summary>
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Value", m_Set);
		}

		public OutputActionSet Clone()
		{
			return new OutputActionSet(this);
		}

		public void Clear()
		{
			m_Set.Clear();
		}

		public void Add(OutputAction action)
		{
			m_Set.Add(action);
		}

		public bool Contains(OutputAction action)
		{
			return m_Set.Contains(action);
		}

		public OutputAction this[int id]
		{
			get{ return (OutputAction)m_Set[id]; }
		}

		public void Remove(OutputAction action)
		{
			m_Set.Remove(action);
		}

		public int Count
		{
			get{ return m_Set.Count; }
		}

		public IEnumerator GetEnumerator()
		{
			return m_Set.GetEnumerator();
		}

		public event ChangedEventHandler Changed;

		private void RaiseChangedEvent(object sender, ChangedEventArgs e)
		{
			if(Changed != null) Changed(this, e);
		}
	}
}
