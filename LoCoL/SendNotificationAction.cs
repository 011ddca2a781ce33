/*
 * Sends a typed notification from one automaton to another through the automaton's manager. Only
 * the IDs and the type are kept, so the action serializes as three integers and is resolved
 * against the manager each time it runs. CheckValid confirms that the notification ID is
 * registered with that manager.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using LoCoL.Exceptions;

namespace LoCoL
{
	[Serializable]
	public class SendNotificationAction : IAutomatonAction, IValidCheckable, ISerializable
	{
		private int m_NotificationID;
		private NotificationType m_NotificationType;
		private int m_ToAutomatonID;

		/// <summary>
		/// The notification must already be typed, for example one from CreateMessage or
		/// CreateEvent, or the next constructor throws.
		/// </summary>
		public SendNotificationAction(Notification notification, int toAutomatonID) : this(notification.ID, notification.Type, toAutomatonID)
		{
		}

		public SendNotificationAction(int notificationID, NotificationType notificationType, int toAutomatonID)
		{
			// DoAction dispatches only on Event and Message, so an untyped notification could not
			// be delivered.
			if(notificationType == NotificationType.NotSpecified)
				throw new SendNotificationActionException("Уведомление должно быть типизировано.");

			m_NotificationID = notificationID;
			m_NotificationType = notificationType;
			m_ToAutomatonID = toAutomatonID;
		}

		protected SendNotificationAction(SerializationInfo info, StreamingContext context)
		{
			m_NotificationID = (int)info.GetValue("NotificationID", typeof(int));
			m_NotificationType = (NotificationType)(int)info.GetValue("NotificationType", typeof(int));
			m_ToAutomatonID = (int)info.GetValue("ToAutomatonID", typeof(int));
		}
	
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("NotificationID", m_NotificationID);
			info.AddValue("NotificationType", (int)m_NotificationType);
			info.AddValue("ToAutomatonID", m_ToAutomatonID);
		}

		#region IAutomatonAction Members

		public void DoAction(Automaton automaton)
		{
			// An event goes through RaiseEvent and a message through SendMessage, each given the
			// target automaton ID and the notification ID.
			if(m_NotificationType == NotificationType.Event)
				automaton.Manager.RaiseEvent(m_ToAutomatonID, m_NotificationID);
			else if(m_NotificationType == NotificationType.Message)
				automaton.Manager.SendMessage(m_ToAutomatonID, m_NotificationID);
		}

		#endregion

		#region IValidCheckable Members

		public void CheckValid(params object[] args)
		{
			if(args.Length != 1 || ! (args[0] is Automaton))
				throw new CheckValidException("Метод " + GetType().Name + "." + MethodBase.GetCurrentMethod().Name + " требует единственный параметр типа Automaton.");
			Automaton automaton = (Automaton)args[0];
			// Only the notification ID is looked up; the target automaton ID is not checked here.
			if(automaton.Manager.Notifications[m_NotificationID] == null)
				throw new CheckValidException("В менеджере автоматов, которому принадлежит " + automaton.ToString() + ", не зарегистрировано уведомление с ID==" + m_NotificationID.ToString() + ".");
		}

		#endregion
	}
}
