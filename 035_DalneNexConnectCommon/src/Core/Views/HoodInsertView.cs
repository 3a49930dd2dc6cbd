using DalneNex.Connect.Common.Models;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DalneNex.Connect.Common.Views
{
    /// <summary>
    /// Dialog that sets where a kitchen hood goes: its extract and supply systems, its level (when
    /// levels are given) and, on Revit, whether its parts form an assembly.
    /// </summary>
    public class HoodInsertView : Window
    {
        private readonly KitchenHood hood;

        public HoodInsertView(KitchenHood kitchenHood, CommonSettings.CADPlatForm platform, bool isImport = false, List<KeyValuePair<string, string>> levels = null)
        {
            hood = kitchenHood;
            var panel = DialogControls.Prepare(this, isImport ? "Import hood" : "Insert hood", kitchenHood);
            DialogControls.AddChoice(panel, "Extract system", kitchenHood.Systems, nameof(KitchenHood.SelectedExtractSystem));
            DialogControls.AddChoice(panel, "Supply system", kitchenHood.Systems, nameof(KitchenHood.SelectedSupplySystem));
            if (levels != null)
                DialogControls.AddChoice(panel, "Level", levels, nameof(KitchenHood.SelectedLevel), "Key", "Value");

            if (platform == CommonSettings.CADPlatForm.Revit)
            {
                var assembly = new CheckBox { Content = "Create assembly", Margin = new Thickness(0, 8, 0, 0) };
                assembly.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, new Binding(nameof(KitchenHood.CreateAssembly)) { Mode = BindingMode.TwoWay });
                panel.Children.Add(assembly);
            }

            var ok = DialogControls.AddButton(panel, "OK");
            ok.IsDefault = true;
            ok.Click += (sender, args) => DialogResult = true;
        }

        /// <summary>Shows the dialog; true and the edited hood when the user accepts it.</summary>
        public bool ShowHoodView(out KitchenHood kitchenHood)
        {
            kitchenHood = hood;
            return ShowDialog() == true;
        }
    }
}
