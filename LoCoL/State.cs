/*
 * Holds a named state's list of automaton actions, passes any change to that list on as the
 * state's own Changed event, and checks each action against an owning automaton. Both constructors
 * subscribe to the list, because custom serialization stores only the base data and the actions.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using LoCoL.Collections;
using LoCoL.Exceptions;

namespace LoCoL
{
	[Serializable]
	public class State : NamedObject, IValidCheckable, IChangeable, ISerializable
	{
		private AutomatonActionArray m_Actions;

		public State(int id, string name) : this(id, name, null)
		{
		}

		public State(int id, string name, AutomatonActionArray actions) : base(id, name)
		{
			// Copies the given actions so later changes by the caller do not affect this state.
			m_Actions = actions == null ? new AutomatonActionArray() : actions.Clone();
			m_Actions.Changed += new ChangedEventHandler(RaiseChangedEvent);
		}

		protected State(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			m_Actions = (AutomatonActionArray)info.GetValue("Actions", typeof(AutomatonActionArray));
			// GetObjectData does not store event subscribers, so the deserialized array has to be
			// subscribed to again here.
			m_Actions.Changed += new ChangedEventHandler(RaiseChangedEvent);
		}
	
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData (info, context);
			info.AddValue("Actions", m_Actions);
		}

		public AutomatonActionArray Actions
		{
			get{ return m_Actions; }
		}

		#region IValidCheckable Members

		/// <summary>
		/// Expects exactly one Automaton argument and stops at the first action whose CheckValid
		/// throws.
		/// </summary>
		public void CheckValid(params object[] args)
		{
			if(args.Length != 1 || ! (args[0] is Automaton))
				throw new CheckValidException("Метод " + GetType().Name + "." + MethodBase.GetCurrentMethod().Name + " требует единственный параметр типа Automaton.");
			Automaton automaton = (Automaton)args[0];
			foreach(IAutomatonAction action in Actions)
			{
				action.CheckValid(automaton);
			}
		}

		#endregion

		public event ChangedEventHandler Changed;

		private void RaiseChangedEvent(object sender, ChangedEventArgs e)
		{
			// The sender is replaced by this, so listeners see the state rather than the action
			// array.
			if(Changed != null) Changed(this, e);
		}
	}
}
