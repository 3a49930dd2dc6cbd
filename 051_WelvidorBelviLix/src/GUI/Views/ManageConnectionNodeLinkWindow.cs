using System;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Lists the connection node links of the project; a cell the user edits is handed to
    /// EditCellAction with its column index and its row item.
    /// </summary>
    public class ManageConnectionNodeLinkWindow : ModelessWindowBase
    {
        public Action<int, object> EditCellAction { get; set; }

        /// <summary>
        /// Closes the window as if the user had closed it with OK (true) or cancel (false).
        /// </summary>
        public void CloseWithResult(bool result)
        {
            ModelessDialogResult = result;
            if (result)
                OkClicked();
            else
                CancelClicked();
        }
    }
}
