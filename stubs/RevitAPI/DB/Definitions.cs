// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Definitions, written from the add-ins' calls.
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
    public class Definitions : APIObject, IEnumerable<Definition>
    {
        internal readonly List<Definition> items = new List<Definition>();
        internal DefinitionGroup group;
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public Definition get_Item(string name) => items.FirstOrDefault(d => d.Name == name);
        [System.Runtime.CompilerServices.IndexerName("Items")]
        public Definition this[string name] => get_Item(name);
        public bool Contains(Definition definition) => items.Contains(definition);
        internal void Add(Definition definition) => items.Add(definition);
        IEnumerator<Definition> IEnumerable<Definition>.GetEnumerator() => items.GetEnumerator();
        public Definition Create(ExternalDefinitionCreationOptions options)
        {
            if (get_Item(options.Name) != null) throw new Autodesk.Revit.Exceptions.ArgumentException("A definition with this name already exists.", "options");
            var d = new ExternalDefinition(options.Name, options.GUID == Guid.Empty ? Guid.NewGuid() : options.GUID, group) { dataType = options.Type, Description = options.Description ?? "", Visible = options.Visible, UserModifiable = options.UserModifiable };
            items.Add(d);
            return d;
        }
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
