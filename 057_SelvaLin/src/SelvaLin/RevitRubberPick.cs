using System;

namespace SelvaLin
{
    /// <summary>
    /// Ends the host's pending pick or placement prompt by posting Escape to its main window.
    /// </summary>
    public static class RevitRubberPick
    {
        /// <summary>
        /// Why the last Escape was sent.
        /// </summary>
        public static ESCPurpose ESCFlag { get; private set; } = ESCPurpose.Manual;

        public static void SendESC(ESCPurpose flag)
        {
            ESCFlag = flag;
            User32.PostMessage(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, User32.WM_KEYDOWN, new IntPtr(DrareRex.SHRevitCommon.ESCKEY), IntPtr.Zero);
        }
    }
}
