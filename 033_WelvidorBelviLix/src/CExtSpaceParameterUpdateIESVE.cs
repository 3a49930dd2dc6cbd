/*
 * Variant of CExtSpaceParameterUpdate bound to the SpaceParameterUpdateIESVE id, with no members
 * of its own.
 */
namespace Welvidor.BelviLix
{
    using Autodesk.Revit.Attributes;
    using Welvidor.BelviLix.Command;

    [Transaction(TransactionMode.Manual), ARevDatasetDemand(false), Journaling(JournalingMode.NoCommandData), CommandId(CommandId.SpaceParameterUpdateIESVE)]
    public class CExtSpaceParameterUpdateIESVE : CExtSpaceParameterUpdate
    {
    }
}
