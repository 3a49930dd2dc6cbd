/*
 * Clash report command registered under MAGIC_COORDINATION_TOOL_HTML_EXPORT with the coordination
 * server content id. It has no members, so CExtBaseCommand does the work.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Command;
using System.Windows;

namespace Welvidor.BelviLix;

[CommandId(CommandId.MAGIC_COORDINATION_TOOL_HTML_EXPORT)]
[ARevDatasetDemand(false)]
[Journaling(JournalingMode.NoCommandData)]
[Transaction(TransactionMode.Manual)]
[ARevVirtualDbContentId(VirtualDataContentId.COORDINATION_SERVER)]
[ARevIgnoreViewChecking(false)]
public class CExtClashReport : CExtBaseCommand
{
}
