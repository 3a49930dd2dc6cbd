using System.Collections.Generic;

namespace ZalveZo
{
    /// <summary>
    /// The distances from a support's left (Lt) and right (Rt) ends to the wall or column beside it,
    /// kept per family and symbol while a dialog is open, with the points the reference lines are drawn between.
    /// </summary>
    public class SHSideLocationData
    {
        public double LtDistance { get; set; }

        public double RtDistance { get; set; }

        /// <summary>The reference lines, each its start and end point (x, y, z, x, y, z).</summary>
        public List<double[]> ReferenceLines { get; } = new List<double[]>();
    }
}
