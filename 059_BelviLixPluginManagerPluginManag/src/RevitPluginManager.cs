/*
 * Ribbon command bound by its full class name to the Plugin Manager button; it opens the manager
 * window for the current session and reports success once the window closes.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;

namespace BelviLix.PluginManager.PluginManagerLoaderMcRevit
{
    [Transaction(TransactionMode.Manual)]
    public class RevitPluginManager : IExternalCommand
    {
        public Result Execute(ExternalCommandData revit, ref string message, ElementSet elements)
        {            
            MagiPluginManager.ShowDialog(revit.Application);
            return Result.Succeeded;
        }
    }   
}
