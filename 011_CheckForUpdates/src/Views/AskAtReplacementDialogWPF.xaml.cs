/*
 * Dialog window whose only behavior is closing itself when its OK button is clicked.
 */
using System.Windows;
using System.Windows.Controls;

namespace CheckForUpdates.Views
{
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
