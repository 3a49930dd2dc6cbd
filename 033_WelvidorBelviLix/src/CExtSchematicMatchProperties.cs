/*
 * Command class with the SchematicMatchProperties id and no members of its own; its attributes
 * limit it to drafting views, manual transactions and no journaled command data.
 */
namespace Welvidor.BelviLix
{
    using Welvidor.BelviLix.Command;
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI;

    [Transaction(TransactionMode.Manual), ARevIgnoreViewChecking(false), ARevDatasetDemand(false), CommandId(CommandId.SchematicMatchProperties), ARevValidViewType(new ViewType[] { ViewType.DraftingView }), Journaling(JournalingMode.NoCommandData)]
    public class CExtSchematicMatchProperties : CExtBaseCommand
    {
    }
}
