/*
 * Keeps NamedObject items keyed by ID in a Hashtable and raises Changed after each add, remove or
 * clear. It also passes on Changed from items that implement IChangeable. Serialization writes the
 * items as Value_0, Value_1 and so on; the constructor only collects them, and OnDeserialization
 * then rebuilds the table through Add, which restores the subscriptions.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using LoCoL;
using LoCoL.Exceptions;

namespace LoCoL.Collections
{
	[Serializable]
	public class NamedObjectSet : IEnumerable, IChangeable, ISerializable, IDeserializationCallback
	{
		/// <summary>
		/// Non-null only between the serialization constructor and OnDeserialization.
		/// </summary>
		private ArrayList m_DeserializedObjects;
		private Hashtable m_Values;

		public NamedObjectSet()
		{
			m_Values = new Hashtable();
		}

		public NamedObjectSet(NamedObjectSet namedObjectSet)
		{
			// Shallow copy: the items are shared, and the new set subscribes to their Changed too.
			m_Values = (Hashtable)namedObjectSet.m_Values.Clone();
			foreach(NamedObject namedObject in m_Values.Values)
				if(namedObject is IChangeable)
					((IChangeable)namedObject).Changed += new ChangedEventHandler(RaiseChangedEvent);
		}

		protected NamedObjectSet(SerializationInfo info, StreamingContext context)
		{
			// Every entry in info is an item, so MemberCount is the item count.
			m_DeserializedObjects = new ArrayList();
			for(int i = 0; i < info.MemberCount; i++)
			{
				NamedObject namedObject = (NamedObject)info.GetValue("Value_" + i, typeof(object));
				m_DeserializedObjects.Add(namedObject);
			}
		}

		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			int i = 0;
			foreach(NamedObject namedObject in m_Values.Values)
			{
				info.AddValue("Value_" + i, namedObject);
				i++;
			}
		}

		#region IDeserializationCallback Members

		public void OnDeserialization(object sender)
		{
			// Add reads each item's ID, which is only reliable once the object graph is complete;
			// each Add here also raises Changed.
			m_Values = new Hashtable();
			foreach(NamedObject namedObject in m_DeserializedObjects)
				Add(namedObject);
			m_DeserializedObjects = null;
		}

		#endregion

		public NamedObjectSet Clone()
		{
			return new NamedObjectSet(this);
		}

		public void Clear()
		{
			foreach(NamedObject namedObject in m_Values.Values)
				if(namedObject is IChangeable)
					((IChangeable)namedObject).Changed -= new ChangedEventHandler(RaiseChangedEvent);
			m_Values.Clear();
			RaiseChangedEvent(this, ChangedEventArgs.Empty);
		}

		public void Add(NamedObject namedObject)
		{
			// The check compares values, so a different object with an ID already present passes
			// it, and Hashtable.Add then throws ArgumentException.
			if(Contains(namedObject))
				throw new LoCoLCollectionsException("Объект " + namedObject + " уже присутсвует в коллекции.");

			m_Values.Add(namedObject.ID, namedObject);
			if(namedObject is IChangeable)
				((IChangeable)namedObject).Changed += new ChangedEventHandler(RaiseChangedEvent);
			RaiseChangedEvent(this, ChangedEventArgs.Empty);
		}

		public bool Contains(NamedObject namedObject)
		{
			return m_Values.ContainsValue(namedObject);
		}

		public void Remove(NamedObject namedObject)
		{
			if(!Contains(namedObject))
				throw new LoCoLCollectionsException("Объект " + namedObject + " в коллекции отсутствует.");

			m_Values.Remove(namedObject.ID);
			if(namedObject is IChangeable)
				((IChangeable)namedObject).Changed -= new ChangedEventHandler(RaiseChangedEvent);
			RaiseChangedEvent(this, ChangedEventArgs.Empty);
		}

		public NamedObject this[int id]
		{
			// An unknown ID gives null, not an exception.
			get{ return (NamedObject)m_Values[id]; }
		}

		public int Count
		{
			get{ return m_Values.Count; }
		}

		public IEnumerator GetEnumerator()
		{
			return m_Values.Values.GetEnumerator();
		}

		public event ChangedEventHandler Changed;

		/// <summary>
		/// The sender is always this set, even when an item raised the event.
		/// </summary>
		private void RaiseChangedEvent(object sender, ChangedEventArgs e)
		{
			if(Changed != null) Changed(this, e);
		}
	}
}
