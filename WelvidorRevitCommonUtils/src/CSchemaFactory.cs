using System;
using Autodesk.Revit.DB.ExtensibleStorage;
using Welvidor.RevitAPI.ExtStorage;

namespace Welvidor.RevitCommonUtils
{
    /// <summary>
    /// The extensible storage schemas that the add-ins share, created on first use.
    /// </summary>
    public static class CSchemaFactory
    {
        /// <summary>Schema of named text settings of an element (ElementSettings).</summary>
        public static readonly Guid SchemaId_ElementSettings = new Guid("5C0A3E1B-7D2F-4B8E-9A61-3F2E1D0C0001");

        /// <summary>
        /// The schema with the id, or null for an id this factory does not know.
        /// </summary>
        public static Schema GetSchema(Guid schemaId)
        {
            var schema = Schema.Lookup(schemaId);
            if (schema != null || schemaId != SchemaId_ElementSettings)
            {
                return schema;
            }

            var builder = new SchemaBuilder(schemaId);
            builder.SetSchemaName("ElementSettings");
            builder.SetVendorId("MAGI");
            builder.SetReadAccessLevel(AccessLevel.Public);
            builder.SetWriteAccessLevel(AccessLevel.Public);
            builder.SetDocumentation("Named settings of an element");
            builder.AddMapField(ElementSettings.FieldName, typeof(string), typeof(string)).SetDocumentation("Setting name to value.");
            return builder.Finish();
        }
    }
}
