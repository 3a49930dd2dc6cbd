// Stand-in for the Revit API (host program, not served): Autodesk.Revit.Attributes.JournalingMode, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.Attributes
{
    public enum JournalingMode
    {
        UsingCommandData = 0, NoCommandData = 1
    }
}
