/*
 * Code-behind for the manual return window. It only loads its XAML and closes on Cancel.
 */
using System.Windows;

namespace LicenseManagementUtility.Views
{
    /// <summary>
    /// Interaction logic for ManualReturnView.xaml
    /// </summary>
    public partial class ManualReturnView : Window
    {
 
        public ManualReturnView()
        {
            this.InitializeComponent();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
