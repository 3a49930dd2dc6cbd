/*
 * Wraps a caller-supplied predicate as an IEqualityComparer, so hashing collections and LINQ
 * compare items by that predicate.
 */
using System;
using System.Collections.Generic;

namespace BelviLix.Plugins.Features1.UI.ViewModels
{
    public class EqualityComparer<T> : IEqualityComparer<T> where T : class
    {
        private readonly Func<T, T, bool> predicate;
        public EqualityComparer( Func<T, T, bool> predicate )
        {
            this.predicate = predicate;
        }

        public bool Equals( T x, T y )
        {
            // Without a predicate, no two items count as equal, not even the same reference.
            if (predicate == null)
            {
                return false;
            }
            return predicate.Invoke( x, y );
        }       

        public int GetHashCode( T obj )
        {
            // Every object gets the same hash, so every comparison goes to Equals.
            return -1;
        }
    }
}
