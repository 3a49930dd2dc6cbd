/*
 * Places a generator source bunch in the working drawing as an interactive command. The public
 * entry point loads the assembly block library if it is missing and checks that the generator
 * block definition exists. It then swaps in snap settings for the placement and puts the saved
 * ones back afterwards. Between those steps, the private worker asks the user for a drop point and
 * generates the bunch's components there. It then validates the connection and the busbar
 * distribution, and either deletes the new components or propagates them and opens the component
 * editor.
 */
using JaldeMex.EAP.FunctionalBlockBuilder;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.BoundaryRepresentation;
using System.Windows.Controls;
using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.Plugin.Resources;
using static JaldeMex.EAP.SingleLineDiagram.Utils;
using JaldeMex.EAP.SingleLineDiagram.ErrorHandling;

namespace JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder
{
    internal class GeneratorSource
    {
        /// <summary>
        /// Owning builder. Every drawing service, helper, variable set and ribbon flag used in this
        /// class is reached through its EditRibbon.
        /// </summary>
        internal JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.SLDBuilder SLDBuilder { get; private set; }
        public GeneratorSource(JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.SLDBuilder builder)
        {
            this.SLDBuilder = builder;
        }

        public void Call_PlaceGeneratorSource()
        {
            Database db = HostApplicationServices.WorkingDatabase;

            // The assembly drawing is inserted as an external block library only when its block is
            // absent, so repeated runs do not insert it again.
            if (!Utils.Instance.Dwg.IsBlockExist(db, SLDBuilder.EditRibbon.AssemblyDwgName))
            {
                string path = Utils.Instance.Dwg.GetDwgBlocksPath(SLDBuilder.EditRibbon.AssemblyDwgName + ".dwg");
                Utils.Instance.Dwg.InsertExternalBlock(db, path, "BlockLibrary", false);
            }

            // If the generator block definition is still absent after the library step, the
            // command only logs a message and leaves the system variables untouched.
            if (!Utils.Instance.Dwg.IsBlockExist(db, FunctionalBlockEnumerator.GeneratorSourceFunctionalBlock.ToString()))
            {
                string whatToLog = string.Format(CompositeApplicationResource.resBlockDoesNotExistInThisDrawing,
                    FunctionalBlockEnumerator.LVSourceFunctionalBlock.ToString());
                SLDBuilder.EditRibbon.Ribbon.LogToConsole(whatToLog);
            }
            else
            {
                // OldVars is captured before NewVars is pushed to AutoCAD, so the final
                // SetSystemVariablesToAcad restores the values that were active when the command
                // started.
                SLDBuilder.EditRibbon.OldVars.ReadSystemVariablesFromAcad();
                // NewVars starts as a copy of the current settings, and only object snap mode,
                // snap mode and aperture are overridden before it is applied.
                SLDBuilder.EditRibbon.NewVars.ReadSystemVariablesFromAcad();
                SLDBuilder.EditRibbon.NewVars.Osmode = (int)ObjectSnapMode.Endpoint;
                SLDBuilder.EditRibbon.NewVars.Snapmode = (int)SnapMode.TurnOnSnapper;
                SLDBuilder.EditRibbon.NewVars.Aperture = 50;
                SLDBuilder.EditRibbon.NewVars.SetSystemVariablesToAcad();

                // This command passes true here, while the interconnection commands pass false.
                // The worker shows the terminals again on both its OK and cancel paths.
                SLDBuilder.EditRibbon.Helper.HideBusbarTerminals(HostApplicationServices.WorkingDatabase, true);
                ProcessPlaceGeneratorSource();
                SLDBuilder.EditRibbon.OldVars.SetSystemVariablesToAcad();
            }
        }

        /// <summary>
        /// Runs one placement after the caller has applied the snap variables. It does not restore
        /// them itself.
        /// </summary>
        private void ProcessPlaceGeneratorSource()
        {
            // Passed to ValidateBtsDistribution as its distance argument.
            double dIntersectionDistance = 0.001;
            Point3d InsertPoint;
            // The jig lets the user drag the generator block. InsertPoint is used only when the
            // status is OK.
            PromptResult PromptResult = SLDBuilder.EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.GeneratorSourceFunctionalBlock, out InsertPoint);

            if (PromptResult.Status == PromptStatus.OK)
            {
                bool isHighVoltage = false;
                // Override and isHighVoltage decide the rest. The placement is kept and propagated
                // when Override is true or the point is not high voltage.
                bool Override = SLDBuilder.EditRibbon.Helper.ValidateComponentConnection(HostApplicationServices.WorkingDatabase, InsertPoint, true, false, out isHighVoltage);

                GeneratorSourceBunch generatorSourceBunch = new GeneratorSourceBunch();

                ExtendedProperties.SetOrigin(generatorSourceBunch, InsertPoint);

                SLDGenerator sldGenerator = new SLDGenerator(HostApplicationServices.WorkingDatabase);
                List<SLDComponent> SLDComponents = sldGenerator.Generate(generatorSourceBunch, true);

                // Short-circuit evaluation means ValidateBtsDistribution runs only for a placement
                // that would be kept. For example, isHighVoltage true with Override false yields
                // false without the call, so nothing is deleted and the parallel transformer step
                // runs.
                bool bValidation = (Override || !isHighVoltage) && SLDBuilder.EditRibbon.ValidateBtsDistribution(HostApplicationServices.WorkingDatabase, InsertPoint, dIntersectionDistance, false);

                // The last generated component is checked for parallel transformers on the busbar,
                // unless the group is to be deleted. The result is not used afterwards.
                bool b = !bValidation && SLDBuilder.ParallelTransformer.ProcessParallelTransformeronBusbar(SLDComponents.Last(), null);

                if (isHighVoltage)
                {
                    // For a high-voltage drop, the generated objects are reconciled with Overwrite
                    // when Override is true and with Remove otherwise.
                    SLDBuilder.EditRibbon.Helper.DrawVectorGraphics(HostApplicationServices.WorkingDatabase,
                                                                ExtendedProperties.GetObjectIdCollection(generatorSourceBunch),
                                                                Override ? ReconciliationType.Overwrite : ReconciliationType.Remove
                                                                );
                }

                SLDBuilder.EditRibbon.Helper.ShowBusBarTerminals(HostApplicationServices.WorkingDatabase);

                if (Override || !isHighVoltage)
                {
                    List<ObjectId> TaggedObjects = new List<ObjectId>();
                    // Indexing assumes Generate returned at least one component whose ComponentId
                    // has a value. Only that first component is tagged for propagation.
                    TaggedObjects.Add(SLDComponents[0].ComponentId.Value);
                    // This is set before the possible delete, so a topology build is requested
                    // even when the bunch is removed.
                    SLDBuilder.EditRibbon.Ribbon.IsTopologyBuildRequired = true;

                    if (bValidation)
                    {
                        // Deleting and returning here skips propagation and the editor. The busbar
                        // terminals were already shown above.
                        SLDBuilder.EditRibbon.FunctionalBunchDelete.DeleteBunch(SLDComponents);
                        return;
                    }

                    SLDBuilder.EditRibbon.Propogate(HostApplicationServices.WorkingDatabase, TaggedObjects, false);

                    // Opens the editor for all of the bunch's objects under the synchronous
                    // generator net block name.
                    SLDBuilder.EditRibbon.CompEdit.ShowComponentEditorViewModel(ExtendedProperties.GetObjectIdCollection(generatorSourceBunch), NetBlockNameEnumerator.NetSynchronousGenerator.ToString());
                    
                }
            }
            else
            {
                // On a cancelled or failed prompt nothing is generated, but the terminals are
                // still shown again.
                SLDBuilder.EditRibbon.Helper.ShowBusBarTerminals(HostApplicationServices.WorkingDatabase);
            }
        }

    }
}
