using BrabeRex;

namespace RenroTix
{
    /// <summary>Geometry of the services a support carries.</summary>
    public static class SHModelUitl
    {
        /// <summary>
        /// The foot of the perpendicular from pt onto the service's axis (through its start and end
        /// points). False when the service has no length.
        /// </summary>
        public static bool GetPipeIntersectPt(MEPModelData mep, Point3D pt, ref Point3D result)
        {
            Point3D s = mep.StartPoint, e = mep.EndPoint;
            double dx = e.X - s.X, dy = e.Y - s.Y, dz = e.Z - s.Z;
            double len2 = dx * dx + dy * dy + dz * dz;
            if (len2 < 1e-12)
                return false;
            double t = ((pt.X - s.X) * dx + (pt.Y - s.Y) * dy + (pt.Z - s.Z) * dz) / len2;
            result = new Point3D(s.X + t * dx, s.Y + t * dy, s.Z + t * dz);
            return true;
        }
    }
}
