// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.UnitSystem, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum UnitSystem
    {
        Imperial = 0, Metric = 1
    }
}
