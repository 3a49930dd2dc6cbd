/*
 * Places a BTS distribution block and a row of downstream load blocks into the working drawing
 * from a ribbon command. Call_PlaceBtsDistribution makes sure the assembly block library and the
 * distributional functional block exist, swaps in snap system variables, and runs the placement,
 * restoring the old variables in a finally block. The placement jigs a drop point and asks for a
 * load type and a count. It then builds a BtsDistributionBunch with that many passive or socket
 * loads, generates it at a shifted origin, and places each load block along a row. Last, it writes
 * Polarity, checks connections, and only when that check passes does it propagate and open the
 * property editor.
 */
using System;
using System.Collections.Generic;

using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.FunctionalBlockBuilder;

namespace JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder
{
    /// <summary>
    /// Class to hold methods related to BtsDistribution generation
    /// </summary>
    internal class BtsDistribution
    {
        /// <summary>
        /// Get and set SLDBuilder
        /// </summary>
        internal SLDBuilder SLDBuilder { get; private set; }

        /// <summary>
        /// Constructor method     
        /// </summary>
        public BtsDistribution(SLDBuilder builder)
        {
            // Every method dereferences this builder without a null check, reaching the ribbon,
            // jigger, helpers and load placers through it.
            this.SLDBuilder = builder;
        }
      

        /// <summary>
        /// Update the function block
        /// </summary>
        /// <param name="objidCollection"></param>
        /// <param name="polarity"></param>
        private void UpdateBtsDistributionPolarity(ObjectIdCollection objidCollection, string polarity)
        {
            // Walks each id the bunch reports and writes only to those whose block name equals
            // NetBtsDistribution; all other ids are skipped.
            foreach (ObjectId objid in objidCollection)
            {
                TerminalSynchronizer synchronzier = new TerminalSynchronizer(HostApplicationServices.WorkingDatabase);

                string name = Utils.Instance.Dwg.GetBlockName(HostApplicationServices.WorkingDatabase, objid);
                if (name.Equals(NetBlockNameEnumerator.NetBtsDistribution.ToString()))
                {
                    Entity entity = Utils.Instance.Dwg.GetEntity(HostApplicationServices.WorkingDatabase, objid, OpenMode.ForRead);                   
                    // Polarity is written on the attribute block the synchronizer maps the entity
                    // to, not on the entity id itself.
                    ObjectId orginalAttributeId = synchronzier.GetAttributeBlockId(entity.ObjectId).Value; //Synchronize                    

                    //Update Polarity
                    Utils.Instance.Dwg.UpdateAttribute(HostApplicationServices.WorkingDatabase, orginalAttributeId, "Polarity", polarity);
                }
            }
        }

        /// <summary>
        /// Process to place Bts Distribution block
        /// </summary>
        private void ProcessPlaceBtsDistributionalBlock()
        {
            // Tolerance passed to ValidateBtsDistribution together with the drop point.
            const double DISTANCE_POINT = 0.001;
            bool isCancell = false;
            // One transaction wraps jig, generation, placement and propagation and is committed
            // only at the bottom. Any return before that leaves the using block without Commit,
            // and AutoCAD rolls back an uncommitted transaction when it is disposed.
            using (Transaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                //Jigger the block
                Point3d pt;
                PromptResult dr = this.SLDBuilder.EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.DistributionalFunctionalBlock, out pt);

                // Validation runs on pt before the jig status is examined; a true result means
                // cancel, which aborts the transaction and ends the command.
                isCancell = this.SLDBuilder.EditRibbon.ValidateBtsDistribution(HostApplicationServices.WorkingDatabase, pt, DISTANCE_POINT, true);
                if (isCancell)
                {
                    //Abort the transaction
                    tr.Abort();
                    return;
                }

                if (dr.Status == PromptStatus.OK)
                {
                    Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
                    // Global keyword names are "1" and "2"; GetKeywords returns the global name,
                    // which the loops later parse with Convert.ToInt32, and Enter picks the
                    // default "1".
                    PromptKeywordOptions pKeyOpts = new PromptKeywordOptions("\n " + CompositeApplicationResource.resEntertypeofLoad);
                    pKeyOpts.Keywords.Add("1", "Passive");
                    pKeyOpts.Keywords.Add("2", "Socket");

                    //Set the Default keyword to Passive
                    pKeyOpts.Keywords.Default = "1";

                    PromptResult selectLoadType = ed.GetKeywords(pKeyOpts);

                    // Escape or any other non-OK status returns here without a commit.
                    if (selectLoadType.Status != PromptStatus.OK)
                        return;

                    //Number of Loads
                    PromptDoubleOptions pDoubleEntityOptions = new PromptDoubleOptions("\n " + CompositeApplicationResource.reEnterNumberOfLoads);
                    // The prompt itself refuses negative and zero input and offers 1 as the
                    // default.
                    pDoubleEntityOptions.AllowNegative = false;
                    pDoubleEntityOptions.AllowZero = false;
                    pDoubleEntityOptions.DefaultValue = 1;

                    PromptDoubleResult pDoubleResult = ed.GetDouble(pDoubleEntityOptions);

                    // Only a positive count builds anything; otherwise the method falls through to
                    // the commit with nothing generated.
                    if (pDoubleResult.Value > 0)
                    {
                        // The bunch is the in-memory model, with one downstream entry per load,
                        // all of the chosen type.
                        BtsDistributionBunch sldBtsDistribution = new BtsDistributionBunch();

                        for (int i = 0; i < pDoubleResult.Value; i++)
                        {                            
                            // Global name "1" means Passive, and any other result means Socket.
                            if(Convert.ToInt32(selectLoadType.StringResult) == 1)
                            {
                                PassiveLoadBunch passiveLoadBunch = new PassiveLoadBunch();
                                sldBtsDistribution.Downstream.Add(passiveLoadBunch);
                            }
                            else
                            {
                                SocketLoadBunch socketLoadBunch = new SocketLoadBunch();
                                sldBtsDistribution.Downstream.Add(socketLoadBunch);

                            }
                           
                        }

                        // Shifts the origin left by a multiple of 160 that grows with the load
                        // count, and 5 units down.
                        Point3d locationPoint = GetBtsDistributionLocationPoint(pt, pDoubleResult.Value);

                        // The origin is attached to the bunch before the bunch is passed to
                        // Generate.
                        ExtendedProperties.SetOrigin(sldBtsDistribution, locationPoint);

                        //Generate the component                        
                        SLDGenerator sldGenerator = new SLDGenerator(HostApplicationServices.WorkingDatabase);
                        // Index 0 of the returned list later seeds propagation.
                        List<SLDComponent> sldCompponents = sldGenerator.Generate(sldBtsDistribution, true);

                        double componentDistance = 160;
                        double globalDistance = 20;

                        double hcDouble = pDoubleResult.Value;
                        int iCountInt = (int)hcDouble;

                        string polarity = string.Empty;

                        for (int H = 0; H < iCountInt; H++)
                        {
                            // Each load lands at locationPoint.X - 100 + 20 + H*160, that is -80,
                            // +80, +240 and so on from the origin, with the same Y and Z; for 3
                            // loads and X = 1000 they go to 920, 1080 and 1240.
                            Point3d p = new Point3d(locationPoint.X - 100.00 + globalDistance + (H * componentDistance), locationPoint.Y, locationPoint.Z);

                            if (Convert.ToInt32(selectLoadType.StringResult) == 1)
                            {
                                //Place PassiveLoad
                                PassiveLoadBunch passiveLoadBunch;
                                this.SLDBuilder.PassiveLoad.PlacePassiveLoad(p, out passiveLoadBunch);
                            }
                            else
                            {
                                //Place SocketLoad
                                SocketLoadBunch socketLoadBunch;
                                this.SLDBuilder.SocketLoad.PlaceSocketLoad(p, out socketLoadBunch);

                            }
                        }

                        //Update the polarity
                        UpdateBtsDistributionPolarity(ExtendedProperties.GetObjectIdCollection(sldBtsDistribution), polarity);

                        bool hasOpenConnector = false;
                        // Connection is tested at the drop point flattened to Z = 0, and the out
                        // flag reports whether an open connector was found.
                        bool isConnected = this.SLDBuilder.EditRibbon.Helper.ValidateComponentConnection(HostApplicationServices.WorkingDatabase, new Point3d(pt.X, pt.Y, 0.00), false, true, out hasOpenConnector);

                        // With an open connector, the bunch's objects get solid line graphics when
                        // connected and dashed graphics when not.
                        if (hasOpenConnector)
                        {
                            this.SLDBuilder.EditRibbon.Helper.DrawVectorGraphics(HostApplicationServices.WorkingDatabase, ExtendedProperties.GetObjectIdCollection(sldBtsDistribution), isConnected ? ComponentDrawType.Line : ComponentDrawType.Dash);
                        }

                        // Propagation and the property editor run when the component is connected
                        // or has no open connector; an open, unconnected component stays drawn
                        // dashed and skips this block.
                        if (isConnected || (!hasOpenConnector))
                        {

                            List<ObjectId> ids = new List<ObjectId>();
                            // Only the first generated component's id seeds propagation.
                            ids.Add(sldCompponents[0].ComponentId.Value);
                            // Flags the ribbon so that the topology is rebuilt later.
                            this.SLDBuilder.EditRibbon.Ribbon.IsTopologyBuildRequired = true;

                            // isCancell can only be false here, because the true case already
                            // returned.
                            if (!isCancell)
                            {
                                this.SLDBuilder.EditRibbon.Propogate(HostApplicationServices.WorkingDatabase, ids, false);

                                //Show Property Editor
                                this.SLDBuilder.EditRibbon.CompEdit.ShowComponentEditorViewModel(ExtendedProperties.GetObjectIdCollection(sldBtsDistribution), NetBlockNameEnumerator.NetBtsDistribution.ToString());
                            }
                        }
                    }
                }

                // Every path that did not return early reaches this commit, including a non-OK jig
                // status and a non-positive count.
                if (!isCancell)
                {
                    tr.Commit();
                }
            }
        }


        /// <summary>
        /// Find the component location point by multiple with number of loads
        /// </summary>
        /// <param name="droppedPt"></param>
        /// <param name="numLoads"></param>
        /// <returns></returns>
        private Point3d GetBtsDistributionLocationPoint(Point3d droppedPt, double numLoads)
        {           
            // Worked numbers with distance 160: 1 to 3 loads give no shift. For 4, cuntInt is 3
            // and temp is 1; 3 is odd, so the shift is 160. For 5, cuntInt is 4 and temp is 2; 4
            // is even, so (2-1)*160 = 160. For 6, the shift is 320.
            double cuntInt = numLoads - 1;
            double distance = 160;
            double initialValue = 0;
            if (cuntInt > 2.00)
            {
                double temp = Math.Floor(cuntInt / 2.00);
                // The remainder is compared exactly to 1.0, so a fractional count such as 4.5
                // (cuntInt 3.5, remainder 1.5, temp 1) takes the even branch and gives 0.
                if ((cuntInt % 2.00).Equals(1.00))
                {
                    initialValue = initialValue + (temp * distance);
                }
                else
                {
                    initialValue = initialValue + ((temp - 1) * distance);
                }
            }

            // Y always drops by 5 whatever the count, and Z is kept.
            return new Point3d(droppedPt.X - initialValue, droppedPt.Y - 5, droppedPt.Z);
        }  
        

        /// <summary>
        /// Method executed when Circuit>Edit>Single Line Diagram Builder>Place BtsDistribution icon is clicked 
        /// </summary>
        public void Call_PlaceBtsDistribution()
        {
            Database dwg = HostApplicationServices.WorkingDatabase;           

            //Check the assembledPlace.dwg file exist (when it is miss by user)
            if(!Utils.Instance.Dwg.IsBlockExist(dwg, this.SLDBuilder.EditRibbon.AssemblyDwgName ))                
            {
                //Insert the external block
                string dwgPath = Utils.Instance.Dwg.GetDwgBlocksPath(this.SLDBuilder.EditRibbon.AssemblyDwgName + ".dwg");
                // The assembly drawing is inserted as a block library only when its block
                // definition is absent from the drawing.
                Utils.Instance.Dwg.InsertExternalBlock(dwg, dwgPath, "BlockLibrary", false);
            }

            // Without the distributional functional block, the command only logs a formatted
            // message to the ribbon console and stops, before any system variable is touched.
            if (!Utils.Instance.Dwg.IsBlockExist(dwg, FunctionalBlockEnumerator.DistributionalFunctionalBlock.ToString()))
            {
                string message = string.Format(CompositeApplicationResource.resBlockDoesNotExistInThisDrawing, FunctionalBlockEnumerator.DistributionalFunctionalBlock.ToString());

                //Display in Ribbon
                this.SLDBuilder.EditRibbon.Ribbon.LogToConsole(message);
                return;
            }
            else
            {
                //Read the system variables
                this.SLDBuilder.EditRibbon.OldVars.ReadSystemVariablesFromAcad();
                // Both snapshots start from the current values; only NewVars is changed and
                // applied, so OldVars holds the values to restore.
                this.SLDBuilder.EditRibbon.NewVars.ReadSystemVariablesFromAcad();
                this.SLDBuilder.EditRibbon.NewVars.Osmode = 8;
                this.SLDBuilder.EditRibbon.NewVars.Snapmode = (int)SnapMode.TurnOnSnapper;
                this.SLDBuilder.EditRibbon.NewVars.Aperture = 50;
                this.SLDBuilder.EditRibbon.NewVars.SetSystemVariablesToAcad();
                // The finally restores the saved variables even if placement throws or returns
                // early.
                try
                {
                    ProcessPlaceBtsDistributionalBlock();
                }
                finally
                {
                    this.SLDBuilder.EditRibbon.OldVars.SetSystemVariablesToAcad();
                }

            }

        }
    }
}
