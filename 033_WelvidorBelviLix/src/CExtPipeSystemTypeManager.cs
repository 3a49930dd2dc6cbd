namespace Welvidor.BelviLix
{
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB.Plumbing;
    using Autodesk.Revit.UI;
    using Welvidor.BelviLix.Command;
    using Welvidor.RevitAPI.Element;
    using Welvidor.RevitCommonUtils;
    using System.Windows.Forms;

    /// <summary>
    /// Has the same command id as the ventilation system type manager.
    /// </summary>
    [CommandId(0x4ef), Transaction(TransactionMode.Manual), Journaling(JournalingMode.NoCommandData), ARevIgnoreViewChecking(true), ARevDatasetDemand(true)]
    public class CExtPipeSystemTypeManager : CExtBaseCommand
    {
    }
}
