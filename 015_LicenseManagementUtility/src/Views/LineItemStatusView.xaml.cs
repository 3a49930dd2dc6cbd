/*
 * Code-behind for the line-item status window. It only loads its XAML and closes when its close
 * button is clicked.
 */
using System.Windows;

namespace LicenseManagementUtility.Views
{
    /// <summary>
    /// Interaction logic for LineItemStatusView.xaml
    /// </summary>
    public partial class LineItemStatusView : Window
    {
        public LineItemStatusView()
        {
            this.InitializeComponent();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
