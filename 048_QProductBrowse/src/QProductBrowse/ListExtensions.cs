using System.Collections.Generic;

namespace QProductBrowse
{
    /// <summary>
    /// Sorting for lists that the browser's worker threads fill and that may be aborted.
    /// </summary>
    internal static class ListExtensions
    {
        /// <summary>
        /// Sorts a copy and puts it back in a finally block, which a thread abort does not
        /// interrupt, so the list is either unsorted or sorted, never half-written.
        /// </summary>
        public static void threadAbortSafeSort<T>(this List<T> list)
        {
            var sorted = new List<T>(list);
            sorted.Sort();
            try { }
            finally
            {
                list.Clear();
                list.AddRange(sorted);
            }
        }
    }
}
