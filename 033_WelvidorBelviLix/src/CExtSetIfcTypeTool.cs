/*
 * Specializes the project product command for IFC types. It supplies an item factory, the product
 * categories, a WPF dialog and a transaction name, and both the dialog and finishCommand work on
 * the shared CRevSetIfcTypeManageVM instance.
 */
namespace Welvidor.BelviLix
{
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Welvidor;
    using Welvidor.RevitAPI.Element;
    using Welvidor.BelviLix.Command;
    using Welvidor.BelviLix.ViewModels;
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    [Transaction(TransactionMode.Manual), CommandId(CommandId.SetIfcType), ARevDatasetDemand(false), Journaling(JournalingMode.NoCommandData), ARevIgnoreViewChecking(true)]
    public class CExtSetIfcTypeTool : CExtProjectProductBase
    {
        private protected List<CRevIfcType> m_ifcTypes;
        /// <summary>
        /// Because this is static, one id is generated when the type loads, and every command
        /// instance opens its window under that same view model id.
        /// </summary>
        private protected static string m_VmId = Guid.NewGuid().ToString();

        private protected override CRevProjectProductItemFactory projectProductItemFactory
        {
            // A new factory is built on every read. Its constructor resets and then reinitializes
            // the shared IFC type value provider for this document.
            get
            {
                var factory = new CRevIfcTypeProjectProductItemFactory(this.m_document);
                return factory;
            }
        }

        private protected override List<BuiltInCategory> prductCategories => CExtProjectProductCategories.products();

        /// <summary>Shows the IFC type tool over the shared IFC type view model.</summary>
        private protected override bool showDialog() =>
            Welvidor.WPFAPI.Views.Utils.WindowManager.Instance.ShowWindow(new GUI.Views.SetIfcTypeWindow(), CRevSetIfcTypeManageVM.instance, m_VmId, true);

        private protected override string transactionName =>
            CRevString.localStr(0x541a, "Set IFC Type");

        private protected IList<CRevProjectItem> products => this.m_products;

        private protected List<CRevIfcType> ifcTypes => this.m_ifcTypes;

        private protected override void finishCommand()
        {
            // Passes the end of the command to the same view model the dialog used.
            CRevSetIfcTypeManageVM.instance.finish();
        }
    }
}
