/*
 * Places an interconnection protection bunch at a point the user picks. The public entry point
 * loads the assembly block library if it is missing and verifies that the circuit-breaker
 * interconnection block exists. It then applies endpoint snapping and hides busbar terminals,
 * calls the private worker, and finally restores the saved system variables. The worker jigs the
 * block, checks the connection at the drop point and generates the components. It redraws them
 * when the point is high voltage, and for accepted placements propagates from the first component
 * and opens the component editor.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.Plugin.Resources;
using System.Collections.Generic;
using static JaldeMex.EAP.SingleLineDiagram.Utils;

namespace JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder
{
    internal class InterConnectionProtectionWiringProtection
    {
        /// <summary>
        /// Builder through which the ribbon, jigger, helper and variable sets are reached.
        /// </summary>
        internal JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.SLDBuilder SLDBuilder { get; private set; }
        public InterConnectionProtectionWiringProtection(JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.SLDBuilder builder)
        {
            this.SLDBuilder = builder;
        }

        /// <summary>
        /// Expects the caller to have applied NewVars and hidden the terminals. It shows the
        /// terminals again on both the OK and the cancelled path.
        /// </summary>
        private void ProcessPlaceInterConnectionProtectionWiringProtectionBunch()
        {
            Point3d InsertPoint;

            // Jigs the circuit-breaker interconnection block. InsertPoint is used only when the
            // prompt status is OK.
            PromptResult PromptResult = SLDBuilder.EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.InterconnectionBunchCBFunctionalBlock, out InsertPoint);

            if (PromptResult.Status == PromptStatus.OK)
            {
                bool isHighVoltage = false;
                // The third argument is true here, as in the generator and switch wiring commands.
                // The returned Override and isHighVoltage gate the redraw and the propagation
                // below.
                bool Override = SLDBuilder.EditRibbon.Helper.ValidateComponentConnection(HostApplicationServices.WorkingDatabase, InsertPoint, true, false, out isHighVoltage);
                InterConnectionProtectionWiringProtectionBunch InterConnectionProtectionWiringProtectionBunch = new InterConnectionProtectionWiringProtectionBunch();

                ExtendedProperties.SetOrigin(InterConnectionProtectionWiringProtectionBunch, InsertPoint);

                SLDGenerator SLDGenerator = new SLDGenerator(HostApplicationServices.WorkingDatabase);
                // Unlike the generator command, no distribution check or delete step follows
                // generation here.
                List<SLDComponent> SLDComponents = SLDGenerator.Generate(InterConnectionProtectionWiringProtectionBunch, true);

                if (isHighVoltage)
                {
                    // Override selects Overwrite, otherwise Remove is used.
                    SLDBuilder.EditRibbon.Helper.DrawVectorGraphics(HostApplicationServices.WorkingDatabase,
                                                                ExtendedProperties.GetObjectIdCollection(InterConnectionProtectionWiringProtectionBunch),
                                                                Override ? ReconciliationType.Overwrite : ReconciliationType.Remove
                                                                );
                }

                SLDBuilder.EditRibbon.Helper.ShowBusBarTerminals(HostApplicationServices.WorkingDatabase);

                // With isHighVoltage false this branch runs whatever Override is. With
                // isHighVoltage true and Override false it is skipped, so there is no propagation
                // and no editor.
                if (Override || !isHighVoltage)
                {
                    List<ObjectId> TaggedObjects = new List<ObjectId>();
                    // Assumes Generate returned at least one component whose ComponentId has a
                    // value.
                    TaggedObjects.Add(SLDComponents[0].ComponentId.Value);
                    SLDBuilder.EditRibbon.Ribbon.IsTopologyBuildRequired = true;
                    SLDBuilder.EditRibbon.Propogate(HostApplicationServices.WorkingDatabase, TaggedObjects, false);

                    // The editor opens under the circuit breaker net block name.
                    SLDBuilder.EditRibbon.CompEdit.ShowComponentEditorViewModel(ExtendedProperties.GetObjectIdCollection(InterConnectionProtectionWiringProtectionBunch), NetBlockNameEnumerator.NetCircuitBreaker.ToString());
                }
            }
            else
            {
                SLDBuilder.EditRibbon.Helper.ShowBusBarTerminals(HostApplicationServices.WorkingDatabase);
            }
        }

        /// <summary>
        /// OldVars is read before NewVars is applied, so the final restore returns the snap
        /// settings in force before the command.
        /// </summary>
        public void Call_PlaceInterConnectionProductionWiringProtection()
        {
            Database db = HostApplicationServices.WorkingDatabase;

            // The library drawing is inserted only when its block is missing.
            if (!Utils.Instance.Dwg.IsBlockExist(db, SLDBuilder.EditRibbon.AssemblyDwgName))
            {
                string path = Utils.Instance.Dwg.GetDwgBlocksPath(SLDBuilder.EditRibbon.AssemblyDwgName + ".dwg");
                Utils.Instance.Dwg.InsertExternalBlock(db, path, "BlockLibrary", false);
            }

            // If the block is missing, the command logs and skips every system variable change.
            if (!Utils.Instance.Dwg.IsBlockExist(db, FunctionalBlockEnumerator.InterconnectionBunchCBFunctionalBlock.ToString()))
            {
                string whatToLog = String.Format(CompositeApplicationResource.resBlockDoesNotExistInThisDrawing, FunctionalBlockEnumerator.InterconnectionBunchFunctionalBlock.ToString());
                SLDBuilder.EditRibbon.Ribbon.LogToConsole(whatToLog);
            }
            else
            {
                SLDBuilder.EditRibbon.OldVars.ReadSystemVariablesFromAcad();
                // NewVars copies the current values and overrides only three of them before being
                // applied.
                SLDBuilder.EditRibbon.NewVars.ReadSystemVariablesFromAcad();
                SLDBuilder.EditRibbon.NewVars.Osmode = (int)ObjectSnapMode.Endpoint;
                SLDBuilder.EditRibbon.NewVars.Snapmode = (int)SnapMode.TurnOnSnapper;
                SLDBuilder.EditRibbon.NewVars.Aperture = 50;
                SLDBuilder.EditRibbon.NewVars.SetSystemVariablesToAcad();

                SLDBuilder.EditRibbon.Helper.HideBusbarTerminals(HostApplicationServices.WorkingDatabase, false);
                ProcessPlaceInterConnectionProtectionWiringProtectionBunch();

                SLDBuilder.EditRibbon.OldVars.SetSystemVariablesToAcad();
            }
        }

    }
}
