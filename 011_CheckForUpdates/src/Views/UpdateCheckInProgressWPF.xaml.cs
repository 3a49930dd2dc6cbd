/*
 * Progress window with no behavior beyond loading its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace CheckForUpdates.Views
{
   public partial class UpdateCheckInProgressWPF : Window
   {
      public UpdateCheckInProgressWPF()
      {
         InitializeComponent();
      }
   }
}
