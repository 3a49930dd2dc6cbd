// Stand-in for the Revit API (host program, not served): Autodesk.Revit.DB.Element, the assembly an element belongs to.
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        /// <summary>The assembly the element is a member of, else the invalid id.</summary>
        public ElementId AssemblyInstanceId
            => Document?.elements.Values.OfType<AssemblyInstance>().FirstOrDefault(a => a.members.Contains(Id))?.Id ?? ElementId.InvalidElementId;
    }
}
