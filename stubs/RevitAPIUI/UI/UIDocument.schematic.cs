// Stand-in for the Revit API (host program, not served): Autodesk.Revit.UI.UIDocument's placement request, written from the add-ins' calls.
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    public partial class UIDocument
    {
        /// <summary>The type whose interactive placement was last requested; the host places nothing here.</summary>
        public ElementType PostedPlacementType { get; private set; }

        public void PostRequestForElementTypePlacement(ElementType elementType)
        {
            PostedPlacementType = elementType;
        }
    }
}
