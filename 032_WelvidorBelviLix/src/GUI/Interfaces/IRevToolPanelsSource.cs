/*
 * Exposes tool panels as a ListCollectionView for current-item tracking and sorting.
 */
using System.Windows.Data;

namespace Welvidor.BelviLix.GUI.Interfaces
{
    public interface IRevToolPanelsSource
    {
        ListCollectionView ToolPanels
        {
            get;
        }
    }
}
