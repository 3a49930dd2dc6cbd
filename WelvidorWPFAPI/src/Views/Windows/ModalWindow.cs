using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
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
        public static Func<ContentControl, DataTemplate> ContentSelectorFunc { get; set; }

        public ModalWindow()
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            SetBinding(TitleProperty, new Binding("Tittle"));
            var content = new ContentControl();
            content.SetBinding(ContentControl.ContentProperty, new Binding());
            DataContextChanged += (s, e) => content.ContentTemplate = ContentSelectorFunc?.Invoke(content);
            Content = content;
        }
    }
}
