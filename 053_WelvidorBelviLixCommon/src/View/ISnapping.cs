using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Common.View
{
    /// <summary>
    /// Moves a picked model point to a snapped position.
    /// </summary>
    public interface ISnapping
    {
        XYZ Snap(XYZ pt);
    }
}
