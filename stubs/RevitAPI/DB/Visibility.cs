// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Visibility, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum Visibility
    {
        Invisible = 0, Visible = 1
    }
}
