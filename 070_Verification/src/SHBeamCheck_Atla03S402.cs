/*
 * Beam bending and shear checks for the 03S402 rule set, each looking up a steel design strength
 * from steel type and thickest plate, then handing it with the combination forces to the matching
 * ElementCheckDef routine. A result enters the check list only when the routine reports success,
 * and that success flag is returned.
 */
using System.Runtime.InteropServices;

namespace Verification
{
    public class SHBeamCheck_Atla03S402 : SHBeamCheck
    {
        /// <summary>
        /// Selects Check_03S402 with the GB50981_2014 seismic code for the base.
        /// </summary>
        public SHBeamCheck_Atla03S402(verfiSHCheckManager checkManager, XmlCalModel calModel, int eleNo, XMLCalElementResult eleResult, double rigidValue,
            double netWCoeff, double ux, double uy, double fStrengthCoeff)
            : base(checkManager, calModel, eleNo, eleResult, rigidValue, netWCoeff, ux, uy, fStrengthCoeff,
             VerificationCode.Check_03S402, VerificationCode.Check_GB50981_2014)
        {
            
        }

        [return: MarshalAs(UnmanagedType.U1)] // tag_boolean is bool
        public override bool AntiMomentStrength(ref XMLCheckResult retResult)
        {
            // Initialized before the by-ref lookup; if GetSteelStrength leaves it unassigned,
            // 235.0 is what the check receives.
            double dFlange = 235.0;
            CodeParameterDef.GetSteelStrength(m_eStlType, EnStrehType.STREH_TYPE_f, m_dSectmaxT, ref dFlange);
            bool bRet = ElementCheckDef.AntiMomentStrength_Atlas03S402_4_3_4_A(m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces,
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
            // Same pattern for shear, but with the fv strength type and 125.0 as the starting
            // value.
            double dShare = 125.0;
            CodeParameterDef.GetSteelStrength(m_eStlType, EnStrehType.STREH_TYPE_fv, m_dSectmaxT, ref dShare);
            bool bRet = ElementCheckDef.AntiShearStrength_Atlas03S402_4_3_4_B(m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces,
                m_sectionWrapper, ref m_checkParameters, dShare, ref retResult, m_eSeismicCode, m_fStrengthCoeff);
            if (bRet)
            {
                AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
            }
            return bRet;
        }
    }
}
