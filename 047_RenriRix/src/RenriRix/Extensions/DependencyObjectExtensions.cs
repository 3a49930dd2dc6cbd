using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Collections.Generic;

namespace RenriRix.Extensions
{
    /// <summary>
    /// Contains extensions for the <see cref="DependencyObject"/> class.
    /// </summary>
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// Extension method for finding descendants of this <see cref="DependencyObject"/>.
        /// </summary>
        /// <typeparam name="T">The type of descendant sought</typeparam>
        /// <param name="visual">This <see cref="DependencyObject"/>.</param>
        /// <returns>The first descendant of this <see cref="DependencyObject"/> that is of type <typeparamref name="T"/>.</returns>
        public static T GetVisualDescendant<T>(this DependencyObject visual) where T : DependencyObject
        {
            // Returns the first match in depth-first order, or null when there is none.
            return (T)visual.GetVisualDescendants().FirstOrDefault(d => d is T);
        }

        /// <summary>
        /// Gets all descendants of this <see cref="DependencyObject"/> in the visual tree.
        /// </summary>
        /// <param name="visual">This <see cref="DependencyObject"/></param>
        /// <returns>A <see cref="IEnumerable{DependencyObject}"/> containing the descendants.</returns>
        public static IEnumerable<DependencyObject> GetVisualDescendants(this DependencyObject visual)
        {
            // Lazy and depth-first: each child is yielded before its own descendants.
            if (visual == null)
                yield break;

            int childrenCount = VisualTreeHelper.GetChildrenCount(visual);
            for (int i = 0; i < childrenCount; ++i)
            {
                var child = VisualTreeHelper.GetChild(visual, i);

                yield return child;

                foreach (var descant in child.GetVisualDescendants())
                    yield return descant;
            }
        }
    }
}
