// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.PulldownButton, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public class PulldownButton : RibbonButton
    {
        internal readonly RibbonPanel panel;
        internal readonly List<PushButton> buttons = new List<PushButton>();
        internal PulldownButton(ButtonData data, RibbonPanel panel) : base(data) { this.panel = panel; }
        public PushButton AddPushButton(PushButtonData buttonData)
        {
            StandInLog.Write("ribbon button: " + panel.tab + " / " + panel.Name + " / " + ItemText + " / " + (buttonData.Text ?? buttonData.Name).Replace("\n", " ").Replace("\r", "") + " -> " + buttonData.ClassName);
            var b = new PushButton(buttonData); buttons.Add(b);
            var list = (Autodesk.Windows.RibbonListButton)adw;
            list.Items.Add(b.adw);
            if (list.Current == null) list.Current = b.adw;
            return b;
        }
        /// <summary>
        /// Empty body: no separator is added to the list, unlike Revit.
        /// </summary>
        public void AddSeparator() { }
        public IList<PushButton> GetItems() => buttons.ToList();
    }
}
