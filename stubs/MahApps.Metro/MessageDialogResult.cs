// Stand-in for MahApps.Metro (not served): the answer of a message dialog.
namespace MahApps.Metro.Controls.Dialogs
{
	public enum MessageDialogResult
	{
		Canceled = -1,
		Negative = 0,
		Affirmative = 1,
	}
}
