/*
 * Places a capacitor bunch on the single-line diagram, either interactively or at a given point
 * for automatic creation. Call_PlaceCapacitor loads the block library if needed, checks that the
 * capacitor block exists, applies snap settings and hides busbar terminals. It then runs
 * ProcessPlaceCapacitor and restores the user's settings. Without an origin that method jigs a
 * point, validates the connection, generates the bunch through PlaceCapacitor and outlines it on
 * overlap. It then shows the terminals again and either deletes the bunch or propagates topology
 * and opens the editor. With an origin it only generates the bunch.
 */
using System.Collections.Generic;
using Autodesk;
using Autodesk.AutoCAD;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using JaldeMex.EAP;
using JaldeMex.EAP.Plugin;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.SingleLineDiagram;

namespace JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder
{
    /// <summary>
    /// Capacitor placement command that works through the parent builder's ribbon; the builder
    /// exposes it as SLDBuilder.Capacitor, which this class uses itself.
    /// </summary>
    class Capacitor
    {
        internal SLDBuilder SLDBuilder { get; private set; }

        public Capacitor(SLDBuilder builder)
        {
            this.SLDBuilder = builder;
        }

        /// <summary>
        /// Entry point for place capacitor command
        /// </summary>
        public List<SLDComponent> Call_PlaceCapacitor(Point3d? origin = null)
        {
            // Stays null when the capacitor block is missing or the jig is cancelled; otherwise it
            // holds the generated components.
            List<SLDComponent> sldc = null;
            Database db = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
            if (!Utils.Instance.Dwg.IsBlockExist(db, SLDBuilder.EditRibbon.AssemblyDwgName))
            {
                string blockPath = Utils.Instance.Dwg.GetDwgBlocksPath(SLDBuilder.EditRibbon.AssemblyDwgName + ".dwg");
                Utils.Instance.Dwg.InsertExternalBlock(db, blockPath, "BlockLibrary", false);
            }
            if (!Utils.Instance.Dwg.IsBlockExist(db, FunctionalBlockEnumerator.CapacitorFunctionalBlock.ToString()))
            {
                string message = string.Format(Resources.CompositeApplicationResource.resBlockDoesNotExistInThisDrawing, FunctionalBlockEnumerator.CapacitorFunctionalBlock.ToString());
                SLDBuilder.EditRibbon.Ribbon.LogToConsole(message);
                return sldc;
            }
            
            // OldVars keeps the user's settings for restoring, while NewVars copies them and
            // overrides only snap mode, snapper and aperture.
            SLDBuilder.EditRibbon.OldVars.ReadSystemVariablesFromAcad();
            SLDBuilder.EditRibbon.NewVars.ReadSystemVariablesFromAcad();
            SLDBuilder.EditRibbon.NewVars.Osmode = 8;
            SLDBuilder.EditRibbon.NewVars.Snapmode = (int)SnapMode.TurnOnSnapper;
            SLDBuilder.EditRibbon.NewVars.Aperture = 50;
            SLDBuilder.EditRibbon.NewVars.SetSystemVariablesToAcad();

            // Busbar terminals are hidden for the placement; every interactive path below shows
            // them again, but the origin path does not.
            SLDBuilder.EditRibbon.Helper.HideBusbarTerminals(HostApplicationServices.WorkingDatabase, false);
            
            sldc = ProcessPlaceCapacitor(origin);

            SLDBuilder.EditRibbon.OldVars.SetSystemVariablesToAcad();

            return sldc;
        }

        /// <summary>
        /// Jigger for Place Capacitor
        /// </summary>
        private List<SLDComponent> ProcessPlaceCapacitor(Point3d? origin = null)
        {
            List<SLDComponent> sldc = null;
            if (!origin.HasValue)
            {
                // Tolerance passed to the BTS distribution check at the dropped point.
                double tolerance = 0.001;
                Point3d droppedPt;
                PromptResult ppRes = SLDBuilder.EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.CapacitorFunctionalBlock, out droppedPt);
                if (ppRes.Status == PromptStatus.OK)
                {
                    bool isOverlapped;
                    // The validation runs before the bunch is generated, so it sees the drawing
                    // without the new components.
                    bool isValid = SLDBuilder.EditRibbon.Helper.ValidateComponentConnection(HostApplicationServices.WorkingDatabase, droppedPt, false, false, out isOverlapped);
                        
                    CapacitorBunch pcb;
                    // Generation goes through the builder's Capacitor instance, and pcb receives
                    // the bunch used for the outline and the editor.
                    sldc = SLDBuilder.Capacitor.PlaceCapacitor(droppedPt, out pcb);
                    if (isOverlapped)
                    {   
                        SLDBuilder.EditRibbon.Helper.DrawVectorGraphics(HostApplicationServices.WorkingDatabase, ExtendedProperties.GetObjectIdCollection(pcb), (isValid) ? Busbar.BusbarShapeColorIndex.GREEN : 1);
                    }

                    SLDBuilder.EditRibbon.Helper.ShowBusBarTerminals(HostApplicationServices.WorkingDatabase);
                    if (isValid || !isOverlapped)
                    {
                        
                        List<ObjectId> outIds = new List<ObjectId>();
                        outIds.Add(sldc[0].ComponentId.Value);
                        SLDBuilder.EditRibbon.Ribbon.IsTopologyBuildRequired = true;
                        
                        // If ValidateBtsDistribution returns true, the new bunch is deleted again;
                        // a failed propagation also deletes it; only a successful propagation
                        // opens the editor.
                        if (SLDBuilder.EditRibbon.ValidateBtsDistribution(HostApplicationServices.WorkingDatabase, droppedPt, tolerance, false))
                        {
                            SLDBuilder.EditRibbon.FunctionalBunchDelete.DeleteBunch(sldc);
                        }
                        else if (!SLDBuilder.EditRibbon.Propogate(HostApplicationServices.WorkingDatabase, outIds, false))
                        {
                            SLDBuilder.EditRibbon.FunctionalBunchDelete.DeleteBunch(sldc);
                        }
                        else
                        {
                            SLDBuilder.EditRibbon.CompEdit.ShowComponentEditorViewModel(ExtendedProperties.GetObjectIdCollection(pcb), NetBlockNameEnumerator.NetCapacitor.ToString());
                        }
                    }
                    else
                    {
                        // An overlapping, invalid placement is kept and its editor opened without
                        // propagation.
                        SLDBuilder.EditRibbon.CompEdit.ShowComponentEditorViewModel(ExtendedProperties.GetObjectIdCollection(pcb), NetBlockNameEnumerator.NetCapacitor.ToString());
                    }
                }
                else
                {
                    SLDBuilder.EditRibbon.Helper.ShowBusBarTerminals(HostApplicationServices.WorkingDatabase);
                }
            }
            else
            {
                CapacitorBunch cp;
                // Automatic creation path: no prompt, validation, outline or editor, only
                // generation at the given origin.
                sldc = SLDBuilder.Capacitor.PlaceCapacitor(origin.Value, out cp);
            }
            return sldc;
        }

        /// <summary>
        /// Function used to place Capacitor in automatic creation
        /// </summary>
        internal List<SLDComponent> PlaceCapacitor(Point3d droppedPt, out CapacitorBunch cb)
        {
            // A fresh bunch is made on each call and stamped with the origin before generation; cb
            // lets callers reach the bunch's object ids.
            cb = new CapacitorBunch();
            ExtendedProperties.SetOrigin(cb, droppedPt);
            SLDGenerator slg = new SLDGenerator(HostApplicationServices.WorkingDatabase);
            List<SLDComponent> pcSldComponentsList = slg.Generate(cb, true);
            return pcSldComponentsList;
        }
    }
}
