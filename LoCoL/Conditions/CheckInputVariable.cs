/*
 * Condition that is true when the evaluating automaton's input variable holds; the variable's ID
 * is kept as the condition's only parameter, and validation makes sure that automaton declares the
 * variable.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using LoCoL.Exceptions;
using LoCoL.Collections;

namespace LoCoL.Conditions
{
	/// <summary>
	/// Проверяет значение входной переменной.
	/// </summary>
	[System.Serializable()]
	public class CheckInputVariable : Condition, ISerializable
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="inputVariableID">ID входной переменной</param>
		public CheckInputVariable(int inputVariableID) : base(inputVariableID)
		{
		}

		#region Сериализация

		/// <summary>
		/// One type per stored parameter: the single int input-variable ID given at construction.
		/// </summary>
		protected CheckInputVariable(
			SerializationInfo info,
			StreamingContext context)
			: base(info, context, typeof(int))
		{
		}

		public override void GetObjectData(
			SerializationInfo info,
			StreamingContext context)
		{
			base.GetObjectData(info, context);
		}

		#endregion

		#region Evaluate Member

		public override bool Evaluate(Automaton automaton)
		{
			return automaton.CheckInputVariable((int)this[0]);
		}

		#endregion

		#region IValidCheckable Members

		public override void CheckValid(params object[] args)
		{
			// Validation must be called with exactly one argument, the automaton that owns the
			// condition; an empty argument list or any other type throws.
			if (args.Length != 1 || !(args[0] is Automaton))
				throw new CheckValidException("Метод " + GetType().Name + "." + MethodBase.GetCurrentMethod().Name + " требует единственный параметр типа Automaton.");

			Automaton automaton = (Automaton)args[0];

			if (automaton.InputVariables[(int)this[0]]==null)
				throw new CheckValidException("Автомат " + automaton.ToString() + " не содержит входной переменной с ID==" + this[0] + ".");
		}

		#endregion
	}
}
