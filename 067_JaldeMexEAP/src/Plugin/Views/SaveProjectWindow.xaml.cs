using System.Windows;
using System.Windows.Controls;
using JaldeMex.EAP.Plugin.ViewModels;

namespace JaldeMex.EAP.Plugin.Views
{
    public partial class SaveProjectWindow : Window
    {
        public SaveProjectWindow()
        {
            InitializeComponent();
            // The window closes once its view model has made the project.
            DataContextChanged += (sender, e) =>
            {
                if (e.NewValue is SaveProjectViewModel viewModel)
                {
                    viewModel.ProjectCreated += Close;
                }
            };
        }
    }
}
