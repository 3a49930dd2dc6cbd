// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.FilledRegionType, written from the add-ins' calls.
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
    public class FilledRegionType : ElementType
    {
        internal FilledRegionType() { }
        public Color ForegroundPatternColor { get; set; } = new Color(0, 0, 0);
        public Color BackgroundPatternColor { get; set; } = new Color(255, 255, 255);
        public ElementId ForegroundPatternId { get; set; } = ElementId.InvalidElementId;
        public ElementId BackgroundPatternId { get; set; } = ElementId.InvalidElementId;
        public bool IsMasking { get; set; }
    }
}
