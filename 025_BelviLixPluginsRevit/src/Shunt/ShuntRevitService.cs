using Autodesk.Revit.UI;
using BelviLix.Plugins.Services;

namespace BelviLix.Plugins.Revit.Shunt
{
    /// <summary>Revit side of the shunt application: the Revit session the shunt commands work in.</summary>
    public class ShuntRevitService : ShuntService
    {
        public ShuntRevitService(UIControlledApplication application)
        {
        }
    
        public Autodesk.Revit.ApplicationServices.Application RevitApp { get; private set; }
    
        public UIDocument RevitUiDoc { get; private set; }
    
        public void Initialize(Autodesk.Revit.ApplicationServices.Application revitApp, UIDocument revitUiDoc)
        {
            RevitApp = revitApp;
            RevitUiDoc = revitUiDoc;
        }
    }
}
