/*
 * Mirrors a native window and all its descendants as a tree of WindowTreeNode. Build takes a
 * window's first child with GW_CHILD, walks its siblings with GW_HWNDNEXT and recurses into each
 * one. RootNode stays null until BuildAllWindowsTree runs.
 */
using System;
using System.Collections.Generic;

namespace DrareRex
{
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
            var node = new WindowTreeNode(hwnd);
            // The loop ends when GetWindow returns zero, meaning there is no child or no later
            // sibling.
            for (IntPtr child = User32.GetWindow(hwnd, GW_CHILD); child != IntPtr.Zero; child = User32.GetWindow(child, GW_HWNDNEXT))
            {
                node.Nodes.Add(Build(child));
            }
            return node;
        }
    }
}
