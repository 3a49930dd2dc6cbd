/*
 * Connection node link command with no members. It declares ARevIgnoreViewChecking(false) and
 * leaves its behaviour to CExtBaseCommand.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix;

[CommandId(CommandId.CONNECTNODE_LINK)]
[ARevDatasetDemand(false)]
[ARevIgnoreViewChecking(false)]
[Journaling(JournalingMode.NoCommandData)]
[Transaction(TransactionMode.Manual)]
public class CExtConnectionNodeLink : CExtBaseCommand
{
}
