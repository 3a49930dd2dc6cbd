/*
 * Keeps property objects on Revit families, types and instances in extensible storage. Each kind
 * has its own schema, found by GUID or built on first use, and the object is binary-serialized and
 * kept as Base64 text in that schema's one string field. Reads reverse that chain and give null
 * when any link in it is missing. Writes replace the element's entity for that schema, so the
 * store calls need an open transaction like any other model change.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using BrabeRex;

namespace DrareRex
{
    /// <summary>
    /// The support data kept on the model's families, types and instances in extensible storage
    /// (schemas of SHSchemaVersion): one text field holding the serialized property object.
    /// </summary>
    internal static class RevitSchemaUtility
    {
        /// <summary>
        /// The one field every schema here holds. Read and Write both use it, so a schema already
        /// saved in a model must keep this name for its data to stay readable.
        /// </summary>
        private const string DataField = "Data";

        /// <summary>
        /// Looks the GUID up first, so a schema already registered in the session, such as one
        /// loaded with a model, is reused rather than built again under the same GUID.
        /// </summary>
        private static Schema GetOrCreateSchema(string guid, string name)
        {
            Guid schemaGuid = new Guid(guid);
            Schema schema = Schema.Lookup(schemaGuid);
            if (schema != null)
                return schema;
            SchemaBuilder builder = new SchemaBuilder(schemaGuid);
            builder.SetSchemaName(name);
            // Public read and write access lets any add-in read or change these entities, not only
            // the one that created the schema.
            builder.SetReadAccessLevel(AccessLevel.Public);
            builder.SetWriteAccessLevel(AccessLevel.Public);
            builder.AddSimpleField(DataField, typeof(string));
            return builder.Finish();
        }

        public static Schema getSHFamilySchema()
        {
            return GetOrCreateSchema(SHSchemaVersion.FamilySchema_V1, "SHFamilySchema");
        }

        public static Schema getSHFamilySymbolSchema()
        {
            return GetOrCreateSchema(SHSchemaVersion.SymbolSchema_V1, "SHSymbolSchema");
        }

        public static Schema getSHInstanceSchema()
        {
            return GetOrCreateSchema(SHSchemaVersion.InstanceSchema_V1, "SHInstanceSchema");
        }

        /// <summary>
        /// Gives null for a null element, an element without a valid entity of this schema, empty
        /// text, or a stored object that is not a T, since the last step is an as-cast.
        /// </summary>
        private static T Read<T>(Element element, Schema schema) where T : class
        {
            Entity entity = element == null ? null : element.GetEntity(schema);
            if (entity == null || !entity.IsValid())
                return null;
            string data = entity.Get<string>(DataField);
            if (string.IsNullOrEmpty(data))
                return null;
            // The UBinder is set as the formatter's binder only when reading, so it takes part in
            // choosing the types the stored stream names.
            BinaryFormatter formatter = new BinaryFormatter { Binder = new UBinder() };
            // Text that is not valid Base64 throws FormatException here rather than giving null.
            using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(data)))
                return formatter.Deserialize(stream) as T;
        }

        private static void Write(Element element, Schema schema, object data)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, data);
                // A fresh entity carries only the new text, so SetEntity replaces whatever the
                // element held under this schema.
                Entity entity = new Entity(schema);
                entity.Set(DataField, Convert.ToBase64String(stream.ToArray()));
                element.SetEntity(entity);
            }
        }

        public static SHInstanceProperty getDataInSHInstance(FamilyInstance instance)
        {
            return Read<SHInstanceProperty>(instance, getSHInstanceSchema());
        }

        public static SHSymbolProperty getDataInSHFamilySymbol(FamilySymbol symbol)
        {
            SHSymbolProperty data = Read<SHSymbolProperty>(symbol, getSHFamilySymbolSchema());
            // The type's values are not stored with the data: they are the type's own length
            // parameters (setSymbolParameters writes them), read back in millimetres.
            if (data != null && data.TypeParameters == null)
            {
                // Filled only when the stored object has no dictionary. A name met twice keeps its
                // first value, and the filled values live only on the returned object until it is
                // stored again.
                data.TypeParameters = new System.Collections.Generic.Dictionary<string, double>();
                foreach (Parameter p in symbol.Parameters)
                    if (p.StorageType == StorageType.Double && p.Definition != null && !data.TypeParameters.ContainsKey(p.Definition.Name))
                        data.TypeParameters.Add(p.Definition.Name, ConvertUtility.ConvertMetricValue(p.AsDouble()));
            }
            return data;
        }

        public static SHFamilyProperty getDataInSHFamily(Family family)
        {
            return Read<SHFamilyProperty>(family, getSHFamilySchema());
        }

        public static void storeDataInSHInstance(FamilyInstance instance, SHInstanceProperty data)
        {
            Write(instance, getSHInstanceSchema(), data);
        }

        public static void storeDataInSHFamilySymbol(FamilySymbol symbol, SHSymbolProperty data)
        {
            Write(symbol, getSHFamilySymbolSchema(), data);
        }

        public static void storeDataInSHFamily(Family family, SHFamilyProperty data)
        {
            Write(family, getSHFamilySchema(), data);
        }

        /// <summary>The symbol data kept on the type, for the shared values read from it.</summary>
        public static void setTypeParameters(FamilySymbol symbol, SHSymbolProperty data)
        {
            // Does nothing when either argument is null. Otherwise it writes the whole object,
            // TypeParameters included, over the type's entity.
            if (symbol != null && data != null)
                storeDataInSHFamilySymbol(symbol, data);
        }
    }
}
