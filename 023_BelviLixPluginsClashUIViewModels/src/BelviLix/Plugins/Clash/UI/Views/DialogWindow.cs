using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BelviLix.Plugins.Clash.UI.Views
{
    /// <summary>
    /// The frame of the dialogs: the content above, a row of buttons bound to the view model's commands below.
    /// </summary>
    public class DialogWindow : Window
    {
        private readonly DockPanel m_root = new DockPanel { Margin = new Thickness(8) };
        private readonly StackPanel m_buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };

        public DialogWindow(string title)
        {
            Title = title;
            Width = 480;
            Height = 560;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            DockPanel.SetDock(m_buttons, Dock.Bottom);
            m_root.Children.Add(m_buttons);
            Content = m_root;
        }

        /// <summary>A button running the command of that name, with this window as its parameter.</summary>
        protected Button AddButton(string text, string command)
        {
            Button button = new Button { Content = text, MinWidth = 80, Margin = new Thickness(4, 8, 0, 0), CommandParameter = this };
            button.SetBinding(Button.CommandProperty, new Binding(command));
            m_buttons.Children.Add(button);
            return button;
        }

        /// <summary>Fills the window above the buttons.</summary>
        protected void AddContent(UIElement content)
        {
            m_root.Children.Add(content);
        }

        /// <summary>A tree of the view model's nodes under that property, with check boxes on IsChecked.</summary>
        protected TreeView AddTree(string itemsSource, string childrenPath, string textPath, string checkPath = "IsChecked")
        {
            TreeView tree = new TreeView();
            tree.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(itemsSource));
            FrameworkElementFactory check = new FrameworkElementFactory(typeof(CheckBox));
            check.SetBinding(CheckBox.IsCheckedProperty, new Binding(checkPath));
            check.SetBinding(ContentControl.ContentProperty, new Binding(textPath));
            tree.ItemTemplate = new HierarchicalDataTemplate { ItemsSource = new Binding(childrenPath), VisualTree = check };
            m_root.Children.Add(tree);
            return tree;
        }
    }
}
