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
    [CommandId(CommandId.SystemTypeManager), Transaction(TransactionMode.Manual), Journaling(JournalingMode.NoCommandData), ARevIgnoreViewChecking(true), ARevDatasetDemand(true)]
    public class CExtPipeSystemTypeManager : CExtBaseCommand
    {
        /// <summary>The dispatcher's system type manager by this id is the ventilation one; this command opens the piping one.</summary>
        private protected override bool performCommandTasks()
            => new Features.Common.SystemTypeManager(m_uiApplication, Autodesk.Revit.DB.Domain.DomainPiping).Do();
    }
}
