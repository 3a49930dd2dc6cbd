/*
 * Converts a TreeViewItem into a bool that is true only when it is the last item container of its
 * parent ItemsControl, for bindings that treat the last sibling differently.
 */
using System;
using System.Windows.Data;
using System.Windows.Controls;


namespace BelviLix.Plugins.Clash.UI.ViewModels
{
    internal class TreeViewLineConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a TreeViewItem; any other type makes the cast throw.
            var item = (TreeViewItem)value;
            var ic = ItemsControl.ItemsControlFromItemContainer(item);
            // Example: with three items, the container at index 2 gives true, and indexes 0 and 1
            // give false.
            return ic.ItemContainerGenerator.IndexFromContainer(item) == ic.Items.Count - 1;
        }

        /// <summary>
        /// One-way only; converting back always gives false.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return false;
        }

        #endregion
    }
}
