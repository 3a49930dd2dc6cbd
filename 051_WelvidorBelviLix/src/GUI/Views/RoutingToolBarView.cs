/*
 * Builds in code a horizontal WPF tool bar in which every control binds to the DataContext it
 * receives. It holds an ItemsControl of command buttons taken from Buttons, then labelled boxes
 * for the segment's size, level, offset, alignment and justifications, then buttons bound to
 * HelpButton.Cmd and CloseButton.Cmd. Template wraps the view in a DataTemplate, so showing the
 * view model through it creates one bar. All bindings resolve by path at run time, so renaming a
 * view-model property breaks its control without a compile error.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The routing tool's tool bar (the "RoutingToolTemplate" of a CRevRoutingToolBarVM): its buttons, then the size,
    /// reference level, offset, alignment and justifications of the next segment, then help and close.
    /// </summary>
    public class RoutingToolBarView : StackPanel
    {
        /// <summary>
        /// The key under which the template is expected; nothing in this class registers it under
        /// that key.
        /// </summary>
        public const string TemplateName = "RoutingToolTemplate";

        /// <summary>
        /// Each read makes a new DataTemplate, and each use of it creates its own
        /// RoutingToolBarView.
        /// </summary>
        public static DataTemplate Template => new DataTemplate { VisualTree = new FrameworkElementFactory(typeof(RoutingToolBarView)) };

        public RoutingToolBarView()
        {
            Orientation = Orientation.Horizontal;

            var buttons = new ItemsControl();
            // Each item in Buttons must expose Text, Cmd, IsEnabled and ToolTip for the item
            // template below.
            buttons.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Buttons"));
            var row = new FrameworkElementFactory(typeof(StackPanel));
            row.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            // A horizontal StackPanel as the items panel keeps the buttons in one row with the
            // rest of the bar.
            buttons.ItemsPanel = new ItemsPanelTemplate(row);
            var button = new FrameworkElementFactory(typeof(Button));
            button.SetBinding(ContentControl.ContentProperty, new Binding("Text"));
            button.SetBinding(Button.CommandProperty, new Binding("Cmd"));
            button.SetBinding(UIElement.IsEnabledProperty, new Binding("IsEnabled"));
            button.SetBinding(FrameworkElement.ToolTipProperty, new Binding("ToolTip"));
            button.SetValue(FrameworkElement.MarginProperty, new Thickness(2));
            buttons.ItemTemplate = new DataTemplate { VisualTree = button };
            Children.Add(buttons);

            // All three size boxes are always shown and bound, whatever the connector's shape.
            Add("Ø", Field("selectedDiameter"));
            Add("W", Field("selectedWidth"));
            Add("H", Field("selectedHeight"));

            var level = new ComboBox { MinWidth = 100 };
            level.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("LevelNames"));
            // TwoWay, so picking a level writes it back to selectedLevel.
            level.SetBinding(Selector.SelectedItemProperty, new Binding("selectedLevel") { Mode = BindingMode.TwoWay });
            Add(CRevString.localStr(0, "Level"), level);

            // These paths go into offsetValue and alignmentValue, so edits write to those objects'
            // Text.
            var offset = Field("offsetValue.Text");
            offset.SetBinding(UIElement.IsEnabledProperty, new Binding("isOffsetEnable"));
            Add(CRevString.localStr(0, "Offset"), offset);
            Add(CRevString.localStr(0, "Alignment"), Field("alignmentValue.Text"));

            // Bound by SelectedIndex, so the item order fixes the numbers: 0 is Left or Top and 2
            // is Right or Bottom. The item strings aren't localized, unlike the labels.
            Add(CRevString.localStr(0, "Horizontal"), Justification("horizontalJustificationSelectedIndex", "Left", "Center", "Right"));
            Add(CRevString.localStr(0, "Vertical"), Justification("verticalJustificationSelectedIndex", "Top", "Center", "Bottom"));

            Children.Add(CommandButton("?", "HelpButton.Cmd"));
            Children.Add(CommandButton("X", "CloseButton.Cmd"));
        }

        /// <summary>
        /// Each field follows its label in this outer StackPanel; the margin and centering are set
        /// here so the callers don't need to.
        /// </summary>
        private void Add(string label, FrameworkElement field)
        {
            Children.Add(new Label { Content = label, VerticalAlignment = VerticalAlignment.Center });
            field.Margin = new Thickness(2);
            field.VerticalAlignment = VerticalAlignment.Center;
            Children.Add(field);
        }

        private static TextBox Field(string path)
        {
            var box = new TextBox { MinWidth = 50 };
            // The source is updated only when the box loses focus, not on each keystroke; text
            // that can't be converted to the source type leaves the source unchanged.
            box.SetBinding(TextBox.TextProperty, new Binding(path) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.LostFocus });
            return box;
        }

        private static ComboBox Justification(string path, params string[] names)
        {
            var box = new ComboBox { ItemsSource = names };
            box.SetBinding(Selector.SelectedIndexProperty, new Binding(path) { Mode = BindingMode.TwoWay });
            // Both justification boxes are enabled together through isJustificationEnable.
            box.SetBinding(UIElement.IsEnabledProperty, new Binding("isJustificationEnable"));
            return box;
        }

        private static Button CommandButton(string text, string commandPath)
        {
            var b = new Button { Content = text, Margin = new Thickness(2), MinWidth = 22 };
            // The command comes from a nested path such as HelpButton.Cmd; if that path doesn't
            // resolve, the button gets no command.
            b.SetBinding(Button.CommandProperty, new Binding(commandPath));
            return b;
        }
    }
}
