/*
 * Clearance analysis command for grids, using the CLEARANCE_ANALYSIS content id. It adds no
 * members, so CExtBaseCommand supplies all of its behaviour.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix;

[CommandId(CommandId.CLEARANCE_ANALYSIS_FOR_GRIDS)]
[ARevDatasetDemand(false)]
[Journaling(JournalingMode.NoCommandData)]
[Transaction(TransactionMode.Manual)]
[ARevVirtualDbContentId(VirtualDataContentId.CLEARANCE_ANALYSIS)]
[ARevIgnoreViewChecking(false)]
public class CExtClearanceAnalysisForGrids : CExtBaseCommand
{
}
