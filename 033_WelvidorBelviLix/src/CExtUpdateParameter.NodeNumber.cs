/*
 * Abstract parameter update command that the node number commands build on; it carries no command
 * id and adds no members to CExtUpdateParameter.
 */
namespace Welvidor.BelviLix
{
    using Autodesk.Revit.DB;
    using Welvidor.BelviLix.Features.Piping;
    using Welvidor.RevitAPI.Element;
    using Welvidor.RevitCommonUtils;
    using System.Windows.Forms;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB.Electrical;
    using Autodesk.Revit.UI;

    [Transaction(TransactionMode.Manual), ARevDatasetDemand(false), Journaling(JournalingMode.NoCommandData)]
    public abstract class CExtNodeNumberCommon : CExtUpdateParameter
    {
    }
}
