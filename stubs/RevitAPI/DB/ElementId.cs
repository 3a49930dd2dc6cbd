// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ElementId, written from the add-ins' calls.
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
    public class ElementId : IComparable<ElementId>, IEquatable<ElementId>
    {
        public static readonly ElementId InvalidElementId = new ElementId(-1L);
        public ElementId(int id) { Value = id; }
        public ElementId(long id) { Value = id; }
        public ElementId(BuiltInCategory category) { Value = (long)category; }
        public ElementId(BuiltInParameter parameterId) { Value = (long)parameterId; }
        public int IntegerValue => (int)Value;
        public long Value { get; }
        public int Compare(ElementId id) => Value.CompareTo(id.Value);
        public int CompareTo(ElementId other) => Value.CompareTo(other.Value);
        public bool Equals(ElementId other) => !(other is null) && other.Value == Value;
        public override bool Equals(object obj) => Equals(obj as ElementId);
        public override int GetHashCode() => Value.GetHashCode();
        public override string ToString() => Value.ToString();
        public static bool operator ==(ElementId left, ElementId right) => left is null ? right is null : left.Equals(right);
        public static bool operator !=(ElementId left, ElementId right) => !(left == right);
        public static bool operator <(ElementId left, ElementId right) => left.Value < right.Value;
        public static bool operator >(ElementId left, ElementId right) => left.Value > right.Value;
        public static bool operator <=(ElementId left, ElementId right) => left.Value <= right.Value;
        public static bool operator >=(ElementId left, ElementId right) => left.Value >= right.Value;
    }
}
