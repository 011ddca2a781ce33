/*
 * Negates one child condition, which the base stores as element 0 of its argument array;
 * serialization is left entirely to the base class.
 */
using System;
using System.Runtime.Serialization;

namespace LoCoL.Conditions
{
	[Serializable]
	public class NotCondition : Condition, ISerializable
	{
		public NotCondition(Condition c) : base(new object[]{c})
		{
		}

		protected NotCondition(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData (info, context);
		}

		public override bool Evaluate(Automaton automaton)
		{
			return !((Condition)this[0]).Evaluate(automaton);
		}
	}
}
