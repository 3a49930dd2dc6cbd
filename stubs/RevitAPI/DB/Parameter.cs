// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Parameter, written from the add-ins' calls.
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
    public class Parameter : APIObject
    {
        internal object value;
        internal Parameter(Element element, Definition definition, StorageType storageType, object value)
        {
            Element = element; Definition = definition; StorageType = storageType; this.value = value;
        }
        public Element Element { get; }
        public Definition Definition { get; }
        public StorageType StorageType { get; }
        public Guid GUID { get; internal set; }
        public bool IsShared => GUID != Guid.Empty;
        public new bool IsReadOnly { get; internal set; }
        public bool UserModifiable => !IsReadOnly;
        public bool HasValue => value != null;
        /// <summary>
        /// Parameters that are not built in get an id from their name's hash masked to a
        /// non-negative value, not the id of a parameter element as in Revit.
        /// </summary>
        public ElementId Id => Definition is InternalDefinition d && d.builtIn != BuiltInParameter.INVALID ? new ElementId(d.builtIn) : new ElementId(Definition.Name.GetHashCode() & 0x7fffffff);
        public double AsDouble() => value is double d ? d : value is int i ? i : 0;
        public int AsInteger() => value is int i ? i : value is double d ? (int)d : 0;
        public string AsString() => StorageType == StorageType.String ? value as string : null;
        public ElementId AsElementId() => value as ElementId ?? ElementId.InvalidElementId;
        /// <summary>
        /// Doubles come back as bare invariant-culture numbers in internal units, whereas Revit
        /// formats them with the document's display units.
        /// </summary>
        public string AsValueString() => value == null ? null : value is double d ? d.ToString(System.Globalization.CultureInfo.InvariantCulture) : value is ElementId id ? (Element.Document?.GetElement(id)?.Name ?? id.ToString()) : value.ToString();
        public ForgeTypeId GetUnitTypeId() => Definition.GetDataType();
        public bool Set(double value) => Store(StorageType.Double, value);
        public bool Set(int value) => StorageType == StorageType.Double ? Store(StorageType.Double, (double)value) : Store(StorageType.Integer, value);
        public bool Set(string value) => Store(StorageType.String, value);
        public bool Set(ElementId value) => Store(StorageType.ElementId, value);
        public bool SetValueString(string text)
        {
            switch (StorageType)
            {
                case StorageType.Double: return double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var d) && Set(d);
                case StorageType.Integer: return int.TryParse(text, out var i) && Set(i);
                case StorageType.String: return Set(text);
                default: return false;
            }
        }
        public bool ClearValue() => Store(StorageType, null);
        private bool Store(StorageType kind, object newValue)
        {
            if (IsReadOnly) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter is read-only.");
            if (kind != StorageType) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter's storage type is " + StorageType + ", not " + kind + ".");
            var old = value;
            Element.Document?.Change(Element, Definition.Name, () => value = old);
            value = newValue;
            // an instance's offset (its elevation from its level, under either name) moves it to that height above its level
            if (IsOffset(this) && Element.location is LocationPoint lp && Element.Document?.GetElement(Element.levelId) is Level level)
            {
                lp.Point = new XYZ(lp.Point.X, lp.Point.Y, level.Elevation + AsDouble());
                foreach (var twin in Element.parameters.Where(p => p != this && IsOffset(p)))
                {
                    var was = twin.value;
                    Element.Document?.Change(Element, twin.Definition.Name, () => twin.value = was);
                    twin.value = newValue;
                }
            }
            return true;
        }
        private static bool IsOffset(Parameter p) => p.Definition.builtIn == BuiltInParameter.RBS_OFFSET_PARAM || p.Definition.builtIn == BuiltInParameter.INSTANCE_ELEVATION_PARAM;
        public bool IsBuiltIn => Definition.builtIn != BuiltInParameter.INVALID;
        /// <summary>
        /// Always true in this stub, whereas Revit gives false for hidden parameters.
        /// </summary>
        public bool IsVisible => true;
    }
}
