// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.TextElement, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public class TextElement : Element
    {
        internal TextElement() { }
        internal string text = "";
        public string Text { get => text; set { var old = text; Document?.Change(this, "Text", () => text = old); text = value; } }
        /// <summary>
        /// Unlike Text, these setters record no undo step, so a rollback keeps their values; Revit
        /// undoes every change.
        /// </summary>
        public XYZ Coord { get; set; } = XYZ.Zero;
        public HorizontalTextAlignment HorizontalAlignment { get; set; }
        public VerticalTextAlignment VerticalAlignment { get; set; }
        public TextElementType Symbol => Document?.GetElement(typeId) as TextElementType;
        public double Width { get; set; }
    }
}
