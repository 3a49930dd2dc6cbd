using System.ComponentModel;

namespace Welvidor.BelviLix.GUI.Interfaces
{
    /// <summary>
    /// Implemented sorting interface for data with colums defined with headers.
    /// </summary>
    public interface IRevSortable
    {
        /// <summary>
        /// Sorts by the column named in sortBy, in the given direction.
        /// </summary>
        void Sort(string sortBy, ListSortDirection direction);
    }
}
