/*
 * Clash tool command registered as MAGIC_COORDINATION_TOOL with the coordination server content
 * id. It adds no members to CExtBaseCommand.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix;

[CommandId(CommandId.MAGIC_COORDINATION_TOOL)]
[ARevDatasetDemand(false)]
[Journaling(JournalingMode.NoCommandData)]
[Transaction(TransactionMode.Manual)]
[ARevVirtualDbContentId(VirtualDataContentId.COORDINATION_SERVER)]
[ARevIgnoreViewChecking(false)]
public class CExtClashTool : CExtBaseCommand
{
}
