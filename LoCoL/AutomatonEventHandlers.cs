namespace LoCoL
{
	/// <summary>
	/// Методы-обработчики событий класса <see cref="LoCoL.Transition">Transition</see> наследуются
	/// от данного делегата.
	/// </summary>
	public delegate void ChangedEventHandler(object sender, ChangedEventArgs e);
}
