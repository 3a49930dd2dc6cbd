/*
 * Wraps a WPF Page as a settings tree node built from the given key, the page's title and its
 * tooltip text.
 */
using System.Windows.Controls;
using RenriRix.ViewModels;

namespace RenriRix.Extensions
{
    public static class PageExtensions
    {
        public static SettingsTreeNodeViewModel ToSettingsTreeNodeViewModel(this Page page, string key)
        {
            return new SettingsTreeNodeViewModel(key, page.Title, page.ToolTip?.ToString(), null);
        }
    }
}
