using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace JaldeMex.EAP.SingleLineDiagram
{
    /// <summary>
    /// The plug-in's drawing helper (Utils.Instance.Dwg): reads and writes blocks, attributes and dynamic
    /// properties of the single-line diagram's block references. Each call runs in its own transaction.
    /// </summary>
    public class DWGUtils
    {
        #region Attributes

        public void UpdateAttribute(Database db, ObjectId blockId, string tag, string value)
        {
            UpdateAttributes(blockId, new Dictionary<string, string> { { tag, value } }, db, false);
        }

        /// <summary>
        /// Writes each value into the block's attribute of that tag; with makeVisible, the written attributes are shown.
        /// Tags the block lacks are skipped.
        /// </summary>
        public void UpdateAttributes(ObjectId blockId, Dictionary<string, string> values, Database db, bool makeVisible = false)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var br = tr.GetObject(blockId, OpenMode.ForRead) as BlockReference;
                if (br != null)
                {
                    foreach (ObjectId attId in br.AttributeCollection)
                    {
                        var att = (AttributeReference)tr.GetObject(attId, OpenMode.ForWrite);
                        string value;
                        if (values.TryGetValue(att.Tag, out value))
                        {
                            att.TextString = value;
                            if (makeVisible)
                            {
                                att.Visible = true;
                            }
                        }
                    }
                }
                tr.Commit();
            }
        }

        public Dictionary<string, string> GetAttributes(Database db, ObjectId blockId)
        {
            // Tags are read in any case (the plug-in looks some up in upper case, as AutoCAD keeps them).
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var br = tr.GetObject(blockId, OpenMode.ForRead) as BlockReference;
                if (br != null)
                {
                    foreach (ObjectId attId in br.AttributeCollection)
                    {
                        var att = (AttributeReference)tr.GetObject(attId, OpenMode.ForRead);
                        result[att.Tag] = att.TextString;
                    }
                }
                tr.Commit();
            }
            return result;
        }

        /// <summary>
        /// The text of the block's attribute of that tag; null when it has none.
        /// </summary>
        public string GetAttribute(ObjectId blockId, string tag, Database db)
        {
            string value;
            return GetAttributes(db, blockId).TryGetValue(tag, out value) ? value : null;
        }

        /// <summary>
        /// Shows the block's attributes whose tag is listed and hides the others.
        /// </summary>
        public void MakeAttributeVisibile(ObjectId blockId, Dictionary<string, string> shown, Database db)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var br = tr.GetObject(blockId, OpenMode.ForRead) as BlockReference;
                if (br != null)
                {
                    foreach (ObjectId attId in br.AttributeCollection)
                    {
                        var att = (AttributeReference)tr.GetObject(attId, OpenMode.ForWrite);
                        att.Visible = shown.ContainsKey(att.Tag);
                    }
                }
                tr.Commit();
            }
        }

        #endregion

        #region Dynamic properties

        public object GetDynamicProperty(Database db, ObjectId blockId, string name)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                object value = GetDynamicProperty(tr, blockId, name);
                tr.Commit();
                return value;
            }
        }

        public object GetDynamicProperty(Transaction tr, ObjectId blockId, string name)
        {
            var br = tr.GetObject(blockId, OpenMode.ForRead) as BlockReference;
            return br == null ? null : GetDynamicProperty(br.DynamicBlockReferencePropertyCollection, name);
        }

        /// <summary>
        /// The value of the named parameter; null when the block has no such parameter.
        /// </summary>
        public object GetDynamicProperty(DynamicBlockReferencePropertyCollection properties, string name)
        {
            foreach (DynamicBlockReferenceProperty property in properties)
            {
                if (property.PropertyName == name)
                {
                    return property.Value;
                }
            }
            return null;
        }

        public void UpdateDynamicProperty(Database db, ObjectId blockId, string name, object value)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var br = tr.GetObject(blockId, OpenMode.ForWrite) as BlockReference;
                if (br != null)
                {
                    UpdateDynamicProperty(br.DynamicBlockReferencePropertyCollection, name, value);
                }
                tr.Commit();
            }
        }

        public void UpdateDynamicProperty(DynamicBlockReferencePropertyCollection properties, string name, object value)
        {
            foreach (DynamicBlockReferenceProperty property in properties)
            {
                if (property.PropertyName == name)
                {
                    property.Value = value;
                }
            }
        }

        #endregion

        #region Blocks and entities

        public bool IsBlockExist(Database db, string blockName)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                bool exists = bt.Has(blockName);
                tr.Commit();
                return exists;
            }
        }

        public string GetBlockName(Database db, ObjectId blockId)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var br = tr.GetObject(blockId, OpenMode.ForRead) as BlockReference;
                string name = br == null ? null : GetBlockName(tr, br);
                tr.Commit();
                return name;
            }
        }

        public string GetBlockName(Transaction tr, BlockReference blockReference)
        {
            return blockReference.Name;
        }

        /// <summary>
        /// The block drawings lie in the Blocks folder beside the plug-in.
        /// </summary>
        public string GetDwgBlocksPath(string fileName)
        {
            string dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            return Path.Combine(dir, "Blocks", fileName);
        }

        /// <summary>
        /// Brings the block definitions of a drawing file into the drawing, under the given name when the file is
        /// inserted whole; already defined blocks are kept unless overwrite is set.
        /// </summary>
        public ObjectId InsertExternalBlock(Database db, string path, string blockName, bool overwrite)
        {
            if (!overwrite && IsBlockExist(db, blockName))
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                    ObjectId existing = bt[blockName];
                    tr.Commit();
                    return existing;
                }
            }
            using (var source = new Database(false, true))
            {
                source.ReadDwgFile(path, FileShare.Read, true, "");
                return db.Insert(blockName, source, false);
            }
        }

        /// <summary>
        /// Places a reference of the block in model space, with an attribute per definition, filled from the values
        /// where a tag is given; null when the block is not defined.
        /// </summary>
        public ObjectId? InsertBlock(Database db, string blockName, Point3d position, Dictionary<string, string> values)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                if (!bt.Has(blockName))
                {
                    return null;
                }
                var definition = (BlockTableRecord)tr.GetObject(bt[blockName], OpenMode.ForRead);
                var space = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForWrite);
                var br = new BlockReference(position, definition.ObjectId);
                ObjectId id = space.AppendEntity(br);
                tr.AddNewlyCreatedDBObject(br, true);
                foreach (ObjectId defId in definition)
                {
                    var attDef = tr.GetObject(defId, OpenMode.ForRead) as AttributeDefinition;
                    if (attDef == null)
                    {
                        continue;
                    }
                    var att = new AttributeReference();
                    att.SetAttributeFromBlock(attDef, br.BlockTransform);
                    string value;
                    if (values != null && values.TryGetValue(attDef.Tag, out value))
                    {
                        att.TextString = value;
                    }
                    br.AttributeCollection.AppendAttribute(att);
                    tr.AddNewlyCreatedDBObject(att, true);
                }
                tr.Commit();
                return id;
            }
        }

        /// <summary>
        /// Groups the entities under an unnamed group, so that they are selected and moved together.
        /// </summary>
        public ObjectId CreatAnonymGroup(Database db, ObjectIdCollection ids)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var groups = (DBDictionary)tr.GetObject(db.GroupDictionaryId, OpenMode.ForWrite);
                var group = new Group("*", true);
                ObjectId groupId = groups.SetAt("*", group);
                tr.AddNewlyCreatedDBObject(group, true);
                group.Append(ids);
                tr.Commit();
                return groupId;
            }
        }

        /// <summary>
        /// The entity of the handle written as hexadecimal text.
        /// </summary>
        public Entity GetEntity(Database db, string handle, OpenMode mode)
        {
            return GetEntity(db, new Handle(Convert.ToInt64(handle, 16)), mode);
        }

        public Entity GetEntity(Database db, Handle handle, OpenMode mode)
        {
            return GetEntity(db, db.GetObjectId(false, handle, 0), mode);
        }

        public Entity GetEntity(Database db, ObjectId id, OpenMode mode)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var entity = tr.GetObject(id, mode) as Entity;
                tr.Commit();
                return entity;
            }
        }

        public Extents3d GetExtent(Database db, ObjectId id)
        {
            return GetEntity(db, id, OpenMode.ForRead).GeometricExtents;
        }

        public void EraseEntity(Database db, ObjectId id)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                tr.GetObject(id, OpenMode.ForWrite).Erase();
                tr.Commit();
            }
        }

        /// <summary>
        /// Calls the action for every entity of model space, in one transaction that is committed afterwards.
        /// </summary>
        public void TraverseEntities(Database db, EntityVisitor action)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var space = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
                foreach (ObjectId id in space)
                {
                    var entity = tr.GetObject(id, OpenMode.ForRead) as Entity;
                    if (entity != null)
                    {
                        action(entity, tr);
                    }
                }
                tr.Commit();
            }
        }

        /// <summary>
        /// The terminals of a component's block reference: the point entities (nodes, which the
        /// placement commands snap to) of its block definition, in definition order, in drawing
        /// coordinates.
        /// </summary>
        public Point3dCollection GetTerminals(Database db, ObjectId blockId)
        {
            var terminals = new Point3dCollection();
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var bref = tr.GetObject(blockId, OpenMode.ForRead) as BlockReference;
                if (bref != null)
                {
                    var definition = (BlockTableRecord)tr.GetObject(bref.BlockTableRecord, OpenMode.ForRead);
                    foreach (ObjectId id in definition)
                    {
                        var point = tr.GetObject(id, OpenMode.ForRead) as DBPoint;
                        if (point != null)
                        {
                            terminals.Add(point.Position.TransformBy(bref.BlockTransform));
                        }
                    }
                }
                tr.Commit();
            }
            return terminals;
        }

        #endregion

        #region Geometry

        /// <summary>
        /// The point at the distance from the base point, in the direction of the angle (radians).
        /// </summary>
        public Point3d PolarPoint(Point3d basePoint, double angle, double distance)
        {
            return new Point3d(basePoint.X + distance * Math.Cos(angle), basePoint.Y + distance * Math.Sin(angle), basePoint.Z);
        }

        /// <summary>
        /// The angle (radians) of the line from the first point to the second, in the XY plane.
        /// </summary>
        public double Angle(Point3d from, Point3d to)
        {
            return Math.Atan2(to.Y - from.Y, to.X - from.X);
        }

        #endregion
    }
}
