namespace LoCoL.Logs
{
	/// <summary>
	/// Наследуется методами обработки событий о начале и окончании цикла работы автоматного менеджера.
	/// </summary>
	public delegate void CycleEventHandler(AutomatonManager manager);

	/// <summary>
	/// Наследуется методами обработчиков событий о начале и окончании обработки уведомления.
	/// </summary>
	public delegate void NotificationProcessingEventHandler(Automaton automaton, Notification notification);

	/// <summary>
	/// Наследуется методами обработчиков событий об опросах входных переменных.
	/// </summary>
	public delegate void InputInquireEventHandler(Automaton automaton, InputVariable variable, bool result);

	/// <summary>
	/// Наследуется методами обработчиков событий о проверке совпадения переданного уведомления
	/// с уведомлением, указанным в переходе.
	/// </summary>
	public delegate void NotificationCheckingEventHandler(Automaton automaton, Notification notification, bool result);

	/// <summary>
	/// Наследуется методами обработчиков событий о проверке состояния другого автомата.
	/// </summary>
	public delegate void StateCheckingEventHandler(Automaton automaton, Automaton checkedAutomaton, State state, bool result);

	/// <summary>
	/// Наследуется методами обработчиков событий о смене состояния автомата в результате выполнения перехода.
	/// </summary>
	public delegate void TransitionEventHandler(Automaton automaton, Transition transition);

	/// <summary>
	/// Наследуется методами обработчиков событий о выполнении выходного воздействия автомата.
	/// </summary>
	public delegate void OutputInvocationEventHandler(Automaton automaton, OutputAction action);

	/// <summary>
	/// Наследуется методами обработчиков событий о посылке нового уведомления другому автомату.
	/// </summary>
	public delegate void SendMessageEventHandler(Automaton targetAutomaton, Notification notification);
}
