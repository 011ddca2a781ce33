namespace LoCoL
{
	/// <summary>
	/// Объект, реализующий входные переменные автомата: его методы с атрибутом
	/// <see cref="InputVariableAttribute">InputVariable</see> не имеют параметров и возвращают bool.
	/// </summary>
	public interface IAutomatonInput
	{
	}
}
