/*
 * Bolt checks under the 2017 steel code: pull and shear each compare combination forces against
 * one capacity precomputed by the base, Ntb_yk for pull and Nvb_yk for shear, and the combined
 * check receives both. Each override adds retResult to the base result list only when its
 * ElementCheckDef routine returns true, and base ExecChecking calls the combined check only after
 * pull and shear both succeed.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Verification
{
    public class SHBlotCheck_STL2017 : SHBlotCheck
    {
        /// <summary>
        /// The base receives Check_GB50017_2017 as its steel code whatever eStlCode holds.
        /// </summary>
        public SHBlotCheck_STL2017(verfiSHCheckManager checkManager, XMLSingleNodeInfo nodeinfo, XMLCalElementResult mainElementResult,
            double netWCoeff, Dictionary<int, XMLSectionForce> combSectionForces, verfiSectionWrapper mainSectionWrapper,
            Dictionary<int, verfiSectionWrapper> dictEleSectionWrapper, double dConnectAngle, VerificationCode eStlCode, VerificationCode eSeismicCode)
            : base(checkManager, nodeinfo, mainElementResult, netWCoeff, combSectionForces, mainSectionWrapper,
            dictEleSectionWrapper, dConnectAngle, VerificationCode.Check_GB50017_2017, eSeismicCode)
        {
            
        }

        [return: MarshalAs(UnmanagedType.U1)] // tag_boolean is bool
        public override bool PullStressStrength(ref XMLCheckResult retResult)
        {
            // Capacity already computed in InitCheckParameters as ftb_yk times dAe.
            double dValue = m_checkParameters.Ntb_yk;
            bool bResult = ElementCheckDef.CheckPullStress_JGJ145_2013_5_2_2(m_checkManager.GetLoadComboGroupInfo(),
                m_combSectionForces, m_checkParameters, dValue, ref retResult, m_eSeismicCode);
            if (bResult)
            {
                AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
            }
            return bResult;
        }

        [return: MarshalAs(UnmanagedType.U1)] // tag_boolean is bool
        public override bool ShearStressStrength(ref XMLCheckResult retResult)
        {
            // Shear capacity, computed in the base as fvb_yk times dA.
            double dValue = m_checkParameters.Nvb_yk;
            bool bResult = ElementCheckDef.CheckShearStress_JGJ145_2013_5_3_3(m_checkManager.GetLoadComboGroupInfo(),
                m_combSectionForces, m_checkParameters, dValue, ref retResult, m_eSeismicCode);
            if (bResult)
            {
                AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
            }
            return bResult;
        }

        [return: MarshalAs(UnmanagedType.U1)] // tag_boolean is bool
        public override bool DiscountStressStrength(ref XMLCheckResult retResult)
        {
            double dPullAbility = m_checkParameters.Ntb_yk;
            double dShareAbility = m_checkParameters.Nvb_yk;
            // Shear capacity is passed before pull capacity, the reverse of the local declaration
            // order; swapping them would mix the two.
            bool bResult = ElementCheckDef.CheckDiscountStress_SDL_2004_4_30_ExpandBlot(m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces,
                m_checkParameters, dShareAbility, dPullAbility, ref retResult, m_eSeismicCode);
            if (bResult)
            {
                AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
            }
            return bResult;
        }
    }
}
