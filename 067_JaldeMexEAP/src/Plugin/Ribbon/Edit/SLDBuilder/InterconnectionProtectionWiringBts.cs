/*
 * Places an interconnection protection bunch with wiring on a busbar trunking system at a chosen
 * point. The public entry point loads the assembly block library if needed and confirms that the
 * wiring block exists. It applies endpoint snapping and hides busbar terminals, calls the private
 * worker, then restores the saved system variables. The worker jigs the block and checks the
 * connection, passing false as the third argument. It generates the components and reconciles
 * their graphics at high-voltage points, and for accepted placements it propagates from the first
 * component and opens the component editor.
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
    internal class InterconnectionProtectionWiringBts
    {
        /// <summary>
        /// Builder through which the ribbon, jigger and helper are reached.
        /// </summary>
        internal JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.SLDBuilder SLDBuilder { get; private set; }
        public InterconnectionProtectionWiringBts(JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.SLDBuilder builder)
        {
            this.SLDBuilder = builder;
        }

        /// <summary>
        /// Needs the caller's snap settings and hidden terminals. The terminals are shown again
        /// whichever branch runs.
        /// </summary>
        private void ProcessPlaceInterConnectionProtectionWiringBtsBunch()
        {
            Point3d InsertPoint;

            // Jigs the wiring block. InsertPoint is only read when the status is OK.
            PromptResult PromptResult = SLDBuilder.EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.InterconnectionBunchWiringBtsFunctionalBlock, out InsertPoint);

            if (PromptResult.Status == PromptStatus.OK)
            {
                bool isHighVoltage = false;
                // The third argument is false here, as in the interconnection switch command, and
                // true in the other commands of this folder.
                bool Override = SLDBuilder.EditRibbon.Helper.ValidateComponentConnection(HostApplicationServices.WorkingDatabase, InsertPoint, false, false, out isHighVoltage);
                InterConnectionProtectionWiringBtsBunch InterConnectionProtectionWiringBtsBunch = new InterConnectionProtectionWiringBtsBunch();

                ExtendedProperties.SetOrigin(InterConnectionProtectionWiringBtsBunch, InsertPoint);

                SLDGenerator SLDGenerator = new SLDGenerator(HostApplicationServices.WorkingDatabase);
                // Generation is not followed by a distribution check or deletion.
                List<SLDComponent> SLDComponents = SLDGenerator.Generate(InterConnectionProtectionWiringBtsBunch, true);

                if (isHighVoltage)
                {
                    // Reconciled with Overwrite when Override is true, and with Remove otherwise.
                    SLDBuilder.EditRibbon.Helper.DrawVectorGraphics(HostApplicationServices.WorkingDatabase,
                                                                ExtendedProperties.GetObjectIdCollection(InterConnectionProtectionWiringBtsBunch),
                                                                Override ? ReconciliationType.Overwrite : ReconciliationType.Remove
                                                                );
                }

                SLDBuilder.EditRibbon.Helper.ShowBusBarTerminals(HostApplicationServices.WorkingDatabase);

                // With Override false and isHighVoltage true, this branch is skipped and the new
                // components are neither propagated nor edited.
                if (Override || !isHighVoltage)
                {
                    List<ObjectId> TaggedObjects = new List<ObjectId>();
                    // Assumes at least one generated component with a ComponentId value. Only that
                    // first component is tagged.
                    TaggedObjects.Add(SLDComponents[0].ComponentId.Value);
                    SLDBuilder.EditRibbon.Ribbon.IsTopologyBuildRequired = true;
                    SLDBuilder.EditRibbon.Propogate(HostApplicationServices.WorkingDatabase, TaggedObjects, false);

                    // The circuit breaker net block name selects the editor's component type.
                    SLDBuilder.EditRibbon.CompEdit.ShowComponentEditorViewModel(ExtendedProperties.GetObjectIdCollection(InterConnectionProtectionWiringBtsBunch), NetBlockNameEnumerator.NetCircuitBreaker.ToString());
                }
            }
            else
            {
                SLDBuilder.EditRibbon.Helper.ShowBusBarTerminals(HostApplicationServices.WorkingDatabase);
            }
        }

        /// <summary>
        /// The saved OldVars are restored only after the worker finishes.
        /// </summary>
        public void Call_PlaceInterConnectionProductionWiringBtsProtection()
        {
            Database db = HostApplicationServices.WorkingDatabase;

            // The assembly library drawing is inserted only when its block is absent.
            if (!Utils.Instance.Dwg.IsBlockExist(db, SLDBuilder.EditRibbon.AssemblyDwgName))
            {
                string path = Utils.Instance.Dwg.GetDwgBlocksPath(SLDBuilder.EditRibbon.AssemblyDwgName + ".dwg");
                Utils.Instance.Dwg.InsertExternalBlock(db, path, "BlockLibrary", false);
            }

            // A missing wiring block is logged, and no system variable is changed.
            if (!Utils.Instance.Dwg.IsBlockExist(db, FunctionalBlockEnumerator.InterconnectionBunchWiringBtsFunctionalBlock.ToString()))
            {
                string whatToLog = String.Format(CompositeApplicationResource.resBlockDoesNotExistInThisDrawing, FunctionalBlockEnumerator.InterconnectionBunchWiringBtsFunctionalBlock.ToString());
                SLDBuilder.EditRibbon.Ribbon.LogToConsole(whatToLog);
            }
            else
            {
                SLDBuilder.EditRibbon.OldVars.ReadSystemVariablesFromAcad();
                // NewVars starts from the current settings, and three of them are overridden.
                SLDBuilder.EditRibbon.NewVars.ReadSystemVariablesFromAcad();
                SLDBuilder.EditRibbon.NewVars.Osmode = (int)ObjectSnapMode.Endpoint;
                SLDBuilder.EditRibbon.NewVars.Snapmode = (int)SnapMode.TurnOnSnapper;
                SLDBuilder.EditRibbon.NewVars.Aperture = 50;
                SLDBuilder.EditRibbon.NewVars.SetSystemVariablesToAcad();

                SLDBuilder.EditRibbon.Helper.HideBusbarTerminals(HostApplicationServices.WorkingDatabase, false);
                ProcessPlaceInterConnectionProtectionWiringBtsBunch();

                SLDBuilder.EditRibbon.OldVars.SetSystemVariablesToAcad();
            }
        }

    }
}
