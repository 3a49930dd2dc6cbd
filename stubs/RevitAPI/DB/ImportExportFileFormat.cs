// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.ImportExportFileFormat, the file formats of an export event, as the add-ins name them.
namespace Autodesk.Revit.DB
{
    public enum ImportExportFileFormat
    {
        DWG = 1,
        DXF = 2,
        DGN = 4,
        IFC = 9,
        PDF = 16,
    }
}
