/*
 * Gives each type T one shared instance, built by its parameterless constructor on first Instance
 * read.
 */
using System;

namespace JaldeMex.EAP.Plugin.Helpers
{
    class LazySingleton<T>
    {
        static readonly Lazy<T> lazy = new Lazy<T>(() => Activator.CreateInstance<T>());

        public static T Instance
        {
            get { return lazy.Value; }
        }
    }
}
