/*
 * Provides the extensible storage schema for AHU instance data, built once and then cached in a
 * static field.
 */
using System;

using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;


namespace SelvaLin
{
    class GAHUSchemaVersion
    {
        /// <summary>
        /// Fixed GUID that identifies the schema; data stored under it is only found through a
        /// schema with this same GUID.
        /// </summary>
        public static string InstanceSchema_V1 = "6CF7DE13-9DE9-4D08-AA6C-C059774A52C5";
    }

    public class GAHUSchemaUtility
    {
        static Schema m_instanceSchema = null;

        /// <summary>
        /// On the first call, reuses a schema already registered under the GUID via Schema.Lookup
        /// and only otherwise registers the builder's definition with Finish; later calls return
        /// the cached object.
        /// </summary>
        public static Schema getInstanceSchema()
        {
            if (m_instanceSchema == null)
            {
                Guid instanceSchemaGuid = new Guid(GAHUSchemaVersion.InstanceSchema_V1);
                SchemaBuilder schemaBuilder = new SchemaBuilder(instanceSchemaGuid);
                schemaBuilder.SetReadAccessLevel(AccessLevel.Public);
                schemaBuilder.SetWriteAccessLevel(AccessLevel.Public);
                schemaBuilder.SetVendorId("MAGI");
                schemaBuilder.SetSchemaName("AHU_Instance_Data");
                // The whole payload lives in one public read and write byte array field named
                // Data.
                schemaBuilder.AddArrayField("Data", typeof(byte)).SetDocumentation("AHU Instance Data");
                m_instanceSchema = Schema.Lookup(instanceSchemaGuid) ?? schemaBuilder.Finish();
            }

            return m_instanceSchema;
        }
    }
}
