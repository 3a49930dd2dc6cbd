/*
 * Declares Win32 user32 and gdi32 functions for enumerating and inspecting windows, sending and
 * posting messages, moving windows, driving the mouse and keyboard state, and reading
 * device-context metrics. It also defines message, mouse-flag and device-capability constants.
 * Small wrappers handle the text buffers and decode the key state. The handle of the Revit main
 * window is captured once, when the type is initialised.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DrareRex
{
    public partial class User32
    {
        /// <summary>
        /// The callback runs once for each child window, and lParam is handed to it unchanged.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool EnumChildWindows(IntPtr hwnd, WindowEnumProc func, IntPtr lParam);
        [DllImport("user32.dll")]
        public static extern IntPtr GetDesktopWindow();

        [DllImport("user32.dll")]
        public static extern bool EnumThreadWindows(int threadId, WindowEnumProc func, IntPtr lParam);
        [DllImport("user32.dll")]
        public static extern int GetWindowTextLength(IntPtr hwnd);
        [DllImport("user32.dll")]
        public static extern int GetWindowText(IntPtr hwnd, StringBuilder buffer, int bufferLen);
        [DllImport("user32.dll")]
        public static extern int GetClassName(IntPtr hwnd, StringBuilder buffer, int bufferLen);
        [DllImport("user32.dll")]
        public static extern bool IsWindowVisible(IntPtr hwnd);
        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hwnd);
        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        public static extern IntPtr GetParent(IntPtr hwnd);
        /// <summary>
        /// The return value is the creating thread's id, and the process id is written into
        /// processID.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int GetWindowThreadProcessId(IntPtr hwnd, ref int processID);
        /// <summary>
        /// SendMessage waits until the target window has handled the message, while PostMessage
        /// only queues it and returns.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hwnd,
                                          int msg,
                                          IntPtr wparam,
                                          IntPtr lparam);
        [DllImport("user32.dll")]
        public static extern IntPtr PostMessage(IntPtr hwnd,
                                         int msg,
                                         IntPtr wparam,
                                         IntPtr lparam);

        [DllImport("user32.dll")]
        public static extern Boolean MoveWindow(IntPtr hwnd, int x, int y, int width, int height, bool repaint);
        [DllImport("user32.dll")]
        public static extern IntPtr GetWindow(IntPtr hwnd, int cmd);

        /// <summary>
        /// GetWindowRect gives screen coordinates. GetClientRect gives client coordinates, whose
        /// top-left is always (0,0).
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowRect(IntPtr hwnd,ref RECT rc);
        [DllImport("user32.dll")]
        public static extern IntPtr GetClientRect(IntPtr hwnd, ref RECT rc);
        [DllImport("user32.dll")]
        public static extern IntPtr SetFocus(IntPtr hwnd);
        [DllImport("user32")]
        public static extern bool SetCursorPos(int X, int Y);

        /// <summary>
        /// dwFlags combines the MOUSEEVENTF_ values below. With MOUSEEVENTF_ABSOLUTE, dx and dy are
        /// normalised screen coordinates from 0 to 65535.
        /// </summary>
        [DllImport("user32")]
        public static extern void mouse_event(
                                       int dwFlags,
                                       int dx,
                                       int dy,
                                       int dwData,
                                       IntPtr dwExtraInfo
                                      );
        [DllImport("User32.dll")]
        public static extern IntPtr FindWindow(
            //通过类名和窗口名获得窗口的控件的句柄
            string lpClassName,
            string lpWindowName
        );

        [DllImport("User32.dll")]
        public static extern IntPtr FindWindowEx(
            IntPtr hwndParent,//父控件    
            IntPtr hwndChildAfter,//子控件（一级窗口找这个）  
            string lpClassName,//ClassName窗口类名  
            string lpWindowName//Caption窗口标题  
        );

        [DllImport("user32")]
        public static extern short GetAsyncKeyState(int vKey);

        [DllImport("User32.dll")]
        public static extern IntPtr GetDC(
            //得到指定窗口的显示内容的Dc
            IntPtr ptr
        );
        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps(
            IntPtr hdc,
            int nIndex
        );
        [DllImport("User32.dll")]
        public static extern IntPtr ReleaseDC(
            //用于释放由Windows维护的公用Dc
            IntPtr hWnd, //Dc的窗口句柄 
            IntPtr hDc //要释放的Dc的句柄      
        );

        /// <summary>
        /// Sending BM_CLICK to a button makes it act as if it had been clicked.
        /// </summary>
        public static int BM_SETSTATE = 0x00F3;
        public static int BM_CLICK = 0x00F5;
        public const int WM_LBUTTONDOWN = 0x0201;//鼠标左键按下的消息 
        public const int WM_LBUTTONUP = 0x0202;//鼠标左键抬起的消息 
        public static int WM_KEYDOWN = 0x0100;//键盘按下消息 
        public static int WM_KEYUP = 0x0101;//键盘弹起消息 

        public static int MOUSEEVENTF_MOVE = 0x0001;
        public static int MOUSEEVENTF_LEFTDOWN = 0x0002;
        public static int MOUSEEVENTF_LEFTUP = 0x0004;
        public static int MOUSEEVENTF_ABSOLUTE = 0x8000;

        /// <summary>
        /// This is read once, when the type is initialised, and is not refreshed afterwards.
        /// </summary>
        public static IntPtr _revit_window_handle = Autodesk.Windows.ComponentManager.ApplicationWindow;

        /// <summary>
        /// These are GetDeviceCaps indices for logical pixels per inch. A display reporting 144
        /// runs at 144/96 = 1.5 times DPI_NORMAL.
        /// </summary>
        public static int LOGPIXELSX = 88;
        public static int LOGPIXELSY = 90;
        public static int DPI_NORMAL = 96;

        public static string GetWindowText(IntPtr hwnd)
        {
            // The extra character leaves room for the terminating null. A five-character title
            // gets a buffer of 6.
            int len = GetWindowTextLength(hwnd) + 1;
            StringBuilder sb = new StringBuilder(len);
            GetWindowText(hwnd, sb, len);
            return sb.ToString();
        }

        public static string GetClassName(IntPtr hwnd)
        {
            // Class names longer than the fixed 255 characters plus terminator come back
            // truncated.
            StringBuilder sb = new StringBuilder(256);
            GetClassName(hwnd, sb, 256);
            return sb.ToString();
        }

        public static bool IsKeyDown(int vKey)
        {
            // The high bit of the result is set while the key is down. The cast to ushort makes
            // the shift fill with zeros: 0x8001 shifted by 15 gives 1, and 0x0001 gives 0.
            return (((ushort)GetAsyncKeyState(vKey)) >> 15) == 1;
        }
    }

}
