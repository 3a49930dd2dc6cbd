// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.GroupSet, written from the add-ins' calls.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class GroupSet : APIObject, IEnumerable
    {
        private readonly List<Group> items = new List<Group>();
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public bool Insert(Group group) { if (items.Contains(group)) return false; items.Add(group); return true; }
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
