// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.LinePattern, written from the add-ins' calls.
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
    public class LinePattern : APIObject
    {
        private List<LinePatternSegment> segments = new List<LinePatternSegment>();
        public LinePattern(string name) { Name = name; }
        public string Name { get; set; }
        public IList<LinePatternSegment> GetSegments() => segments.ToList();
        public void SetSegments(IList<LinePatternSegment> segments) => this.segments = segments.ToList();
    }
}
