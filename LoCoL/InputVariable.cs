/*
 * Names one input variable by ID and lets it be combined into conditions directly. Each operator
 * first turns the variable into a CheckInputVariable through the implicit conversion at the end of
 * the class, then applies that type's operator. So for a variable with ID 1, v & c acts like new
 * CheckInputVariable(1) & c.
 */
using System;
using System.Runtime.Serialization;
using LoCoL.Conditions;

namespace LoCoL
{
	[Serializable]
	public class InputVariable : NamedObject, ISerializable
	{
		public InputVariable(int id, string name) : base(id, name)
		{
		}

		protected InputVariable(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData (info, context);
		}

		public override string ToString()
		{
			// The prefix x marks input variables in front of the base text.
			return "x" + base.ToString();
		}

		public static Condition operator &(InputVariable v, Condition c)
		{
			return (CheckInputVariable)v & c;
		}

		public static Condition operator |(InputVariable v, Condition c)
		{
			return (CheckInputVariable)v | c;
		}

		public static Condition operator ^(InputVariable v, Condition c)
		{
			return (CheckInputVariable)v ^ c;
		}

		public static Condition operator !(InputVariable v)
		{
			return !(CheckInputVariable)v;
		}

		public static implicit operator CheckInputVariable(InputVariable variable)
		{
			return new CheckInputVariable(variable.ID);
		}
	}

	public class InputVariableAttribute : Attribute
	{
		private int m_ID;

		public InputVariableAttribute(int id)
		{
			m_ID = id;
		}

		public int ID
		{
			get{ return m_ID; }
		}
	}
}
