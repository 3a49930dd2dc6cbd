using System.Windows;
using System.Windows.Controls;
using JaldeMex.EAP.Plugin.ViewModels;

namespace JaldeMex.EAP.Plugin.Views
{
    public partial class SaveToPLMWindow : Window
    {
        public SaveToPLMWindow()
        {
            InitializeComponent();
            // The window closes once its view model has made the project.
            DataContextChanged += (sender, e) =>
            {
                if (e.NewValue is SaveToPLMViewModel viewModel)
                {
                    viewModel.ProjectCreated += Close;
                }
            };
        }
    }
}
