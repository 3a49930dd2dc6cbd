using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Shows the batch processes being run and the progress of the current one (its view model).
    /// </summary>
    public class BatchExecutionProgressWindow : WindowBase
    {
        public BatchExecutionProgressWindow()
        {
            Title = "Batch";
            SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
        }
    }
}
