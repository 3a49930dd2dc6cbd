// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Document, saving to a model path.
namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        public void SaveAs(ModelPath path, SaveAsOptions options) => SaveAs(path.path, options);
    }
}
