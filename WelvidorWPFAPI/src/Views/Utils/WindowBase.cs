using System;
using System.Windows;

namespace Welvidor.WPFAPI.Views.Utils
{
    /// <summary>
    /// Base of the modal windows; holds the callback that runs the host's own UI from the window.
    /// </summary>
    public class WindowBase : Window
    {
        public Func<IntPtr, object, int> ExternalUICallback { get; set; }
    }
}
