// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ConnectorProfileType, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ConnectorProfileType
    {
        Invalid = 0,
        Oval = 1,
        Rectangular = 2,
        Round = 3
    }
}
