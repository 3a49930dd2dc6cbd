/*
 * Beam strength checks that measure combined section forces against the section's own allowable
 * stresses rather than a steel strength looked up by grade. Both overrides pass the allowable
 * value into the same bending and shear routines used by the 2003 steel check, and record a result
 * only when the routine succeeds.
 */
using System.Runtime.InteropServices;

namespace Verification
{
    public class SHBeamCheck_AllowStress : SHBeamCheck
    {
        /// <summary>
        /// Passes Check_AllowStress as the steel code and Check_GB50981_2014 as the seismic code to
        /// the base, which holds the forces, section and parameters used below.
        /// </summary>
        public SHBeamCheck_AllowStress(verfiSHCheckManager checkManager, XmlCalModel calModel, int eleNo, XMLCalElementResult eleResult, double rigidValue,
            double netWCoeff, double ux, double uy, double fStrengthCoeff)
            : base(checkManager, calModel, eleNo, eleResult, rigidValue, netWCoeff, ux, uy, fStrengthCoeff,
             VerificationCode.Check_AllowStress, VerificationCode.Check_GB50981_2014)
        {
            
        }

        [return: MarshalAs(UnmanagedType.U1)] // tag_boolean is bool
        public override bool AntiMomentStrength(ref XMLCheckResult retResult)
        {
            double allowAxisA = m_sectionWrapper.MechanicalData.AllowableAxisStress;
            bool bRet = ElementCheckDef.AntiMomentStrength_STL2003_4_1_1(m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces,
                m_sectionWrapper, ref m_checkParameters, allowAxisA, ref retResult, m_eSeismicCode, m_fStrengthCoeff);
            if (bRet)
            {
                AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
            }
            return bRet;
        }

        [return: MarshalAs(UnmanagedType.U1)] // tag_boolean is bool
        public override bool AntiShearStrength(ref XMLCheckResult retResult)
        {
            // Shear uses AllowableShearStress, the counterpart of the axis value used for bending.
            double allowShearA = m_sectionWrapper.MechanicalData.AllowableShearStress;
            bool bRet = ElementCheckDef.AntiShearStrength_STL2003_4_1_2(m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces,
                m_sectionWrapper, ref m_checkParameters, allowShearA, ref retResult, m_eSeismicCode, m_fStrengthCoeff);
            if (bRet)
            {
                AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
            }
            return bRet;
        }
    }
}
