/*
 * Covers single automaton steps: choosing among enabled transitions by the lowest priority number,
 * then running the target state's actions. It also covers the error for tied priorities, the
 * once-per-cycle limits on runs and input reads, and Reset. Transitions leaving from a state group
 * are tested too, including for a state that joins the group after the manager was built.
 */
using LoCoL;
using LoCoL.Collections;
using LoCoL.Exceptions;
using Xunit;

namespace LoCoL.Tests
{
	public class RunTests
	{
		[Fact]
		public void RunTakesLowestPriorityEnabledTransitionThenTargetStateActions()
		{
			TestIO io = new TestIO();
			Automaton a = Model.Create(0, 3);
			a.Transitions.Add(new Transition(0, "0->1", 0, 1, 1, Model.X(0), Model.Do(a.OutputActions[1])));
			a.Transitions.Add(new Transition(1, "0->2", 0, 2, 0, Model.X(1), Model.Do(a.OutputActions[2])));
			a.States[2].Actions.Add(a.OutputActions[3]);
			AutomatonManager m = Model.Manager(io, a);

			m.Run(0);
			Assert.Equal(0, a.CurrentState.ID);
			Assert.Equal("", io.Take());

			// Both transitions are now enabled; 0->2 has priority 0 and wins over priority 1, so
			// output 2 fires, then state 2's action adds 3, giving "23".
			io.Inputs = new[] { true, true, false };
			m.Run(0);
			Assert.Equal(2, a.CurrentState.ID);
			Assert.Equal("23", io.Take());
		}

		[Fact]
		public void EqualPriorityEnabledTransitionsThrow()
		{
			TestIO io = new TestIO();
			Automaton a = Model.Create(0, 3);
			a.Transitions.Add(new Transition(0, "0->1", 0, 1, Model.X(0)));
			a.Transitions.Add(new Transition(1, "0->2", 0, 2, Model.X(1)));
			AutomatonManager m = Model.Manager(io, a);

			io.Inputs = new[] { true, true, false };
			// Neither transition sets a priority, and with both enabled the run throws rather than
			// picking one.
			Assert.Throws<AutomatonException>(() => m.Run(0));

			// The failed run must leave no cycle open, or the Reset below would throw.
			Assert.False(m.IsCycle);
			m.Reset();
			io.Inputs[1] = false;
			m.Run(0);
			Assert.Equal(1, a.CurrentState.ID);
		}

		[Fact]
		public void SameAutomatonTwiceInOneCycleThrows()
		{
			AutomatonManager m = Model.Manager(new TestIO(), Model.Create(0, 1));

			m.BeginCycle();
			m.Run(0);
			// Between BeginCycle and EndCycle each automaton may run only once.
			Assert.Throws<AutomatonManagerException>(() => m.Run(0));
		}

		[Fact]
		public void InputIsCalledOncePerCycle()
		{
			TestIO io = new TestIO();
			Automaton a = Model.Create(0, 2);
			a.Transitions.Add(new Transition(0, "0->0", 0, 0, Model.X(0) & Model.X(1)));
			// With inputs T,F,T neither condition holds: x0&x1 is false, and ^ binds tighter than
			// |, so !x0 | (x0^x2) is false | false. Input 0 appears four times yet is read once
			// per run.
			a.Transitions.Add(new Transition(1, "0->1", 0, 1, !Model.X(0) | Model.X(0) ^ Model.X(2)));
			AutomatonManager m = Model.Manager(io, a);

			io.Inputs = new[] { true, false, true };
			m.Run(0);
			Assert.Equal(1, io.Calls[0]);
			m.Run(0);
			Assert.Equal(2, io.Calls[0]);
		}

		[Fact]
		public void ResetReturnsToStateZeroAndThrowsInsideCycle()
		{
			TestIO io = new TestIO();
			Automaton a = Model.Create(0, 2), b = Model.Create(1, 2);
			a.Transitions.Add(new Transition(0, "0->1", 0, 1));
			b.Transitions.Add(new Transition(0, "0->1", 0, 1));
			AutomatonManager m = Model.Manager(io, a, b);
			m.Run(0);
			m.Run(1);

			m.Reset();
			Assert.Equal(0, a.CurrentState.ID);
			Assert.Equal(0, b.CurrentState.ID);

			m.BeginCycle();
			Assert.Throws<AutomatonManagerException>(() => m.Reset());
		}

		[Fact]
		public void TransitionFromGroupIsTriedFromEveryStateOfGroup()
		{
			TestIO io = new TestIO();
			Automaton a = Model.Create(0, 3);
			StateSet states = new StateSet();
			states.Add(a.States[1]);
			states.Add(a.States[2]);
			a.Groups.Add(new StateGroup(0, "g", states));
			a.Transitions.Add(new Transition(0, "0->1", 0, 1, Model.X(1)));
			a.Transitions.Add(new Transition(1, "1->2", 1, 2, Model.X(2)));
			a.Transitions.Add(new Transition(2, "g->0", 0, true, 0, 1, Model.X(0), Model.Do(a.OutputActions[1])));
			AutomatonManager m = Model.Manager(io, a);

			io.Inputs = new[] { true, true, false };
			// Run 1 takes 0->1 on x1; run 2 from state 1 finds 1->2 off (x2 false) and g->0 on
			// (x0), returning to 0 with output 1.
			m.Run(0);
			m.Run(0);
			Assert.Equal(0, a.CurrentState.ID);

			// Now x0 is off, so the second run takes 1->2; the next inputs fire g->0 from state 2,
			// adding the second 1.
			io.Inputs = new[] { false, true, true };
			m.Run(0);
			m.Run(0);
			Assert.Equal(2, a.CurrentState.ID);
			io.Inputs = new[] { true, false, false };
			m.Run(0);
			Assert.Equal(0, a.CurrentState.ID);
			Assert.Equal("11", io.Take());
		}

		[Fact]
		public void StateJoiningGroupGetsGroupTransitions()
		{
			TestIO io = new TestIO();
			Automaton a = Model.Create(0, 2);
			a.Groups.Add(new StateGroup(0, "g"));
			a.Transitions.Add(new Transition(0, "g->1", 0, true, 1, 0, null, null));
			AutomatonManager m = Model.Manager(io, a);
			m.Run(0);
			Assert.Equal(0, a.CurrentState.ID);

			// Once state 0 joins the group, the unconditional group transition applies to it
			// without rebuilding the manager.
			a.Groups[0].States.Add(a.States[0]);
			m.Run(0);
			Assert.Equal(1, a.CurrentState.ID);
		}
	}
}
