using System;
using System.Collections.Generic;
using System.Linq;

namespace JaldeMex.EAP.Common
{
    /// <summary>
    /// Finds every concrete TValue in TValue's assembly that gives its key, and makes a new one of the
    /// type registered for a key on each Create, or hands out one kept instance per key on Get; null
    /// for a key no type gives.
    /// </summary>
    public class GenericFactory<TKey, TValue> : IGenericFactory<TKey, TValue> where TValue : class
    {
        private readonly Dictionary<TKey, Type> types = new Dictionary<TKey, Type>();
        private readonly Dictionary<TKey, TValue> kept = new Dictionary<TKey, TValue>();

        public GenericFactory()
        {
            foreach (Type t in typeof(TValue).Assembly.GetTypes()
                .Where(t => !t.IsAbstract && typeof(TValue).IsAssignableFrom(t) && typeof(IGfKeyProvider<TKey>).IsAssignableFrom(t)))
            {
                var item = (IGfKeyProvider<TKey>)Activator.CreateInstance(t, true);
                types[item.Key] = t;
            }
        }

        public TValue Create(TKey key)
        {
            Type t;
            if (!types.TryGetValue(key, out t))
            {
                return null;
            }
            var item = (TValue)Activator.CreateInstance(t, true);
            var provider = item as IGenericFactoryProvider<TKey, TValue>;
            if (provider != null)
            {
                provider.Enclosure = this;
            }
            return item;
        }

        public TValue Get(TKey key)
        {
            TValue item;
            if (!kept.TryGetValue(key, out item))
            {
                item = Create(key);
                if (item != null)
                {
                    kept[key] = item;
                }
            }
            return item;
        }
    }
}
