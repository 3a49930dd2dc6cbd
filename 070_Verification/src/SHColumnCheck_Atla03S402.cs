/*
 * Column check variant for atlas 03S402 that overrides only section strength, built with this
 * atlas and GB50981-2014 as its codes; every other check stays as SHColumnCheck defines it.
 */
namespace Verification
{
    /// <summary>
    /// Column check to atlas 03S402: strength 4.3.3 and slenderness, as the beam and brace of this atlas check no stability.
    /// </summary>
    public class SHColumnCheck_Atla03S402 : SHColumnCheck
    {
        public SHColumnCheck_Atla03S402(verfiSHCheckManager checkManager, XmlCalModel calModel, int eleNo, XMLCalElementResult eleResult, double rigidValue,
            double netWCoeff, double ux, double uy, double fStrengthCoeff)
            : base(checkManager, calModel, eleNo, eleResult, rigidValue, netWCoeff, ux, uy, fStrengthCoeff,
             VerificationCode.Check_03S402, VerificationCode.Check_GB50981_2014)
        {
        }

        /// <summary>
        /// 强度
        /// </summary>
        public override bool AntiMomentStrength(ref XMLCheckResult retResult)
        {
            // dFlange starts at 235.0 and goes by ref to GetSteelStrength with the steel type and
            // the section's maximum thickness, so the clause check gets whatever value that call
            // leaves.
            double dFlange = 235.0;
            CodeParameterDef.GetSteelStrength(m_eStlType, EnStrehType.STREH_TYPE_f, m_dSectmaxT, ref dFlange);
            bool bRet = ElementCheckDef.CheckSectionStrength_Atlas03S402_4_3_3(m_bPushEle, m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces,
                m_sectionWrapper, ref m_checkParameters, dFlange, ref retResult, m_eSeismicCode, m_fStrengthCoeff);
            if (bRet)
            {
                AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
            }
            return bRet;
        }
    }
}
