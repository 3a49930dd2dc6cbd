/*
 * Event data with no members; the event itself signals that configuration changed.
 */
using System;

namespace RenriRix.Events
{
	public class ConfigChangedEventArgs : EventArgs
	{
		public ConfigChangedEventArgs()
		{
		}
	}
}
