using System;
using System.Linq;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Features1.UI.ViewModels;
using BelviLix.Plugins.Features1.UI.Views;
using NorroVan.Utils;

namespace BelviLix.Plugins.Features1.UI
{
    /// <summary>
    /// Opens the project wizard on a document: one page for each wizard view model of this assembly (a
    /// ProjectWizardBaseVm marked with ProjectWizardVmAttribute), in the attribute's order.
    /// </summary>
    public class ProjectWizardDirector
    {
        private ProjectWizardWindow m_window;

        public ProjectWizardDirector(UIDocument uiDoc)
        {
            // a page left with unapplied edits asks in the host's language (ProjectWizardVm.IsCanChange), as the view manager does
            if (NorroVan.ViewModels.ViewManager.StaticData.RevitCulture == null)
                NorroVan.ViewModels.ViewManager.StaticData.RevitCulture = System.Globalization.CultureInfo.CurrentUICulture;
            ViewModel = new ProjectWizardVm();
            ViewModel.Datas = typeof(ProjectWizardDirector).Assembly.GetTypes()
                .Where(t => typeof(ProjectWizardBaseVm).IsAssignableFrom(t) && !t.IsAbstract)
                .Select(t => new { Type = t, Attribute = (ProjectWizardVmAttribute)Attribute.GetCustomAttribute(t, typeof(ProjectWizardVmAttribute)) })
                .Where(p => p.Attribute != null)
                .OrderBy(p => p.Attribute.Order)
                .Select(p =>
                {
                    var page = (ProjectWizardBaseVm)Activator.CreateInstance(p.Type);
                    page.UIDoc = uiDoc;
                    page.IsApplyButtonVisibile = p.Attribute.IsApplyButtonVisibile ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    var info = new MainInfo { ExtraInfo = p.Attribute, BaseVm = page };
                    info.CanChangePredicate = ViewModel.IsCanChange;
                    return info;
                })
                .ToList();
        }

        public ProjectWizardVm ViewModel { get; }

        /// <summary>
        /// The pages change the document through the helper's external event; the first page is filled and the
        /// window shown, modeless.
        /// </summary>
        public void Execute(ExternalEventHelper eventHelper)
        {
            foreach (MainInfo info in ViewModel.Datas)
            {
                info.BaseVm.ExternalEventHelper = eventHelper;
            }
            ViewModel.SelectedItem?.BaseVm.InitData();

            m_window = new ProjectWizardWindow { DataContext = ViewModel };
            m_window.Show();
        }

        public void CloseWindow()
        {
            m_window?.Close();
            m_window = null;
        }
    }
}
