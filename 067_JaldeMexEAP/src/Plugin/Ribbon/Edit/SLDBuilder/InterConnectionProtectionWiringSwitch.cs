/*
 * Places an interconnection switch wiring bunch at a user-picked point. The public entry point
 * loads the assembly block library when it is missing and checks that the interconnection block
 * exists. It sets endpoint snapping and hides busbar terminals, runs the private worker, then
 * restores the earlier system variables. The worker jigs the block and validates the connection at
 * the drop point before generating the components. It redraws the objects for a high-voltage
 * point, and when the placement is accepted it marks topology for rebuild, propagates from the
 * first component and opens the component editor.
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
    internal class InterConnectionProtectionWiringSwitch
    {
        /// <summary>
        /// Builder that supplies the edit ribbon and its helpers.
        /// </summary>
        internal JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.SLDBuilder SLDBuilder { get; private set; }
        public InterConnectionProtectionWiringSwitch(JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.SLDBuilder builder)
        {
            this.SLDBuilder = builder;
        }

        /// <summary>
        /// Relies on the caller for snap settings and hidden terminals. It shows the terminals
        /// again before returning on either prompt outcome.
        /// </summary>
        private void ProcessPlaceInterConnectionProtectionWiringSwitchBunch()
        {
            Point3d InsertPoint;

            // Jigs the plain interconnection block. InsertPoint is valid only when the status is
            // OK.
            PromptResult PromptResult = SLDBuilder.EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.InterconnectionBunchFunctionalBlock, out InsertPoint);

            if (PromptResult.Status == PromptStatus.OK)
            {
                bool isHighVoltage = false;
                // The third argument is true. Override and isHighVoltage decide both the
                // reconciliation type and whether propagation happens.
                bool Override = SLDBuilder.EditRibbon.Helper.ValidateComponentConnection(HostApplicationServices.WorkingDatabase, InsertPoint, true, false, out isHighVoltage);
                InterConnectionProtectionWiringSwitchBunch InterConnectionProtectionWiringSwitchBunch = new InterConnectionProtectionWiringSwitchBunch();

                ExtendedProperties.SetOrigin(InterConnectionProtectionWiringSwitchBunch, InsertPoint);

                SLDGenerator SLDGenerator = new SLDGenerator(HostApplicationServices.WorkingDatabase);
                // No busbar distribution check or delete path follows, so the generated components
                // are kept in this method.
                List<SLDComponent> SLDComponents = SLDGenerator.Generate(InterConnectionProtectionWiringSwitchBunch, true);

                if (isHighVoltage)
                {
                    // Overwrite applies when Override is true, Remove applies otherwise.
                    SLDBuilder.EditRibbon.Helper.DrawVectorGraphics(HostApplicationServices.WorkingDatabase,
                                                                ExtendedProperties.GetObjectIdCollection(InterConnectionProtectionWiringSwitchBunch),
                                                                Override ? ReconciliationType.Overwrite : ReconciliationType.Remove
                                                                );
                }
                SLDBuilder.EditRibbon.Helper.ShowBusBarTerminals(HostApplicationServices.WorkingDatabase);

                // For example, a non-high-voltage drop always enters, while a high-voltage drop
                // enters only when Override is true.
                if (Override || !isHighVoltage)
                {
                    List<ObjectId> TaggedObjects = new List<ObjectId>();
                    // Indexing expects Generate to return a non-empty list whose first ComponentId
                    // has a value.
                    TaggedObjects.Add(SLDComponents[0].ComponentId.Value);
                    SLDBuilder.EditRibbon.Ribbon.IsTopologyBuildRequired = true;
                    SLDBuilder.EditRibbon.Propogate(HostApplicationServices.WorkingDatabase, TaggedObjects, false);

                    // Opens the editor for the whole bunch under the circuit breaker net block
                    // name.
                    SLDBuilder.EditRibbon.CompEdit.ShowComponentEditorViewModel(ExtendedProperties.GetObjectIdCollection(InterConnectionProtectionWiringSwitchBunch), NetBlockNameEnumerator.NetCircuitBreaker.ToString());
                }
            }
            else
            {
                SLDBuilder.EditRibbon.Helper.ShowBusBarTerminals(HostApplicationServices.WorkingDatabase);
            }
        }

        public void Call_PlaceInterConnectionSwitchProductionSwitch()
        {
            Database db = HostApplicationServices.WorkingDatabase;

            // Loads the assembly library only when its block is absent.
            if (!Utils.Instance.Dwg.IsBlockExist(db, SLDBuilder.EditRibbon.AssemblyDwgName))
            {
                string path = Utils.Instance.Dwg.GetDwgBlocksPath(SLDBuilder.EditRibbon.AssemblyDwgName + ".dwg");
                Utils.Instance.Dwg.InsertExternalBlock(db, path, "BlockLibrary", false);
            }

            // The explicit return leaves the system variables as they were.
            if (!Utils.Instance.Dwg.IsBlockExist(db, FunctionalBlockEnumerator.InterconnectionBunchFunctionalBlock.ToString()))
            {
                string whatToLog = String.Format(CompositeApplicationResource.resBlockDoesNotExistInThisDrawing, FunctionalBlockEnumerator.InterconnectionBunchFunctionalBlock.ToString());
                SLDBuilder.EditRibbon.Ribbon.LogToConsole(whatToLog);
                return;
            }
            else
            {
                // OldVars is captured first so that the closing SetSystemVariablesToAcad can
                // restore it.
                SLDBuilder.EditRibbon.OldVars.ReadSystemVariablesFromAcad();
                // NewVars begins from the current values, and only snap mode, object snap and
                // aperture change.
                SLDBuilder.EditRibbon.NewVars.ReadSystemVariablesFromAcad();
                SLDBuilder.EditRibbon.NewVars.Osmode = (int)ObjectSnapMode.Endpoint;
                SLDBuilder.EditRibbon.NewVars.Snapmode = (int)SnapMode.TurnOnSnapper;
                SLDBuilder.EditRibbon.NewVars.Aperture = 50;
                SLDBuilder.EditRibbon.NewVars.SetSystemVariablesToAcad();

                SLDBuilder.EditRibbon.Helper.HideBusbarTerminals(HostApplicationServices.WorkingDatabase, false);
                ProcessPlaceInterConnectionProtectionWiringSwitchBunch();

                // Restores only after the worker returns.
                SLDBuilder.EditRibbon.OldVars.SetSystemVariablesToAcad();
            }
        }

    }
}
