// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Domain, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum Domain
    {
        DomainCableTrayConduit = 0,
        DomainElectrical = 1,
        DomainHvac = 2,
        DomainPiping = 3,
        DomainUndefined = 4,
        Undefined = 5
    }
}
