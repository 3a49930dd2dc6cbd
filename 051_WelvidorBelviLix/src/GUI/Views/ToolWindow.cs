using System;
using System.Windows;
using System.Windows.Interop;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The small borderless toolbar window that the interactive tools show over the active view;
    /// its content is the toolbar view model set as DataContext.
    /// </summary>
    public class ToolWindow : Window
    {
        public ToolWindow()
        {
            WindowStyle = WindowStyle.ToolWindow;
            SizeToContent = SizeToContent.WidthAndHeight;
            ShowInTaskbar = false;
            var presenter = new System.Windows.Controls.ContentPresenter();
            presenter.SetBinding(System.Windows.Controls.ContentPresenter.ContentProperty, new System.Windows.Data.Binding());
            Content = presenter;
            // A tool bar is laid out by the template its view model names.
            Resources[RoutingToolBarView.TemplateName] = RoutingToolBarView.Template;
            DataContextChanged += (s, e) =>
                presenter.ContentTemplate = (e.NewValue as Welvidor.BelviLix.ViewModels.CRevToolBarVM)?.TemplateName is string name ? TryFindResource(name) as DataTemplate : null;
        }

        /// <summary>
        /// The toolbar stays above its owner, the host's main window.
        /// </summary>
        public ToolWindow(IntPtr owner) : this()
        {
            new WindowInteropHelper(this).Owner = owner;
        }
    }
}
