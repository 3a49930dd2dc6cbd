using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Common.Geometry.OperationArea
{
    /// <summary>
    /// Reads the operation areas of a family instance.
    /// </summary>
    public interface IOperationAreaArrangementProvider
    {
        OperationAreaArrangement FetchArrangement(FamilyInstance fi);
    }
}
