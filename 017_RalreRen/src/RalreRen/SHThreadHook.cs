/*
 * Installs Windows mouse and keyboard hooks scoped to the thread that calls Start and turns their
 * callbacks into WinForms-style events. Start installs each hook only if its handle is 0; Stop
 * removes both and resets the handles, and Dispose calls Stop. MouseHookProc raises OnMouseMove
 * for moves and OnMouseDown or OnMouseUp for left and right buttons, and KeyboardHookProc raises
 * KeyPress with the key code. Each callback passes the message on through CallNextHookEx, so other
 * hooks in the chain still receive it.
 */
using System.Windows.Forms;
using System.Diagnostics;
using System;
using DrareRex;
using System.Runtime.InteropServices;

namespace RalreRen
{
    public class SHThreadHook : IDisposable
    {
        /// <summary>
        /// Event Handlers 
        /// </summary>
        public event MouseEventHandler OnMouseUp;
        public event MouseEventHandler OnMouseDown;
        public event MouseEventHandler OnMouseMove;
        public event KeyEventHandler KeyPress;

        /// <summary>
        /// The delegates are kept in fields because SetWindowsHookEx receives only a native pointer
        /// to them; without a managed reference a delegate could be collected while Windows still
        /// calls it.
        /// </summary>
        private HookProc MouseHookProcedure;
        private HookProc KeyboardHookProcedure;
        //Variable for Pointing Global Mouse/Keyboard Hook Handle
        private int hMouseHook = 0; //Stores the Handle of the Mouse Hook
        private int hKeyboardHook = 0; //Stores the Handle of the Keyboard Hook
        //Value Definition for Message
        private static int WM_MOUSEMOVE = 0x200;
        private static int WM_LBUTTONDOWN = 0x201;
        private static int WM_RBUTTONDOWN = 0x204;
        private static int WM_MBUTTONDOWN = 0x207;
        private static int WM_LBUTTONUP = 0x202;
        private static int WM_RBUTTONUP = 0x205;
        private static int WM_MBUTTONUP = 0x208;
        private static int WM_LBUTTONDBLCLK = 0x203;
        private static int WM_RBUTTONDBLCLK = 0x206;
        private static int WM_MBUTTONDBLCLK = 0x209;

        //Value Address for Collect Mouse/Keyboard Data
        private static int WH_MOUSE = 7;
        private static int WH_KEYBOARD = 2;

        //Intialize Threadhook
        public SHThreadHook()
        {
        }

        //Start Hooking
        public void Start()
        {
            Process ProcessHandle = Process.GetCurrentProcess();
            ProcessModule ModuleHandle = ProcessHandle.MainModule;

            //Chk if Mouse HookHandle is Empty
            if (0 == hMouseHook)
            {
                MouseHookProcedure = new HookProc(MouseHookProc);
                try
                {
                    // A thread id with a null module handle makes the hook see only messages for
                    // the thread that calls Start.
                    var procId = AppDomain.GetCurrentThreadId();
                    // Exceptions are swallowed here; a handle still at 0 is the only sign of
                    // failure.
                    hMouseHook = User32.SetWindowsHookEx(WH_MOUSE, MouseHookProcedure, IntPtr.Zero, procId);
                }
                catch (Exception)
                {
                }
                //If Succeed Hooking, the HookHandle is not 0
                if (0 == hMouseHook)
                {
                    Stop(); //When Hooking is failed, Unhook
                }
            }

            //Same Procedure with Mouse
            if (0 == hKeyboardHook)
            {
                KeyboardHookProcedure = new HookProc(KeyboardHookProc);
                try
                {
                    var procId = AppDomain.GetCurrentThreadId();
                    hKeyboardHook = User32.SetWindowsHookEx(WH_KEYBOARD, KeyboardHookProcedure, IntPtr.Zero, procId);
                }
                catch (Exception)
                {
                }
                // A keyboard failure also removes the mouse hook installed above, but a mouse
                // failure did not stop this attempt, so the keyboard hook can end up installed
                // alone.
                if (0 == hKeyboardHook)
                {
                    Stop();
                }
            }
        }

        public void Stop()
        {
            //Chk if Mouse / Keyboard Hook was installed on the Hook Handle
            if (0 != hMouseHook)
            {
                User32.UnhookWindowsHookEx(hMouseHook);
                // Resetting to 0 lets Start reinstall the hook and keeps a repeated Stop from
                // unhooking the same handle twice.
                hMouseHook = 0;
            }

            if (0 != hKeyboardHook)
            {
                User32.UnhookWindowsHookEx(hKeyboardHook);
                hKeyboardHook = 0;
            }

            // Keeps this instance reachable until both hooks are removed.
            System.GC.KeepAlive(this);
        }

        //Procedure for Sorting Mouse Event, Just pass the data to EventHandler
        private int MouseHookProc(int nCode, int wParam, IntPtr lParam)
        {
            //it indicates a valid value.
            if (nCode >= 0)
            {
                MouseButtons button = MouseButtons.None;
                int clickCount = 0;
                MouseEventHandler tmpEvent;
                MouseEventArgs e;

                // For WH_MOUSE, lParam points to a MOUSEHOOKSTRUCT, whose pt is in screen
                // coordinates.
                if (wParam == User32.WM_MOUSEMOVE)
                {
                    MouseHookStruct mouseHookStruct = (MouseHookStruct)Marshal.PtrToStructure(lParam, typeof(MouseHookStruct));
                    e = new MouseEventArgs(MouseButtons.None, clickCount, mouseHookStruct.pt.x, mouseHookStruct.pt.y, 0);
                    // The event is copied to a local before the null check, so a handler removed
                    // between the check and the call cannot cause a null invocation.
                    tmpEvent = OnMouseMove;
                    if (tmpEvent != null)
                    {
                        tmpEvent(this, e);
                    }
                }
                else//Other Messages, it can handle Left/Right/Middle Button Clicall Events
                {
                    if (((wParam == User32.WM_LBUTTONDOWN) || (wParam == User32.WM_LBUTTONDBLCLK) || (wParam == User32.WM_LBUTTONUP)))
                    {
                        button = MouseButtons.Left;
                    }
                    else if ((wParam == User32.WM_RBUTTONDOWN) || (wParam == User32.WM_RBUTTONDBLCLK) || (wParam == User32.WM_RBUTTONUP))
                    {
                        button = MouseButtons.Right;
                    }

                    // Middle-button messages leave button at None and raise no event.
                    if ((button != MouseButtons.None))
                    {
                        switch (wParam)
                        {
                            case (User32.WM_LBUTTONDBLCLK):
                            case (User32.WM_RBUTTONDBLCLK):
                                clickCount = 2;
                                break;

                            default:
                                clickCount = 1;
                                break;
                        }
                        MouseHookStruct mouseHook = (MouseHookStruct)Marshal.PtrToStructure(lParam, typeof(MouseHookStruct));
                        e = new MouseEventArgs(button, clickCount, mouseHook.pt.x, mouseHook.pt.y, 0);

                        // Double-click messages set clickCount to 2 but match neither case below,
                        // so they raise no event.
                        switch (wParam)
                        {
                            case User32.WM_LBUTTONDOWN:
                            case User32.WM_RBUTTONDOWN:
                                tmpEvent = OnMouseDown;
                                if (tmpEvent != null)
                                {
                                    tmpEvent(this, e);
                                }
                                break;
                            case User32.WM_LBUTTONUP:
                            case User32.WM_RBUTTONUP:
                                tmpEvent = OnMouseUp;
                                if (tmpEvent != null)
                                {
                                    tmpEvent(this, e);
                                }
                                break;
                        }
                    }
                }
            }
            // Reached for every nCode, including negative ones that skip all handling above, so
            // the message always continues down the hook chain.
            int nextRheadLink = User32.CallNextHookEx(hMouseHook, nCode, wParam, lParam);
            System.GC.KeepAlive(this);
            return nextRheadLink;
        }

        private int KeyboardHookProc(int nCode, Int32 wParam, IntPtr lParam)
        {
            if (nCode >= 0)
            {
                // For WH_KEYBOARD, wParam is the virtual-key code; the transition bits in lParam
                // are not read, so KeyPress fires for key presses and releases alike, with no
                // modifier keys set.
                KeyEventArgs e = new KeyEventArgs((System.Windows.Forms.Keys)wParam);
                KeyEventHandler tmpEvent = KeyPress;
                if (tmpEvent != null)
                {
                    tmpEvent(this, e);
                }
            }
            int nextRheadLink = User32.CallNextHookEx(hKeyboardHook, nCode, wParam, lParam);
            System.GC.KeepAlive(this);
            return nextRheadLink;
        }

        /// <summary>
        /// Hooks are removed only when disposing is true.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                Stop();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
            System.GC.KeepAlive(this);
        }
    }
}
