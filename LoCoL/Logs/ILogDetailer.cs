namespace LoCoL.Logs
{
	/// <summary>
	/// Подтверждает, что указанные события(методы класса, наследующий интерфейс ILogDetailer) 
	/// должны быть логированы.
	/// </summary>
	public interface ILogDetailer
	{
		/// <summary>
		/// Проверяет будет ли обработано событие "начало цикла"(<c>ILogger.OnBeginCycle</c>).
		/// </summary>
		bool IsEnabledBeginCycle(AutomatonManager manager);

		/// <summary>
		/// Проверяет будет ли обработано событие "начало обработки уведомления"
		/// (<c>ILogger.OnBeginNotificationProcessing</c>).
		/// </summary>
		bool IsEnabledBeginNotificationProcessing(Automaton automaton, Notification notification);

		/// <summary>
		/// Проверяет будет ли обработано событие "опрос входной переменной"(<c>ILogger.OnInputInquire</c>).
		/// </summary>
		bool IsEnabledInputInquire(Automaton automaton, InputVariable variable);

		/// <summary>
		/// Проверяет будет ли обработано событие "сравнение поля Notification объектов Transition и Notification"
		/// (<c>ILogger.OnNotificationChecking</c>).
		/// </summary>
		bool IsEnabledNotificationChecking(Automaton automaton, Notification notification);

		/// <summary>
		/// Проверяет будет ли обработано событие "проверка состояния автомата"
		/// (<c>ILogger.OnStateChecking</c>).
		/// </summary>
		bool IsEnabledStateChecking(Automaton automaton, Automaton checkedAutomaton, State state);

		/// <summary>
		/// Проверяет будет ли обработано событие "совершение перехода"(<c>ILogger.OnTransition</c>).
		/// </summary>
		bool IsEnabledTransition(Automaton automaton, Transition transition);

		/// <summary>
		/// Проверяет будет ли обработано событие "выполнение выходного воздействия"
		/// (<c>ILogger.OnOutputInvocation</c>).
		/// </summary>
		bool IsEnabledOutputInvocation(Automaton automaton, OutputAction action);

		/// <summary>
		/// Проверяет будет ли обработано событие "посылка сообщения другому автомату"(<c>ILogger.OnSendMessage</c>).
		/// </summary>
		bool IsEnabledSendMessage(Automaton targetAutomaton, Notification notification);

		/// <summary>
		/// Проверяет будет ли обработано событие "окончание обработки уведомления"
		/// (<c>ILogger.OnEndNotificationProcessing</c>).
		/// </summary>
		bool IsEnabledEndNotificationProcessing(Automaton automaton, Notification notification);

		/// <summary>
		/// Проверяет будет ли обработано событие "окончание цикла"(<c>ILogger.OnEndCycle</c>).
		/// </summary>
		bool IsEnabledEndCycle(AutomatonManager manager);
	}
}
