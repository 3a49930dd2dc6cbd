/*
 * Bill-of-material command over pipe curves and pipe fittings. It can also run in batch,
 * registered by its GUID with no options required.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Command.Batch;
using Welvidor.BelviLix.Features.Common;

namespace Welvidor.BelviLix;

[CommandId(CommandId.BILLOFMATERIAL)]
[ARevDatasetDemand(true)]
[Journaling(JournalingMode.NoCommandData)]
[Transaction(TransactionMode.Manual)]
[ARevVirtualDbCategories(BuiltInCategory.OST_PipeCurves, BuiltInCategory.OST_PipeFitting)]
[ARevVirtualDbContentId(VirtualDataContentId.BOM)]
[BatchableCommand("02CD83CE-ABB3-42a7-8442-C319693421B6", CommandId.BILLOFMATERIAL, OptionsRequired = false)]
public class CExtBillOfMaterial : CExtBaseCommand, IBatchFeature, IBatchCommand
{
	/// <summary>
	/// Pairs this command with a default log location built from "BOM" and with the base command's
	/// environmentDemands.
	/// </summary>
	public virtual BatchCommandContext GetBatchExecutionContext()
	{
		return new BatchCommandContext(this, BatchUtils.DefaultLogFileLocation("BOM"), environmentDemands);
	}
}
