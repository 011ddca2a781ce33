/*
 * Condition that is true when the automaton with the stored ID, this one or any other in the same
 * manager, is in the stored state. Evaluation asks the manager, then looks up the checked
 * automaton and state objects to report the result to loggers; validation ensures both exist.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using LoCoL.Exceptions;
using LoCoL.Collections;

namespace LoCoL.Conditions
{
	/// <summary>
	/// Проверяет данный автомат или любой другой на принадлежность определенному состоянию.
	/// </summary>
	[System.Serializable()]
	public class CheckState : Condition, ISerializable
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="automatonID">ID автомата</param>
		/// <param name="stateID">ID состояния</param>
		public CheckState(int automatonID, int stateID) : base(automatonID, stateID)
		{
		}

		#region Сериализация

		protected CheckState(
			SerializationInfo info,
			StreamingContext context)
			: base(info, context, typeof(int), typeof(int))
		{
		}

		public override void GetObjectData(
			SerializationInfo info,
			StreamingContext context)
		{
			base.GetObjectData(info, context);
		}

		#endregion

		#region Evaluate member

		public override bool Evaluate(Automaton automaton)
		{
			// The manager reads the state from its per-cycle table when that table has an entry
			// for the automaton, and otherwise from the automaton's CurrentState; for example, a
			// table entry of 5 makes CheckState(id, 5) true whatever the live state is.
			bool res = automaton.Manager.CheckState((int)this[0], (int)this[1]);
			Automaton checkedAutomaton = automaton.Manager.Automatons[(int)this[0]];
			automaton.Manager.LogStateChecking(automaton, checkedAutomaton,
				checkedAutomaton.States[(int)this[1]], res);
			return res;
		}

		#endregion

		#region IValidCheckable Members

		public override void CheckValid(params object[] args)
		{
			if (args.Length != 1 || !(args[0] is Automaton))
				throw new CheckValidException("Метод " + GetType().Name + "." + MethodBase.GetCurrentMethod().Name + " требует единственный параметр типа Automaton.");

			Automaton automaton = (Automaton)args[0];
			Automaton checkedAutomaton = automaton.Manager.Automatons[(int)this[0]];

			// Checked before the state lookup, which would otherwise dereference null.
			if ((object)checkedAutomaton == null)
				throw new CheckValidException("Менеджер автоматов не содержит автомат с ID==" + this[0] + ".");

			if (checkedAutomaton.States[(int)this[1]]==null)
				throw new CheckValidException("Автомат " + checkedAutomaton.ToString() +
					" не содержит состояния с ID==" + this[1] + ".");
		}

		#endregion
	}
}
