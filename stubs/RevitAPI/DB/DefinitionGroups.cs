// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.DefinitionGroups, written from the add-ins' calls.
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
    public class DefinitionGroups : APIObject, IEnumerable
    {
        private readonly List<DefinitionGroup> groups = new List<DefinitionGroup>();
        public int Size => groups.Count;
        public bool IsEmpty => groups.Count == 0;
        public DefinitionGroup get_Item(string name) => groups.FirstOrDefault(g => g.Name == name);
        [System.Runtime.CompilerServices.IndexerName("Items")]
        public DefinitionGroup this[string name] => get_Item(name);
        public DefinitionGroup Create(string name) { var g = new DefinitionGroup(name); groups.Add(g); return g; }
        public IEnumerator GetEnumerator() => groups.GetEnumerator();
    }
}
