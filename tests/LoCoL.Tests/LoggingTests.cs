/*
 * Exercises the text and XML loggers on two one-state automata bound to one TestIO with input 0
 * set, so each run takes a transition and invokes output 1. Text output is reduced to one kind
 * character per line. This makes the effects of registering, unregistering and filtering through
 * DefaultLogDetailer visible. The XML log is parsed and checked for structure, and for silence
 * after Dispose.
 */
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using LoCoL;
using LoCoL.Logs;
using Xunit;

namespace LoCoL.Tests
{
	public class LoggingTests
	{
		/// <summary>
		/// Automata 0 and 1, each taking a transition on x0 with output 1, bound to io.
		/// </summary>
		static AutomatonManager TwoAutomata()
		{
			TestIO io = new TestIO();
			io.Inputs[0] = true;
			Automaton a = Model.Create(0, 1), b = Model.Create(1, 1);
			a.Transitions.Add(new Transition(0, "0->0", 0, 0, Model.X(0), Model.Do(a.OutputActions[1])));
			b.Transitions.Add(new Transition(0, "0->0", 0, 0, Model.X(0), Model.Do(b.OutputActions[1])));
			return Model.Manager(io, a, b);
		}

		static void RunBoth(AutomatonManager m)
		{
			m.BeginCycle();
			m.Run(0);
			m.Run(1);
			m.EndCycle();
		}

		/// <summary>
		/// The type character of each line the text logger wrote since the last call.
		/// </summary>
		static string Kinds(StringWriter writer)
		{
			StringBuilder kinds = new StringBuilder();
			// Splits on '\n' only, so a trailing '\r' stays at the line end and never becomes the
			// first character taken.
			foreach (string line in writer.ToString().Split(new[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries))
				kinds.Append(line.Substring(line.IndexOf("] ") + 2).TrimStart('\t')[0]);
			// Clearing the builder makes the next call report only lines written after this one.
			writer.GetStringBuilder().Length = 0;
			return kinds.ToString();
		}

		[Fact]
		public void TextWriteLoggerWritesRunLinesUntilUnregistered()
		{
			AutomatonManager m = TwoAutomata();
			StringWriter writer = new StringWriter();
			TextWriteLogger logger = new TextWriteLogger(writer);
			m.RegisterLogger(logger);

			m.Run(0);
			string log = writer.ToString();
			// One run of automaton 0 yields exactly five lines, with these kinds in this order.
			Assert.Equal("[{<T>}]", Kinds(writer));
			Assert.Contains("A0(A0)", log);
			Assert.Contains("x0(x0)", log);

			m.UnregisterLogger(logger);
			m.Run(0);
			Assert.Equal("", Kinds(writer));
		}

		[Fact]
		public void DefaultLogDetailerTurnsOffKindsAndAutomata()
		{
			AutomatonManager m = TwoAutomata();
			StringWriter writer = new StringWriter();
			TextWriteLogger logger = new TextWriteLogger(writer);
			m.RegisterLogger(logger);
			RunBoth(m);
			Assert.Equal("[{<T>}{<T>}]", Kinds(writer));

			DefaultLogDetailer detailer = new DefaultLogDetailer(true);
			detailer.IsEnabledInputInquire = false;
			// Calling it twice must still leave automaton 1 off, as the single braced block below
			// shows.
			detailer.EnableAutomaton(1, false);
			detailer.EnableAutomaton(1, false);
			logger.LogDetailer = detailer;
			RunBoth(m);
			// Automaton 1's whole block is gone, and the '<' line vanishes from automaton 0's
			// block.
			Assert.Equal("[{T>}]", Kinds(writer));
		}

		[Fact]
		public void XmlLoggerWritesDocumentAndNothingAfterDispose()
		{
			AutomatonManager m = TwoAutomata();
			m.Title = "log";
			StringWriter text = new StringWriter();
			// There is no RegisterLogger call here: the logger gets m in its constructor, and the
			// run below must still reach the document.
			XmlLogger logger = new XmlLogger(XmlWriter.Create(text), m);
			m.Run(0);
			logger.Dispose();
			string log = text.ToString();

			XmlDocument document = new XmlDocument();
			document.LoadXml(log);
			Assert.Equal("log", document.DocumentElement.GetAttribute("Title"));
			Assert.NotNull(document.SelectSingleNode("/AutomatonLog/Cycle/Automaton/Transition"));
			Assert.NotNull(document.SelectSingleNode("/AutomatonLog/Cycle/Automaton/OutputInvocation"));

			m.Run(0);
			Assert.Equal(log, text.ToString());
		}

		[Fact]
		public void FinalizerOfUndisposedXmlLoggerSurvivesClosedStream()
		{
			MemoryStream stream = new MemoryStream();
			XmlLogger logger = new XmlLogger(new XmlTextWriter(stream, Encoding.UTF8), TwoAutomata());
			stream.Close();

			// Invokes the protected Finalize directly, so the check does not wait on garbage
			// collection; it passes if nothing throws with the stream already closed.
			typeof(XmlLogger).GetMethod("Finalize", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(logger, null);
		}
	}
}
