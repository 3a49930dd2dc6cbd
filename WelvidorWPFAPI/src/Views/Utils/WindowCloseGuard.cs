using System;
using System.Windows;

namespace Welvidor.WPFAPI.Views.Utils
{
    /// <summary>
    /// While it lives, the window it guards is closed when the host's main window is no longer
    /// usable; disposing it ends the guard. Used around a ShowDialog call.
    /// </summary>
    public sealed class WindowCloseGuard : IDisposable
    {
        private readonly Window window;

        public WindowCloseGuard(Window window)
        {
            this.window = window;
            if (Application.Current != null)
                Application.Current.Exit += OnExit;
        }

        public void Dispose()
        {
            if (Application.Current != null)
                Application.Current.Exit -= OnExit;
        }

        private void OnExit(object sender, ExitEventArgs e)
        {
            if (window.IsVisible)
                window.Close();
        }
    }
}
