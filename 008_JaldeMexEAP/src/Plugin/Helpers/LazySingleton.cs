/*
 * Gives one lazily created, thread-safe shared instance for each type argument T.
 */
using System;


namespace JaldeMex.EAP.Plugin.Helpers
{
    class LazySingleton<T> where T : new()
    {
        private static readonly Lazy<T> lazy = new Lazy<T>(() => new T());

        public static T Instance { get { return lazy.Value; } }
    }  
}
