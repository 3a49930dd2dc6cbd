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

        /// <summary>Where the service's axis crosses the plane; false when it runs along the plane.</summary>
        public static bool PipeIntersectPlane(MEPModelData mep, Plane plane, ref Point3D pt)
        {
            Point3D s = mep.StartPoint, e = mep.EndPoint;
            Vector3D n = plane.Normal;
            double d = (e.X - s.X) * n.X + (e.Y - s.Y) * n.Y + (e.Z - s.Z) * n.Z;
            if (System.Math.Abs(d) < 1e-9)
                return false;
            double t = ((plane.OrginalPt.X - s.X) * n.X + (plane.OrginalPt.Y - s.Y) * n.Y + (plane.OrginalPt.Z - s.Z) * n.Z) / d;
            pt = new Point3D(s.X + (e.X - s.X) * t, s.Y + (e.Y - s.Y) * t, s.Z + (e.Z - s.Z) * t);
            return true;
        }

        static Qdraw.C3dPoint P(Point3D p) => new Qdraw.C3dPoint(p.X, p.Y, p.Z);

        static Qdraw.C3dVector V(double x, double y, double z)
        {
            var v = new Qdraw.C3dVector();
            v.set(x, y, z);
            return v;
        }

        /// <summary>An axis drawn from the origin along the direction, length scaled by kv, with its name at the end (when bText).</summary>
        public static bool AddCoordinateAxisModel(Point3D origin, Vector3D dir, double length, string name, System.Drawing.Color color, double kv, bool bText, ref Qdraw.C3dGmodel model)
        {
            if (model == null)
                return false;
            double l = System.Math.Sqrt(dir.X * dir.X + dir.Y * dir.Y + dir.Z * dir.Z);
            if (l == 0)
                return false;
            double k = length * kv / l;
            var end = new Point3D(origin.X + dir.X * k, origin.Y + dir.Y * k, origin.Z + dir.Z * k);
            model.addPolyLine(new[] { P(origin), P(end) }, 1);
            if (bText)
                model.addTextLine(P(end), V(dir.X, dir.Y, dir.Z), V(0, 0, 1), length * kv / 5, name, color.R, color.G, color.B, 1);
            return true;
        }

        /// <summary>The services of the support drawn as cylinders (pipes by their outer diameter), cut to the width given around the support.</summary>
        public static bool AddMep3DModel(ref Qdraw.C3dGmodel model, SHInstance sh, MEPDataList meps, double width)
        {
            if (model == null || meps == null || meps.Count == 0)
                return false;
            foreach (MEPModelData m in meps)
            {
                Point3D s = m.StartPoint, e = m.EndPoint;
                double len = SHGeometryUitl.Distance(s, e);
                if (len == 0)
                    continue;
                Point3D c = ZalveZo.SHEditLogic.GetClosePoint(s, e, sh.InstancePlacement.Location);
                double half = System.Math.Min(width / 2, len);
                Vector3D d = new Vector3D((e.X - s.X) / len, (e.Y - s.Y) / len, (e.Z - s.Z) / len);
                var from = new Point3D(c.X - d.X * half, c.Y - d.Y * half, c.Z - d.Z * half);
                double r = ((m as PipeData)?.OutDiameter ?? (m as DuctData)?.Height ?? 0) / 2;
                model.addCylinder(P(from), V(d.X, d.Y, d.Z), r, 2 * half, 2, 0);
            }
            return true;
        }

        /// <summary>The services of the support drawn in its section: each pipe's crossing as a square of its outer diameter.</summary>
        public static bool AddMep2DModel(ref Qdraw.C3dGmodel model, SHInstance sh, MEPDataList meps)
        {
            if (model == null || meps == null || meps.Count == 0)
                return false;
            var plane = new Plane { OrginalPt = sh.InstancePlacement.Location, Normal = meps[0].GetMEPNormal() };
            foreach (MEPModelData m in meps)
            {
                Point3D c = new Point3D();
                if (!PipeIntersectPlane(m, plane, ref c))
                    continue;
                double r = ((m as PipeData)?.OutDiameter ?? (m as DuctData)?.Height ?? 0) / 2;
                model.addPolyLine(new[] { P(new Point3D(c.X - r, c.Y, c.Z - r)), P(new Point3D(c.X + r, c.Y, c.Z - r)), P(new Point3D(c.X + r, c.Y, c.Z + r)), P(new Point3D(c.X - r, c.Y, c.Z + r)), P(new Point3D(c.X - r, c.Y, c.Z - r)) }, 2);
            }
            return true;
        }

        /// <summary>The support's install points (its roots' base points and bolt holes) drawn as small boxes of the given size.</summary>
        public static bool AddInstallPoint3DModel(ref Qdraw.C3dGmodel model, SHInstance sh, double size, bool bCalculate, SHInstance mainSH = null)
        {
            if (model == null || sh == null)
                return false;
            if (bCalculate || sh.ShRootInstallInfoList == null)
                new BeldeNia.SHCalculateRootInstallInfo(sh).CalRootInstallInfo();
            if (sh.ShRootInstallInfoList == null)
                return false;
            foreach (ShRootInstallInfo info in sh.ShRootInstallInfoList)
                foreach (Point3D p in info.DrillPointsList ?? new List<Point3D> { info.Basepoint })
                    model.addBox(P(new Point3D(p.X - size / 2, p.Y - size / 2, p.Z - size / 2)), V(1, 0, 0), V(0, 0, 1), size, size, size, 3, 0);
            return true;
        }
    }
}
