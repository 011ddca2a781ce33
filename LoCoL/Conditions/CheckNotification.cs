/*
 * Condition that is true when the notification the manager is currently delivering has the stored
 * ID and, unless the stored type is NotSpecified, the stored type. Evaluation asks the manager,
 * then reports the check and its result to the manager's loggers.
 */
using System;
using System.Runtime.Serialization;
using System.Reflection;
using LoCoL.Collections;
using LoCoL.Exceptions;

namespace LoCoL.Conditions
{
	/// <summary>
	/// Проверяет уведомление на истинность.
	/// </summary>
	[System.Serializable()]
	public class CheckNotification : Condition, ISerializable
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="notificationID">ID уведомления</param>
		public CheckNotification(int notificationID) : this(notificationID, NotificationType.NotSpecified)
		{
		}

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="notificationID">ID уведомления</param>
		/// <param name="notificationType">Тип уведомления</param>
		public CheckNotification(int notificationID, NotificationType notificationType): base(notificationID, (int)notificationType)
		{
		}

		#region Сериализация

		/// <summary>
		/// Two int parameters: the notification ID and the NotificationType stored as an int; the
		/// ID-only constructor stores NotSpecified, which matches any type.
		/// </summary>
		protected CheckNotification(
			SerializationInfo info,
			StreamingContext context)
			: base(info, context, typeof(int), typeof(int))
		{
		}

		public override void GetObjectData(
			SerializationInfo info,
			StreamingContext context)
		{
			base.GetObjectData(info, context);
		}

		#endregion

		#region Evaluate member

		public override bool Evaluate(Automaton automaton)
		{
			// The manager throws if no automaton is processing a notification, so this is only
			// evaluated inside a run.
			bool res = automaton.Manager.CheckNotification((int)this[0], (NotificationType)this[1]);
			automaton.Manager.LogNotificationChecking(automaton,
				automaton.Manager.Notifications[(int)this[0]].CreateNotification((NotificationType)this[1]),
				res);
			return res;
		}

		#endregion

		#region IValidCheckable Members

		public override void CheckValid(params object[] args)
		{
			if (args.Length != 1 || !(args[0] is Automaton))
				throw new CheckValidException("Метод " + GetType().Name + "." + MethodBase.GetCurrentMethod().Name + " требует единственный параметр типа Automaton.");

			Automaton automaton = (Automaton)args[0];

			// Only the ID is checked; the stored type is not validated.
			if (automaton.Manager.Notifications[(int)this[0]]==null)
				throw new CheckValidException("Система автоматов, которой принадлежит автомат " +
					automaton.ToString() + " не содержит уведомления с ID==" + this[0] + ".");
		}

		#endregion
	}
}
