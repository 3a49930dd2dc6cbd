using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
	/// <summary>
	/// Runs in any view and needs the dataset.
	/// </summary>
	[ARevIgnoreViewChecking(true)]
	[CommandId(CommandId.SchematicInstallation)]
	[Transaction(TransactionMode.Manual)]
	[Journaling(JournalingMode.NoCommandData)]
	[ARevDatasetDemand(true)]
	public class CExtSchematicInstallation : CExtBaseCommand
	{
	}
}
