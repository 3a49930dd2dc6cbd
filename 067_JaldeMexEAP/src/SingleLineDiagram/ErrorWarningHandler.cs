/*
 * Places and removes error and warning marker blocks for network defects in an AutoCAD drawing.
 * InsertErrorWarningBlocks walks the defect list and, for each defect with a handle, finds the
 * drawing object behind that handle with GetBlockPoint. It then inserts a marker beside that
 * object with PlaceBlock, which first loads the SLDBlocks library drawing if the marker blocks are
 * not yet defined. DeleteErrorWarningBlocks walks every entity and erases block references whose
 * name matches either marker. Insertion and deletion both rely on the marker block names matching
 * the enum member names.
 */
using JaldeMex.EAP.Common;
using JaldeMex.EAP.FunctionalBlockBuilder;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System.Linq;
using System.Collections.Generic;
using System;
using JaldeMex.EAP.Plugin.Resources;
using Autodesk.AutoCAD.ApplicationServices;
using Exception = System.Exception;

namespace JaldeMex.EAP.SingleLineDiagram
{
    public class ErrorWarningHandler
    {
        #region load and place error and warning signs

        /// <summary>
        /// Member names are used through ToString as the block names in the library drawing, so
        /// renaming a member breaks both placing and deleting markers.
        /// </summary>
        public enum ErrorWarningBlockEnumerator
        {
            ErrorSign,
            WarningSign
        }

        readonly string assemblyDwgName = "SLDBlocks";
        /// <summary>
        /// Gap in drawing units between the left edge of the defective object and the marker's
        /// insertion point.
        /// </summary>
        readonly int ANNOTATION_HORIZ_DIST = 5;

        public void InsertErrorWarningBlocks(Database db, List<NetworkDefect> netDefectList)
        {
            // Errors are collected first so that each warning can be checked against them.
            var errDefects = netDefectList.Where(x => x.Criticality.Equals(CriticalityEnumeration.Error)).ToList();
            foreach (NetworkDefect netDefect in netDefectList)
            {
                // Defects without a handle cannot be located in the drawing and are skipped;
                // defects with any criticality other than Error or Warning are also ignored.
                if (string.IsNullOrEmpty(netDefect.Handle)) continue;

                if (netDefect.Criticality == CriticalityEnumeration.Error)
                {
                    Point3d pt = GetBlockPoint(db, netDefect.Handle);
                    PlaceBlock(db, ErrorWarningBlockEnumerator.ErrorSign.ToString(), pt);
                }
                else if (netDefect.Criticality == CriticalityEnumeration.Warning)
                {
                    // A warning is skipped when an error's handle text contains the warning's
                    // handle, so that object shows only the error sign.
                    var ErrDefect = errDefects.Where(x => x.Handle != null && x.Handle.Contains(netDefect.Handle)).ToList();
                    if (ErrDefect.Count > 0) continue;

                    Point3d pt = GetBlockPoint(db, netDefect.Handle);
                    PlaceBlock(db, ErrorWarningBlockEnumerator.WarningSign.ToString(), pt);
                }
            }
        }

        internal ObjectId PlaceBlock(Database db, string blockName, Point3d pt)
        {
            // check assembly dwg is loaded
            ObjectId? objblockRefId;
            // The library drawing is inserted only when its block is absent, which keeps repeated
            // calls from reloading it.
            if (!Utils.Instance.Dwg.IsBlockExist(db, assemblyDwgName))
            {
                string dwgPath = Utils.Instance.Dwg.GetDwgBlocksPath((assemblyDwgName + ".dwg"));
                Utils.Instance.Dwg.InsertExternalBlock(db, dwgPath, "BlockLibrary", false);
            }

            //Check Block does exist
            if (!Utils.Instance.Dwg.IsBlockExist(db, blockName))
            {
                // The marker itself must exist once the library is loaded, otherwise placement
                // stops with a GenericException.
                string strMessage = string.Format(CompositeApplicationResource.res0BlockDoesNotExistIn1orInCurrentDrawing, blockName, assemblyDwgName);
                throw new GenericException(strMessage);
            }

            objblockRefId = Utils.Instance.Dwg.InsertBlock(db, blockName, pt, null);
            if (!objblockRefId.HasValue)
            {
                string strMessage = string.Format(CompositeApplicationResource.resUnabletoPlaceErrorandWarningsignblock);
                Utils.Instance.ThrowException(strMessage);
            }

            // ObjectId.Null is returned only if ThrowException returns without throwing.
            return objblockRefId.HasValue ? objblockRefId.Value : ObjectId.Null;
        }

        internal Point3d GetBlockPoint(Database db, string strHandle)
        {
            Point3d pt = new Point3d();
            // The handle string is read as hex, so "2A" becomes 42. This runs outside the try, so
            // text that is not hex throws to the caller.
            long dXfHandle = Convert.ToInt64(strHandle, 16);
            Handle hand = new Handle(dXfHandle);
            ObjectId? id = null;

            try
            {
                id = db.GetObjectId(false, hand, 0);
                if (id.HasValue)
                {
                    using (Transaction trans = db.TransactionManager.StartTransaction())
                    {
                        DBObject dbobj = (DBObject)trans.GetObject(id.Value, OpenMode.ForRead);
                        // An object that is not an Entity has no extents, so the origin is
                        // returned.
                        if (!(dbobj is Entity))
                        {
                            dbobj.Dispose();
                            return pt;
                        }
                    }
                }
            }
            catch
            {
                // A lookup failure is reported to the command line and not rethrown; the point
                // stays at the origin unless an id was already obtained.
                Editor tredw = Application.DocumentManager.MdiActiveDocument.Editor;
                tredw.WriteMessage("\nError occured while getting block point.\n");
            }

            if (id.HasValue)
            {
                Extents3d extent = Utils.Instance.Dwg.GetExtent(db, id.Value);
                double dInsHeight = extent.MaxPoint.Y - extent.MinPoint.Y;
                // The point sits left of the object at its vertical middle. For extents from
                // (100,40) to (120,60), the height is 20 and the point is (95,50,0).
                pt = new Point3d(extent.MinPoint.X - ANNOTATION_HORIZ_DIST, extent.MinPoint.Y + dInsHeight / 2, 0);
            }

            return pt;
        }

        #endregion

        #region Delete error and warning blocks

        public void DeleteErrorWarningBlocks(Database db)
        {
            Utils.Instance.Dwg.TraverseEntities(db, DeleteErrorWarningsBlocks);
        }

        private void DeleteErrorWarningsBlocks(Entity ent, Transaction trans)
        {
            // GetType is compared exactly, so types derived from BlockReference are not matched.
            if (ent.GetType() == typeof(BlockReference))
            {
                BlockReference entref = ent as BlockReference;
                string strBlockName = Utils.Instance.Dwg.GetBlockName(trans, entref);
                if (string.IsNullOrEmpty(strBlockName)) return;

                // Names are compared ignoring case against the enum names "ErrorSign" and
                // "WarningSign".
                if (strBlockName.Equals(ErrorWarningBlockEnumerator.ErrorSign.ToString(), StringComparison.InvariantCultureIgnoreCase) ||
                    strBlockName.Equals(ErrorWarningBlockEnumerator.WarningSign.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    try
                    {
                        // The entity is reopened for write in the traversal's transaction because
                        // erasing needs write access.
                        Entity entity = (trans.GetObject(ent.ObjectId, OpenMode.ForWrite) as Entity);
                        if (entity != null)
                        {
                            entity.Erase();
                        }
                    }
                    catch
                    {
                        // An erase failure is only reported, so traversal continues with the next
                        // entity.
                        Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
                        ed.WriteMessage("\nEntity was erased.\n");
                    }
                }
            }
        }

        #endregion
    }
}
