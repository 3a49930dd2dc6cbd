/*
 * Places a medium-voltage source on the single-line diagram and follows the same path as the LV
 * source placement. Call_PlaceMVSource makes sure the block definitions exist, applies snap
 * settings and hides busbar terminals. It then calls ProcessPlaceMVSource and restores the saved
 * system variables afterwards. ProcessPlaceMVSource takes a drop point from the jig, generates the
 * source, and decides two things before drawing any stroke: whether the drop lands on distribution
 * BTS, and whether parallel transformer processing applies. Those two flags then choose between
 * deleting the components, propagating with the component editor, and propagating alone.
 */
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.FunctionalBlockBuilder.Model;
using JaldeMex.EAP.SingleLineDiagram;
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using System.Linq;
namespace JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder
{
    internal class MVSource
    {
        /// <summary>
        /// Owning builder; it also supplies the ParallelTransformer helper used after generation.
        /// </summary>
        internal SLDBuilder SLDBuilder { get; private set; }

        public MVSource(SLDBuilder builder)
        {
            SLDBuilder = builder;
        }

        /// <summary>
        /// Method to place MV source
        /// </summary>
        private void ProcessPlaceMVSource()
        {
            // Distance tolerance for the distribution BTS check at the drop point.
            double tolerance = 0.001;
            Point3d pt;
            PromptResult result = SLDBuilder.EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.MVSourceFunctionalBlock, out pt);
            if (result.Status == PromptStatus.OK)
            {
                bool isConnectionStrokeRequired = false;

                // The third argument is true here, as in LV source placement, while load placement
                // passes false.
                bool IsValidConnection = SLDBuilder.EditRibbon.Helper.ValidateComponentConnection
                    (HostApplicationServices.WorkingDatabase, pt, true, false, out isConnectionStrokeRequired);

                MVSourceBunch mvSource = new MVSourceBunch();
                mvSource.SetOrigin(pt);
                Dictionary<string, string> netPropDictionary = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                Helpers.ComponentPropertyManager.Instance.UpdateAndGetCompConfig(typeof(NetPowerTransformer), netPropDictionary);
                SLDGenerator sld = new SLDGenerator(HostApplicationServices.WorkingDatabase);
                // The list is used twice below: its first component seeds propagation and its last
                // one is handed to the parallel transformer check.
                List<SLDComponent> slds = sld.Generate(mvSource, true);
                //Deleting if source placed in distribution bts
                bool isBtsDist = (IsValidConnection || !isConnectionStrokeRequired) && SLDBuilder.EditRibbon.ValidateBtsDistribution(HostApplicationServices.WorkingDatabase, pt, tolerance, false);
                //Generate Parallel Trasnformer
                bool isParallelProcess = !isBtsDist && SLDBuilder.ParallelTransformer.ProcessParallelTransformeronBusbar(slds.Last(), null);

                if (isConnectionStrokeRequired)
                {
                    // Green marks a valid connection and blue an invalid one.
                    SLDBuilder.EditRibbon.Helper.DrawVectorGraphics(HostApplicationServices.WorkingDatabase, mvSource.GetObjectIdCollection(), IsValidConnection ? Busbar.BusbarShapeColorIndex.GREEN : Busbar.BusbarShapeColorIndex.BLUE);
                }
                // Reverses the terminal hiding done before the jig.
                SLDBuilder.EditRibbon.Helper.ShowBusBarTerminals(HostApplicationServices.WorkingDatabase);
                // An invalid connection that needs a stroke leaves the source drawn but skips
                // topology, deletion, propagation and the editor.
                if (IsValidConnection || !isConnectionStrokeRequired)
                {
                    List<ObjectId> objIDCol = new List<ObjectId>();
                    objIDCol.Add(slds[0].ComponentId.Value);
                    SLDBuilder.EditRibbon.Ribbon.IsTopologyBuildRequired = true;
                    // No parallel transformers are built for a source on distribution busbar
                    // trunking, so deleting the components listed in slds removes all that was
                    // placed.
                    if (isBtsDist)
                    {
                        SLDBuilder.EditRibbon.FunctionalBunchDelete.DeleteBunch(slds);
                    }
                    else
                    {
                        SLDBuilder.EditRibbon.Propogate(HostApplicationServices.WorkingDatabase, objIDCol, false);
                        // When parallel transformer processing reported true, propagation still
                        // runs but the editor for the new source is not opened.
                        if (!isParallelProcess)
                        {
                            SLDBuilder.EditRibbon.CompEdit.ShowComponentEditorViewModel(mvSource.GetObjectIdCollection(), NetBlockNameEnumerator.NetSource.ToString());

                        }

                    }
                }
            }
            else
            {
                SLDBuilder.EditRibbon.Helper.ShowBusBarTerminals(HostApplicationServices.WorkingDatabase);
            }
        }

        /// <summary>
        /// MV Source
        /// </summary>
        public void Call_PlaceMVSource()
        {
            Database db = HostApplicationServices.WorkingDatabase;
            // The assembly drawing is inserted as an external block only when its block is not yet
            // defined.
            if (!Utils.Instance.Dwg.IsBlockExist(db, SLDBuilder.EditRibbon.AssemblyDwgName))
            {
                string dwgOpenPath = Utils.Instance.Dwg.GetDwgBlocksPath(SLDBuilder.EditRibbon.AssemblyDwgName + ".dwg");
                Utils.Instance.Dwg.InsertExternalBlock(db, dwgOpenPath, "BlockLibrary", false);
            }

            // A missing MV source functional block is logged, and the method returns before system
            // variables are saved or changed.
            if (!Utils.Instance.Dwg.IsBlockExist(db, FunctionalBlockEnumerator.MVSourceFunctionalBlock.ToString()))
            {
                string message = String.Format(global::JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource.resBlockDoesNotExistInThisDrawing, FunctionalBlockEnumerator.MVSourceFunctionalBlock.ToString());
                SLDBuilder.EditRibbon.Ribbon.LogToConsole(message);
                return;
            }
            // OldVars holds the settings to restore, and NewVars is read from the same state
            // before three values are overridden and applied.
            SLDBuilder.EditRibbon.OldVars.ReadSystemVariablesFromAcad();
            SLDBuilder.EditRibbon.NewVars.ReadSystemVariablesFromAcad();

            SLDBuilder.EditRibbon.NewVars.Osmode = 8;
            SLDBuilder.EditRibbon.NewVars.Snapmode = (int)SnapMode.TurnOnSnapper;
            SLDBuilder.EditRibbon.NewVars.Aperture = 50;
            SLDBuilder.EditRibbon.NewVars.SetSystemVariablesToAcad();

            SLDBuilder.EditRibbon.Helper.HideBusbarTerminals(HostApplicationServices.WorkingDatabase, true);

            ProcessPlaceMVSource();

            // Restores the settings read into OldVars at the start of this call.
            SLDBuilder.EditRibbon.OldVars.SetSystemVariablesToAcad();
        }
    }
}
