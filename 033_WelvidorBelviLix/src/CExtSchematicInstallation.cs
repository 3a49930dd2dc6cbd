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
		/// <summary>
		/// Opens the schematic panel on the command's tab (symbols, or the duct, pipe or wire lines of the derived
		/// drawing commands); choosing an item there places the symbol or draws the line.
		/// </summary>
		private protected override bool performCommandTasks()
		{
			return new Features.Common.SchematicInstallation(m_uiApplication).ShowWindow(Id);
		}
	}
}
