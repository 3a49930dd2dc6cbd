/*
 * Special reducer command that declares only attributes, including ARevDatasetDemand(false), and
 * inherits all of its behaviour from CExtBaseCommand.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.RevitAPI;
using Welvidor.WPFAPI;
using Welvidor.BelviLix.ViewModels;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix.Common;

namespace Welvidor.BelviLix
{
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.NoCommandData)]
    [ARevDatasetDemand(false)]
    [CommandId(CommandId.CmdIdSpecialReducer)]
    public class CExtSpecialReducer : CExtBaseCommand
    {
    }
}
