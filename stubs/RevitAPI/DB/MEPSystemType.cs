// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.MEPSystemType, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Electrical;

namespace Autodesk.Revit.DB
{
    public class MEPSystemType : ElementType
    {
        internal MEPSystemType() { }
        public MEPSystemClassification SystemClassification { get; internal set; }
        public string Abbreviation { get; set; } = "";
        public Color LineColor { get; set; } = new Color(0, 0, 0);
        public int LineWeight { get; set; } = 1;
        public ElementId LinePatternId { get; set; } = ElementId.InvalidElementId;
        public ElementId MaterialId { get; set; } = ElementId.InvalidElementId;
    }
}
