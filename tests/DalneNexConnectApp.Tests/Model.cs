using System;
using System.IO;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

// Revit runs the add-in on one thread: so do the tests (the modules' settings are static).
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DalneNexConnectApp.Tests
{
    /// <summary>Opens a model in the host runner's stand-in and does Revit's part, as the runner does.</summary>
    internal static class Model
    {
        private const System.Reflection.BindingFlags Flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;

        public static Document Load(params string[] lines)
        {
            var application = (Application)Activator.CreateInstance(typeof(Application), true);
            var path = Path.GetTempFileName();
            File.WriteAllLines(path, lines);
            return RevitHost.ModelFile.Load(application, path);
        }

        public static UIControlledApplication Controlled(Document document) =>
            (UIControlledApplication)Activator.CreateInstance(typeof(UIControlledApplication), Flags, null, new object[] { new UIDocument(document).Application }, null);

        /// <summary>The element the user clicks next (its location is the point picked), as the runner's --pick gives it.</summary>
        public static void Pick(long id)
        {
            var picks = (System.Collections.Generic.Queue<ElementId>)typeof(Autodesk.Revit.UI.Selection.Selection)
                .GetField("Picks", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
            picks.Enqueue(new ElementId(id));
        }

        /// <summary>The user's answer to the next dialog that waits for one (true for OK), as the stand-in window takes it.</summary>
        public static void Answer(bool answer) =>
            ((System.Collections.Generic.Queue<bool?>)typeof(System.Windows.Window).GetField("Answers").GetValue(null)).Enqueue(answer);

        public static ExternalCommandData CommandData(Document document)
        {
            var uiApplication = new UIDocument(document).Application;
            return (ExternalCommandData)Activator.CreateInstance(typeof(ExternalCommandData), Flags, null, new object[] { uiApplication }, null);
        }
    }
}
