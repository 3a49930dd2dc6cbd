// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.SetComparisonResult, written from the add-ins' calls.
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
    public enum SetComparisonResult
    {
        Disjoint = 4, Overlap = 8, Subset = 16, Superset = 32, Equal = 64, LeftEmpty = 1, RightEmpty = 2, BothEmpty = 3
    }
}
