/*
 * Checks how objects that supply inputs and receive outputs attach to an automaton. A run succeeds
 * only while both sides are bound. Binding the same object again, or binding a second object for
 * ids already served, throws AutomatonException.
 */
using LoCoL;
using LoCoL.Exceptions;
using Xunit;

namespace LoCoL.Tests
{
	public class BindingTests
	{
		[Fact]
		public void RegisterBindsAndUnregisterUnbinds()
		{
			TestIO io = new TestIO();
			Automaton a = Model.Create(0, 1);
			a.Transitions.Add(new Transition(0, "0->0", 0, 0, Model.X(2), Model.Do(a.OutputActions[3])));
			AutomatonManager m = Model.Manager(io, a);
			io.Inputs[2] = true;
			m.Run(0);
			Assert.Equal("3", io.Take());
			Assert.Equal(1, io.Calls[2]);

			// Without an output binding the next run fails its validity check; re-registering
			// output and then dropping input shows the same holds for inputs.
			a.UnregisterOutput(io);
			Assert.Throws<CheckValidException>(() => m.Run(0));
			a.RegisterOutput(io);
			a.UnregisterInput(io);
			Assert.Throws<CheckValidException>(() => m.Run(0));
			a.RegisterInput(io);
			m.Run(0);
			Assert.Equal("3", io.Take());
		}

		[Fact]
		public void SameObjectTwiceOrTwoMethodsForOneIdThrow()
		{
			TestIO io = new TestIO();
			Automaton a = Model.Create(0, 1);
			Model.Manager(io, a);

			Assert.Throws<AutomatonException>(() => a.RegisterInput(io));
			Assert.Throws<AutomatonException>(() => a.RegisterOutput(io));
			Assert.Throws<AutomatonException>(() => a.RegisterInput(new TestIO()));
			Assert.Throws<AutomatonException>(() => a.RegisterOutput(new TestIO()));
		}
	}
}
