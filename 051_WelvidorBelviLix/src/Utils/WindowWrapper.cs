using System;
using System.Windows.Forms;

namespace Welvidor.BelviLix
{
    /// <summary>A window handle (e.g. of a WPF window) as a Windows Forms owner window.</summary>
    public class WindowWrapper : IWin32Window
    {
        public WindowWrapper(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }
    }
}
