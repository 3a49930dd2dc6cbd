// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.GroupType, written from the add-ins' calls.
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

namespace Autodesk.Revit.DB
{
    public class GroupType : ElementType
    {
        internal GroupType() { }
        public GroupSet Groups { get { var set = new GroupSet(); foreach (var g in Document.elements.Values.OfType<Group>().Where(g => g.GroupType == this)) set.Insert(g); return set; } }
    }
}
