/*
 * Verifies that edits anywhere in a model raise the manager's Changed event and force exactly one
 * fresh validity check on the following run. The edits cover states, transitions, their conditions
 * and priorities, and state actions. This also holds for a model that was saved and loaded again.
 */
using System;
using LoCoL;
using LoCoL.Collections;
using LoCoL.Exceptions;
using Xunit;

namespace LoCoL.Tests
{
	public class ChangeTrackingTests
	{
		[Fact]
		public void EditRaisesChangedAndIsCheckedAtNextRun()
		{
			Automaton a = Model.Create(0, 2);
			a.Transitions.Add(new Transition(0, "0->1", 0, 1, Model.X(0)));
			AutomatonManager m = Model.Manager(new TestIO(), a);
			CountingChecker checker = new CountingChecker();
			m.RegisterChecker(checker);
			int changed = 0;
			m.Changed += delegate { changed++; };
			m.Run(0);

			Action[] edits =
			{
				() => a.States.Add(new State(2, "s2")),
				() => a.Transitions[0].Condition = Model.X(1),
				() => a.Transitions[0].Priority = 2,
				() => a.States[1].Actions.Add(a.OutputActions[1]),
				() => a.States[1].Actions.Clear(),
			};
			// Each edit must raise Changed at least once and add one check on the next run, so an
			// edit the manager misses leaves one of the counts unchanged.
			foreach (Action edit in edits)
			{
				int before = changed, checks = checker.Count;
				edit();
				Assert.True(changed > before);
				m.Run(0);
				Assert.Equal(checks + 1, checker.Count);
			}
		}

		[Fact]
		public void ActionAddedToLoadedStateIsCheckedAtNextRun()
		{
			TestIO io = new TestIO();
			Automaton a = Model.Create(0, 2);
			a.Transitions.Add(new Transition(0, "0->1", 0, 1, Model.X(0)));
			AutomatonManager m = Model.Bind(Model.RoundTrip(Model.Manager(io, a)), io);
			m.Run(0);

			// Output id 8 is in no automaton's output list, so the next run fails its check; edits
			// to a loaded model must be tracked as well.
			m.Automatons[0].States[1].Actions.Add(new OutputAction(8, "z8"));
			io.Inputs[0] = true;
			Assert.Throws<CheckValidException>(() => m.Run(0));
		}

		[Fact]
		public void GroupForwardsChangesOfItsStates()
		{
			State s = new State(0, "s0");
			StateSet states = new StateSet();
			states.Add(s);
			StateGroup g = new StateGroup(0, "g", states);
			int changed = 0;
			g.Changed += delegate { changed++; };

			s.Actions.Add(new OutputAction(1, "z1"));
			Assert.Equal(1, changed);
		}
	}
}
