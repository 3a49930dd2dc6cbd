// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.ExternalEvent, written from the add-ins' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public class ExternalEvent : IDisposable
    {
        /// <summary>Raised events wait here until the host runs them (Revit does it when it is idle).</summary>
        internal static readonly List<ExternalEvent> pending = new List<ExternalEvent>();
        internal static UIApplication application;
        private readonly IExternalEventHandler handler;
        private ExternalEvent(IExternalEventHandler handler) { this.handler = handler; }
        public bool IsPending => pending.Contains(this);
        public static ExternalEvent Create(IExternalEventHandler handler) => new ExternalEvent(handler);
        public ExternalEventRequest Raise() { if (!pending.Contains(this)) pending.Add(this); return ExternalEventRequest.Accepted; }
        internal static void RunPending()
        {
            while (pending.Count > 0) { var e = pending[0]; pending.RemoveAt(0); e.handler.Execute(application); }
        }
        public void Dispose() => pending.Remove(this);
    }
}
