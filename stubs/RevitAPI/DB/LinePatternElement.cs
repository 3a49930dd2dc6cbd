// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.LinePatternElement, written from the add-ins' calls.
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
    /// <summary>
    /// Create does not reject a duplicate name as Revit does, so lookup by name returns the first
    /// match.
    /// </summary>
    public class LinePatternElement : Element
    {
        internal LinePatternElement() { }
        internal LinePattern pattern;
        public LinePattern GetLinePattern() => pattern;
        public void SetLinePattern(LinePattern linePattern) => pattern = linePattern;
        public static LinePatternElement Create(Document document, LinePattern linePattern) => document.AddElement(new LinePatternElement { pattern = linePattern, name = linePattern.Name });
        public static LinePatternElement GetLinePatternElementByName(Document document, string name) => document.elements.Values.OfType<LinePatternElement>().FirstOrDefault(l => l.Name == name);
    }
}
