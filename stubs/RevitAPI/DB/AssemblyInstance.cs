// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.AssemblyInstance, written from the add-ins' calls.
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
    public partial class AssemblyInstance : Instance
    {
        internal readonly List<ElementId> members = new List<ElementId>();
        internal AssemblyInstance() { }
        public ICollection<ElementId> GetMemberIds() => members.ToList();
        public void SetMemberIds(ICollection<ElementId> memberIds) { members.Clear(); members.AddRange(memberIds); }
        public string AssemblyTypeName { get => Name; set => Name = value; }
        /// <summary>
        /// Only the member ids are recorded; Revit also creates an assembly type and links each
        /// member to the new assembly.
        /// </summary>
        public static AssemblyInstance Create(Document document, ICollection<ElementId> assemblyMemberIds, ElementId namingCategoryId)
        { var a = new AssemblyInstance { category = Category.GetCategory(document, namingCategoryId) }; a.members.AddRange(assemblyMemberIds); return document.AddElement(a); }
        public ICollection<ElementId> Disassemble() { var list = members.ToList(); members.Clear(); Document.Delete(Id); return list; }
    }
}
