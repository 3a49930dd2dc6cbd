/*
 * Places a passive-load functional block into the working AutoCAD drawing and connects it to the
 * single-line diagram. Call_PlacePassiveLoad makes sure the block definitions are in the database,
 * swaps in snapping system variables and hides busbar terminals. It then hands off to
 * ProcessPlacePassiveLoad and afterwards restores the saved variables. ProcessPlacePassiveLoad
 * either lets the user drag the block to a point or uses a given origin, and both routes end in
 * PlacePassiveLoad, which builds a PassiveLoadBunch and has SLDGenerator create its components.
 * The system-variable snapshots, helper and jigger they share all live on the owning SLDBuilder's
 * EditRibbon.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using acaddocmgd = Autodesk.AutoCAD.ApplicationServices.DocumentExtension;
using accoremgd = Autodesk.AutoCAD.Runtime;
using acdocmgd = Autodesk.AutoCAD.ApplicationServices;
using acgi = Autodesk.AutoCAD.GraphicsInterface;
using acgiAnno = Autodesk.AutoCAD.ApplicationServices.Application;
using acgiSystem = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using acBrgmd = Autodesk.AutoCAD.BoundaryRepresentation;
using acDb = Autodesk.AutoCAD.DatabaseServices;
using acEd = Autodesk.AutoCAD.EditorInput;
using acWnd = Autodesk.AutoCAD.Windows;
using acGem = Autodesk.AutoCAD.Geometry;
using acPln = Autodesk.AutoCAD.Internal;
using acRdm = Autodesk.AutoCAD.ApplicationServices.Core;
using TriggerBrep;

using JaldeMex.EAP.SingleLineDiagram;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Utilities;
using JaldeMex.EAP.Plugin.Resources;
using JaldeMex.EAP.Plugin.Ribbon.Project;
using JaldeMex.EAP.Common;

namespace JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder
{
    class PassiveLoad
    {
        /// <summary>
        /// Owning builder; it gives access to EditRibbon and to the builder's PassiveLoad placer,
        /// through which ProcessPlacePassiveLoad routes the actual placement.
        /// </summary>
        internal JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.SLDBuilder SLDBuilder { get; private set; }

        public PassiveLoad(JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.SLDBuilder builder)
        {
            SLDBuilder = builder;
        }

        /// <summary>
        /// Returns null in two cases: the passive-load functional block is still missing after the
        /// library import, or the user escapes the drag. Otherwise it returns the generated
        /// components. Passing origin skips the interactive prompt and places the block directly at
        /// that point.
        /// </summary>
        public List<SLDComponent> Call_PlacePassiveLoad(acGem.Point3d? origin = null)
        {
            List<SLDComponent> slds = null;
            acDb.Database db = acDb.HostApplicationServices.WorkingDatabase;
            // The functional block definitions come from an assembly drawing, which is inserted
            // from the plugin's block folder only when no block of that name is defined yet, so
            // repeated calls do not re-import it.
            if (!Utils.Instance.Dwg.IsBlockExist(db, SLDBuilder.EditRibbon.AssemblyDwgName))
            {
                string pluginPath = Utils.Instance.Dwg.GetDwgBlocksPath(SLDBuilder.EditRibbon.AssemblyDwgName + ".dwg");
                Utils.Instance.Dwg.InsertExternalBlock(db, pluginPath, "BlockLibrary", false);
            }

            // The functional block can still be absent after the import; then the user is told on
            // the console and null is returned before any system variable is touched.
            if (!Utils.Instance.Dwg.IsBlockExist(db, FunctionalBlockEnumerator.PassiveLoadFunctionalBlock.ToString()))
            {
                string message = String.Format(CompositeApplicationResource.resBlockDoesNotExistInThisDrawing, FunctionalBlockEnumerator.PassiveLoadFunctionalBlock.ToString());
                SLDBuilder.EditRibbon.Ribbon.LogToConsole(message);
                return slds;
            }

            // OldVars keeps the user's current settings for the restore at the end. NewVars starts
            // from the same values and only the snapping ones are changed: in AutoCAD an OSMODE of
            // 8 leaves only the node snap on, and 50 is the largest APERTURE value, the snap
            // target size in pixels.
            SLDBuilder.EditRibbon.OldVars.ReadSystemVariablesFromAcad();
            SLDBuilder.EditRibbon.NewVars.ReadSystemVariablesFromAcad();
            SLDBuilder.EditRibbon.NewVars.Osmode = 8;
            SLDBuilder.EditRibbon.NewVars.Snapmode = (int)SnapMode.TurnOnSnapper; //set enable
            SLDBuilder.EditRibbon.NewVars.Aperture = 50; //aperture pix(6 mid)
            SLDBuilder.EditRibbon.NewVars.SetSystemVariablesToAcad();
            // Terminals stay hidden during placement; ProcessPlacePassiveLoad shows them again
            // after an interactive drag, whether it was accepted or escaped.
            SLDBuilder.EditRibbon.Helper.HideBusbarTerminals(acDb.HostApplicationServices.WorkingDatabase, false);
            
            slds = ProcessPlacePassiveLoad(origin);

            // Puts back the settings captured in OldVars once placement has returned.
            SLDBuilder.EditRibbon.OldVars.SetSystemVariablesToAcad();

            return slds;
        }

        private List<SLDComponent> ProcessPlacePassiveLoad(acGem.Point3d? origin = null)
        {
            List<SLDComponent> slds = null;  
            if (origin == null)
            {
                acGem.Point3d droppedPt;
                // Jigger drags a preview of the passive-load block; droppedPt holds the picked
                // point only when the status is OK.
                acEd.PromptResult pr = SLDBuilder.EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.PassiveLoadFunctionalBlock, out droppedPt);
                if (pr.Status == acEd.PromptStatus.OK)
                {
                    bool isConnected = false;
                    // Connection is checked at the drop point before the block is generated.
                    // isConnected tells whether the point touches existing diagram elements, and
                    // the return value tells whether that connection is valid.
                    bool topologyValidation = SLDBuilder.EditRibbon.Helper.ValidateComponentConnection(acDb.HostApplicationServices.WorkingDatabase, droppedPt, false, false, out isConnected);
                    PassiveLoadBunch pl;
                    slds = SLDBuilder.PassiveLoad.PlacePassiveLoad(droppedPt, out pl);
                    if (isConnected)
                    {
                        // Only a connected load gets outline graphics: green when the connection
                        // is valid, otherwise AutoCAD colour index 1, which is red.
                        SLDBuilder.EditRibbon.Helper.DrawVectorGraphics(acDb.HostApplicationServices.WorkingDatabase, pl.GetObjectIdCollection(), topologyValidation ? Busbar.BusbarShapeColorIndex.GREEN : 1);
                    }
                    SLDBuilder.EditRibbon.Helper.ShowBusBarTerminals(acDb.HostApplicationServices.WorkingDatabase);
                    
                    // Only a connected but invalid drop skips propagation and the editor. For
                    // example, a connected drop with validation true goes on, and so does an
                    // unconnected one, while a connected drop with validation false stops here
                    // with just the red outline.
                    if (topologyValidation || !isConnected)
                    {
                        List<acDb.ObjectId> propogateIds = new List<acDb.ObjectId>();
                        // Takes the first generated component as the one to propagate, so Generate
                        // must return at least one component with a ComponentId; an empty list
                        // would throw here.
                        propogateIds.Add(slds[0].ComponentId.Value);
                        // The flag is raised before Propogate runs, telling the ribbon that the
                        // topology must be rebuilt for the new load.
                        SLDBuilder.EditRibbon.Ribbon.IsTopologyBuildRequired = true;
                        SLDBuilder.EditRibbon.Propogate(acDb.HostApplicationServices.WorkingDatabase, propogateIds, false);
                        // Opens the component editor over every object id of the bunch, passing
                        // the NetLoad net block name.
                        SLDBuilder.EditRibbon.CompEdit.ShowComponentEditorViewModel(pl.GetObjectIdCollection(), NetBlockNameEnumerator.NetLoad.ToString());
                    }
                }
                else //Escape
                {
                    SLDBuilder.EditRibbon.Helper.ShowBusBarTerminals(acDb.HostApplicationServices.WorkingDatabase);
                }
            }
            else // by passing origin
            {
                PassiveLoadBunch pl;
                // With a supplied origin there is no prompt, validation, propagation or editor;
                // the block is only generated at that point.
                slds = SLDBuilder.PassiveLoad.PlacePassiveLoad(origin.Value, out pl);
            }
            return slds;
        }

        /// <summary>
        /// Creates a new bunch anchored at droppedPt and has SLDGenerator build its components in
        /// the working database; the bunch is returned through pl so callers can collect its object
        /// ids.
        /// </summary>
        internal List<SLDComponent> PlacePassiveLoad(acGem.Point3d droppedPt, out PassiveLoadBunch pl)
        {
            pl = new PassiveLoadBunch();
            pl.SetOrigin(droppedPt);
            SLDGenerator sld = new SLDGenerator(acDb.HostApplicationServices.WorkingDatabase);
            List<SLDComponent> slds = sld.Generate(pl, true);
            return slds;
        }
    }
}
