/*
 * SpaceIdaViewSettings command on the same base, sharing its exePath and idmPath fields and adding
 * nothing.
 */
namespace Welvidor.BelviLix
{
    using Welvidor.BelviLix.Command;
    using Autodesk.Revit.Attributes;

    [Transaction(TransactionMode.Manual), ARevDatasetDemand(false), Journaling(JournalingMode.NoCommandData), CommandId(CommandId.SpaceIdaViewSettings)]
    public class CExtSpaceIdaViewSettings : CExtSpaceIdaViewBase
    {
    }
}
