/*
 * Beam checks under Check_GB50017_2017 for bending, shear, local stress, combined stress and
 * overall stability. Each override looks up a design strength for m_eStlType at thickness
 * m_dSectmaxT, calls the clause routine in ElementCheckDef with the load combination groups from
 * the check manager, and adds retResult to the base check list only when that routine returns
 * true. Stability depends on m_bPushEle, choosing between a two-pass clause 8.2.5 check and a
 * length-based clause 6.2.3 check.
 */
using System.Runtime.InteropServices;

namespace Verification
{
    public class SHBeamCheck_STL2017 : SHBeamCheck
    {
        /// <summary>
        /// Hands the base the 2017 steel code and the GB50981_2014 seismic code; all other
        /// arguments pass through unchanged.
        /// </summary>
        public SHBeamCheck_STL2017(verfiSHCheckManager checkManager, XmlCalModel calModel, int eleNo, XMLCalElementResult eleResult, double rigidValue,
            double netWCoeff, double ux, double uy, double fStrengthCoeff)
            : base(checkManager, calModel, eleNo, eleResult, rigidValue, netWCoeff, ux, uy, fStrengthCoeff,
             VerificationCode.Check_GB50017_2017, VerificationCode.Check_GB50981_2014)
        {
            
        }

        [return: MarshalAs(UnmanagedType.U1)] // tag_boolean is bool
        public override bool AntiMomentStrength(ref XMLCheckResult retResult)
        {
            // Bending strength f: 235.0 remains only if the ref lookup leaves it untouched.
            double dFlange = 235.0;
            CodeParameterDef.GetSteelStrength(m_eStlType, EnStrehType.STREH_TYPE_f, m_dSectmaxT, ref dFlange);
            // The combination groups are fetched from the manager on each call rather than kept in
            // this class.
            bool bRet = ElementCheckDef.AntiMomentStrength_STL2017_6_1_1(m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces,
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
            // Shear uses the fv type with 125.0 as its starting value, then clause 6.1.3.
            double dShare = 125.0;
            CodeParameterDef.GetSteelStrength(m_eStlType, EnStrehType.STREH_TYPE_fv, m_dSectmaxT, ref dShare);
            bool bRet = ElementCheckDef.AntiShearStrength_STL2017_6_1_3(m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces,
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
            // Clause 6.1.4 works from the model and element number rather than combination forces.
            bool bRet = ElementCheckDef.LocalStressStrength_STL2017_6_1_4(m_calModel, m_eleNo, m_sectionWrapper, ref m_checkParameters,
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
            // Clause 6.1.5 gets both the element identity and the combination forces, plus the f
            // strength.
            bool bRet = ElementCheckDef.DiscountStressStrength_STL2017_6_1_5(m_calModel, m_eleNo, m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces,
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
            // Push elements: clause 8.2.5 runs once with the second flag true and once false, each
            // success recorded separately.
            if (m_bPushEle)
            {
                bRet = ElementCheckDef.CheckStability_STL2017_8_2_5(m_bPushEle, true, m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces,
                    m_sectionWrapper, ref m_checkParameters, dFlange, ref retResult, m_eSeismicCode, m_fStrengthCoeff);
                if (bRet)
                {
                    AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
                }
                // bRet is overwritten here, so the return value speaks for this second pass only;
                // retResult carries over from the first call.
                bRet = ElementCheckDef.CheckStability_STL2017_8_2_5(m_bPushEle, false, m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces,
                    m_sectionWrapper, ref m_checkParameters, dFlange, ref retResult, m_eSeismicCode, m_fStrengthCoeff);
                if (bRet)
                {
                    AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
                }
            }
            else
            {
                // Other elements use clause 6.2.3 with element length m_fEleLength and a true flag
                // forwarded unchanged.
                bRet = ElementCheckDef.CheckStability_STL2017_6_2_3(m_calModel, m_eleNo, m_fEleLength, m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces,
                    m_sectionWrapper, ref m_checkParameters, dFlange, ref retResult, true, m_eSeismicCode, m_fStrengthCoeff);
                if (bRet)
                {
                    AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
                }
            }
            return bRet;
        }
    }
}
