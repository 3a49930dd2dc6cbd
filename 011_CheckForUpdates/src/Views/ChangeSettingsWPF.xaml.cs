/*
 * Settings window whose bindings use a ChangeSettingsVM built around the caller's UpdateItemsVM.
 * Closing the window by any route raises Window_Closed, which calls ActivateUpdateItems on that
 * same view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using CheckForUpdatesLib;
using CheckForUpdates.ViewModels;

namespace CheckForUpdates.Views
{
   /// <summary>
   /// Interaction logic for ChangeSettingsWPF.xaml
   /// </summary>
   public partial class ChangeSettingsWPF : Window
   {
      UpdateItemsVM updateItemsVM;

      public ChangeSettingsWPF(UpdateItemsVM updateItemsVM)
      {
         this.updateItemsVM = updateItemsVM;
         InitializeComponent();
         // The view model is set after InitializeComponent, once the XAML elements exist.
         this.DataContext = new ChangeSettingsVM(this.updateItemsVM);
      }

      private void CloseButton_Click(object sender, RoutedEventArgs e)
      {
         this.Close();
      }
      private void Window_Closed(object sender, EventArgs e)
      {
         this.updateItemsVM.ActivateUpdateItems();
      }
   }
}
