using System.Windows.Controls;

namespace Welvidor.WPFAPI.Views.UserControls
{
    /// <summary>
    /// A text box the user types a filter into.
    /// </summary>
    public class FilterTextBoxUC : TextBox
    {
    }
}
