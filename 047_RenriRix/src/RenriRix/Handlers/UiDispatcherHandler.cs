using System;
using System.Windows.Threading;

using RenriRix.Views;

namespace RenriRix.Handlers
{
    // This is a helper class. Its presence is meant to help in situations when there's no other choice but to
	// force an action run on the UI thread through a Dispatcher. It's not meant to be used under normal
	// circumstances since the use of Dispatcher is more error prone as well as sometimes being risky when
	// it comes to deadlocks.
	public static class UiDispatcherHandler
    {
        /// <summary>
        /// Resolved again on every call. The main window must exist before this is used.
        /// </summary>
        private static Dispatcher UiDispatcher { get { return WindowManager.Instance.MainWindowView.Dispatcher; } }

        public static void DoActionOnUiDispatcher(Action action)
        {
            // On the UI thread the action runs at once through Invoke. From other threads it is
            // queued without waiting, so the caller can't rely on the action having run.
            if (UiDispatcher.CheckAccess())
            {
                UiDispatcher.Invoke(action);
            }
            else
            {
                UiDispatcher.BeginInvoke(action);
            }
        }
    }
}
