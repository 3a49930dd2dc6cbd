// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Analysis.FieldValues, written from the add-ins' calls.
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
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.Analysis
{
    public class FieldValues
    {
        public FieldValues(IList<ValueAtPoint> values) { Values = values; }
        public FieldValues(IList<VectorAtPoint> vectors) { Vectors = vectors; }
        public IList<VectorAtPoint> Vectors { get; }
        public IList<ValueAtPoint> Values { get; }
    }
}
