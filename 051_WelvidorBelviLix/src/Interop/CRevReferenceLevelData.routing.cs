// BelviLix element and calculation layer (Welvidor.BelviLix): the bend radius the routing tool gives cable tray bends.
namespace Welvidor.BelviLix
{
    public partial class CRevReferenceLevelData
    {
        /// <summary>The bend radius (mm) chosen in the routing tool's settings, kept for the session.</summary>
        public static double s_bendRadiusOfCableTray = 0;

        /// <summary>The bend radius (mm) the cable tray bends of this routing pass are drawn with.</summary>
        public double m_bendRadiusOfCableTray = s_bendRadiusOfCableTray;
    }
}
