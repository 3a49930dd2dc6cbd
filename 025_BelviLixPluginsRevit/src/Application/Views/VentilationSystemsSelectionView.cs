/*
 * Builds the systems dialog as six labelled combo boxes. Each box lists the systems of one
 * view-model collection and is two-way bound to the matching selected-system property. Heating and
 * cooling share SupplyPipeSystems and ReturnPipeSystems as item sources, but each role writes to
 * its own selection property. OK only sets DialogResult, because the bindings have already written
 * every choice into the view model, so the caller reads the selections after ShowDialog returns
 * true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using BelviLix.Plugins.ViewModels;

namespace BelviLix.Plugins.Application.Views
{
    /// <summary>Dialog that chooses the system of each role; OK closes it with true.</summary>
    public class VentilationSystemsSelectionView : Window
    {
        public VentilationSystemsSelectionView(VentilationSystemsSelectionViewModel viewModel)
        {
            DataContext = viewModel;
            Title = "Systems";
            Width = 420;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            var panel = new StackPanel { Margin = new Thickness(10) };
            // nameof yields the bare property names, which serve as binding paths against the
            // window's DataContext; renaming a view-model property updates these paths with it.
            AddChoice(panel, "Ventilation supply", nameof(viewModel.VentilationSupplySystems), nameof(viewModel.SelectedVentilationSupplySystem));
            AddChoice(panel, "Ventilation extract", nameof(viewModel.VentilationExtractSystems), nameof(viewModel.SelectedVentilationExtractSystem));
            AddChoice(panel, "Heating supply", nameof(viewModel.SupplyPipeSystems), nameof(viewModel.SelectedHeatingSupplySystem));
            AddChoice(panel, "Heating return", nameof(viewModel.ReturnPipeSystems), nameof(viewModel.SelectedHeatingReturnSystem));
            AddChoice(panel, "Cooling supply", nameof(viewModel.SupplyPipeSystems), nameof(viewModel.SelectedCoolingSupplySystem));
            AddChoice(panel, "Cooling return", nameof(viewModel.ReturnPipeSystems), nameof(viewModel.SelectedCoolingReturnSystem));
            var ok = new Button { Content = "OK", IsDefault = true, Width = 80, Margin = new Thickness(0, 10, 0, 0), HorizontalAlignment = HorizontalAlignment.Right };
            ok.Click += (sender, args) => DialogResult = true;
            panel.Children.Add(ok);
            Content = panel;
        }

        /// <summary>
        /// Neither binding sets a source, so both resolve against the DataContext that the combo
        /// box inherits from the window.
        /// </summary>
        private static void AddChoice(Panel panel, string label, string itemsPath, string selectedPath)
        {
            panel.Children.Add(new TextBlock { Text = label, Margin = new Thickness(0, 6, 0, 2) });
            var comboBox = new ComboBox();
            comboBox.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(itemsPath));
            // Two-way, so a pick is written to the view model as soon as it is made, and a value
            // already set in the view model appears preselected.
            comboBox.SetBinding(Selector.SelectedItemProperty, new Binding(selectedPath) { Mode = BindingMode.TwoWay });
            panel.Children.Add(comboBox);
        }
    }
}
