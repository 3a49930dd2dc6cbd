using System.Collections.Generic;
using BrabeRex;

namespace QuanoZo
{
    public partial class CalShInstanceModel
    {
        public CalShInstanceModel(SHInstance sh)
        {
            m_sh = sh;
        }

        /// <summary>
        /// One calculation element per member of the support's family model (its 3D model buffer,
        /// read by the geometry kernel): its axis from start to end, the steel of its part and the
        /// part number. False when the model holds no member.
        /// </summary>
        public unsafe bool GetBusiModel(ref List<ElementData> eles)
        {
            if (!ZalveZo.Module1.LoadFamilyModel(m_cQmodelRfa, m_sh.FamilyData.QmodelBufferfor3D))
                return false;
            int count = ZalveZo.Module1.QmodelRfaMemberCount(m_cQmodelRfa);
            if (count <= 0)
                return false;
            double* start = stackalloc double[3];
            double* end = stackalloc double[3];
            for (int i = 0; i < count; i++)
            {
                int partNo = ZalveZo.Module1.QmodelRfaMember(m_cQmodelRfa, i, start, end);
                var ele = new ElementData
                {
                    StartNode = new NodeData(new Point3D(start[0], start[1], start[2]), false, null),
                    EndNode = new NodeData(new Point3D(end[0], end[1], end[2]), false, null),
                    HostSH = m_sh,
                };
                ele.PartNoList.Add(partNo);
                SHSteel steel;
                var spec = m_sh.GetSubPartSpecPP(partNo);
                if (spec != null && m_ShSteelList.TryGetValue(spec.Specification, out steel))
                    ele.SteelData = steel;
                eles.Add(ele);
            }
            return true;
        }
    }
}
