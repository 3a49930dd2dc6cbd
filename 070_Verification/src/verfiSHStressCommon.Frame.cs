using System;

namespace Verification
{
    /// <summary>
    /// Frame geometry used by the member checks: element length, beam or column, and the beam
    /// stiffness meeting a column end.
    /// </summary>
    public partial class verfiSHStressCommon
    {
        /// <summary>Distance between the element's end nodes, in the model's length unit.</summary>
        public static double CalcElementLength(XmlCalModel calModel, int eleNo)
        {
            XmlCalModelElement element = calModel.m_calElements[eleNo];
            double dx = element.EndNodeData.dX - element.StartNodeData.dX;
            double dy = element.EndNodeData.dY - element.StartNodeData.dY;
            double dz = element.EndNodeData.dZ - element.StartNodeData.dZ;
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        /// <summary>
        /// A beam is a horizontal element: its ends differ in height by less than 1/1000 of its
        /// length. Vertical and inclined elements are checked as columns.
        /// </summary>
        public static bool IsBeamMember(XmlCalModelElement element)
        {
            double dx = element.EndNodeData.dX - element.StartNodeData.dX;
            double dy = element.EndNodeData.dY - element.StartNodeData.dY;
            double dz = element.EndNodeData.dZ - element.StartNodeData.dZ;
            double length = Math.Sqrt(dx * dx + dy * dy + dz * dz);
            return Math.Abs(dz) <= length * 0.001;
        }

        /// <summary>
        /// Sum of I/L of the beams, other than the column eleNo, that meet at node nodeNo; iDir
        /// picks Iy (0) or Iz as in GetColumn_K1_K2.
        /// </summary>
        private static double Find_AllBeamK_In_Frame(XmlCalModel calModel, XMLCalModelResult calResult, System.Collections.Generic.List<LoadComboGroupInfo> partFactorGroup, int eleNo, int iDir, int nodeNo)
        {
            double sumK = 0;
            for (int i = 0; i < calModel.m_calElements.Count; i++)
            {
                XmlCalModelElement beam = calModel.m_calElements[i];
                if (i == eleNo || (beam.StartNode != nodeNo && beam.EndNode != nodeNo) || !IsBeamMember(beam))
                {
                    continue;
                }

                double dI = iDir == 0 ? beam.CalSteel.SectionData.Iy : beam.CalSteel.SectionData.Iz;
                sumK += dI / CalcElementLength(calModel, i);
            }

            return sumK;
        }
    }
}
