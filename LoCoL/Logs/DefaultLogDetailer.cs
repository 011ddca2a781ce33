/*
 * Decides which log entries are written. Each ILogDetailer query returns the flag for its entry
 * kind, and every query about an automaton also requires that automaton to be enabled. Automaton
 * enabling is a default fixed at construction plus a table of exceptions, so one automaton can be
 * switched off among many enabled ones, or the reverse, without listing them all. The interface
 * methods are implemented explicitly and share names with the public properties: code holding an
 * ILogDetailer calls the methods, and code holding the class reads the properties.
 */
using System.Collections;
using LoCoL;

namespace LoCoL.Logs
{
	public class DefaultLogDetailer : ILogDetailer
	{
		/// <summary>
		/// Holds only the exceptions to the default: automaton numbers whose enabled state differs
		/// from IsDefaultAutomatonEnabled. The value is a shared placeholder.
		/// </summary>
		private Hashtable m_Automaton;
		private object m_Object;
		private bool m_IsDefaultAutomatonEnabled;
		private bool m_EnabledBeginCycle;
		private bool m_EnabledBeginNotificationProcessing;
		private bool m_EnabledInputInquire;
		private bool m_EnabledNotificationChecking;
		private bool m_EnabledStateChecking;
		private bool m_EnabledTransition;
		private bool m_EnabledOutputInvocation;
		private bool m_EnabledSendMessage;
		private bool m_EnabledEndNotificationProcessing;
		private bool m_EnabledEndCycle;


		/// <summary>
		/// All entry kinds start enabled; only automaton filtering depends on the argument.
		/// </summary>
		public DefaultLogDetailer(bool isDefaultAutomatonEnabled)
		{
			m_Automaton = new Hashtable();
			m_Object = new object();
			m_IsDefaultAutomatonEnabled = isDefaultAutomatonEnabled;
			m_EnabledBeginCycle = true;
			m_EnabledBeginNotificationProcessing = true;
			m_EnabledInputInquire = true;
			m_EnabledNotificationChecking = true;
			m_EnabledStateChecking = true;
			m_EnabledTransition = true;
			m_EnabledOutputInvocation = true;
			m_EnabledSendMessage = true;
			m_EnabledEndNotificationProcessing = true;
			m_EnabledEndCycle = true;
		}


		public void EnableAutomaton(int automatonNo, bool enable)
		{
			// Setting an automaton back to the default drops it from the exception table, and
			// anything else puts it there; repeating a call changes nothing.
			if(IsDefaultAutomatonEnabled == enable)
				m_Automaton.Remove(automatonNo);
			else
				m_Automaton[automatonNo] = m_Object;
		}

		public bool IsEnabledAutomaton(int automatonNo)
		{
			// Being in the table flips the default. With the default true, automaton 3 in the
			// table gives true ^ true = false, and an absent one gives false ^ true = true; with
			// the default false, only listed automata are enabled.
			return m_Automaton.ContainsKey(automatonNo) ^ IsDefaultAutomatonEnabled;
		}

		/// <summary>
		/// There is no setter: a table entry means "differs from this value", so changing the value
		/// would flip every listed automaton.
		/// </summary>
		public bool IsDefaultAutomatonEnabled
		{
			get{ return m_IsDefaultAutomatonEnabled; }
		}

		public bool IsEnabledBeginCycle
		{
			get{ return m_EnabledBeginCycle; }
			set{ m_EnabledBeginCycle = value; }
		}
	
		public bool IsEnabledBeginNotificationProcessing
		{
			get{ return m_EnabledBeginNotificationProcessing; }
			set{ m_EnabledBeginNotificationProcessing = value; }
		}
	
		public bool IsEnabledInputInquire
		{
			get{ return m_EnabledInputInquire; }
			set{ m_EnabledInputInquire = value; }
		}
	
		public bool IsEnabledNotificationChecking
		{
			get{ return m_EnabledNotificationChecking; }
			set{ m_EnabledNotificationChecking = value; }
		}
	
		public bool IsEnabledStateChecking
		{
			get{ return m_EnabledStateChecking; }
			set{ m_EnabledStateChecking = value; }
		}
	
		public bool IsEnabledTransition
		{
			get{ return m_EnabledTransition; }
			set{ m_EnabledTransition = value; }
		}
	
		public bool IsEnabledOutputInvocation
		{
			get{ return m_EnabledOutputInvocation; }
			set{ m_EnabledOutputInvocation = value; }
		}
	
		public bool IsEnabledSendMessage
		{
			get{ return m_EnabledSendMessage; }
			set{ m_EnabledSendMessage = value; }
		}
	
		public bool IsEnabledEndNotificationProcessing
		{
			get{ return m_EnabledEndNotificationProcessing; }
			set{ m_EnabledEndNotificationProcessing = value; }
		}
	
		public bool IsEnabledEndCycle
		{
			get{ return m_EnabledEndCycle; }
			set{ m_EnabledEndCycle = value; }
		}


		#region ILogDetailer Members

		/// <summary>
		/// Takes a manager, not an automaton, so only the flag is consulted.
		/// </summary>
		bool ILogDetailer.IsEnabledBeginCycle(AutomatonManager manager)
		{
			return IsEnabledBeginCycle;
		}

		bool ILogDetailer.IsEnabledBeginNotificationProcessing(Automaton automaton, Notification notification)
		{
			return IsEnabledAutomaton(automaton.ID) && IsEnabledBeginNotificationProcessing;
		}

		/// <summary>
		/// The variable argument is ignored; only the automaton and the flag decide.
		/// </summary>
		bool ILogDetailer.IsEnabledInputInquire(Automaton automaton, InputVariable variable)
		{
			return IsEnabledAutomaton(automaton.ID) && IsEnabledInputInquire;
		}

		bool ILogDetailer.IsEnabledNotificationChecking(Automaton automaton, Notification notification)
		{
			return IsEnabledAutomaton(automaton.ID) && IsEnabledNotificationChecking;
		}

		bool ILogDetailer.IsEnabledStateChecking(Automaton automaton, Automaton checkedAutomaton, State state)
		{
			// Filters on the automaton doing the check; checkedAutomaton and state do not affect
			// the result.
			return IsEnabledAutomaton(automaton.ID) && IsEnabledStateChecking;
		}

		bool ILogDetailer.IsEnabledTransition(Automaton automaton, Transition transition)
		{
			return IsEnabledAutomaton(automaton.ID) && IsEnabledTransition;
		}

		bool ILogDetailer.IsEnabledOutputInvocation(Automaton automaton, OutputAction action)
		{
			return IsEnabledAutomaton(automaton.ID) && IsEnabledOutputInvocation;
		}

		bool ILogDetailer.IsEnabledSendMessage(Automaton targetAutomaton, Notification notification)
		{
			// Filters by the target automaton's ID.
			return IsEnabledAutomaton(targetAutomaton.ID) && IsEnabledSendMessage;
		}

		bool ILogDetailer.IsEnabledEndNotificationProcessing(Automaton automaton, Notification notification)
		{
			return IsEnabledAutomaton(automaton.ID) && IsEnabledEndNotificationProcessing;
		}

		bool ILogDetailer.IsEnabledEndCycle(AutomatonManager manager)
		{
			return IsEnabledEndCycle;
		}

		#endregion
	}
}
