/*
 * Lists the kinds of batch process: None, Normal, Bundle and Reactive, numbered 0 to 3.
 */
namespace Welvidor.BelviLix.Command.Batch
{
	public enum BatchProcessType
	{
		None,
		Normal,
		Bundle,
		Reactive
	}
}
