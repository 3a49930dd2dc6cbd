/*
 * Dialog for turning the improvement program on or off. The caller sets ImprovementProgramEnabled,
 * shows the dialog modally, then reads the box back.
 */
using System.Windows;
using System.Windows.Controls;

namespace JaldeMex.EAP.Plugin.Views
{
    public partial class ImprovementProgramView : Window
    {
        public ImprovementProgramView()
        {
            InitializeComponent();
        }

        /// <summary>The user's choice, shown in the check box; read after ShowDialog.</summary>
        public bool ImprovementProgramEnabled
        {
            // An indeterminate (null) check box counts as off.
            get { return enabledCheckBox.IsChecked == true; }
            set { enabledCheckBox.IsChecked = value; }
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // On a modal window this closes it and makes ShowDialog return true. Closing it any
            // other way gives false.
            DialogResult = true;
        }
    }
}
