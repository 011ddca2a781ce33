using System;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Formatters.Soap;
using LoCoL;

namespace LoCoL_Demo_Run
{
	/// <summary>
	/// Загружает модель текстовой обработки, сохраненную LoCoLDemoCreate,
	/// и выполняет ее над текстом.
	/// </summary>
	public class TextProcessor : IAutomatonInput, IAutomatonOutput
	{
		// Текст, завершенный нулевым символом.
		private string m_Text;
		// Позиция текущего символа.
		private int m_Position;
		// Буфер цифр.
		private StringBuilder m_Buffer;
		// Обработанный текст.
		private StringBuilder m_Output;
		// Счетчик слов.
		private int m_WordCount;
		// Процесс завершен.
		private bool m_Finished;

		/// <summary>
		/// Создает обработчик текста.
		/// </summary>
		/// <param name="text">Текст для обработки.</param>
		public TextProcessor(string text)
		{
			m_Text = text + '\0';
			m_Buffer = new StringBuilder();
			m_Output = new StringBuilder();
		}

		/// <summary>
		/// Привязывает обработчик к автоматам модели и запускает автомат 0 до завершения процесса.
		/// </summary>
		/// <param name="manager">Менеджер автоматов модели.</param>
		public void Run(AutomatonManager manager)
		{
			foreach (Automaton automaton in manager.Automatons)
			{
				automaton.RegisterInput(this);
				automaton.RegisterOutput(this);
			}
			manager.RegisterChecker(new StateAccessibilityAutomatonChecker());

			while (!m_Finished)
				manager.Run(0);
		}

		/// <summary>
		/// Обработанный текст.
		/// </summary>
		public string Output { get { return m_Output.ToString(); } }

		/// <summary>
		/// Количество слов.
		/// </summary>
		public int WordCount { get { return m_WordCount; } }

		#region Входные переменные

		[InputVariable(0)]
		public bool IsZero() { return m_Text[m_Position] == '\0'; }

		[InputVariable(1)]
		public bool IsDigit() { return Char.IsDigit(m_Text[m_Position]); }

		[InputVariable(2)]
		public bool IsSpace() { return m_Text[m_Position] == ' '; }

		#endregion

		#region Выходные воздействия

		[OutputAction(2)]
		public void GoNext() { m_Position++; }

		[OutputAction(3)]
		public void PrintChar() { m_Output.Append(m_Text[m_Position]); }

		[OutputAction(4)]
		public void AddToBuffer() { m_Buffer.Append(m_Text[m_Position]); }

		[OutputAction(5)]
		public void PrintBufferReversed()
		{
			for (int i = m_Buffer.Length - 1; i >= 0; i--)
				m_Output.Append(m_Buffer[i]);
			m_Buffer.Length = 0;
		}

		[OutputAction(6)]
		public void PrintBuffer()
		{
			m_Output.Append(m_Buffer.ToString());
			m_Buffer.Length = 0;
		}

		[OutputAction(7)]
		public void CountWord() { m_WordCount++; }

		[OutputAction(9)]
		public void Finish() { m_Finished = true; }

		#endregion

		/// <summary>
		/// LoCoLDemoRun &lt;model.soap&gt; &lt;text&gt;
		/// </summary>
		static int Main(string[] args)
		{
			if (args.Length != 2)
			{
				Console.WriteLine("Использование: LoCoLDemoRun <model.soap> <текст>");
				return 1;
			}

			AutomatonManager manager;
			using (Stream s = File.OpenRead(args[0]))
				manager = (AutomatonManager)new SoapFormatter().Deserialize(s);

			TextProcessor processor = new TextProcessor(args[1]);
			processor.Run(manager);

			Console.WriteLine(processor.Output);
			Console.WriteLine(processor.WordCount);
			return 0;
		}
	}
}
