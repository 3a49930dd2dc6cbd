/*
 * Constructors for the center-point, circular and rectangular bolt layouts. Each passes its
 * BoltLayoutMode and the steel-plate and bolt part ids to the shared base constructor, then sets
 * its own geometry. The parameterless forms chain to the full ones with zeros, a new Vector3D and
 * empty strings, so every object goes through the base with its mode set.
 */
namespace BrabeRex
{
    public partial class BoltCenterPointLayout
    {
        /// <summary>
        /// Both part ids default to 0.
        /// </summary>
        public BoltCenterPointLayout() : this(0, 0)
        {
        }

        public BoltCenterPointLayout(int steelPlatePartId, int boltPartId)
            : base(BoltLayoutMode.CenterPoint, steelPlatePartId, boltPartId)
        {
        }
    }

    public partial class BoltCircleLayout
    {
        public BoltCircleLayout() : this(0, 0, new Vector3D(), 0, "", 0, 0, 0)
        {
        }

        /// <summary>
        /// The two part ids come last, so in the parameterless call above they are the final two
        /// zeros.
        /// </summary>
        public BoltCircleLayout(double radius, int count, Vector3D layOutDir, double layoutAngle, string radiusPara, double margin, int steelPlatePartId, int boltPartId)
            : base(BoltLayoutMode.Circular, steelPlatePartId, boltPartId)
        {
            this.Radius = radius;
            this.Count = count;
            this.LayOutDir = layOutDir;
            this.LayoutAngle = layoutAngle;
            this.RadiusPara = radiusPara;
            this.Margin = margin;
        }
    }

    public partial class BoltRectangleLayout
    {
        public BoltRectangleLayout() : this(0, 0, 0, 0, new Vector3D(), 0, "", "", 0, 0, 0, 0)
        {
        }

        /// <summary>
        /// The two part ids come after ten geometry arguments, and the default call passes them as
        /// its last two zeros.
        /// </summary>
        public BoltRectangleLayout(int horNum, int verNum, double horSpace, double verSpace, Vector3D layOutDir, double layoutAngle, string horSpacePara, string verSpacePara, double horMargin, double verMargin, int steelPlatePartId, int boltPartId)
            : base(BoltLayoutMode.Rectangle, steelPlatePartId, boltPartId)
        {
            this.HorNum = horNum;
            this.VerNum = verNum;
            this.HorSpace = horSpace;
            this.VerSpace = verSpace;
            this.LayOutDir = layOutDir;
            this.LayoutAngle = layoutAngle;
            this.HorSpacePara = horSpacePara;
            this.VerSpacePara = verSpacePara;
            this.HorMargin = horMargin;
            this.VerMargin = verMargin;
        }
    }
}
