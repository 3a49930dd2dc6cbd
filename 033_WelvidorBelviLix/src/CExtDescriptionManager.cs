/*
 * Description manager command. It declares only its attributes (command id, manual transactions,
 * no dataset demand) and inherits everything else from CExtBaseCommand.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Services;

namespace Welvidor.BelviLix
{
	[JournalingAttribute(JournalingMode.NoCommandData)]
	[ARevDatasetDemandAttribute(false)]
	[CommandIdAttribute(CommandId.DescriptionManager)]
	[TransactionAttribute(TransactionMode.Manual)]
	public class CExtDescriptionManager : CExtBaseCommand
	{
	}
}
