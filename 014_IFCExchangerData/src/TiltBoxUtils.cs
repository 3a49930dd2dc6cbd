/*
 * Finds a best-fit oriented box by principal component analysis. The mean and covariance of the
 * points give orthonormal axes through Jacobi rotations, each point is projected onto those axes,
 * and the extreme projections set the box's sizes and centre. GetTiltBoxInfo drives these steps
 * and Eigenvectors does the diagonalising; no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using IFCExchangerData;

namespace IFCExchanger
{
    /// <summary>
    /// Fits a turned box to a cloud of points: the axes are the principal directions of the points
    /// (AxisX the longest spread, AxisZ = AxisX x AxisY), the sizes their extents along each axis.
    /// </summary>
    public static class TiltBoxUtils
    {
        /// <summary>
        /// Returns false and leaves box untouched when the list is null or empty; otherwise it
        /// writes into the given box, or into a new one when box is null, and never replaces the
        /// list.
        /// </summary>
        public static bool GetTiltBoxInfo(ref List<Point3D> points, ref Box3D box)
        {
            if (points == null || points.Count == 0)
                return false;
            if (box == null)
                box = new Box3D();

            double[] mean = new double[3];
            foreach (Point3D p in points)
            {
                mean[0] += p.X; mean[1] += p.Y; mean[2] += p.Z;
            }
            for (int i = 0; i < 3; i++)
                mean[i] /= points.Count;

            // The sums are not divided by the count, which scales every eigenvalue alike and so
            // changes neither the axes nor their order.
            double[,] cov = new double[3, 3];
            foreach (Point3D p in points)
            {
                double[] d = { p.X - mean[0], p.Y - mean[1], p.Z - mean[2] };
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 3; j++)
                        cov[i, j] += d[i] * d[j];
            }

            double[,] axes = Eigenvectors(cov, out double[] values);
            int[] order = { 0, 1, 2 };
            // Sorting the negated eigenvalues puts the column indices in descending value order:
            // values {2, 5, 1} give keys {-2, -5, -1} and order {1, 0, 2}.
            Array.Sort(new[] { -values[0], -values[1], -values[2] }, order);
            double[][] axis = new double[3][];
            for (int k = 0; k < 2; k++)
                axis[k] = new[] { axes[0, order[k]], axes[1, order[k]], axes[2, order[k]] };
            // AxisZ is the cross product of the first two unit axes, which gives a right-handed
            // frame whatever sign the third eigenvector had.
            axis[2] = new[]
            {
                axis[0][1] * axis[1][2] - axis[0][2] * axis[1][1],
                axis[0][2] * axis[1][0] - axis[0][0] * axis[1][2],
                axis[0][0] * axis[1][1] - axis[0][1] * axis[1][0]
            };

            // Projections are measured from the mean. With a single point the covariance is zero,
            // the axes stay the identity and all sizes are zero.
            double[] min = { double.MaxValue, double.MaxValue, double.MaxValue };
            double[] max = { double.MinValue, double.MinValue, double.MinValue };
            foreach (Point3D p in points)
            {
                for (int k = 0; k < 3; k++)
                {
                    double t = (p.X - mean[0]) * axis[k][0] + (p.Y - mean[1]) * axis[k][1] + (p.Z - mean[2]) * axis[k][2];
                    min[k] = Math.Min(min[k], t);
                    max[k] = Math.Max(max[k], t);
                }
            }

            // Moves the centre from the mean to the middle of each extent: an axis spanning -1 to
            // 3 shifts it by 1 unit along that axis.
            double[] center = (double[])mean.Clone();
            for (int k = 0; k < 3; k++)
                for (int i = 0; i < 3; i++)
                    center[i] += axis[k][i] * (min[k] + max[k]) / 2;

            box.CenterPoint = new Point3D(center[0], center[1], center[2]);
            box.AxisX = new Vector3D(axis[0][0], axis[0][1], axis[0][2]);
            box.AxisY = new Vector3D(axis[1][0], axis[1][1], axis[1][2]);
            box.AxisZ = new Vector3D(axis[2][0], axis[2][1], axis[2][2]);
            box.Length = max[0] - min[0];
            box.Width = max[1] - min[1];
            box.Height = max[2] - min[2];
            return true;
        }

        /// <summary>
        /// Jacobi rotations of a symmetric 3x3 matrix; the eigenvectors are the columns of the result.
        /// </summary>
        private static double[,] Eigenvectors(double[,] m, out double[] values)
        {
            double[,] a = (double[,])m.Clone();
            double[,] v = { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } };
            for (int sweep = 0; sweep < 50; sweep++)
            {
                double off = Math.Abs(a[0, 1]) + Math.Abs(a[0, 2]) + Math.Abs(a[1, 2]);
                if (off < 1e-15)
                    break;
                for (int p = 0; p < 2; p++)
                {
                    for (int q = p + 1; q < 3; q++)
                    {
                        if (a[p, q] == 0)
                            continue;
                        // t is the tangent of the smaller rotation angle that drives a[p,q] to
                        // zero; a theta of 0 gives t = 1, a 45 degree turn.
                        double theta = (a[q, q] - a[p, p]) / (2 * a[p, q]);
                        double t = Math.Sign(theta == 0 ? 1 : theta) / (Math.Abs(theta) + Math.Sqrt(theta * theta + 1));
                        double c = 1 / Math.Sqrt(t * t + 1), s = t * c;
                        // The column pass and then the row pass form J transposed times A times J;
                        // the row pass must read the columns already updated.
                        for (int k = 0; k < 3; k++)
                        {
                            double akp = a[k, p], akq = a[k, q];
                            a[k, p] = c * akp - s * akq;
                            a[k, q] = s * akp + c * akq;
                        }
                        for (int k = 0; k < 3; k++)
                        {
                            double apk = a[p, k], aqk = a[q, k];
                            a[p, k] = c * apk - s * aqk;
                            a[q, k] = s * apk + c * aqk;
                        }
                        // Accumulating V times J keeps the columns of v orthonormal and makes
                        // column i the eigenvector of diagonal entry i.
                        for (int k = 0; k < 3; k++)
                        {
                            double vkp = v[k, p], vkq = v[k, q];
                            v[k, p] = c * vkp - s * vkq;
                            v[k, q] = s * vkp + c * vkq;
                        }
                    }
                }
            }
            values = new[] { a[0, 0], a[1, 1], a[2, 2] };
            return v;
        }
    }
}
