/*
 * Beam checks for the 18R4172 rule set covering bending, shear and overall stability. Each check
 * looks up a steel strength from m_eStlType and m_dSectmaxT, runs the clause routine on the
 * combination forces held by the base, and adds the result under its own check type when the
 * routine succeeds. Stability splits on m_bPushEle: such elements run one routine twice with its
 * flag set true then false, while other elements use a length-based routine that also takes the
 * model and element number.
 */
using System.Runtime.InteropServices;

namespace Verification
{
    public class SHBeamCheck_Atla18R4172 : SHBeamCheck
    {
        public SHBeamCheck_Atla18R4172(verfiSHCheckManager checkManager, XmlCalModel calModel, int eleNo, XMLCalElementResult eleResult, double rigidValue,
            double netWCoeff, double ux, double uy, double fStrengthCoeff)
            : base(checkManager, calModel, eleNo, eleResult, rigidValue, netWCoeff, ux, uy, fStrengthCoeff,
             VerificationCode.Check_18R4172, VerificationCode.Check_GB50981_2014)
        {
            
        }

        [return: MarshalAs(UnmanagedType.U1)] // tag_boolean is bool
        public override bool AntiMomentStrength(ref XMLCheckResult retResult)
        {
            // Starts at 235.0 and is overwritten by GetSteelStrength through ref when it assigns a
            // value.
            double dFlange = 235.0;
            CodeParameterDef.GetSteelStrength(m_eStlType, EnStrehType.STREH_TYPE_f, m_dSectmaxT, ref dFlange);
            bool bRet = ElementCheckDef.AntiMomentStrength_Atlas18R4172_5_5_2_1(m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces,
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
            // Shear reads the fv strength instead of f; 125.0 stays only if the lookup does not
            // assign.
            double dShare = 125.0;
            CodeParameterDef.GetSteelStrength(m_eStlType, EnStrehType.STREH_TYPE_fv, m_dSectmaxT, ref dShare);
            bool bRet = ElementCheckDef.AntiShearStrength_Atlas18R4172_5_5_2_3(m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces,
                m_sectionWrapper, ref m_checkParameters, dShare, ref retResult, m_eSeismicCode, m_fStrengthCoeff);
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
            if (m_bPushEle)
            {
                bRet = ElementCheckDef.CheckStability_Atlas18R4172_5_5_2_2(m_bPushEle, true, m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces,
                    m_sectionWrapper, ref m_checkParameters, dFlange, ref retResult, m_eSeismicCode, m_fStrengthCoeff);
                if (bRet)
                {
                    AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
                }
                // retResult is reused, so after this call it holds the second result, and bRet
                // reflects only this second run whatever the first one returned.
                bRet = ElementCheckDef.CheckStability_Atlas18R4172_5_5_2_2(m_bPushEle, false, m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces,
                    m_sectionWrapper, ref m_checkParameters, dFlange, ref retResult, m_eSeismicCode, m_fStrengthCoeff);
                if (bRet)
                {
                    AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
                }
            }
            else
            {
                bRet = ElementCheckDef.CheckStability_Atlas18R4172_5_5_2_4(m_calModel, m_eleNo, m_fEleLength, m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces,
                    m_sectionWrapper, ref m_checkParameters, dFlange, ref retResult, m_eSeismicCode, m_fStrengthCoeff);
                if (bRet)
                {
                    AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
                }
            }
            return bRet;
        }
    }
}
