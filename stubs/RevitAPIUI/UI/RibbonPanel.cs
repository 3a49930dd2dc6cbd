// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.RibbonPanel, written from the add-ins' calls.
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
    /// <summary>
    /// Records added items in order; AddSeparator and AddSlideOut do nothing here, whereas Revit
    /// adds a separator or a slide-out to the panel.
    /// </summary>
    public class RibbonPanel
    {
        internal readonly string tab;
        internal readonly List<RibbonItem> items = new List<RibbonItem>();
        internal RibbonPanel(string tab, string name) { this.tab = tab; Name = name; Title = name; }
        public string Name { get; set; }
        public string Title { get; set; }
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public RibbonItem AddItem(RibbonItemData itemData) { var item = itemData.Make(this); items.Add(item); return item; }
        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2) => Stack(item1, item2);
        public IList<RibbonItem> AddStackedItems(RibbonItemData item1, RibbonItemData item2, RibbonItemData item3) => Stack(item1, item2, item3);
        private IList<RibbonItem> Stack(params RibbonItemData[] data) { var made = data.Select(d => d.Make(this)).ToList(); items.AddRange(made); return made; }
        public void AddSeparator() { }
        public void AddSlideOut() { }
        public IList<RibbonItem> GetItems() => items.ToList();
    }
}
