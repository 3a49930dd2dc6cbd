// Stand-in for the AutoCAD .NET API (host not available here): a drawing database held in memory, its
// objects found by handle; files are read and written in the stand-in's own XML form (DrawingFile), not
// in the host's binary format.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Database : IDisposable
    {
        internal readonly Dictionary<long, DBObject> Objects = new Dictionary<long, DBObject>();
        internal long NextHandle = 1;

        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            TransactionManager = new TransactionManager(this);
            if (!buildDefaultDrawing) return;
            BlockTableId = Add(new BlockTable(), ObjectId.Null);
            var blocks = (BlockTable)Find(BlockTableId);
            CurrentSpaceId = blocks.Add(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
            NamedObjectsDictionaryId = Add(new DBDictionary(), ObjectId.Null);
            var named = (DBDictionary)Find(NamedObjectsDictionaryId);
            GroupDictionaryId = named.SetAt("ACAD_GROUP", new DBDictionary());
        }

        public TransactionManager TransactionManager { get; }
        public ObjectId BlockTableId { get; internal set; }
        public ObjectId NamedObjectsDictionaryId { get; internal set; }
        public ObjectId GroupDictionaryId { get; internal set; }
        public ObjectId CurrentSpaceId { get; internal set; }
        public string Filename { get; private set; } = "";

        public event ObjectErasedEventHandler ObjectErased;
        public event ObjectEventHandler ObjectModified;

        internal void OnModified(DBObject obj) => ObjectModified?.Invoke(this, new ObjectEventArgs(obj));

        /// <summary>The extents of what model space holds.</summary>
        public Point3d Extmin => ModelExtents().MinPoint;
        public Point3d Extmax => ModelExtents().MaxPoint;

        private Extents3d ModelExtents()
        {
            var space = Find(CurrentSpaceId) as BlockTableRecord;
            Extents3d? box = null;
            foreach (ObjectId id in space?.EntityIds ?? Enumerable.Empty<ObjectId>())
            {
                if (!(Find(id) is Entity e) || e.IsErased) continue;
                Extents3d b = e.GeometricExtents;
                if (box == null) box = b; else { Extents3d x = box.Value; x.AddExtents(b); box = x; }
            }
            return box ?? new Extents3d(Point3d.Origin, Point3d.Origin);
        }

        internal DBObject Find(ObjectId id) =>
            id.Database == this && Objects.TryGetValue(id.HandleValue, out DBObject obj) ? obj : null;

        internal DBObject Find(long handle) => Objects.TryGetValue(handle, out DBObject obj) ? obj : null;

        /// <summary>Gives the object a handle in this database; the top transaction undoes it on abort.</summary>
        internal ObjectId Add(DBObject obj, ObjectId owner)
        {
            var id = new ObjectId(this, NextHandle++);
            obj.SetId(id, owner);
            Objects[id.HandleValue] = obj;
            TransactionManager.TopTransaction?.Created(obj);
            return id;
        }

        internal void Remove(DBObject obj)
        {
            Objects.Remove(obj.ObjectId.HandleValue);
            obj.SetId(ObjectId.Null, obj.OwnerId);
        }

        internal void OnErased(DBObject obj, bool erased) => ObjectErased?.Invoke(this, new ObjectErasedEventArgs(obj, erased));

        public ObjectId GetObjectId(bool createIfNotFound, Handle handle, int identifier)
        {
            if (Objects.ContainsKey(handle.Value)) return new ObjectId(this, handle.Value);
            throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.KeyNotFound);
        }

        internal bool TryGetObjectId(Handle handle, out ObjectId id)
        {
            id = Objects.ContainsKey(handle.Value) ? new ObjectId(this, handle.Value) : ObjectId.Null;
            return !id.IsNull;
        }

        public void ReadDwgFile(string fileName, FileShare share, bool allowCPConversion, string password)
        {
            if (!File.Exists(fileName))
                throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.FileNotFound, fileName);
            DrawingFile.Read(this, fileName);
            Filename = fileName;
        }

        public void SaveAs(string fileName, DwgVersion version)
        {
            DrawingFile.Write(this, fileName);
            Filename = fileName;
        }

        /// <summary>The drawing's security settings: none in the stand-in.</summary>
        public SecurityParameters SecurityParameters => null;

        /// <summary>As SaveAs above; the stand-in keeps no backup copy and writes no security settings.</summary>
        public void SaveAs(string fileName, bool bBakAndRename, DwgVersion version, SecurityParameters security) => SaveAs(fileName, version);

        /// <summary>
        /// Copies the model space of the source database into a block definition of this one named
        /// blockName (replacing what a definition of that name held) and returns its id.
        /// </summary>
        public ObjectId Insert(string blockName, Database source, bool preserveSourceDatabase)
        {
            var blocks = (BlockTable)Find(BlockTableId);
            BlockTableRecord record;
            if (blocks.Has(blockName))
            {
                record = (BlockTableRecord)Find(blocks[blockName]);
                TransactionManager.TopTransaction?.Touch(record);
                record.EntityIds.Clear();
            }
            else
            {
                record = new BlockTableRecord { Name = blockName };
                blocks.Add(record);
            }
            var sourceSpace = (BlockTableRecord)source.Find(source.CurrentSpaceId);
            var map = new Dictionary<ObjectId, ObjectId>();
            foreach (ObjectId id in sourceSpace.EntityIds)
            {
                DBObject obj = source.Find(id);
                if (obj != null && !obj.IsErased)
                    record.EntityIds.Add(CopyIn(obj, record.ObjectId, map));
            }
            return record.ObjectId;
        }

        /// <summary>
        /// Copies the objects (with what they own) into the owner block definition of this
        /// database; the mapping tells each copy's id.
        /// </summary>
        public void DeepCloneObjects(ObjectIdCollection ids, ObjectId owner, IdMapping mapping, bool deferXlation)
        {
            var record = (BlockTableRecord)Find(owner);
            var map = new Dictionary<ObjectId, ObjectId>();
            foreach (ObjectId id in ids)
            {
                DBObject source = id.Database.Find(id);
                ObjectId copy = CopyIn(source, owner, map);
                TransactionManager.TopTransaction?.Touch(record);
                record.EntityIds.Add(copy);
                mapping.Add(new IdPair(id, copy));
            }
        }

        /// <summary>
        /// Copies an object of another database (or of this one) into this one. Ids it holds are
        /// mapped: objects it owns are copied with it, ids of this database are kept, block definitions
        /// of another are found (or copied) by name, others are dropped.
        /// </summary>
        internal ObjectId CopyIn(DBObject obj, ObjectId owner, Dictionary<ObjectId, ObjectId> map)
        {
            if (map.TryGetValue(obj.ObjectId, out ObjectId done)) return done;
            DBObject copy = obj.Snapshot();
            ObjectId id = Add(copy, owner);
            map[obj.ObjectId] = id;
            foreach (var f in DBObject.StateFields(copy.GetType()))
            {
                if (f.Name == "ownerId") continue;
                object value = f.GetValue(copy);
                if (value is ObjectId single)
                    f.SetValue(copy, MapId(single, obj.ObjectId, id, map));
                else if (value is List<ObjectId> list)
                    for (int i = 0; i < list.Count; i++) list[i] = MapId(list[i], obj.ObjectId, id, map);
                else if (value is Dictionary<string, ObjectId> dict)
                    foreach (string key in dict.Keys.ToList()) dict[key] = MapId(dict[key], obj.ObjectId, id, map);
            }
            return id;
        }

        private ObjectId MapId(ObjectId sourceId, ObjectId sourceOwner, ObjectId newOwner, Dictionary<ObjectId, ObjectId> map)
        {
            if (sourceId.IsNull) return sourceId;
            if (map.TryGetValue(sourceId, out ObjectId mapped)) return mapped;
            DBObject target = sourceId.Database.Find(sourceId);
            if (target == null) return ObjectId.Null;
            if (target.OwnerId == sourceOwner) return CopyIn(target, newOwner, map);
            if (sourceId.Database == this) return sourceId;
            if (target is BlockTableRecord definition)
            {
                var blocks = (BlockTable)Find(BlockTableId);
                if (blocks.Has(definition.Name)) return map[sourceId] = blocks[definition.Name];
                var record = new BlockTableRecord { Name = definition.Name };
                foreach (var parameter in definition.DynamicDefaults) record.DynamicDefaults[parameter.Key] = parameter.Value;
                ObjectId recordId = blocks.Add(record);
                map[sourceId] = recordId;
                foreach (ObjectId child in definition.EntityIds)
                    record.EntityIds.Add(CopyIn(sourceId.Database.Find(child), recordId, map));
                return recordId;
            }
            return ObjectId.Null;
        }

        public void Dispose() { }
    }
}
