using System;
using System.IO;

namespace LoCoL.Logs
{
	/// <summary>
	/// Представляет регистратор автоматных событий, записывающий сообщения в текстовый поток.
	/// </summary>
	public class TextWriteLogger : ILogger
	{
		#region Fields

		// Поток, в который будут записаны события.
		private TextWriter	m_Writer;

		// Текущий уровень вложенности оповещений. При необходимости форматирует
		// текст так, чтобы были хорошо видны вложенности автоматных вызовов.
		private int					m_CallNesting;

		// Регистратор детализации автоматных событий.
		private ILogDetailer		m_LogDetailer;

		#endregion

		#region Constructors

		/// <summary>
		/// Создает новый экземпляр класса TextWriteLogger.
		/// </summary>
		/// <param name="writer">Поток, в который будут записаны события при их возникновении.</param>
		public TextWriteLogger(TextWriter writer)
		{
			// The writer is not checked for null; the first log call would fail instead.
			m_Writer = writer;

			// Как только первое уведомление начнет обрабатываться,
			// этот счетчик поднимется до 0.
			m_CallNesting = -1;
		}

		#endregion

		#region Properties

		public TextWriter Writer
		{
			get
			{
				return m_Writer;
			}
		}

		#endregion

		#region Methods of ILogger

		void ILogger.OnBeginCycle(AutomatonManager manager)
		{
			if (m_LogDetailer != null && !m_LogDetailer.IsEnabledBeginCycle(manager))
				return;

			// Cycle lines use the current nesting, which is -1 between notifications, so they get
			// no tab.
			Log('[', "Начало цикла номер " + manager.CurrentCycle);
		}

		void ILogger.OnBeginNotificationProcessing(Automaton automaton, Notification notification)
		{
			// Этот метод означает, что началась обработка нового уведомления, потому
			// следует увеличить уровень вложенности.
			m_CallNesting++;

			if (m_LogDetailer != null && !m_LogDetailer.IsEnabledBeginNotificationProcessing(automaton, notification))
				return;

			Log('{', "Автомат " + automaton.ToString()
				+ " приступил к обработке уведомления " + notification.ToString()
				+ " в состоянии " + automaton.CurrentState.ToString());
		}

		void ILogger.OnInputInquire(Automaton automaton, InputVariable variable, bool result)
		{
			if (m_LogDetailer != null && !m_LogDetailer.IsEnabledInputInquire(automaton, variable))
				return;

			Log('<', "Автомат " + automaton.ToString()
				+ " опросил входную переменную " + variable.ToString()
				+ " и получил результат: " + (result ? "истина" : "ложь"));
		}

		void ILogger.OnNotificationChecking(Automaton automaton, Notification notification, bool result)
		{
			if (m_LogDetailer != null && !m_LogDetailer.IsEnabledNotificationChecking(automaton, notification))
				return;

			Log('N', "Автомат " + automaton.ToString()
				+ " сравнил переданное уведомление с " + notification.ToString()
				+ " и получил результат: " + (result ? "истина" : "ложь"));
		}

		void ILogger.OnStateChecking(Automaton automaton, Automaton checkedAutomaton, State state, bool result)
		{
			if (m_LogDetailer != null && !m_LogDetailer.IsEnabledStateChecking(automaton, checkedAutomaton, state))
				return;

			Log('S', "Автомат " + automaton.ToString()
				+ " сравнил состояние автомата " + checkedAutomaton.ToString()
				+ " с " + state.ToString() + " и получил результат: " + (result ? "истина" : "ложь"));
		}

		void ILogger.OnTransition(Automaton automaton, Transition transition)
		{
			if (m_LogDetailer != null && !m_LogDetailer.IsEnabledTransition(automaton, transition))
				return;

			Log('T', "Автомат " + automaton.ToString() + " совершил переход " + transition.ToString(automaton));
		}

		void ILogger.OnOutputInvocation(Automaton automaton, OutputAction action)
		{
			if (m_LogDetailer != null && !m_LogDetailer.IsEnabledOutputInvocation(automaton, action))
				return;

			Log('>',  "Автомат " + automaton.ToString() + " выполнил выходное воздействие " + action.ToString());
		}

		void ILogger.OnSendMessage(Automaton targetAutomaton, Notification notification)
		{
			if (m_LogDetailer != null && !m_LogDetailer.IsEnabledSendMessage(targetAutomaton, notification))
				return;

			Log('!', "Автомату " + targetAutomaton.ToString() + " было послано сообщение " + notification.ToString());
		}

		void ILogger.OnEndNotificationProcessing(Automaton automaton, Notification notification)
		{
			// Этот метод означает что в текущем обработчике было вызвано последнее автоматное
			// оповещение и теперь уведомление будет обработано, поэтому следует
			// поднять уровень вложенности.
			if (m_LogDetailer != null && !m_LogDetailer.IsEnabledEndNotificationProcessing(automaton, notification))
			{
				// Nesting must drop even when the end line is filtered out, or every later line
				// would be indented one level deeper.
				m_CallNesting--;
				return;
			}

			Log('}', "Автомат " + automaton.ToString()
				+ " завершил обработку уведомления " + notification.ToString()
				+ " в состоянии " + automaton.CurrentState.ToString());

			// Lowered after writing so the closing line sits at the same indent as its opening
			// line.
			m_CallNesting--;
		}

		void ILogger.OnEndCycle(AutomatonManager manager)
		{
			if (m_LogDetailer != null && !m_LogDetailer.IsEnabledEndCycle(manager))
				return;

			Log(']', "Окончание цикла номер " + manager.CurrentCycle);
		}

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

		#endregion

		#region Private methods

		private void Log(char typeOfMessage, string message)
		{
			// Each line starts with the time to the second, then one tab per nesting level; with
			// nesting 2 a line gets two tabs.
			m_Writer.Write("["+DateTime.Now.ToLongTimeString()+"] ");

			// With nesting at 0 or -1 the loop writes no tabs.
			for (int i=0; i<m_CallNesting; i++)
				m_Writer.Write('\t');

			m_Writer.WriteLine(typeOfMessage+" "+message);
			// Flushing after every line keeps the log complete if the run stops abruptly.
			m_Writer.Flush();
		}

		#endregion
	}
}
