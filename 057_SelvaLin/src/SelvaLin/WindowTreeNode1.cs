using System;
using System.Collections.Generic;

namespace SelvaLin
{
    /// <summary>
    /// Node of a window tree (a window handle, its class name and rectangle, and its child windows), as Module1's
    /// dialog-button searches read it. Child nodes start empty and are filled by the caller.
    /// </summary>
    public class WindowTreeNode1
    {
        public WindowTreeNode1(IntPtr hwnd, string windowClassName, RECT windowRec)
        {
            Hwnd = hwnd;
            WindowClassName = windowClassName;
            WindowRec = windowRec;
        }

        public IntPtr Hwnd { get; }

        public string WindowClassName { get; }

        public RECT WindowRec { get; }

        public List<WindowTreeNode1> Nodes { get; } = new List<WindowTreeNode1>();

        /// <summary>
        /// A window rectangle in screen pixels.
        /// </summary>
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }
    }
}
