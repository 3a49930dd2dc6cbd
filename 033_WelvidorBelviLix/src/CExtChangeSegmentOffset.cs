/*
 * Segment offset command with no members. It declares duct terminals as its virtual database
 * category, along with ARevIgnoreViewChecking(false), and leaves behaviour to CExtBaseCommand.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.GUI;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix;

[CommandId(CommandId.SEGMENTOFFSET)]
[ARevDatasetDemand(false)]
[Journaling(JournalingMode.NoCommandData)]
[Transaction(TransactionMode.Manual)]
[ARevVirtualDbCategories(BuiltInCategory.OST_DuctTerminal)]
[ARevIgnoreViewChecking(false)]
public class CExtChangeSegmentOffset : CExtBaseCommand
{
}
