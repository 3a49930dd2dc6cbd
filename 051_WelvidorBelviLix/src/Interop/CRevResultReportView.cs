// BelviLix element and calculation layer (Welvidor.BelviLix): managed code over the Revit API, written from its callers.
using System.Linq;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Shows the messages of an operation (text in Text1, its code as Id, its kind as Role) in a
    /// report window; waitForUser (the default) shows it as a dialog, else it stays open beside the
    /// host.
    /// </summary>
    public static class CRevResultReportView
    {
        public static void show(UIApplication application, CRevOperationResult results, bool waitForUser = true)
        {
            if (results == null || results.Count == 0)
                return;
            var items = results.Select(m => new SimpleItemVM(m.message, (long)m.code) { Role = (int)m.type, Data = m.reference }).ToList();
            var vm = new CRevReportWindowVM { ReportVM = new CRevSimpleItemContainerVM(items, null) };
            var window = new ResultReportWindow();
            var configuration = WindowConfiguration.Create(vm, nameof(CRevResultReportView));
            if (waitForUser)
                WindowManager.Instance.ShowWindow(window, configuration);
            else
                WindowManager.Instance.ShowModelessWindow(window, configuration);
        }
    }
}
