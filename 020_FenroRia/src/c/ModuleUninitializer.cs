/*
 * One shared instance subscribes its Run method to both DomainUnload and ProcessExit when the type
 * is initialized. Each event copies the handler list and clears it under the lock, so every
 * registered handler is invoked by one event only.
 */
using System;
using System.Collections.Generic;

namespace c
{
  /// <summary>
  /// Runs the module's registered clean-up handlers, last registered first, when the domain unloads.
  /// </summary>
  class ModuleUninitializer
  {
    internal static readonly ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

    private readonly List<EventHandler> handlers = new List<EventHandler>();

    private ModuleUninitializer()
    {
      AppDomain.CurrentDomain.DomainUnload += Run;
      AppDomain.CurrentDomain.ProcessExit += Run;
    }

    internal void AddHandler(EventHandler handler)
    {
      lock (handlers) handlers.Add(handler);
    }

    private void Run(object sender, EventArgs e)
    {
      List<EventHandler> toRun;
      lock (handlers) { toRun = new List<EventHandler>(handlers); handlers.Clear(); }
      // The loop walks backwards so handlers run last-registered first. The lock is released
      // before any handler runs, so a handler may call AddHandler without deadlocking.
      for (int i = toRun.Count - 1; i >= 0; i--) toRun[i](sender, e);
    }
  }
}
