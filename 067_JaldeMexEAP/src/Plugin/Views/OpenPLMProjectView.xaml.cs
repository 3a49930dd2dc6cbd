using System.Windows;
using System.Windows.Controls;
using JaldeMex.EAP.Plugin.ViewModels;

namespace JaldeMex.EAP.Plugin.Views
{
    public partial class OpenPLMProjectView : Window
    {
        public OpenPLMProjectView()
        {
            InitializeComponent();
            // The window closes once its view model has opened the project.
            DataContextChanged += (sender, e) =>
            {
                if (e.NewValue is OpenPLMProjectViewModel viewModel)
                {
                    viewModel.ProjectOpened += Close;
                }
            };
        }
    }
}
