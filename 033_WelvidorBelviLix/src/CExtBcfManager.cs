/*
 * BCF manager command: it runs in any view type, asks for no dataset and adds no members to the
 * base command.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;

namespace Welvidor.BelviLix
{
	[Transaction(TransactionMode.Manual)]
	[ARevIgnoreViewChecking(true)]
	[Journaling(JournalingMode.NoCommandData)]
	[CommandId(CommandId.BCF_Manager)]
	[ARevDatasetDemand(false)]
	public class CExtBcfManager : CExtBaseCommand
	{
	}
}
