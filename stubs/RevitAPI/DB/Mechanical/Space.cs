// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Mechanical.Space, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.Mechanical
{
    public class Space : Autodesk.Revit.DB.SpatialElement
    {
        internal Space() { }
    }
}
