/*
 * Inserts an external DWG file as a block definition into the drawing and places a reference to it
 * in the current space. Each attribute definition of that block is copied into an attribute
 * reference at the insertion point. A static flag records that an "MVSource" block was inserted,
 * so a later "Switchboard_small_start" insertion shifts four of its attributes left and then
 * clears the flag. The order of these two calls therefore matters. A separate method sets the
 * active editor's view to a database's stored extents.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;
using System.IO;
using JaldeMex.EAP.Plugin.Foliotage.NeutralFileReader.InternalModel;

namespace JaldeMex.EAP.Plugin.Foliotage.Rendering 
{
    class BlockInsert
    {
        /// <summary>
        /// Inside InsertDrawingAsBlock the parameter of the same name hides this field.
        /// </summary>
        public ConversionResult _conversionResult;

        /// <summary>
        /// Static, so it is shared by every instance and survives between calls. It is set when
        /// "MVSource" is inserted and cleared only after a committed "Switchboard_small_start"
        /// insertion.
        /// </summary>
        private static bool isMVSource = false;

        #region Inserting block
        public BlockReference InsertDrawingAsBlock(Document doc, string filepath, string blockname, Point3d ipt, ConversionResult _conversionResult)
        {
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // Lock the new document
            using (DocumentLock acLckDoc = doc.LockDocument())
            {
                // Every change below happens in this one transaction. The early returns on a
                // missing block name or an AutoCAD exception leave it uncommitted, so disposing it
                // discards the insert.
                using (Transaction acTrans = doc.TransactionManager.StartTransaction())
                {
                    try
                    {
                        #region Open the Block table for read
                        ObjectId acBlkDefId = ObjectId.Null;

                        // Get the block table from the drawing
                        BlockTable acBlkTbl;
                        acBlkTbl = acTrans.GetObject(db.BlockTableId,OpenMode.ForRead) as BlockTable;
                        if (blockname == "MVSource")
                        {
                            isMVSource = true;
                        }
                        BlockTableRecord modelSpace = (BlockTableRecord) acTrans.GetObject(
                            db.CurrentSpaceId, OpenMode.ForWrite);
                        {
                            // The file is read into a separate database, and db.Insert copies it
                            // into a block definition named blockname. The side database is
                            // disposed as soon as the using block ends.
                            Database blkDb = new Database(false, true);
                            using (blkDb)
                            {
                                blkDb.ReadDwgFile(filepath, FileShare.Read, false, "");
                                acBlkDefId = db.Insert(blockname, blkDb, true);
                            }
                        }
                        #endregion
                        #region Check if the block exists, if it exists then insert the block into the Model space
                        // This is checked after the insert, so it catches the case where the name
                        // did not reach the block table. The user sees an alert and gets null.
                        if (!acBlkTbl.Has(blockname))
                        {
                            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowAlertDialog(
                                string.Format(
                                    "Block \"{0}\" is not added to block tableExit on Error", 
                                    blockname));
                            return null;
                        }
                        BlockTableRecord acBlkTblRec = acTrans.GetObject(
                            acBlkDefId, 
                            OpenMode.ForRead) as BlockTableRecord;
                        // An unnamed definition is opened for write only long enough to give it
                        // blockname, then returned to read mode.
                        if (string.IsNullOrEmpty(acBlkTblRec.Name))
                        {
                            acBlkTblRec.UpgradeOpen();
                            acBlkTblRec.Name = blockname;
                            acBlkTblRec.DowngradeOpen();
                        }

                        // Create and insert the new block reference
                        BlockReference acBlkRef = new BlockReference(ipt, acBlkDefId);
                        // Transforming by the identity matrix leaves the reference at ipt with no
                        // extra rotation or scale.
                        Matrix3d blockXform = Matrix3d.Identity;
                        acBlkRef.TransformBy(blockXform);
                        #endregion
                        // The reference must be in the space and the transaction before attribute
                        // references can be appended to it below.
                        modelSpace.AppendEntity(acBlkRef);
                        acTrans.AddNewlyCreatedDBObject(acBlkRef, true);

                        // Set the rotation and the attribute
                        #region Sets the attributes
                        if (acBlkTblRec.HasAttributeDefinitions)
                        {
                            AttributeCollection attCol = acBlkRef.AttributeCollection;
                            // Walks every entity in the definition. Only attribute definitions
                            // produce an attribute reference; other entities are skipped.
                            foreach (ObjectId attDefId in acBlkTblRec)
                            {
                                Entity oEnt = (Entity)acTrans.GetObject(attDefId, OpenMode.ForRead);
                                AttributeDefinition attDef = oEnt as AttributeDefinition;
                                if (attDef != null)
                                {
                                    AttributeReference attRef = new AttributeReference();
                                    attRef.SetPropertiesFrom(attDef);
                                    attRef.Visible = attDef.Visible;
                                    attRef.SetAttributeFromBlock(attDef, acBlkRef.BlockTransform);
                                    attRef.HorizontalMode = attDef.HorizontalMode;
                                    attRef.VerticalMode = attDef.VerticalMode;
                                    attRef.Rotation = attDef.Rotation;
                                    // The definition's position is relative to the block origin,
                                    // so adding ipt places it in drawing coordinates. For example,
                                    // a definition at (5,2,0) with ipt (100,50,0) lands at
                                    // (105,52,0).
                                    attRef.Position = attDef.Position + ipt.GetAsVector();
                                    if ((blockname == "Switchboard_small_start") && (isMVSource))
                                    {
                                        if ((attDef.Tag.ToString() == "IKMAX") ||
                                             (attDef.Tag.ToString() == "IKMIN") ||
                                             (attDef.Tag.ToString() == "DELTAU") ||
                                             (attDef.Tag.ToString() == "IEF"))
                                        {
                                            // These four tags move 20 units in negative X, so one
                                            // placed at (130,52,0) ends at (110,52,0). This
                                            // happens only while the MVSource flag is set.
                                            Matrix3d displacementMatrix = Matrix3d.Displacement(new Vector3d(-20.0, 0.0, 0.0));
                                            attRef.TransformBy(displacementMatrix);
                                        }
                                    }
                                    attRef.Tag = attDef.Tag;
                                    attRef.FieldLength = attDef.FieldLength;
                                    attRef.TextString = attDef.TextString;
                                    #region Code for positioning the attributes in the block considering the width of the attribute texts
                                    // Recomputes the attribute's alignment point from its
                                    // justification and text in db, after its position and text
                                    // are final.
                                    attRef.AdjustAlignment(db);
                                    #endregion
                                    // Appending to the reference's collection and registering with
                                    // the transaction are both needed for the attribute to be
                                    // saved with the reference.
                                    attCol.AppendAttribute(attRef);
                                    acTrans.AddNewlyCreatedDBObject(attRef, true);
                                }
                            }
                        }
                        #endregion
                        ed.UpdateScreen();
                        acTrans.Commit();
                        // The flag is reset only here, after a commit. If the switchboard insert
                        // fails or never happens, the flag stays set for later calls.
                        if ((blockname == "Switchboard_small_start") && (isMVSource))
                        {
                            isMVSource = false;
                        }
                        return acBlkRef;
                    }
                    #region Exception
                    catch (Autodesk.AutoCAD.Runtime.Exception e)
                    {
                        Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowAlertDialog(e.ToString()+ e.Message);
                        return null;
                    }
                    #endregion
                }
            }

        }
        #endregion

        #region Get Zoom Extents with Block Insertion
        /// <summary>
        /// Sets the current view of the active document to the extents of the given database.
        /// </summary>
        public void ZoomExtents(Autodesk.AutoCAD.DatabaseServices.Database database)
        {
            // The view is applied to the active document's editor, whichever database is passed
            // in.
            Editor editor = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            ViewTableRecord view = new ViewTableRecord();

            // Centre of the stored extents. For example, Extmin (0,0) and Extmax (420,297) give a
            // centre of (210,148.5), a width of 420 and a height of 297.
            Point3d target = database.Extmin + ((database.Extmax - database.Extmin) / 2.0);
            
            view.CenterPoint = new Point2d(target.X, target.Y);
            view.Height = database.Extmax.Y - database.Extmin.Y;
            view.Width = database.Extmax.X - database.Extmin.X;

            editor.SetCurrentView(view);

        }
        #endregion
    }
}
