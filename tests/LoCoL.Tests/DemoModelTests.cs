/*
 * Runs the demo program that builds and saves a sample model, then loads the saved SOAP file back.
 * It checks the loaded automata, transitions, conditions and actions against the expected
 * structure, then feeds text through the demo's TextProcessor. The demo runs once per test process
 * under a lock, and every test deserializes its own copy, so no test sees another's runtime state.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Soap;
using LoCoL;
using LoCoL.Conditions;
using LoCoL_Demo_Run;
using Xunit;

namespace LoCoL.Tests
{
	/// <summary>
	/// The model that LoCoLDemoCreate writes, loaded back, and the README's example run on it.
	/// </summary>
	public class DemoModelTests
	{
		static readonly object s_Lock = new object();
		static string s_ModelPath;

		/// <summary>
		/// Runs the demo's entry point once, in a temporary folder as working directory (no other
		/// test depends on the working directory), and loads a fresh copy of what it wrote.
		/// </summary>
		static AutomatonManager LoadDemoModel()
		{
			lock (s_Lock)
			{
				// s_ModelPath doubles as the built flag and is set only after the demo has run, so
				// a throw there leaves it null and the next caller tries again.
				if (s_ModelPath == null)
				{
					// A fresh GUID-named folder keeps a run from reading a file left by an earlier
					// run.
					string folder = Path.Combine(Path.GetTempPath(), "LoCoLDemo" + Guid.NewGuid().ToString("N"));
					Directory.CreateDirectory(folder);
					string previous = Directory.GetCurrentDirectory();
					Directory.SetCurrentDirectory(folder);
					try
					{
						// The entry point gets an empty argument array and is expected to write
						// AutomatonManager.soap into the current directory.
						Assembly.Load("LoCoLDemoCreate").EntryPoint.Invoke(null, new object[] { new string[0] });
					}
					finally
					{
						Directory.SetCurrentDirectory(previous);
					}
					s_ModelPath = Path.Combine(folder, "AutomatonManager.soap");
				}
			}
			using (Stream s = File.OpenRead(s_ModelPath))
				return (AutomatonManager)new SoapFormatter().Deserialize(s);
		}

		/// <summary>
		/// Produces text such as "Name: s0 s1 | 0&gt;0 0&gt;1": the state names in order, then each
		/// transition's From&gt;To.
		/// </summary>
		static string Describe(Automaton a)
		{
			string text = a.Name + ":";
			for (int i = 0; i < a.States.Count; i++)
				text += " " + a.States[i].Name;
			text += " |";
			for (int i = 0; i < a.Transitions.Count; i++)
				text += " " + a.Transitions[i].From + ">" + a.Transitions[i].To;
			return text;
		}

		/// <summary>
		/// Reads values the type exposes only through its ISerializable data, here the notification
		/// type and target automaton id.
		/// </summary>
		static SerializationInfo Data(ISerializable o)
		{
			SerializationInfo info = new SerializationInfo(o.GetType(), new FormatterConverter());
			o.GetObjectData(info, new StreamingContext());
			return info;
		}

		[Fact]
		public void DemoModelLoadsBackAsBuilt()
		{
			AutomatonManager am = LoadDemoModel();

			Assert.Equal(3, am.Automatons.Count);
			Assert.Equal("Управление итерированием: Основное состояние Процесс завершен | 0>0 0>1", Describe(am.Automatons[0]));
			Assert.Equal("Переворот чисел: Начальное состояние Ожидание Пробелы Число | 0>0 0>1 0>2 0>3 1>0 1>1 1>2 2>0 2>1 2>2 2>3 3>0 3>1 3>2 3>3",
				Describe(am.Automatons[1]));
			Assert.Equal("Подсчет слов: Основное состояние Слово | 0>0 0>1 1>1 1>0", Describe(am.Automatons[2]));

			// a1, transition 1: !isz & !idg & !isp
			AndCondition outer = Assert.IsType<AndCondition>(am.Automatons[1].Transitions[1].Condition);
			AndCondition inner = Assert.IsType<AndCondition>(outer[0]);
			int[] ids = new int[3];
			object[] nots = { inner[0], inner[1], outer[1] };
			for (int i = 0; i < 3; i++)
				ids[i] = (int)Assert.IsType<CheckInputVariable>(Assert.IsType<NotCondition>(nots[i])[0])[0];
			Assert.Equal(new[] { 0, 1, 2 }, ids);

			// a0, transition 0: an event to automaton 1, an event to automaton 2, then output action 2.
			Transition t = am.Automatons[0].Transitions[0];
			Assert.Equal(3, t.Actions.Count);
			for (int i = 0; i < 2; i++)
			{
				SerializationInfo info = Data(Assert.IsType<SendNotificationAction>(t.Actions[i]));
				Assert.Equal((int)NotificationType.Event, info.GetInt32("NotificationType"));
				Assert.Equal(i + 1, info.GetInt32("ToAutomatonID"));
			}
			Assert.Equal(2, Assert.IsType<OutputAction>(t.Actions[2]).ID);
			Assert.Equal(9, ((OutputAction)am.Automatons[0].States[1].Actions[0]).ID);
		}

		[Theory]
		[InlineData("abc 123 a12 12a  xy 45", "abc 321 a12 12a  xy 54", 6)]
		[InlineData("", "", 0)]
		public void ExampleProcessesTextWithDemoModel(string text, string expected, int words)
		{
			TextProcessor processor = new TextProcessor(text);
			processor.Run(LoadDemoModel());

			Assert.Equal(expected, processor.Output);
			Assert.Equal(words, processor.WordCount);
		}
	}
}
