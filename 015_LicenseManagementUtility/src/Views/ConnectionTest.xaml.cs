/*
 * Code-behind for the connection test window. Its close button first notifies Cancel subscribers,
 * then closes the window.
 */
using System;
using System.Windows;

namespace LicenseManagementUtility.Views
{
    /// <summary>
    /// Interaction logic for ConnectionTest.xaml
    /// </summary>
    public partial class ConnectionTest : Window
    {
        /// <summary>
        /// The initial no-op handler keeps the Invoke in CloseBtn_Click from throwing when nobody
        /// has subscribed.
        /// </summary>
        public event EventHandler Cancel = (a, c) => { };
        public ConnectionTest()
        {
            this.InitializeComponent();            
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            // Cancel is raised before Close, so subscribers react while the window is still open.
            this.Cancel.Invoke(sender, e);
            this.Close();
        }
    }
}
