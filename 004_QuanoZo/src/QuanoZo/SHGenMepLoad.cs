/*
 * Stores the inputs for a load calculation over a list of SHInstance objects. The constructor
 * keeps the caller's list itself rather than a copy, along with the friction coefficient, the
 * seismic switch and the seismic factor. It also creates two empty string-keyed lookup tables.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Resources;

using BrabeRex;

namespace QuanoZo
{
    /// <summary>
    /// 计算管道/风管/电气荷载类(包含力学信息：内部介质、外部介质、集 中恒载、工作压力、导热系数等）
    /// </summary>
    public partial class SHGenMepLoad
    {
        private List<SHInstance> m_shList = null;
        private Dictionary<string, XMLMaterial> m_dicMaterialName = null;
        private Dictionary<string, XMLDefaDenTem> m_dicMaterialSetting = null;
        /// <summary>
        /// The constructor does not assign these three tables, so they stay null until some other
        /// code sets them.
        /// </summary>
        private Dictionary<string, List<XMLMaterial>> m_dicTypeMatrialList = null;
        private Dictionary<string, XMLElectricalUnitMass> m_dicElectricalUnitMassList = null;
        private Dictionary<string, XMLDuctThickness> m_dicDuctThicknessList = null;
        private double m_FrictionCoeff;
        private double m_SeismicFactor;
        private bool m_bSeismicCal;
        public SHGenMepLoad(List<SHInstance> shList, double dFrictionCoeff, bool bSeismicCal, double dSeismicFactor)
        {
            m_shList = shList;
            m_dicMaterialName = new Dictionary<string, XMLMaterial>();
            m_dicMaterialSetting = new Dictionary<string, XMLDefaDenTem>();
            m_FrictionCoeff = dFrictionCoeff;
            m_bSeismicCal = bSeismicCal;
            m_SeismicFactor = dSeismicFactor;
        }
    }
}
