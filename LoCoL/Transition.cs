using System;
using LoCoL.Exceptions;
using LoCoL.Collections;
using System.Runtime.Serialization;

namespace LoCoL
{
	/// <summary>
	/// Представляет переход автомата из одного состояния в другое.
	/// </summary>
	[Serializable]
	public class Transition : NamedObject, IValidCheckable, IChangeable, ISerializable
	{
		#region Fields

		/// <summary>
		/// Holds a state ID or a group ID depending on m_IsFromGroup; To is always a state ID.
		/// </summary>
		private int m_From;
		private int m_To;
		private int m_Priority;
		private bool m_IsFromGroup;
		private Conditions.Condition m_Condition;
		private AutomatonActionArray m_Actions;

		/// Наступает когда значение одного из свойств перехода изменяется.
		private event ChangedEventHandler Changed_;

		#endregion

		#region Constructors

		#region Nasted constructors

		/// <summary>
		/// The shorter constructors always start from a state, never a group; only the full
		/// constructor can set isFromGroup.
		/// </summary>
		public Transition(int id, string name, int from, int to, int priority, Conditions.Condition condition, AutomatonActionArray actions)
			: this(id, name, from, false, to, priority, condition, actions)
		{
		}

		public Transition(int id, string name, int from, int to, Conditions.Condition condition, AutomatonActionArray actions)
			: this(id, name, from, false, to, 0, condition, actions)
		{
		}

		public Transition(int id, string name, int from, int to, Conditions.Condition condition)
			: this(id, name, from, false, to, 0, condition, null)
		{
		}

		public Transition(int id, string name, int from, int to)
			: this(id, name, from, false, to, 0, null, null)
		{
		}

		#endregion

		/// <summary>
		/// The priority is taken as given here; the non-negative check exists only in the Priority
		/// setter.
		/// </summary>
		public Transition(int id, string name, int from, bool isFromGroup, int to, int priority,  Conditions.Condition condition, AutomatonActionArray actions)
			: base(id, name)
		{
			m_From = from;
			m_IsFromGroup = isFromGroup;

			m_To = to;
			m_Priority = priority;

			m_Condition = condition;
			// Actions are cloned so the caller's array can change without affecting this
			// transition; null means no actions.
			m_Actions = (actions == null) ? new AutomatonActionArray() : actions.Clone();

			// Changes inside the action list are reported as changes of the transition.
			m_Actions.Changed += new ChangedEventHandler(RaiseChangedEvent);
		}

		protected Transition(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			m_From = (int)info.GetValue("From", typeof(int));
			m_IsFromGroup = (bool)info.GetValue("IsFromGroup", typeof(bool));

			m_To = (int)info.GetValue("To", typeof(int));
			m_Priority = (int)info.GetValue("Priority", typeof(int));

			m_Condition = (Conditions.Condition)info.GetValue("Condition", typeof(object));
			m_Actions = (AutomatonActionArray)info.GetValue("Actions", typeof(AutomatonActionArray));

			// The handler on the actions is not serialized and has to be attached again after
			// loading.
			m_Actions.Changed += new ChangedEventHandler(RaiseChangedEvent);
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Сохраняем информацию об объекте от базового класса.
			base.GetObjectData(info, context);

			// Сохраняем собственную информацию об объекте.
			info.AddValue("From", m_From);
			info.AddValue("IsFromGroup", m_IsFromGroup);

			info.AddValue("To", m_To);
			info.AddValue("Priority", m_Priority);

			// A null condition is stored too, and reads back as an unconditional transition.
			info.AddValue("Condition", m_Condition);
			info.AddValue("Actions", m_Actions);
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Получает ID состояния или группы состояний из которого осуществляется переход.
		/// </summary>
		public int From
		{
			get
			{
				return m_From;
			}
		}

		/// <summary>
		/// Определяет группой состояний или состоянием начинается переход: <c>true</c> - група состояний, <c>false</c> - состояние.
		/// </summary>
		public bool IsFromGroup
		{
			get
			{
				return m_IsFromGroup;
			}
		}

		/// <summary>
		/// Получает ID состояния в которое совершается переход.
		/// </summary>
		public int To
		{
			get
			{
				return m_To;
			}
		}

		/// <summary>
		/// Получает или устанавливает приоритет перехода.
		/// </summary>
		/// <exception cref="TransitionException">При попытке присвоения 
		/// отрицательного значения будет выброшено исключение.</exception>
		/// <remarks>Приоритет надо указывать только для случаев когда у автомата несколько
		/// переходов из одного состояния в другое, чтобы при получении определенного
		/// уведомления выполнялся нужный переход.
		/// При этом тот переход у которого наивысший приоритет проваливается по условию
		/// предпочтительнее.</remarks>
		public int Priority
		{
			get
			{
				return m_Priority;
			}
			set
			{
				// В отрицательных значениях нет смысла, так как минимальное
				// значение приоритета равно нулю.
				if (value < 0)
					throw new TransitionException("Приоритет перехода должен быть неотрицательным.");

				m_Priority = value;
				// Priority and Condition raise Changed themselves because they are plain fields
				// with no change event of their own.
				RaiseChangedEvent(this, ChangedEventArgs.Empty);
			}
		}
		
		/// <summary>
		/// Получает или устанавливает условие, которое определяет выполнится ли данный переход.
		/// </summary>
		/// <value><c>null</c> - безусловный переход.</value>
		public Conditions.Condition Condition
		{
			get
			{
				return m_Condition;
			}
			set
			{
				m_Condition = value;
				RaiseChangedEvent(this, ChangedEventArgs.Empty);
			}
		}

		/// <summary>
		/// Получает множество выходных воздействий, которые будут выполняться при совершении перехода.
		/// </summary>
		public AutomatonActionArray Actions
		{
			get
			{
				return m_Actions;
			}
		}

		#endregion

		#region Overrided methods of Object

		/// <summary>
		/// Возвращает представление данного объекта в виде строки.
		/// </summary>
		/// <returns>Представление данного объекта в виде строки.</returns>
		public string ToString(Automaton automaton)
		{
			string retVal;

			// Определяем тип данных: группа состояний или состояние
			// и добавляем строку с его представлением.
			retVal = base.ToString();

			retVal += "[из ";
			// Looks up From in the groups or states of the given automaton; an ID missing there
			// returns null and then throws on ToString.
			retVal += (IsFromGroup) ? ("группы состояний " + automaton.Groups[From].ToString())
				: ("состояния " + automaton.States[From].ToString());
			
			retVal += " в состояние "+automaton.States[To].ToString()+"]";

			return retVal;
		}

		#endregion

		#region Methods of IValidCheckable interface

		public void CheckValid(params object[] args)
		{
			// Exactly one argument of type Automaton is required; anything else is rejected before
			// any ID is checked.
			if (args.Length != 1 || !(args[0] is Automaton))
				throw new CheckValidException("Метод "+this.GetType().Name+"."+System.Reflection.MethodBase.GetCurrentMethod().Name
					+" требует единственный параметр типа Automaton.");

			Automaton automaton = (Automaton)args[0];

			// Проверяем существование состояния или группы состояний с ID==m_From.

			if (IsFromGroup && automaton.Groups[From] == null)
				throw new CheckValidException("Переход "+ToString()+" идет из несуществующей группы с ID=="+From
					+" автомата "+automaton.ToString()+".");
			// From is checked against groups or states according to IsFromGroup; each ID must
			// exist in the automaton being checked.
			if (!IsFromGroup && automaton.States[From] == null)
				throw new CheckValidException("Переход "+ToString()+" идет из несуществующего состояния с ID=="+From
					+" автомата "+automaton.ToString()+".");

			// Проверяем существование состояния с ID==m_To.
			if (automaton.States[To] == null)
				throw new CheckValidException("Переход "+ToString()+" ведет в несуществующее состояние с ID=="+To
					+" автомата "+automaton.ToString()+".");

			// A null condition means an unconditional transition and needs no check.
			if (Condition != null)
				Condition.CheckValid(args[0]);

			// Every action is checked against the same automaton, so one failing action rejects
			// the whole transition.
			foreach (IAutomatonAction action in Actions)
				action.CheckValid(automaton);
		}

		#endregion

		#region Methods of IChangeable interface

		public event ChangedEventHandler Changed
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				Changed_ += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				Changed_ -= value;
			}
		}

		private void RaiseChangedEvent(object sender, ChangedEventArgs e)
		{
			if (Changed_ != null)
				Changed_(this, e);
		}

		#endregion
	}
}
