/*
 * Shows a window modally or modelessly over the view model of a WindowConfiguration, with Prepare
 * doing the shared setup first: the DataContext, the owner, and hooks for IModalDlgVM, ModalDlgVM
 * and WindowVM view models. A WindowVM's IsOpen is tied to the window both ways, and the view
 * model hears of loading and closing through OnWindowLoaded and OnWindowClosed. Only a nonzero
 * OwnerHandle makes the host window the owner.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;

namespace Welvidor.WPFAPI.Views.Utils
{
    /// <summary>
    /// Shows the program's windows over the host's main window, bound to their view models.
    /// </summary>
    public class WindowManager
    {
        public static WindowManager Instance { get; } = new WindowManager();

        /// <summary>The host's main window; the windows shown are owned by it.</summary>
        public IntPtr OwnerHandle { get; set; }

        /// <summary>
        /// Shows the window modally; true when it closed with OK.
        /// </summary>
        public bool ShowWindow(Window window, WindowConfiguration configuration)
        {
            Prepare(window, configuration, true);
            // ShowDialog blocks until the window closes; a false or null result both count as not
            // OK.
            bool result = window.ShowDialog() == true;
            if (configuration.ViewModel is ModalDlgVM dialog)
                dialog.IsHosted = false;
            (configuration.ViewModel as WindowVM)?.OnWindowClosed(result);
            return result;
        }

        public bool ShowWindow(Window window, object viewModel, string vmIdentifier, bool setOwner = false)
        {
            return ShowWindow(window, WindowConfiguration.Create(viewModel, vmIdentifier,
                setOwner ? WindowConfigurationFLags.SetOwner : WindowConfigurationFLags.Default));
        }

        public void ShowModelessWindow(Window window, WindowConfiguration configuration)
        {
            Prepare(window, configuration, false);
            // A modeless window gives no dialog result, so its view model is always told it closed
            // with true.
            window.Closed += (s, e) => (configuration.ViewModel as WindowVM)?.OnWindowClosed(true);
            window.Show();
        }

        /// <summary>Shows the window modeless over the view model, with no saved window state.</summary>
        public void ShowModelessWindow(Window window, object viewModel)
        {
            ShowModelessWindow(window, WindowConfiguration.Create(viewModel, null));
        }

        private void Prepare(Window window, WindowConfiguration configuration, bool modal)
        {
            window.DataContext = configuration.ViewModel;
            // The owner comes from OwnerHandle alone; with a zero handle the window has no owner.
            if (OwnerHandle != IntPtr.Zero)
                new WindowInteropHelper(window).Owner = OwnerHandle;
            if (configuration.Flags.HasFlag(WindowConfigurationFLags.AlwaysCenter))
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            if (configuration.ViewModel is IModalDlgVM dialog)
                dialog.HostWindow = window;
            if (configuration.ViewModel is ModalDlgVM hosted)
            {
                hosted.IsHosted = true;
                // The callback gets the window's native handle at the moment of each request,
                // which is zero before the window has been shown.
                if (window is WindowBase windowBase && windowBase.ExternalUICallback != null)
                    hosted.ExternalUIHandler = request => windowBase.ExternalUICallback(new WindowInteropHelper(windowBase).Handle, request);
            }
            if (configuration.ViewModel is WindowVM vm)
            {
                vm.IsOpen = true;
                window.Loaded += (s, e) => vm.OnWindowLoaded();
                // When the user closes the window, IsOpen turns false, and the handler below then
                // sees the window no longer visible and does nothing, so there is no second close.
                window.Closed += (s, e) => vm.IsOpen = false;
                vm.PropertyChanged += (s, e) =>
                {
                    // The view model closes its window by setting IsOpen to false.
                    if (e.PropertyName == nameof(WindowVM.IsOpen) && !vm.IsOpen && window.IsVisible)
                    {
                        // Setting DialogResult on a modal window closes it and makes ShowDialog
                        // return that value, true only when the view model's DialogResult is 1.
                        if (modal)
                            window.DialogResult = vm.DialogResult == 1;
                        else
                            window.Close();
                    }
                };
            }
        }
    }
}
