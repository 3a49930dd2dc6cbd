// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.Controller
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Finds every concrete TValue in TValue's assembly that gives its key, makes one of each, and hands it out by key.
    /// </summary>
    public class GenericFactory<TKey, TValue> : IGenericFactory<TKey, TValue> where TValue : class
    {
        private readonly Dictionary<TKey, TValue> items = new Dictionary<TKey, TValue>();

        public GenericFactory()
        {
            var types = typeof(TValue).Assembly.GetTypes()
                .Where(t => !t.IsAbstract && typeof(TValue).IsAssignableFrom(t) && typeof(IGfKeyProvider<TKey>).IsAssignableFrom(t));
            foreach (var t in types)
            {
                var item = (TValue)Activator.CreateInstance(t, true);
                var provider = item as IGenericFactoryProvider<TKey, TValue>;
                if (provider != null) provider.Enclosure = this;
                items[((IGfKeyProvider<TKey>)item).Key] = item;
            }
        }

        public TValue Get(TKey key)
        {
            TValue item;
            return items.TryGetValue(key, out item) ? item : null;
        }
    }
}
