/*
 * Property set manager command that declares only attributes and inherits all of its behaviour
 * from CExtBaseCommand.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.WPFAPI;
using Welvidor.BelviLix.ViewModels;
using Welvidor.BelviLix.Common;
using Welvidor.RevitAPI;


namespace Welvidor.BelviLix
{
    [ARevDatasetDemand(true)]
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    [CommandId(CommandId.CmdIdPropertyManager)]
    public class CExtPropertySetManager : CExtBaseCommand
    {
    }
}
