/*
 * Angle-to-horizontal command, limited by its attributes to floor and ceiling plans with a view
 * work plane, and drawing virtual database content for duct, pipe, insulation, accessory, cable
 * tray and conduit categories.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
	[ARevValidViewType(new ViewType[] { ViewType.FloorPlan, ViewType.CeilingPlan })]
	[ARevDatasetDemand(false)]
	[Transaction(TransactionMode.Manual)]
	[CommandId(CommandId.AngleToHorizontal)]
	[Journaling(JournalingMode.NoCommandData)]
	[ARevViewWorkPlane(true)]
	[ARevVirtualDbCategories(BuiltInCategory.OST_DuctInsulations, BuiltInCategory.OST_PipeInsulations, BuiltInCategory.OST_DuctAccessory, BuiltInCategory.OST_PipeAccessory, BuiltInCategory.OST_DuctCurves, BuiltInCategory.OST_PipeCurves, BuiltInCategory.OST_CableTray, BuiltInCategory.OST_Conduit)]
	[ARevVirtualDbContentId(VirtualDataContentId.Modification, VirtualDataContentId.Ventilation, VirtualDataContentId.Plumbing)]
	public class CExtAngleToHorizontal : CExtBaseCommand
	{
		// Held as a plain int, not as a Revit view detail level value.
		private int m_originalViewDetail;

		private CRevCurveElement m_targetCurve;

		private XYZ m_pos;

		private CRevAngleToHorizontal m_angleToHorizontal;

		private bool m_canFinish;
	}
}
