// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ConnectorType, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ConnectorType
    {
        ColdWater = 0,
        Curve = 1,
        End = 2,
        Logical = 3,
        Physical = 4,
        Sewer = 5
    }
}
