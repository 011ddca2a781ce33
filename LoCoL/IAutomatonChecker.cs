namespace LoCoL
{
	/// <summary>
	/// Представляет условие, проверяющее автоматон.
	/// </summary>
	public interface IAutomatonChecker
	{
		/// <summary>
		/// Проверяет данный автомат.
		/// </summary>
		void Check(Automaton automaton);
	}
}
