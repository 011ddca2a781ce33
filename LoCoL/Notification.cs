/*
 * Holds a notification's ID, name and type, and hands out typed copies of it. An untyped
 * notification from the public constructor caches one copy per NotificationType, created on first
 * request, so repeated CreateMessage or CreateEvent calls return the same object.
 */
using System;
using System.Runtime.Serialization;
using LoCoL;
using LoCoL.Conditions;

namespace LoCoL
{
	[Serializable]
	public class Notification : NamedObject, ISerializable
	{
		private NotificationType m_Type;
		/// <summary>
		/// Indexed by the enum value cast to int; its length is the number of NotificationType
		/// values.
		/// </summary>
		private Notification[] m_AllTypes;

		public Notification(int id, string name) : this(id, name, NotificationType.NotSpecified)
		{
		}

		private Notification(int id, string name, NotificationType notificationType) : this(id, name, notificationType, new Notification[Enum.GetValues(typeof(NotificationType)).Length])
		{
		}

		private Notification(int id, string name, NotificationType notificationType, Notification[] allTypes) : base(id, name)
		{
			m_Type = notificationType;
			m_AllTypes = allTypes;
		}

		protected Notification(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			m_Type = (NotificationType)(int)info.GetValue("NotificationType", typeof(int));
			// The cache is not serialized, so after deserialization the typed copies are created
			// anew.
			m_AllTypes = new Notification[Enum.GetValues(typeof(NotificationType)).Length];
		}
	
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData (info, context);
			info.AddValue("NotificationType", (int)m_Type);
		}

		public NotificationType Type
		{
			get{ return m_Type; }
		}

		public Notification CreateNotification(NotificationType notificationType)
		{
			// Each copy gets its own empty cache from the private constructor, so asking a typed
			// copy for a type builds a new object rather than reusing the original's.
			if(m_AllTypes[(int)notificationType] == null)
				m_AllTypes[(int)notificationType] = new Notification(ID, Name, notificationType);

			return m_AllTypes[(int)notificationType];
		}

		public Notification CreateMessage()
		{
			return CreateNotification(NotificationType.Message);
		}

		public Notification CreateEvent()
		{
			return CreateNotification(NotificationType.Event);
		}

		public override string ToString()
		{
			char prefix;
			switch(Type)
			{
				case NotificationType.Message:
					prefix = 'm';
					break;
				case NotificationType.Event:
					prefix = 'e';
					break;
				default:
					prefix = 'n';
					break;
			}
			return prefix + base.ToString();
		}
	}
}
