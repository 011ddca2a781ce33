/*
 * Combines two child conditions, which the base holds at indices 0 and 1.
 */
using System;
using System.Runtime.Serialization;

namespace LoCoL.Conditions
{
	[Serializable]
	public class OrCondition : Condition, ISerializable
	{
		public OrCondition(Condition c1, Condition c2) : base(new object[]{c1, c2})
		{
		}

		protected OrCondition(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData (info, context);
		}

		public override bool Evaluate(Automaton automaton)
		{
			// The || short-circuits: when the first child is true, the second is not evaluated.
			return ((Condition)this[0]).Evaluate(automaton) || ((Condition)this[1]).Evaluate(automaton);
		}
	}
}
