/*
 * Lets the user reshape or reposition one single-line-diagram component block and keeps its
 * connections consistent. Call_StretchComponent prompts for a block reference and rebuilds the
 * ribbon's Topology from synchronized terminals. Busbar-type names then go to StretchComponent,
 * other component names to UpdateConnector. StretchComponent records the busbar's upstream and
 * downstream counts and its base point, hooks Modified and Erased handlers, and preselects the
 * block for grip editing. Blockent_Modified flags a moved base point for CanCelStretchOperation to
 * undo, re-places the attribute block, and reports lost connections. UpdateConnector runs a jig on
 * the component, or on its downstream set, and then redraws the nearest traced Z connector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.Plugin.Views;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.SingleLineDiagram.Model.Composites;
using static JaldeMex.EAP.SingleLineDiagram.Utils;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace JaldeMex.EAP.Plugin.Ribbon.Edit
{
    /// <summary>
    /// Implements the Stretch command for all component.
    /// </summary>
    internal class CompStretch
    {
        #region Internal Properties

        /// <summary>
        /// Gives access to the ribbon's Topology, its messaging and its helpers; set once in the
        /// constructor.
        /// </summary>
        internal EditPanel EditRibbon { get; private set; }

        #endregion Internal Properties

        #region Fields

        /// <summary>
        /// Handle of the busbar being stretched. A value of 0 means no stretch is armed:
        /// Blockent_Modified does nothing then, and DocumentManager_ImpliedSelectionChanged puts it
        /// back to 0.
        /// </summary>
        private Handle lastSelectHandle = new Handle(0); // Holds selected block handle
        /// <summary>
        /// Insertion point captured by StretchComponent before editing; Blockent_Modified compares
        /// against it and CanCelStretchOperation moves the block back to it.
        /// </summary>
        private Point3d blockBasePoint = new Point3d(); // Holds selected block base point
        /// <summary>
        /// Set by Blockent_Modified when the block's base point has moved; read and cleared by
        /// CanCelStretchOperation.
        /// </summary>
        internal Boolean bCancelStretchOperation = false; // Holds bool value to revert the stretch operation
        /// <summary>
        /// Downstream and upstream counts taken before the stretch; fewer connections after a
        /// modification means the stretch detached components.
        /// </summary>
        private int busbarDownstreamCount = 0; // Holds the busbar downstream count
        private int busbarUpstreamCount = 0; // Holds the busbar upstram count
        #endregion Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CompStretch"/> class.
        /// </summary>
        /// <param name="er">The Edit ribbon.</param>
        public CompStretch(EditPanel er)
        {
            this.EditRibbon = er;
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Calls the StretchComponent command to stretch a component.
        /// </summary>
        public void Call_StretchComponent()
        {
            ///////////////////////
            //////// BUS BAR ////////
            ///////////////////////

            Database database = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
            // Editor used for the prompt and for every message written by this command.
            Editor editor = Application.DocumentManager.MdiActiveDocument.Editor;

            // The reject message is set before AddAllowedClass, as the editor API requires;
            // passing true to AddAllowedClass accepts exact BlockReference objects only.
            PromptEntityOptions promptOptions = new PromptEntityOptions("\n" + CompositeApplicationResource.resSelectComponentToStretch);
            promptOptions.SetRejectMessage(CompositeApplicationResource.resSelectedInvalidEntitySelectTheComponentBlock);
            promptOptions.AddAllowedClass(typeof(BlockReference), true);

            // Any status other than OK, such as a cancel, ends the command without changes.
            PromptEntityResult entityResult = editor.GetEntity(promptOptions);

            if (entityResult.Status == PromptStatus.OK)
            {
                // The block name alone decides which of the two paths is taken.
                string blockName = JaldeMex.EAP.SingleLineDiagram.Utils.Instance.Dwg.GetBlockName(Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase, entityResult.ObjectId);

                // Names in this list take the grip stretch path through StretchComponent.
                List<string> busBarComponents = new List<string>();
                busBarComponents.Add(NetBlockNameEnumerator.ZConnector.ToString());
                busBarComponents.Add(NetBlockNameEnumerator.NetBusbar.ToString());
                busBarComponents.Add(NetBlockNameEnumerator.NetBtsDistribution.ToString());
                busBarComponents.Add(NetBlockNameEnumerator.NetBtsRiser.ToString());

                // Names in this list take the jig path through UpdateConnector.
                List<string> allComponents = new List<string>();
                allComponents.Add(NetBlockNameEnumerator.NetLoad.ToString());
                allComponents.Add(NetBlockNameEnumerator.NetCapacitor.ToString());
                allComponents.Add(NetBlockNameEnumerator.NetSocket.ToString());
                allComponents.Add(NetBlockNameEnumerator.NetSwitch.ToString());
                allComponents.Add(NetBlockNameEnumerator.NetCircuitBreaker.ToString());
                allComponents.Add(NetBlockNameEnumerator.NetFuseCombinationUnit.ToString());
                allComponents.Add(NetBlockNameEnumerator.NetDirectLink.ToString());
                allComponents.Add(NetBlockNameEnumerator.NetCable.ToString());
                allComponents.Add(NetBlockNameEnumerator.NetBts.ToString());

                // Topology is rebuilt from the current drawing before either path, because
                // GetBusbar*Count and UpdateConnector both index Topology.Connections by object
                // id.
                TerminalSynchronizer synchronizer = new TerminalSynchronizer(database);
                List<ComponentInfo> componentInfos = synchronizer.Synchronize();
                TopologyBuilder topoBuilder = new TopologyBuilder(database);
                this.EditRibbon.Ribbon.Topology = topoBuilder.Build(componentInfos);
                // A name found in neither list only produces the invalid entity message.
                if (allComponents.Contains(blockName))
                {
                    UpdateConnector(database, entityResult.ObjectId);
                }
                else if (busBarComponents.Contains(blockName))
                {
                    StretchComponent(database, entityResult.ObjectId);
                }
                else
                {
                    editor.WriteMessage("\n" + CompositeApplicationResource.resNselectedInvalidEntity);
                } 
            }  
        }

        /// <summary>
        /// Gets the busbar downstream count.
        /// </summary>
        /// <param name="db">The database.</param>
        /// <param name="blockId">The block identifier of the busbar.</param>
        /// <returns>Downstream component count</returns>
        internal int GetBusbarDownstreamCount(Database db, ObjectId blockId)
        {

            // Z connectors report 0 without a bunch lookup; any other component reports the size
            // of the Downstream set of the functional bunch that holds its net component. The
            // Connections indexer needs blockId to be present in the current Topology.
            int DownstreamCount = 0;
            var allConnections = this.EditRibbon.Ribbon.Topology.Connections;
            SLDComponent completebusBarcomp = allConnections[blockId];
            if (completebusBarcomp is SLDZConnector)
                return DownstreamCount;
            else
                DownstreamCount = this.EditRibbon.Ribbon.Topology.FindBunch(completebusBarcomp.NetComponent).Downstream.Count;
            return DownstreamCount;
        }

        /// <summary>
        /// Gets the busbar upstream count.
        /// </summary>
        /// <param name="db">The database.</param>
        /// <param name="blockId">The block identifier of the busbar.</param>
        /// <returns>Upstream component count</returns>
        internal int GetBusbarUpstreamCount(Database db, ObjectId blockId)
        {

            // Mirror of GetBusbarDownstreamCount that counts the bunch's Upstream set instead; Z
            // connectors again report 0.
            int UpstreamCount = 0;
            var allConnections = this.EditRibbon.Ribbon.Topology.Connections;
            SLDComponent completebusBarcomp = allConnections[blockId];
            if (completebusBarcomp is SLDZConnector)
                return UpstreamCount;
            else
                UpstreamCount = this.EditRibbon.Ribbon.Topology.FindBunch(completebusBarcomp.NetComponent).Upstream.Count;
            return UpstreamCount;
        }

        /// <summary>
        /// Adds the event handler.
        /// </summary>
        /// <param name="db">The database</param>
        /// <param name="id">The component id.</param>
        internal void AddEventHandler(Database db, ObjectId id)
        {
            // Removing each handler before adding it keeps exactly one subscription when the same
            // busbar is stretched again, since delegate removal matches on target and method.
            Entity blockEntity = null;
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                blockEntity = trans.GetObject(id, OpenMode.ForWrite) as Entity;
                blockEntity.Modified -= new EventHandler(Blockent_Modified);
                blockEntity.Modified += new EventHandler(Blockent_Modified);
                blockEntity.Erased -= new ObjectErasedEventHandler(Blockent_Erased);
                blockEntity.Erased += new ObjectErasedEventHandler(Blockent_Erased);
                // A nonzero handle arms Blockent_Modified for this block.
                lastSelectHandle = blockEntity.Handle;
                trans.Commit();
            }
        }

        /// <summary>
        /// Removes the event handler.
        /// </summary>
        /// <param name="db">The database.</param>
        /// <param name="strHandle">The component handle.</param>
        internal void RemoveEventHandler(Database db, string strHandle)
        {
            // The string is parsed as hexadecimal, so "1A3" becomes 419. The document is locked
            // because the handler is changed outside of a command's own locking; any failure, such
            // as an unknown or erased handle, only writes the erased entity message.
            Document doc = Application.DocumentManager.MdiActiveDocument;
            try
            {
                using (doc.LockDocument())
                {
                    long iBaseHandleVal = Convert.ToInt64(strHandle, 16);
                    Handle baseHandle = new Handle(iBaseHandleVal);
                    // Passing false means a missing handle is not created, so an unknown handle
                    // fails and lands in the catch block.
                    ObjectId baseObjectId = db.GetObjectId(false, baseHandle, 0);
                    using (Transaction trans = db.TransactionManager.StartTransaction())
                    {
                        Entity blockEntity = trans.GetObject(baseObjectId, OpenMode.ForWrite) as Entity;
                        blockEntity.Modified -= new EventHandler(Blockent_Modified);
                        trans.Commit();
                    }
                }
            }
            catch
            {
                Editor ed = doc.Editor;
                ed.WriteMessage("\n" + CompositeApplicationResource.resEntityWasErased);
            }
        }

        /// <summary>
        /// Blockents the modified.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        internal void Blockent_Modified(object sender, EventArgs e)
        {
            // Runs on every modification of a hooked block, including changes made during undo.
            BlockReference blockReference = sender as BlockReference;
            Document doc = Application.DocumentManager.MdiActiveDocument;
            // During undo the selection change handler is attached so that the stretch state is
            // reset once the selection changes, and PICKSTYLE is set back to 3.
            if (blockReference.IsUndoing) // Block is undone
            {
                doc.ImpliedSelectionChanged += new EventHandler(DocumentManager_ImpliedSelectionChanged);
                Application.SetSystemVariable("PICKSTYLE", 3);
            }
            else if (lastSelectHandle.Value != 0)
            {
                // The stored handle is used rather than the sender to find the busbar whose
                // stretch is in progress.
                Database db = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
                Entity blockEntity = JaldeMex.EAP.SingleLineDiagram.Utils.Instance.Dwg.GetEntity(db, lastSelectHandle.ToString(), OpenMode.ForRead);
                Point3d currentBasePoint = GetBlockBasePoint(db, blockEntity.ObjectId);
                // A changed base point means the whole block was moved rather than stretched, so
                // the move is only flagged here and CanCelStretchOperation puts the block back.
                if (!currentBasePoint.Equals(blockBasePoint))
                {
                    bCancelStretchOperation = true;
                }
                else
                {
                    TerminalSynchronizer synchronizer = new TerminalSynchronizer(db);
                    // Looks up the attribute block paired with the busbar so that it can follow
                    // the busbar's new extent.
                    ObjectId? id = synchronizer.GetAttributeBlockId(blockEntity.ObjectId);
                    if (id.Value.IsNull == false)
                    {
                        // Set block location of attribute block
                        Extents3d attributeBlockExtent = JaldeMex.EAP.SingleLineDiagram.Utils.Instance.Dwg.GetExtent(db, blockEntity.ObjectId);
                        Extents3d normalBlockExtent = JaldeMex.EAP.SingleLineDiagram.Utils.Instance.Dwg.GetExtent(db, id.Value);
                        // For example, a busbar whose extent tops out at (120, 40) with an
                        // attribute block 5 units tall gives a new base point of (120, 45), just
                        // above the busbar's top right corner.
                        double dosHeight = normalBlockExtent.MaxPoint.Y - normalBlockExtent.MinPoint.Y;
                        Point3d newBasePoint = new Point3d(attributeBlockExtent.MaxPoint.X, attributeBlockExtent.MaxPoint.Y + dosHeight, 0);
                        RePositionBlock(db, id.Value, newBasePoint);
                    }

                    // Connection checks run only if the busbar had any upstream or downstream
                    // components when the stretch began.
                    if (busbarDownstreamCount > 0 || busbarUpstreamCount > 0)
                    {
                        // Synchroize
                        List<ComponentInfo> componentInfos = synchronizer.Synchronize();
                        TopologyBuilder topoBuilder = new TopologyBuilder(db);
                        this.EditRibbon.Ribbon.Topology = topoBuilder.Build(componentInfos);

                        int downstreamCount = GetBusbarDownstreamCount(db, blockEntity.ObjectId);
                        int UpstreamCount = GetBusbarUpstreamCount(db, blockEntity.ObjectId);

                        // Any drop in either count means the stretch disconnected components. The
                        // error is shown and logged and the pickfirst selection is cleared;
                        // geometry is not restored here.
                        if (busbarDownstreamCount > downstreamCount || busbarUpstreamCount > UpstreamCount)
                        {
                            string errorMessage = CompositeApplicationResource.resRevertStretchOperation;
                            this.EditRibbon.Ribbon.ShowErrorMessage(errorMessage, MsgType.Error);
                            this.EditRibbon.Ribbon.LogToConsole(errorMessage);

                            // An empty id array empties the implied (pickfirst) selection.
                            doc.Editor.SetImpliedSelection(new ObjectId[0]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Blockents the erased.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        internal void Blockent_Erased(object sender, EventArgs e)
        {
            // PICKSTYLE is set to 3 before any other check, so it is set even when the sender is
            // not a block reference.
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Application.SetSystemVariable("PICKSTYLE", 3);
            BlockReference blockEntity = sender as BlockReference;
            if (blockEntity != null)
            {
                // Undo follows the same path as in Blockent_Modified and only attaches the
                // selection change handler.
                if (blockEntity.IsUndoing) // Block is undone
                {
                    doc.ImpliedSelectionChanged += new EventHandler(DocumentManager_ImpliedSelectionChanged);
                    Application.SetSystemVariable("PICKSTYLE", 3);
                }
                else
                {
                    ObjectId objId = blockEntity.ObjectId;
                    // Topology is null until a command has built it; without it the erase is not
                    // propagated.
                    if (EditRibbon.Ribbon.Topology != null)
                    {
                        // The erased block's component is looked up and its attribute entity is
                        // erased first.
                        SLDComponent sldComp = EditRibbon.Ribbon.Topology.Connections[objId];
                        if (sldComp == null) return;
                        JaldeMex.EAP.SingleLineDiagram.Utils.Instance.Dwg.EraseEntity(Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase, sldComp.AttributeId.Value);
                        // For each net component of the erased block's functional bunch, the
                        // matching SLDComponent is collected and the whole list is passed to
                        // DeleteBunch, so erasing one block removes the bunch. FirstOrDefault adds
                        // null for a net component without a match.
                        FunctionalBunch componentBunch = this.EditRibbon.Ribbon.Topology.FindBunch(sldComp.NetComponent);
                        List<SLDComponent> LSTsldComps = new List<SLDComponent>();
                        List<SLDComponent> sldCompsHash = this.EditRibbon.Ribbon.Topology.Connections.Values.ToList();
                        foreach (NetComponent comp in componentBunch.Components)
                        {
                            SLDComponent BarComp = sldCompsHash.Where(x => x.NetComponent == comp).Cast<SLDComponent>().FirstOrDefault();
                            LSTsldComps.Add(BarComp);
                        }
                        this.EditRibbon.FunctionalBunchDelete.DeleteBunch(LSTsldComps);
                    }
                }
            }
        }

        /// <summary>
        /// Cans the cel stretch operation.
        /// </summary>
        internal void CanCelStretchOperation()
        {
            // Acts only when Blockent_Modified has flagged a moved base point; PICKSTYLE is set to
            // 3 in every case.
            Database currentDataBase = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
            Editor currentEditor = Application.DocumentManager.MdiActiveDocument.Editor;
            Application.SetSystemVariable("PICKSTYLE", 3);
            if (bCancelStretchOperation)
            {
                try
                {
                    /////////////////////////////////////
                    //////// Busbar oops Revert ////////
                    ////////////////////////////////////
                    long iBaseHandleVal = Convert.ToInt64(lastSelectHandle.ToString(), 16);
                    Handle baseHandle = new Handle(iBaseHandleVal);
                    ObjectId blockId = currentDataBase.GetObjectId(false, baseHandle, 0);
                    // The flag is cleared before the move back, so it stays cleared even if the
                    // move throws. When the block returns to blockBasePoint, the Modified event
                    // raised by that move finds equal points and does not flag it again.
                    bCancelStretchOperation = false;
                    this.RePositionBlock(currentDataBase, blockId, blockBasePoint);
                    currentEditor.WriteMessage("\n" + CompositeApplicationResource.resInvalidStretchOperation + "\n");
                }
                catch
                {
                    // Any failure, such as an erased block, reports a canceled stretch instead.
                    currentEditor.WriteMessage("\n" + CompositeApplicationResource.resStretchOperationCanceled + "\n");
                }
            }
        }

        /// <summary>
        /// Called when OnSelection Added.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void OnSelectionAdded(object sender, SelectionAddedEventArgs e)
        {
            // Drops objects added to the selection only while no command is running, so other
            // picks do not join the preselected busbar; the entries are removed by index from 0 up
            // to the added count.
            Document currentDocument = Application.DocumentManager.MdiActiveDocument;
            if (currentDocument.CommandInProgress == string.Empty)
            {
                ObjectId[] ids = e.AddedObjects.GetObjectIds();
                for (int i = 0; i < ids.Length; i++)
                {
                    e.Remove(i);
                }
            }
        }

        /// <summary>
        /// Handles ImpliedSelectionChanged event of the DocumentManager control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        internal void DocumentManager_ImpliedSelectionChanged(object sender, EventArgs e)
        {
            // Ends a stretch session: the handle is reset to 0, which disarms Blockent_Modified,
            // and the SelectionAdded filter is detached.
            Document currentDocument = Application.DocumentManager.MdiActiveDocument;
            Editor currentEditor = Application.DocumentManager.MdiActiveDocument.Editor;
            Application.SetSystemVariable("PICKSTYLE", 3);
            if (lastSelectHandle.Value != 0)
            {
                lastSelectHandle = new Handle(0); //Resets the lastSelectHandle after undo
            }
            currentEditor.SelectionAdded -= new SelectionAddedEventHandler(OnSelectionAdded); // Remove the event handler.
            // While the "U" undo command runs, this handler stays attached so that it can run
            // again after the undo; otherwise it detaches itself.
            if (currentDocument.CommandInProgress != "U") // undo not happening 
            {
                currentDocument.ImpliedSelectionChanged -= new EventHandler(DocumentManager_ImpliedSelectionChanged);
            }
        }

        /// <summary>
        /// Rs the position block.
        /// </summary>
        /// <param name="db">The database</param>
        /// <param name="blockId">The block identifier.</param>
        /// <param name="newPt">The new point.</param>
        internal void RePositionBlock(Database db, ObjectId blockId, Point3d newPt)
        {
            // Moves the block by the vector from its current Position to newPt, so Position (10,
            // 5, 0) and newPt (10, 8, 0) give a displacement of (0, 3, 0). Rotation and scale are
            // left as they are.
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockReference blockReference = trans.GetObject(blockId, OpenMode.ForWrite) as BlockReference;
                Matrix3d mat = Matrix3d.Displacement(newPt - blockReference.Position);
                blockReference.TransformBy(mat);
                trans.Commit();
            }
        }

        /// <summary>
        /// Stretches the new Bus bar.
        /// </summary>
        /// <param name="db">selected database.</param>
        /// <param name="blockId">Id of the Bus bar component.</param>
        internal void StretchComponent(Database db, ObjectId blockId)
        {
            try
            {
                // Counts are taken from the Topology built by Call_StretchComponent, before any
                // editing, and are the baseline for Blockent_Modified.
                busbarDownstreamCount = GetBusbarDownstreamCount(db, blockId);
                busbarUpstreamCount = GetBusbarUpstreamCount(db, blockId);
                Document currentDocument = Application.DocumentManager.MdiActiveDocument;
                Editor currentEditor = Application.DocumentManager.MdiActiveDocument.Editor;
                // PICKSTYLE is 2 while the stretch is armed; the other handlers set it back to 3.
                Application.SetSystemVariable("PICKSTYLE", 2);
                currentEditor.WriteMessage("\n" + CompositeApplicationResource.resStretchingTheSelectedComponent);
                // Subscribe to the current document's ImpliedSelectionChanged event.
                currentDocument.ImpliedSelectionChanged -= new EventHandler(DocumentManager_ImpliedSelectionChanged); // Remove the event handler.
                currentEditor.SelectionAdded -= new SelectionAddedEventHandler(OnSelectionAdded); // Remove the event handler.
                // The base point is captured before the Modified handler is attached, so the first
                // modification is compared with the position before editing.
                blockBasePoint = GetBlockBasePoint(Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase, blockId);
                AddEventHandler(db, blockId);
                // Puts the busbar into the implied selection so that the user can grip edit it.
                Autodesk.AutoCAD.Internal.Utils.SelectObjects(new ObjectId[] { blockId });
                currentDocument.ImpliedSelectionChanged += new EventHandler(DocumentManager_ImpliedSelectionChanged);
                currentEditor.SelectionAdded += new SelectionAddedEventHandler(OnSelectionAdded);
            }
            catch { Application.SetSystemVariable("PICKSTYLE", 3); }
        }

        /// <summary>
        /// Moves the connector for Bus bar.
        /// </summary>
        /// <param name="db">selected database.</param>
        /// <param name="blockId">Id of the attached component.</param>
        internal void UpdateConnector(Database db, ObjectId blockId)
        {
            // The Connections indexer requires blockId to be present in the Topology built by
            // Call_StretchComponent.
            Dictionary<ObjectId, SLDComponent> allConnections = EditRibbon.Ribbon.Topology.Connections;
            SLDComponent comp = allConnections[blockId];
            bool busbarMove = false;
            // busbarMove is set for a circuit breaker, direct link or fuse combination unit whose
            // net component name lacks "bis" and whose earthing arrangement is defined; such a
            // component carries its downstream set with it.
            if ((comp is SLDCircuitBreaker || comp is SLDDirectLink || comp is SLDFuseCombinationUnit) && !comp.NetComponent.Name.Contains("bis") && comp.NetComponent.SystemEarthingArrangement != SystemEarthingArrangementEnumeration.Undefined)
            {
                    busbarMove = true;
            }
            bool busbarAttached = false;
            // busbarAttached is set for load and power compensator net components.
            if(comp.NetComponent is LoadComponent || comp.NetComponent is PowerCompensator)
            {
                busbarAttached = true;           
            }
            List<ObjectId> objidtomove = new List<ObjectId>();
            //Get connected connector and its attribute to move
            List<SLDComponent> upconnectedcomp;
            SldComponentTracer tracer = (SldComponentTracer)comp;
            Point3dCollection compoldterminals = new Point3dCollection();
            // At least two terminals are expected. Terminal 1 is the default reference point, and
            // terminal 0 is used instead when either flag is set.
            comp.GetTerminals(db, comp.ComponentId.Value, ref compoldterminals);
            Point3d oldPos = compoldterminals[1];
            if (busbarAttached || busbarMove)
            {
                oldPos = compoldterminals[0];
            }
            // Loads, and components that are not busbarMove, move only themselves and their
            // attribute, with the trace going upstream toward a Z connector; for busbarMove, every
            // component and attribute on the downstream trace is moved.
            if (comp.NetComponent is LoadComponent || busbarMove == false)
            {
                upconnectedcomp = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Upstream, false, false, typeof(ZConnector),true));
                objidtomove.Add(comp.ComponentId.Value);
                objidtomove.Add(comp.AttributeId.Value);
            }
            else
            {
                upconnectedcomp = tracer.TraceStream(new TraceParam(StreamTypeEnumeration.Downstream, false, false, typeof(ZConnector), true));// busbar move only downstream is considered for move
                foreach (SLDComponent conn in upconnectedcomp)
                {
                    objidtomove.Add(conn.ComponentId.Value);
                    objidtomove.Add(conn.AttributeId.Value);
                }
            }
            //get schema new position to place connector
            EditRibbon.OldVars.ReadSystemVariablesFromAcad();
            if (busbarAttached == false)
            {
                // Unless busbarAttached is set, snapping is configured with OSMODE 8, the snapper
                // on and an aperture of 50, and busbar terminals are hidden; busbarMove passes
                // false so that the start busbar stays visible.
                EditRibbon.NewVars.ReadSystemVariablesFromAcad();
                EditRibbon.NewVars.Osmode = 8;
                EditRibbon.NewVars.Snapmode = (int)SnapMode.TurnOnSnapper;
                EditRibbon.NewVars.Aperture = 50;
                EditRibbon.NewVars.SetSystemVariablesToAcad();
                EditRibbon.Helper.HideBusbarTerminals(db, busbarMove ? false : true); // DON'T hide start Bus bar
            }
            Point3d newPos;
            // The jig drags the collected entities from oldPos and returns the picked point in
            // newPos; a false result skips every change below.
            bool jigResult = EditRibbon.CompMove.CallBusbarJig(objidtomove, oldPos, out newPos);
            if (busbarAttached == false)
            {
                // Terminals are shown again and the saved system variables are restored before the
                // result is applied.
                EditRibbon.Helper.ShowBusBarTerminals(db);
                EditRibbon.OldVars.SetSystemVariablesToAcad();
            }
            if (jigResult)
            {
                // Moves shorter than 1 drawing unit are ignored; for example, (0, 0) to (0.6, 0.6)
                // is about 0.85 long, so nothing is moved.
                double deltaLength = oldPos.GetVectorTo(newPos).Length;
                if (deltaLength < 1)
                {
                    return;
                }
                // The first traced Z connector is the link that gets redrawn. If the trace found
                // none, only the entities are moved and no connector is redrawn.
                SLDComponent up = upconnectedcomp.Where(x => x.NetComponent is ZConnector).Cast<SLDComponent>().FirstOrDefault();
                if (up == null)
                {
                    EditRibbon.FunctionalBunchMove.MoveEntity(db, objidtomove, oldPos, newPos);
                    return;
                }
                // Despite its name, newterminals is read before MoveEntity, so it holds the
                // connector's terminals from before the move; newupterminals, read after the move,
                // supplies terminal 0 as availableconnector.
                Point3dCollection newterminals = new Point3dCollection();
                up.GetTerminals(db, up.ComponentId.Value, ref newterminals);
                EditRibbon.FunctionalBunchMove.MoveEntity(db, objidtomove, oldPos, newPos);
                Point3dCollection newupterminals = new Point3dCollection();
                up.GetTerminals(db, up.ComponentId.Value, ref newupterminals);
                Point2d availableconnector = new Point2d(newupterminals[0].X, newupterminals[0].Y);
                Point3dCollection compnewterminals = new Point3dCollection();
                comp.GetTerminals(db, comp.ComponentId.Value, ref compnewterminals);
                // up was chosen because its net component is a ZConnector, so it is used as an
                // SLDZConnector here.
                SLDZConnector conn = up as SLDZConnector;
                Point2d targetconnector;
                // The connector's target point depends on the case: newPos for busbarAttached, the
                // connector's terminal 1 from before the move for busbarMove, and otherwise newPos
                // raised by the height between the component's terminals 0 and 1. For example,
                // terminal Y values of 50 and 30 with newPos (100, 30) give a target of (100, 50).
                if (busbarAttached)
                {
                    targetconnector = new Point2d(newPos.X, newPos.Y);
                }
                else if (busbarMove)
                {
                    targetconnector = new Point2d(newterminals[1].X, newterminals[1].Y);
                }
                else
                {
                    targetconnector = new Point2d(newPos.X, newPos.Y + (compnewterminals[0].Y - compnewterminals[1].Y));
                }
                conn.UpdateConnector(db, up.ComponentId.Value, targetconnector, availableconnector);
            }      
        }

        /// <summary>
        /// Gets the block base point.
        /// </summary>
        /// <param name="db">The database.</param>
        /// <param name="objId">The Object Id.</param>
        /// <returns>Block base point</returns>
        internal Point3d GetBlockBasePoint(Database db, ObjectId objId)
        {
            // The direct cast requires the object to be a BlockReference; the transaction only
            // reads, and committing it ends it.
            Point3d basePoint;
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockReference blockRef = (BlockReference)trans.GetObject(objId, OpenMode.ForRead);
                basePoint = blockRef.Position;
                trans.Commit();
            }
            return basePoint;
        }
        #endregion Public Methods

       
    }
}
