/*
 * Contravariant key and covariant result, so one mapper can serve narrower keys and wider results.
 */
using System.Collections.Concurrent;

namespace JaldeMex.EAP.FunctionalBlockBuilder.Helper
{
    public interface ICachedMapper<in TKey, out TValue>
    {
        TValue Create(TKey key);
    }
}
