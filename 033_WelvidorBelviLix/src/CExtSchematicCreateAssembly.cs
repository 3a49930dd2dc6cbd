using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
	/// <summary>
	/// Creating an assembly needs the dataset and carries a save demand; sections and 3D views are
	/// excluded.
	/// </summary>
	[ARevValidViewType(new ViewType[] { ViewType.DraftingView, ViewType.FloorPlan, ViewType.CeilingPlan, ViewType.EngineeringPlan, ViewType.AreaPlan, ViewType.Elevation, ViewType.Legend, ViewType.Detail })]
	[Transaction(TransactionMode.Manual)]
	[CommandId(CommandId.SchematicCreateAssembly)]
	[ARevDatasetSaveDemand(true, 66284)]
	[Journaling(JournalingMode.NoCommandData)]
	[ARevDatasetDemand(true)]
	public class CExtSchematicCreateAssembly : CExtBaseCommand
	{
	}
}
