using System;
using System.Collections.Generic;
using System.Linq;
using BrabeRex;

namespace BeldeNia
{
    public partial class SHCalculateRootInstallInfo
    {
        private static AlveVia.ISHInteraction Host => AlveVia.SHInteractionManager.GetInstance().SHInteraction;

        /// <summary>
        /// Fills the support's root install list: one entry for each root that has install info
        /// (the instance's own, else its symbol's) and a plane, at the plane's point and normal,
        /// with the bolt positions of a drilled or bolted root laid out on its plane. False when no root has both.
        /// </summary>
        public bool CalRootInstallInfo()
        {
            var infos = m_SHSingle.InstanceData.InstallPointsList != null && m_SHSingle.InstanceData.InstallPointsList.Count > 0
                ? m_SHSingle.InstanceData.InstallPointsList : m_SHSingle.SymbolData.InstallPointsList;
            var result = new List<ShRootInstallInfo>();
            foreach (var info in infos ?? new Dictionary<string, RootInstallInfo>())
            {
                PlaneReference plane;
                if (info.Value == null || m_SHSingle.InstanceData.RootPlanes == null
                    || !m_SHSingle.InstanceData.RootPlanes.TryGetValue(info.Key, out plane) || plane?.GeometryPlane == null)
                    continue;
                var root = new ShRootInstallInfo(info.Value)
                {
                    RootCode = info.Key,
                    OriConnectionMode = info.Value.CurConnectionMode,
                    Basepoint = plane.GeometryPlane.OrginalPt,
                    Direction = plane.GeometryPlane.Normal,
                };
                if ((info.Value.CurConnectionMode == InstallConnectionMode.Drill || info.Value.CurConnectionMode == InstallConnectionMode.BoltConnection)
                    && info.Value.CurBoltLayout != null)
                    root.DrillPointsList = BoltPoints(info.Value.CurBoltLayout, root.Basepoint, root.Direction);
                result.Add(root);
            }
            m_SHSingle.ShRootInstallInfoList = result;
            return result.Count > 0;
        }

        /// <summary>The transform from the model's internal origin to its survey point (from the host).</summary>
        public static bool GetTransformFromInternalOriginToSurveyPoint(ref CoordSystem coord) => Host.GetTransformFromInternalOriginToSurveyPoint(ref coord);

        /// <summary>The transform from the model's internal origin to its project base point (from the host).</summary>
        public static bool GetTransformFromInternalOriginToProjectPoint(ref CoordSystem coord) => Host.GetTransformFromInternalOriginToProjectPoint(ref coord);

        /// <summary>Lets the host move the supports' install points into the document's coordinates.</summary>
        public static bool TransformInstallationPoints(List<SHInstance> shs) => Host.TransformInstallationPoints(shs);

        /// <summary>The point's coordinates in coord (its origin and axes).</summary>
        public static Point3D Point3DTransTo(Point3D pt, CoordSystem coord)
        {
            double dx = pt.X - coord.OrginalPt.X, dy = pt.Y - coord.OrginalPt.Y, dz = pt.Z - coord.OrginalPt.Z;
            return new Point3D(Dot(dx, dy, dz, coord.XDir), Dot(dx, dy, dz, coord.YDir), Dot(dx, dy, dz, coord.ZDir));
        }

        /// <summary>
        /// The bolts of a layout on the plane through basePt with normal n: a rectangle's rows and
        /// columns centred on basePt along its layout direction, or a circle's bolts evenly round it.
        /// </summary>
        private static List<Point3D> BoltPoints(BoltLayout layout, Point3D basePt, Vector3D n)
        {
            Vector3D u = Unit(Reject(layout is BoltRectangleLayout r0 ? r0.LayOutDir : layout is BoltCircleLayout c0 ? c0.LayOutDir : new Vector3D(), n));
            if (Length(u) == 0)
                u = Unit(Reject(Math.Abs(n.Z) < 0.9 ? new Vector3D(0, 0, 1) : new Vector3D(1, 0, 0), n));
            Vector3D nu = Unit(n);
            Vector3D v = new Vector3D(nu.Y * u.Z - nu.Z * u.Y, nu.Z * u.X - nu.X * u.Z, nu.X * u.Y - nu.Y * u.X);
            var points = new List<Point3D>();
            if (layout is BoltRectangleLayout rect)
            {
                for (int i = 0; i < rect.HorNum; i++)
                    for (int j = 0; j < rect.VerNum; j++)
                        points.Add(At(basePt, u, (i - (rect.HorNum - 1) / 2.0) * rect.HorSpace, v, (j - (rect.VerNum - 1) / 2.0) * rect.VerSpace));
            }
            else if (layout is BoltCircleLayout circle)
            {
                for (int k = 0; k < circle.Count; k++)
                {
                    double a = circle.LayoutAngle * Math.PI / 180 + 2 * Math.PI * k / Math.Max(1, circle.Count);
                    points.Add(At(basePt, u, circle.Radius * Math.Cos(a), v, circle.Radius * Math.Sin(a)));
                }
            }
            else
                points.Add(basePt);
            return points;
        }

        private static Point3D At(Point3D p, Vector3D u, double a, Vector3D v, double b) => new Point3D(p.X + u.X * a + v.X * b, p.Y + u.Y * a + v.Y * b, p.Z + u.Z * a + v.Z * b);

        private static double Dot(double x, double y, double z, Vector3D d) => x * d.X + y * d.Y + z * d.Z;

        private static double Length(Vector3D a) => Math.Sqrt(a.X * a.X + a.Y * a.Y + a.Z * a.Z);

        private static Vector3D Unit(Vector3D a)
        {
            double l = Length(a);
            return l == 0 ? new Vector3D() : new Vector3D(a.X / l, a.Y / l, a.Z / l);
        }

        /// <summary>a less its part along n.</summary>
        private static Vector3D Reject(Vector3D a, Vector3D n)
        {
            Vector3D un = Unit(n);
            double d = a.X * un.X + a.Y * un.Y + a.Z * un.Z;
            return new Vector3D(a.X - un.X * d, a.Y - un.Y * d, a.Z - un.Z * d);
        }
    }
}
