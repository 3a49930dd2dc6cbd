// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ChangeType, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public class ChangeType : APIObject
    {
        internal ChangeType(string kind) { this.kind = kind; }
        internal readonly string kind;
        public static ChangeType ConcatenateChangeTypes(ChangeType type1, ChangeType type2) => new ChangeType(type1.kind + "|" + type2.kind);
    }
}
