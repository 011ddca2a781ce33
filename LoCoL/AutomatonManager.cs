using System;
using System.Collections;
using System.Threading;
using System.Runtime.Serialization;
using LoCoL.Collections;
using LoCoL.Exceptions;
using LoCoL.Logs;

namespace LoCoL
{
	/// <summary>
	/// Owns the automata, notifications, timers and message queues; runs automata in elementary
	/// cycles and allows each automaton to run at most once per cycle.
	/// </summary>
	[Serializable()]
	public class AutomatonManager : IValidCheckable, IChangeable, ISerializable
	{
		// ID зарезервированного уведомления
		private const int NOTIFICATION_ID = 0;

		// Флаг валидности, полученный после последней проверки
		private bool m_IsValid;
		// Синхронизированная таблица состояний автоматов
		private Hashtable m_AutomatonStates;
		// Текущее состояние автоматной системы
		// (находится ли она в начале цикла)
		private bool m_IsCycle;
		// Номер текущего цикла
		private int m_CurrentCycle;
		// Набор синхронизированных очередей сообщений для автоматов
		private Hashtable m_MessageQueues;
		// Множество автоматов, которые запускались в текущем цикле
		// (для реентабельного кода сюда будут входить только те из них,
		// которые запускаются без задержек)
		private AutomatonSet m_RunnedAutomatons;
		// Текущее уведомление.
		private Notification m_CurrentNotification;
		// Список таймеров
		private Hashtable m_Timers;
		// ID для следующего таймера
		private int m_NextTimerID;

		// Список объектов для проверки автоматов
		private ArrayList m_Checkers;

		// Множество автоматов системы
		private AutomatonSet m_Automatons;
		// Множество уведомлений системы
		private NotificationSet m_Notifications;
		private string m_Title;
		private string m_Description;
		private string m_Copyright;
		private Version m_Version;

		/// <summary>
		/// Конструктор
		/// </summary>
		public AutomatonManager()
		{
			// Создаем пустое множество автоматов
			m_Automatons = new AutomatonSet();
			// И подписываемся на событие об изменении в коллекции автоматов
			m_Automatons.Changed += new ChangedEventHandler(RaiseChangedEvent);
			// This handler re-assigns this manager to every automaton whenever the collection
			// itself changes, so added automata get their manager set.
			m_Automatons.Changed += new ChangedEventHandler(OnAutomatonsChanged);

			// Создаем коллекцию уведомлений
			m_Notifications = new NotificationSet();
			// Добавляем зарезервированное уведомление
			m_Notifications.Add(new Notification(NOTIFICATION_ID, "<Reserved>"));
			// И подписываемся на изменение в коллекции уведомлений
			m_Notifications.Changed += new ChangedEventHandler(RaiseChangedEvent);

			// Создаем синхронизированную коллекцию таймеров
			m_Timers = Hashtable.Synchronized(new Hashtable());
			// Создаем коллекцию очередей сообщений для автоматов
			m_MessageQueues = Hashtable.Synchronized(new Hashtable());
			// Начал ли система выполнять элементарный цикл
			m_IsCycle = false;
			// И номер текущего цикла -1, т.е. не определен.
			m_CurrentCycle = -1;
			// Множество автоматов, запущенных в текущем цикле
			m_RunnedAutomatons = new AutomatonSet();
			// Синхронизированная таблица состояний автоматов
			m_AutomatonStates = new Hashtable();

			// Создаем коллекцию объектов, проверяющих автоматы
			m_Checkers = new ArrayList();

			// Stays false until CheckValid succeeds; any Changed event from the automata or
			// notifications resets it, forcing a fresh check before the next run.
			m_IsValid = false;
		}


		#region Сериализация

		private const string TITLE = "Title";
		private const string DESCRIPTION = "Description";
		private const string COPYRIGHT = "Copyright";
		private const string VERSION = "Version";
		private const string NOTIFICATIONS = "Notifications";
		private const string AUTOMATONS = "Automatons";

		/// <summary>
		/// Конструктор для десериализации
		/// </summary>
		protected AutomatonManager(SerializationInfo info, StreamingContext context)
		{
			// The Changed handlers are not serialized, so they are attached again here just as in
			// the public constructor.
			m_Automatons = (AutomatonSet)info.GetValue(AUTOMATONS, typeof(AutomatonSet));
			m_Automatons.Changed += new ChangedEventHandler(RaiseChangedEvent);
			m_Automatons.Changed += new ChangedEventHandler(OnAutomatonsChanged);

			m_Notifications = (NotificationSet)info.GetValue(NOTIFICATIONS, typeof(NotificationSet));
			m_Notifications.Changed += new ChangedEventHandler(RaiseChangedEvent);

			// Создаем синхронизированную коллекцию таймеров
			m_Timers = Hashtable.Synchronized(new Hashtable());
			// Создаем коллекцию очередей сообщений для автоматов
			m_MessageQueues = Hashtable.Synchronized(new Hashtable());
			// Runtime state (cycle, queues, timers, checkers, loggers) is never serialized; a
			// deserialized manager starts outside a cycle with cycle number -1 and must be
			// validated again.
			m_IsCycle = false;
			m_CurrentCycle = -1;
			m_RunnedAutomatons = new AutomatonSet();
			m_AutomatonStates = new Hashtable();

			// Создаем коллекцию объектов, проверяющих автоматы
			m_Checkers = new ArrayList();

			m_IsValid = false;

			// The keys read here must match the ones written in GetObjectData; renaming a constant
			// breaks streams written earlier.
			m_Title = info.GetString(TITLE);
			m_Description = info.GetString(DESCRIPTION);
			m_Copyright = info.GetString(COPYRIGHT);
			m_Version = (Version)info.GetValue(VERSION, typeof(Version));
		}

		/// <summary>
		/// Упаковывает сериализованные данные объекта в контейнер, предоставляемый средствами сериализации.
		/// </summary>
		/// <param name="info">Контейнер, в котором хранятся сериализованные данные об объекте.</param>
		/// <param name="context">Описание источника и назначения сериализованного потока, задействованного в данной операции.</param>
		public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Only the descriptive fields and the two sets are written; timers, queued messages
			// and registered checkers are lost on a round trip.
			info.AddValue(TITLE, m_Title);
			info.AddValue(DESCRIPTION, m_Description);
			info.AddValue(COPYRIGHT, m_Copyright);
			info.AddValue(VERSION, m_Version);
			info.AddValue(NOTIFICATIONS, m_Notifications);
			info.AddValue(AUTOMATONS, m_Automatons);
		}

		#endregion

		#region Методы

		/// <summary>
		/// Возвращает очередь сообщений автомата,
		/// если она не существует, то создает ее
		/// </summary>
		/// <param name="automatonID">ID автомата</param>
		private Queue MessageQueue(int automatonID)
		{
			// Queues are created lazily, and only for IDs that exist, so a message cannot be
			// queued for an unknown automaton.
			if ((object)Automatons[automatonID] == null)
				throw new AutomatonManagerException("Автомат с таким ID отсутствует в системе.");

			Queue queue;

			// The table is synchronized, but this check and the insert are two separate steps, so
			// they are done under the table's lock.
			lock(m_MessageQueues.SyncRoot)
			{
				if (m_MessageQueues[automatonID] == null)
					m_MessageQueues[automatonID] = queue = Queue.Synchronized(new Queue());
				else
					queue = (Queue)m_MessageQueues[automatonID];
			}

			return queue;
		}

		/// <summary>
		/// Внутренняя версия метода Run() с параметром Notification
		/// </summary>
		private void Run(Automaton automaton, Notification notification)
		{
			// Timer callbacks arrive on pool threads, so the whole run, including the cycle
			// bookkeeping, is serialized on this instance.
			lock(this)
			{
				// Validation runs only after a change, because CheckValid returns at once while
				// m_IsValid is true.
				CheckValid();

				if ((object)automaton == null)
					throw new AutomatonManagerException("Автомат с таким ID отсутствует в системе.");

				bool beginCycle = false;

				// A run started outside a cycle opens a cycle of its own and closes it at the end;
				// a run inside an open cycle joins that cycle.
				if (!IsCycle)
				{
					BeginCycle();
					beginCycle = true;
				}

				try
				{
					// Running the same automaton twice in one cycle throws, which stops reentrant
					// chains such as A raising an event on B, which then runs A again.
					if (m_RunnedAutomatons.Contains(automaton))
						throw new AutomatonManagerException("Нарушение реентабельности системы автоматов: " +
							"Автомат " + automaton.ToString() + " вызван повторно в одном цикле.");
					else
						m_RunnedAutomatons.Add(automaton);

					// Conditions read m_CurrentNotification through CheckNotification, so it is set
					// only while the transition is being selected and carried out.
					m_CurrentNotification = notification;

					LogBeginNotificationProcessing(automaton, notification);

					Transition transition = automaton.SelectTransition();
					if (transition!=null)
					{
						automaton.DoTransition(transition);
					}

					LogEndNotificationProcessing(automaton, notification);
				}
				finally
				{
					// Сбрасывается и при исключении в условии или действии, иначе цикл,
					// открытый этим запуском, остался бы открытым навсегда.
					m_CurrentNotification = null;

					if (beginCycle)
						EndCycle();
				}
			}
		}

		/// <summary>
		/// Вызывается при любых произошедших изменений в коллекции Automatons
		/// и его производных объектах.
		/// </summary>
		private void OnAutomatonsChanged(object sender, ChangedEventArgs e)
		{
			// Если сравтвенный объект является коллекцией
			if (object.ReferenceEquals(sender, m_Automatons))
			{
				// Устанавливаем менеджером всех автоматов
				// данную систему автоматов
				foreach(Automaton automaton in m_Automatons)
					automaton.SetManager(this);
			}
		}

		#endregion

		#region Таймеры

		/// <summary>
		/// Holds a copy of the ID array, so later changes to the caller's array do not affect a
		/// running timer.
		/// </summary>
		private class TimerCallbackState
		{
			public int[] AutomatsID;
			public NotificationType TypeOfNotification;

			public TimerCallbackState(int[] automatsID, NotificationType typeOfNotification)
			{
				// A null array is kept as null, and then TimerCallback throws on its foreach each
				// time the timer fires.
				if (automatsID != null)
					AutomatsID = (int[])automatsID.Clone();

				TypeOfNotification = typeOfNotification;
			}
		}

		private void TimerCallback(object state)
		{
			TimerCallbackState timerState = (TimerCallbackState)state;

			foreach(int id in timerState.AutomatsID)
			{
				// NotSpecified means a plain run that consumes the next queued message; other
				// types send the reserved notification with that type.
				if (timerState.TypeOfNotification == NotificationType.NotSpecified)
					// Вычисляем и запускаем автомат
					Run(id);
				else
					// Отправляем сообщениеавтомату
					Run(Automatons[id], Notifications[NOTIFICATION_ID].CreateNotification(timerState.TypeOfNotification));
			}
		}

		#endregion

		#region internal Методы

		/// <summary>
		/// Проверяет, является ли данное уведомление истинным для текущего состояния выполнения системы автоматов.
		/// </summary>
		/// <param name="notificationID">Идентификатор уведомления</param>
		/// <param name="notificationType">Тип уведомления</param>
		/// <returns>Истина, если уведомление истинно, при данном состоянии системы автоматов.</returns>
		internal bool CheckNotification(int notificationID, NotificationType notificationType)
		{
			// Если в данный момент ни один автомат не обрабатывает уведомление
			if (m_CurrentNotification == null)
				throw new AutomatonManagerException("В данный момент ни один автомат не обрабатывает уведомление.");

			// The notification ID must match; NotSpecified accepts any type, otherwise the type
			// must match too.
			if (m_CurrentNotification.ID != notificationID)
				return false;
			else
				if (notificationType == NotificationType.NotSpecified ||
					m_CurrentNotification.Type == notificationType)
				return true;
			else
				return false;
		}

		internal bool CheckState(int automatonID, int stateID)
		{
			int currentState;

			// A state cached in m_AutomatonStates for this cycle takes precedence over the live
			// state; without one, the live state is read, which throws if the ID is unknown.
			if (m_AutomatonStates[automatonID]!=null)
				currentState = (int)m_AutomatonStates[automatonID];
			else
				currentState = Automatons[automatonID].CurrentState.ID;

			return currentState == stateID;
		}

		#endregion

		#region public Методы

		/// <summary>
		/// Сбрасывает состояние всех автоматов этой системы.
		/// </summary>
		public void Reset()
		{
			// Resetting mid-cycle would change states that the conditions of the current cycle are
			// reading.
			if (m_IsCycle)
				throw new AutomatonManagerException("Нельзя сбрасывать состояние системы во время элементарного цикла.");

			foreach(Automaton automaton in Automatons)
				automaton.Reset();
		}

		public void BeginCycle()
		{
			if (m_IsCycle)
				throw new AutomatonManagerException("Цикл уже начат.");

			m_IsCycle = true;
			// The counter starts at -1, so the first cycle is numbered 0.
			m_CurrentCycle++;
			// Очищаем всех множество автоматов, запущенных в этом цикле
			// чтобы была возможность запустить их повторно в новом цикле.
			m_RunnedAutomatons.Clear();
			// Очищаем таблицу состояний (в новом цикле пересчитаем состояния автоматов).
			m_AutomatonStates.Clear();

			LogBeginCycle();
		}

		public void EndCycle()
		{
			if (!m_IsCycle)
				throw new AutomatonManagerException("Цикл не был начат.");

			// The run set is cleared by the next BeginCycle rather than here, so it still shows
			// who ran until then.
			m_IsCycle = false;

			LogEndCycle();
		}

		/// <summary>
		/// Отправляет сообщение автомату, которое выполняется при его следующей активации.
		/// </summary>
		/// <param name="automatonID">Идентификатор автомата</param>
		/// <param name="notificationID">Сообщение</param>
		public void SendMessage(int automatonID, int notificationID)
		{
			// Only the notification is checked here; an unknown automaton ID is rejected by
			// MessageQueue.
			if (Notifications[notificationID] == null)
				throw new AutomatonManagerException("Уведомление с таким ID не зарегистрировано в системе.");

			MessageQueue(automatonID).Enqueue(notificationID);

			LogSendMessage(Automatons[automatonID], Notifications[notificationID].CreateMessage());
		}

		/// <summary>
		/// Сообщает автомату о наступлении события.
		/// </summary>
		/// <param name="automatonID">ID автомата</param>
		/// <param name="notificationID">ID сообщения</param>
		public void RaiseEvent(int automatonID, int notificationID)
		{
			if (Notifications[notificationID] == null)
				throw new AutomatonManagerException("Уведомление с таким ID не зарегистрировано в системе.");

			Run(Automatons[automatonID], Notifications[notificationID].CreateEvent());
		}

		/// <summary>
		/// Запуск автомата
		/// </summary>
		/// <param name="automatonID">ID автомата</param>
		public void Run(int automatonID)
		{
			// With an empty queue the reserved notification (ID 0) is delivered, so a plain run
			// always has a notification.
			// Проверка и извлечение идут под одной блокировкой, чтобы два таймера
			// не извлекли одно и то же сообщение.
			lock(this)
			{
				int messageID = (MessageQueue(automatonID).Count == 0) ?
					NOTIFICATION_ID : (int)MessageQueue(automatonID).Dequeue();
				Run(Automatons[automatonID], Notifications[messageID].CreateMessage());
			}
		}

		/// <summary>
		/// Регистрирует объект, проверяющий автоматы.
		/// </summary>
		/// <param name="checker">Объект, проверяющий автоматы.</param>
		public void RegisterChecker(IAutomatonChecker checker)
		{
			// A new checker resets m_IsValid, so a system already validated is checked again
			// with it before the next run.
			if (m_Checkers.Contains(checker))
				throw new AutomatonException("Данный объект, проверяющий автомат, уже зарегистрирован.");
			
			m_Checkers.Add(checker);
			m_IsValid = false;
		}

		/// <summary>
		/// Отменяет регистрацию объекта, проверяющего автоматы.
		/// </summary>
		/// <param name="checker">Объект, проверяющий автоматы.</param>
		public void UnregisterChecker(IAutomatonChecker checker)
		{
			if (!m_Checkers.Contains(checker))
				throw new AutomatonException("Данный объект, проверяющий автомат, не был зарегистрирован.");

			m_Checkers.Remove(checker);
		}

		/// <summary>
		/// Period and due time are both millisec, so the first firing comes one period after the
		/// call; for example, 500 gives ticks at 0.5 s, 1 s and so on.
		/// </summary>
		public int SetMessageTimer(int[] automatsID, int millisec)
		{
			Timer timer = new Timer(new TimerCallback(TimerCallback),
				new TimerCallbackState(automatsID, NotificationType.Message),
				millisec, millisec);
			// Timer IDs start at 1 and are never reused; they are taken atomically, so concurrent
			// calls get different IDs.
			int timerID = Interlocked.Increment(ref m_NextTimerID);
			m_Timers[timerID] = timer;
			return timerID;
		}

		public int SetRunTimer(int[] automatsID, int millisec)
		{
			Timer timer = new Timer(new TimerCallback(TimerCallback),
				new TimerCallbackState(automatsID, NotificationType.NotSpecified),
				millisec, millisec);
			int timerID = Interlocked.Increment(ref m_NextTimerID);
			m_Timers[timerID] = timer;
			return timerID;
		}

		public int SetEventTimer(int[] automatsID, int millisec)
		{
			Timer timer = new Timer(new TimerCallback(TimerCallback),
				new TimerCallbackState(automatsID, NotificationType.Event),
				millisec, millisec);
			int timerID = Interlocked.Increment(ref m_NextTimerID);
			m_Timers[timerID] = timer;
			return timerID;
		}

		public void KillTimer(int timerID)
		{
			// Если таймер с таким ID не существует
			if (!m_Timers.ContainsKey(timerID))
				throw new AutomatonManagerException("Таймера с таким ID не существует.");

			// The entry is removed before Dispose; a callback already under way may still run once
			// after this.
			Timer timer = (Timer)m_Timers[timerID];
			m_Timers.Remove(timerID);
			timer.Dispose();
		}

		/// <summary>
		/// Регистрирует слушателя протокола
		/// </summary>
		public void RegisterLogger(ILogger logger)
		{
			// Unregistering must use the same logger instance, since delegate removal matches on
			// target and method.
			BeginCycleEvent+=new CycleEventHandler(logger.OnBeginCycle);
			BeginNotificationProcessingEvent+=new NotificationProcessingEventHandler(logger.OnBeginNotificationProcessing);
			InputInquireEvent+=new InputInquireEventHandler(logger.OnInputInquire);
			NotificationCheckingEvent+=new NotificationCheckingEventHandler(logger.OnNotificationChecking);
			StateCheckingEvent+=new StateCheckingEventHandler(logger.OnStateChecking);
			TransitionEvent+=new TransitionEventHandler(logger.OnTransition);
			OutputInvocationEvent+=new OutputInvocationEventHandler(logger.OnOutputInvocation);
			SendMessageEvent+=new SendMessageEventHandler(logger.OnSendMessage);
			EndNotificationProcessingEvent+=new NotificationProcessingEventHandler(logger.OnEndNotificationProcessing);
			EndCycleEvent+=new CycleEventHandler(logger.OnEndCycle);
		}

		/// <summary>
		/// Отменяет регистрацию слушателя протокола
		/// </summary>
		public void UnregisterLogger(ILogger logger)
		{
			BeginCycleEvent-=new CycleEventHandler(logger.OnBeginCycle);
			BeginNotificationProcessingEvent-=new NotificationProcessingEventHandler(logger.OnBeginNotificationProcessing);
			InputInquireEvent-=new InputInquireEventHandler(logger.OnInputInquire);
			NotificationCheckingEvent-=new NotificationCheckingEventHandler(logger.OnNotificationChecking);
			StateCheckingEvent-=new StateCheckingEventHandler(logger.OnStateChecking);
			TransitionEvent-=new TransitionEventHandler(logger.OnTransition);
			OutputInvocationEvent-=new OutputInvocationEventHandler(logger.OnOutputInvocation);
			SendMessageEvent-=new SendMessageEventHandler(logger.OnSendMessage);
			EndNotificationProcessingEvent-=new NotificationProcessingEventHandler(logger.OnEndNotificationProcessing);
			EndCycleEvent-=new CycleEventHandler(logger.OnEndCycle);
		}

		#endregion

		#region Свойства

		public bool IsCycle
		{
			get { return m_IsCycle; }
		}

		public int CurrentCycle
		{
			get { return m_CurrentCycle; }
		}

		public AutomatonSet Automatons
		{
			get { return m_Automatons; }
		}

		public NotificationSet Notifications
		{
			get { return m_Notifications; }
		}

		public string Title
		{
			get { return m_Title; }
			set { m_Title = value; }
		}

		public string Description
		{
			get { return m_Description; }
			set { m_Description = value; }
		}

		public string Copyright
		{
			get { return m_Copyright; }
			set { m_Copyright = value; }
		}

		public Version Version
		{
			get { return m_Version; }
			set { m_Version = value; }
		}

		#endregion

		#region Логирование

		/// <summary>
		/// Событие о начале элементарного цикла.
		/// </summary>
		public event CycleEventHandler BeginCycleEvent;

		/// <summary>
		/// Событие о начале обработки уведомления автоматом.
		/// </summary>
		public event NotificationProcessingEventHandler BeginNotificationProcessingEvent;

		/// <summary>
		/// Событие о запросе значения входной переменной.
		/// </summary>
		public event InputInquireEventHandler InputInquireEvent;

		/// <summary>
		/// Событие о проверке автоматом уведомления.
		/// </summary>
		public event NotificationCheckingEventHandler NotificationCheckingEvent;

		/// <summary>
		/// Событие о проверке автоматом состояния.
		/// </summary>
		public event StateCheckingEventHandler StateCheckingEvent;

		/// <summary>
		/// Событие о совершении автоматом перехода.
		/// </summary>
		public event TransitionEventHandler TransitionEvent;

		/// <summary>
		/// Событие о вызове выходного действия.
		/// </summary>
		public event OutputInvocationEventHandler OutputInvocationEvent;

		/// <summary>
		/// Событие об отправлению сообщения другому автомату.
		/// </summary>
		public event SendMessageEventHandler SendMessageEvent;

		/// <summary>
		/// Событие о завершении обработки уведомления автоматом.
		/// </summary>
		public event NotificationProcessingEventHandler EndNotificationProcessingEvent;

		/// <summary>
		/// Событие о завершении элементарного цикла.
		/// </summary>
		public event CycleEventHandler EndCycleEvent;

		private void LogBeginCycle()
		{
			// Handlers run synchronously inside the lock held by Run, so a slow or throwing logger
			// stalls or aborts the cycle.
			if (BeginCycleEvent != null)
				BeginCycleEvent(this);
		}

		internal void LogBeginNotificationProcessing(Automaton automaton, Notification notification)
		{
			if (BeginNotificationProcessingEvent != null)
				BeginNotificationProcessingEvent(automaton, notification);
		}

		internal void LogInputInquire(Automaton automaton, InputVariable variable, bool result)
		{
			if (InputInquireEvent != null)
				InputInquireEvent(automaton, variable, result);
		}

		internal void LogNotificationChecking(Automaton automaton, Notification notification, bool result)
		{
			if (NotificationCheckingEvent != null)
				NotificationCheckingEvent(automaton, notification, result);
		}

		internal void LogStateChecking(Automaton automaton, Automaton checkedAutomaton, State state, bool result)
		{
			if (StateCheckingEvent != null)
				StateCheckingEvent(automaton, checkedAutomaton, state, result);
		}

		internal void LogTransition(Automaton automaton, Transition transition)
		{
			if (TransitionEvent != null)
				TransitionEvent(automaton, transition);
		}

		internal void LogOutputInvocation(Automaton automaton, OutputAction action)
		{
			if (OutputInvocationEvent != null)
				OutputInvocationEvent(automaton, action);
		}

		private void LogSendMessage(Automaton targetAutomaton, Notification notification)
		{
			if (SendMessageEvent != null)
				SendMessageEvent(targetAutomaton, notification);
		}

		internal void LogEndNotificationProcessing(Automaton automaton, Notification notification)
		{
			if (EndNotificationProcessingEvent != null)
				EndNotificationProcessingEvent(automaton, notification);
		}

		private void LogEndCycle()
		{
			if (EndCycleEvent != null)
				EndCycleEvent(this);
		}

		#endregion

		#region IValidCheckable Members

		/// <summary>
		/// The arguments are ignored; every automaton is checked against the registered checkers,
		/// and the result is cached until the next change.
		/// </summary>
		public void CheckValid(params object[] args)
		{
			if (m_IsValid)
				return;

			// Проверяем каждый автомат
			foreach(Automaton automaton in Automatons)
				automaton.CheckValid(m_Checkers);
			
			m_IsValid = true;
		}

		#endregion

		#region IChangeable Members

		public event ChangedEventHandler Changed;

		private void RaiseChangedEvent(object sender, ChangedEventArgs e)
		{
			// Any change in automata or notifications clears the cached validity before
			// subscribers are notified.
			m_IsValid = false;
			
			if (Changed != null)
				Changed(this, e);
		}

		#endregion
	}
}
