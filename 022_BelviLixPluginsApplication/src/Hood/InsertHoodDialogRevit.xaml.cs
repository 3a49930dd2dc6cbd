/*
 * WPF dialog for placing a hood. It lists supply and extract systems by name and proposes top and
 * bottom offsets and a random user code. The two offsets are linked by the hood height, so editing
 * one recomputes the other. Each relevant text change re-runs ButtonOKHandler to enable or disable
 * OK. Selected names map back to system ids, and callers read the results from the properties
 * after DialogResult is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BelviLix.Plugins.Application.Hood
{
    public partial class InsertHoodDialogRevit : Window
    {
        public InsertHoodDialogRevit(string applicationName, int hoodHeight, Dictionary<long, string> supplySystems, Dictionary<long, string> extractSystems, string description, bool hoodHasSupplies)
        {
            InitializeComponent();
            Title = applicationName;
            HoodHeight = hoodHeight;
            SupplySystems = supplySystems;
            ExhaustSystems = extractSystems;

            ExtractSystemsComboBox.IsEnabled = true;
            ExtractSystemsLabel.IsEnabled = true;

            SupplySystemsComboBox.IsEnabled = true;
            SupplySystemsLabel.IsEnabled = true;

            // Supply systems are offered only when the hood has supplies and at least one
            // candidate exists; otherwise the controls are disabled and SupplySystemId stays 0.
            if (hoodHasSupplies)
            {
                if (supplySystems.Count > 0)
                {
                    // Only the names are shown, and the id is later recovered by matching the
                    // name, so duplicate names resolve to the first matching entry.
                    SupplySystemsComboBox.ItemsSource = supplySystems.ToList().Select(name => name.Value);
                    SupplySystemsComboBox.SelectedIndex = 0;
                }
                else
                {
                    // Hood doesn't have a suitable supply system
                    SupplySystemsComboBox.IsEnabled = false;
                    SupplySystemsLabel.IsEnabled = false;
                }
            }
            else
            {
                // Hood doesn't require supply systems
                SupplySystemsComboBox.IsEnabled = false;
                SupplySystemsLabel.IsEnabled = false;
            }

            if (extractSystems.Count > 0)
            {
                ExtractSystemsComboBox.ItemsSource = extractSystems.ToList().Select(name => name.Value);
                ExtractSystemsComboBox.SelectedIndex = 0;
            }
            else
            {
                // Hood doesn't have a suitable extract system
                ExtractSystemsComboBox.IsEnabled = false;
                ExtractSystemsLabel.IsEnabled = false;
            }

            // The top offset starts at 2500 and the bottom one hood height below it; for example,
            // a height of 600 gives a bottom of 1900.
            TopOffset = 2500;
            BottomOffset = TopOffset - hoodHeight;

            TopOffsetTextBox.Text = TopOffset.ToString();
            BottomOffsetTextBox.Text = BottomOffset.ToString();

            Random rnd = new Random();
            // The upper bound of Next is exclusive, so this gives CLH plus 10000–99999, which
            // meets the five-character minimum.
            UserCode = "CLH" + rnd.Next(10000, 100000).ToString();
            UserCodeTextBox.Text = UserCode;

            Description = description;
            DescriptionTextBox.Text = Description;

            // Runs once here so that the OK button matches the initial values.
            ButtonOKHandler();
        }

        public Dictionary<long, string> SupplySystems { get; private set; }
        public Dictionary<long, string> ExhaustSystems { get; private set; }
        public long SupplySystemId { get; private set; }
        public long ExtractSystemId { get; private set; }
        public string UserCode { get; private set; }
        public string Description { get; private set; }
        public int HoodHeight { get; private set; }

        public int TopOffset { get; private set; }
        public int BottomOffset { get; private set; }

        private void ButtonOkClick(object sender, RoutedEventArgs e)
        {
            ExitDialogWithOk();
        }

        private void ButtonCancelClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Close();
        }

        private void UserCodeTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            TextBoxKeyDownHandler(e);
        }

        private void DescriptionTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            TextBoxKeyDownHandler(e);
        }
        private void TopOffsetTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            TextBoxKeyDownHandler(e);
        }

        private void BottomOffsetTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            TextBoxKeyDownHandler(e);
        }

        private void ExitDialogWithOk()
        {
            this.DialogResult = true;
            Close();
        }

        private static int minUserCodeLength = 5;

        /// <summary>
        /// OK is enabled only when the user code has at least five characters and both offset texts
        /// parse as integers. The parsed numbers are discarded because the TextChanged handlers
        /// update the properties.
        /// </summary>
        private void ButtonOKHandler()
        {
            int top;
            int bottom;

            if (UserCodeTextBox.Text.Length >= minUserCodeLength && 
                Int32.TryParse(TopOffsetTextBox.Text, out top) &&
                Int32.TryParse(BottomOffsetTextBox.Text, out bottom))
            {
                ButtonOk.IsEnabled = true;
            }
            else
            {
                ButtonOk.IsEnabled = false;
            }
        }

        /// <summary>
        /// Enter confirms the dialog only while OK is enabled, so invalid input cannot be submitted
        /// from the keyboard.
        /// </summary>
        private void TextBoxKeyDownHandler(KeyEventArgs e)
        {
            if (e.Key == Key.Enter && ButtonOk.IsEnabled)
            {
                ExitDialogWithOk();
            }
        }

        private void UserCodeTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            UserCode = UserCodeTextBox.Text;
            ButtonOKHandler();
        }

        private void TopOffsetTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            int topOffset;

            // Text that does not parse leaves both offsets at their last valid values. Otherwise
            // the bottom offset follows: a top of 3000 with a height of 600 gives 2400.
            if (Int32.TryParse(TopOffsetTextBox.Text, out topOffset))
            {
                TopOffset = topOffset;
                BottomOffset = TopOffset - HoodHeight;
                BottomOffsetTextBox.Text = BottomOffset.ToString();
            }
            ButtonOKHandler();
        }

        private void BottomOffsetTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            int bottomOffset;

            if (Int32.TryParse(BottomOffsetTextBox.Text, out bottomOffset))
            {
                BottomOffset = bottomOffset;
                // Mirror of the top handler: a bottom of 1900 with a height of 600 gives a top of
                // 2500.
                TopOffset = BottomOffset + HoodHeight;
                TopOffsetTextBox.Text = TopOffset.ToString();
            }
            ButtonOKHandler();
        }

        private void SupplySystemsComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected value is the displayed name. The id is the key of the first entry with
            // that name, or 0 from the default pair if none matches.
            var selectedSystem = SupplySystemsComboBox.SelectedValue.ToString();
            SupplySystemId = SupplySystems.FirstOrDefault(system => system.Value == selectedSystem).Key;
        }

        private void ExtractSystemsComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedSystem = ExtractSystemsComboBox.SelectedValue.ToString();
            // Same name-to-id lookup, against the exhaust map.
            ExtractSystemId = ExhaustSystems.FirstOrDefault(system => system.Value == selectedSystem).Key;
        }

        private void DescriptionTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            Description = DescriptionTextBox.Text;
        }
    }
}
