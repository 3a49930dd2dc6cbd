using System.Windows.Controls;

namespace Welvidor.WPFAPI.Views.Utils
{
    /// <summary>
    /// A grid row that the windows can name and resize.
    /// </summary>
    public class RowDefinitionExtended : RowDefinition
    {
    }
}
