/*
 * Places an interconnection and protection bunch where the user drops it.
 * Call_PlaceInterConnectionProtection loads the block library if needed and checks for the
 * interconnection circuit-breaker block. It saves system variables, applies snap settings, hides
 * busbar terminals, runs the placement and restores the saved values.
 * ProcessPlaceInterConnectionProtectionBunch jigs a point, validates the connection, generates an
 * InterConnectionProtectionBunch, outlines it on overlap and shows the terminals. It then
 * propagates topology and opens the editor when allowed.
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
    /// Protection-bunch placement command that reaches all ribbon state through the parent builder.
    /// </summary>
    class InterconnectionProtection
    {
        internal SLDBuilder SLDBuilder { get; private set; }

        public InterconnectionProtection(SLDBuilder builder)
        {
            this.SLDBuilder = builder;
        }

        /// <summary>
        /// Place InterconnectionBunch
        /// </summary>
        private void ProcessPlaceInterConnectionProtectionBunch()
        {
            Point3d droppedPt;
            // The jig previews the interconnection wiring functional block, while the bunch
            // generated below is the protection bunch.
            PromptResult ppRes = SLDBuilder.EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.InterconnectionBunchWiringFunctionalBlock, out droppedPt);
            if (ppRes.Status == PromptStatus.OK)
            {
                bool isOverlapped;
                // The connection is validated at the dropped point before the bunch exists in the
                // drawing.
                bool isValid = SLDBuilder.EditRibbon.Helper.ValidateComponentConnection(HostApplicationServices.WorkingDatabase, droppedPt, false, false, out isOverlapped);
            
                InterConnectionProtectionBunch icpb = new InterConnectionProtectionBunch();
                ExtendedProperties.SetOrigin(icpb, droppedPt);
                SLDGenerator slg = new SLDGenerator(HostApplicationServices.WorkingDatabase);
                List<SLDComponent> outSldComponentsList = slg.Generate(icpb, true);   

                if (isOverlapped)
                {
                    // The green outline marks a valid overlapping connection, and colour index 1
                    // (red) marks an invalid one.
                    SLDBuilder.EditRibbon.Helper.DrawVectorGraphics(HostApplicationServices.WorkingDatabase, ExtendedProperties.GetObjectIdCollection(icpb), (isValid) ? Busbar.BusbarShapeColorIndex.GREEN : 1);
                }

                // Busbar terminals hidden by the entry point are shown again on both branches.
                SLDBuilder.EditRibbon.Helper.ShowBusBarTerminals(HostApplicationServices.WorkingDatabase);
                // Overlapping but invalid placements stay in the drawing without propagation or
                // the editor.
                if (isValid || !isOverlapped)
                {
                    List<ObjectId> outIds = new List<ObjectId>();
                    // The first generated component seeds topology propagation.
                    outIds.Add(outSldComponentsList[0].ComponentId.Value);
                    SLDBuilder.EditRibbon.Ribbon.IsTopologyBuildRequired = true;
                    SLDBuilder.EditRibbon.Propogate(HostApplicationServices.WorkingDatabase, outIds, false);
                    SLDBuilder.EditRibbon.CompEdit.ShowComponentEditorViewModel(ExtendedProperties.GetObjectIdCollection(icpb), NetBlockNameEnumerator.NetCircuitBreaker.ToString());
                }
            }
            else
            {
                SLDBuilder.EditRibbon.Helper.ShowBusBarTerminals(HostApplicationServices.WorkingDatabase);
            }
        }

        /// <summary>
        /// Entry point to for place interconnection and protection bunch
        /// </summary>
        public void Call_PlaceInterConnectionProtection()
        {
            Database db = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
            if (!Utils.Instance.Dwg.IsBlockExist(db, SLDBuilder.EditRibbon.AssemblyDwgName))
            {
                string blockPath = Utils.Instance.Dwg.GetDwgBlocksPath(SLDBuilder.EditRibbon.AssemblyDwgName + ".dwg");
                Utils.Instance.Dwg.InsertExternalBlock(db, blockPath, "BlockLibrary", false);
            }

            // The interconnection circuit-breaker block gates the command, while the message names
            // the interconnection block.
            if (!Utils.Instance.Dwg.IsBlockExist(db, FunctionalBlockEnumerator.InterconnectionBunchCBFunctionalBlock.ToString()))
            {
                string message = string.Format(Resources.CompositeApplicationResource.resBlockDoesNotExistInThisDrawing, FunctionalBlockEnumerator.InterconnectionBunchFunctionalBlock.ToString());
                SLDBuilder.EditRibbon.Ribbon.LogToConsole(message);
                return;
            }

            // The user's variables are saved, then snap mode, snapper and aperture are overridden
            // for the placement.
            SLDBuilder.EditRibbon.OldVars.ReadSystemVariablesFromAcad();
            SLDBuilder.EditRibbon.NewVars.ReadSystemVariablesFromAcad();
            SLDBuilder.EditRibbon.NewVars.Osmode = 8;
            SLDBuilder.EditRibbon.NewVars.Snapmode = (int)SnapMode.TurnOnSnapper;
            SLDBuilder.EditRibbon.NewVars.Aperture = 50;
            SLDBuilder.EditRibbon.NewVars.SetSystemVariablesToAcad();

            SLDBuilder.EditRibbon.Helper.HideBusbarTerminals(HostApplicationServices.WorkingDatabase, false);

            ProcessPlaceInterConnectionProtectionBunch();

            // Restores the saved variables once the placement returns.
            SLDBuilder.EditRibbon.OldVars.SetSystemVariablesToAcad();

        }
    }
}
