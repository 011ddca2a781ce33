using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Soap;
using LoCoL;
using LoCoL.Collections;

namespace LoCoL.Tests
{
	/// <summary>
	/// Input and output object of the tests: inputs 0..2 are set by the test and count their
	/// calls, outputs 1..3 are recorded in the order they are carried out.
	/// </summary>
	public class TestIO : IAutomatonInput, IAutomatonOutput
	{
		public bool[] Inputs = new bool[3];
		public int[] Calls = new int[3];
		readonly List<int> m_Outputs = new List<int>();

		[InputVariable(0)] public bool X0() { Calls[0]++; return Inputs[0]; }
		[InputVariable(1)] public bool X1() { Calls[1]++; return Inputs[1]; }
		[InputVariable(2)] public bool X2() { Calls[2]++; return Inputs[2]; }

		[OutputAction(1)] public void Z1() { Record(1); }
		[OutputAction(2)] public void Z2() { Record(2); }
		[OutputAction(3)] public void Z3() { Record(3); }

		void Record(int id) { lock (m_Outputs) m_Outputs.Add(id); }

		/// <summary>
		/// The outputs carried out so far, as a string of their IDs, and forgets them.
		/// </summary>
		public string Take()
		{
			lock (m_Outputs)
			{
				string s = string.Concat(m_Outputs);
				m_Outputs.Clear();
				return s;
			}
		}

		public int Count(int id)
		{
			lock (m_Outputs)
				return m_Outputs.FindAll(x => x == id).Count;
		}
	}

	/// <summary>
	/// Counts the automata it checks.
	/// </summary>
	public class CountingChecker : IAutomatonChecker
	{
		public int Count;
		public void Check(Automaton automaton) { Count++; }
	}

	public static class Model
	{
		/// <summary>
		/// An automaton with states 0..states-1, input variables 0..2 and output actions 1..3.
		/// </summary>
		public static Automaton Create(int id, int states)
		{
			Automaton a = new Automaton(id, "A" + id);
			for (int i = 0; i < states; i++)
				a.States.Add(new State(i, "s" + i));
			for (int i = 0; i < 3; i++)
				a.InputVariables.Add(new InputVariable(i, "x" + i));
			for (int i = 1; i <= 3; i++)
				a.OutputActions.Add(new OutputAction(i, "z" + i));
			return a;
		}

		/// <summary>
		/// A manager of the automata, each bound to io.
		/// </summary>
		public static AutomatonManager Manager(TestIO io, params Automaton[] automata)
		{
			AutomatonManager m = new AutomatonManager();
			foreach (Automaton a in automata)
				m.Automatons.Add(a);
			return Bind(m, io);
		}

		/// <summary>
		/// Registers io as the input and the output of every automaton of m.
		/// </summary>
		public static AutomatonManager Bind(AutomatonManager m, TestIO io)
		{
			foreach (Automaton a in m.Automatons)
			{
				a.RegisterInput(io);
				a.RegisterOutput(io);
			}
			return m;
		}

		public static AutomatonActionArray Do(params IAutomatonAction[] actions)
		{
			return new AutomatonActionArray(actions);
		}

		/// <summary>
		/// The manager saved and loaded back through SoapFormatter.
		/// </summary>
		public static AutomatonManager RoundTrip(AutomatonManager m)
		{
			MemoryStream stream = new MemoryStream();
			new SoapFormatter().Serialize(stream, m);
			stream.Position = 0;
			return (AutomatonManager)new SoapFormatter().Deserialize(stream);
		}

		public static InputVariable X(int id)
		{
			return new InputVariable(id, "x" + id);
		}
	}
}
