/*
 * Duct series update command for duct, flexible duct and duct fitting categories that reuses the
 * data injection base and supplies only its transaction name.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.ViewModels;

namespace Welvidor.BelviLix
{
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [ARevVirtualDbCategories(BuiltInCategory.OST_DuctCurves, BuiltInCategory.OST_FlexDuctCurves, BuiltInCategory.OST_DuctFitting)]
    [ARevDatasetDemand(true)]
    [Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.NoCommandData)]
    [CommandId(CommandId.CmdIdDuctSeriesUpdate)]
    public partial class CExtDuctSeriesDataInjection : CExtDataInjection
    {
        /// <summary>
        /// Expression-bodied, so the localized text is looked up again on each access.
        /// </summary>
        private protected override string transactionText => CRevString.localStr(49204, "Duct Series Updater");
    }
}
