/*
 * Holds the previous and new insert state; the constructor takes the new value first.
 */
using RenriRix.Enums;

namespace RenriRix.Events
{
	public class InsertStateChangeEventArgs
	{
		public InsertState OldValue { get; }
		public InsertState NewValue { get; }
		public InsertStateChangeEventArgs(InsertState newValue, InsertState oldValue)
		{
			OldValue = oldValue;
			NewValue = newValue;
		}
	}
}
