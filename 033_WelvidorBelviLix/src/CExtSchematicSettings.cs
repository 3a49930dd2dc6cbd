/*
 * Command with the SchematicSettings id and no members; it sets ARevIgnoreViewChecking and gives
 * no valid view list.
 */
namespace Welvidor.BelviLix
{
    using Welvidor.BelviLix.Command;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.UI;

    [ARevIgnoreViewChecking(true), CommandId(CommandId.SchematicSettings), ARevDatasetDemand(false), Transaction(TransactionMode.Manual), Journaling(JournalingMode.NoCommandData)]
    public class CExtSchematicSettings : CExtBaseCommand
    {
    }
}
