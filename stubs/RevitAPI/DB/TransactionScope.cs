// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.TransactionScope, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB
{
    internal class TransactionScope
    {
        internal readonly List<(char kind, ElementId id)> ids = new List<(char, ElementId)>();
        internal ICollection<ElementId> Ids(char kind) => ids.Where(i => i.kind == kind).Select(i => i.id).Distinct().ToList();
        internal readonly List<Action> undo = new List<Action>();
        internal readonly List<string> changes = new List<string>();
        internal bool modifies;
        internal string name;
    }
}
