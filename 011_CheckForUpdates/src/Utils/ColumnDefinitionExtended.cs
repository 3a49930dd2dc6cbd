/*
 * Adds a bindable Visible flag to grid columns. Hiding a column forces its width to zero through
 * WPF value coercion. Showing it again restores the width that was set, because coercion leaves
 * the stored base value intact.
 */
using System.Windows;
using System.Windows.Controls;

namespace CheckForUpdates.Utils
{
    public class ColumnDefinitionExtended : ColumnDefinition
    {
        static ColumnDefinitionExtended()
        {
            // Registered with a default of true, so columns show until told otherwise; its change
            // callback is what makes the width be recomputed.
            VisibleProperty = DependencyProperty.Register(
                "Visible",
                typeof(bool),
                typeof(ColumnDefinitionExtended),
                new PropertyMetadata(true, OnVisibleChanged));

            // Change width to zero if not visible.
            ColumnDefinition.WidthProperty.OverrideMetadata(
                typeof(ColumnDefinitionExtended),
                new FrameworkPropertyMetadata(new GridLength(1, GridUnitType.Star),
                    FrameworkPropertyMetadataOptions.None,
                    null,
                    CoerceWidth));
        }
        public static DependencyProperty VisibleProperty { get; set; }

        public bool Visible
        {
            get { return (bool)this.GetValue(VisibleProperty); }
            set { this.SetValue(VisibleProperty, value); }
        }
        /// <summary>
        /// Static accessors for the same property, for setting or reading it through a plain
        /// DependencyObject reference.
        /// </summary>
        public static void SetVisible(DependencyObject obj, bool visibilityValue)
        {
            obj.SetValue(VisibleProperty, visibilityValue);
        }

        public static bool GetVisible(DependencyObject obj)
        {
            return (bool)obj.GetValue(VisibleProperty);
        }

        private static void OnVisibleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // Recalculate the width if value changed.
            obj.CoerceValue(ColumnDefinition.WidthProperty);
        }

        /// <summary>
        /// Coerces the width.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="objectValue">The object value.</param>
        /// <returns></returns>
        private static object CoerceWidth(DependencyObject obj, object objectValue)
        {
            // Runs on every width evaluation, so a width set while hidden is stored but still
            // shows as zero. For example, Width 2* with Visible false renders as 0 and returns to
            // 2* once Visible becomes true.
            if (!((ColumnDefinitionExtended)obj).Visible)
            {
                return new GridLength(0);
            }

            return objectValue;
        }
    }
}
