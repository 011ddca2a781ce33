/*
 * Exposes a NamedObjectSet typed for Notification items and passes each call straight through to
 * it. Its Changed is re-raised here with this wrapper as sender. Adding a duplicate or removing an
 * absent item throws from the inner set. Serialization writes only the inner set, under the key
 * Value.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using LoCoL;
using LoCoL.Exceptions;

namespace LoCoL.Collections
{
	[Serializable]
	public class NotificationSet : IEnumerable, IChangeable, ISerializable
	{
		private NamedObjectSet m_Set;

		public NotificationSet()
		{
			m_Set = new NamedObjectSet();
			m_Set.Changed += new ChangedEventHandler(RaiseChangedEvent);
		}

		public NotificationSet(NotificationSet notifications)
		{
			// Cloning the inner set keeps the items shared but gives this object a membership of
			// its own.
			m_Set = notifications.m_Set.Clone();
			m_Set.Changed += new ChangedEventHandler(RaiseChangedEvent);
		}

		protected NotificationSet(SerializationInfo info, StreamingContext context)
		{
			m_Set = (NamedObjectSet)info.GetValue("Value", typeof(NamedObjectSet));
			// Without this subscription a deserialized set would stop passing on Changed.
			m_Set.Changed += new ChangedEventHandler(RaiseChangedEvent);
		}
	
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Value", m_Set);
		}

		public NotificationSet Clone()
		{
			return new NotificationSet(this);
		}

		public void Clear()
		{
			m_Set.Clear();
		}

		public void Add(Notification notification)
		{
			m_Set.Add(notification);
		}

		public bool Contains(Notification notification)
		{
			return m_Set.Contains(notification);
		}

		public Notification this[int id]
		{
			get{ return (Notification)m_Set[id]; }
		}

		public void Remove(Notification notification)
		{
			m_Set.Remove(notification);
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
