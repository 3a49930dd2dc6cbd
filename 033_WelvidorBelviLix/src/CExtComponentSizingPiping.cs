/*
 * Piping form of component sizing, declared over pipe accessories, pipes, flex pipes and pipe
 * insulation, with manual regeneration.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix;

[Transaction(TransactionMode.Manual)]
[ARevDatasetDemand(false)]
[ARevVirtualDbCategories(BuiltInCategory.OST_PipeAccessory, BuiltInCategory.OST_PipeCurves, BuiltInCategory.OST_FlexPipeCurves, BuiltInCategory.OST_PipeInsulations)]
[Journaling(JournalingMode.NoCommandData)]
[Regeneration(RegenerationOption.Manual)]
[CommandId(CommandId.COMPONENTSIZING_PIPING)]
public class CExtComponentSizingPiping : CExtComponentSizing
{
	public CExtComponentSizingPiping()
	{
		// A bool field defaults to false, so this assignment is what switches the shared sizing
		// base to piping.
		m_isPiping = true;
	}
}
