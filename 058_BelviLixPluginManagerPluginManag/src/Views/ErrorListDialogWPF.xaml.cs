/*
 * Shows a list of errors and closes on OK, with no other behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace BelviLix.PluginManager.PluginManagerWPF.Views
{
    /// <summary>
    /// Interaction logic for ErrorListDialogWPF.xaml
    /// </summary>
    public partial class ErrorListDialogWPF : Window
    {
        public ErrorListDialogWPF()
        {
            InitializeComponent();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
