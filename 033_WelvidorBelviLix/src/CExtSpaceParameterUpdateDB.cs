/*
 * Variant of CExtSpaceParameterUpdate bound to the SpaceParameterUpdateDB id, with no members or
 * behaviour of its own.
 */
namespace Welvidor.BelviLix
{
    using Welvidor.BelviLix.Command;
    using Autodesk.Revit.Attributes;

    [CommandId(CommandId.SpaceParameterUpdateDB), ARevDatasetDemand(false), Transaction(TransactionMode.Manual), Journaling(JournalingMode.NoCommandData)]
    public class CExtSpaceParameterUpdateDB : CExtSpaceParameterUpdate
    {
    }
}
