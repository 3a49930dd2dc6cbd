/*
 * Pipe connection node link command with no members. It declares ARevIgnoreViewChecking(false) and
 * leaves its behaviour to CExtBaseCommand.
 */
using Welvidor.BelviLix;
using Welvidor.BelviLix.Command;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix;

[CommandId(CommandId.CONNECTNODEPIPE_LINK)]
[ARevDatasetDemand(false)]
[ARevIgnoreViewChecking(false)]
[Journaling(JournalingMode.NoCommandData)]
[Transaction(TransactionMode.Manual)]
public class CExtConnectionNodePipeLink : CExtBaseCommand
{
}
