namespace LoCoL
{
	/// <summary>
	/// Представляет объект, который может проверить является ли он работоспособным в автоматной системе.
	/// </summary>
	public interface IValidCheckable
	{
		/// <summary>
		/// Проверяет работоспособность данного объекта.
		/// </summary>
		/// <param name="args">Параметры, необходимые для проверки.</param>
		void CheckValid(params object[] args);
	}
}
