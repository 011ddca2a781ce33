/*
 * Carries no data; Empty is one shared instance for change notifications.
 */
using System;

namespace LoCoL
{
	public class ChangedEventArgs : EventArgs
	{
		public static readonly ChangedEventArgs Empty = new ChangedEventArgs();

		public ChangedEventArgs()
		{
		}
	}
}
