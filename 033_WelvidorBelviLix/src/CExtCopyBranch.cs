/*
 * Copy branch command over ducts, duct fittings, pipes and pipe fittings, with manual
 * regeneration. It adds no members, so CExtBaseCommand does the work.
 */
using Welvidor.BelviLix;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix;

[CommandId(CommandId.COPYBRANCH)]
[Regeneration(RegenerationOption.Manual)]
[Journaling(JournalingMode.NoCommandData)]
[Transaction(TransactionMode.Manual)]
[ARevDatasetDemand(false)]
[ARevVirtualDbCategories(BuiltInCategory.OST_DuctCurves, BuiltInCategory.OST_DuctFitting, BuiltInCategory.OST_PipeCurves, BuiltInCategory.OST_PipeFitting)]
public class CExtCopyBranch : CExtBaseCommand
{
}
