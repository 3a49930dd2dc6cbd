// Stand-in for the Revit UI API (host program, not served): Autodesk.Revit.UI.UIApplication, loading an add-in manifest while Revit runs.
using System;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace Autodesk.Revit.UI
{
    public partial class UIApplication
    {
        /// <summary>
        /// Reads a .addin manifest, loads each add-in's assembly (relative to the manifest) and starts
        /// its external applications; commands are only registered, as Revit runs them on a click.
        /// </summary>
        public void LoadAddIn(string addinFile)
        {
            StandInLog.Write("load add-in: " + addinFile);
            foreach (var addIn in XElement.Load(addinFile).Elements("AddIn"))
            {
                string path = (string)addIn.Element("Assembly"), className = (string)addIn.Element("FullClassName");
                if (!Path.IsPathRooted(path)) path = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(addinFile)), path);
                var type = Assembly.LoadFrom(path).GetType(className, true);
                if ((string)addIn.Attribute("Type") != "Application") continue;
                var application = (IExternalApplication)Activator.CreateInstance(type);
                application.OnStartup(new UIControlledApplication(this));
            }
        }
    }
}
