// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.TextNote, written from the add-ins' calls.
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
    public class TextNote : TextElement
    {
        internal TextNote() { }
        public TextNoteType TextNoteType => Document?.GetElement(typeId) as TextNoteType;
        public static TextNote Create(Document document, ElementId viewId, XYZ position, string text, ElementId typeId)
            => document.AddElement(new TextNote { text = text, Coord = position, OwnerViewId = viewId, typeId = typeId, category = document.Settings.Categories.get_Item(BuiltInCategory.OST_TextNotes) });
        public static TextNote Create(Document document, ElementId viewId, XYZ position, string text, TextNoteOptions options)
        { var t = Create(document, viewId, position, text, options.TypeId); t.HorizontalAlignment = options.HorizontalAlignment; t.VerticalAlignment = options.VerticalAlignment; return t; }
        public static TextNote Create(Document document, ElementId viewId, XYZ position, double width, string text, TextNoteOptions options)
        { var t = Create(document, viewId, position, text, options); t.Width = width; return t; }
    }
}
