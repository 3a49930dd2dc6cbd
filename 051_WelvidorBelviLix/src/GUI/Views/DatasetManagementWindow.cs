using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Lets the user select, create, modify or disconnect the product dataset of the project.
    /// </summary>
    public class DatasetManagementWindow : WindowBase
    {
    }
}
