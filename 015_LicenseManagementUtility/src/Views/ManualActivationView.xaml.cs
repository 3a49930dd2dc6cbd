/*
 * Code-behind for the manual activation window. It loads its XAML and closes itself when Cancel is
 * clicked.
 */
using System.Windows;

namespace LicenseManagementUtility.Views
{
    /// <summary>
    /// Interaction logic for ManualActivationView.xaml
    /// </summary>
    public partial class ManualActivationView : Window
    {

        public ManualActivationView()
        {
            this.InitializeComponent();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
