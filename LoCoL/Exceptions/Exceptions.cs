/*
 * Declares the library's exception hierarchy: LoCoLException derives from ApplicationException,
 * and each other class derives from it for one area. None of them adds anything beyond the three
 * usual constructors.
 */
using System;

namespace LoCoL.Exceptions
{
	/// <summary>
	/// Root type; a catch on it covers the eight classes below.
	/// </summary>
	public class LoCoLException : ApplicationException
	{
		public LoCoLException() : base()
		{
		}

		public LoCoLException(string message) : base(message)
		{
		}

		public LoCoLException(string message, System.Exception innerException) : base(message, innerException)
		{
		}
	}

	/// <summary>
	/// Thrown by NamedObjectSet when adding an item already present or removing one that is absent.
	/// </summary>
	public class LoCoLCollectionsException : LoCoLException
	{
		public LoCoLCollectionsException() : base()
		{
		}

		public LoCoLCollectionsException(string message) : base(message)
		{
		}

		public LoCoLCollectionsException(string message, System.Exception innerException) : base(message, innerException)
		{
		}
	}

	public class AutomatonException : LoCoLException
	{
		public AutomatonException() : base()
		{
		}

		public AutomatonException(string message) : base(message)
		{
		}

		public AutomatonException(string message, System.Exception innerException) : base(message, innerException)
		{
		}
	}

	public class AutomatonManagerException : LoCoLException
	{
		public AutomatonManagerException() : base()
		{
		}

		public AutomatonManagerException(string message) : base(message)
		{
		}

		public AutomatonManagerException(string message, System.Exception innerException) : base(message, innerException)
		{
		}
	}

	/// <summary>
	/// Thrown by CheckValid in OutputAction and SendNotificationAction for a bad argument list or a
	/// missing ID, and by StateAccessibilityAutomatonChecker for unreachable states.
	/// </summary>
	public class CheckValidException : LoCoLException
	{
		public CheckValidException() : base()
		{
		}

		public CheckValidException(string message) : base(message)
		{
		}

		public CheckValidException(string message, System.Exception innerException) : base(message, innerException)
		{
		}
	}

	public class ConditionException : LoCoLException
	{
		public ConditionException() : base()
		{
		}

		public ConditionException(string message) : base(message)
		{
		}

		public ConditionException(string message, System.Exception innerException) : base(message, innerException)
		{
		}
	}

	public class TransitionException : LoCoLException
	{
		public TransitionException() : base()
		{
		}

		public TransitionException(string message) : base(message)
		{
		}

		public TransitionException(string message, System.Exception innerException) : base(message, innerException)
		{
		}
	}

	/// <summary>
	/// Thrown by the SendNotificationAction constructor when the notification type is NotSpecified.
	/// </summary>
	public class SendNotificationActionException : LoCoLException
	{
		public SendNotificationActionException() : base()
		{
		}

		public SendNotificationActionException(string message) : base(message)
		{
		}

		public SendNotificationActionException(string message, System.Exception innerException) : base(message, innerException)
		{
		}
	}

	public class LoggerException : LoCoLException
	{
		public LoggerException() : base()
		{
		}

		public LoggerException(string message) : base(message)
		{
		}

		public LoggerException(string message, System.Exception innerException) : base(message, innerException)
		{
		}
	}
}
