/*
 * Builds a finite element model of a 3D frame and solves it for all load cases at once. The
 * constructor splits each element into segments at its quarter points and at its load positions,
 * adding station nodes between them. For every element it records the local axes, station
 * positions, station nodes and segment indexes. Solve assembles one global stiffness and one load
 * vector per case from the segments, with hinged end rotations condensed out, adds node and
 * concentrated loads, and solves with support nodes fixed. It then reads back forces and
 * displacements at every station. Stiffness, SegmentLoad and EndForces all work from a segment
 * index, so the parallel lists built in the constructor must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalculateDataConvert
{
    /// <summary>
    /// Linear static 3D frame solver for one analysis input (AnalysisExchange.InnerExecuteCalulation).
    /// The input is in N and m (the selection writes catalogue sections into it in m² and m⁴); the
    /// output is in N and mm, the units of the check model that reads it. Node and element loads
    /// are picked through their AysLoadIndexList positions, element load positions are distances
    /// from the start node.
    /// </summary>
    internal class FrameModel
    {
        /// <summary>
        /// Converts m to mm for station positions and displacements, and N·m to N·mm for moments,
        /// when results are written.
        /// </summary>
        private const double MmPerM = 1000;

        /// <summary>
        /// One piece of an element between two adjacent stations. element is the index into
        /// AnysElementDatas. The release flags can only be set on the element's first segment
        /// (releaseI) and last segment (releaseJ).
        /// </summary>
        private class Segment
        {
            public int nodeI, nodeJ, element;
            public double length;
            public bool releaseI, releaseJ;
        }

        private readonly XMLAysInputData m_data;
        /// <summary>
        /// Real nodes come first, in input order, so index i here is also index i in AnysNodeDatas;
        /// station nodes follow them.
        /// </summary>
        private readonly List<double[]> m_nodes = new List<double[]>();      // coordinates of real and station nodes
        /// <summary>
        /// Parallel to m_nodes; a true entry removes all six degrees of freedom of that node in
        /// SolveFixed.
        /// </summary>
        private readonly List<bool> m_fixed = new List<bool>();
        private readonly List<Segment> m_segments = new List<Segment>();
        /// <summary>
        /// The rows form an orthonormal rotation R, so R v turns a global vector into local axes
        /// and the transpose turns it back.
        /// </summary>
        private readonly List<double[,]> m_axes = new List<double[,]>();     // per element, rows = local x, y, z
        /// <summary>
        /// Per element, the sorted station positions in m, from 0 up to exactly the element length.
        /// </summary>
        private readonly List<List<double>> m_stations = new List<List<double>>();
        /// <summary>
        /// Per element, the node index at each station; the first and last are the element's own
        /// end nodes.
        /// </summary>
        private readonly List<List<int>> m_stationNodes = new List<List<int>>();
        /// <summary>
        /// Per element, its segment indexes in order, always one fewer than its stations.
        /// </summary>
        private readonly List<List<int>> m_stationSegments = new List<List<int>>();

        public FrameModel(XMLAysInputData data)
        {
            m_data = data;
            // A duplicate node number keeps its last index; an element naming an unknown node
            // number makes the dictionary indexer throw KeyNotFoundException.
            Dictionary<long, int> nodeIndex = new Dictionary<long, int>();
            foreach (XmlAysNodeBaseData node in data.AnysNodeDatas)
            {
                nodeIndex[node.iNo] = m_nodes.Count;
                m_nodes.Add(new[] { node.dX, node.dY, node.dZ });
                m_fixed.Add(node.bSupport);
            }

            for (int e = 0; e < data.AnysElementDatas.Count; e++)
            {
                XmlAysElementBaseData element = data.AnysElementDatas[e];
                int ni = nodeIndex[element.iStartPtNo];
                int nj = nodeIndex[element.iEndPtNo];
                double[] d = Sub(m_nodes[nj], m_nodes[ni]);
                double length = Norm(d);
                m_axes.Add(LocalAxes(d, new[] { element.dDirSectYX, element.dDirSectYY, element.dDirSectYZ }));

                // The SortedSet keeps positions ordered and drops exact duplicates.
                SortedSet<double> positions = new SortedSet<double> { 0, length * 0.25, length * 0.5, length * 0.75, length };
                // A concentrated load adds only its start, where AddPointLoads places it. A
                // distributed load adds both ends, so every segment lies either wholly inside it
                // or wholly outside it.
                foreach (XmlAysLoadElement load in ElementLoads(element))
                {
                    positions.Add(Clamp(load.dStartPos, length));
                    if (!load.bConcentrate)
                    {
                        positions.Add(Clamp(load.dEndPos, length));
                    }
                }

                List<double> stations = new List<double>();
                foreach (double pos in positions)
                {
                    // Positions within a billionth of the length of the last kept station are
                    // merged. Example: length 4 with a distributed load from 1.5 to 3 gives
                    // stations 0, 1, 1.5, 2, 3, 4.
                    if (stations.Count == 0 || pos - stations[stations.Count - 1] > length * 1e-9)
                    {
                        stations.Add(pos);
                    }
                }
                // If a near-duplicate just below the length was kept and the length itself merged
                // away, this pins the last station to the exact length.
                stations[stations.Count - 1] = length;

                List<int> stationNodes = new List<int> { ni };
                // Interior stations get new unsupported nodes placed linearly along d; the two
                // ends reuse the element's real nodes, which keeps elements connected to each
                // other.
                for (int k = 1; k < stations.Count - 1; k++)
                {
                    stationNodes.Add(m_nodes.Count);
                    m_nodes.Add(new[] { m_nodes[ni][0] + d[0] * stations[k] / length, m_nodes[ni][1] + d[1] * stations[k] / length, m_nodes[ni][2] + d[2] * stations[k] / length });
                    m_fixed.Add(false);
                }
                stationNodes.Add(nj);

                List<int> segments = new List<int>();
                for (int k = 0; k < stations.Count - 1; k++)
                {
                    segments.Add(m_segments.Count);
                    // Each segment's length is the gap between its stations; for the example
                    // above, these are 1, 0.5, 0.5, 1 and 1.
                    m_segments.Add(new Segment
                    {
                        nodeI = stationNodes[k],
                        nodeJ = stationNodes[k + 1],
                        element = e,
                        length = stations[k + 1] - stations[k],
                        releaseI = k == 0 && IsHinge(element.dJointI),
                        releaseJ = k == stations.Count - 2 && IsHinge(element.dJointJ),
                    });
                }

                m_stations.Add(stations);
                m_stationNodes.Add(stationNodes);
                m_stationSegments.Add(segments);
            }
        }

        /// <summary>Solves every load case; null when the frame is a mechanism.</summary>
        public XMLAysOutputFile Solve()
        {
            List<XmlAysLoadCase> cases = m_data.AnysLoadCaseDatas;
            int n = m_nodes.Count * 6;
            double[,] k = new double[n, n];
            // One global load vector per case, with 6 entries per node.
            double[][] loads = cases.Select(c => new double[n]).ToArray();
            List<double[][]> segmentLoads = new List<double[][]>();   // per segment and case, the local consistent end loads

            for (int s = 0; s < m_segments.Count; s++)
            {
                Segment seg = m_segments[s];
                // Local stiffness of the segment, used both to condense its loads and for its own
                // assembly.
                double[,] ke = Stiffness(s);
                double[,] r = m_axes[seg.element];
                double[][] caseLoads = new double[cases.Count][];
                for (int c = 0; c < cases.Count; c++)
                {
                    caseLoads[c] = SegmentLoad(s, cases[c]);
                    // The consistent loads are condensed with the same released rotations as the
                    // stiffness, then turned into global axes.
                    AddGlobal(loads[c], seg, r, Condense(ke, caseLoads[c], seg));
                }
                segmentLoads.Add(caseLoads);

                // An unhinged segment is assembled with its full stiffness.
                double[,] kc = Released(seg).Length == 0 ? ke : CondensedStiffness(ke, seg);
                int[] dofs = Dofs(seg);
                double[,] kg = ToGlobal(kc, r);
                // The 12 segment DOFs are scattered into the global matrix, summing contributions
                // of segments sharing a node.
                for (int a = 0; a < 12; a++)
                    for (int b = 0; b < 12; b++)
                        k[dofs[a], dofs[b]] += kg[a, b];
            }

            for (int c = 0; c < cases.Count; c++)
            {
                // Node and concentrated loads are added after assembly, straight in global axes.
                AddPointLoads(loads[c], cases[c]);
            }

            double[][] disp = SolveFixed(k, loads);
            if (disp == null)
            {
                return null;
            }

            XMLAysOutputFile output = new XMLAysOutputFile();
            for (int e = 0; e < m_data.AnysElementDatas.Count; e++)
            {
                XMLAysElementResult elementResult = new XMLAysElementResult();
                // Results are numbered by position in the element list, starting at 1, not by the
                // input element number.
                elementResult.iElemNo = e + 1;
                // Example: a station at 1.5 m is written as 1500.
                elementResult.AysSecPositions.AddRange(m_stations[e].Select(x => x * MmPerM));
                elementResult.iSectNum = m_stations[e].Count;
                for (int c = 0; c < cases.Count; c++)
                {
                    XMLAysLoadCaseResult caseResult = new XMLAysLoadCaseResult();
                    caseResult.iLoadCaseNo = cases[c].iNo;
                    List<int> segs = m_stationSegments[e];
                    for (int st = 0; st < m_stations[e].Count; st++)
                    {
                        // The force at a station is the one acting on the start face of the segment
                        // that begins there (reversed), or on the end face of the last segment.
                        bool last = st == segs.Count;
                        // segs is one shorter than the stations, so st == segs.Count marks the
                        // last station. That station is read from the end face (entries 6 to 11)
                        // of the last segment.
                        int s = segs[last ? st - 1 : st];
                        double[] f = EndForces(s, disp[c], segmentLoads[s][c]);
                        int o = last ? 6 : 0;
                        double sign = last ? 1 : -1;
                        caseResult.AysSectForceResults.Add(new XmlAysSectForceResult
                        {
                            dFx = sign * f[o], dFy = sign * f[o + 1], dFz = sign * f[o + 2],
                            dMx = sign * f[o + 3] * MmPerM, dMy = sign * f[o + 4] * MmPerM, dMz = sign * f[o + 5] * MmPerM,
                        });
                        int node = m_stationNodes[e][st];
                        // Only the station node's translations are written, in mm; its rotations
                        // are not output.
                        caseResult.AysDispResults.Add(new XmlAysDispResult { dUx = disp[c][node * 6] * MmPerM, dUy = disp[c][node * 6 + 1] * MmPerM, dUz = disp[c][node * 6 + 2] * MmPerM });
                    }
                    elementResult.AysLoadCaseResults.Add(caseResult);
                }
                output.ElementDatas.Add(elementResult);
            }

            return output;
        }

        /// <summary>
        /// A joint value from 0.5 to 1.0 inclusive counts as a hinge; any other value keeps the end
        /// rigid.
        /// </summary>
        private static bool IsHinge(double joint)
        {
            return joint >= 0.5 && joint <= 1.0;
        }

        /// <summary>
        /// Limits a position to 0..length, so a load given beyond the element lands on its nearer
        /// end.
        /// </summary>
        private static double Clamp(double pos, double length)
        {
            return Math.Min(Math.Max(pos, 0), length);
        }

        /// <summary>
        /// Resolves an element's load indexes as positions in AnysElementLoadDatas, not as load
        /// numbers; an element without a list has no loads.
        /// </summary>
        private IEnumerable<XmlAysLoadElement> ElementLoads(XmlAysElementBaseData element)
        {
            if (element.AysLoadIndexList == null)
                yield break;
            foreach (long index in element.AysLoadIndexList)
                yield return m_data.AnysElementLoadDatas[(int)index];
        }

        /// <summary>Local x along the element; local y from the section direction, else horizontal (local z up).</summary>
        private static double[,] LocalAxes(double[] d, double[] dirY)
        {
            double[] x = Scale(d, 1 / Norm(d));
            // y is the section direction with its component along x removed.
            double[] y = Sub(dirY, Scale(x, Dot(dirY, x)));
            // If almost nothing is left (no direction, or one parallel to the element), y becomes
            // global Z × x, which is horizontal. For a vertical element, where that vanishes too,
            // y becomes global Y. Example: x = (1,0,0) gives y = (0,1,0) and z = x × y = (0,0,1).
            if (Norm(y) < 1e-9)
            {
                y = Cross(new[] { 0.0, 0.0, 1.0 }, x);
                if (Norm(y) < 1e-9)
                    y = new[] { 0.0, 1.0, 0.0 };
            }
            y = Scale(y, 1 / Norm(y));
            double[] z = Cross(x, y);
            return new[,] { { x[0], x[1], x[2] }, { y[0], y[1], y[2] }, { z[0], z[1], z[2] } };
        }

        /// <summary>
        /// Section and Material return the first entry with a matching number; First throws
        /// InvalidOperationException when there is none.
        /// </summary>
        private XmlAysSection Section(Segment seg)
        {
            long no = m_data.AnysElementDatas[seg.element].iSectNo;
            return m_data.AnysSectionDatas.First(sect => sect.iNo == no);
        }

        private XmlAysMaterial Material(Segment seg)
        {
            long no = m_data.AnysElementDatas[seg.element].iMatNo;
            return m_data.AnysMaterialDatas.First(mat => mat.iNo == no);
        }

        /// <summary>
        /// Builds the 12×12 local stiffness including shear deformation; with no shear area, phi is
        /// 0 and the plain Euler-Bernoulli terms remain. A missing G is taken as E/2.6, which is
        /// E/(2(1+ν)) for ν = 0.3. A missing torsion constant is taken as Iy + Iz. The DOF order
        /// per end is ux, uy, uz, rx, ry, rz.
        /// </summary>
        private double[,] Stiffness(int s)
        {
            Segment seg = m_segments[s];
            XmlAysSection sect = Section(seg);
            XmlAysMaterial mat = Material(seg);
            double E = mat.dE, G = mat.dG > 0 ? mat.dG : mat.dE / 2.6, L = seg.length;
            double J = sect.dJ > 0 ? sect.dJ : sect.dIy + sect.dIz;
            double phiY = sect.dASy > 0 ? 12 * E * sect.dIz / (G * sect.dASy * L * L) : 0;
            double phiZ = sect.dASz > 0 ? 12 * E * sect.dIy / (G * sect.dASz * L * L) : 0;
            double[,] k = new double[12, 12];
            Put(k, new[] { 0, 6 }, E * sect.dArea / L, new double[,] { { 1, -1 }, { -1, 1 } });
            Put(k, new[] { 3, 9 }, G * J / L, new double[,] { { 1, -1 }, { -1, 1 } });
            // Bending in the local x–y plane couples uy with rz and uses Iz and the y shear area.
            // Bending in x–z couples uz with ry, whose sense is opposite, hence the negated 6L
            // terms in the next block.
            Put(k, new[] { 1, 5, 7, 11 }, E * sect.dIz / (L * L * L * (1 + phiY)), new double[,]
            {
                { 12, 6 * L, -12, 6 * L }, { 6 * L, (4 + phiY) * L * L, -6 * L, (2 - phiY) * L * L },
                { -12, -6 * L, 12, -6 * L }, { 6 * L, (2 - phiY) * L * L, -6 * L, (4 + phiY) * L * L },
            });
            Put(k, new[] { 2, 4, 8, 10 }, E * sect.dIy / (L * L * L * (1 + phiZ)), new double[,]
            {
                { 12, -6 * L, -12, -6 * L }, { -6 * L, (4 + phiZ) * L * L, 6 * L, (2 - phiZ) * L * L },
                { -12, 6 * L, 12, 6 * L }, { -6 * L, (2 - phiZ) * L * L, 6 * L, (4 + phiZ) * L * L },
            });
            return k;
        }

        /// <summary>
        /// Adds factor times m into k at the given rows and columns.
        /// </summary>
        private static void Put(double[,] k, int[] dofs, double factor, double[,] m)
        {
            for (int a = 0; a < dofs.Length; a++)
                for (int b = 0; b < dofs.Length; b++)
                    k[dofs[a], dofs[b]] += factor * m[a, b];
        }

        /// <summary>Consistent local end loads of the distributed loads (and self weight) on a segment.</summary>
        private double[] SegmentLoad(int s, XmlAysLoadCase loadCase)
        {
            Segment seg = m_segments[s];
            // The segment's station range comes from its position in the element's segment list.
            int st = m_stationSegments[seg.element].IndexOf(s);
            double from = m_stations[seg.element][st], to = m_stations[seg.element][st + 1];
            double[] q = new double[3];
            foreach (XmlAysLoadElement load in ElementLoads(m_data.AnysElementDatas[seg.element]))
            {
                double[] dir = { load.dDirLoadX, load.dDirLoadY, load.dDirLoadZ };
                if (load.bConcentrate || load.iLoadCaseNo != loadCase.iNo || Norm(dir) < 1e-12)
                    continue;
                double mid = (from + to) / 2;
                // A distributed load applies when the segment midpoint lies strictly inside its
                // range, with start and end in either order. Each applying load adds dForce per
                // unit length along its unit direction, in global axes.
                if (mid > Math.Min(load.dStartPos, load.dEndPos) && mid < Math.Max(load.dStartPos, load.dEndPos))
                    q = Add(q, Scale(dir, load.dForce / Norm(dir)));
            }
            if (loadCase.bSelfWeight)
            {
                // Self weight acts along global −Z as dW times section area per unit length.
                q[2] -= Material(seg).dW * Section(seg).dArea;
            }

            // The global intensity is turned into local axes, and the fixed-end loads of a uniform
            // load follow: qL/2 at each end and end moments of qL²/12. Example: ql[1] = 10 N/m on
            // L = 2 m gives 10 N at each end and moments about z of +3.33 and −3.33 N·m.
            double[] ql = Mul(m_axes[seg.element], q);
            double L = seg.length;
            double[] p = new double[12];
            p[0] = p[6] = ql[0] * L / 2;
            p[1] = p[7] = ql[1] * L / 2;
            p[5] = ql[1] * L * L / 12;
            p[11] = -p[5];
            p[2] = p[8] = ql[2] * L / 2;
            // The moments about y carry the opposite sign to those about z, matching the sense of
            // ry in Stiffness.
            p[4] = -ql[2] * L * L / 12;
            p[10] = -p[4];
            return p;
        }

        /// <summary>
        /// A hinged end releases only its bending rotations ry and rz; torsion and translations
        /// stay connected.
        /// </summary>
        private static int[] Released(Segment seg)
        {
            List<int> r = new List<int>();
            if (seg.releaseI) r.AddRange(new[] { 4, 5 });
            if (seg.releaseJ) r.AddRange(new[] { 10, 11 });
            return r.ToArray();
        }

        /// <summary>Load vector with the released rotations condensed out.</summary>
        private static double[] Condense(double[,] k, double[] p, Segment seg)
        {
            // Static condensation gives p_a − K_ab K_bb⁻¹ p_b for each entry; the released entries
            // are then set to zero.
            int[] rel = Released(seg);
            if (rel.Length == 0)
                return p;
            double[,] kbbInv = Inverse(Sub(k, rel, rel));
            double[] pc = (double[])p.Clone();
            for (int a = 0; a < 12; a++)
                for (int i = 0; i < rel.Length; i++)
                    for (int j = 0; j < rel.Length; j++)
                        pc[a] -= k[a, rel[i]] * kbbInv[i, j] * p[rel[j]];
            foreach (int b in rel)
                pc[b] = 0;
            return pc;
        }

        /// <summary>
        /// Gives K_aa − K_ab K_bb⁻¹ K_ba over the kept DOFs. Rows and columns of released rotations
        /// stay zero, so this segment adds no stiffness to those node rotations.
        /// </summary>
        private static double[,] CondensedStiffness(double[,] k, Segment seg)
        {
            int[] rel = Released(seg);
            double[,] kbbInv = Inverse(Sub(k, rel, rel));
            double[,] kc = new double[12, 12];
            for (int a = 0; a < 12; a++)
                for (int b = 0; b < 12; b++)
                {
                    if (rel.Contains(a) || rel.Contains(b))
                        continue;
                    double v = k[a, b];
                    for (int i = 0; i < rel.Length; i++)
                        for (int j = 0; j < rel.Length; j++)
                            v -= k[a, rel[i]] * kbbInv[i, j] * k[rel[j], b];
                    kc[a, b] = v;
                }
            return kc;
        }

        /// <summary>Local end forces of a segment (force on the segment at each end), released rotations recovered.</summary>
        private double[] EndForces(int s, double[] disp, double[] p)
        {
            Segment seg = m_segments[s];
            // The local stiffness is rebuilt here with the same inputs as during assembly.
            double[,] k = Stiffness(s);
            double[,] r = m_axes[seg.element];
            int[] dofs = Dofs(seg);
            double[] u = new double[12];
            // The four 3-blocks (translations and rotations of each end) are turned from global to
            // local axes by R.
            for (int blk = 0; blk < 4; blk++)
            {
                double[] g = { disp[dofs[blk * 3]], disp[dofs[blk * 3 + 1]], disp[dofs[blk * 3 + 2]] };
                double[] l = Mul(r, g);
                Array.Copy(l, 0, u, blk * 3, 3);
            }

            int[] rel = Released(seg);
            if (rel.Length > 0)
            {
                // Released rotations follow from zero end moment: Kbb ub = pb - Kba ua.
                double[,] kbbInv = Inverse(Sub(k, rel, rel));
                double[] rhs = new double[rel.Length];
                for (int i = 0; i < rel.Length; i++)
                {
                    rhs[i] = p[rel[i]];
                    for (int a = 0; a < 12; a++)
                        if (!rel.Contains(a))
                            rhs[i] -= k[rel[i], a] * u[a];
                }
                for (int i = 0; i < rel.Length; i++)
                {
                    u[rel[i]] = 0;
                    for (int j = 0; j < rel.Length; j++)
                        u[rel[i]] += kbbInv[i, j] * rhs[j];
                }
            }

            // f = K u − p: the elastic end forces less the fixed-end loads, which leaves the
            // actual forces acting on the segment at its ends.
            double[] f = new double[12];
            for (int a = 0; a < 12; a++)
            {
                f[a] = -p[a];
                for (int b = 0; b < 12; b++)
                    f[a] += k[a, b] * u[b];
            }
            return f;
        }

        /// <summary>
        /// Node n owns global DOFs 6n to 6n+5. Example: a segment from node 2 to node 5 maps to
        /// 12–17 and 30–35.
        /// </summary>
        private static int[] Dofs(Segment seg)
        {
            int[] dofs = new int[12];
            for (int a = 0; a < 6; a++)
            {
                dofs[a] = seg.nodeI * 6 + a;
                dofs[a + 6] = seg.nodeJ * 6 + a;
            }
            return dofs;
        }

        /// <summary>
        /// Adds Rᵀ p block by block, turning local end loads into global loads at the segment's
        /// DOFs.
        /// </summary>
        private static void AddGlobal(double[] loads, Segment seg, double[,] r, double[] p)
        {
            int[] dofs = Dofs(seg);
            for (int blk = 0; blk < 4; blk++)
                for (int g = 0; g < 3; g++)
                    for (int l = 0; l < 3; l++)
                        loads[dofs[blk * 3 + g]] += r[l, g] * p[blk * 3 + l];
        }

        /// <summary>
        /// Forms Rᵀ K R one 3×3 block at a time; ba and bb are the first row and column of the
        /// blocks that a and b fall in.
        /// </summary>
        private static double[,] ToGlobal(double[,] k, double[,] r)
        {
            double[,] kg = new double[12, 12];
            for (int a = 0; a < 12; a++)
                for (int b = 0; b < 12; b++)
                {
                    double v = 0;
                    int ba = a / 3 * 3, bb = b / 3 * 3;
                    for (int i = 0; i < 3; i++)
                        for (int j = 0; j < 3; j++)
                            v += r[i, a - ba] * k[ba + i, bb + j] * r[j, b - bb];
                    kg[a, b] = v;
                }
            return kg;
        }

        /// <summary>Node loads and concentrated element loads (at their station nodes), in global axes.</summary>
        private void AddPointLoads(double[] loads, XmlAysLoadCase loadCase)
        {
            // Node loads use the list position i as the model node index, which holds because real
            // nodes were added first in input order. Only forces are applied, no moments.
            for (int i = 0; i < m_data.AnysNodeDatas.Count; i++)
            {
                List<long> indexes = m_data.AnysNodeDatas[i].AysLoadIndexList;
                if (indexes == null)
                    continue;
                foreach (long index in indexes)
                {
                    XmlAysLoadNode load = m_data.AnysNodeLoadDatas[(int)index];
                    if (load.iLoadCaseNo != loadCase.iNo)
                        continue;
                    loads[i * 6] += load.dFx;
                    loads[i * 6 + 1] += load.dFy;
                    loads[i * 6 + 2] += load.dFz;
                }
            }

            for (int e = 0; e < m_data.AnysElementDatas.Count; e++)
            {
                double length = m_stations[e][m_stations[e].Count - 1];
                foreach (XmlAysLoadElement load in ElementLoads(m_data.AnysElementDatas[e]))
                {
                    double[] dir = { load.dDirLoadX, load.dDirLoadY, load.dDirLoadZ };
                    if (!load.bConcentrate || load.iLoadCaseNo != loadCase.iNo || Norm(dir) < 1e-12)
                        continue;
                    // The station matching the clamped start was created by the constructor; if
                    // none matches within the tolerance, the load goes to the element's end node.
                    // The force is dForce along the normalized direction.
                    double pos = Clamp(load.dStartPos, length);
                    int st = m_stations[e].FindIndex(x => Math.Abs(x - pos) <= length * 1e-9);
                    int node = m_stationNodes[e][st < 0 ? m_stations[e].Count - 1 : st];
                    for (int g = 0; g < 3; g++)
                        loads[node * 6 + g] += load.dForce * dir[g] / Norm(dir);
                }
            }
        }

        /// <summary>
        /// Solves K u = p for every load case with the support degrees of freedom held at zero;
        /// null when a pivot vanishes (a mechanism).
        /// </summary>
        private double[][] SolveFixed(double[,] k, double[][] loads)
        {
            // Every DOF of a support node is dropped, so a support fixes all translations and
            // rotations.
            List<int> free = new List<int>();
            for (int d = 0; d < k.GetLength(0); d++)
                if (!m_fixed[d / 6])
                    free.Add(d);
            int n = free.Count;
            double[,] a = new double[n, n];
            double[][] b = loads.Select(l => free.Select(d => l[d]).ToArray()).ToArray();
            // scale is the largest stiffness entry, which makes the pivot test relative to the
            // model's magnitudes.
            double scale = 0;
            for (int i = 0; i < n; i++)
                for (int j = 0; j < n; j++)
                {
                    a[i, j] = k[free[i], free[j]];
                    scale = Math.Max(scale, Math.Abs(a[i, j]));
                }

            // Gaussian elimination without row exchanges updates every case's right-hand side in
            // the same pass, so the matrix is reduced only once.
            for (int p = 0; p < n; p++)
            {
                if (Math.Abs(a[p, p]) <= scale * 1e-12)
                    return null;
                for (int i = p + 1; i < n; i++)
                {
                    double f = a[i, p] / a[p, p];
                    if (f == 0)
                        continue;
                    // Columns left of p are already zero below the diagonal, so the update starts
                    // at column p.
                    for (int j = p; j < n; j++)
                        a[i, j] -= f * a[p, j];
                    foreach (double[] rhs in b)
                        rhs[i] -= f * rhs[p];
                }
            }

            double[][] result = new double[loads.Length][];
            for (int c = 0; c < loads.Length; c++)
            {
                double[] x = new double[n];
                // Back substitution on the upper triangle, one case at a time.
                for (int i = n - 1; i >= 0; i--)
                {
                    double v = b[c][i];
                    for (int j = i + 1; j < n; j++)
                        v -= a[i, j] * x[j];
                    x[i] = v / a[i, i];
                }
                // Results are full-size vectors; fixed DOFs keep their zero displacement.
                result[c] = new double[k.GetLength(0)];
                for (int i = 0; i < n; i++)
                    result[c][free[i]] = x[i];
            }
            return result;
        }

        private static double[,] Sub(double[,] k, int[] rows, int[] cols)
        {
            double[,] m = new double[rows.Length, cols.Length];
            for (int i = 0; i < rows.Length; i++)
                for (int j = 0; j < cols.Length; j++)
                    m[i, j] = k[rows[i], cols[j]];
            return m;
        }

        /// <summary>
        /// Computes a Gauss-Jordan inverse without row exchanges; here it only receives the 2×2 or
        /// 4×4 block of released rotations.
        /// </summary>
        private static double[,] Inverse(double[,] m)
        {
            int n = m.GetLength(0);
            double[,] a = (double[,])m.Clone();
            double[,] inv = new double[n, n];
            for (int i = 0; i < n; i++)
                inv[i, i] = 1;
            for (int p = 0; p < n; p++)
            {
                double d = a[p, p];
                for (int j = 0; j < n; j++)
                {
                    a[p, j] /= d;
                    inv[p, j] /= d;
                }
                for (int i = 0; i < n; i++)
                {
                    if (i == p)
                        continue;
                    double f = a[i, p];
                    for (int j = 0; j < n; j++)
                    {
                        a[i, j] -= f * a[p, j];
                        inv[i, j] -= f * inv[p, j];
                    }
                }
            }
            return inv;
        }

        /// <summary>
        /// R v: each row of the axis matrix projects v, giving its local components.
        /// </summary>
        private static double[] Mul(double[,] r, double[] v)
        {
            return new[]
            {
                r[0, 0] * v[0] + r[0, 1] * v[1] + r[0, 2] * v[2],
                r[1, 0] * v[0] + r[1, 1] * v[1] + r[1, 2] * v[2],
                r[2, 0] * v[0] + r[2, 1] * v[1] + r[2, 2] * v[2],
            };
        }

        private static double[] Sub(double[] a, double[] b) { return new[] { a[0] - b[0], a[1] - b[1], a[2] - b[2] }; }
        private static double[] Add(double[] a, double[] b) { return new[] { a[0] + b[0], a[1] + b[1], a[2] + b[2] }; }
        private static double[] Scale(double[] a, double f) { return new[] { a[0] * f, a[1] * f, a[2] * f }; }
        private static double Dot(double[] a, double[] b) { return a[0] * b[0] + a[1] * b[1] + a[2] * b[2]; }
        private static double Norm(double[] a) { return Math.Sqrt(Dot(a, a)); }
        private static double[] Cross(double[] a, double[] b) { return new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] }; }
    }
}
