/*
 * Beam checks under Check_GB50017_2003: bending, shear, local stress, combined (discount) stress
 * and overall stability, each built on a design strength looked up from steel type and the
 * thickest plate m_dSectmaxT. Every override fills retResult through an ElementCheckDef clause
 * routine and, only on success, stores it in the base check list keyed by the result's own
 * iCheckType. The local and discount checks pass the model and element number so the routine can
 * read element data itself; stability picks its routine from m_bPushEle.
 */
using System.Runtime.InteropServices;

namespace Verification
{
    public class SHBeamCheck_STL2003 : SHBeamCheck
    {
        /// <summary>
        /// Fixes the steel code to Check_GB50017_2003 and the seismic code to Check_GB50981_2014
        /// regardless of caller.
        /// </summary>
        public SHBeamCheck_STL2003(verfiSHCheckManager checkManager, XmlCalModel calModel, int eleNo, XMLCalElementResult eleResult, double rigidValue,
            double netWCoeff, double ux, double uy, double fStrengthCoeff)
            : base(checkManager, calModel, eleNo, eleResult, rigidValue, netWCoeff, ux, uy, fStrengthCoeff,
             VerificationCode.Check_GB50017_2003, VerificationCode.Check_GB50981_2014)
        {
            
        }

        [return: MarshalAs(UnmanagedType.U1)] // tag_boolean is bool
        public override bool AntiMomentStrength(ref XMLCheckResult retResult)
        {
            // 235.0 is the value passed on if GetSteelStrength does not assign its ref argument.
            double dFlange = 235.0;
            CodeParameterDef.GetSteelStrength(m_eStlType, EnStrehType.STREH_TYPE_f, m_dSectmaxT, ref dFlange);
            bool bRet = ElementCheckDef.AntiMomentStrength_STL2003_4_1_1(m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces,
                m_sectionWrapper, ref m_checkParameters, dFlange, ref retResult, m_eSeismicCode, m_fStrengthCoeff);
            if (bRet)
            {
                AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
            }
            return bRet;
        }

        [return: MarshalAs(UnmanagedType.U1)] // tag_boolean is bool
        public override bool AntiShearStrength(ref XMLCheckResult retResult)
        {
            // Shear uses the fv strength type; its initial value 125.0 plays the same role as
            // 235.0 for bending.
            double dShare = 125.0;
            CodeParameterDef.GetSteelStrength(m_eStlType, EnStrehType.STREH_TYPE_fv, m_dSectmaxT, ref dShare);
            bool bRet = ElementCheckDef.AntiShearStrength_STL2003_4_1_2(m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces,
                m_sectionWrapper, ref m_checkParameters, dShare, ref retResult, m_eSeismicCode, m_fStrengthCoeff);
            if (bRet)
            {
                AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
            }
            return bRet;
        }

        [return: MarshalAs(UnmanagedType.U1)] // tag_boolean is bool
        public override bool LocalStressStrength(ref XMLCheckResult retResult)
        {
            double dFlange = 235.0;
            CodeParameterDef.GetSteelStrength(m_eStlType, EnStrehType.STREH_TYPE_f, m_dSectmaxT, ref dFlange);
            // Local stress needs no combination forces here: it is given the model and element
            // number instead, together with the section and the f strength.
            bool bRet = ElementCheckDef.LocalStressStrength_STL2003_4_1_3(m_calModel, m_eleNo, m_sectionWrapper, ref m_checkParameters,
                dFlange, ref retResult, m_eSeismicCode, m_fStrengthCoeff);
            if (bRet)
            {
                AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
            }
            return bRet;
        }

        [return: MarshalAs(UnmanagedType.U1)] // tag_boolean is bool
        public override bool DiscountStressRatio(ref XMLCheckResult retResult)
        {
            double dFlange = 235.0;
            CodeParameterDef.GetSteelStrength(m_eStlType, EnStrehType.STREH_TYPE_f, m_dSectmaxT, ref dFlange);
            // The combined-stress check takes both the model and element pair and the combination
            // forces, and routes its result to the same list as the other checks.
            bool bRet = ElementCheckDef.DiscountStressStrength_STL2003_4_1_4(m_calModel, m_eleNo, m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces,
                m_sectionWrapper, ref m_checkParameters, dFlange, ref retResult, m_eSeismicCode, m_fStrengthCoeff);
            if (bRet)
            {
                AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
            }
            return bRet;
        }

        [return: MarshalAs(UnmanagedType.U1)] // tag_boolean is bool
        public override bool CheckStability(ref XMLCheckResult retResult)
        {
            double dFlange = 235.0;
            CodeParameterDef.GetSteelStrength(m_eStlType, EnStrehType.STREH_TYPE_f, m_dSectmaxT, ref dFlange);
            bool bRet = false;
            // Push elements run clause 5.2.5 twice, once with the flag true and once false, adding
            // each successful result; the method then returns only the second call's outcome since
            // bRet is reassigned.
            if (m_bPushEle)
            {
                bRet = ElementCheckDef.CheckStability_STL2003_5_2_5(m_bPushEle, true, m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces,
                    m_sectionWrapper, ref m_checkParameters, dFlange, ref retResult, m_eSeismicCode, m_fStrengthCoeff);
                if (bRet)
                {
                    AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
                }
                // This call receives the same retResult the first call filled.
                bRet = ElementCheckDef.CheckStability_STL2003_5_2_5(m_bPushEle, false, m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces,
                    m_sectionWrapper, ref m_checkParameters, dFlange, ref retResult, m_eSeismicCode, m_fStrengthCoeff);
                if (bRet)
                {
                    AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
                }
            }
            else
            {
                // Other elements use clause 4.2.3 with the element length; the extra true argument
                // is passed unchanged to that routine.
                bRet = ElementCheckDef.CheckStability_STL2003_4_2_3(m_calModel, m_eleNo, m_fEleLength, m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces,
                    m_sectionWrapper, ref m_checkParameters, dFlange, ref retResult, true, m_eSeismicCode, m_fStrengthCoeff);
                if (bRet)
                {
                    AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
                }
            }
            return bRet;
        }

        [return: MarshalAs(UnmanagedType.U1)] // tag_boolean is bool
        public override bool CheckLocalStability(ref XMLCheckResult retResult)
        {
            bool bRet = false;

            return bRet;
        }
    }
}
