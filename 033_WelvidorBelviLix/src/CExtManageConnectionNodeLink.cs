/*
 * Command for managing connection node links, with no members. It declares
 * ARevIgnoreViewChecking(false) and relies on CExtBaseCommand.
 */
using Welvidor.BelviLix;
using Welvidor.BelviLix.Command;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix;

[CommandId(CommandId.MANAGECONNECTNODE_LINK)]
[ARevDatasetDemand(false)]
[ARevIgnoreViewChecking(false)]
[Journaling(JournalingMode.NoCommandData)]
[Transaction(TransactionMode.Manual)]
public class CExtManageConnectionNodeLink : CExtBaseCommand
{
}
