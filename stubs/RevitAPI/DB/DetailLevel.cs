// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.DetailLevel, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum DetailLevel
    {
        Undefined = 0, Coarse = 1, Medium = 2, Fine = 3
    }
}
