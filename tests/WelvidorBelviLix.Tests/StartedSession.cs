using System.Collections.Generic;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

namespace WelvidorBelviLix.Tests
{
    /// <summary>The add-in's session, started as Revit starts it, and the models opened in it; answers the command's picks as the runner's --pick list does.</summary>
    public static class StartedSession
    {
        private static UIControlledApplication controlled;
        private static Autodesk.Revit.ApplicationServices.Application application;

        /// <summary>
        /// Starts the add-in once for the test process, as Revit does before any command, and finishes
        /// Revit's start-up (the add-in then knows its UI application). Returns the started session.
        /// </summary>
        public static UIControlledApplication Start()
        {
            lock (typeof(StartedSession))
            {
                if (controlled == null)
                {
                    // an add-in another test started is shut down first, as Revit shuts it down at its session's end
                    Welvidor.BelviLix.BelviLixforRevit.instance?.OnShutdown(AddIn.Controlled(AddIn.NewApplication()));
                    application = AddIn.NewApplication();
                    var starting = AddIn.Controlled(application);
                    Result result = new Welvidor.BelviLix.BelviLixforRevit().OnStartup(starting);
                    Assert.Equal(Result.Succeeded, result);
                    typeof(Autodesk.Revit.ApplicationServices.Application).GetMethod("RaiseInitialized", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(application, null);
                    controlled = starting;
                }
                return controlled;
            }
        }

        /// <summary>The model opened in the started session.</summary>
        public static Document Load(string model)
            => RevitHost.ModelFile.Load(Start() == null ? null : application, System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Models", model));

        /// <summary>
        /// The model opened in the started session from a folder of its own, beside its file dataset (dataset.mrv) and with
        /// "{dir}" in it standing for that folder; returns the document and the folder.
        /// </summary>
        public static (Document document, string dir) LoadInFolder(string model)
        {
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "session-" + System.Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(dir, "BelviLix"));
            System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "dataset.mrv"), string.Empty);
            string path = System.IO.Path.Combine(dir, model);
            System.IO.File.WriteAllText(path, System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Models", model)).Replace("{dir}", dir));
            return (RevitHost.ModelSession.Open(Start(), path), dir);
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
