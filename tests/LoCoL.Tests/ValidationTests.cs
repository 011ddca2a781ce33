/*
 * Checks that the manager rejects a broken model with CheckValidException on the next run, and
 * that a passing check is not repeated until the model changes.
 */
using System;
using LoCoL;
using LoCoL.Exceptions;
using Xunit;

namespace LoCoL.Tests
{
	public class ValidationTests
	{
		/// <summary>
		/// A valid automaton: states 0 and 1, a transition 0->1 on x0, and a manager with a
		/// StateAccessibilityAutomatonChecker.
		/// </summary>
		static AutomatonManager Valid(TestIO io, out Automaton a)
		{
			a = Model.Create(0, 2);
			a.Transitions.Add(new Transition(0, "0->1", 0, 1, Model.X(0)));
			AutomatonManager m = Model.Manager(io, a);
			m.RegisterChecker(new StateAccessibilityAutomatonChecker());
			return m;
		}

		[Fact]
		public void InvalidModelsAreRejectedBeforeRun()
		{
			// Each entry breaks a fresh valid model in one way: removing state 0, adding a
			// transition to absent state 7, using input 4 or 5, adding output 8, or adding an
			// unreachable state.
			Action<Automaton>[] faults =
			{
				a => { a.Transitions.Clear(); a.States.Remove(a.States[0]); },
				a => a.Transitions.Add(new Transition(1, "0->7", 0, 7)),
				a => a.Transitions[0].Condition = Model.X(5),
				a => a.InputVariables.Add(Model.X(4)),
				a => a.OutputActions.Add(new OutputAction(8, "z8")),
				a => a.States.Add(new State(2, "unreachable")),
			};
			foreach (Action<Automaton> fault in faults)
			{
				Automaton a;
				AutomatonManager m = Valid(new TestIO(), out a);
				fault(a);
				Assert.Throws<CheckValidException>(() => m.Run(0));
			}
		}

		[Fact]
		public void CheckIsKeptUntilModelChanges()
		{
			Automaton a;
			AutomatonManager m = Valid(new TestIO(), out a);
			CountingChecker checker = new CountingChecker();
			m.RegisterChecker(checker);
			m.Run(0);
			m.Run(0);
			// Two runs but one check: the result is kept while nothing changes.
			Assert.Equal(1, checker.Count);

			a.OutputActions.Add(new OutputAction(8, "z8"));
			Assert.Throws<CheckValidException>(() => m.Run(0));
		}
	}
}
