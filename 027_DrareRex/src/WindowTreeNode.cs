/*
 * Holds a snapshot of one native window: its handle, class name, text and rectangle are read
 * through the User32 helpers once at construction and never refreshed. Nodes starts empty and
 * callers fill it to form a tree of windows; the parameterless constructor makes a node with a
 * zero handle, null name and text and a default rectangle, suitable as a root.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB; 
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;
using BrabeRex;
using AlveVia;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Unit;
using System;
using System.Collections.Generic;

namespace DrareRex 
{
    public class WindowTreeNode 
    {
        public WindowTreeNode(IntPtr hwnd)
        {
            m_hwnd = hwnd;
            m_windowClassName = User32.GetClassName(m_hwnd);
            m_windowText = User32.GetWindowText(m_hwnd);
            User32.GetWindowRect(m_hwnd, ref m_windowRec);
            m_nodes = new List<WindowTreeNode>();
        }

        public WindowTreeNode()
        {
            m_hwnd = IntPtr.Zero;
            m_nodes = new List<WindowTreeNode>();
        }

        public IntPtr Hwnd
        {
            get { return m_hwnd; }
        }

        public string WindowClassName
        {
            get { return m_windowClassName; }
        }

        public string WindowText
        {
            get { return m_windowText; }
        }

        public RECT WindowRec
        {
            get { return m_windowRec; }
        }

        public List<WindowTreeNode> Nodes
        {
            get { return m_nodes; }
        }

        private IntPtr m_hwnd;
        private string m_windowClassName;
        private string m_windowText;
        private RECT m_windowRec;
        private List<WindowTreeNode> m_nodes;
    }
}
