/*
 * Builds a model with two automata, a state group, compound conditions, notifications and a
 * condition on the other automaton's state. It saves and reloads the model through
 * Model.RoundTrip. Then it checks that the title, the version and a scripted run trace are the
 * same for the original and the copy.
 */
using System;
using LoCoL;
using LoCoL.Collections;
using LoCoL.Conditions;
using Xunit;

namespace LoCoL.Tests
{
	public class SaveLoadTests
	{
		static AutomatonManager Build()
		{
			Automaton a = new Automaton(0, "a"), b = new Automaton(1, "b");
			foreach (Automaton x in new[] { a, b })
				for (int i = 0; i < 3; i++)
				{
					x.States.Add(new State(i, "s" + i));
					x.InputVariables.Add(Model.X(i));
					x.OutputActions.Add(new OutputAction(i + 1, "z" + (i + 1)));
				}
			StateSet group = new StateSet();
			group.Add(a.States[1]);
			group.Add(a.States[2]);
			a.Groups.Add(new StateGroup(0, "g", group));
			InputVariable x0 = a.InputVariables[0], x1 = a.InputVariables[1], x2 = a.InputVariables[2];

			a.Transitions.Add(new Transition(0, "0->1", 0, 1, 1, x0 | x1 & !x2,
				Model.Do(a.OutputActions[1], new SendNotificationAction(5, NotificationType.Message, 1))));
			a.Transitions.Add(new Transition(1, "0->2", 0, 2, x1 ^ x2, Model.Do(a.OutputActions[2])));
			a.Transitions.Add(new Transition(2, "g->0", 0, true, 0, 1, new CheckNotification(0, NotificationType.Event),
				Model.Do(a.OutputActions[3])));
			a.Transitions.Add(new Transition(3, "1->2", 1, 2, b == b.States[1] & x2));
			b.Transitions.Add(new Transition(0, "0->1", 0, 1, new CheckNotification(5, NotificationType.Message),
				Model.Do(b.OutputActions[3], (SendNotificationAction)a)));

			AutomatonManager m = new AutomatonManager();
			m.Title = "Модель";
			m.Version = new Version(1, 2);
			m.Notifications.Add(new Notification(5, "n5"));
			m.Automatons.Add(a);
			m.Automatons.Add(b);
			return m;
		}

		/// <summary>
		/// Binds a new TestIO, runs a fixed script and returns, after each step, the outputs and
		/// the states of automata 0 and 1.
		/// </summary>
		static string Script(AutomatonManager m)
		{
			TestIO io = new TestIO();
			Model.Bind(m, io);
			// Each trace entry is the outputs since the previous step, a colon, then the state ids
			// of automata 0 and 1.
			string trace = "";
			Action<Action> step = run =>
			{
				run();
				trace += io.Take() + ":" + m.Automatons[0].CurrentState.ID + m.Automatons[1].CurrentState.ID + " ";
			};
			io.Inputs = new[] { true, false, false };
			step(() => m.Run(0));
			io.Inputs = new[] { false, false, true };
			step(() => m.Run(0));
			step(() => m.Run(1));
			step(() => m.RaiseEvent(0, 0));
			io.Inputs = new[] { true, true, false };
			step(() => m.Run(0));
			return trace;
		}

		[Fact]
		public void SavedModelLoadsAndRunsAsBefore()
		{
			AutomatonManager original = Build();
			AutomatonManager loaded = Model.RoundTrip(original);

			Assert.Equal("Модель", loaded.Title);
			Assert.Equal(new Version(1, 2), loaded.Version);
			// x0 moves a to 1 with output 1 and queues message 5 for b; a then waits, since b is
			// in 0; b's run takes the message and outputs 3, and a reaches 2; event 0 sends a from
			// group g to 0 with 3; x0 and x1 enable both 0->1 and 0->2, and priority 0 picks 0->2.
			Assert.Equal("1:10 :10 3:21 3:01 2:21 ", Script(original));
			Assert.Equal("1:10 :10 3:21 3:01 2:21 ", Script(loaded));
		}
	}
}
