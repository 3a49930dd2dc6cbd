// Stand-in for the Revit API (host program, not served): Autodesk.Revit.Attributes.TransactionMode, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode
    {
        Automatic = 0, Manual = 1, ReadOnly = 2
    }
}
