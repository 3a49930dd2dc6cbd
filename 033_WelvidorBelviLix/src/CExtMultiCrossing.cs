/*
 * Command registered under the MultiCrossing id that exposes a public m_originalViewDetail integer
 * and whose finishCommand override has an empty body.
 */
namespace Welvidor.BelviLix
{
    using Welvidor.BelviLix.Command;
    using System.Windows.Forms;
    using Autodesk.Revit.Attributes;

    [Transaction(TransactionMode.Manual), ARevDatasetDemand(false), CommandId(CommandId.MultiCrossing), Journaling(JournalingMode.NoCommandData)]
    public class CExtMultiCrossing : CExtBaseCommand
    {
        public int m_originalViewDetail;

        private protected override void finishCommand()
        {
        }
    }
}
