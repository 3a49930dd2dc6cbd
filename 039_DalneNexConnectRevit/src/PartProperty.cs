using MagiQpdSrv;

namespace DalneNex.Connect.Revit
{
    /// <summary>
    /// A part class that a ribbon button's products belong to.
    /// </summary>
    public class PartProperty
    {
        public partClassId PartClass { get; set; }
    }
}
