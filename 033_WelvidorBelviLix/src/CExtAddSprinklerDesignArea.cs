/*
 * Sprinkler design area command marked for floor and ceiling plan views with a work plane. It
 * takes whatever product the base's selectedProduct returns and accepts the installation data
 * unchanged.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI;
namespace Welvidor.BelviLix
{
    [Transaction(TransactionMode.Manual)]
    [ARevDatasetDemand(true)]
    [ARevValidViewType(ViewType.FloorPlan, ViewType.CeilingPlan)]
    [ARevViewWorkPlane(true)]
    [Journaling(JournalingMode.NoCommandData)]
    [CommandId(CommandId.CmdIdSprinklerDesignArea)]
    public class CExtAddSprinklerDesignArea : CExtAddProduct
    {
        private protected override CRevProduct selectProduct()
        {
            return selectedProduct();
        }

        /// <summary>The installation data is taken as given.</summary>
        private protected override unsafe bool getInstallationData(CRevProduct product, CMrvDeviceInstallationInfo* iData)
        {
            return true;
        }

        /// <summary>
        /// The class holds no fields, so the end step has nothing to release.
        /// </summary>
        private protected override void finishCommand()
        {
        }
    }
}
