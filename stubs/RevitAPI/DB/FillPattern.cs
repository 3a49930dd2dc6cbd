// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.FillPattern, written from the add-ins' calls.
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
    public class FillPattern : APIObject
    {
        public FillPattern() { }
        /// <summary>
        /// This stub ignores the host orientation, and in the next overload also the angle and
        /// spacing, whereas Revit keeps them in the pattern.
        /// </summary>
        public FillPattern(string name, FillPatternTarget target, FillPatternHostOrientation hostOrientation) { Name = name; Target = target; }
        public FillPattern(string name, FillPatternTarget target, FillPatternHostOrientation hostOrientation, double angle, double spacing) : this(name, target, hostOrientation) { }
        public string Name { get; set; } = "";
        public FillPatternTarget Target { get; set; }
        public bool IsSolidFill { get; internal set; }
    }
}
