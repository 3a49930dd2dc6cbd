/*
 * Installs Win32 mouse and keyboard hooks on the calling thread and turns their callbacks into
 * .NET events. Start registers both hooks and keeps the callback delegates in fields, while Stop
 * and Dispose remove them. The hook handles are static, so all instances share one pair: Start
 * skips a hook that is already installed, and Stop on any instance removes both. Mouse messages
 * are always passed to the next hook, but a key press is swallowed when the application window is
 * active and the KeyPress handler returns false.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Autodesk.Windows;

namespace DrareRex
{
	public class SHThreadHook : IDisposable
	{
		private MouseEventHandler mouseUpHandler;

		private MouseEventHandler mouseDownHandler;

		private MouseEventHandler mouseMoveHandler;

		/// <summary>
		/// Kept in fields so the delegates handed to SetWindowsHookEx stay reachable; if collected,
		/// native code would call into a freed delegate.
		/// </summary>
		private HookProc MouseHookProcedure;

		private HookProc KeyboardHookProcedure;

		private KeyEventHandlerExt _KeyPress;

		/// <summary>
		/// Shared by every instance; 0 means the hook is not installed.
		/// </summary>
		private static int hMouseHook;

		private static int hKeyboardHook;

		private static int WM_MOUSEMOVE;

		private static int WM_LBUTTONDOWN;

		private static int WM_RBUTTONDOWN;

		private static int WM_MBUTTONDOWN;

		private static int WM_LBUTTONUP;

		private static int WM_RBUTTONUP;

		private static int WM_MBUTTONUP;

		private static int WM_LBUTTONDBLCLK;

		private static int WM_RBUTTONDBLCLK;

		private static int WM_MBUTTONDBLCLK;

		private static int WM_KEYDOWN;

		private static int WM_KEYUP;

		private static int WM_SYSKEYDOWN;

		private static int WM_SYSKEYUP;

		private static int WH_MOUSE;

		private static int WH_KEYBOARD;

		private static int WH_KEYBOARD_LL;

		public SHThreadHook()
		{
		}

		private void ReleaseHooks()
		{
			Stop();
		}

		public void Start()
		{
			_ = Process.GetCurrentProcess().MainModule;
			if (hMouseHook == 0)
			{
				MouseHookProcedure = MouseHookProc;
				try
				{
					// The hook is bound to the current thread's id, so it sees only messages for
					// this thread's windows.
					hMouseHook = Module1.SetWindowsHookEx(WH_MOUSE, MouseHookProcedure, IntPtr.Zero, AppDomain.GetCurrentThreadId());
				}
				catch (Exception)
				{
				}
				// A failed call or swallowed exception leaves the handle at 0, and Stop then also
				// removes any earlier keyboard hook. The keyboard install below still runs, so a
				// mouse failure can leave only the keyboard hooked.
				if (hMouseHook == 0)
				{
					Stop();
				}
			}
			if (hKeyboardHook != 0)
			{
				return;
			}
			KeyboardHookProcedure = KeyboardHookProc;
			try
			{
				hKeyboardHook = Module1.SetWindowsHookEx(WH_KEYBOARD, KeyboardHookProcedure, IntPtr.Zero, AppDomain.GetCurrentThreadId());
			}
			catch (Exception)
			{
			}
			// A keyboard failure also unhooks the mouse, so neither hook stays half-installed.
			if (hKeyboardHook == 0)
			{
				Stop();
			}
		}

		public void Stop()
		{
			if (hMouseHook != 0)
			{
				Module1.UnhookWindowsHookEx(hMouseHook);
				// Resetting to 0 lets a later Start reinstall and makes a repeated Stop do
				// nothing.
				hMouseHook = 0;
			}
			if (hKeyboardHook != 0)
			{
				Module1.UnhookWindowsHookEx(hKeyboardHook);
				hKeyboardHook = 0;
			}
		}

		private int MouseHookProc(int nCode, int wParam, IntPtr lParam)
		{
			// Negative codes must go straight to the next hook without processing.
			if (nCode >= 0)
			{
				MouseButtons mouseButtons = MouseButtons.None;
				if (wParam == User32.WM_MOUSEMOVE)
				{
					MouseHookStruct mouseHookStruct = (MouseHookStruct)Marshal.PtrToStructure(lParam, typeof(MouseHookStruct));
					MouseEventArgs value = new MouseEventArgs(MouseButtons.None, 0, mouseHookStruct.pt.x, mouseHookStruct.pt.y, 0);
					mouseMoveHandler?.Invoke(this, value);
				}
				else
				{
					// Only left and right buttons map, double-clicks included. Middle-button
					// messages keep None, get a click count of 0 and raise no event.
					switch (wParam)
					{
					case User32.WM_LBUTTONDOWN:
					case User32.WM_LBUTTONUP:
					case User32.WM_LBUTTONDBLCLK:
						mouseButtons = MouseButtons.Left;
						break;
					case User32.WM_RBUTTONDOWN:
					case User32.WM_RBUTTONUP:
					case User32.WM_RBUTTONDBLCLK:
						mouseButtons = MouseButtons.Right;
						break;
					}
					int clickCount = 0;
					if (mouseButtons != MouseButtons.None)
					{
						switch (wParam)
						{
						case User32.WM_LBUTTONDBLCLK:
						case User32.WM_RBUTTONDBLCLK:
							clickCount = 2;
							break;
						default:
							clickCount = 1;
							break;
						}
					}
					// Example: WM_RBUTTONDBLCLK maps to Right with a click count of 2 and raises
					// OnMouseDown, not OnMouseUp.
					MouseHookStruct mouseHookStruct = (MouseHookStruct)Marshal.PtrToStructure(lParam, typeof(MouseHookStruct));
					MouseEventArgs e = new MouseEventArgs(mouseButtons, clickCount, mouseHookStruct.pt.x, mouseHookStruct.pt.y, 0);
					switch (wParam)
					{
					case User32.WM_LBUTTONDOWN:
					case User32.WM_LBUTTONDBLCLK:
					case User32.WM_RBUTTONDOWN:
					case User32.WM_RBUTTONDBLCLK:
					{
						mouseDownHandler?.Invoke(this, e);
						break;
					}
					case User32.WM_LBUTTONUP:
					case User32.WM_RBUTTONUP:
					{
						mouseUpHandler?.Invoke(this, e);
						break;
					}
					}
				}
			}
			// Every mouse message is forwarded, so subscribers can observe but never block input.
			return Module1.CallNextHookEx(hMouseHook, nCode, wParam, lParam);
		}

		private int KeyboardHookProc(int nCode, int wParam, IntPtr lParam)
		{
			// Keys pressed while another window, such as a dialog, is active pass through
			// untouched.
			IntPtr activeWindow = Module1.GetActiveWindow();
			IntPtr applicationWindow = ComponentManager.ApplicationWindow;
			if (activeWindow != applicationWindow)
			{
				return Module1.CallNextHookEx(hKeyboardHook, nCode, wParam, lParam);
			}
			// wParam holds the virtual-key code, and the 0x8000 bit of GetAsyncKeyState means the
			// key is down right now, so a release normally passes. Returning 1 discards the key
			// for all later hooks and the window.
			if (nCode >= 0 && ((ushort)Module1.GetAsyncKeyState(wParam) & 0x8000) != 0 && !raise_KeyPress(this, new KeyEventArgs((Keys)wParam)))
			{
				return 1;
			}
			return Module1.CallNextHookEx(hKeyboardHook, nCode, wParam, lParam);
		}

		public event MouseEventHandler OnMouseUp
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				mouseUpHandler = (MouseEventHandler)Delegate.Combine(mouseUpHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				mouseUpHandler = (MouseEventHandler)Delegate.Remove(mouseUpHandler, value);
			}
		}

		protected void raise_OnMouseUp(object value0, MouseEventArgs value1)
		{
			mouseUpHandler?.Invoke(value0, value1);
		}

		public event MouseEventHandler OnMouseDown
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				mouseDownHandler = (MouseEventHandler)Delegate.Combine(mouseDownHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				mouseDownHandler = (MouseEventHandler)Delegate.Remove(mouseDownHandler, value);
			}
		}

		protected void raise_OnMouseDown(object value0, MouseEventArgs value1)
		{
			mouseDownHandler?.Invoke(value0, value1);
		}

		public event MouseEventHandler OnMouseMove
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				mouseMoveHandler = (MouseEventHandler)Delegate.Combine(mouseMoveHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				mouseMoveHandler = (MouseEventHandler)Delegate.Remove(mouseMoveHandler, value);
			}
		}

		protected void raise_OnMouseMove(object value0, MouseEventArgs value1)
		{
			mouseMoveHandler?.Invoke(value0, value1);
		}

		public event KeyEventHandlerExt KeyPress
		{
			add
			{
				_KeyPress = (KeyEventHandlerExt)Delegate.Combine(_KeyPress, value);
			}
			remove
			{
				_KeyPress = (KeyEventHandlerExt)Delegate.Remove(_KeyPress, value);
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool raise_KeyPress(object sender, KeyEventArgs e)
		{
			KeyEventHandlerExt keyPress = _KeyPress;
			if (keyPress != null)
			{
				return keyPress(sender, e);
			}
			return true;
		}

		/// <summary>
		/// Unhooking clears the static handles, so disposing one instance stops hooking for all of
		/// them.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				ReleaseHooks();
			}
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		static SHThreadHook()
		{
			// Standard Win32 hook and message ids; the mouse callback compares against the User32
			// constants rather than these fields.
			WH_KEYBOARD_LL = 13;
			WH_KEYBOARD = 2;
			WH_MOUSE = 7;
			WM_SYSKEYUP = 261;
			WM_SYSKEYDOWN = 260;
			WM_KEYUP = 257;
			WM_KEYDOWN = 256;
			WM_MBUTTONDBLCLK = 521;
			WM_RBUTTONDBLCLK = 518;
			WM_LBUTTONDBLCLK = 515;
			WM_MBUTTONUP = 520;
			WM_RBUTTONUP = 517;
			WM_LBUTTONUP = 514;
			WM_MBUTTONDOWN = 519;
			WM_RBUTTONDOWN = 516;
			WM_LBUTTONDOWN = 513;
			WM_MOUSEMOVE = 512;
			hMouseHook = 0;
			hKeyboardHook = 0;
		}
	}
}
