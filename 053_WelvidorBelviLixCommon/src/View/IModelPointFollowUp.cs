using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix.Common.View
{
    /// <summary>
    /// Follows the model point under the cursor in one view.
    /// </summary>
    public interface IModelPointFollowUp
    {
        Autodesk.Revit.DB.View View { get; }
        UIView UIView { get; }
        void OnNewModelPoint(XYZ pt);
    }
}
