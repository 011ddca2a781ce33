namespace LoCoL
{
	/// <summary>
	/// Определяет объект, который может инициировать события, с сообщением о произошедших в нем изменениях.
	/// </summary>
	public interface IChangeable
	{
		/// <summary>
		/// Инициируется каждый раз, когда один из параметров данного
		/// объекта изменяется.
		/// </summary>
		event ChangedEventHandler Changed;
	}
}
