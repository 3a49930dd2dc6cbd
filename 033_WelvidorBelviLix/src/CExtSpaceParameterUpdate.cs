/*
 * SpaceParameterUpdateIDAICE command built on the abstract CExtSpaceInformation, with no members;
 * the other update commands derive from it.
 */
namespace Welvidor.BelviLix
{
    using Autodesk.Revit.Attributes;
    using Welvidor.BelviLix.Command;

    [CommandId(CommandId.SpaceParameterUpdateIDAICE), ARevDatasetDemand(false), Journaling(JournalingMode.NoCommandData), Transaction(TransactionMode.Manual)]
    public class CExtSpaceParameterUpdate : CExtSpaceInformation
    {
    }
}
