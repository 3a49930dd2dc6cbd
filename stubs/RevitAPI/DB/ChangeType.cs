// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ChangeType, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public class ChangeType : APIObject
    {
        internal ChangeType(string kind) { this.kind = kind; }
        internal readonly string kind;
    }
}
