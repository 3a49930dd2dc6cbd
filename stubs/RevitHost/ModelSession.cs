// Host runner standing in for Revit: opens a model file in a running Revit session, as Revit opens a project:
// the document becomes the active one and its active view is shown (ViewActivated).
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitHost
{
    public static class ModelSession
    {
        public static Document Open(UIControlledApplication session, string model)
            => session.uiApplication.Activate(ModelFile.Load(session.uiApplication.Application, model)).Document;
    }
}
