/*
 * Clearance analysis settings command, using the CLEARANCE_ANALYSIS content id. It adds no
 * members, so CExtBaseCommand supplies all of its behaviour.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix;

[CommandId(CommandId.CLEARANCE_ANALYSIS_SETTINGS)]
[ARevDatasetDemand(false)]
[Journaling(JournalingMode.NoCommandData)]
[Transaction(TransactionMode.Manual)]
[ARevVirtualDbContentId(VirtualDataContentId.CLEARANCE_ANALYSIS)]
[ARevIgnoreViewChecking(false)]
public class CExtClearanceAnalysisSettings : CExtBaseCommand
{
}
