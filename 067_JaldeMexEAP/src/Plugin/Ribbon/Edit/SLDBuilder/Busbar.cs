/*
 * Places a distribution busbar and a row of identical loads on the single-line diagram.
 * Call_PlaceSwitchBoard first makes sure the block library and the distributional block are in the
 * drawing. It then saves the user's system variables, applies snap settings, runs
 * ProcessPlaceDistributionalBlock and restores the saved values. That method takes a point from
 * the jig and asks for the load type and count. It generates the busbar bunch at a point shifted
 * by GetBusbarLocationPoint, places each load through the builder's load helpers and writes the
 * busbar polarity. When the connection check allows it, it propagates topology and opens the
 * component editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.FunctionalBlockBuilder;
using Autodesk.AutoCAD.Windows;

namespace JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder
{
    /// <summary>
    /// Holds the switch-board placement command and keeps no drawing state of its own. It reaches
    /// the jig, helpers, system-variable sets and load placers through the builder given to the
    /// constructor.
    /// </summary>
    class Busbar
    {
        internal SLDBuilder SLDBuilder { get; private set; }

        /// <summary>AutoCAD colour indexes of the connection stroke drawn round a placed component.</summary>
        internal static class BusbarShapeColorIndex
        {
            internal const int GREEN = 3;
            internal const int BLUE = 5;
        }

        public Busbar(SLDBuilder builder)
        {
            this.SLDBuilder = builder;
        }

        /// <summary>
        /// Update busbar polarity
        /// </summary>
        private void UpdateBusbarPolarity(ObjectIdCollection objidCollection, string polarity)
        {
            foreach (ObjectId objId in objidCollection)
            {
                // A synchronizer is built for each id against the working database and is used
                // only to find the attribute block linked to that entity.
                TerminalSynchronizer terSync = new TerminalSynchronizer(HostApplicationServices.WorkingDatabase);
                string blockName = Utils.Instance.Dwg.GetBlockName(HostApplicationServices.WorkingDatabase, objId);
                // Only busbar blocks get the attribute, so load and other blocks in the same bunch
                // are skipped.
                if (blockName.Equals(NetBlockNameEnumerator.NetBusbar.ToString()))
                {
                    Entity ent = Utils.Instance.Dwg.GetEntity(HostApplicationServices.WorkingDatabase, objId, OpenMode.ForRead);
                    ObjectId attrId = terSync.GetAttributeBlockId(ent.ObjectId).Value;
                    Utils.Instance.Dwg.UpdateAttribute(HostApplicationServices.WorkingDatabase, attrId, "Polarity",polarity);
                }

            }
        }

        /// <summary>
        /// Jigger for Port
        /// </summary>
        private void ProcessPlaceDistributionalBlock()
        {
            Point3d droppedPt;
            // The jig previews the distributional block, and only an OK result with a picked point
            // lets the command continue.
            PromptResult ppRes = SLDBuilder.EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.DistributionalFunctionalBlock, out droppedPt);

            if (ppRes.Status == PromptStatus.OK)
            {
                Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

                PromptKeywordOptions pKeyOpts = new PromptKeywordOptions("\n " + Resources.CompositeApplicationResource.resEntertypeofLoad);
                // Each keyword's global name is a digit, so StringResult later converts to 1, 2 or
                // 3; pressing Enter takes the default, a passive load.
                pKeyOpts.Keywords.Add("1", "Passive");
                pKeyOpts.Keywords.Add("2", "Socket");
                pKeyOpts.Keywords.Add("3", "Motor");
                pKeyOpts.Keywords.Default = "1";

                PromptResult pKeyRes = ed.GetKeywords(pKeyOpts);
                if (pKeyRes.Status != PromptStatus.OK)
                    return;

                // The count is read as a double, and the prompt refuses zero and negatives;
                // nothing below runs unless the value is above zero.
                PromptDoubleOptions opt = new PromptDoubleOptions("\n " + Resources.CompositeApplicationResource.reEnterNumberOfLoads);
                opt.AllowNegative = false;
                opt.AllowZero = false;
                opt.DefaultValue = 1;
                PromptDoubleResult ppDbRes = ed.GetDouble(opt);
                if (ppDbRes.Value > 0)
                {
                    BusbarDistributionBunch bdib = new BusbarDistributionBunch();
                    // One downstream load bunch of the chosen type is added for each requested
                    // load, and any choice other than 1 or 2 yields a motor load.
                    for (int i = 0; i < ppDbRes.Value; i++)
                    {
                        if (Convert.ToInt32(pKeyRes.StringResult) == 1)
                        {
                            PassiveLoadBunch plb = new PassiveLoadBunch();
                            bdib.Downstream.Add(plb);
                        }
                        else if (Convert.ToInt32(pKeyRes.StringResult) == 2)
                        {
                            SocketLoadBunch slb = new SocketLoadBunch();
                            bdib.Downstream.Add(slb);
                        }
                        else
                        {
                            AsynchronousMotorLoadBunch aslb = new AsynchronousMotorLoadBunch();
                            bdib.Downstream.Add(aslb);
                        }
                    }

                    // The busbar origin is moved left of the dropped point by the width from
                    // GetBusbarLocationPoint and lowered by 5.
                    Point3d bussbarPlacePoint = GetBusbarLocationPoint(droppedPt, ppDbRes.Value); 

                    ExtendedProperties.SetOrigin(bdib, bussbarPlacePoint);
                    SLDGenerator slg = new SLDGenerator(HostApplicationServices.WorkingDatabase);
                    // Generates the busbar bunch's components, and the first entry later seeds
                    // topology propagation.
                    List<SLDComponent> busbarSldComponentsList = slg.Generate(bdib, true);
                    // Loads will be drawn from bussbar mid - 100
                    double loadLength = 160;
                    double offset = 20;
                    double noLoads = ppDbRes.Value;
                    // The count is truncated to a whole number of loads to place, so 3 gives three
                    // iterations.
                    double loadFrom = ((int)noLoads);
                    string polarity = string.Empty;

                    for (int i = 0; i < loadFrom; i++)
                    {
                        // Loads are spaced 160 apart, starting 80 left of the busbar origin; a
                        // busbar at X = 1000 puts loads at 920, 1080, 1240 and so on.
                        Point3d placeLoadPoint = new Point3d(bussbarPlacePoint.X - 100+offset+i * loadLength ,
                            bussbarPlacePoint.Y,
                            bussbarPlacePoint.Z);
                        if (Convert.ToInt32(pKeyRes.StringResult) == 1)
                        {
                            PassiveLoadBunch plb;
                            // Each load is generated as its own bunch at that point by the
                            // builder's load helper, and the returned bunch is not used here.
                            SLDBuilder.PassiveLoad.PlacePassiveLoad(placeLoadPoint, out plb);
                        }
                        else if (Convert.ToInt32(pKeyRes.StringResult) == 2)
                        {
                            SocketLoadBunch slb;
                            SLDBuilder.SocketLoad.PlaceSocketLoad(placeLoadPoint, out slb);
                        }
                        else
                        {
                            AsynchronousMotorLoadBunch aslb;
                            SLDBuilder.MotorLoad.PlaceMotorLoad(placeLoadPoint, out aslb);
                        }
                    }

                    // polarity is not reassigned after its declaration, and that value is what
                    // gets written to every busbar block of the bunch.
                    UpdateBusbarPolarity(ExtendedProperties.GetObjectIdCollection(bdib), polarity);

                    bool isOverlapped;
                    // The check runs at the dropped point flattened to Z = 0, with the last flag
                    // true, whereas the other placement commands pass false.
                    bool isValid = SLDBuilder.EditRibbon.Helper.ValidateComponentConnection(HostApplicationServices.WorkingDatabase, new Point3d(droppedPt.X, droppedPt.Y, 0), false, true, out isOverlapped);
                    if (isOverlapped)
                    {
                        // On overlap the new components are outlined with colour index 3 (green)
                        // when the connection is valid, and with index 1 (red) when it is not.
                        SLDBuilder.EditRibbon.Helper.DrawVectorGraphics(HostApplicationServices.WorkingDatabase, ExtendedProperties.GetObjectIdCollection(bdib), (isValid) ? BusbarShapeColorIndex.GREEN : 1);
                    }
                    // Propagation and the editor run when the connection is valid or nothing
                    // overlaps; an overlapping invalid placement stays drawn but is not
                    // propagated.
                    if (isValid || !isOverlapped)
                    {
                        List<ObjectId> outIds = new List<ObjectId>();
                        outIds.Add(busbarSldComponentsList[0].ComponentId.Value);
                        SLDBuilder.EditRibbon.Ribbon.IsTopologyBuildRequired = true;
                        SLDBuilder.EditRibbon.Propogate(HostApplicationServices.WorkingDatabase, outIds, false);
                        SLDBuilder.EditRibbon.CompEdit.ShowComponentEditorViewModel(ExtendedProperties.GetObjectIdCollection(bdib), NetBlockNameEnumerator.NetBusbar.ToString());
                    }
                }
            } // enter droped point
        }

        /// <summary>
        /// Works out the busbar start point from the load count. With division = count - 1 and
        /// division above 2, the shift is floor(division/2) * 160 when division is odd, and one
        /// step less when it is even. So 6 loads give division 5 and a shift of 320, 5 loads give
        /// division 4 and 160, and 3 or fewer give no shift. The point is also lowered by 5.
        /// </summary>
        private Point3d GetBusbarLocationPoint(Point3d droppedPt, double noLoads)
        {
             double loadLength = 160;
                    double division = (noLoads - 1);
                    double width = 0;
                    if (division > 2)
                    {
                        double dividedNumber = System.Math.Floor(division / 2);
                        if ((division % 2).Equals(1))
                        {
                            width += (dividedNumber * loadLength);
                        }
                        else
                        {
                            width += ((dividedNumber-1) * loadLength);
                        }
                    }

                    return new Point3d(droppedPt.X - width, droppedPt.Y -5, droppedPt.Z);
        }

        /// <summary>
        /// Call the command to Place Switch Board
        /// </summary>
        public void Call_PlaceSwitchBoard()
        {
            // The assembly drawing is inserted as a block library only when its block is not yet
            // defined, so repeated calls do not import it again.
            Database db = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
            if (!Utils.Instance.Dwg.IsBlockExist(db, SLDBuilder.EditRibbon.AssemblyDwgName))
            {
                string blockPath = Utils.Instance.Dwg.GetDwgBlocksPath(SLDBuilder.EditRibbon.AssemblyDwgName + ".dwg");
                Utils.Instance.Dwg.InsertExternalBlock(db, blockPath, "BlockLibrary", false);
            }
            // Without the distributional block definition the command logs to the ribbon console
            // and stops before any system variable is touched.
            if (!Utils.Instance.Dwg.IsBlockExist(db,FunctionalBlockEnumerator.DistributionalFunctionalBlock.ToString()))
            {
                string message = string.Format(Resources.CompositeApplicationResource.resBlockDoesNotExistInThisDrawing, FunctionalBlockEnumerator.DistributionalFunctionalBlock.ToString());
                SLDBuilder.EditRibbon.Ribbon.LogToConsole(message);
                return;
            }

            // OldVars keeps the user's settings, while NewVars starts from the same values and
            // overrides only object snap mode, snapper and aperture.
            SLDBuilder.EditRibbon.OldVars.ReadSystemVariablesFromAcad();
            SLDBuilder.EditRibbon.NewVars.ReadSystemVariablesFromAcad();
            SLDBuilder.EditRibbon.NewVars.Osmode = 8;
            SLDBuilder.EditRibbon.NewVars.Snapmode = (int)SnapMode.TurnOnSnapper;
            SLDBuilder.EditRibbon.NewVars.Aperture = 50;
            SLDBuilder.EditRibbon.NewVars.SetSystemVariablesToAcad();

            ProcessPlaceDistributionalBlock();

            // Restores the saved settings once the placement returns, including after a cancelled
            // prompt.
            SLDBuilder.EditRibbon.OldVars.SetSystemVariablesToAcad();
        }
    }
}
