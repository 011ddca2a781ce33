/*
 * Writes an automaton manager's events as nested XML. The constructor opens a root AutomatonLog
 * element. Each manager cycle gets a Cycle element, each notification processing gets an Automaton
 * element, and each inquiry, check, transition, output or message becomes a leaf element inside
 * whatever is open. Cycle and Automaton elements are opened and closed whatever the optional
 * ILogDetailer says, so the document stays balanced; the detailer can only suppress the other
 * elements. The logger registers itself with the manager on construction, and Dispose unregisters
 * it and closes the root and the writer.
 */
using System;
using System.Xml;
using System.Runtime.CompilerServices;
using LoCoL.Exceptions;

namespace LoCoL.Logs
{
	/// <summary>
	/// Представляет регистратор автоматных событий, записывающий сообщения в XML-поток.
	/// </summary>
	public class XmlLogger : ILogger, IDisposable
	{
		#region Fields

		// Поток, в который будут записаны события.
		private XmlWriter	m_Writer;

		// Регистратор детализации автоматных событий.
		private	ILogDetailer		m_LogDetailer;

		// Менеджер автоматов в котором производятся события.
		private	AutomatonManager	m_Manager;

		/// <summary>
		/// Set once Dispose has finished. Dispose does not suppress finalization, so this flag is
		/// what makes the finalizer's later Dispose call do nothing.
		/// </summary>
		private bool m_Disposed = false;

		#endregion

		#region Constructors

		/// <summary>
		/// Создает новый экземпляр класса XmlLogger.
		/// </summary>
		/// <param name="writer">Поток, в который будут записаны события при их возникновении.</param>
		/// <param name="manager">Менеджер автоматов, события которого будут записываться.</param>
		public XmlLogger(XmlWriter writer, AutomatonManager manager)
		{
			// Both arguments are checked before anything is written or registered, so a failed
			// construction leaves the writer empty and the manager without this logger.
			if (writer == null)
				throw new LoggerException("XmlWriter не может быть null.");
			if (manager == null)
				throw new LoggerException("AutomatonManager не может быть null.");

			m_Writer = writer;
			// The AutomatonLog root opened below stays open for the logger's whole life; only
			// Dispose closes it.
			m_Writer.WriteStartDocument();

			m_Manager = manager;
			m_Manager.RegisterLogger(this);

			// Добавляем информацию о менеджере автоматов.
			m_Writer.WriteStartElement("AutomatonLog");
			m_Writer.WriteAttributeString("Date",  DateTime.Now.ToShortDateString());
			// Each optional manager attribute is written only when it is not null. Version goes
			// through ToString, and the string values are written as they are.
			if (m_Manager.Title != null)
				m_Writer.WriteAttributeString("Title", m_Manager.Title);
			if (m_Manager.Version != null)
				m_Writer.WriteAttributeString("Version", m_Manager.Version.ToString());
			if (m_Manager.Description != null)
				m_Writer.WriteAttributeString("Description", m_Manager.Description);
			if (m_Manager.Copyright != null)
				m_Writer.WriteAttributeString("Copyright", m_Manager.Copyright);
		}

		/// <summary>
		/// Calling Dispose from the finalizer writes to the XmlWriter, whose stream the garbage
		/// collector may already have finalized.
		/// </summary>
		~XmlLogger()
		{
			// To make sure resources will be disposed if programmer forget
			try
			{
				Dispose();
			}
			catch (ObjectDisposedException)
			{
				// Поток уже закрыт: конец журнала записать некуда, а исключение
				// в потоке финализатора завершило бы процесс.
			}
		}

		#endregion

		#region Properties

		public XmlWriter Writer
		{
			get
			{
				return m_Writer;
			}
		}

		/// <summary>
		/// Получает менеджер автоматов события которого записываются.
		/// </summary>
		public AutomatonManager Manager
		{
			// This is the manager registered with in the constructor and unregistered from in
			// Dispose.
			get
			{
				return m_Manager;
			}
		}

		#endregion

		#region Methods of ILogger

		void ILogger.OnBeginCycle(AutomatonManager manager)
		{
			// Opened before the detailer is consulted, so the WriteEndElement in OnEndCycle always
			// has a matching start.
			m_Writer.WriteStartElement("Cycle");
			m_Writer.WriteAttributeString("Tick", manager.CurrentCycle.ToString());

			if (m_LogDetailer != null && !m_LogDetailer.IsEnabledBeginCycle(manager))
				return;
		}

		void ILogger.OnBeginNotificationProcessing(Automaton automaton, Notification notification)
		{
			// Stays open until OnEndNotificationProcessing, so everything logged in between lands
			// inside it, including a nested notification's own Automaton element.
			m_Writer.WriteStartElement("Automaton");
			m_Writer.WriteAttributeString("Name", automaton.ToString());

			if (m_LogDetailer != null && !m_LogDetailer.IsEnabledBeginNotificationProcessing(automaton, notification))
				return;

			m_Writer.WriteStartElement("BeginNotificationProcessing");
			m_Writer.WriteAttributeString("Time", DateTime.Now.ToLongTimeString());
			m_Writer.WriteAttributeString("Notification", notification.ToString());
			m_Writer.WriteAttributeString("State", automaton.CurrentState.ToString());
			m_Writer.WriteEndElement();
		}

		void ILogger.OnInputInquire(Automaton automaton, InputVariable variable, bool result)
		{
			if (m_LogDetailer != null && !m_LogDetailer.IsEnabledInputInquire(automaton, variable))
				return;

			// Each leaf event is a complete start/end pair, so skipping one through the detailer
			// never unbalances the document.
			m_Writer.WriteStartElement("InputInquire");
			m_Writer.WriteAttributeString("Time", DateTime.Now.ToLongTimeString());
			m_Writer.WriteAttributeString("InputVariable", variable.ToString());
			m_Writer.WriteAttributeString("Result", (result ? "истина" : "ложь"));
			m_Writer.WriteEndElement();
		}

		void ILogger.OnNotificationChecking(Automaton automaton, Notification notification, bool result)
		{
			if (m_LogDetailer != null && !m_LogDetailer.IsEnabledNotificationChecking(automaton, notification))
				return;

			m_Writer.WriteStartElement("NotificationChecking");
			m_Writer.WriteAttributeString("Time", DateTime.Now.ToLongTimeString());
			m_Writer.WriteAttributeString("Notification", notification.ToString());
			m_Writer.WriteAttributeString("Result", (result ? "истина" : "ложь"));
			m_Writer.WriteEndElement();
		}

		void ILogger.OnStateChecking(Automaton automaton, Automaton checkedAutomaton, State state, bool result)
		{
			if (m_LogDetailer != null && !m_LogDetailer.IsEnabledStateChecking(automaton, checkedAutomaton, state))
				return;

			m_Writer.WriteStartElement("StateChecking");
			m_Writer.WriteAttributeString("Time", DateTime.Now.ToLongTimeString());
			m_Writer.WriteAttributeString("CheckedAutomaton", checkedAutomaton.ToString());
			m_Writer.WriteAttributeString("State", state.ToString());
			m_Writer.WriteAttributeString("Result", (result ? "истина" : "ложь"));
			m_Writer.WriteEndElement();
		}

		void ILogger.OnTransition(Automaton automaton, Transition transition)
		{
			if (m_LogDetailer != null && !m_LogDetailer.IsEnabledTransition(automaton, transition))
				return;

			m_Writer.WriteStartElement("Transition");
			m_Writer.WriteAttributeString("Time", DateTime.Now.ToLongTimeString());
			m_Writer.WriteAttributeString("Transition", transition.ToString(automaton));
			m_Writer.WriteEndElement();
		}

		void ILogger.OnSendMessage(Automaton targetAutomaton, Notification notification)
		{
			if (m_LogDetailer != null && !m_LogDetailer.IsEnabledSendMessage(targetAutomaton, notification))
				return;

			m_Writer.WriteStartElement("SendMessage");
			m_Writer.WriteAttributeString("Time", DateTime.Now.ToLongTimeString());
			m_Writer.WriteAttributeString("TargetAutomaton", targetAutomaton.ToString());
			m_Writer.WriteAttributeString("Message", notification.ToString());
			m_Writer.WriteEndElement();
		}

		void ILogger.OnOutputInvocation(Automaton automaton, OutputAction action)
		{
			if (m_LogDetailer != null && !m_LogDetailer.IsEnabledOutputInvocation(automaton, action))
				return;

			m_Writer.WriteStartElement("OutputInvocation");
			m_Writer.WriteAttributeString("Time", DateTime.Now.ToLongTimeString());
			m_Writer.WriteAttributeString("OutputAction", action.ToString());
			m_Writer.WriteEndElement();
		}

		void ILogger.OnEndNotificationProcessing(Automaton automaton, Notification notification)
		{
			if (m_LogDetailer != null && !m_LogDetailer.IsEnabledEndNotificationProcessing(automaton, notification))
			{
				// The filtered path still closes the Automaton element, so begin and end calls
				// stay paired.
				m_Writer.WriteEndElement();
				return;
			}

			m_Writer.WriteStartElement("EndNotificationProcessing");
			m_Writer.WriteAttributeString("Time", DateTime.Now.ToLongTimeString());
			m_Writer.WriteAttributeString("Notification", notification.ToString());
			m_Writer.WriteAttributeString("State", automaton.CurrentState.ToString());
			m_Writer.WriteEndElement();

			// Closes the Automaton element opened in OnBeginNotificationProcessing, after the
			// element above has been closed.
			m_Writer.WriteEndElement();
		}

		void ILogger.OnEndCycle(AutomatonManager manager)
		{
			// Closes the Cycle element whatever the detailer decides, matching the unconditional
			// open in OnBeginCycle.
			m_Writer.WriteEndElement();

			if (m_LogDetailer != null && !m_LogDetailer.IsEnabledEndCycle(manager))
				return;
		}

		/// <summary>
		/// When this is null, every event is written. A new value applies from the next event.
		/// </summary>
		public ILogDetailer LogDetailer 
		{
			get
			{
				return m_LogDetailer;
			}
			set
			{
				m_LogDetailer = value;
			}
		}

		public void Dispose()
		{
			if (!m_Disposed)
			{
				// Closes the AutomatonLog root before ending the document. The flag is set only
				// after every step succeeds, so a throw part-way leaves it false and a later call,
				// such as the finalizer's, tries again.
				m_Writer.WriteEndElement();
				m_Writer.WriteEndDocument();
				m_Writer.Close();
				// Закрытый поток больше не должен получать события менеджера.
				m_Manager.UnregisterLogger(this);

				m_Disposed = true;
			}
		}

		#endregion
	}
}
