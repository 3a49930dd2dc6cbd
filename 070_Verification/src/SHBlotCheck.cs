/*
 * Base for bolt connection checks at a single node: the constructor stores the node, main element
 * result, combination forces and section wrappers, then InitCheckParameters fills an
 * XMLBoltCheckParameters with bolt geometry, strengths and pull and shear capacities. ExecChecking
 * runs pull then shear and, only when both succeed, the combined (discount) check; derived classes
 * override those three methods, since here they all return false. Results accumulate in a
 * dictionary keyed by check type. Parameter setup depends on order: board thickness and bolt grade
 * come before the strength lookups, and the pull status is decided last from the combination
 * forces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Verification
{
    public class SHBlotCheck
    {
        public SHBlotCheck(verfiSHCheckManager checkManager, XMLSingleNodeInfo nodeinfo, XMLCalElementResult mainElementResult, 
            double netWCoeff, Dictionary<int, XMLSectionForce> combSectionForces, verfiSectionWrapper mainSectionWrapper,
            Dictionary<int, verfiSectionWrapper> dictEleSectionWrapper, double dConnectAngle, VerificationCode eStlCode, VerificationCode eSeismicCode)
        {
            m_checkManager = checkManager;
            
            m_pNodeInfo = nodeinfo;
            m_eleResult = mainElementResult;
            m_eStlCode = eStlCode;
            m_eSeismicCode = eSeismicCode;
            m_NetWCoeff = netWCoeff;
            m_combSectionForces = combSectionForces;
            m_mainSectionWrapper = mainSectionWrapper;
            m_dictEleSectionWrapper = dictEleSectionWrapper;
            m_CheckResultList = new Dictionary<verfiCheckType, XMLCheckResult>();

            // Created here so InitCheckParameters writes into it; the connection angle is stored
            // first and is not touched by that setup.
            m_checkParameters = new XMLBoltCheckParameters();
            m_checkParameters.dConnectAngle = dConnectAngle;
            
            InitCheckParameters();
        }

        public verfiSHCheckManager GetCheckManager()
        {
            return m_checkManager;
        }

        /// <summary>
        /// Inserts or replaces: a second result with the same check type overwrites the first, so
        /// each type keeps only its latest result. Rebuilds the dictionary if it has been set to
        /// null.
        /// </summary>
        public void AddToCheckResultList(verfiCheckType checkType, XMLCheckResult result)
        {
            if (m_CheckResultList == null)
            {
                m_CheckResultList = new Dictionary<verfiCheckType, XMLCheckResult>();
            }

            if (!m_CheckResultList.ContainsKey(checkType))
            {
                m_CheckResultList.Add(checkType, result);
            }
            else
            {
                m_CheckResultList[checkType] = result;
            }
        }

        public Dictionary<verfiCheckType, XMLCheckResult> GetCheckResultList()
        {
            return m_CheckResultList;
        }

        [return: MarshalAs(UnmanagedType.U1)] // tag_boolean is bool
        public virtual bool ExecChecking()
        {
            bool bPull = false;
            bool bShear = false;
            // The same result variable is handed to all three checks in turn.
            XMLCheckResult result = default(XMLCheckResult);
            bPull = PullStressStrength(ref result);
            bShear = ShearStressStrength(ref result);
            // In this base class both checks return false, so the combined check runs only in
            // derived classes that make both succeed.
            if (bPull && bShear)
            {
                DiscountStressStrength(ref result);
            }
            // Returns true regardless of individual outcomes; failures show only as missing
            // entries in the result list.
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)] // tag_boolean is bool
        public virtual bool PullStressStrength(ref XMLCheckResult retResult)
        {
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)] // tag_boolean is bool
        public virtual bool ShearStressStrength(ref XMLCheckResult retResult)
        {
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)] // tag_boolean is bool
        public virtual bool DiscountStressStrength(ref XMLCheckResult retResult)
        {
            return false;
        }

        public XMLBoltCheckParameters GetCheckParameters()
        {
            return m_checkParameters;
        }

        protected void InitCheckParameters()
        {
            // Grade A is the default; a BoltGrade below 4 switches to grade C, e.g. 3 gives C
            // while 4 gives A.
            m_enComBoltGrade = EnCommonBoltGrade.COMMON_BOLT_GRADE_A;
            if (m_pNodeInfo.Bolt.BoltGrade < 4)
            {
                m_enComBoltGrade = EnCommonBoltGrade.COMMON_BOLT_GRADE_C;
            }

            // Steel type is derived from the main section's yield strength; it also feeds the
            // check parameters below unless a board supplies its own.
            m_eStlType = CodeParameterDef.GetSteelType(m_mainSectionWrapper.MechanicalData.YieldStrength);

            m_dGama0 = CodeParameterDef.Gamma0_ExpandBlot(EnSafetyClass.SAFETY_CLASS_2, false);
            // Thickest plate of the section, e.g. Tf 12 and Tw 8 give 12.
            m_dSectmaxT = System.Math.Max(m_mainSectionWrapper.SectionData.Tf, m_mainSectionWrapper.SectionData.Tw);

            GetConnectionBoardThick();
            m_checkParameters.dGama0 = m_dGama0;
            // Reset to false here; InitPullStatus at the end may set it true.
            m_checkParameters.bPullStatus = false;
            m_checkParameters.dD = m_pNodeInfo.Bolt.dD;
            m_checkParameters.iBoltType = m_pNodeInfo.Bolt.BoltType;
            m_checkParameters.iBoltGrade = m_pNodeInfo.Bolt.BoltGrade;
            m_checkParameters.iCommonBoltGrade = (int)m_enComBoltGrade;
            m_checkParameters.iStlType = (int)m_eStlType;
            // A connection board's steel type overrides the section-derived one for the bolt
            // strength lookups.
            if (m_pNodeInfo.Board != null)
            {
                m_checkParameters.iStlType = m_pNodeInfo.Board.iStlType;
            }
            m_checkParameters.bOverlapConnect = false;
            // connectionType 2 marks an overlap connection; any other value leaves it false.
            if (m_pNodeInfo.connectionType == 2)
            {
                m_checkParameters.bOverlapConnect = true;
            }

            // Hole and effective diameters and areas all derive from dD, which must be set above
            // first.
            m_checkParameters.dD0 = BlotUtil.GetD0(m_checkParameters.dD);
            m_checkParameters.dDe = BlotUtil.GetDe(m_checkParameters.dD);
            m_checkParameters.dA = BlotUtil.GetA(m_checkParameters.dD);
            m_checkParameters.dAe = BlotUtil.GetAe(m_checkParameters.dD);
            // The three design strengths use the bolt type, grade and steel type stored just
            // above, so those assignments must precede these lookups.
            m_checkParameters.ftb = BlotUtil.GetBoltStrength((EnBoltType)m_checkParameters.iBoltType, (EnBoltGrade)m_checkParameters.iBoltGrade,
                (EnStlType)m_checkParameters.iStlType, EnStrehType.STREH_TYPE_ftb, m_enComBoltGrade, EnElemCategory.ELEM_Cate_NonStructure);
            m_checkParameters.fvb = BlotUtil.GetBoltStrength((EnBoltType)m_checkParameters.iBoltType, (EnBoltGrade)m_checkParameters.iBoltGrade,
                (EnStlType)m_checkParameters.iStlType, EnStrehType.STREH_TYPE_fvb, m_enComBoltGrade, EnElemCategory.ELEM_Cate_NonStructure);
            m_checkParameters.fcb = BlotUtil.GetBoltStrength((EnBoltType)m_checkParameters.iBoltType, (EnBoltGrade)m_checkParameters.iBoltGrade,
                (EnStlType)m_checkParameters.iStlType, EnStrehType.STREH_TYPE_fcb, m_enComBoltGrade, EnElemCategory.ELEM_Cate_NonStructure);

            m_checkParameters.ftb_yk = BlotUtil.GetBoltStrength((EnBoltType)m_checkParameters.iBoltType, (EnBoltGrade)m_checkParameters.iBoltGrade,
                (EnStlType)m_checkParameters.iStlType, EnStrehType.STREH_TYPE_ftb_yk, m_enComBoltGrade, EnElemCategory.ELEM_Cate_NonStructure);
            m_checkParameters.dGamaNFactor_yk = 1.0;
            // Pull capacity is strength times effective area divided by a factor of 1.0, e.g. 400
            // times 100 gives 40000 in the units of those inputs.
            double sigma_yk = m_checkParameters.ftb_yk * m_checkParameters.dAe;
            m_checkParameters.Ntb_yk = sigma_yk / m_checkParameters.dGamaNFactor_yk;
            m_checkParameters.fvb_yk = BlotUtil.GetBoltStrength((EnBoltType)m_checkParameters.iBoltType, (EnBoltGrade)m_checkParameters.iBoltGrade,
                (EnStlType)m_checkParameters.iStlType, EnStrehType.STREH_TYPE_fvb_yk, m_enComBoltGrade, EnElemCategory.ELEM_Cate_NonStructure);
            m_checkParameters.dGamaVFactor_yk = 1.0;
            // Shear capacity uses the gross area dA instead of dAe, with the same unit factor.
            double tao_yk = m_checkParameters.fvb_yk * m_checkParameters.dA;
            m_checkParameters.Nvb_yk = tao_yk / m_checkParameters.dGamaVFactor_yk;

            NodeLayout bolLayout = m_pNodeInfo.Bolt.BoltLayout;
            m_checkParameters.BoltLayout = bolLayout;

            // Must run last because it only ever raises bPullStatus from the false set above.
            InitPullStatus();
        }

        protected void GetConnectionBoardThick()
        {
            // Board Height when a board exists, otherwise the main section's web thickness Tw.
            m_t2 = 0;
            if (m_pNodeInfo.Board != null)
            {
                m_t2 = m_pNodeInfo.Board.Height;
            }
            else
            {
                m_t2 = m_mainSectionWrapper.SectionData.Tw;
            }
        }

        protected void InitPullStatus()
        {
            List<LoadComboGroupInfo> loadcombs = m_checkManager.GetLoadComboGroupInfo();
            if (loadcombs != null)
            {
                // Builds per-combination section forces from the element's load case results, then
                // finds the combination with the largest axis force.
                Dictionary<int, List<XMLSectionForce>> dictCombSecForce = LoadCaseUtil.GenerateCombSectionForceList(loadcombs, m_eleResult.CalLoadCaseResults);
                int nSLoadCombNo = -1;
                int nELoadCombNo = -1;
                double dIndexValue = 0.0;
                if (LoadCaseUtil.GetMaxAxisForceComboSectionForce(dictCombSecForce, ref nSLoadCombNo, ref nELoadCombNo, ref dIndexValue))
                {
                    // Only an index value above 1e-7 counts as pull; zero, negative or tiny values
                    // leave bPullStatus false, as does a null combination list.
                    if (dIndexValue > 0.0000001)
                    {
                        m_checkParameters.bPullStatus = true;
                    }
                }
            }
        }

        protected verfiSHCheckManager m_checkManager;
        protected XMLCalElementResult m_eleResult;
        protected double m_NetWCoeff;
        protected VerificationCode m_eStlCode;
        protected VerificationCode m_eSeismicCode;
        protected Dictionary<int, XMLSectionForce> m_combSectionForces;
        protected Dictionary<verfiCheckType, XMLCheckResult> m_CheckResultList;
        protected XMLSingleNodeInfo m_pNodeInfo;
        protected verfiSectionWrapper m_mainSectionWrapper;
        protected Dictionary<int, verfiSectionWrapper> m_dictEleSectionWrapper;

        protected double m_dGama0;
        protected EnStlType m_eStlType;
        protected double m_dSectmaxT;

        /// <summary>
        /// Connection plate thickness set by GetConnectionBoardThick.
        /// </summary>
        protected double m_t2;
        protected XMLBoltCheckParameters m_checkParameters;
        protected EnCommonBoltGrade m_enComBoltGrade;
    }
}
