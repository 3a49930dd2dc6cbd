using System.Windows;
using System.Windows.Media;

namespace Welvidor.WPFAPI.Utils
{
    /// <summary>
    /// Finds elements in a view's visual tree.
    /// </summary>
    public static class StaticDialogUtils
    {
        /// <summary>
        /// The first descendant of the type, depth first; null when there is none.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
        {
            return FindVisualChild<T>(obj, null);
        }

        /// <summary>
        /// The first descendant of the type with the given name (any name when null), depth first.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject obj, string name) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child is T match && (name == null || (child as FrameworkElement)?.Name == name))
                    return match;
                T found = FindVisualChild<T>(child, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// The nearest ancestor of the type; null when there is none.
        /// </summary>
        public static T FindVisualParent<T>(this DependencyObject obj) where T : DependencyObject
        {
            DependencyObject parent = obj == null ? null : VisualTreeHelper.GetParent(obj);
            while (parent != null && !(parent is T))
                parent = VisualTreeHelper.GetParent(parent);
            return parent as T;
        }
    }
}
