/*
 * Shows an error dialog whose title is the application name from resources, and closes when OK is
 * clicked.
 */
using System.Windows;
using System.Windows.Controls;

namespace BelviLix.PluginManager.PluginManagerWPF.Views
{
    /// <summary>
    /// Interaction logic for ErrorDialogWPF.xaml
    /// </summary>
    public partial class ErrorDialogWPF : Window
    {
        public ErrorDialogWPF()
        {
            InitializeComponent();
            var executingAssemblyCurrent = System.Reflection.Assembly.GetExecutingAssembly();
            var fvi = System.Diagnostics.FileVersionInfo.GetVersionInfo(executingAssemblyCurrent.Location);
            // The title comes from the resource ApplicationName, not from the XAML.
            Title = Properties.Resources.ApplicationName;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
