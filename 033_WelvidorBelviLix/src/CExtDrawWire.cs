/*
 * Wire drawing command marked for floor and ceiling plan views with a work plane. Its
 * setTagToolEnabled switches the CRevTagTool updater on or off.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI;
using Welvidor.WPFAPI;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    [Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.NoCommandData)]
    [ARevDatasetDemand(true)]
    [ARevValidViewType(ViewType.FloorPlan, ViewType.CeilingPlan)]
    [ARevViewWorkPlane(true)]
    [ARevVirtualDbContentId(VirtualDataContentId.VdcAny)]
    [CommandId(CommandId.CmdIdDrawWire)]

    public class CExtDrawWire : CExtBaseCommand
    {
        /// <summary>
        /// True calls the static enableUpdater and false calls disableUpdater; nothing here tracks
        /// the current state, so repeated calls each reach CRevTagTool.
        /// </summary>
        private void setTagToolEnabled(bool state)
        {
            if (state)
            {
                CRevTagTool.enableUpdater();
            }
            else
            {
                CRevTagTool.disableUpdater();
            }
        }
    }
}
