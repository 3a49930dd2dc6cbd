// BelviLix element and calculation layer (Welvidor.BelviLix): a connection point of a user symbol: its id, origin and direction.
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
    public class CRevQmdConnectionPoint
    {
        public CRevQmdConnectionPoint(short id, XYZ origin, XYZ direction, XYZ up)
        {
            this.id = id;
            this.origin = origin;
            this.direction = direction;
            this.up = up;
        }

        public short id { get; }

        public XYZ origin { get; }

        /// <summary>The direction the connector points to (unit vector).</summary>
        public XYZ direction { get; }

        public XYZ up { get; }
    }
}
