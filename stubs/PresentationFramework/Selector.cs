// Stand-in for WPF (PresentationFramework, not in Mono): System.Windows.Controls.Primitives.Selector, a list with a chosen item.
namespace System.Windows.Controls.Primitives
{
    public abstract class Selector : ItemsControl
    {
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof(object), typeof(Selector), new PropertyMetadata(null));

        public static readonly DependencyProperty SelectedValueProperty =
            DependencyProperty.Register("SelectedValue", typeof(object), typeof(Selector), new PropertyMetadata(null));

        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }

        public object SelectedValue { get => GetValue(SelectedValueProperty); set => SetValue(SelectedValueProperty, value); }

        public string SelectedValuePath { get; set; }

        /// <summary>The place of the chosen item in the items; -1 for none.</summary>
        public int SelectedIndex { get; set; } = -1;
    }
}
