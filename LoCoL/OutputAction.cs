/*
 * Names an output action by ID. Running it asks the automaton to invoke the output with that ID,
 * and CheckValid confirms that the automaton defines it.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using LoCoL.Exceptions;

namespace LoCoL
{
	[Serializable]
	public class OutputAction : NamedObject, IAutomatonAction, IValidCheckable, ISerializable
	{
		public OutputAction(int id, string name) : base(id, name)
		{
		}

		protected OutputAction(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
		}

		#region IAutomatonAction Members

		public void DoAction(Automaton automaton)
		{
			automaton.DoOutputInvocation(ID);
		}

		#endregion

		#region IValidCheckable Members

		public void CheckValid(params object[] args)
		{
			// Exactly one argument, of type Automaton, is accepted; anything else throws
			// CheckValidException.
			if(args.Length != 1 || ! (args[0] is Automaton))
				throw new CheckValidException("Метод " + GetType().Name + "." + MethodBase.GetCurrentMethod().Name + " требует единственный параметр типа Automaton.");
			Automaton automaton = (Automaton)args[0];
			// An unknown ID yields null from the set's indexer rather than throwing, which is what
			// makes this test work.
			if(automaton.OutputActions[ID] == null)
				throw new CheckValidException("Автомат " + automaton.ToString() + " не содержит выходного воздействия с ID==" + ID + ".");
		}

		#endregion
	}

	public class OutputActionAttribute : Attribute
	{
		private int m_ID;
	
		public OutputActionAttribute(int id)
		{
			m_ID = id;
		}

		public int ID
		{
			get{ return m_ID; }
		}
	}
}
