/*
 * Batch export form of the bill of material. It declares the same pipe-curve and pipe-fitting
 * categories, the BOM content id and ARevDatasetDemand(true), but adds no members and leaves
 * execution to CExtBaseCommand.
 */
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Command.Batch;
using Welvidor.BelviLix.Features.Common;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix;

[CommandId(CommandId.BATCH_BILLOFMATERIAL_EXPORT)]
[ARevDatasetDemand(true)]
[Journaling(JournalingMode.NoCommandData)]
[Transaction(TransactionMode.Manual)]
[ARevVirtualDbCategories(BuiltInCategory.OST_PipeCurves, BuiltInCategory.OST_PipeFitting)]
[ARevVirtualDbContentId(VirtualDataContentId.BOM)]
public class CExtBillOfMaterialBatchExport : CExtBaseCommand
{
}
