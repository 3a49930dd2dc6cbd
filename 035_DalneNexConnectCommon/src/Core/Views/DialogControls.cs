using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace DalneNex.Connect.Common.Views
{
    /// <summary>The labelled choices and buttons the code-only product dialogs are made of.</summary>
    internal static class DialogControls
    {
        internal static StackPanel Prepare(Window window, string title, object dataContext)
        {
            window.DataContext = dataContext;
            window.Title = title;
            window.Width = 420;
            window.SizeToContent = SizeToContent.Height;
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            var panel = new StackPanel { Margin = new Thickness(10) };
            window.Content = panel;
            return panel;
        }

        /// <summary>A combo box over items, its selection (or, with a value path, its value) bound two-way.</summary>
        internal static void AddChoice(Panel panel, string label, IEnumerable items, string selectedPath, string valuePath = null, string displayPath = null)
        {
            panel.Children.Add(new TextBlock { Text = label, Margin = new Thickness(0, 6, 0, 2) });
            var comboBox = new ComboBox { ItemsSource = items, SelectedValuePath = valuePath, DisplayMemberPath = displayPath };
            comboBox.SetBinding(valuePath == null ? Selector.SelectedItemProperty : Selector.SelectedValueProperty, new Binding(selectedPath) { Mode = BindingMode.TwoWay });
            panel.Children.Add(comboBox);
        }

        internal static Button AddButton(Panel panel, string text)
        {
            var button = new Button { Content = text, Width = 110, Margin = new Thickness(0, 10, 0, 0), HorizontalAlignment = HorizontalAlignment.Right };
            panel.Children.Add(button);
            return button;
        }
    }
}
