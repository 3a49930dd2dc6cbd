using System.Windows.Controls;

namespace Welvidor.BelviLix.GUI.UserControls
{
    /// <summary>
    /// A text box and two buttons (OK/Cancel).
    /// </summary>
    public partial class SingleValueInputUC : UserControl
    {
        /// <summary>
        /// Standard constructor.
        /// </summary>
        public SingleValueInputUC()
        {
            InitializeComponent();

            // Focus waits for Loaded because the text box cannot take keyboard focus before the
            // control is in the visual tree.
            this.Loaded += (sender, e) =>
            {
                _ = System.Windows.Input.Keyboard.Focus(TextBoxValue);
                // Selecting all lets the user type over the shown value at once.
                TextBoxValue.SelectAll();
            };
        }
    }
}
