/*
 * Builds an IEqualityComparer from delegates. The key constructor compares and hashes by the
 * selected key, and the compare-only constructor hashes each whole object. A null key hashes to 0.
 */
using System;
using System.Collections.Generic;

namespace RenriRix.Utils
{
    public class GenericEqualityComparer<T> : IEqualityComparer<T>
    {
        public GenericEqualityComparer(Func<T, object> fnc) : this((obj1, obj2) => fnc(obj1).Equals(fnc(obj2)), fnc) { }

        /// <summary>
        /// Hashing uses the object's own GetHashCode, so cmp must only call items equal when their
        /// hash codes also match.
        /// </summary>
        public GenericEqualityComparer(Func<T, T, bool> cmp) : this(cmp, (obj) => obj.GetHashCode()) { }

        public GenericEqualityComparer(Func<T, T, bool> cmp, Func<T, object> fnc)
        {
            // A null delegate raises NullReferenceException rather than ArgumentNullException.
            comparer = cmp ?? throw new NullReferenceException(nameof(cmp));
            hashSource = fnc ?? throw new NullReferenceException(nameof(hashSource));
        }

        public bool Equals(T x, T y) => comparer(x, y);

        public int GetHashCode(T obj)
        {
            var source = hashSource(obj);
            if (source == null)
                return 0;
            return source.GetHashCode();
        }

        private Func<T, object> hashSource { get; set; }
        private Func<T, T, bool> comparer { get; set; }
    }
}
