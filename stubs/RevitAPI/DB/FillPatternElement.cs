// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.FillPatternElement, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public class FillPatternElement : Element
    {
        internal FillPatternElement() { }
        internal FillPattern pattern;
        public FillPattern GetFillPattern() => pattern;
        public static FillPatternElement Create(Document document, FillPattern fillPattern) => document.AddElement(new FillPatternElement { pattern = fillPattern, name = fillPattern.Name });
        public static FillPatternElement GetFillPatternElementByName(Document document, FillPatternTarget target, string name)
            => document.elements.Values.OfType<FillPatternElement>().FirstOrDefault(f => f.Name == name && f.pattern.Target == target);
    }
}
