/*
 * Code-behind for the borrow window. Beyond loading its XAML, it only closes the window when
 * Cancel is clicked.
 */
using System.Windows;

namespace LicenseManagementUtility.Views
{
    /// <summary>
    /// Interaction logic for BorrowView.xaml
    /// </summary>
    public partial class BorrowView : Window
    {
        public BorrowView()
        {
            this.InitializeComponent();
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
