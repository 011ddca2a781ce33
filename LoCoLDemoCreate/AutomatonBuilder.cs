/*
 * Builds a character-processing model out of three finite automata and saves it with SoapFormatter
 * to a file. All three automata share the same input variable and output action objects, and their
 * transition conditions are built by combining those variables with !, & and |. The control
 * automaton, with ID 0, loops while the current character is not the zero character. On each pass
 * it lists the other two automata among its actions, then the step to the next character. When the
 * zero character arrives it lists them once more and moves to its final state. The manager holds
 * all three and is serialized as one object graph.
 */
using System;

namespace LoCoL_Demo_Create
{
	/// <summary>
	/// Создает модель из трех автоматов обработки текста
	/// и сохраняет ее в файл в формате SOAP.
	/// </summary>
	class AutomatonBuilder
	{
		/// <summary>
		/// Main needs no arguments. Running it only writes the model file; it processes no text.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			//новый менеджер – модель текстовой обработки
			LoCoL.AutomatonManager am = new LoCoL.AutomatonManager();
			//входные переменные
			LoCoL.InputVariable isz = new LoCoL.InputVariable(0, "Текущий символ - нулевой");
			// IDs 0, 1 and 2 are the keys the transitions refer to; the same objects are reused in
			// every automaton that reads them.
			LoCoL.InputVariable idg = new LoCoL.InputVariable(1, "Текущий символ - цифра");
			LoCoL.InputVariable isp = new LoCoL.InputVariable(2, "Текущий символ - пробел");
			//выходные действия
			LoCoL.OutputAction ogo = new LoCoL.OutputAction(2, "Перейти к следующему символу");
			// Action IDs run 2 to 9 with 8 unused, so action IDs here do not match any list
			// position.
			LoCoL.OutputAction opb = new LoCoL.OutputAction(3, "Вывести текущий символ");
			LoCoL.OutputAction oab = new LoCoL.OutputAction(4, "Добавить символ в буфер");
			LoCoL.OutputAction orb = new LoCoL.OutputAction(5, "Вывести буфер в обратном порядке");
			LoCoL.OutputAction opo = new LoCoL.OutputAction(6, "Вывести буфер в прямом порядке");
			LoCoL.OutputAction owc = new LoCoL.OutputAction(7, "Увеличить счетчик слов");
			LoCoL.OutputAction ont = new LoCoL.OutputAction(9, "Процесс завершен");
			//первый автомат обработки слов
			LoCoL.Automaton a1 = new LoCoL.Automaton(1, "Переворот чисел");
			//добавление справочников
			a1.InputVariables.Add(isz);
			a1.InputVariables.Add(idg);
			a1.InputVariables.Add(isp);
			a1.OutputActions.Add(opb);
			a1.OutputActions.Add(oab);
			a1.OutputActions.Add(orb);
			a1.OutputActions.Add(opo);
			a1.States.Add(new LoCoL.State(0, "Начальное состояние"));
			a1.States.Add(new LoCoL.State(1, "Ожидание"));
			a1.States.Add(new LoCoL.State(2, "Пробелы"));
			a1.States.Add(new LoCoL.State(3, "Число"));
			//добавление переходов	
			#region Переходы
			a1.Transitions.Add(new LoCoL.Transition(0, "0->0", 0, 0));
			// The indexer looks a transition up by its ID, so the condition and actions are set on
			// the transition that was just added.
			a1.Transitions[0].Condition = isz;

			a1.Transitions.Add(new LoCoL.Transition(1, "0->1", 0, 1));
			// In state 0 the four conditions split every character into exactly one case: zero,
			// space, digit or anything else.
			a1.Transitions[1].Condition = !isz & !idg & !isp;
			a1.Transitions[1].Actions.Add(opb);

			a1.Transitions.Add(new LoCoL.Transition(2, "0->2", 0, 2));
			a1.Transitions[2].Condition = isp;
			a1.Transitions[2].Actions.Add(opb);

			a1.Transitions.Add(new LoCoL.Transition(3, "0->3", 0, 3));
			a1.Transitions[3].Condition = idg;
			a1.Transitions[3].Actions.Add(oab);

			a1.Transitions.Add(new LoCoL.Transition(4, "1->0", 1, 0));
			a1.Transitions[4].Condition = isz;

			a1.Transitions.Add(new LoCoL.Transition(5, "1->1", 1, 1));
			// Digits are not excluded here, so a digit after another character is printed
			// directly. For "a12", 'a' moves to state 1, then '1' and '2' stay in state 1 and are
			// printed, never buffered.
			a1.Transitions[5].Condition = !isz & !isp;
			a1.Transitions[5].Actions.Add(opb);

			a1.Transitions.Add(new LoCoL.Transition(6, "1->2", 1, 2));
			a1.Transitions[6].Condition = isp;
			a1.Transitions[6].Actions.Add(opb);

			a1.Transitions.Add(new LoCoL.Transition(7, "2->0", 2, 0));
			a1.Transitions[7].Condition = isz;

			a1.Transitions.Add(new LoCoL.Transition(8, "2->1", 2, 1));
			a1.Transitions[8].Condition = !isz & !idg & !isp;
			a1.Transitions[8].Actions.Add(opb);

			a1.Transitions.Add(new LoCoL.Transition(9, "2->2", 2, 2));
			a1.Transitions[9].Condition = isp;
			a1.Transitions[9].Actions.Add(opb);

			a1.Transitions.Add(new LoCoL.Transition(10, "2->3", 2, 3));
			a1.Transitions[10].Condition = idg;
			a1.Transitions[10].Actions.Add(oab);

			a1.Transitions.Add(new LoCoL.Transition(11, "3->0", 3, 0));
			a1.Transitions[11].Condition = isz;
			a1.Transitions[11].Actions.Add(orb);

			a1.Transitions.Add(new LoCoL.Transition(12, "3->1", 3, 1));
			a1.Transitions[12].Condition = !isz & !idg & !isp;
			// The buffered digits are output in forward order before the current character, so
			// "12a" prints "12" then "a".
			a1.Transitions[12].Actions.Add(opo);
			a1.Transitions[12].Actions.Add(opb);

			a1.Transitions.Add(new LoCoL.Transition(13, "3->2", 3, 2));
			a1.Transitions[13].Condition = isp;
			// Here the buffer is output reversed and then the space, so "12 " prints "21" then the
			// space.
			a1.Transitions[13].Actions.Add(orb);
			a1.Transitions[13].Actions.Add(opb);

			a1.Transitions.Add(new LoCoL.Transition(14, "3->3", 3, 3));
			a1.Transitions[14].Condition = idg;
			a1.Transitions[14].Actions.Add(oab);
			#endregion
			//второй автомат – подсчет слов
			LoCoL.Automaton a2 = new LoCoL.Automaton(2, "Подсчет слов");
			//входные переменные
			a2.InputVariables.Add(isz);
			a2.InputVariables.Add(isp);
			//выходные действия
			a2.OutputActions.Add(owc);
			//состояния
			a2.States.Add(new LoCoL.State(0, "Основное состояние"));
			a2.States.Add(new LoCoL.State(1, "Слово"));
			//переходы
			a2.Transitions.Add(new LoCoL.Transition(0, "Петля на основном состоянии", 0, 0));
			// State 0 waits while the character is the zero character or a space.
			a2.Transitions[0].Condition = isz | isp;

			a2.Transitions.Add(new LoCoL.Transition(1, "Слово началось", 0, 1));
			a2.Transitions[1].Condition = !isz & !isp;
			// The counter rises only on the move from state 0, which is the first non-space
			// character of a word.
			a2.Transitions[1].Actions.Add(owc);

			a2.Transitions.Add(new LoCoL.Transition(2, "Петля на слове", 1, 1));
			// Only a space ends the loop, so the zero character inside a word keeps the automaton
			// in state 1.
			a2.Transitions[2].Condition = !isp;

			a2.Transitions.Add(new LoCoL.Transition(3, "Слово кончилось", 1, 0));
			a2.Transitions[3].Condition = isp;

			//третий автомат – управление процессом
			LoCoL.Automaton a3 = new LoCoL.Automaton(0, "Управление итерированием");
			//входные переменные
			a3.InputVariables.Add(isz);
			//выходные действия
			a3.OutputActions.Add(ogo);
			a3.OutputActions.Add(ont);
			//состояния
			a3.States.Add(new LoCoL.State(0, "Основное состояние"));
			a3.States.Add(new LoCoL.State(1, "Процесс завершен"));
			// The completion action belongs to the state rather than to a transition.
			a3.States[1].Actions.Add(ont);
			//переходы
			a3.Transitions.Add(new LoCoL.Transition(0, "Петля на основном состоянии", 0, 0));
			a3.Transitions[0].Condition = !isz;
			// The casts let each automaton be added to the action list. The order is first
			// automaton, second automaton, then the step to the next character.
			a3.Transitions[0].Actions.Add((LoCoL.SendNotificationAction) a1);
			a3.Transitions[0].Actions.Add((LoCoL.SendNotificationAction) a2);
			a3.Transitions[0].Actions.Add(ogo);

			a3.Transitions.Add(new LoCoL.Transition(1, "Встреча нулевого символа", 0, 1));
			a3.Transitions[1].Condition = isz;
			// No step action is added here, so the character position stays where it is once the
			// zero character is reached.
			a3.Transitions[1].Actions.Add((LoCoL.SendNotificationAction) a1);
			a3.Transitions[1].Actions.Add((LoCoL.SendNotificationAction) a2);
			//добавляем все автоматы
			am.Automatons.Add(a3);
			am.Automatons.Add(a1);
			am.Automatons.Add(a2);
	
			//сериализуем
			System.Runtime.Serialization.Formatters.Soap.SoapFormatter sf = new System.Runtime.Serialization.Formatters.Soap.SoapFormatter();
			// The file is created in the current working directory, and File.Create replaces any
			// existing file with that name.
			System.IO.Stream s = System.IO.File.Create("AutomatonManager.soap");
			sf.Serialize(s, am);
			s.Close();
		}
	}
}
