/*
 * Builds the product-insertion dialog in code. It shows one checkbox per view-model row, two-way
 * bound to that row's Execute flag, and an OK button below them. OK calls Confirm on the view
 * model and then sets DialogResult to true. Closing the window any other way skips Confirm.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BelviLix.Plugins.Application.ViewModels;

namespace BelviLix.Plugins.Application.Views
{
    /// <summary>Dialog listing the planned product operations to tick; OK confirms them and closes it with true.</summary>
    public class InsertProductsView : Window
    {
        public InsertProductsView(InsertProductsViewModel viewModel)
        {
            DataContext = viewModel;
            Title = "Insert products";
            Width = 520;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            var panel = new StackPanel { Margin = new Thickness(10) };
            foreach (var row in viewModel.Rows)
            {
                var check = new CheckBox { Content = row.Operation + " " + row.VariantId, DataContext = row, Margin = new Thickness(0, 2, 0, 2) };
                // The binding source is the row itself, through the checkbox's DataContext, so
                // each tick writes straight back to row.Execute; rows added after construction get
                // no checkbox.
                check.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, new Binding(nameof(row.Execute)) { Mode = BindingMode.TwoWay });
                panel.Children.Add(check);
            }

            var ok = new Button { Content = "OK", IsDefault = true, Width = 80, Margin = new Thickness(0, 10, 0, 0), HorizontalAlignment = HorizontalAlignment.Right };
            ok.Click += (sender, args) =>
            {
                // Confirm runs before DialogResult is set, so it sees the final ticks; setting
                // DialogResult throws unless the window was opened with ShowDialog.
                viewModel.Confirm();
                DialogResult = true;
            };
            panel.Children.Add(ok);
            Content = panel;
        }
    }
}
