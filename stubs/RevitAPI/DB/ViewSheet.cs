// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ViewSheet, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ViewSheet : View
    {
        internal ViewSheet() { ViewType = ViewType.DrawingSheet; }
        public string SheetNumber { get; set; } = "";
        public static ViewSheet Create(Document document, ElementId titleBlockTypeId) => document.AddElement(new ViewSheet());
    }
}
