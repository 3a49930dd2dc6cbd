/*
 * Window showing the license agreement, which its Close button dismisses.
 */
using System.Windows;
using System.Windows.Controls;

namespace JaldeMex.EAP.Plugin.Views
{
    public partial class LicenseAgreement : Window
    {
        public LicenseAgreement()
        {
            InitializeComponent();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Closes without setting DialogResult.
            Close();
        }
    }
}
