// Stand-in for the IFC model library (Xbim.Ifc, not served): a reference '#n' to another entity of the file.
namespace Xbim.Ifc
{
    public class IfcReference
    {
        public IfcReference(int entityLabel)
        {
            EntityLabel = entityLabel;
        }

        public int EntityLabel { get; private set; }
    }
}
