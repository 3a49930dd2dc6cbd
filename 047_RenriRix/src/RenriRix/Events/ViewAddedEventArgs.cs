/*
 * Pairs a page with the string key it was added under.
 */
using System;
using System.Windows.Controls;
using RenriRix.Views;

namespace RenriRix.Events
{
	public class ViewAddedEventArgs : EventArgs
	{
		public string Key { get; }
		public Page View { get; }
		public ViewAddedEventArgs(string key, Page view)
		{
			Key = key;
			View = view;
		}
	}
}
