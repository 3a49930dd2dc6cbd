using System;
using System.IO;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

// Revit calls its add-ins on one thread; the tests drive the same API one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace BelviLix.Tests
{
    /// <summary>Opens a model in the host runner's stand-in, as the runner does, and sets what its model file cannot say.</summary>
    internal static class Model
    {
        public static Document Load(params string[] lines)
        {
            var application = (Application)Activator.CreateInstance(typeof(Application), true);
            var path = Path.GetTempFileName();
            File.WriteAllLines(path, lines);
            return RevitHost.ModelFile.Load(application, path);
        }

        /// <summary>A property that the host sets and add-ins only read.</summary>
        public static void SetHostProperty(object target, string name, object value)
        {
            target.GetType().GetProperty(name).GetSetMethod(true).Invoke(target, new[] { value });
        }

        public static T InTransaction<T>(Document doc, Func<T> change)
        {
            using (var t = new Transaction(doc, "test"))
            {
                t.Start();
                var result = change();
                t.Commit();
                return result;
            }
        }
    }
}
