/*
 * Tests condition operators by building two automata: a is guarded by the condition under test and
 * b has one unconditional transition. Each check asks whether a leaves state 0 for given inputs.
 * Comparisons with b's state depend on running b first, and combining with a null condition yields
 * the other operand.
 */
using LoCoL;
using LoCoL.Conditions;
using Xunit;

namespace LoCoL.Tests
{
	public class ConditionTests
	{
		/// <summary>
		/// Whether c lets automaton 0 leave state 0, with the inputs given and automaton 1 run
		/// to its state 1 first or not.
		/// </summary>
		static bool Holds(Condition c, bool x0, bool x1, bool moveB)
		{
			TestIO io = new TestIO();
			Automaton a = Model.Create(0, 2), b = Model.Create(1, 2);
			a.Transitions.Add(new Transition(0, "0->1", 0, 1, c));
			b.Transitions.Add(new Transition(0, "0->1", 0, 1));
			AutomatonManager m = Model.Manager(io, a, b);
			if (moveB)
				m.Run(1);

			// Set after b's optional run; the third input stays false in every case.
			io.Inputs = new[] { x0, x1, false };
			m.Run(0);
			return a.CurrentState.ID == 1;
		}

		[Fact]
		public void OperatorsCombineInputsAndStatesOfOtherAutomata()
		{
			InputVariable x0 = Model.X(0), x1 = Model.X(1);
			foreach (bool v0 in new[] { false, true })
				foreach (bool v1 in new[] { false, true })
				{
					Assert.Equal(v0 && v1, Holds(x0 & x1, v0, v1, false));
					Assert.Equal(v0 || v1, Holds(x0 | x1, v0, v1, false));
					Assert.Equal(v0 ^ v1, Holds(x0 ^ x1, v0, v1, false));
					Assert.Equal(!v0 && v1, Holds(!x0 & x1, v0, v1, false));
				}

			Automaton b = Model.Create(1, 2);
			// This b is a separate object from the one Holds creates, yet the expected results
			// follow the state of that automaton 1.
			Assert.False(Holds(b == b.States[1], false, false, false));
			Assert.True(Holds(b == b.States[1], false, false, true));
			Assert.True(Holds(b != b.States[1], false, false, false));
			Assert.False(Holds(b != b.States[1], false, false, true));
		}

		[Fact]
		public void NullOperandGivesOtherOperand()
		{
			Condition none = null, c = Model.X(0);

			Assert.Same(c, none & c);
			Assert.Same(c, c & none);
			Assert.Same(c, none | c);
			Assert.Same(c, c | none);
			Assert.Same(c, none ^ c);
			Assert.Same(c, c ^ none);
			Assert.Null(!none);
		}
	}
}
