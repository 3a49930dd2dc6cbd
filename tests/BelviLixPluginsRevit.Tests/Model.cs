using System;
using System.IO;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

// Revit runs the plug-ins on one thread: so do the tests (the stand-in's schemas are process-wide).
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace BelviLixPluginsRevit.Tests
{
    /// <summary>Opens a model in the host runner's stand-in, as the runner does.</summary>
    internal static class Model
    {
        public static Document Load(params string[] lines)
        {
            var application = (Application)Activator.CreateInstance(typeof(Application), true);
            var path = Path.GetTempFileName();
            File.WriteAllLines(path, lines);
            return RevitHost.ModelFile.Load(application, path);
        }

        /// <summary>
        /// Revit's part for an application of the plug-ins: its start with the controlled application,
        /// then a command's data on the document, as the hosting add-in hands them on.
        /// </summary>
        public static Autodesk.Revit.UI.ExternalCommandData Start(Document document, Func<Autodesk.Revit.UI.UIControlledApplication, Autodesk.Revit.UI.Result> onStartup)
        {
            var uiApplication = new Autodesk.Revit.UI.UIDocument(document).Application;
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            var controlled = (Autodesk.Revit.UI.UIControlledApplication)Activator.CreateInstance(typeof(Autodesk.Revit.UI.UIControlledApplication), flags, null, new object[] { uiApplication }, null);
            Xunit.Assert.Equal(Autodesk.Revit.UI.Result.Succeeded, onStartup(controlled));
            return (Autodesk.Revit.UI.ExternalCommandData)Activator.CreateInstance(typeof(Autodesk.Revit.UI.ExternalCommandData), flags, null, new object[] { uiApplication }, null);
        }

        /// <summary>The element the user clicks next (its location is the point picked), as the runner's --pick gives it.</summary>
        public static void Pick(long id)
        {
            var picks = (System.Collections.Generic.Queue<ElementId>)typeof(Autodesk.Revit.UI.Selection.Selection)
                .GetField("Picks", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
            picks.Enqueue(new ElementId(id));
        }
    }
}
