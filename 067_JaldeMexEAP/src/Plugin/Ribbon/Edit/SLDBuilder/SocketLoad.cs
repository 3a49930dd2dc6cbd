/*
 * Places a socket-load functional block in the working AutoCAD drawing and connects it to the
 * single-line diagram, following the same steps as the passive-load placer. Call_PlaceSocketLoad
 * imports the block library if needed, saves and adjusts the snapping system variables and hides
 * busbar terminals. It then delegates to ProcessPlaceSocketLoad and restores the saved variables.
 * ProcessPlaceSocketLoad drags the block or uses a given origin, and PlaceSocketLoad builds a
 * SocketLoadBunch and has SLDGenerator create its components.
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
    class SocketLoad
    {
        /// <summary>
        /// Owning builder; its EditRibbon supplies the shared state, and its SocketLoad property is
        /// used for the actual placement.
        /// </summary>
        internal JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.SLDBuilder SLDBuilder { get; private set; }

        public SocketLoad(JaldeMex.EAP.Plugin.Ribbon.Edit.SLDBuilder.SLDBuilder builder)
        {
            SLDBuilder = builder;
        }

        /// <summary>
        /// Returns null when the socket-load block is unavailable or the drag is escaped, otherwise
        /// the components SLDGenerator created.
        /// </summary>
        public List<SLDComponent> Call_PlaceSocketLoad(acGem.Point3d? origin = null)
        {
            List<SLDComponent> slds = null;
            acDb.Database db = acDb.HostApplicationServices.WorkingDatabase;
            // Imports the block library drawing only when its block is not yet defined in this
            // database.
            if (!Utils.Instance.Dwg.IsBlockExist(db, SLDBuilder.EditRibbon.AssemblyDwgName))
            {
                string pluginPath = Utils.Instance.Dwg.GetDwgBlocksPath(SLDBuilder.EditRibbon.AssemblyDwgName + ".dwg");
                Utils.Instance.Dwg.InsertExternalBlock(db, pluginPath, "BlockLibrary", false);
            }

            // When the socket-load block is still missing, logs to the console and returns null
            // without changing any system variable.
            if (!Utils.Instance.Dwg.IsBlockExist(db, FunctionalBlockEnumerator.SocketLoadFunctionalBlock.ToString()))
            {
                string message = String.Format(CompositeApplicationResource.resBlockDoesNotExistInThisDrawing, FunctionalBlockEnumerator.SocketLoadFunctionalBlock.ToString());
                SLDBuilder.EditRibbon.Ribbon.LogToConsole(message);
                return slds;
            }

            // OldVars captures the user's settings for the restore below. NewVars copies them and
            // changes only the snap-related ones (node-only OSMODE, snapping on, and the maximum
            // APERTURE of 50) before applying them.
            SLDBuilder.EditRibbon.OldVars.ReadSystemVariablesFromAcad();
            SLDBuilder.EditRibbon.NewVars.ReadSystemVariablesFromAcad();
            SLDBuilder.EditRibbon.NewVars.Osmode = 8;
            SLDBuilder.EditRibbon.NewVars.Snapmode = (int)SnapMode.TurnOnSnapper; //set enable
            SLDBuilder.EditRibbon.NewVars.Aperture = 50; //aperture pix(6 mid)
            SLDBuilder.EditRibbon.NewVars.SetSystemVariablesToAcad();
            // Terminals are hidden for the drag and shown again in ProcessPlaceSocketLoad once the
            // prompt ends, accepted or escaped.
            SLDBuilder.EditRibbon.Helper.HideBusbarTerminals(acDb.HostApplicationServices.WorkingDatabase, false);

            slds = ProcessPlaceSocketLoad(origin);

            SLDBuilder.EditRibbon.OldVars.SetSystemVariablesToAcad();

            return slds;

        }

        /// <summary>
        /// Public, so it can be called directly, but then the system-variable changes and terminal
        /// hiding done by Call_PlaceSocketLoad are not applied.
        /// </summary>
        public List<SLDComponent> ProcessPlaceSocketLoad(acGem.Point3d? origin = null)
        {
            List<SLDComponent> slds = null;
            if (origin == null)
            {
                acGem.Point3d droppedPt;
                acEd.PromptResult pr = SLDBuilder.EditRibbon.Jigger.GetDroppedPoint(FunctionalBlockEnumerator.SocketLoadFunctionalBlock, out droppedPt);
                if (pr.Status == acEd.PromptStatus.OK)
                {
                    bool isConnected = false;
                    // Validation runs at the drop point before generation; isConnected reports
                    // contact with existing elements, and the return value tells whether that
                    // contact is valid.
                    bool topologyValidation = SLDBuilder.EditRibbon.Helper.ValidateComponentConnection(acDb.HostApplicationServices.WorkingDatabase, droppedPt, false, false, out isConnected);
                    SocketLoadBunch sl;
                    slds = SLDBuilder.SocketLoad.PlaceSocketLoad(droppedPt, out sl);
                    if (isConnected)
                    {
                        // Connected sockets get outline graphics, green when valid and colour
                        // index 1 (red) when not.
                        SLDBuilder.EditRibbon.Helper.DrawVectorGraphics(acDb.HostApplicationServices.WorkingDatabase, sl.GetObjectIdCollection(), topologyValidation ? Busbar.BusbarShapeColorIndex.GREEN : 1);
                    }
                    SLDBuilder.EditRibbon.Helper.ShowBusBarTerminals(acDb.HostApplicationServices.WorkingDatabase);
                    
                    // Only a connected but invalid drop skips propagation and the editor; an
                    // unconnected drop still goes through both.
                    if (topologyValidation || !isConnected)
                    {
                        List<acDb.ObjectId> propogateIds = new List<acDb.ObjectId>();
                        // Needs at least one generated component with a ComponentId; the first one
                        // is propagated.
                        propogateIds.Add(slds[0].ComponentId.Value);
                        SLDBuilder.EditRibbon.Propogate(acDb.HostApplicationServices.WorkingDatabase, propogateIds, false);
                        // The editor opens over every object of the bunch with the NetSocket net
                        // block name.
                        SLDBuilder.EditRibbon.CompEdit.ShowComponentEditorViewModel(sl.GetObjectIdCollection(), NetBlockNameEnumerator.NetSocket.ToString());
                    }
                }
                else //Escape
                {
                    SLDBuilder.EditRibbon.Helper.ShowBusBarTerminals(acDb.HostApplicationServices.WorkingDatabase);
                }
            }
            else // by passing origin
            {
                SocketLoadBunch sl;
                // Direct placement at a given origin skips validation, propagation and the editor.
                slds = SLDBuilder.SocketLoad.PlaceSocketLoad(origin.Value, out sl);
            }
            return slds;
        }

        /// <summary>
        /// Creates a new bunch anchored at droppedPt and generates it into the working database; sl
        /// is handed back so callers can read its object ids.
        /// </summary>
        internal List<SLDComponent> PlaceSocketLoad(acGem.Point3d droppedPt, out SocketLoadBunch sl)
        {
            sl = new SocketLoadBunch();
            sl.SetOrigin(droppedPt);
            SLDGenerator sld = new SLDGenerator(acDb.HostApplicationServices.WorkingDatabase);
            List<SLDComponent> slds = sld.Generate(sl, true);
            return slds;
        }
    }
}
