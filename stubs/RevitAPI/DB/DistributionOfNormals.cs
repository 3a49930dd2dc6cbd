// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.DistributionOfNormals, written from the add-ins' calls.
namespace Autodesk.Revit.DB
{
    public enum DistributionOfNormals
    {
        AtEachPoint,
        OnePerFace,
        OnEachFacet
    }
}
