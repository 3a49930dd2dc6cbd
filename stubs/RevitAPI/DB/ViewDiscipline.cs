// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ViewDiscipline, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ViewDiscipline
    {
        Architectural = 1, Structural = 2, Mechanical = 4, Electrical = 8, Plumbing = 16, Coordination = 4095
    }
}
