// Stand-in for EO.WebBrowser (embedded browser, not served): a started navigation; the stand-in view completes it at once.
using System;

namespace EO.WebBrowser
{
	public class NavigationTask
	{
		internal NavigationTask(ErrorCode errorCode) { ErrorCode = errorCode; }

		public ErrorCode ErrorCode { get; }

		public void OnDone(Action action, bool runOnUIThread)
		{
			action?.Invoke();
		}
	}
}
