namespace LoCoL
{
	/// <summary>
	/// Определяет действие, выполняемое автоматом при входе в группу состояний или состояние.
	/// </summary>
	public interface IAutomatonAction : IValidCheckable
	{
		/// <summary>
		/// Выполняет действие, связанное с автоматом.
		/// </summary>
		void DoAction(Automaton automaton);
	}
}
