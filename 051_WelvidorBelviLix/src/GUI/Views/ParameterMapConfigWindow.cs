using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// The parameter map configuration dialog (its view model holds the mappings and the editor).
    /// </summary>
    public class ParameterMapConfigWindow : WindowBase
    {
    }
}
