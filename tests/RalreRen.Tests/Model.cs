using System;
using System.IO;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

// Revit calls its add-ins on one thread; the tests drive the same API one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace RalreRen.Tests
{
    /// <summary>Opens the test model in the host runner's stand-in, as the runner does.</summary>
    internal static class Model
    {
        public static Document Load(string file = "clash-model.txt")
        {
            var application = (Application)Activator.CreateInstance(typeof(Application), true);
            return RevitHost.ModelFile.Load(application, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file));
        }

        public static void Move(Document doc, long id, XYZ by)
        {
            using (var t = new Transaction(doc, "move"))
            {
                t.Start();
                ElementTransformUtils.MoveElement(doc, new ElementId(id), by);
                t.Commit();
            }
        }
    }
}
