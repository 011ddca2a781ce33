/*
 * Wraps a NamedObjectSet so that it accepts and returns only InputVariable items, and passes every
 * operation on to it. The inner set's Changed is re-raised as this object's Changed with this as
 * sender, so listeners see the wrapper rather than the inner set. Serialization stores the inner
 * set under one key and subscribes to it again when read back.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using LoCoL;
using LoCoL.Exceptions;

namespace LoCoL.Collections
{
	[Serializable]
	public class InputVariableSet : IEnumerable, IChangeable, ISerializable
	{
		private NamedObjectSet m_Set;

		public InputVariableSet()
		{
			m_Set = new NamedObjectSet();
			m_Set.Changed += new ChangedEventHandler(RaiseChangedEvent);
		}

		public InputVariableSet(InputVariableSet variables)
		{
			// The copy gets its own inner set, so a later add or remove on either object does not
			// affect the other.
			m_Set = variables.m_Set.Clone();
			m_Set.Changed += new ChangedEventHandler(RaiseChangedEvent);
		}

		protected InputVariableSet(SerializationInfo info, StreamingContext context)
		{
			m_Set = (NamedObjectSet)info.GetValue("Value", typeof(NamedObjectSet));
			m_Set.Changed += new ChangedEventHandler(RaiseChangedEvent);
		}
	
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Value", m_Set);
		}

		public InputVariableSet Clone()
		{
			return new InputVariableSet(this);
		}

		public void Clear()
		{
			m_Set.Clear();
		}

		public void Add(InputVariable variable)
		{
			m_Set.Add(variable);
		}

		public bool Contains(InputVariable variable)
		{
			return m_Set.Contains(variable);
		}

		public InputVariable this[int id]
		{
			get{ return (InputVariable)m_Set[id]; }
		}

		public void Remove(InputVariable variable)
		{
			m_Set.Remove(variable);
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
