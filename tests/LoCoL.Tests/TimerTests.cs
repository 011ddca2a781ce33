/*
 * Checks that run, message and event timers repeatedly drive automaton 0 until each is killed, and
 * that killing an unknown timer id throws.
 */
using System.Diagnostics;
using System.Threading;
using LoCoL;
using LoCoL.Conditions;
using LoCoL.Exceptions;
using Xunit;

namespace LoCoL.Tests
{
	public class TimerTests
	{
		/// <summary>
		/// Waits (5 s at most) until output appears twice more, kills the timer and, once the
		/// callbacks already queued have run, checks that no more follow.
		/// </summary>
		static void RunsUntilKilled(AutomatonManager m, TestIO io, int timerID, int output)
		{
			int start = io.Count(output);
			Stopwatch watch = Stopwatch.StartNew();
			// Polls every 5 ms and gives up after 5 s, so a stalled timer fails the assertion
			// instead of hanging.
			while (io.Count(output) < start + 2 && watch.ElapsedMilliseconds < 5000)
				Thread.Sleep(5);
			Assert.True(io.Count(output) >= start + 2, "the timer did not run the automaton");

			m.KillTimer(timerID);
			// The first pause lets callbacks already queued finish; the count must then stay fixed
			// across the second pause.
			Thread.Sleep(100);
			int killed = io.Count(output);
			Thread.Sleep(100);
			Assert.Equal(killed, io.Count(output));
		}

		[Fact]
		public void TimersRunAutomataUntilKilled()
		{
			TestIO io = new TestIO();
			Automaton a = Model.Create(0, 1);
			a.Transitions.Add(new Transition(0, "message", 0, 0, new CheckNotification(0, NotificationType.Message),
				Model.Do(a.OutputActions[1])));
			a.Transitions.Add(new Transition(1, "event", 0, 0, new CheckNotification(0, NotificationType.Event),
				Model.Do(a.OutputActions[2])));
			AutomatonManager m = Model.Manager(io, a);
			int[] ids = { 0 };

			RunsUntilKilled(m, io, m.SetRunTimer(ids, 20), 1);
			RunsUntilKilled(m, io, m.SetMessageTimer(ids, 20), 1);
			// Runs driven by messages take only the message transition, so output 2 has not
			// appeared yet.
			Assert.Equal(0, io.Count(2));
			RunsUntilKilled(m, io, m.SetEventTimer(ids, 20), 2);

			Assert.Throws<AutomatonManagerException>(() => m.KillTimer(99));
		}
	}
}
