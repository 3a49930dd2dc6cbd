using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using BrabeRex;

namespace DrareRex
{
    public partial class RevitMEPLoop
    {
        /// <summary>A connector is followed unless it leads back to the node's parent.</summary>
        private bool JudgeNodeNeedArrangeSH(MEPBranchNode node, MEPConnector connector)
        {
            return node.nodeFather == null || connector.m_Connector.Owner.Id != node.nodeFather.EleID;
        }

        /// <summary>A run's start is the end at the connector it is reached through.</summary>
        private void ModifyNodeStartEnd(MEPBranchNode node)
        {
            ModifyNodeStartEndAt(node);
        }

        internal static void ModifyNodeStartEndAt(MEPBranchNode node)
        {
            if (node.connSelf == null)
                return;
            Point3D at = ConvertUtility.ConvertMetricValue(node.connSelf.GetConnectorOrigin());
            if (Distance(at, node.ptE) < Distance(at, node.ptS))
            {
                Point3D t = node.ptS;
                node.ptS = node.ptE;
                node.ptE = t;
            }
        }

        private static double Distance(Point3D a, Point3D b)
        {
            return Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y) + (a.Z - b.Z) * (a.Z - b.Z));
        }

        /// <summary>A branch off the path between the two picked runs keeps supports only when the whole network is arranged (way 0).</summary>
        private bool JudgeChildNeedSH(MEPBranchNode child, MEPBranchNode node, MEPBranchNode pathChild)
        {
            return m_arrangedata.m_iSelectedWay == 0;
        }

        /// <summary>
        /// The places of supports on one run (mm): from its start, after the clear distance kept
        /// there, every spacing (the fixed one when set, else the table's for the run), up to the clear
        /// distance kept before its end.
        /// </summary>
        private bool ChangeBranNodeToArrangeData(MEPBranchNode node, List<Point3D> positions)
        {
            if (node.eTypeSelf != MEPClassType.Pipe || node.mepdata == null)
                return false;
            double pre = 0, post = 0;
            GetNodePreLenPostLen(node, ref pre, ref post);
            double spacing = m_arrangedata.m_IsFixedSpace ? m_arrangedata.m_dFixedDistance : GetPipeArrangeDistance(node);
            Point3D s = node.ptS, e = node.ptEndModify;
            double length = Distance(s, e);
            if (spacing <= 0 || length <= pre + post)
                return false;
            for (double d = pre; d <= length - post; d += spacing)
            {
                double k = d / length;
                positions.Add(new Point3D(s.X + (e.X - s.X) * k, s.Y + (e.Y - s.Y) * k, s.Z + (e.Z - s.Z) * k));
            }
            return positions.Count > 0;
        }
    }
}
