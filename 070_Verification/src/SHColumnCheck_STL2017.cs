/*
 * Column check variant for GB50017-2017 that overrides section strength and stability. In each
 * override the design strength is looked up for the steel type and thickness, the clause in
 * ElementCheckDef runs on the combination group, combined section forces and section wrapper, and
 * a true return adds retResult to the result list.
 */
namespace Verification
{
    /// <summary>
    /// Column (compression and bending) check to GB50017-2017: strength 8.1.1, stability 8.2.5, slenderness.
    /// </summary>
    public class SHColumnCheck_STL2017 : SHColumnCheck
    {
        public SHColumnCheck_STL2017(verfiSHCheckManager checkManager, XmlCalModel calModel, int eleNo, XMLCalElementResult eleResult, double rigidValue,
            double netWCoeff, double ux, double uy, double fStrengthCoeff)
            : base(checkManager, calModel, eleNo, eleResult, rigidValue, netWCoeff, ux, uy, fStrengthCoeff,
             VerificationCode.Check_GB50017_2017, VerificationCode.Check_GB50981_2014)
        {
        }

        /// <summary>
        /// 强度
        /// </summary>
        public override bool AntiMomentStrength(ref XMLCheckResult retResult)
        {
            // Starts at 235.0 and goes by ref to GetSteelStrength with the steel type and the
            // section's maximum thickness; the strength clause uses the value it leaves.
            double dFlange = 235.0;
            CodeParameterDef.GetSteelStrength(m_eStlType, EnStrehType.STREH_TYPE_f, m_dSectmaxT, ref dFlange);
            bool bRet = ElementCheckDef.CheckSectionStrength_STL2017_8_1_1(m_bPushEle, m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces,
                m_sectionWrapper, ref m_checkParameters, dFlange, ref retResult, m_eSeismicCode, m_fStrengthCoeff);
            if (bRet)
            {
                // A false return records nothing, so the result list holds only the calls that
                // returned true.
                AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
            }
            return bRet;
        }

        /// <summary>
        /// 稳定性: in plane, then out of plane; a passing result of each is recorded.
        /// </summary>
        public override bool CheckStability(ref XMLCheckResult retResult)
        {
            double dFlange = 235.0;
            CodeParameterDef.GetSteelStrength(m_eStlType, EnStrehType.STREH_TYPE_f, m_dSectmaxT, ref dFlange);
            // The in-plane check (true) runs first and the out-of-plane one (false) second; both
            // write into the same retResult and m_checkParameters.
            bool bRet = ElementCheckDef.CheckStability_STL2017_8_2_5(m_bPushEle, true, m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces,
                m_sectionWrapper, ref m_checkParameters, dFlange, ref retResult, m_eSeismicCode, m_fStrengthCoeff);
            if (bRet)
            {
                AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
            }
            // bRet and retResult are reused, so the returned value and the final retResult come
            // from the out-of-plane check alone, and the in-plane result stays only in the list.
            bRet = ElementCheckDef.CheckStability_STL2017_8_2_5(m_bPushEle, false, m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces,
                m_sectionWrapper, ref m_checkParameters, dFlange, ref retResult, m_eSeismicCode, m_fStrengthCoeff);
            if (bRet)
            {
                AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
            }
            return bRet;
        }
    }
}
