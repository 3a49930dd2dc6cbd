// BelviLix element and calculation layer (Welvidor.BelviLix.Interop.Utils): managed code over the Revit API, written from its callers.
using System;
using System.Windows.Forms;
using DrareRex;

namespace Welvidor.BelviLix.Interop.Utils
{
    /// <summary>
    /// The thread's mouse hook of SHThreadHook, and a keyboard hook whose key-down handlers return 1
    /// to consume the key (it then never reaches the host) or 0 to pass it on.
    /// </summary>
    public class MagiThreadHook : RalreRen.SHThreadHook
    {
        private const int WH_KEYBOARD = 2;

        public event Func<object, KeyEventArgs, int> KeyPressDownMC;

        /// <summary>Kept in a field so that it lives while native code calls it.</summary>
        private HookProc keyDownProcedure;
        private int hKeyDownHook;

        public new void Start()
        {
            base.Start();
            if (hKeyDownHook != 0)
                return;
            keyDownProcedure = KeyDownHookProc;
            try
            {
                hKeyDownHook = User32.SetWindowsHookEx(WH_KEYBOARD, keyDownProcedure, IntPtr.Zero, AppDomain.GetCurrentThreadId());
            }
            catch (Exception)
            {
            }
        }

        public new void Stop()
        {
            base.Stop();
            if (hKeyDownHook != 0)
            {
                User32.UnhookWindowsHookEx(hKeyDownHook);
                hKeyDownHook = 0;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Stop();
            base.Dispose(disposing);
        }

        private int KeyDownHookProc(int nCode, int wParam, IntPtr lParam)
        {
            // Bit 31 of lParam is the transition state: 0 while the key goes down.
            if (nCode >= 0 && (lParam.ToInt64() & 0x80000000L) == 0 && raiseKeyDown((Keys)wParam | Control.ModifierKeys))
                return 1;
            return User32.CallNextHookEx(hKeyDownHook, nCode, wParam, lParam);
        }

        /// <summary>True when a handler consumed the key.</summary>
        private bool raiseKeyDown(Keys keyData)
        {
            var handlers = KeyPressDownMC;
            if (handlers == null)
                return false;
            var consumed = false;
            var e = new KeyEventArgs(keyData);
            foreach (Func<object, KeyEventArgs, int> handler in handlers.GetInvocationList())
                consumed |= handler(this, e) != 0;
            return consumed;
        }
    }
}
