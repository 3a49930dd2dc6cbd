/*
 * Places motor loads on the single-line diagram, either as plain asynchronous motors or as
 * variable-speed-drive motors, with one parallel set of three methods for each kind. The public
 * Call_ method checks the block definitions, applies snap settings and hides busbar terminals. It
 * then runs the private Process method and restores system variables, returning the generated
 * components or null. Without an origin, the Process method asks the user for a drop point,
 * validates the connection, draws a stroke when needed, and on success propagates and opens the
 * load editor. With an origin it only generates the load there. Generation itself sits in the
 * internal Place methods, which the Process methods reach through SLDBuilder.MotorLoad.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.FunctionalBlockBuilder.Model;
using JaldeMex.EAP.SingleLineDiagram;
using System;
using System.Collections.Generic;

namespace JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder
{
    internal class MotorLoad
    {
        /// <summary>
        /// Owning builder; the Process methods reach the Place methods through its MotorLoad
        /// member.
        /// </summary>
        internal SLDBuilder SLDBuilder { get; private set; }

        public MotorLoad(SLDBuilder builder)
        {
            SLDBuilder = builder;
        }

        /// <summary>
        /// Place Motor Load
        /// </summary>
        public List<SLDComponent> Call_PlaceMotorLoad(Point3d? origin = null)
        {
            // Stays null when the functional block is missing, and is returned as null in that
            // case.
            List<SLDComponent> objIDCol = null;
            Database db = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
            // The assembly drawing is inserted from the blocks folder only while its block is
            // undefined.
            if (!Utils.Instance.Dwg.IsBlockExist(db, SLDBuilder.EditRibbon.AssemblyDwgName))
            {
                string dwgOpenPath = Utils.Instance.Dwg.GetDwgBlocksPath(SLDBuilder.EditRibbon.AssemblyDwgName + ".dwg");
                Utils.Instance.Dwg.InsertExternalBlock(db, dwgOpenPath, "BlockLibrary", false);
            }

            // Existence is checked for the passive load functional block, which is also the block
            // shown by the jig.
            if (!Utils.Instance.Dwg.IsBlockExist(db, FunctionalBlockEnumerator.PassiveLoadFunctionalBlock.ToString()))
            {
                string message = String.Format(global::JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource.resBlockDoesNotExistInThisDrawing, FunctionalBlockEnumerator.PassiveLoadFunctionalBlock.ToString());
                SLDBuilder.EditRibbon.Ribbon.LogToConsole(message);
                // Returns null before any system variable is saved or changed.
                return objIDCol;
            }
            // OldVars keeps the current settings for the restore below; NewVars copies them and
            // overrides three before applying.
            SLDBuilder.EditRibbon.OldVars.ReadSystemVariablesFromAcad();
            SLDBuilder.EditRibbon.NewVars.ReadSystemVariablesFromAcad();
            SLDBuilder.EditRibbon.NewVars.Osmode = 8;
            SLDBuilder.EditRibbon.NewVars.Snapmode = (int)SnapMode.TurnOnSnapper;
            SLDBuilder.EditRibbon.NewVars.Aperture = 50;
            SLDBuilder.EditRibbon.NewVars.SetSystemVariablesToAcad();

            // Loads pass false as the second argument here, while source placement passes true.
            SLDBuilder.EditRibbon.Helper.HideBusbarTerminals(HostApplicationServices.WorkingDatabase, false);

            objIDCol = ProcessPlaceMotorLoad(origin);

            SLDBuilder.EditRibbon.OldVars.SetSystemVariablesToAcad();

            // The result is null when the user cancels the jig, and otherwise the components from
            // generation.
            return objIDCol;
        }

        /// <summary>
        /// Method to place Load
        /// </summary>
        private List<SLDComponent> ProcessPlaceMotorLoad(Point3d? origin = null)
        {
            List<SLDComponent> slds = null;
            // Interactive mode: the user picks the point, and the full connect, propagate and edit
            // sequence follows.
            if (!origin.HasValue)
            {
                Point3d pt;
                PromptResult result = SLDBuilder.EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.PassiveLoadFunctionalBlock, out pt);
                if (result.Status == PromptStatus.OK)
                {
                    bool isConnectionStrokeRequired = false;

                    // The third argument is false for loads; the out flag tells whether a
                    // connection stroke must be drawn.
                    bool IsValidConnection = SLDBuilder.EditRibbon.Helper.ValidateComponentConnection
                           (HostApplicationServices.WorkingDatabase, pt, false, false, out isConnectionStrokeRequired);

                    AsynchronousMotorLoadBunch passiveLoad;
                    // Generates the load through SLDBuilder.MotorLoad, which hands back the bunch
                    // so its object ids can be used for the stroke and the editor.
                    slds = SLDBuilder.MotorLoad.PlaceMotorLoad(pt, out passiveLoad);
                    if (isConnectionStrokeRequired)
                    {
                        // Green marks a valid connection and blue an invalid one.
                        SLDBuilder.EditRibbon.Helper.DrawVectorGraphics(HostApplicationServices.WorkingDatabase, passiveLoad.GetObjectIdCollection(), IsValidConnection ? Busbar.BusbarShapeColorIndex.GREEN : Busbar.BusbarShapeColorIndex.BLUE);
                    }
                    // Shows the busbar terminals that were hidden before the jig.
                    SLDBuilder.EditRibbon.Helper.ShowBusBarTerminals(HostApplicationServices.WorkingDatabase);
                    // A load with an invalid connection that needs a stroke stays drawn, but
                    // topology, propagation and the editor are skipped.
                    if (IsValidConnection || !isConnectionStrokeRequired)
                    {
                        List<ObjectId> objIDCol = new List<ObjectId>();
                        // Propagation starts from the first generated component, so Generate must
                        // return at least one.
                        objIDCol.Add(slds[0].ComponentId.Value);
                        SLDBuilder.EditRibbon.Ribbon.IsTopologyBuildRequired = true;
                        SLDBuilder.EditRibbon.Propogate(HostApplicationServices.WorkingDatabase, objIDCol, false);
                        SLDBuilder.EditRibbon.CompEdit.ShowComponentEditorViewModel(passiveLoad.GetObjectIdCollection(), NetBlockNameEnumerator.NetLoad.ToString());
                    }
                }
                else
                {
                    // On cancel nothing is generated, slds stays null, and only the terminals are
                    // shown again.
                    SLDBuilder.EditRibbon.Helper.ShowBusBarTerminals(HostApplicationServices.WorkingDatabase);
                }
            }
            else
            {
                AsynchronousMotorLoadBunch passiveLoad;
                // Programmatic mode: the caller receives the generated components and handles any
                // connection work itself.
                slds = SLDBuilder.MotorLoad.PlaceMotorLoad(origin.Value, out passiveLoad);
            }
            return slds;
        }

        /// <summary>
        /// Place Motor Load
        /// </summary>
        internal List<SLDComponent> PlaceMotorLoad(Point3d droppedPt, out AsynchronousMotorLoadBunch ml)
        {
            // Builds the asynchronous motor bunch at the drop point and generates its diagram
            // components; the bunch is returned through the out parameter so callers can get its
            // object ids.
            ml = new AsynchronousMotorLoadBunch();
            ml.SetOrigin(droppedPt);
            SLDGenerator sld = new SLDGenerator(HostApplicationServices.WorkingDatabase);
            List<SLDComponent> slds = sld.Generate(ml, true);
            return slds;
        }

        /// <summary>
        /// Place VSD Motor Load
        /// </summary>
        public List<SLDComponent> Call_PlaceVSDMotorLoad(Point3d? origin = null)
        {
            // Null is returned when the functional block is missing.
            List<SLDComponent> objIDCol = null;
            Database db = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
            if (!Utils.Instance.Dwg.IsBlockExist(db, SLDBuilder.EditRibbon.AssemblyDwgName))
            {
                string dwgOpenPath = Utils.Instance.Dwg.GetDwgBlocksPath(SLDBuilder.EditRibbon.AssemblyDwgName + ".dwg");
                Utils.Instance.Dwg.InsertExternalBlock(db, dwgOpenPath, "BlockLibrary", false);
            }
            // A missing passive load block is logged and ends the call before system variables
            // change.
            if (!Utils.Instance.Dwg.IsBlockExist(db, FunctionalBlockEnumerator.PassiveLoadFunctionalBlock.ToString()))
            {
                string message = String.Format(global::JaldeMex.EAP.Plugin.Resources.CompositeApplicationResource.resBlockDoesNotExistInThisDrawing, FunctionalBlockEnumerator.PassiveLoadFunctionalBlock.ToString());
                SLDBuilder.EditRibbon.Ribbon.LogToConsole(message);
                return objIDCol;
            }
            // Saves the current settings in OldVars and applies the overridden copy in NewVars.
            SLDBuilder.EditRibbon.OldVars.ReadSystemVariablesFromAcad();
            SLDBuilder.EditRibbon.NewVars.ReadSystemVariablesFromAcad();
            SLDBuilder.EditRibbon.NewVars.Osmode = 8;
            SLDBuilder.EditRibbon.NewVars.Snapmode = (int)SnapMode.TurnOnSnapper;
            SLDBuilder.EditRibbon.NewVars.Aperture = 50;
            SLDBuilder.EditRibbon.NewVars.SetSystemVariablesToAcad();

            // Same second argument as plain motor loads, false.
            SLDBuilder.EditRibbon.Helper.HideBusbarTerminals(HostApplicationServices.WorkingDatabase, false);

            objIDCol = ProcessPlaceVSDMotorLoad(origin);

            // Restores the saved settings once placement has returned.
            SLDBuilder.EditRibbon.OldVars.SetSystemVariablesToAcad();

            return objIDCol;
        }

        /// <summary>
        /// Method to place Load
        /// </summary>
        private List<SLDComponent> ProcessPlaceVSDMotorLoad(Point3d? origin = null)
        {
            List<SLDComponent> slds = null;
            // Interactive mode when no origin is given; with an origin the load is only generated.
            if (!origin.HasValue)
            {
                Point3d pt;
                PromptResult result = SLDBuilder.EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.PassiveLoadFunctionalBlock, out pt);
                if (result.Status == PromptStatus.OK)
                {
                    bool isConnectionStrokeRequired = false;

                    bool IsValidConnection = SLDBuilder.EditRibbon.Helper.ValidateComponentConnection
                           (HostApplicationServices.WorkingDatabase, pt, false, false, out isConnectionStrokeRequired);

                    VariableSpeedDriveMotorLoadBunch passiveLoad;
                    // Generates through SLDBuilder.MotorLoad, which returns the VSD bunch whose
                    // ids feed the stroke and the editor.
                    slds = SLDBuilder.MotorLoad.PlaceVSDMotorLoad(pt, out passiveLoad);
                    if (isConnectionStrokeRequired)
                    {
                        SLDBuilder.EditRibbon.Helper.DrawVectorGraphics(HostApplicationServices.WorkingDatabase, passiveLoad.GetObjectIdCollection(), IsValidConnection ? Busbar.BusbarShapeColorIndex.GREEN : Busbar.BusbarShapeColorIndex.BLUE);
                    }
                    SLDBuilder.EditRibbon.Helper.ShowBusBarTerminals(HostApplicationServices.WorkingDatabase);
                    // Propagation and the load editor run only when the connection is valid or
                    // needs no stroke.
                    if (IsValidConnection || !isConnectionStrokeRequired)
                    {
                        List<ObjectId> objIDCol = new List<ObjectId>();
                        objIDCol.Add(slds[0].ComponentId.Value);
                        SLDBuilder.EditRibbon.Ribbon.IsTopologyBuildRequired = true;
                        SLDBuilder.EditRibbon.Propogate(HostApplicationServices.WorkingDatabase, objIDCol, false);
                        SLDBuilder.EditRibbon.CompEdit.ShowComponentEditorViewModel(passiveLoad.GetObjectIdCollection(), NetBlockNameEnumerator.NetLoad.ToString());
                    }
                }
                else
                {
                    SLDBuilder.EditRibbon.Helper.ShowBusBarTerminals(HostApplicationServices.WorkingDatabase);
                }
            }
            else
            {
                VariableSpeedDriveMotorLoadBunch passiveLoad;
                // With a supplied origin, no validation, stroke, propagation or editor takes
                // place.
                slds = SLDBuilder.MotorLoad.PlaceVSDMotorLoad(origin.Value, out passiveLoad);
            }
            return slds;
        }

        /// <summary>
        /// Place VSD Motor Load
        /// </summary>
        internal List<SLDComponent> PlaceVSDMotorLoad(Point3d droppedPt, out VariableSpeedDriveMotorLoadBunch ml)
        {
            // Creates the variable-speed-drive bunch, sets its origin to the dropped point and
            // generates its components in the working database.
            ml = new VariableSpeedDriveMotorLoadBunch();
            ml.SetOrigin(droppedPt);
            SLDGenerator sld = new SLDGenerator(HostApplicationServices.WorkingDatabase);
            List<SLDComponent> slds = sld.Generate(ml, true);
            return slds;
        }
    }
}
