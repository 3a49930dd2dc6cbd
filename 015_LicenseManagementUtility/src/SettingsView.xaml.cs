/*
 * Code-behind for the settings window. The close button sets DialogResult to false and closes the
 * window.
 */
using LicenseManagementUtility.Views;
using System.Windows;
using System.Windows.Controls;

namespace LicenseManagementUtility
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : Window
    {
        public SettingsView()
        {
            InitializeComponent();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // A false DialogResult makes ShowDialog return false to the caller.
            DialogResult = false;
            this.Close();
        }
    }
}
