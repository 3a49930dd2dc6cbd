// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ViewDuplicateOption, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ViewDuplicateOption
    {
        Duplicate = 0, AsDependent = 1, WithDetailing = 2
    }
}
