// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.BindingMap, written from the add-ins' calls.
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
    public class BindingMap : APIObject, IEnumerable
    {
        internal readonly Dictionary<Definition, Binding> map = new Dictionary<Definition, Binding>();
        public int Size => map.Count;
        public bool IsEmpty => map.Count == 0;
        public bool Contains(Definition key) => map.Keys.Any(k => k.Name == key.Name);
        [System.Runtime.CompilerServices.IndexerName("ItemOf")]
        public Binding this[Definition key] => get_Item(key);
        public Binding get_Item(Definition key) => map.FirstOrDefault(kv => kv.Key.Name == key.Name).Value;
        public bool Insert(Definition key, Binding item) => Insert(key, item, null);
        /// <summary>
        /// The parameter group is ignored here, whereas Revit shows the bound parameter under that
        /// group.
        /// </summary>
        public bool Insert(Definition key, Binding item, ForgeTypeId parameterGroup) { if (Contains(key)) return false; map[key] = item; return true; }
        public bool Insert(Definition key, Binding item, BuiltInParameterGroup parameterGroup) => Insert(key, item);
        public bool ReInsert(Definition key, Binding item) { map.Remove(map.Keys.FirstOrDefault(k => k.Name == key.Name) ?? key); map[key] = item; return true; }
        public bool ReInsert(Definition key, Binding item, ForgeTypeId parameterGroup) => ReInsert(key, item);
        public bool Remove(Definition key) => map.Remove(map.Keys.FirstOrDefault(k => k.Name == key.Name) ?? key);
        public IEnumerator GetEnumerator() => map.Values.GetEnumerator();
        public DefinitionBindingMapIterator ForwardIterator() => new DefinitionBindingMapIterator(map.ToList());
    }
}
