// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ExtensibleStorage.Schema, written from the add-ins' calls.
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
    /// Finished schemas live in one static, GUID-keyed table, locked on each use.
    /// </summary>
    public class Schema : IDisposable
    {
        internal static readonly Dictionary<Guid, Schema> schemas = new Dictionary<Guid, Schema>();
        internal readonly List<Field> fields = new List<Field>();
        internal Schema(Guid guid) { GUID = guid; }
        public Guid GUID { get; }
        public string SchemaName { get; internal set; } = "";
        public string VendorId { get; internal set; } = "";
        public string Documentation { get; internal set; } = "";
        public string ApplicationGUID { get; internal set; } = "";
        public AccessLevel ReadAccessLevel { get; internal set; }
        public AccessLevel WriteAccessLevel { get; internal set; }
        public bool IsValidObject => true;
        public static Schema Lookup(Guid guid) { lock (schemas) return schemas.TryGetValue(guid, out var s) ? s : null; }
        public static IList<Schema> ListSchemas() { lock (schemas) return schemas.Values.ToList(); }
        public static void EraseSchemaAndAllEntities(Schema schema, bool overrideWriteAccessWithUserPermission) { lock (schemas) schemas.Remove(schema.GUID); }
        public Field GetField(string fieldName) => fields.FirstOrDefault(f => f.FieldName == fieldName);
        public IList<Field> ListFields() => fields.ToList();
        /// <summary>
        /// Always true here, while Revit weighs the access levels against the calling add-in.
        /// </summary>
        public bool ReadAccessGranted() => true;
        public bool WriteAccessGranted() => true;
        public void Dispose() { }
    }
}
