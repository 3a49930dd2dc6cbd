// Stand-in for the AutoCAD .NET API (host not available here): the host application: its documents, system variables, alerts and windows.
using System;
using System.Collections.Generic;
using System.IO;

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        private static readonly Dictionary<string, object> variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
        {
            ["PICKSTYLE"] = (short)1,
            // Object snap, snap, auto-snap and aperture settings, read and restored around placements.
            ["OSMODE"] = 4133,
            ["SNAPMODE"] = 0,
            ["AUTOSNAP"] = 63,
            ["APERTURE"] = 10,
            ["ROAMABLEROOTPREFIX"] = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "AcadHost") + Path.DirectorySeparatorChar
        };

        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();

        /// <summary>The stand-in host's own version.</summary>
        public static Version Version { get; } = typeof(Application).Assembly.GetName().Version;

        /// <summary>DWGNAME is the active drawing's file name; others are kept as set.</summary>
        public static object GetSystemVariable(string name)
        {
            if (string.Equals(name, "DWGNAME", StringComparison.OrdinalIgnoreCase))
                return Path.GetFileName(DocumentManager.MdiActiveDocument?.Name ?? "");
            if (variables.TryGetValue(name, out object value)) return value;
            throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.InvalidInput, name);
        }

        public static void SetSystemVariable(string name, object value) => variables[name] = value;

        /// <summary>Alerts go to the command line (standard output) here.</summary>
        public static void ShowAlertDialog(string message) => Console.WriteLine(message);

        public static bool? ShowModalWindow(System.Windows.Window window) => window.ShowDialog();

        public static void ShowModelessWindow(System.Windows.Window window) => window.Show();

        public static void UpdateScreen() { }
    }
}
