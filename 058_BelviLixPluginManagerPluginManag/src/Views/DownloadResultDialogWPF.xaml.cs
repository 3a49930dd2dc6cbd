/*
 * Shows a download result and closes when OK is clicked.
 */
using System.Windows;
using System.Windows.Controls;

namespace BelviLix.PluginManager.PluginManagerWPF.Views
{
    public partial class DownloadResultDialogWPF : Window
    {
        public DownloadResultDialogWPF()
        {
            InitializeComponent();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
