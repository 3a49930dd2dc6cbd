/*
 * Registers the wire and installations command, which uses manual transactions, skips view
 * checking, demands no dataset and declares no members of its own.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Mechanical;

using Welvidor.RevitAPI.Element;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
    [Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.NoCommandData)]
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [CommandId(CommandId.CmdWireAndInstallations)]

    [ARevIgnoreViewChecking(true)]

    [ARevDatasetDemand(false)]
    public class CExtWireTypeManagement : CExtBaseCommand
    {
        #region Protected Methods
        #endregion

    }
}
