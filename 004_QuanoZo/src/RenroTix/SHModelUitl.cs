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

        /// <summary>Where the service's axis crosses the plane; false (pt unchanged) when it runs along it.</summary>
        public static bool PipeIntersectPlane(MEPModelData mep, Plane plane, ref Point3D pt)
        {
            Point3D s = mep.StartPoint, e = mep.EndPoint;
            Vector3D n = plane.Normal;
            double denom = (e.X - s.X) * n.X + (e.Y - s.Y) * n.Y + (e.Z - s.Z) * n.Z;
            if (System.Math.Abs(denom) < 1e-9)
                return false;
            double t = ((plane.OrginalPt.X - s.X) * n.X + (plane.OrginalPt.Y - s.Y) * n.Y + (plane.OrginalPt.Z - s.Z) * n.Z) / denom;
            pt = new Point3D(s.X + t * (e.X - s.X), s.Y + t * (e.Y - s.Y), s.Z + t * (e.Z - s.Z));
            return true;
        }

        /// <summary>A coordinate axis of the picture: a line of length × scale from origin along dir, in color, labelled when asked.</summary>
        public static bool AddCoordinateAxisModel(Point3D origin, Vector3D dir, double length, string label, System.Drawing.Color color, double scale, bool withLabel, ref Qdraw.C3dGmodel model)
        {
            Point3D end = SHGeometryUitl.MovePoint(origin, dir, length * scale);
            model.addPolyLine(new[] { P(origin), P(end) }, 0);
            if (withLabel)
                model.addTextLine(P(end), V(dir), V(new Vector3D(-dir.Y, dir.X, dir.Z)), length * scale / 5, label, color.R, color.G, color.B, 0);
            return true;
        }

        /// <summary>
        /// A box of the given size at each install point of the support (its bolts, or its roots
        /// without bolts), in the coordinates of main (the support itself when none); false when
        /// it has none. withDrill false draws the roots only.
        /// </summary>
        public static bool AddInstallPoint3DModel(ref Qdraw.C3dGmodel model, SHInstance sh, double size, bool withDrill, SHInstance main = null)
        {
            if (!new BeldeNia.SHCalculateRootInstallInfo(sh).CalRootInstallInfo())
                return false;
            SHInstance origin = main ?? sh;
            foreach (ShRootInstallInfo root in sh.ShRootInstallInfoList)
                foreach (Point3D pt in withDrill && root.DrillPointsList != null ? root.DrillPointsList : new List<Point3D> { root.Basepoint })
                    model.addBox(Local(SHGeometryUitl.MovePoint(pt, new Vector3D(-1, -1, -1), size / 2), origin), V(origin.InstancePlacement.AxisX), V(AxisZ(origin)), size, size, size, 0, 0);
            return true;
        }

        /// <summary>The reference lines to the wall or column beside the support, in the coordinates of main (the support itself when none).</summary>
        public static bool AddLTRTWallColumnModel(ref Qdraw.C3dGmodel model, SHInstance sh, ZalveZo.SHSideLocationData data, SHInstance main = null)
        {
            if (data == null || data.ReferenceLines.Count == 0)
                return false;
            SHInstance origin = main ?? sh;
            foreach (double[] l in data.ReferenceLines)
                model.addPolyLine(new[] { Local(new Point3D(l[0], l[1], l[2]), origin), Local(new Point3D(l[3], l[4], l[5]), origin) }, 0);
            return true;
        }

        /// <summary>The services' sections where they cross the support's plane (its X-Z plane): a pipe's circle, a duct's or tray's rectangle.</summary>
        public static bool AddMep2DModel(ref Qdraw.C3dGmodel model, SHInstance sh, MEPDataList meps)
        {
            bool any = false;
            Plane plane = new Plane(sh.InstancePlacement.Location, sh.InstancePlacement.AxisY);
            foreach (MEPModelData mep in meps ?? new MEPDataList())
            {
                Point3D c = sh.InstancePlacement.Location;
                if (!PipeIntersectPlane(mep, plane, ref c))
                    continue;
                double w, h;
                Size(mep, out w, out h);
                var outline = new List<Qdraw.C3dPoint>();
                for (int k = 0; k <= 24; k++)
                {
                    double a = 2 * System.Math.PI * k / 24;
                    double dx = mep is PipeData ? w / 2 * System.Math.Cos(a) : (k / 6 % 4 < 2 ? -w / 2 : w / 2);
                    double dz = mep is PipeData ? w / 2 * System.Math.Sin(a) : ((k / 6 + 1) % 4 < 2 ? -h / 2 : h / 2);
                    outline.Add(Local(SHGeometryUitl.MovePoint(SHGeometryUitl.MovePoint(c, sh.InstancePlacement.AxisX, dx), AxisZ(sh), dz), sh));
                }
                model.addPolyLine(outline.ToArray(), 0);
                any = true;
            }
            return any;
        }

        /// <summary>The services as solids of the given length centred where they cross the support's plane.</summary>
        public static bool AddMep3DModel(ref Qdraw.C3dGmodel model, SHInstance sh, MEPDataList meps, double length)
        {
            bool any = false;
            Plane plane = new Plane(sh.InstancePlacement.Location, sh.InstancePlacement.AxisY);
            foreach (MEPModelData mep in meps ?? new MEPDataList())
            {
                Point3D c = sh.InstancePlacement.Location;
                if (!PipeIntersectPlane(mep, plane, ref c))
                    continue;
                Vector3D axis = ZalveZo.StressCalLogic.GetElementDir(mep.StartPoint, mep.EndPoint);
                double w, h;
                Size(mep, out w, out h);
                Point3D start = SHGeometryUitl.MovePoint(c, axis, -length / 2);
                if (mep is PipeData)
                    model.addCylinder(Local(start, sh), LocalDir(axis, sh), w / 2, length, 0, 0);
                else
                    model.addBox(Local(start, sh), LocalDir(axis, sh), V(new Vector3D(0, 0, 1)), length, w, h, 0, 0);
                any = true;
            }
            return any;
        }

        private static void Size(MEPModelData mep, out double width, out double height)
        {
            width = mep is PipeData pipe ? pipe.OutDiameter : mep is DuctData duct ? duct.Width : 0;
            height = mep is PipeData p2 ? p2.OutDiameter : mep is DuctData d2 ? d2.Height : 0;
        }

        private static Vector3D AxisZ(SHInstance sh)
        {
            Vector3D x = sh.InstancePlacement.AxisX, y = sh.InstancePlacement.AxisY;
            return new Vector3D(x.Y * y.Z - x.Z * y.Y, x.Z * y.X - x.X * y.Z, x.X * y.Y - x.Y * y.X);
        }

        /// <summary>A point in the support's own coordinates (its location and axes).</summary>
        private static Qdraw.C3dPoint Local(Point3D p, SHInstance sh)
        {
            Point3D o = sh.InstancePlacement.Location;
            Vector3D d = new Vector3D(p.X - o.X, p.Y - o.Y, p.Z - o.Z);
            Qdraw.C3dVector v = LocalDir(d, sh);
            return new Qdraw.C3dPoint(v.x, v.y, v.z);
        }

        private static Qdraw.C3dVector LocalDir(Vector3D d, SHInstance sh)
        {
            Vector3D x = sh.InstancePlacement.AxisX, y = sh.InstancePlacement.AxisY, z = AxisZ(sh);
            return V(new Vector3D(d.X * x.X + d.Y * x.Y + d.Z * x.Z, d.X * y.X + d.Y * y.Y + d.Z * y.Z, d.X * z.X + d.Y * z.Y + d.Z * z.Z));
        }

        private static Qdraw.C3dPoint P(Point3D p) => new Qdraw.C3dPoint(p.X, p.Y, p.Z);

        private static Qdraw.C3dVector V(Vector3D v)
        {
            var r = new Qdraw.C3dVector();
            r.set(v.X, v.Y, v.Z);
            return r;
        }
    }
}
