// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.CategoryNameMap, written from the add-ins' calls.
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
    public class CategoryNameMap : APIObject, IEnumerable
    {
        internal readonly Dictionary<string, Category> map = new Dictionary<string, Category>();
        public int Size => map.Count;
        public bool IsEmpty => map.Count == 0;
        public bool Contains(string key) => map.ContainsKey(key);
        public Category get_Item(string key) => map.TryGetValue(key, out var c) ? c : null;
        [System.Runtime.CompilerServices.IndexerName("Items")]
        public Category this[string key] => get_Item(key);
        public void Insert(string key, Category item) => map[key] = item;
        public IEnumerator GetEnumerator() => map.Values.GetEnumerator();
    }
}
