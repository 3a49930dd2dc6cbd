/*
 * Valve installation command built on the multi-product base. It keeps native project pointers for
 * the active supply and return projects, and a size per product element for each side.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Command;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI;
using System.Collections.Generic;
namespace Welvidor.BelviLix
{
    [Transaction(TransactionMode.Manual)]
    [ARevDatasetDemand(true)]
    [ARevVirtualDbCategories(BuiltInCategory.OST_PipeAccessory)]
    [Journaling(JournalingMode.NoCommandData)]
    [ARevDatasetSaveDemand(true, 21178)]

    [CommandId(CommandId.CmdIdValveInstallation)]
    public partial class CExtAddValveToRadiator : CExtAddMultiProduct
    {

        unsafe CMrvProject* m_activeSupplyProject;
        unsafe CMrvProject* m_activeReturnProject;
        /// <summary>
        /// Keyed by product element, so each element has at most one supply size: the indexer
        /// overwrites an existing entry, while Add throws on a repeated key.
        /// </summary>
        readonly Dictionary<CRevProductElement, double> m_supplySizes = new Dictionary<CRevProductElement, double>();
        readonly Dictionary<CRevProductElement, double> m_returnSizes = new Dictionary<CRevProductElement, double>();

    }
}
