using System.Collections.Generic;

using BrabeRex;
using CheckType = Verification.verfiCheckType;
using CheckResult = Verification.XMLCheckResult;

namespace QuanoZo
{
    public partial class SHMemberCheck
    {
        public CalculationModel m_calModel;
        public int m_eleNo;
        public BrabeRex.ElementCalResult m_eleResult;
        public double m_fEleLength;
        public double m_NetWCoeff;
        public SHSectionWrapper m_sectionWrapper;
        public List<Dictionary<SHLoadCaseNo, double>> m_partFactorGroups;
        public MemberType m_memberType;
        public double m_deflectionLimit; // 构件的最大挠度
        public double m_slenderPullLimit; // 构件的拉杆长细比限值
        public double m_slenderPushLimit; // 构件的压杆长细比限值
        public double m_RigidValue;  // 构件的刚体位移限值

        // Element Displacement in the Local Coordinate System
        public double m_ux; // Element Displacement in the Local x-Direction  
        public double m_uy; // Element Displacement in the Local y-Direction

        private Dictionary<int, List<SectionForce>> m_combSectionForces;  // int : 组合工况代号
        private Dictionary<CheckType, CheckResult> m_CheckResultList;
        
        /// <summary>
        /// Wraps the section of element eleNo, which must exist in calModel.m_calElements.
        /// </summary>
        public SHMemberCheck(CalculationModel calModel, int eleNo, BrabeRex.ElementCalResult eleResult,
             MemberType memberType, double rigidValue, double netWCoeff, List<Dictionary<SHLoadCaseNo, double>> partFactorGroups)
        {
            m_calModel = calModel;
            m_eleNo = eleNo;
            m_eleResult = eleResult;
            // The wrapper is built with the coefficient passed by the caller, so its net values
            // reflect any section weakening.
            m_NetWCoeff = netWCoeff;  //净截面系数由调用方传入
            m_sectionWrapper = new SHSectionWrapper(calModel.m_calElements[eleNo].BusiEle.SteelData,m_NetWCoeff);
            m_CheckResultList = new Dictionary<CheckType, CheckResult>();
            m_RigidValue = rigidValue;
            m_memberType = memberType;
            m_partFactorGroups = partFactorGroups;
            // Runs last, once the model and element number are stored.
            InitElementLength();
        }
    }
}
