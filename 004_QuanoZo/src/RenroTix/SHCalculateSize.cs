using System;
using System.Collections.Generic;
using System.Linq;
using BrabeRex;

namespace RenroTix
{
    /// <summary>
    /// A service's extent in the support's section, relative to the reference point: X across the
    /// section, Y along the view, Z up.
    /// </summary>
    public class MEPDataForCal
    {
        public double XMin, XMax, YMin, YMax, ZMin, ZMax;
        public MEPModelData PipeData;
    }

    public static class SHCalculateSize
    {
        /// <summary>
        /// The services' extents in the section seen along viewDir (the first service's direction
        /// when viewDir is zero), grouped into layers from the bottom: services whose heights
        /// overlap share a layer. The support and the mode are not used by this grouping.
        /// </summary>
        public static Dictionary<int, List<MEPDataForCal>> SeparateLayers(SHInstance sh, MEPDataList meps, Point3D refPt, Vector3D viewDir, int mode)
        {
            var layers = new Dictionary<int, List<MEPDataForCal>>();
            if (meps == null || meps.Count == 0)
                return layers;
            Vector3D view = viewDir;
            if (view.X == 0 && view.Y == 0 && view.Z == 0)
                view = Direction(meps[0]);
            // Across = up x view (horizontal in the section); a vertical view looks across X.
            Vector3D across = Normalize(new Vector3D(-view.Y, view.X, 0));
            if (across.X == 0 && across.Y == 0)
                across = new Vector3D(1, 0, 0);
            Vector3D depth = Normalize(view);
            var extents = new List<MEPDataForCal>();
            foreach (MEPModelData mep in meps)
            {
                Point3D c = Midpoint(mep);
                double dx = c.X - refPt.X, dy = c.Y - refPt.Y, dz = c.Z - refPt.Z;
                double x = dx * across.X + dy * across.Y + dz * across.Z;
                double y = dx * depth.X + dy * depth.Y + dz * depth.Z;
                double halfW, halfH;
                HalfSize(mep, out halfW, out halfH);
                extents.Add(new MEPDataForCal { XMin = x - halfW, XMax = x + halfW, YMin = y, YMax = y, ZMin = dz - halfH, ZMax = dz + halfH, PipeData = mep });
            }
            int layer = -1;
            double top = double.MinValue;
            foreach (MEPDataForCal e in extents.OrderBy(e => e.ZMin))
            {
                if (layer < 0 || e.ZMin > top)
                {
                    layers.Add(++layer, new List<MEPDataForCal>());
                    top = e.ZMax;
                }
                layers[layer].Add(e);
                top = Math.Max(top, e.ZMax);
            }
            return layers;
        }

        /// <summary>Half the width and height of the service's section, insulation included.</summary>
        private static void HalfSize(MEPModelData mep, out double halfW, out double halfH)
        {
            double insulation = mep.HasInsualthick() ? mep.Insualthickness : 0;
            var pipe = mep as PipeData;
            var duct = mep as DuctData;
            var rect = mep as GeneralRectData;
            var tray = mep as CableTrayConduitBaseData;
            if (pipe != null)
                halfW = halfH = pipe.OutDiameter / 2;
            else if (duct != null)
            {
                halfW = duct.Width / 2;
                halfH = duct.Height / 2;
            }
            else if (rect != null)
            {
                halfW = rect.Width / 2;
                halfH = rect.Height / 2;
            }
            else
                halfW = halfH = tray != null ? tray.Width / 2 : 0;
            halfW += insulation;
            halfH += insulation;
        }

        private static Point3D Midpoint(MEPModelData mep) =>
            new Point3D((mep.StartPoint.X + mep.EndPoint.X) / 2, (mep.StartPoint.Y + mep.EndPoint.Y) / 2, (mep.StartPoint.Z + mep.EndPoint.Z) / 2);

        private static Vector3D Direction(MEPModelData mep) =>
            new Vector3D(mep.EndPoint.X - mep.StartPoint.X, mep.EndPoint.Y - mep.StartPoint.Y, mep.EndPoint.Z - mep.StartPoint.Z);

        private static Vector3D Normalize(Vector3D v)
        {
            double l = Math.Sqrt(v.X * v.X + v.Y * v.Y + v.Z * v.Z);
            return l == 0 ? v : new Vector3D(v.X / l, v.Y / l, v.Z / l);
        }
    }
}
