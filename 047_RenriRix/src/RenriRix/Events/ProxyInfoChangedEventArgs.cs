/*
 * Holds new and old proxy settings, taken new first; the old value defaults to null.
 */
using System;
using EO.Base;

namespace RenriRix.Events
{
	public class ProxyInfoChangedEventArgs : EventArgs
	{
		public ProxyInfo OldValue { get; }
		public ProxyInfo NewValue { get; }
		public ProxyInfoChangedEventArgs(ProxyInfo newValue, ProxyInfo oldValue = null)
		{
			OldValue = oldValue;
			NewValue = newValue;
		}
	}
}
