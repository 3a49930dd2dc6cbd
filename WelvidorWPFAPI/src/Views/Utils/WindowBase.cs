using System;
using System.Windows;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.WPFAPI.Views.Utils
{
    /// <summary>
    /// Base of the program's windows: its OK, cancel and hide buttons, and the callback that runs
    /// the host's own UI from the window.
    /// </summary>
    public class WindowBase : Window
    {
        public Func<IntPtr, object, int> ExternalUICallback { get; set; }

        protected void OnOkButton_Click(object sender, RoutedEventArgs e)
        {
            OkClicked();
        }

        protected void OnCancelButton_Click(object sender, RoutedEventArgs e)
        {
            CancelClicked();
        }

        protected void OnHideButton_Click(object sender, RoutedEventArgs e)
        {
            Hide();
        }

        /// <summary>
        /// The view model's OK command closes the window; without one the window closes itself.
        /// </summary>
        protected virtual void OkClicked()
        {
            if (DataContext is WindowVM vm)
                vm.OKCloseCommand.Execute(null);
            else
                Close();
        }

        protected virtual void CancelClicked()
        {
            if (DataContext is WindowVM vm)
                vm.CloseCommand.Execute(null);
            else
                Close();
        }
    }
}
