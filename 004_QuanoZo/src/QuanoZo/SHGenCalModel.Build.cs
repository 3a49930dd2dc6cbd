using System;
using System.Collections.Generic;
using System.Linq;
using BrabeRex;
using ZalveZo;

namespace QuanoZo
{
    partial class CalModelElementLocal
    {
        public ElementData BusiEle;
    }

    partial class SHGenCalModel
    {
        private List<ElementData> m_busEleList;
        private List<MEPLoad> m_mepLoadList;

        /// <summary>
        /// Registers the members' end nodes (ends within 5 mm are one node, a fixed end fixes it),
        /// sorts the members by direction, marks on each member every node that lies on it, and
        /// gives each load to the member nearest to it.
        /// </summary>
        private void InitModel(List<SHInstance> shList, List<ElementData> busiEles)
        {
            HoriElements = new List<CalModelElementLocal>();
            VertiElements = new List<CalModelElementLocal>();
            ObliqueElements = new List<CalModelElementLocal>();
            SpaceElements = new List<CalModelElementLocal>();
            OriginalAllElements = new List<CalModelElementLocal>();
            foreach (ElementData ele in busiEles)
            {
                var local = new CalModelElementLocal(StressCalLogic.GetElementDirType(ele.StartNode.NodePos, ele.EndNode.NodePos));
                local.BusiEle = ele;
                local.OriStartNode = ele.StartNode;
                local.OriEndNode = ele.EndNode;
                local.AddNodeIndex(ZalveZo.Module1.FindOrAddNode(ele.StartNode, m_nodeList));
                local.AddNodeIndex(ZalveZo.Module1.FindOrAddNode(ele.EndNode, m_nodeList));
                switch (local.ElementDir)
                {
                    case ElementDiretion.HoriEle: HoriElements.Add(local); break;
                    case ElementDiretion.VertiEle: VertiElements.Add(local); break;
                    case ElementDiretion.ObliqueEle: ObliqueElements.Add(local); break;
                    default: SpaceElements.Add(local); break;
                }
                OriginalAllElements.Add(local);
            }
            foreach (var local in OriginalAllElements)
                for (int i = 0; i < m_nodeList.Count; i++)
                    if (DistanceToMember(local, m_nodeList[i].NodePos) <= 5.0)
                        local.AddNodeIndex(i);
            for (int k = 0; k < m_mepLoadList.Count; k++)
            {
                CalModelElementLocal nearest = OriginalAllElements
                    .Where(e => !e.BusiEle.IsVirtualEle())
                    .OrderBy(e => DistanceToMember(e, m_mepLoadList[k].LoadPos)).FirstOrDefault();
                if (nearest != null)
                    nearest.LoadIndexs.Add(k);
            }
        }

        /// <summary>
        /// The calculation model: the nodes, one calculation element for each stretch of a member
        /// between two of its nodes (numbered from 1, as the stress dialog lists them), and the
        /// loads, each on the stretch its position falls in.
        /// </summary>
        public CalculationModel GetCalculationModel()
        {
            var model = new CalculationModel();
            for (int i = 0; i < m_nodeList.Count; i++)
                model.m_nodeList.Add(i, m_nodeList[i]);
            for (int k = 0; k < m_mepLoadList.Count; k++)
                model.m_mepLoadList.Add(k, m_mepLoadList[k]);
            var members = new List<CalModelElementLocal>(OriginalAllElements);
            members.Sort(new f.ElementSortComparer());
            foreach (var local in members)
            {
                List<int> nodes = local.NodeIndexs.OrderBy(i => Along(local, m_nodeList[i].NodePos)).ToList();
                for (int n = 0; n + 1 < nodes.Count; n++)
                {
                    var calEle = new CalModelElement { StartNode = nodes[n], EndNode = nodes[n + 1], BusiEle = local.BusiEle };
                    double t0 = Along(local, m_nodeList[nodes[n]].NodePos), t1 = Along(local, m_nodeList[nodes[n + 1]].NodePos);
                    foreach (int k in local.LoadIndexs)
                    {
                        double t = Along(local, m_mepLoadList[k].LoadPos);
                        // A load on a node between two stretches goes to the first of them only.
                        if (ZalveZo.Module1.IsInInterval(t0, t1, t) && !model.m_calElements.Values.Any(e => e.LoadIndexs.Contains(k)))
                            calEle.LoadIndexs.Add(k);
                    }
                    model.m_calElements.Add(model.m_calElements.Count + 1, calEle);
                }
            }
            return model;
        }

        /// <summary>Distance of pt along the member from its start, in the member's length units.</summary>
        private static double Along(CalModelElementLocal ele, Point3D pt)
        {
            Point3D s = ele.OriStartNode.NodePos, e = ele.OriEndNode.NodePos;
            double dx = e.X - s.X, dy = e.Y - s.Y, dz = e.Z - s.Z;
            double len = Math.Sqrt(dx * dx + dy * dy + dz * dz);
            return len == 0 ? 0 : ((pt.X - s.X) * dx + (pt.Y - s.Y) * dy + (pt.Z - s.Z) * dz) / len;
        }

        private static double DistanceToMember(CalModelElementLocal ele, Point3D pt)
        {
            Point3D s = ele.OriStartNode.NodePos, e = ele.OriEndNode.NodePos;
            double dx = e.X - s.X, dy = e.Y - s.Y, dz = e.Z - s.Z;
            double len = Math.Sqrt(dx * dx + dy * dy + dz * dz);
            double t = Math.Max(0, Math.Min(len, Along(ele, pt)));
            double f = len == 0 ? 0 : t / len;
            double px = s.X + f * dx - pt.X, py = s.Y + f * dy - pt.Y, pz = s.Z + f * dz - pt.Z;
            return Math.Sqrt(px * px + py * py + pz * pz);
        }
    }
}
