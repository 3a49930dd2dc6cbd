using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.GUI;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Panel border arrows command
    /// </summary>
    [CommandId(CommandId.PanelBorderArrows)]
    [ARevDatasetDemand(false)]
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class CExtPanelBorderArrows : CExtBaseCommand
    {
    }
}
