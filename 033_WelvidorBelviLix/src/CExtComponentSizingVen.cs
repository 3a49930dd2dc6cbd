/*
 * Ventilation form of component sizing, declared over duct accessories, ducts, flex ducts and duct
 * insulation, with manual regeneration.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix;

[ARevVirtualDbCategories(BuiltInCategory.OST_DuctAccessory, BuiltInCategory.OST_DuctCurves, BuiltInCategory.OST_FlexDuctCurves, BuiltInCategory.OST_DuctInsulations)]
[Transaction(TransactionMode.Manual)]
[CommandId(CommandId.COMPONENTSIZING_VEN)]
[Regeneration(RegenerationOption.Manual)]
[Journaling(JournalingMode.NoCommandData)]
[ARevDatasetDemand(false)]
public class CExtComponentSizingVen : CExtComponentSizing
{
	public CExtComponentSizingVen()
	{
		// Sets the flag to false explicitly, which matches the field's default, so the base runs
		// in its non-piping mode.
		m_isPiping = false;
	}
}
