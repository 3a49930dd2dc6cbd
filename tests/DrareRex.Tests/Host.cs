using System;
using System.IO;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

// Revit calls its add-ins on one thread; the tests drive the same API one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DrareRex.Tests
{
    /// <summary>Opens the test model in the host runner's stand-in, as the runner does.</summary>
    internal static class Host
    {
        public static Document Load(string file = "sh-model.txt")
        {
            // The start-up's resource texts (transaction names), as SHInitilize loads them.
            BrabeRex.SHCommonSettings.SHResourceManager = new System.Resources.ResourceManager("BelviLix.Plugins.SH.Res.SHRes", System.Reflection.Assembly.Load("BelviLix.Plugins.SH.Res"));
            var application = (Application)Activator.CreateInstance(typeof(Application), true);
            return RevitHost.ModelFile.Load(application, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file));
        }
    }
}
