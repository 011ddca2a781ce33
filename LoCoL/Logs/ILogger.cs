namespace LoCoL.Logs
{
	/// <summary>
	/// Обязательный интерфейс регистратора автоматных событий(<see cref="AutomatonManager.RegisterLogger">AutomatonManager.RegisterLogger</see>).
	/// </summary>
	public interface ILogger
	{
		// Автоматный менеджер автоматически вызывает этот метод в начале цикла.
		void OnBeginCycle(AutomatonManager manager);

		// Автоматный менеджер автоматически вызывает этот метод каждый раз в начале
		// обработки какого-либо уведомления атоматом.
		void OnBeginNotificationProcessing(Automaton automaton, Notification notification);
		
		// Этот метод вызывается каждый раз, когда автомат обращается к его свойству Automaton.InputVariables.
		// Это происходит при условии, что выполнение автомата в режиме логирования происходит с флагом
		// CollectDiagnosticInfo(см. метод <see cref="AutomatonManager.Start(bool)"/>).
		void OnInputInquire(Automaton automaton, InputVariable variable, bool result);

		// Этот метод вызывается когда автомат обращается к его свойству Automaton.NotificationType
		// для сравнения полученного уведомления с заданным переходом. Подобное сравнивание происходит всегда
		// во время любого автоматного вызова.
		void OnNotificationChecking(Automaton automaton, Notification notification, bool result);

		// Этот метод вызывается каждый раз когда выполняется перехода '?' - условные переходы, которые
		// завязаны на состоянии других автоматов.
		void OnStateChecking(Automaton automaton, Automaton checkedAutomaton, State state, bool result);

		// Этот метод вызывается каждый раз когда происходит переход автомата из состояния в состояние
		// или когда автомат остается в том же состоянии, если конечное состояние этого перехода
		// совпадает с исходным.
		void OnTransition(Automaton automaton, Transition transition);

		// Этот метод вызывается каждый раз когда происходит выполнение выходного воздействия.
		void OnOutputInvocation(Automaton automaton, OutputAction action);

		// Этот метод вызывается когда происходит передача сообщения другому автомату. Подобное
		// сообщение возникает как результат выполнения выходного воздействия(<c>Automaton.Send</c>)
		// при условии, что исходный автомат поднял флаг автоматного менеджера - ContainSendSingatureAction.
		void OnSendMessage(Automaton targetAutomaton, Notification notification);

		// Автоматный менеджер автоматически вызывает этот метод в конце каждого обращения к автомату.
		void OnEndNotificationProcessing(Automaton automaton, Notification notification);

		// Автоматный менеджер автоматически вызывает этот метод в конце цикла.
		void OnEndCycle(AutomatonManager manager);

		/// <summary>
		/// Регистратор детализации обработки автоматных событий.
		/// </summary>
		ILogDetailer LogDetailer { get; set; }
	}
}
