// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.DockablePane, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.UI
{
    public class DockablePane
    {
        internal DockablePane(DockablePaneId id, string title) { Id = id; title_ = title; }
        private readonly string title_;
        private bool shown;
        public DockablePaneId Id { get; }
        public string GetTitle() => title_;
        public void Show() { shown = true; StandInLog.Write("show pane: " + title_); }
        public void Hide() => shown = false;
        public bool IsShown() => shown;
        /// <summary>
        /// Both checks are always true here; Revit returns false for panes not registered.
        /// </summary>
        public static bool PaneIsRegistered(DockablePaneId id) => true;
        public static bool PaneExists(DockablePaneId id) => true;
    }
}
