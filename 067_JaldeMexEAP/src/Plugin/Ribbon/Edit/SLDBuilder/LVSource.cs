/*
 * Places a low-voltage source on the single-line diagram from the Edit ribbon. Call_PlaceLVSource
 * makes sure the needed block definitions exist in the working drawing. It then applies snap
 * settings, hides busbar terminals and runs ProcessPlaceLVSource. That method asks for a drop
 * point, generates the source components there, and then either deletes them or propagates from
 * them and opens the component editor. Both methods reach the jig, helpers and ribbon state
 * through the shared SLDBuilder's EditRibbon, and the saved system variables are written back once
 * placement ends.
 */
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.FunctionalBlockBuilder.Model;
using JaldeMex.EAP.SingleLineDiagram;
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder
{
    internal class LVSource
    {
        /// <summary>
        /// Owning builder, set once in the constructor; every drawing, jig and helper call goes
        /// through its EditRibbon.
        /// </summary>
        internal SLDBuilder SLDBuilder { get; private set; }

        public LVSource(SLDBuilder builder)
        {
            SLDBuilder = builder;
        }

        /// <summary>
        /// Method to place Low Voltage source
        /// </summary>
        private void ProcessPlaceLVSource()
        {
            // Distance tolerance passed to the distribution BTS check when matching the drop
            // point.
            double tolerance = 0.001;
            Point3d pt;
            PromptResult result = SLDBuilder.EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.LVSourceFunctionalBlock, out pt);
            if (result.Status == PromptStatus.OK)
            {
                bool isConnectionStrokeRequired = false;

                // Checks the drop point against what it would connect to; the return value says
                // whether the connection is valid, and the out flag says whether a connection
                // stroke must be drawn.
                bool IsValidConnection = SLDBuilder.EditRibbon.Helper.ValidateComponentConnection
                    (HostApplicationServices.WorkingDatabase, pt, true, false, out isConnectionStrokeRequired);

                LVSourceBunch lvSource = new LVSourceBunch();
                lvSource.SetOrigin(pt);
                SLDGenerator sld = new SLDGenerator(HostApplicationServices.WorkingDatabase);
                // Generation runs whatever the validation said, so the source is in the drawing
                // even when its connection fails; the first entry of the returned list later seeds
                // propagation.
                List<SLDComponent> slds = sld.Generate(lvSource, true);
                if (isConnectionStrokeRequired)
                {
                    SLDBuilder.EditRibbon.Helper.DrawVectorGraphics(HostApplicationServices.WorkingDatabase, lvSource.GetObjectIdCollection(), IsValidConnection ? Busbar.BusbarShapeColorIndex.GREEN : Busbar.BusbarShapeColorIndex.BLUE);
                }
                // Reverses the hiding of busbar terminals done in Call_PlaceLVSource before the
                // jig started.
                SLDBuilder.EditRibbon.Helper.ShowBusBarTerminals(HostApplicationServices.WorkingDatabase);
                // A source whose stroke is needed but whose connection is invalid stays drawn with
                // its blue stroke, and topology, propagation and the editor are skipped for it.
                if (IsValidConnection || !isConnectionStrokeRequired)
                {
                    List<ObjectId> objIDCol = new List<ObjectId>();
                    objIDCol.Add(slds[0].ComponentId.Value);
                    SLDBuilder.EditRibbon.Ribbon.IsTopologyBuildRequired = true;
                    //Deleting if source placed in distribution bts
                    bool isBtsDist = SLDBuilder.EditRibbon.ValidateBtsDistribution(HostApplicationServices.WorkingDatabase, pt, tolerance, false);
                    if (isBtsDist)
                    {
                        // The components just generated are removed again, so nothing from this
                        // drop remains.
                        SLDBuilder.EditRibbon.FunctionalBunchDelete.DeleteBunch(slds);
                    }
                    else
                    {
                        SLDBuilder.EditRibbon.Propogate(HostApplicationServices.WorkingDatabase, objIDCol, false);
                        SLDBuilder.EditRibbon.CompEdit.ShowComponentEditorViewModel(lvSource.GetObjectIdCollection(), NetBlockNameEnumerator.NetLvNetworkFeeder.ToString());
                    }
                }
            }
            else
            {
                SLDBuilder.EditRibbon.Helper.ShowBusBarTerminals(HostApplicationServices.WorkingDatabase);
            }
        }

        /// <summary>
        /// LV Source
        /// </summary>
        public void Call_PlaceLVSource()
        {

            Database db = HostApplicationServices.WorkingDatabase;
            // The assembly drawing is inserted from the blocks folder only while its block is
            // undefined, so repeated calls do not insert it twice.
            if (!Utils.Instance.Dwg.IsBlockExist(db, SLDBuilder.EditRibbon.AssemblyDwgName))
            {
                string dwgOpenPath = Utils.Instance.Dwg.GetDwgBlocksPath(SLDBuilder.EditRibbon.AssemblyDwgName + ".dwg");
                Utils.Instance.Dwg.InsertExternalBlock(db, dwgOpenPath, "BlockLibrary", false);
            }
            // When the LV source functional block is still missing, the message is logged and the
            // method returns before any system variable is touched.
            if (!Utils.Instance.Dwg.IsBlockExist(db, FunctionalBlockEnumerator.LVSourceFunctionalBlock.ToString()))
            {
                string message = String.Format(global::JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource.resBlockDoesNotExistInThisDrawing, FunctionalBlockEnumerator.LVSourceFunctionalBlock.ToString());
                SLDBuilder.EditRibbon.Ribbon.LogToConsole(message);
                return;
            }
            // OldVars keeps the current settings for the restore at the end; NewVars starts from
            // the same values and only three of them are overridden.
            SLDBuilder.EditRibbon.OldVars.ReadSystemVariablesFromAcad();
            SLDBuilder.EditRibbon.NewVars.ReadSystemVariablesFromAcad();

            SLDBuilder.EditRibbon.NewVars.Osmode = 8;
            SLDBuilder.EditRibbon.NewVars.Snapmode = (int)SnapMode.TurnOnSnapper;
            SLDBuilder.EditRibbon.NewVars.Aperture = 50;
            SLDBuilder.EditRibbon.NewVars.SetSystemVariablesToAcad();

            SLDBuilder.EditRibbon.Helper.HideBusbarTerminals(HostApplicationServices.WorkingDatabase, true);

            ProcessPlaceLVSource();
            
            // Runs after placement whether the user dropped or cancelled, since
            // ProcessPlaceLVSource returns in both cases.
            SLDBuilder.EditRibbon.OldVars.SetSystemVariablesToAcad();
        }
    }
}
