/*
 * Reports the states of an automaton that no path of transitions reaches from automaton.States[0].
 * It copies the state set, maps each state to its outgoing transitions, and walks depth-first,
 * removing each state it reaches. Whatever is left is unreachable and is listed in a
 * CheckValidException.
 */
using System;
using System.Collections;
using LoCoL;
using LoCoL.Collections;
using LoCoL.Exceptions;

namespace LoCoL
{
	public class StateAccessibilityAutomatonChecker : IAutomatonChecker
	{
		private Hashtable m_Transitions;

		#region IAutomatonChecker Members

		public void Check(Automaton automaton)
		{
			// Walk reads the m_Transitions field, so the lock keeps concurrent Check calls on one
			// checker apart.
			lock(this)
			{
				StateSet states = new StateSet(automaton.States);
				m_Transitions = CreateTransitions(automaton);
				Walk(automaton, states, automaton.States[0]);
				if(states.Count > 0)
				{
					string list = null;
					// Each name is prefixed with ", " and Substring(2) strips the first one:
					// states A and B give ", A, B", then "A, B".
					foreach(State state in states) list += ", " + state.ToString();
					throw new CheckValidException("В автомате " + automaton.ToString() + " обнаружены недостижимые состояния: " + list.Substring(2) + ".");
				}
			}
		}

		private void AddTransition(Hashtable hash, State st, Transition t)
		{
			if(hash[st] == null) hash[st] = new ArrayList();
			ArrayList arr = (ArrayList)hash[st];
			arr.Add(t);
		}

		private Hashtable CreateTransitions(Automaton automaton)
		{
			Hashtable hash = new Hashtable();
			foreach(Transition tr in automaton.Transitions)
			{
				if(tr.IsFromGroup)
				{
					// A group transition counts as leaving from every state in the group.
					foreach(State st in automaton.Groups[tr.From].States)
						AddTransition(hash, st, tr);
				}
				else
				{
					State st = automaton.States[tr.From];
					AddTransition(hash, st, tr);
				}
			}
			return hash;
		}

		private void Walk(Automaton automaton, StateSet states, State state)
		{
			// Removal doubles as the visited mark, so cycles end the recursion.
			if(!states.Contains(state)) return;

			states.Remove(state);

			ArrayList transitions = (ArrayList)m_Transitions[state];
			if(transitions == null) return;

			foreach(Transition transition in transitions)
			{
				Walk(automaton, states, automaton.States[transition.To]);
			}
		}

		#endregion
	}
}
