using System;
using System.Windows.Controls;

namespace Welvidor.WPFAPI.Utils
{
    /// <summary>
    /// Placed in a window; holds the callback that runs the host's own modal UI.
    /// </summary>
    public class ModalDialogManager : Control
    {
        public Func<IntPtr, object, int> ExternalUICallback { get; set; }
    }
}
