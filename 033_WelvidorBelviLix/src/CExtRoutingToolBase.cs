/*
 * Concrete routing base for the cable tray, conduit, duct and pipe routing commands, carrying a
 * single built-in category field.
 */
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
	[Transaction(TransactionMode.Manual)]
	[Journaling(JournalingMode.NoCommandData)]
	[ARevDatasetDemand(false)]
	[Regeneration(RegenerationOption.Manual)]
	public class CExtRoutingToolBase : CExtBaseCommand
	{
		private BuiltInCategory m_routingCategory;
	}
}
