using System;
using System.Collections.Generic;
using BrabeRex;

namespace BeldeNia
{
    /// <summary>
    /// The install points of a support's roots: per root point of its family model (its code the
    /// point's index), the connection the support keeps for it (else its symbol's, else welding),
    /// and for a bolted root the holes of its bolt layout, in the plane across the root's direction.
    /// </summary>
    public partial class SHCalculateRootInstallInfo
    {
        public bool CalRootInstallInfo()
        {
            Placement plc = m_SHSingle.InstancePlacement;
            var op = new ZalveZo.SHRootOp(m_SHSingle, (List<string>)null, null, null, plc.Location, plc.AxisX);
            m_allRootPts = op.RootPoints;
            if (m_allRootPts == null || m_allRootPts.Count == 0)
                return false;
            var list = new List<ShRootInstallInfo>();
            for (int i = 0; i < m_allRootPts.Count; i++)
            {
                RootPoint rp = m_allRootPts[i];
                string code = rp.Code ?? i.ToString();
                RootInstallInfo info = Find(m_SHSingle.InstanceData.InstallPointsList, code) ?? Find(m_SHSingle.SymbolData.InstallPointsList, code)
                    ?? new RootInstallInfo(InstallConnectionMode.Welding);
                var item = new ShRootInstallInfo(info) { RootCode = code, Basepoint = rp.Basepoint, Direction = rp.Direction, OriConnectionMode = info.CurConnectionMode };
                if (info.CurBoltLayout != null)
                    item.DrillPointsList = Holes(info.CurBoltLayout, rp.Basepoint, rp.Direction);
                list.Add(item);
            }
            m_SHSingle.ShRootInstallInfoList = list;
            return true;
        }

        static RootInstallInfo Find(Dictionary<string, RootInstallInfo> map, string code)
        {
            RootInstallInfo info = null;
            if (map != null)
                map.TryGetValue(code, out info);
            return info;
        }

        /// <summary>The holes of a bolt layout around the point: a grid of the rectangle's spacing, a circle's count on its radius, or the point itself.</summary>
        static List<Point3D> Holes(BoltLayout layout, Point3D at, Vector3D normal)
        {
            Vector3D u, v;
            Frame(normal, out u, out v);
            var holes = new List<Point3D>();
            var rect = layout as BoltRectangleLayout;
            var circle = layout as BoltCircleLayout;
            if (rect != null)
            {
                for (int h = 0; h < rect.HorNum; h++)
                    for (int w = 0; w < rect.VerNum; w++)
                        holes.Add(Offset(at, u, (h - (rect.HorNum - 1) / 2.0) * rect.HorSpace, v, (w - (rect.VerNum - 1) / 2.0) * rect.VerSpace));
            }
            else if (circle != null)
            {
                for (int k = 0; k < circle.Count; k++)
                {
                    double a = (circle.LayoutAngle + 360.0 * k / Math.Max(1, circle.Count)) * Math.PI / 180;
                    holes.Add(Offset(at, u, circle.Radius * Math.Cos(a), v, circle.Radius * Math.Sin(a)));
                }
            }
            else
                holes.Add(at);
            return holes;
        }

        static Point3D Offset(Point3D p, Vector3D u, double a, Vector3D v, double b)
            => new Point3D(p.X + u.X * a + v.X * b, p.Y + u.Y * a + v.Y * b, p.Z + u.Z * a + v.Z * b);

        /// <summary>Two unit vectors across the normal.</summary>
        static void Frame(Vector3D n, out Vector3D u, out Vector3D v)
        {
            double l = Math.Sqrt(n.X * n.X + n.Y * n.Y + n.Z * n.Z);
            if (l == 0) { u = new Vector3D(1, 0, 0); v = new Vector3D(0, 1, 0); return; }
            n = new Vector3D(n.X / l, n.Y / l, n.Z / l);
            Vector3D a = Math.Abs(n.Z) < 0.9 ? new Vector3D(0, 0, 1) : new Vector3D(1, 0, 0);
            u = new Vector3D(a.Y * n.Z - a.Z * n.Y, a.Z * n.X - a.X * n.Z, a.X * n.Y - a.Y * n.X);
            double lu = Math.Sqrt(u.X * u.X + u.Y * u.Y + u.Z * u.Z);
            u = new Vector3D(u.X / lu, u.Y / lu, u.Z / lu);
            v = new Vector3D(n.Y * u.Z - n.Z * u.Y, n.Z * u.X - n.X * u.Z, n.X * u.Y - n.Y * u.X);
        }

        /// <summary>The point in the coordinate system given (its origin and axes in internal coordinates).</summary>
        public static Point3D Point3DTransTo(Point3D p, CoordSystem cs)
        {
            double x = p.X - cs.OrginalPt.X, y = p.Y - cs.OrginalPt.Y, z = p.Z - cs.OrginalPt.Z;
            return new Point3D(x * cs.XDir.X + y * cs.XDir.Y + z * cs.XDir.Z, x * cs.YDir.X + y * cs.YDir.Y + z * cs.YDir.Z, x * cs.ZDir.X + y * cs.ZDir.Y + z * cs.ZDir.Z);
        }

        static AlveVia.ISHInteraction Host => AlveVia.SHInteractionManager.GetInstance().SHInteraction;

        public static bool GetTransformFromInternalOriginToSurveyPoint(ref CoordSystem cs) => Host.GetTransformFromInternalOriginToSurveyPoint(ref cs);

        public static bool GetTransformFromInternalOriginToProjectPoint(ref CoordSystem cs) => Host.GetTransformFromInternalOriginToProjectPoint(ref cs);

        public static bool TransformInstallationPoints(List<SHInstance> shs) => Host.TransformInstallationPoints(shs);
    }
}
