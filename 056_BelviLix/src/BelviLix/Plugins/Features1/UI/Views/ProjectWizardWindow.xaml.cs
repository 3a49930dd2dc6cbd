using System.Windows;
using System.Windows.Input;
using BelviLix.Plugins.Features1.UI.ViewModels;

namespace BelviLix.Plugins.Features1.UI.Views
{
    public partial class ProjectWizardWindow : Window
    {
        public ProjectWizardWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A page is left only when the current page lets it (its unapplied edits are dropped or kept).
        /// </summary>
        private void Page_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ((sender as FrameworkElement)?.DataContext as MainInfo)?.OnLeftButtonClicked(sender, e);
        }
    }
}
