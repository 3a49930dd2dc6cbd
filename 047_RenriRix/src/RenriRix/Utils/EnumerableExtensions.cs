/*
 * Adds a Distinct overload that removes duplicates by comparing a key selected from each item.
 */
using System.Collections.Generic;
using System.Linq;

namespace RenriRix.Utils
{
    public static class EnumerableExtensions
    {
        public static IEnumerable<U> Distinct<U>(this IEnumerable<U> source, System.Func<U, object> by)
        {
            return source.Distinct(new GenericEqualityComparer<U>(by));
        }
    }
}
