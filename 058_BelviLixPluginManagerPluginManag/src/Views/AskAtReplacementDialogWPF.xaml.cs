/*
 * Closes this confirmation dialog when OK is clicked, and does nothing else.
 */
using System.Windows;
using System.Windows.Controls;

namespace BelviLix.PluginManager.PluginManagerWPF.Views
{
    /// <summary>
    /// Interaction logic for AskAtReplacementDialogWPF.xaml
    /// </summary>
    public partial class AskAtReplacementDialogWPF : Window
    {
        public AskAtReplacementDialogWPF()
        {
            InitializeComponent();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
