/*
 * Event arguments carrying a UIApplication and a name, both set once in the constructor and
 * read-only elsewhere.
 */
using Autodesk.Revit.UI;
using System;

namespace NorroVan.Utils
{
    public class ExternalEventArg : EventArgs
    {
        public ExternalEventArg(UIApplication app,string name)
        {
            App = app;
            Name = name;
        }
        public UIApplication App
        {
            get;private set;
        }
        public string Name { get;private set; }
    }
}
