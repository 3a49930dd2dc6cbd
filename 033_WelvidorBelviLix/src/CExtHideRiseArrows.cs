using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Electrical;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Hide rise arrows command
    /// </summary>
    [CommandId(CommandId.HideRiseArrows)]
    [ARevDatasetDemand(true)]
    [Transaction(TransactionMode.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class CExtHideRiseArrows : CExtBaseCommand
    {
    }
}
