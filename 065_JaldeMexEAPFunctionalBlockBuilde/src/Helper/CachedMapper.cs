/*
 * Returns a value for each key, backed by one shared mapper per TKey/TValue pair. Get serves keys
 * already in _map. For any other key, it builds a fresh TValue through its public parameterless
 * constructor and returns that object's Create(key).
 */
using System.Collections.Generic;

namespace JaldeMex.EAP.FunctionalBlockBuilder.Helper
{
    /// <summary>
    /// helper function to less code writing
    /// </summary>
    public class CachedMapper<TKey, TValue> where TValue : ICachedMapper<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> _map = new Dictionary<TKey, TValue>();

        public TValue Get(TKey key)
        {
            TValue value;
            if (_map.ContainsKey(key))
            {
                value = _map[key];
            }
            else
            {
                // TValue needs a public parameterless constructor. Without one,
                // Activator.CreateInstance throws MissingMethodException.
                value = ((TValue)System.Activator.CreateInstance(typeof(TValue))).Create(key);
            }

            return value;
        }

        #region Singleton implementation
        /// <summary>
        /// With ExecutionAndPublication, the factory runs once even if the first calls to Instance
        /// arrive at the same time.
        /// </summary>
        private static readonly System.Lazy<CachedMapper<TKey, TValue>> lazy =
          new System.Lazy<CachedMapper<TKey, TValue>>(() => new CachedMapper<TKey, TValue>(), System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);
        public static CachedMapper<TKey, TValue> Instance
        {
            get { return lazy.Value; }
        }
        #endregion
    }

}
