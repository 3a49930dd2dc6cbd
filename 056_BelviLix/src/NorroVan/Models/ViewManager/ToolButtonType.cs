/*
 * Lists the four tool button kinds, from CreateView to FindAndReplace, numbered zero to three by
 * declaration order.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using BelviLix.Plugins.Common;
using NorroVan.ViewModels;
using Newtonsoft.Json;

namespace NorroVan.Models.ViewManager
{
    public enum ToolButtonType
    {
        CreateView,
        CreateDepententView,
        AddParameter,
        FindAndReplace
    }
}
