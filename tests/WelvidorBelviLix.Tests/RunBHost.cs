using System.Collections.Generic;
using System.Reflection;
using Autodesk.Revit.DB;

// The add-in's start and the tag tool's updater are one per process, as in Revit: the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace WelvidorBelviLix.Tests
{
    /// <summary>Answers the command's picks as the runner's --pick list does.</summary>
    public static class RunBHost
    {
        private static bool started;

        /// <summary>
        /// Starts the add-in, as Revit does before any command (its WPF step fails under Mono), and
        /// closes it again, so the start test finds the session as Revit leaves it.
        /// </summary>
        public static void Start()
        {
            if (started) return;
            started = true;
            var controlled = AddIn.Controlled(AddIn.NewApplication());
            var addIn = new Welvidor.BelviLix.BelviLixforRevit();
            try { addIn.OnStartup(controlled); }
            finally { addIn.OnShutdown(controlled); }
        }

        public static void Pick(params long[] ids)
        {
            var picks = (Queue<ElementId>)typeof(Autodesk.Revit.UI.Selection.Selection)
                .GetField("Picks", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            picks.Clear();
            foreach (long id in ids) picks.Enqueue(new ElementId(id));
        }
    }
}
