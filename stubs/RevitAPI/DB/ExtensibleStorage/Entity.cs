// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ExtensibleStorage.Entity, written from the add-ins' calls.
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
    public class Entity : IDisposable
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Entity() { }
        public Entity(Schema schema) { Schema = schema; }
        public Entity(Guid guid) { Schema = Schema.Lookup(guid); }
        public Entity(Entity entity) { Schema = entity.Schema; foreach (var kv in entity.values) values[kv.Key] = Copy(kv.Value); }
        private static object Copy(object value)
        {
            if (value is Entity e) return new Entity(e);
            if (value is IList list && value.GetType().IsGenericType) { var c = (IList)Activator.CreateInstance(value.GetType()); foreach (var x in list) c.Add(Copy(x)); return c; }
            if (value is IDictionary map && value.GetType().IsGenericType) { var c = (IDictionary)Activator.CreateInstance(value.GetType()); foreach (DictionaryEntry x in map) c.Add(x.Key, Copy(x.Value)); return c; }
            return value;
        }
        public Schema Schema { get; }
        public Guid SchemaGUID => Schema?.GUID ?? Guid.Empty;
        public bool IsValid() => Schema != null;
        public bool IsValidObject => true;
        public FieldType Get<FieldType>(string fieldName) => Get<FieldType>(Field(fieldName));
        public FieldType Get<FieldType>(Field field)
        {
            if (values.TryGetValue(field.FieldName, out var v)) return (FieldType)Copy(v);
            if (field.ContainerType != ContainerType.Simple || typeof(FieldType) == typeof(Entity)) return typeof(FieldType) == typeof(string) ? default : (FieldType)Activator.CreateInstance(typeof(FieldType) == typeof(Entity) ? typeof(Entity) : Concrete(typeof(FieldType)));
            if (typeof(FieldType) == typeof(string)) return (FieldType)(object)"";
            if (typeof(FieldType) == typeof(ElementId)) return (FieldType)(object)ElementId.InvalidElementId;
            if (typeof(FieldType) == typeof(XYZ)) return (FieldType)(object)XYZ.Zero;
            if (typeof(FieldType) == typeof(UV)) return (FieldType)(object)UV.Zero;
            return default;
        }
        /// <summary>An empty array or map field reads as a new List or Dictionary of the asked-for interface.</summary>
        private static Type Concrete(Type type)
        {
            if (!type.IsInterface || !type.IsGenericType) return type;
            var args = type.GetGenericArguments();
            return args.Length == 1 ? typeof(List<>).MakeGenericType(args) : typeof(Dictionary<,>).MakeGenericType(args);
        }
        /// <summary>
        /// The unit argument is ignored, so the stored number comes back unconverted; Revit
        /// converts it from internal units into the given unit.
        /// </summary>
        public FieldType Get<FieldType>(string fieldName, ForgeTypeId unitTypeId) => Get<FieldType>(fieldName);
        public FieldType Get<FieldType>(Field field, ForgeTypeId unitTypeId) => Get<FieldType>(field);
        public void Set<FieldType>(string fieldName, FieldType value) => Set(Field(fieldName), value);
        /// <summary>
        /// Any value is stored without a check against the field's declared type; Revit throws when
        /// the types do not match.
        /// </summary>
        public void Set<FieldType>(Field field, FieldType value) => values[field.FieldName] = Copy(value);
        /// <summary>
        /// The unit is ignored here as well; Revit converts the value into internal units before
        /// storing it.
        /// </summary>
        public void Set<FieldType>(string fieldName, FieldType value, ForgeTypeId unitTypeId) => Set(fieldName, value);
        public void Set<FieldType>(Field field, FieldType value, ForgeTypeId unitTypeId) => Set(field, value);
        public void Clear(string fieldName) => values.Remove(fieldName);
        public void Clear(Field field) => values.Remove(field.FieldName);
        private Field Field(string name) => Schema?.GetField(name) ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The field \"" + name + "\" is not in the schema.", "fieldName");
        public void Dispose() { }
    }
}
