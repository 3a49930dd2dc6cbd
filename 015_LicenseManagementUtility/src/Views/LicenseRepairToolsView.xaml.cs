using System.Windows;

namespace LicenseManagementUtility.Views
{
    /// <summary>
    /// The Clean and Repair tools of the local licence storage; the buttons run LicenseActionVM's
    /// commands.
    /// </summary>
    public partial class LicenseRepairToolsView : Window
    {
        public LicenseRepairToolsView()
        {
            this.InitializeComponent();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
