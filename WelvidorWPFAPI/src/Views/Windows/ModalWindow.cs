using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.WPFAPI.Views.Windows
{
    /// <summary>
    /// Window that shows a modal dialog's view model; the program's content selector picks the
    /// layout for the view model's type.
    /// </summary>
    public class ModalWindow : WindowBase
    {
        /// <summary>
        /// Set by the program at start; gives the template for the view model in the content control.
        /// </summary>
        public static Func<ContentControl, DataTemplate> ContentSelectorFunc
        {
            get => contentSelectorFunc;
            set
            {
                contentSelectorFunc = value;
                // A dialog that no window hosts opens in a window of its own, unless the window made last is not shown
                // yet and has no view model: that window is being made to host it (MessageBoxWindow makes its window
                // before its view model), as in WPF, where setting IsOpen opens no second window.
                ModalDlgVM.Opener = vm =>
                {
                    var windows = Application.Current?.Windows;
                    var last = windows?.Count > 0 ? windows[windows.Count - 1] : null;
                    if (!vm.IsHosted && !(last != null && !last.IsVisible && last.DataContext == null))
                        WindowManager.Instance.ShowWindow(new ModalWindow(), vm, null, true);
                };
            }
        }

        private static Func<ContentControl, DataTemplate> contentSelectorFunc;

        public ModalWindow()
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            SetBinding(TitleProperty, new Binding("Tittle"));
            var content = new ContentControl();
            DataContextChanged += (s, e) =>
            {
                content.DataContext = e.NewValue;
                content.Content = e.NewValue;
                content.ContentTemplate = ContentSelectorFunc?.Invoke(content);
            };
            Content = content;
        }
    }
}
