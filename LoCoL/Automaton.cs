/*
 * Runs one state machine: it holds states, state groups, prioritised transitions, input variables
 * and output actions, and binds each input and output ID to a method found by attribute on
 * registered objects. On each step SelectTransition picks the single enabled transition out of the
 * current state, and DoTransition moves to its target, logs it through the manager and runs the
 * transition's actions, then the target state's actions. Conditions read inputs through
 * CheckInputVariable, which calls each bound method at most once per manager cycle. SetManager
 * must come before stepping, because input reads, output calls and transitions all log through the
 * manager. Changes to any owned collection are re-raised as this object's Changed event.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Xml.Schema;
using System.Runtime.Serialization;
using LoCoL.Collections;
using LoCoL.Exceptions;
using LoCoL.Conditions;

namespace LoCoL
{
	/// <summary>
	/// Код-автомат.
	/// </summary>
	[Serializable]
	public class Automaton : NamedObject, IValidCheckable, IChangeable, ISerializable
	{
		/// <summary>
		/// Signature every InputVariableAttribute method must match; Delegate.CreateDelegate in
		/// RegisterInput fails for a method that takes parameters or does not return bool.
		/// </summary>
		private delegate bool AutomatonInputDelegate();
		/// <summary>
		/// Signature every OutputActionAttribute method must match: no parameters and a void
		/// return.
		/// </summary>
		private delegate void AutomatonOutputDelegate();

		/// <summary>
		/// Per-cycle cache of input results keyed by input variable ID; filled by
		/// CheckInputVariable and emptied by EndCycleEventHandler, so a bound input method runs at
		/// most once per manager cycle.
		/// </summary>
		Hashtable m_InputVariablesResults;
		/// <summary>
		/// Cache of priority-sorted transitions keyed by source state ID, rebuilt lazily and
		/// cleared whenever the transition set or the state groups change.
		/// </summary>
		Hashtable m_TransitionsFromState;

		/// <summary>
		/// ID of the current state; Reset sets it to 0, which is why CheckValid demands a state
		/// with ID 0.
		/// </summary>
		int m_CurrentStateID;

		StateSet m_States;
		TransitionSet m_Transitions;

		/// <summary>
		/// Registered input objects, kept only to reject a second registration and an
		/// unregistration of an unknown object.
		/// </summary>
		ArrayList m_AutomatonInputClasses;
		/// <summary>
		/// Input delegates keyed by InputVariableAttribute ID.
		/// </summary>
		Hashtable m_AutomatonInputs;

		/// <summary>
		/// Registered output objects, used the same way as the input list.
		/// </summary>
		ArrayList m_AutomatonOutputClasses;
		/// <summary>
		/// Output delegates keyed by OutputActionAttribute ID.
		/// </summary>
		Hashtable m_AutomatonOutputs;

		InputVariableSet m_InputVariables;
		OutputActionSet m_OutputActions;
		StateGroupSet m_Groups;

		/// <summary>
		/// Set only by SetManager and null until then; CheckValid rejects an automaton without it.
		/// </summary>
		AutomatonManager m_Manager;

		/// <summary>
		/// Extra checkers run by CheckValid after its built-in checks.
		/// </summary>
		ArrayList m_Checkers;

		/// <summary>
		/// Создает экземпляр объекта -- код-автомат.
		/// </summary>
		/// <param name="id">ID кода-автомата.</param>
		/// <param name="name">Имя кода-автомата.</param>
		public Automaton( int id, string name )
			: base( id, name )
		{
			// states
			m_States = new StateSet();
			// Collection changes are re-raised as this automaton's Changed event.
			m_States.Changed += new ChangedEventHandler( RaiseChangedEvent );

			m_Groups = new StateGroupSet();
			m_Groups.Changed += new ChangedEventHandler( RaiseChangedEvent );
			// Group changes also empty the transition cache, since group membership decides which
			// group transitions apply to a state.
			m_Groups.Changed += new ChangedEventHandler( OnTransitionsChanged );

			// transitions
			m_Transitions = new TransitionSet();
			m_Transitions.Changed += new ChangedEventHandler( RaiseChangedEvent );
			// Any edit to the transition set makes the cached per-state lists stale.
			m_Transitions.Changed += new ChangedEventHandler( OnTransitionsChanged );

			// input
			m_InputVariables = new InputVariableSet();
			m_InputVariables.Changed += new ChangedEventHandler( RaiseChangedEvent );

			// output
			m_OutputActions = new OutputActionSet();
			m_OutputActions.Changed += new ChangedEventHandler( RaiseChangedEvent );

			m_AutomatonInputClasses = new ArrayList();
			m_AutomatonInputs = new Hashtable();

			m_AutomatonOutputClasses = new ArrayList();
			m_AutomatonOutputs = new Hashtable();

			// misc
			m_TransitionsFromState = new Hashtable();
			m_Checkers = new ArrayList();
			m_InputVariablesResults = new Hashtable();

			// reset
			Reset();
		}

		/// <summary>
		/// Создает экземпляр объекта, извлека из потока его состояние..
		/// </summary>
		/// <param name="info">Информация.</param>
		/// <param name="context">Контекст.</param>
		protected Automaton( SerializationInfo info, StreamingContext context )
			: base( info, context )
		{
			// states
			m_States = (StateSet) info.GetValue( "States", typeof( StateSet ) );
			m_States.Changed += new ChangedEventHandler( RaiseChangedEvent );

			m_Groups = (StateGroupSet) info.GetValue( "Groups", typeof( StateGroupSet ) );
			m_Groups.Changed += new ChangedEventHandler( RaiseChangedEvent );
			m_Groups.Changed += new ChangedEventHandler( OnTransitionsChanged );

			// transitions
			m_Transitions = (TransitionSet) info.GetValue( "Transitions", typeof( TransitionSet ) );
			m_Transitions.Changed += new ChangedEventHandler( RaiseChangedEvent );
			m_Transitions.Changed += new ChangedEventHandler( OnTransitionsChanged );

			// input
			m_InputVariables = (InputVariableSet) info.GetValue( "InputVariables", typeof( InputVariableSet ) );
			m_InputVariables.Changed += new ChangedEventHandler( RaiseChangedEvent );

			// output
			m_OutputActions = (OutputActionSet) info.GetValue( "OutputActions", typeof( OutputActionSet ) );
			m_OutputActions.Changed += new ChangedEventHandler( RaiseChangedEvent );

			// Input and output bindings, checkers and the manager are not read from the stream;
			// they start empty and must be registered again after deserialization.
			m_AutomatonInputClasses = new ArrayList();
			m_AutomatonInputs = new Hashtable();

			m_AutomatonOutputClasses = new ArrayList();
			m_AutomatonOutputs = new Hashtable();

			// misc
			m_TransitionsFromState = new Hashtable();
			m_Checkers = new ArrayList();
			m_InputVariablesResults = new Hashtable();

			// reset
			Reset();
		}

		/// <summary>
		/// Saves the state of this object to the stream.
		/// </summary>
		/// <param name="info">Information.</param>
		/// <param name="context">Context.</param>
		public override void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			// The base writes ID and Name.
			base.GetObjectData( info, context );

			// states
			info.AddValue( "States", m_States );

			// Only these five collections are written; the current state is not saved and restarts
			// at 0 through Reset in the deserialization constructor.
			info.AddValue( "Groups", m_Groups );
			// transitions
			info.AddValue( "Transitions", m_Transitions );

			// input
			info.AddValue( "InputVariables", m_InputVariables );

			// output
			info.AddValue( "OutputActions", m_OutputActions );
		}

		/// <summary>
		/// Clears the cached transitions when transitions or group membership change, so that
		/// transitions from a group are tried from the states that join it.
		/// </summary>
		void OnTransitionsChanged( object sender, ChangedEventArgs e )
		{
			// The next GetTransitionsFromState call rebuilds the list for each state it is asked
			// about.
			m_TransitionsFromState.Clear();
		}


		/// <summary>
		/// Subscribed in SetManager; emptying the cache makes the next cycle query every input
		/// method afresh.
		/// </summary>
		void EndCycleEventHandler( AutomatonManager manager )
		{
			m_InputVariablesResults.Clear();
		}

		/// <summary>
		/// Collects transitions leaving the state directly or leaving a group that contains it,
		/// sorted by ascending Priority, and caches the array by state ID; states without
		/// transitions cache an empty array, so they are not rescanned.
		/// </summary>
		Transition[] GetTransitionsFromState( State state )
		{
			if ( m_TransitionsFromState[ state.ID ] == null )
			{
				ArrayList tr = new ArrayList();

				foreach ( Transition t in this.Transitions )
					if ( !t.IsFromGroup && ( t.From == state.ID ) || t.IsFromGroup && this.Groups[t.From].States.Contains( state ) )
					{
						// Finds the first entry whose priority is not lower than the new one; with
						// priorities [1,3] a new 3 gets i=1, giving [1,3new,3], so among equal
						// priorities later transitions come first.
						int i = 0;
						for ( ; i < tr.Count && ( (Transition) tr[i] ).Priority < t.Priority; i++ ) { };

						tr.Insert( i, t );
					}

				m_TransitionsFromState[ state.ID ] = (Transition[]) tr.ToArray( typeof( Transition ) );
			}

			return (Transition[]) m_TransitionsFromState[ state.ID ];
		}

		internal void Reset()
		{
			m_CurrentStateID = 0;
		}

		/// <summary>
		/// Walks the sorted transitions: the first one with a null or true condition is chosen, the
		/// rest of the same priority are still evaluated, and a second enabled one throws for
		/// ambiguity. With priorities 1,2,2 where 1 is false and both 2s are true, the second 2
		/// throws. Returns null when none is enabled.
		/// </summary>
		internal Transition SelectTransition()
		{
			Transition[] trs = GetTransitionsFromState( this.States[m_CurrentStateID] );

			Transition t = null;
			for ( int i = 0; i < trs.Length; i++ )
				if ( t == null )
				{
					if ( trs[i].Condition == null || trs[i].Condition.Evaluate( this ) )
						t = trs[i];
				}
				else
				{
					// Transitions of a higher priority value are never considered once one of
					// lower value is chosen.
					if ( trs[i].Priority > t.Priority )
						break;

					// A transition without a condition counts as always enabled.
					if ( trs[i].Condition == null || trs[i].Condition.Evaluate( this ) )
						throw new AutomatonException( "Неоднозначность выбора перехода." );
				}

			return t;
		}

		/// <summary>
		/// On the first query in a cycle, calls the bound method, logs the result through the
		/// manager and caches it; later queries in the same cycle return the cached value and are
		/// not logged again.
		/// </summary>
		internal bool CheckInputVariable( int inputVariableID )
		{
			if ( m_InputVariablesResults[inputVariableID] == null )
			{
				bool result;

				InputVariable iv = this.InputVariables[inputVariableID];
				Delegate fn = (Delegate) m_AutomatonInputs[inputVariableID];
				try
				{
					result = (bool) fn.DynamicInvoke( null );
				}
				catch ( TargetInvocationException tie )
				{
					// Unwraps the reflection wrapper so callers see the exception thrown by the
					// bound method itself.
					throw tie.InnerException;
				}

				this.Manager.LogInputInquire( this, iv, result );

				// The value is stored boxed, so the null test above tells "not yet read" apart
				// from a false result.
				m_InputVariablesResults[inputVariableID] = result;
			}

			return (bool) m_InputVariablesResults[inputVariableID];
		}

		/// <summary>
		/// Unlike inputs, outputs are not cached: each call invokes the bound method, and the call
		/// is logged only after it returns without throwing.
		/// </summary>
		internal void DoOutputInvocation( int outputActionID )
		{
			OutputAction oa = this.OutputActions[outputActionID];
			Delegate fn = (Delegate) m_AutomatonOutputs[outputActionID];
			try
			{
				fn.DynamicInvoke( null );
			}
			catch ( TargetInvocationException tie )
			{
				throw tie.InnerException;
			}

			this.Manager.LogOutputInvocation( this, oa );
		}

		/// <summary>
		/// The current state changes before logging and before any actions run, so both transition
		/// actions and the target state's actions see the new state as current; transition actions
		/// run first.
		/// </summary>
		internal void DoTransition( Transition transition )
		{
			State st = this.States[transition.To];

			// do the transition
			m_CurrentStateID = transition.To;

			this.Manager.LogTransition( this, transition );

			// do the actions
			transition.Actions.DoActions( this );
			st.Actions.DoActions( this );
		}

		/// <summary>
		/// Moves the end-of-cycle subscription from the old manager to the new one and raises
		/// Changed; passing the same manager again does nothing.
		/// </summary>
		internal void SetManager( AutomatonManager manager )
		{
			if ( !ReferenceEquals( m_Manager, manager ) )
			{
				if ( m_Manager != null )
					m_Manager.EndCycleEvent -= new LoCoL.Logs.CycleEventHandler( EndCycleEventHandler );

				m_Manager = manager;
				m_Manager.EndCycleEvent += new LoCoL.Logs.CycleEventHandler( EndCycleEventHandler );

				RaiseChangedEvent( this, ChangedEventArgs.Empty );
			}
		}

		/// <summary>
		/// Преобразует данные к строке.
		/// </summary>
		/// <returns>Строка с данными.</returns>
		public override string ToString()
		{
			// ID 3 named "Pump" gives "A3(Pump)".
			return "A" + base.ToString();
		}

		/// <summary>
		/// Регистрация объекта, реализующего код-автомат.
		/// </summary>
		/// <param name="input">Объект, реализующий код-автомат.</param>
		public void RegisterInput( IAutomatonInput input )
		{
			// Each public method carrying exactly one InputVariableAttribute is bound under its
			// ID; a method with more than one such attribute, or an ID that is already bound,
			// throws.
			if ( this.m_AutomatonInputClasses.Contains( input ) )
				throw new AutomatonException( "Данный объект уже зарегистрирован." );

			m_AutomatonInputClasses.Add( input );
			Type t = input.GetType();

			// GetMethods lists public instance and static methods, inherited ones included.
			foreach ( MethodInfo m in t.GetMethods() )
			{
				object[] attributes = Attribute.GetCustomAttributes( m, typeof( InputVariableAttribute ) );

				if ( attributes.Length == 0 )
					continue;

				if ( attributes.Length > 1 )
					throw new AutomatonException( "У метода " + t.FullName + "." + m.Name + " объявлено больше одного атрибута InputVariableAttribute." );

				int id = ( (InputVariableAttribute) attributes[0] ).ID;
				Delegate oneInput = Delegate.CreateDelegate( typeof( AutomatonInputDelegate ), input, m.Name );

				// Catches two methods claiming one ID, whether on the same object or on different
				// registered objects.
				if ( m_AutomatonInputs[id] != null )
				{
					Delegate theInput = (Delegate) m_AutomatonInputs[id];

					throw new AutomatonException( "Автомату " + this.ToString() +
						" назначены два разных метода в качестве одной входной переменной: " +
						theInput.Method.DeclaringType + "." + theInput.Method.Name + " и " +
						oneInput.Method.DeclaringType + "." + oneInput.Method.Name + "." );
				}

				m_AutomatonInputs[id] = oneInput;
			}

			RaiseChangedEvent( this, ChangedEventArgs.Empty );
		}

		/// <summary>
		/// Удаление регистрации объекта, реализующего код-автомат.
		/// </summary>
		/// <param name="input">Объект, реализующий код-автомат.</param>
		public void UnregisterInput( IAutomatonInput input )
		{
			// Removes the binding for every ID declared on the object's attributed methods,
			// reading only the first attribute of each.
			if ( !m_AutomatonInputClasses.Contains( input ) )
				throw new AutomatonException( "Объект не был ранее зарегистрирован." );

			m_AutomatonInputClasses.Remove( input );
			Type t = input.GetType();

			foreach ( MethodInfo m in t.GetMethods() )
			{
				object[] attributes = Attribute.GetCustomAttributes( m, typeof( InputVariableAttribute ) );

				if ( attributes.Length == 0 )
					continue;

				int id = ( (InputVariableAttribute) attributes[0] ).ID;

				m_AutomatonInputs.Remove( id );
			}

			RaiseChangedEvent( this, ChangedEventArgs.Empty );

		}

		/// <summary>
		/// Регистрация объекта, реализующего выходные воздействия.
		/// </summary>
		/// <param name="output">Объект, реализующий выходные воздействия.</param>
		public void RegisterOutput( IAutomatonOutput output )
		{
			// Mirrors RegisterInput for OutputActionAttribute methods bound to the void signature.
			if ( this.m_AutomatonOutputClasses.Contains( output ) )
				throw new AutomatonException( "Данный объект уже зарегистрирован." );

			this.m_AutomatonOutputClasses.Add( output );
			Type t = output.GetType();

			foreach ( MethodInfo m in t.GetMethods() )
			{
				object[] attributes = Attribute.GetCustomAttributes( m, typeof( OutputActionAttribute ) );

				if ( attributes.Length == 0 )
					continue;

				if ( attributes.Length > 1 )
					throw new AutomatonException( "У метода " + t.FullName + "." + m.Name + " объявлено больше одного атрибута OutputVariableAttribute." );

				int id = ( (OutputActionAttribute) attributes[0] ).ID;
				Delegate oneOutput = Delegate.CreateDelegate( typeof( AutomatonOutputDelegate ), output, m.Name );

				if ( this.m_AutomatonOutputs[id] != null )
				{
					Delegate theOutput = (Delegate) m_AutomatonOutputs[id];

					throw new AutomatonException( "Автомату " + this.ToString() +
						" назначены два разных метода в качестве одного выходного воздействия: " +
						theOutput.Method.DeclaringType + "." + theOutput.Method.Name + " и " +
						oneOutput.Method.DeclaringType + "." + oneOutput.Method.Name + "." );
				}

				m_AutomatonOutputs[id] = oneOutput;
			}

			RaiseChangedEvent( this, ChangedEventArgs.Empty );
		}

		/// <summary>
		/// Удаление регистрации объекта, реализующего выходные воздействия.
		/// </summary>
		/// <param name="output">Объект, реализующий выходные воздействия.</param>
		public void UnregisterOutput( IAutomatonOutput output )
		{
			// Mirrors UnregisterInput for output bindings.
			if ( !m_AutomatonOutputClasses.Contains( output ) )
				throw new AutomatonException( "Объект не был ранее зарегистрирован." );

			m_AutomatonOutputClasses.Remove( output );
			Type t = output.GetType();

			foreach ( MethodInfo m in t.GetMethods() )
			{
				object[] attributes = Attribute.GetCustomAttributes( m, typeof( OutputActionAttribute ) );

				if ( attributes.Length == 0 )
					continue;

				int id = ( (OutputActionAttribute) attributes[0] ).ID;

				m_AutomatonOutputs.Remove( id );
			}

			RaiseChangedEvent( this, ChangedEventArgs.Empty );

		}

		/// <summary>
		/// Регистрация объекта, проверяющего автомат.
		/// </summary>
		/// <param name="checker">Объект, проверяющий автомат.</param>
		public void RegisterChecker( IAutomatonChecker checker )
		{
			// Membership is decided by ArrayList.Contains, that is by Equals.
			if ( m_Checkers.Contains( checker ) )
				throw new AutomatonException( "Данный объект, проверяющий автомат, уже зарегистрирован." );

			m_Checkers.Add( checker );
		}

		/// <summary>
		/// Удаление регистрации объекта, проверяющего автомат.
		/// </summary>
		/// <param name="checker">Объект, проверяющий автомат.</param>
		public void UnregisterChecker( IAutomatonChecker checker )
		{
			if ( !m_Checkers.Contains( checker ) )
				throw new AutomatonException( "Данный объект, проверяющий автомат, не был зарегистрирован." );

			m_Checkers.Remove( checker );
		}

		/// <summary>
		/// Текущее состояние.
		/// </summary>
		public State CurrentState { get { return States[m_CurrentStateID]; } }

		/// <summary>
		/// Состояния автомата.
		/// </summary>
		public StateSet States { get { return m_States; } }

		/// <summary>
		/// Группы состояний автомата.
		/// </summary>
		public StateGroupSet Groups { get { return m_Groups; } }

		/// <summary>
		/// Выходные воздействия автомата.
		/// </summary>
		public OutputActionSet OutputActions { get { return m_OutputActions; } }

		/// <summary>
		/// Переходы автомата.
		/// </summary>
		public TransitionSet Transitions { get { return m_Transitions; } }

		/// <summary>
		/// Входные переменные автомата.
		/// </summary>
		public InputVariableSet InputVariables { get { return m_InputVariables; } }

		/// <summary>
		/// Менеджер автоматов.
		/// </summary>
		public AutomatonManager Manager { get { return m_Manager; } }

		/// <summary>
		/// Проверяет состояние создаваемого объекта.
		/// </summary>
		/// <param name="args">Дополнительные аргументы.</param>
		public void CheckValid( params object[] args )
		{
			// Checks run in order: manager, transitions, state 0, states, group membership,
			// bindings, registered checkers, then checkers passed in args; the first failure
			// throws.
			if ( this.Manager == null )
				throw new CheckValidException( "Автомат " + this.ToString() + " не привязан к системе автоматов." );

			foreach ( Transition t in Transitions )
				t.CheckValid( this );

			// State 0 is required because Reset and the deserialization constructor start there.
			if ( States[0] == null )
				throw new CheckValidException( "У автомата " + this.ToString() + " отсутствует состояние с ID==0." );

			foreach ( State s in States )
				s.CheckValid( this );

			foreach ( StateGroup sg in Groups )
				foreach ( State s in sg.States )
					if ( !States.Contains( s ) )
						throw new CheckValidException( "У автомата " + this.ToString() + " в группе " +
							sg.ToString() + " находится состояние " + s.ToString() + ", которое отсутствует в самом автомате." );


			// Every declared input variable needs a bound method for CheckInputVariable to call.
			foreach ( InputVariable iv in InputVariables )
				if ( this.m_AutomatonInputs[iv.ID] == null )
					throw new CheckValidException( "Не назначен метод для входной переменной " + iv + " у автомата " + this.ToString() + "." );

			foreach ( OutputAction oa in OutputActions )
				if ( this.m_AutomatonOutputs[oa.ID] == null )
					throw new CheckValidException( "Не назначен метод для выходного воздействия " + oa + " у автомата " + this.ToString() + "." );

			foreach ( IAutomatonChecker a in m_Checkers )
				a.Check( this );

			// Extra checkers come as one non-null IEnumerable; no arguments, a single null, or
			// more than one argument run only the built-in checks.
			if ( args.Length == 1 && args[0] != null )
			{
				if ( !( args[0] is IEnumerable ) )
					throw new CheckValidException( "Метод " + this.GetType().Name + "." +
						MethodBase.GetCurrentMethod().Name + " требует единственный параметр типа IEnumerable, в котором находятся экземпляры классов, реализующих интерфейс IAutomatonChecker. " );


				// Checkers before the first element that is not a checker have already run when
				// the exception is thrown.
				foreach ( object o in (IEnumerable) args[ 0 ] ) {
					if ( !( o is IAutomatonChecker ) )
						throw new CheckValidException( "Метод " + this.GetType().Name + "." +
							MethodBase.GetCurrentMethod().Name + " требует единственный параметр типа IEnumerable, в котором находятся экземпляры классов, реализующих интерфейс IAutomatonChecker. " );

					((IAutomatonChecker) o).Check( this );
				}
			}
		}

		/// <summary>
		/// Событие, вядываемое при изменении состояния объекта.
		/// </summary>
		public event ChangedEventHandler Changed;
		/// <summary>
		/// Serves as its own raiser and as the handler for owned collections; the sender is always
		/// replaced by this automaton.
		/// </summary>
		void RaiseChangedEvent( object sender, ChangedEventArgs e )
		{
			if ( Changed != null )
				Changed( this, e );
		}

		/// <summary>
		/// EqualsOperator
		/// </summary>
		public static Condition operator == ( Automaton a, State s )
		{
			// Comparing an automaton with a state builds a Condition rather than a bool, so it can
			// appear in transition conditions.
			return new CheckState( a.ID, s.ID );
		}

		/// <summary>
		/// NotEqualsOperator
		/// </summary>
		public static Condition operator != ( Automaton a, State s )
		{
			// Negation goes through Condition's ! operator, giving a NotCondition.
			return !( a == s );
		}

		/// <summary>
		/// Автомат преобразуется в уведомление о его изменениии.
		/// </summary>
		/// <param name="automaton">Автомат.</param>
		public static implicit operator SendNotificationAction( Automaton automaton )
		{
			// Lets an automaton stand where a notification action is expected, building an Event
			// notification that carries the automaton's ID.
			return new SendNotificationAction( 0, NotificationType.Event, automaton.ID );
		}
	}
}
