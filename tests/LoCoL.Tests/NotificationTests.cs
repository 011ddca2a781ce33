/*
 * Checks that queued messages wait for the next run while events run the target at once, and that
 * actions can notify another automaton. Unknown notification ids, unknown automaton ids and an
 * untyped SendNotificationAction all throw.
 */
using LoCoL;
using LoCoL.Conditions;
using LoCoL.Exceptions;
using Xunit;

namespace LoCoL.Tests
{
	public class NotificationTests
	{
		[Fact]
		public void MessagesAndEventsReachAutomata()
		{
			TestIO io = new TestIO();
			Automaton a = Model.Create(0, 3), b = Model.Create(1, 2);
			a.Transitions.Add(new Transition(0, "message", 0, 1, new CheckNotification(5, NotificationType.Message),
				Model.Do(a.OutputActions[1])));
			a.Transitions.Add(new Transition(1, "event", 1, 2, new CheckNotification(5, NotificationType.Event),
				Model.Do(a.OutputActions[2], (SendNotificationAction)b)));
			b.Transitions.Add(new Transition(0, "event", 0, 1, new CheckNotification(0, NotificationType.Event),
				Model.Do(b.OutputActions[3])));
			AutomatonManager m = Model.Manager(io, a, b);
			m.Notifications.Add(new Notification(5, "n5"));

			m.Run(0);
			Assert.Equal(0, a.CurrentState.ID);

			// SendMessage only queues notification 5; a stays in state 0 until the run that
			// follows.
			m.SendMessage(0, 5);
			Assert.Equal(0, a.CurrentState.ID);
			m.Run(0);
			Assert.Equal(1, a.CurrentState.ID);

			// The event runs a at once: a moves to 2 and outputs 2, and its send action runs b,
			// which outputs 3; with the earlier 1 this gives "123".
			m.RaiseEvent(0, 5);
			Assert.Equal(2, a.CurrentState.ID);
			Assert.Equal(1, b.CurrentState.ID);
			Assert.Equal("123", io.Take());
		}

		[Fact]
		public void UnknownOrUntypedNotificationThrows()
		{
			AutomatonManager m = Model.Manager(new TestIO(), Model.Create(0, 1));

			Assert.Throws<AutomatonManagerException>(() => m.SendMessage(0, 99));
			Assert.Throws<AutomatonManagerException>(() => m.RaiseEvent(0, 99));
			Assert.Throws<AutomatonManagerException>(() => m.RaiseEvent(9, 0));
			// A rejected notification must not leave a cycle open.
			Assert.False(m.IsCycle);
			Assert.Throws<SendNotificationActionException>(() => new SendNotificationAction(0, NotificationType.NotSpecified, 0));
		}
	}
}
