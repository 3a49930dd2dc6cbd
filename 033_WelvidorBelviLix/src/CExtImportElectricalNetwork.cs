using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Command for importing electrical network from belvilix network (.mcn) task file
    /// </summary>
    [CommandId(CommandId.ImportElectricalNetwork)]
    [Transaction(TransactionMode.Manual)]
    [ARevDatasetDemand(false)]
    [ARevIgnoreViewChecking(true)]
    [Journaling(JournalingMode.NoCommandData)]
    public class CExtImportElectricalNetwork : CExtBaseCommand
    {
    }
}
