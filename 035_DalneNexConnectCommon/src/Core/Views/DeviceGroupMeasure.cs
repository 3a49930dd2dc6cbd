using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Common.Models;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DalneNex.Connect.Common.Views
{
    /// <summary>
    /// Dialog that shows the area measured for a device group and lets the user accept it, measure
    /// again or cancel; for a ventilation ceiling it also asks whether to pick the products in it.
    /// </summary>
    public class DeviceGroupMeasure : Window
    {
        public enum DeviceGroupAction
        {
            Accepted,
            Cancelled,
            MeasureAgain
        }

        private DeviceGroupAction action = DeviceGroupAction.Cancelled;

        public DeviceGroupMeasure(DeviceGroupArea area, DeviceGroupType groupType)
        {
            var panel = DialogControls.Prepare(this, groupType == DeviceGroupType.KitchenHoodGroup ? "Kitchen hood area" : "Ventilation ceiling area", area);
            panel.Children.Add(new TextBlock
            {
                Text = string.Format(CultureInfo.CurrentCulture, "Length {0:0} mm, width {1:0} mm", area?.Length ?? 0, area?.Width ?? 0)
            });
            if (groupType == DeviceGroupType.VentilationCeilingGroup)
            {
                var select = new CheckBox { Content = "Select the products in the area", Margin = new Thickness(0, 8, 0, 0) };
                select.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, new Binding(nameof(DeviceGroupArea.SelectProducts)) { Mode = BindingMode.TwoWay });
                panel.Children.Add(select);
            }

            AddAction(panel, "Accept", DeviceGroupAction.Accepted).IsDefault = true;
            AddAction(panel, "Measure again", DeviceGroupAction.MeasureAgain);
            AddAction(panel, "Cancel", DeviceGroupAction.Cancelled).IsCancel = true;
        }

        private Button AddAction(Panel panel, string text, DeviceGroupAction result)
        {
            var button = DialogControls.AddButton(panel, text);
            button.Click += (sender, args) =>
            {
                action = result;
                Close();
            };
            return button;
        }

        /// <summary>Shows the dialog and returns what the user chose; closing it cancels.</summary>
        public DeviceGroupAction ShowView()
        {
            ShowDialog();
            return action;
        }
    }
}
