// Stand-in for the Revit API (host program, not served): Autodesk.Revit.Attributes.RegenerationOption, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.Attributes
{
    public enum RegenerationOption
    {
        Manual = 0
    }
}
