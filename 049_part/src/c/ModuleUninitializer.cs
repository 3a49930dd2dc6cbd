using System;
using System.Collections.Generic;

namespace c
{
    /// <summary>
    /// Runs the handlers that modules register for their shut-down, the last registered first, when
    /// the application domain unloads or the process exits.
    /// </summary>
    internal sealed class ModuleUninitializer
    {
        internal static readonly ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

        private readonly Stack<EventHandler> handlers = new Stack<EventHandler>();

        private ModuleUninitializer()
        {
            AppDomain.CurrentDomain.DomainUnload += Uninitialize;
            AppDomain.CurrentDomain.ProcessExit += Uninitialize;
        }

        internal void AddHandler(EventHandler handler)
        {
            lock (handlers)
                handlers.Push(handler);
        }

        private void Uninitialize(object source, EventArgs args)
        {
            lock (handlers)
                while (handlers.Count > 0)
                    handlers.Pop()(source, args);
        }
    }
}
