using System;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// On closing, the window calls back its opener: OkAction when closed with OK, else
    /// CancelAction, each given the window's view model.
    /// </summary>
    public partial class UpdateSchematicDiagramWindow
    {
        public Action<object> OkAction { get; set; }

        public Action<object> CancelAction { get; set; }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            (ModelessDialogResult ? OkAction : CancelAction)?.Invoke(DataContext);
        }
    }
}
