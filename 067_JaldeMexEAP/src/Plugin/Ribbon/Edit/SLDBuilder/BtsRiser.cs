/*
 * Places a BTS riser block into the working drawing from a ribbon command, with a row of passive
 * or socket load blocks under it. Call_PlaceBtsRiser loads the assembly block library if its block
 * is absent, and refuses to continue without the distributional functional block. It applies snap
 * system variables around ProcessPlaceBtsRiserBlock and restores them in a finally block. That
 * method jigs a drop point and prompts for load type and count. It builds and generates a
 * BtsRiserBunch at an origin from GetBtsRiserLocationPoint, places the loads, writes Polarity, and
 * propagates and opens the property editor under the NetBtsRiser name when the connection check
 * passes.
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
    /// Class to hold methods related to BtsRiser generation
    /// </summary>
    internal class BtsRiser
    {
        /// <summary>
        /// Get and set SLDBuilder
        /// </summary>
        internal SLDBuilder SLDBuilder { get; private set; }

        /// <summary>
        /// Constructor method     
        /// </summary>
        public BtsRiser(SLDBuilder builder)
        {
            // Every method reaches the ribbon, jigger, helpers and load placers through this
            // builder and dereferences it without a null check.
            this.SLDBuilder = builder;
        }


        /// <summary>
        /// Update the function block
        /// </summary>
        /// <param name="objidCollection"></param>
        /// <param name="polarity"></param>
        private void UpdateBtsRiserPolarity(ObjectIdCollection objidCollection, string polarity)
        {
            // Each id from the bunch is tested by block name; only names equal to
            // NetBtsDistribution get their Polarity attribute written.
            foreach (ObjectId objid in objidCollection)
            {
                TerminalSynchronizer synchronzier = new TerminalSynchronizer(HostApplicationServices.WorkingDatabase);

                string name = Utils.Instance.Dwg.GetBlockName(HostApplicationServices.WorkingDatabase, objid);
                if (name.Equals(NetBlockNameEnumerator.NetBtsDistribution.ToString()))
                {
                    Entity entity = Utils.Instance.Dwg.GetEntity(HostApplicationServices.WorkingDatabase, objid, OpenMode.ForRead);
                    // The attribute block is resolved through the synchronizer from the entity,
                    // and the write goes there rather than to the entity id.
                    ObjectId orginalAttributeId = synchronzier.GetAttributeBlockId(entity.ObjectId).Value; //Synchronize                    

                    //Update Polarity
                    Utils.Instance.Dwg.UpdateAttribute(HostApplicationServices.WorkingDatabase, orginalAttributeId, "Polarity", polarity);
                }
            }
        }

        /// <summary>
        /// Process to place Bts Riser block
        /// </summary>
        private void ProcessPlaceBtsRiserBlock()
        {
            // Tolerance handed to ValidateBtsDistribution along with the drop point.
            const double DISTANCE_POINT = 0.001;
            bool isCancell = false;
            // All changes share this transaction. A return before the final Commit leaves the
            // using block uncommitted, and AutoCAD rolls it back on dispose.
            using (Transaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                //Jigger the block
                Point3d pt;
                PromptResult dr = this.SLDBuilder.EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.DistributionalFunctionalBlock, out pt);

                // A true result cancels: the transaction is aborted and the command ends, whatever
                // the jig status was.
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
                    PromptKeywordOptions pKeyOpts = new PromptKeywordOptions("\n " + CompositeApplicationResource.resEntertypeofLoad);
                    // Labels come from UIResources, while the global names "1" and "2" are what
                    // GetKeywords returns and what the loops parse.
                    pKeyOpts.Keywords.Add("1", UIResources.txtPassive);
                    pKeyOpts.Keywords.Add("2", UIResources.txtSocket);

                    //Set the Default keyword to Passive
                    pKeyOpts.Keywords.Default = "1";

                    PromptResult selectLoadType = ed.GetKeywords(pKeyOpts);

                    // A cancelled keyword prompt returns here without committing.
                    if (selectLoadType.Status != PromptStatus.OK)
                        return;

                    //Number of Loads
                    PromptDoubleOptions pDoubleEntityOptions = new PromptDoubleOptions("\n " + CompositeApplicationResource.reEnterNumberOfLoads);
                    // The prompt rejects negative and zero values and proposes 1 as the default.
                    pDoubleEntityOptions.AllowNegative = false;
                    pDoubleEntityOptions.AllowZero = false;
                    pDoubleEntityOptions.DefaultValue = 1;

                    PromptDoubleResult pDoubleResult = ed.GetDouble(pDoubleEntityOptions);

                    // A non-positive value skips generation and falls through to the commit.
                    if (pDoubleResult.Value > 0)
                    {
                        // Model of the riser: one downstream entry per requested load, all of one
                        // type.
                        BtsRiserBunch sldBtsRiser = new BtsRiserBunch();

                        for (int i = 0; i < pDoubleResult.Value; i++)
                        {
                            // "1" selects Passive, and every other keyword selects Socket.
                            if (Convert.ToInt32(selectLoadType.StringResult) == 1)
                            {
                                PassiveLoadBunch passiveLoadBunch = new PassiveLoadBunch();
                                sldBtsRiser.Downstream.Add(passiveLoadBunch);
                            }
                            else
                            {
                                SocketLoadBunch socketLoadBunch = new SocketLoadBunch();
                                sldBtsRiser.Downstream.Add(socketLoadBunch);

                            }

                        }

                        // The origin moves left in steps of 160 as the count grows, and always 5
                        // units down.
                        Point3d locationPoint = GetBtsRiserLocationPoint(pt, pDoubleResult.Value);

                        ExtendedProperties.SetOrigin(sldBtsRiser, locationPoint);

                        //Generate the component                        
                        SLDGenerator sldGenerator = new SLDGenerator(HostApplicationServices.WorkingDatabase);
                        // The first entry of the returned list is the component id later used to
                        // start propagation.
                        List<SLDComponent> sldCompponents = sldGenerator.Generate(sldBtsRiser, true);

                        double componentDistance = 160;
                        double globalDistance = 20;

                        double hcDouble = pDoubleResult.Value;
                        int iCountInt = (int)hcDouble;

                        string polarity = string.Empty;

                        for (int H = 0; H < iCountInt; H++)
                        {
                            // Load H sits at origin X - 80 + H*160; with origin X = 500 and 2
                            // loads they go to 420 and 580, on the origin's Y and Z.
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
                        UpdateBtsRiserPolarity(ExtendedProperties.GetObjectIdCollection(sldBtsRiser), polarity);

                        bool hasOpenConnector = false;
                        // The drop point is tested at Z = 0, and the out flag tells whether an
                        // open connector was found.
                        bool isConnected = this.SLDBuilder.EditRibbon.Helper.ValidateComponentConnection(HostApplicationServices.WorkingDatabase, new Point3d(pt.X, pt.Y, 0.00), false, true, out hasOpenConnector);

                        if (hasOpenConnector)
                        {
                            // Solid graphics mark a connected component with an open connector,
                            // and dashed graphics an unconnected one.
                            this.SLDBuilder.EditRibbon.Helper.DrawVectorGraphics(HostApplicationServices.WorkingDatabase, ExtendedProperties.GetObjectIdCollection(sldBtsRiser), isConnected ? ComponentDrawType.Line : ComponentDrawType.Dash);
                        }

                        // Entered when connected, or when no open connector exists; an unconnected
                        // component with an open connector is left as drawn.
                        if (isConnected || (!hasOpenConnector))
                        {

                            List<ObjectId> ids = new List<ObjectId>();
                            ids.Add(sldCompponents[0].ComponentId.Value);
                            // Marks the ribbon so that topology will be rebuilt.
                            this.SLDBuilder.EditRibbon.Ribbon.IsTopologyBuildRequired = true;

                            if (!isCancell)
                            {
                                // Propagation starts from the single first component id, and the
                                // property editor then opens on all of the bunch's ids.
                                this.SLDBuilder.EditRibbon.Propogate(HostApplicationServices.WorkingDatabase, ids, false);

                                //Show Property Editor
                                this.SLDBuilder.EditRibbon.CompEdit.ShowComponentEditorViewModel(ExtendedProperties.GetObjectIdCollection(sldBtsRiser), NetBlockNameEnumerator.NetBtsRiser.ToString());
                            }
                        }
                    }
                }

                // isCancell is false on every path that reaches here, so any run that did not
                // return early commits.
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
        private Point3d GetBtsRiserLocationPoint(Point3d droppedPt, double numLoads)
        {
            // Worked numbers with distance 160: counts up to 3 give 0. For 4, cuntInt is 3 and
            // temp is 1, odd, so the shift is 160. For 5, cuntInt is 4 and temp is 2, even, so the
            // shift is 160. For 7, cuntInt is 6 and temp is 3, even, so the shift is 320.
            double cuntInt = numLoads - 1;
            double distance = 160;
            double initialValue = 0;
            if (cuntInt > 2.00)
            {
                double temp = Math.Floor(cuntInt / 2.00);
                // Exact comparison with 1.0 sends fractional counts, whose remainder is never
                // exactly 1, to the even branch.
                if ((cuntInt % 2.00).Equals(1.00))
                {
                    initialValue = initialValue + (temp * distance);
                }
                else
                {
                    initialValue = initialValue + ((temp - 1) * distance);
                }
            }

            // The shift applies to X only; Y is lowered by a fixed 5 and Z is unchanged.
            return new Point3d(droppedPt.X - initialValue, droppedPt.Y - 5, droppedPt.Z);
        }

        /// <summary>
        /// Method executed when Circuit>Edit>Single Line Diagram Builder>Place BtsRiser icon is clicked 
        /// </summary>
        public void Call_PlaceBtsRiser()
        {
            Database dwg = HostApplicationServices.WorkingDatabase;

            //Check the assembledPlace.dwg file exist (when it is miss by user)
            if (!Utils.Instance.Dwg.IsBlockExist(dwg, this.SLDBuilder.EditRibbon.AssemblyDwgName))
            {
                //Insert the external block
                string dwgPath = Utils.Instance.Dwg.GetDwgBlocksPath(this.SLDBuilder.EditRibbon.AssemblyDwgName + ".dwg");
                // Runs only when the assembly block is not yet defined in the drawing.
                Utils.Instance.Dwg.InsertExternalBlock(dwg, dwgPath, "BlockLibrary", false);
            }

            // A missing functional block logs a formatted message to the ribbon console and
            // returns before any system variable changes.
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
                // Both sets read the current values first; NewVars is then edited and pushed, and
                // OldVars stays as the restore copy.
                this.SLDBuilder.EditRibbon.NewVars.ReadSystemVariablesFromAcad();
                this.SLDBuilder.EditRibbon.NewVars.Osmode = 8;
                this.SLDBuilder.EditRibbon.NewVars.Snapmode = (int)SnapMode.TurnOnSnapper;
                this.SLDBuilder.EditRibbon.NewVars.Aperture = 50;
                this.SLDBuilder.EditRibbon.NewVars.SetSystemVariablesToAcad();
                // The finally block puts the original variables back even when placement throws or
                // returns early.
                try
                {
                    ProcessPlaceBtsRiserBlock();
                }
                finally
                {
                    this.SLDBuilder.EditRibbon.OldVars.SetSystemVariablesToAcad();
                }

            }

        }
    }
}
