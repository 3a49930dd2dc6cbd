using System.Windows;

namespace LicenseManagementUtility.Views
{
    /// <summary>
    /// Message window of the program: errors, and notices that the user may hide for later runs.
    /// </summary>
    public partial class ErrorDialogView : Window
    {
        public ErrorDialogView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Shows the text modally. A notice (isError false) offers "don't show again"; the return
        /// value tells whether the user ticked it.
        /// </summary>
        public static bool ShowMessage(string text, string title, Window owner, bool isError)
        {
            var dialog = new ErrorDialogView { Title = title ?? Properties.Resources.BelviLixLicenseManagementUtility };
            if (owner != null && owner.IsVisible)
            {
                dialog.Owner = owner;
            }
            else
            {
                dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            dialog.ErrorTextBlock.Text = text;
            dialog.DontShowCheckBox.Visibility = isError ? Visibility.Collapsed : Visibility.Visible;
            dialog.ShowDialog();
            return dialog.DontShowCheckBox.IsChecked == true;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
