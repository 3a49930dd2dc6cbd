// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ExtensibleStorage.Field, written from the add-ins' calls.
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
using Autodesk.Revit.DB;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    /// <summary>
    /// Holds one schema field's settings; IsValidObject is always true in this stub, while Revit
    /// gives false once the object becomes invalid.
    /// </summary>
    public class Field : IDisposable
    {
        internal ForgeTypeId spec = new ForgeTypeId();
        internal Field(Schema schema, string name, ContainerType container, Type keyType, Type valueType)
        { Schema = schema; FieldName = name; ContainerType = container; KeyType = keyType; ValueType = valueType; }
        public Schema Schema { get; }
        public string FieldName { get; }
        public ContainerType ContainerType { get; }
        public Type KeyType { get; }
        public Type ValueType { get; }
        public string Documentation { get; internal set; } = "";
        public Guid SubSchemaGUID { get; internal set; }
        public Schema SubSchema => Schema.Lookup(SubSchemaGUID);
        public ForgeTypeId GetSpecTypeId() => spec;
        public bool IsValidObject => true;
        public void Dispose() { }
    }
}
