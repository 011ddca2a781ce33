using System;
using LoCoL.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace LoCoL
{
	/// <summary>
	/// Представляет группу состояний.
	/// Группа, как и состояние, может быть источником перехода,
	/// при этом переход считается выполнимым, если текущее состояние автомата
	/// входит в группу состояний, не входящих ни в какие другие группы.
	/// </summary>
	[Serializable]
	public class StateGroup : NamedObject, IChangeable, ISerializable
	{
		#region Fields

		/// <summary>
		/// States are taken as a copy of the constructor argument, so later edits to the caller's
		/// StateSet do not reach this group.
		/// </summary>
		private StateSet m_States;

		private event ChangedEventHandler Changed_;

		#endregion

		#region Constructors

		public StateGroup(int id, string name)
			: this(id, name, null)
		{
		}

		public StateGroup(int id, string name, StateSet states)
			: base(id, name)
		{
			// A null set yields an empty group; otherwise the group owns a clone, not the passed
			// instance.
			m_States = (states == null) ? new StateSet() : states.Clone();

			// Forwarding set changes makes adding or removing a state raise the group's own
			// Changed with the group as sender.
			m_States.Changed += new ChangedEventHandler(RaiseChangedEvent);
		}

		protected StateGroup(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// The deserialized set has no subscribers yet, so the forwarding handler must be
			// attached again below.
			m_States = (StateSet)info.GetValue("States", typeof(StateSet));

			m_States.Changed += new ChangedEventHandler(RaiseChangedEvent);
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData (info, context);

			info.AddValue("States", m_States);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Получает множество состояний, входящих в данную группу состояний.
		/// </summary>
		public StateSet States
		{
			get
			{
				return m_States;
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// Наступает когда значение одного из свойств данной группы состояний изменяется.
		/// </summary>
		public event ChangedEventHandler Changed
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				Changed_ += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				Changed_ -= value;
			}
		}

		/// <summary>
		/// Re-raises with this group as sender and the original event arguments unchanged.
		/// </summary>
		private void RaiseChangedEvent(object sender, ChangedEventArgs e)
		{
			if (Changed_ != null)
				Changed_(this, e);
		}

		#endregion
	}
}
