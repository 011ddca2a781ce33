using System;
using System.Runtime.Serialization;

namespace LoCoL.Conditions
{
	/// <summary>
	/// Применяет логическую операцию XOr к двум операндам-условиям.
	/// </summary>
	[Serializable]
	public class XorCondition : Condition, ISerializable
	{
		#region Constructors

		/// <summary>
		/// Создает новый экземпляр класса XorCondition.
		/// </summary>
		/// <param name="c1">Первый операнд.</param>
		/// <param name="c2">Второй операнд.</param>
		public XorCondition(Condition c1, Condition c2)
			: base(new object[] { c1, c2 })
		{
		}

		/// <summary>
		/// The operands are held by the base class, so no extra state needs restoring.
		/// </summary>
		protected XorCondition(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			// Сохраняем информацию об объекте от базового класса.
			base.GetObjectData (info, context);
		}
		#endregion

		#region Methods of Condition base class

		public override bool Evaluate(Automaton automaton)
		{
			// Both operands are always evaluated; the result is true only when exactly one of them
			// is true.
			return ((Condition)this[0]).Evaluate(automaton) ^ ((Condition)this[1]).Evaluate(automaton);
		}

		#endregion
	}
}
