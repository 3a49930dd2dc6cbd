/*
 * Supplies the pipe series updater command on top of the data injection base. It demands a dataset
 * and names pipes, flex pipes and pipe fittings as its categories.
 */
namespace Welvidor.BelviLix
{
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Mechanical;
    using Autodesk.Revit.DB.Plumbing;
    using Welvidor;
    using Welvidor.BelviLix.Command;
    using Welvidor.RevitAPI.Element;
    using System;

    [CommandId(CommandId.PipeSeriesUpdater), Transaction(TransactionMode.Manual), Journaling(JournalingMode.NoCommandData), ARevDatasetDemand(true), ARevVirtualDbCategories(BuiltInCategory.OST_PipeCurves, BuiltInCategory.OST_FlexPipeCurves, BuiltInCategory.OST_PipeFitting)]
    public partial class CExtPipeSeriesDataInjection : CExtDataInjection
    {
        /// <summary>
        /// Name of the transaction for the update, looked up by a localized string id with the
        /// English text passed alongside it.
        /// </summary>
        private protected override string transactionText
        {
            get
            {
                string name = CRevString.localStr(0xc096, "Pipe Series Updater");
                System.GC.KeepAlive(this);
                return name;
            }
        }
    }
}
