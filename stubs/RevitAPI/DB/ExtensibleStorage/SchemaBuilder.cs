// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ExtensibleStorage.SchemaBuilder, written from the add-ins' calls.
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
    /// Builds a Schema and its fields, which Lookup can see only after Finish adds them to the
    /// shared table.
    /// </summary>
    public class SchemaBuilder : IDisposable
    {
        private readonly Schema schema;
        private readonly List<FieldBuilder> builders = new List<FieldBuilder>();
        public SchemaBuilder(Guid guid) { schema = new Schema(guid); }
        /// <summary>
        /// Unlike Revit, the name is not checked against AcceptableName here.
        /// </summary>
        public SchemaBuilder SetSchemaName(string name) { schema.SchemaName = name; return this; }
        public SchemaBuilder SetVendorId(string vendorId) { schema.VendorId = vendorId; return this; }
        public SchemaBuilder SetDocumentation(string documentation) { schema.Documentation = documentation; return this; }
        /// <summary>
        /// Stored as text here, while Revit's Schema.ApplicationGUID is a Guid.
        /// </summary>
        public SchemaBuilder SetApplicationGUID(Guid applicationGUID) { schema.ApplicationGUID = applicationGUID.ToString(); return this; }
        public SchemaBuilder SetReadAccessLevel(AccessLevel readAccessLevel) { schema.ReadAccessLevel = readAccessLevel; return this; }
        public SchemaBuilder SetWriteAccessLevel(AccessLevel writeAccessLevel) { schema.WriteAccessLevel = writeAccessLevel; return this; }
        public FieldBuilder AddSimpleField(string fieldName, Type fieldType) => Add(new Field(schema, fieldName, ContainerType.Simple, null, fieldType));
        public FieldBuilder AddArrayField(string fieldName, Type fieldType) => Add(new Field(schema, fieldName, ContainerType.Array, null, fieldType));
        public FieldBuilder AddMapField(string fieldName, Type keyType, Type valueType) => Add(new Field(schema, fieldName, ContainerType.Map, keyType, valueType));
        private FieldBuilder Add(Field field) { var b = new FieldBuilder(field); builders.Add(b); return b; }
        public static bool GUIDIsValid(Guid guid) => guid != Guid.Empty;
        public static bool AcceptableName(string name) => !string.IsNullOrEmpty(name) && System.Text.RegularExpressions.Regex.IsMatch(name, "^[A-Za-z_][A-Za-z0-9_]*$");
        public Schema Finish()
        {
            lock (Schema.schemas)
            {
                if (Schema.schemas.ContainsKey(schema.GUID)) throw new Autodesk.Revit.Exceptions.InvalidOperationException("A schema with this GUID already exists.");
                schema.fields.AddRange(builders.Select(b => b.field));
                Schema.schemas[schema.GUID] = schema;
            }
            return schema;
        }
        public void Dispose() { }
    }
}
