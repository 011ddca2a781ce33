namespace LoCoL
{
	/// <summary>
	/// Объект, реализующий выходные воздействия автомата: его методы с атрибутом
	/// <see cref="OutputActionAttribute">OutputAction</see> не имеют параметров и ничего не возвращают.
	/// </summary>
	public interface IAutomatonOutput
	{
	}
}
