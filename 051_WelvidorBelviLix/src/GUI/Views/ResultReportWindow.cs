using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Lists the messages of an operation (its view model holds them).
    /// </summary>
    public class ResultReportWindow : WindowBase
    {
    }
}
