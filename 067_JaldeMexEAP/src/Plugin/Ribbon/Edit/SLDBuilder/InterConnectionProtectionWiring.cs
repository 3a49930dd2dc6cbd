/*
 * Places an interconnection and protection wiring bunch where the user drops it.
 * Call_PlaceInterConnectionProductionWiring loads the block library if needed and checks for the
 * interconnection circuit-breaker block. It saves the user's system variables, applies snap
 * settings, hides busbar terminals, runs the placement and restores the saved variables. The
 * placement jigs a point, checks the connection, generates the bunch there, outlines it on overlap
 * and shows the terminals again. It propagates topology and opens the editor when the connection
 * is valid or nothing overlaps.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder
{
    /// <summary>
    /// Wiring-bunch placement command that reaches all ribbon state through the parent builder.
    /// </summary>
    class InterConnectionProtectionWiring
    {
        internal SLDBuilder SLDBuilder { get; private set; }

        public InterConnectionProtectionWiring(SLDBuilder builder)
        {
            this.SLDBuilder = builder;
        }

        /// <summary>
        /// Place InterconnectionWiringBunch
        /// </summary>
        private void ProcessPlaceInterConnectionProtectionWiringBunch()
        {
            Point3d droppedPt;
            // The jig previews the interconnection wiring functional block, and a cancelled prompt
            // only shows the busbar terminals again.
            PromptResult ppRes = SLDBuilder.EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.InterconnectionBunchWiringFunctionalBlock, out droppedPt);
            if (ppRes.Status == PromptStatus.OK)
            {
                bool isOverlapped;
                // The check runs before generation, so it sees the drawing without the new bunch.
                bool isValid = SLDBuilder.EditRibbon.Helper.ValidateComponentConnection(HostApplicationServices.WorkingDatabase, droppedPt, false, false, out isOverlapped);
            
                InterConnectionProtectionWiringBunch icpwb = new InterConnectionProtectionWiringBunch();
                ExtendedProperties.SetOrigin(icpwb, droppedPt);
                SLDGenerator slg = new SLDGenerator(HostApplicationServices.WorkingDatabase);
                // The first generated component seeds topology propagation below.
                List<SLDComponent> outSldComponentsList = slg.Generate(icpwb, true);   

                if (isOverlapped)
                {
                    // On overlap the bunch is outlined with index 3 (green) when valid, and with
                    // index 1 (red) otherwise.
                    SLDBuilder.EditRibbon.Helper.DrawVectorGraphics(HostApplicationServices.WorkingDatabase, ExtendedProperties.GetObjectIdCollection(icpwb), (isValid) ? Busbar.BusbarShapeColorIndex.GREEN : 1);
                }

                // Terminals hidden by the entry point are shown again on both branches.
                SLDBuilder.EditRibbon.Helper.ShowBusBarTerminals(HostApplicationServices.WorkingDatabase);
                if (isValid || !isOverlapped)
                {
                    List<ObjectId> outIds = new List<ObjectId>();
                    outIds.Add(outSldComponentsList[0].ComponentId.Value);
                    SLDBuilder.EditRibbon.Ribbon.IsTopologyBuildRequired = true;
                    SLDBuilder.EditRibbon.Propogate(HostApplicationServices.WorkingDatabase, outIds, false);
                    // The editor is opened with the circuit-breaker net block name.
                    SLDBuilder.EditRibbon.CompEdit.ShowComponentEditorViewModel(ExtendedProperties.GetObjectIdCollection(icpwb), NetBlockNameEnumerator.NetCircuitBreaker.ToString());
                }
            }
            else
            {
                SLDBuilder.EditRibbon.Helper.ShowBusBarTerminals(HostApplicationServices.WorkingDatabase);
            }
        }

        /// <summary>
        /// Entry point to for place interconnection and protection bunch wiring command
        /// </summary>
        public void Call_PlaceInterConnectionProductionWiring()
        {
            Database db = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
            if (!Utils.Instance.Dwg.IsBlockExist(db, SLDBuilder.EditRibbon.AssemblyDwgName))
            {
                string blockPath = Utils.Instance.Dwg.GetDwgBlocksPath(SLDBuilder.EditRibbon.AssemblyDwgName + ".dwg");
                Utils.Instance.Dwg.InsertExternalBlock(db, blockPath, "BlockLibrary", false);
            }

            // The interconnection circuit-breaker block gates the command, while the logged
            // message names the interconnection block.
            if (!Utils.Instance.Dwg.IsBlockExist(db, FunctionalBlockEnumerator.InterconnectionBunchCBFunctionalBlock.ToString()))
            {
                string message = string.Format(Resources.CompositeApplicationResource.resBlockDoesNotExistInThisDrawing, FunctionalBlockEnumerator.InterconnectionBunchFunctionalBlock.ToString());
                SLDBuilder.EditRibbon.Ribbon.LogToConsole(message);
                return;
            }

            // User settings are saved before the snap overrides and put back once the placement
            // returns.
            SLDBuilder.EditRibbon.OldVars.ReadSystemVariablesFromAcad();
            SLDBuilder.EditRibbon.NewVars.ReadSystemVariablesFromAcad();
            SLDBuilder.EditRibbon.NewVars.Osmode = 8;
            SLDBuilder.EditRibbon.NewVars.Snapmode = (int)SnapMode.TurnOnSnapper;
            SLDBuilder.EditRibbon.NewVars.Aperture = 50;
            SLDBuilder.EditRibbon.NewVars.SetSystemVariablesToAcad();

            // Terminals are hidden for the placement; the process method shows them again whether
            // or not a point was picked.
            SLDBuilder.EditRibbon.Helper.HideBusbarTerminals(HostApplicationServices.WorkingDatabase, false);

            ProcessPlaceInterConnectionProtectionWiringBunch();

            SLDBuilder.EditRibbon.OldVars.SetSystemVariablesToAcad();

        }
    }
}
