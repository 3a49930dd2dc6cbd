/*
 * Concrete SpaceIdaView command that inherits the exePath and idmPath fields of
 * CExtSpaceIdaViewBase and adds nothing.
 */
namespace Welvidor.BelviLix
{
    using Welvidor.BelviLix.Command;
    using Autodesk.Revit.Attributes;

    [Transaction(TransactionMode.Manual), ARevDatasetDemand(false), Journaling(JournalingMode.NoCommandData), CommandId(CommandId.SpaceIdaView)]
    public class CExtSpaceIdaView : CExtSpaceIdaViewBase
    {
    }
}
