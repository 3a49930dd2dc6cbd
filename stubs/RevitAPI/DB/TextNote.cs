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
        /// <summary>The note's extent: its lines at its type's text size (paper size, times the view's scale), a character
        /// 0.8 of the size wide (or the note's width), laid from its point as it is aligned.</summary>
        public override BoundingBoxXYZ get_BoundingBox(View view)
        {
            double scale = (view ?? Document?.GetElement(OwnerViewId) as View)?.Scale ?? 1;
            double size = (TextNoteType?.get_Parameter(BuiltInParameter.TEXT_SIZE)?.AsDouble() ?? 2.5 / 304.8) * scale;
            string[] lines = Text.Split('\r', '\n');
            double w = Width > 0 ? Width * scale : lines.Max(l => l.Length) * size * 0.8, h = lines.Length * size;
            double x = HorizontalAlignment == HorizontalTextAlignment.Center ? -w / 2 : HorizontalAlignment == HorizontalTextAlignment.Right ? -w : 0;
            double y = VerticalAlignment == VerticalTextAlignment.Middle ? -h / 2 : VerticalAlignment == VerticalTextAlignment.Bottom ? 0 : -h;
            return new BoundingBoxXYZ { Min = Coord + new XYZ(x, y, 0), Max = Coord + new XYZ(x + w, y + h, 0) };
        }
        public static TextNote Create(Document document, ElementId viewId, XYZ position, string text, ElementId typeId)
            => document.AddElement(new TextNote { text = text, Coord = position, OwnerViewId = viewId, typeId = typeId, category = document.Settings.Categories.get_Item(BuiltInCategory.OST_TextNotes) });
        public static TextNote Create(Document document, ElementId viewId, XYZ position, string text, TextNoteOptions options)
        { var t = Create(document, viewId, position, text, options.TypeId); t.HorizontalAlignment = options.HorizontalAlignment; t.VerticalAlignment = options.VerticalAlignment; return t; }
        public static TextNote Create(Document document, ElementId viewId, XYZ position, double width, string text, TextNoteOptions options)
        { var t = Create(document, viewId, position, text, options); t.Width = width; return t; }
    }
}
