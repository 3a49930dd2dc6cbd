/*
 * Code-behind for the error dialog. An Expander toggles a detailed error section, and its two
 * handlers keep the header text and the visibility of the detail label and text box in step with
 * each other.
 */
using System.Windows;
using System.Windows.Controls;

namespace LicenseManagementUtility.Views
{
    /// <summary>
    /// Interaction logic for LicenseOperationErrorDialogView.xaml
    /// </summary>
    public partial class LicenseOperationErrorDialogView : Window
    {
        public LicenseOperationErrorDialogView()
        {
            this.InitializeComponent();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Collapsed removes the details from layout rather than only hiding them, so the space
        /// they took is freed.
        /// </summary>
        private void expanderHasCollapsed(object sender, RoutedEventArgs args)
        {
            ((Expander)sender).Header = "Show error details";
            DetailedTextBox.Visibility = System.Windows.Visibility.Collapsed;
            DetailedErrorLabel.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void expanderHasBeenExpanded(object sender, RoutedEventArgs args)
        {
            ((Expander)sender).Header = "Hide error details";
            DetailedTextBox.Visibility = System.Windows.Visibility.Visible;
            DetailedErrorLabel.Visibility = System.Windows.Visibility.Visible;
        }
    }
}
