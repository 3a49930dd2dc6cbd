// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Group, written from the add-ins' calls.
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
    public class Group : Element
    {
        internal readonly List<ElementId> members = new List<ElementId>();
        internal Group() { }
        public GroupType GroupType => Document?.GetElement(typeId) as GroupType;
        public IList<ElementId> GetMemberIds() => members.ToList();
        public ICollection<ElementId> UngroupMembers() { foreach (var id in members) { var e = Document.GetElement(id); if (e != null) e.GroupId = ElementId.InvalidElementId; } var list = members.ToList(); Document.Delete(Id); return list; }
    }
}
