using BrabeRex;

namespace ZalveZo
{
    /// <summary>
    /// The distances from a support to the wall or column on its left and right (its LT and RT
    /// parameters, which the roots found by the host set), and the reference lines drawn for them.
    /// </summary>
    public static class SHSideLocationLogic
    {
        /// <summary>
        /// Reads the support's left and right distances into data and, when asked, the reference
        /// lines from its location along its X axis to each side. The planes themselves stay as the
        /// roots set them (updatePlane asks for no host search here).
        /// </summary>
        public static void UpdateLTRTDistance(SHInstance sh, SHSideLocationData data, bool updateLines, bool updatePlane)
        {
            double lt = 0, rt = 0;
            sh.GetParameter(SHPredefinedParam.pLT, ref lt);
            sh.GetParameter(SHPredefinedParam.pRT, ref rt);
            data.LtDistance = lt;
            data.RtDistance = rt;
            if (!updateLines)
                return;
            Point3D o = sh.InstancePlacement.Location;
            Vector3D x = sh.InstancePlacement.AxisX;
            data.ReferenceLines.Clear();
            if (lt > 0)
                data.ReferenceLines.Add(Line(o, RenroTix.SHGeometryUitl.MovePoint(o, x, -lt)));
            if (rt > 0)
                data.ReferenceLines.Add(Line(o, RenroTix.SHGeometryUitl.MovePoint(o, x, rt)));
        }

        private static double[] Line(Point3D a, Point3D b) => new[] { a.X, a.Y, a.Z, b.X, b.Y, b.Z };
    }
}
