/*
 * Ventilation system type command with no members; it carries the same SystemTypeManager id and
 * ARevDatasetDemand(true) as the piping system type command.
 */
namespace Welvidor.BelviLix
{
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB.Mechanical;
    using Autodesk.Revit.UI;
    using Welvidor.BelviLix.Command;
    using Welvidor.RevitAPI.Element;
    using Welvidor.RevitCommonUtils;
    using System.Windows.Forms;

    [ARevDatasetDemand(true), Transaction(TransactionMode.Manual), Journaling(JournalingMode.NoCommandData), ARevIgnoreViewChecking(true), CommandId(CommandId.SystemTypeManager)]
    public class CExtVentSystemTypeManager : CExtBaseCommand
    {
    }
}
