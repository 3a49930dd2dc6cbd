using System;
using Welvidor.WPFAPI.Views.Utils;

namespace Welvidor.BelviLix.GUI.Views
{
    /// <summary>
    /// Lists the linked element pairs of a connection node; a cell the user edits is handed to
    /// EditCellAction with its column index and its row item.
    /// </summary>
    public class ConnectionNodeLinkWindow : ModelessWindowBase
    {
        public Action<int, object> EditCellAction { get; set; }
    }
}
