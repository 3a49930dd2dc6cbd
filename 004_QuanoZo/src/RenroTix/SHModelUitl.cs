using System.Collections.Generic;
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
            if (SHGeometryUitl.Distance(s, e) < 1e-6)
                return false;
            result = ZalveZo.SHEditLogic.GetClosePoint(s, e, pt);
            return true;
        }

        /// <summary>
        /// The up direction of a row of services: their crossings with plane give points, the tilt
        /// box round the points (014) lies along the row, and up is the plane's normal crossed with
        /// the row. False when fewer than two services cross the plane.
        /// </summary>
        public static bool GetPipesUpDirectionByTiltBox(MEPDataList meps, Plane plane, ref Vector3D upDir)
        {
            var points = new List<IFCExchangerData.Point3D>();
            Vector3D n = plane.Normal;
            foreach (MEPModelData mep in meps)
            {
                Point3D s = mep.StartPoint, e = mep.EndPoint;
                double denom = (e.X - s.X) * n.X + (e.Y - s.Y) * n.Y + (e.Z - s.Z) * n.Z;
                if (System.Math.Abs(denom) < 1e-9)
                    continue;
                double t = ((plane.OrginalPt.X - s.X) * n.X + (plane.OrginalPt.Y - s.Y) * n.Y + (plane.OrginalPt.Z - s.Z) * n.Z) / denom;
                points.Add(new IFCExchangerData.Point3D { X = s.X + t * (e.X - s.X), Y = s.Y + t * (e.Y - s.Y), Z = s.Z + t * (e.Z - s.Z) });
            }
            var box = new IFCExchangerData.Box3D();
            if (points.Count < 2 || !IFCExchanger.TiltBoxUtils.GetTiltBoxInfo(ref points, ref box))
                return false;
            IFCExchangerData.Vector3D row = box.AxisX;
            upDir = new Vector3D(n.Y * row.Z - n.Z * row.Y, n.Z * row.X - n.X * row.Z, n.X * row.Y - n.Y * row.X);
            return true;
        }
    }
}
