/*
 * Modal WPF window built wholly in code, with two combo boxes bound to the given lists and an OK
 * button. The caller shows it with ShowDialog, checks for a true result, then reads the two Id
 * properties, which return whatever item each box holds at that moment.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace BelviLix.Plugins.Revit.Shunt
{
    /// <summary>Dialog that chooses the primary supply and return systems of a shunt; OK closes it with true.</summary>
    public class SystemSelectionDialogRevit : Window
    {
        private readonly ComboBox supplyBox;
        private readonly ComboBox returnBox;

        public SystemSelectionDialogRevit(string caption, List<BelviLixProjectSystem> supplySystems, List<BelviLixProjectSystem> returnSystems)
        {
            Title = caption;
            Width = 400;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            var panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(new TextBlock { Text = "Primary supply system" });
            // Preselects the first system so OK works without a choice; an empty list leaves
            // nothing selected, and the matching Id property then returns null.
            supplyBox = new ComboBox { ItemsSource = supplySystems, SelectedIndex = 0 };
            panel.Children.Add(supplyBox);
            panel.Children.Add(new TextBlock { Text = "Primary return system", Margin = new Thickness(0, 6, 0, 0) });
            returnBox = new ComboBox { ItemsSource = returnSystems, SelectedIndex = 0 };
            panel.Children.Add(returnBox);
            var ok = new Button { Content = "OK", IsDefault = true, Width = 80, Margin = new Thickness(0, 10, 0, 0), HorizontalAlignment = HorizontalAlignment.Right };
            // Setting DialogResult closes a window opened with ShowDialog and makes ShowDialog
            // return true; closing it any other way returns false.
            ok.Click += (sender, args) => DialogResult = true;
            panel.Children.Add(ok);
            Content = panel;
        }

        public string SupplySystemId => (supplyBox.SelectedItem as BelviLixProjectSystem)?.ID;

        public string ReturnSystemId => (returnBox.SelectedItem as BelviLixProjectSystem)?.ID;
    }
}
