using System;
using System.IO;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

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
    }
}
