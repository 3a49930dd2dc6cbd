using Autodesk.Revit.UI;
using BelviLix.Plugins.Services;

namespace BelviLix.Plugins.Revit.Piping
{
    /// <summary>Revit side of the piping products: the Revit session pumps are placed in.</summary>
    public class PipingRevitService : PipingService
    {
        public Autodesk.Revit.ApplicationServices.Application RevitApp { get; private set; }
    
        public UIDocument RevitUiDoc { get; private set; }
    
        public void Initialize(Autodesk.Revit.ApplicationServices.Application revitApp, UIDocument revitUiDoc)
        {
            RevitApp = revitApp;
            RevitUiDoc = revitUiDoc;
        }
    }
}
