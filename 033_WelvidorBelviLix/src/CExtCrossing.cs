/*
 * Crossing command that keeps a public integer field for a view detail value and does nothing
 * extra when the command finishes.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI;
using Welvidor.RevitAPI;
using Welvidor.RevitAPI.Element;
using Welvidor.BelviLix.Common;

namespace Welvidor.BelviLix
{
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.NoCommandData)]
    [ARevDatasetDemand(false)]
    [CommandId(CommandId.CmdIdCrossingWrapper)]
    public class CExtCrossing : CExtBaseCommand
    {
        public int m_originalViewDetail;

        /// <summary>
        /// Overrides the base end step with no action.
        /// </summary>
        private protected override void finishCommand()
        {

        }
    }
}
