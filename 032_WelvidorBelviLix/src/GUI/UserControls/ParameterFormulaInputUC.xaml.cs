using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace Welvidor.BelviLix.GUI.UserControls
{
    /// <summary>
    /// Parameter formula input user control
    /// </summary>
    public partial class ParameterFormulaInputUC : UserControl
    {
        public ParameterFormulaInputUC()
        {
            // Named elements used below are assigned here.
            InitializeComponent();

            // Focus is deferred to Loaded because the TextBox cannot take keyboard focus before it
            // is in a visual tree.
            Loaded += (a, b) =>
            {
                // Set focus to the TextBox name
                Keyboard.Focus(TextBoxFormulaName);
                TextBoxFormulaName.SelectAll();
            };
        }

        /// <summary>
        /// Setting SelectedIndex raises this handler again; the second pass assigns the same index,
        /// so no further event fires and the recursion stops after one level.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Set index to the first when user chooses
            if (ComboBoxParam.Items.Count > 1)
                ComboBoxParam.SelectedIndex = 0;
            else
                ComboBoxParam.SelectedIndex = -1;
        }
    }
}
