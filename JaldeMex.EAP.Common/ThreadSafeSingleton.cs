using System;

namespace JaldeMex.EAP.Common
{
    /// <summary>
    /// Holds one instance of T per process, made on first use through T's constructor,
    /// which may be private.
    /// </summary>
    public static class ThreadSafeSingleton<T> where T : class
    {
        private static readonly Lazy<T> instance =
            new Lazy<T>(() => (T)Activator.CreateInstance(typeof(T), true), true);

        public static T Instance
        {
            get { return instance.Value; }
        }
    }
}
