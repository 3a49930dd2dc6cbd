using System;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Lists the electrical connection nodes and their templates; the dataset dialog of a node is
    /// shown through the callback given.
    /// </summary>
    public class ManageElecConnNodesWindow : WindowBase
    {
        public ManageElecConnNodesWindow(Func<IntPtr, object, int> showDatasetDialog)
        {
            ShowDatasetDialog = showDatasetDialog;
        }

        public Func<IntPtr, object, int> ShowDatasetDialog { get; }
    }
}
