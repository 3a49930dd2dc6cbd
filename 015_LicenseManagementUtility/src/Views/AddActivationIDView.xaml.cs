/*
 * Code-behind for the activation-ID entry window. It focuses the text box on construction and
 * closes on Cancel.
 */
using System.Windows;

namespace LicenseManagementUtility.Views
{
    /// <summary>
    /// Interaction logic for AddActivationIDView.xaml
    /// </summary>
    public partial class AddActivationIDView : Window
    {
        public AddActivationIDView()
        {
            this.InitializeComponent();
            // This must come after InitializeComponent, which is what creates addActivationIDTB.
            addActivationIDTB.Focus();
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
