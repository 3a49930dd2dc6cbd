using System;
using System.Collections.Generic;

namespace DrareRex
{
    /// <summary>A window with its class name, rectangle and child windows.</summary>
    public class WindowTreeNode
    {
        public IntPtr Hwnd;
        public string WindowClassName = "";
        public RECT WindowRec;
        public List<WindowTreeNode> Nodes = new List<WindowTreeNode>();
    }

    /// <summary>Builds the tree of a window's child windows, depth first.</summary>
    public class WindowTreeBuilder
    {
        private const int GW_HWNDNEXT = 2;
        private const int GW_CHILD = 5;
        private readonly IntPtr m_root;

        public WindowTreeBuilder(IntPtr root)
        {
            m_root = root;
        }

        public WindowTreeNode RootNode { get; private set; }

        public void BuildAllWindowsTree()
        {
            RootNode = Build(m_root);
        }

        private static WindowTreeNode Build(IntPtr hwnd)
        {
            var node = new WindowTreeNode { Hwnd = hwnd, WindowClassName = User32.GetClassName(hwnd) };
            User32.GetWindowRect(hwnd, ref node.WindowRec);
            for (IntPtr child = User32.GetWindow(hwnd, GW_CHILD); child != IntPtr.Zero; child = User32.GetWindow(child, GW_HWNDNEXT))
            {
                node.Nodes.Add(Build(child));
            }
            return node;
        }
    }
}
