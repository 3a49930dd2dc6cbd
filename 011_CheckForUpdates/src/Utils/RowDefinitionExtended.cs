/*
 * Adds a bindable Visible flag to grid rows. When the flag is false, WPF value coercion reports a
 * height of zero. Setting it back to true brings back the height that was last assigned, since
 * coercion never overwrites the base value.
 */
using System.Windows;
using System.Windows.Controls;

namespace CheckForUpdates.Utils
{
    public class RowDefinitionExtended : RowDefinition
    {
        static RowDefinitionExtended()
        {
            // The default of true keeps rows visible unless the flag is cleared, and the change
            // callback asks WPF to re-evaluate the height.
            VisibleProperty = DependencyProperty.Register(
                "Visible",
                typeof(bool),
                typeof(RowDefinitionExtended),
                new PropertyMetadata(true, OnVisibleChanged));

            // Change height to zero if not visible.
            RowDefinition.HeightProperty.OverrideMetadata(
                typeof(RowDefinitionExtended),
                new FrameworkPropertyMetadata(new GridLength(1, GridUnitType.Star),
                    FrameworkPropertyMetadataOptions.None,
                    null,
                    CoerceHeight));
        }
        public static DependencyProperty VisibleProperty { get; set; }

        public bool Visible
        {
            get { return (bool)this.GetValue(VisibleProperty); }
            set { this.SetValue(VisibleProperty, value); }
        }
        /// <summary>
        /// Static get and set pair for the same property, usable on any DependencyObject reference.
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
            // Recalculate the height if value changed.
            obj.CoerceValue(RowDefinition.HeightProperty);
        }

        /// <summary>
        /// Coerces the height.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="objectValue">The object value.</param>
        /// <returns></returns>
        private static object CoerceHeight(DependencyObject obj, object objectValue)
        {
            // Applies on every height evaluation, including assignments made while hidden. For
            // example, Height 3* with Visible false lays out as 0 and comes back as 3* when
            // Visible is set to true.
            if (!((RowDefinitionExtended)obj).Visible)
            {
                return new GridLength(0);
            }

            return objectValue;
        }
    }
}
