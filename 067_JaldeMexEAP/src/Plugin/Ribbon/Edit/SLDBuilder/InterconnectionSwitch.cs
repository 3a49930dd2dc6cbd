/*
 * Places an interconnection switch bunch at a user-picked point. The public entry point loads the
 * assembly block library when needed and checks for the circuit-breaker interconnection block
 * before applying endpoint snapping and hiding busbar terminals. It then calls the private worker
 * and restores the saved system variables. The worker jigs the wiring block and checks the
 * connection with false as the third argument. It generates the components, reconciles graphics
 * for high-voltage points, and for accepted placements propagates from the first component and
 * opens the switch editor.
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
    internal class InterconnectionSwitch
    {
        /// <summary>
        /// Builder giving access to the edit ribbon services.
        /// </summary>
        internal JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.SLDBuilder SLDBuilder { get; private set; }
        public InterconnectionSwitch(JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.SLDBuilder builder)
        {
            this.SLDBuilder = builder;
        }

        /// <summary>
        /// Depends on the caller for snap settings. It shows the busbar terminals again on both
        /// prompt outcomes.
        /// </summary>
        private void ProcessPlaceInterConnectionSwitchBunch()
        {
            Point3d InsertPoint;

            // Jigs the wiring block. InsertPoint is valid only on an OK status.
            PromptResult PromptResult = SLDBuilder.EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.InterconnectionBunchWiringFunctionalBlock, out InsertPoint);

            if (PromptResult.Status == PromptStatus.OK)
            {
                bool isHighVoltage = false;
                // Passes false as the third argument. The returned Override and isHighVoltage
                // control the branches below.
                bool Override = SLDBuilder.EditRibbon.Helper.ValidateComponentConnection(HostApplicationServices.WorkingDatabase, InsertPoint, false, false, out isHighVoltage);
                InterConnectionSwitchBunch InterConnectionSwitchBunch = new InterConnectionSwitchBunch();

                ExtendedProperties.SetOrigin(InterConnectionSwitchBunch, InsertPoint);

                SLDGenerator SLDGenerator = new SLDGenerator(HostApplicationServices.WorkingDatabase);
                // No deletion path follows generation in this command.
                List<SLDComponent> SLDComponents = SLDGenerator.Generate(InterConnectionSwitchBunch, true);

                if (isHighVoltage)
                {
                    // Override chooses Overwrite, otherwise Remove is used.
                    SLDBuilder.EditRibbon.Helper.DrawVectorGraphics(HostApplicationServices.WorkingDatabase,
                                                                ExtendedProperties.GetObjectIdCollection(InterConnectionSwitchBunch),
                                                                Override ? ReconciliationType.Overwrite : ReconciliationType.Remove
                                                                );
                }

                SLDBuilder.EditRibbon.Helper.ShowBusBarTerminals(HostApplicationServices.WorkingDatabase);

                // Entered for every non-high-voltage drop, and for high-voltage drops only when
                // Override is true.
                if (Override || !isHighVoltage)
                {
                    List<ObjectId> TaggedObjects = new List<ObjectId>();
                    // Requires the first generated component to carry a ComponentId value.
                    TaggedObjects.Add(SLDComponents[0].ComponentId.Value);
                    SLDBuilder.EditRibbon.Ribbon.IsTopologyBuildRequired = true;
                    SLDBuilder.EditRibbon.Propogate(HostApplicationServices.WorkingDatabase, TaggedObjects, false);

                    // The editor opens under the switch net block name.
                    SLDBuilder.EditRibbon.CompEdit.ShowComponentEditorViewModel(ExtendedProperties.GetObjectIdCollection(InterConnectionSwitchBunch), NetBlockNameEnumerator.NetSwitch.ToString());
                }
            }
            else
            {
                SLDBuilder.EditRibbon.Helper.ShowBusBarTerminals(HostApplicationServices.WorkingDatabase);
            }
        }

        public void Call_PlaceInterConnectionSwitch()
        {
            Database db = HostApplicationServices.WorkingDatabase;

            // The assembly library is inserted only if its block is missing.
            if (!Utils.Instance.Dwg.IsBlockExist(db, SLDBuilder.EditRibbon.AssemblyDwgName))
            {
                string path = Utils.Instance.Dwg.GetDwgBlocksPath(SLDBuilder.EditRibbon.AssemblyDwgName + ".dwg");
                Utils.Instance.Dwg.InsertExternalBlock(db, path, "BlockLibrary", false);
            }

            // If the block is absent, the command logs and makes no change to the system
            // variables.
            if (!Utils.Instance.Dwg.IsBlockExist(db, FunctionalBlockEnumerator.InterconnectionBunchCBFunctionalBlock.ToString()))
            {
                string whatToLog = String.Format(CompositeApplicationResource.resBlockDoesNotExistInThisDrawing, FunctionalBlockEnumerator.InterconnectionBunchFunctionalBlock.ToString());
                SLDBuilder.EditRibbon.Ribbon.LogToConsole(whatToLog);
            }
            else
            {
                // OldVars is read before NewVars is applied, so the closing call restores the
                // user's prior values.
                SLDBuilder.EditRibbon.OldVars.ReadSystemVariablesFromAcad();
                SLDBuilder.EditRibbon.NewVars.ReadSystemVariablesFromAcad();
                SLDBuilder.EditRibbon.NewVars.Osmode = (int)ObjectSnapMode.Endpoint;
                SLDBuilder.EditRibbon.NewVars.Snapmode = (int)SnapMode.TurnOnSnapper;
                SLDBuilder.EditRibbon.NewVars.Aperture = 50;
                SLDBuilder.EditRibbon.NewVars.SetSystemVariablesToAcad();

                SLDBuilder.EditRibbon.Helper.HideBusbarTerminals(HostApplicationServices.WorkingDatabase, false);
                ProcessPlaceInterConnectionSwitchBunch();

                SLDBuilder.EditRibbon.OldVars.SetSystemVariablesToAcad();
            }
        }

    }
}
