namespace Verification
{
    /// <summary>
    /// Column check by allowable stress: the GB50017-2003 strength formula 5.2.1 with the allowable axial stress, and slenderness.
    /// </summary>
    public class SHColumnCheck_AllowStress : SHColumnCheck
    {
        public SHColumnCheck_AllowStress(verfiSHCheckManager checkManager, XmlCalModel calModel, int eleNo, XMLCalElementResult eleResult, double rigidValue,
            double netWCoeff, double ux, double uy, double fStrengthCoeff)
            : base(checkManager, calModel, eleNo, eleResult, rigidValue, netWCoeff, ux, uy, fStrengthCoeff,
             VerificationCode.Check_AllowStress, VerificationCode.Check_GB50981_2014)
        {
        }

        /// <summary>
        /// 强度
        /// </summary>
        public override bool AntiMomentStrength(ref XMLCheckResult retResult)
        {
            // The allowable axial stress stands in for the design strength f.
            double dFlange = m_sectionWrapper.MechanicalData.AllowableAxisStress;
            bool bRet = ElementCheckDef.CheckSectionStrength_STL2003_5_2_1(m_bPushEle, m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces,
                m_sectionWrapper, ref m_checkParameters, dFlange, ref retResult, m_eSeismicCode, m_fStrengthCoeff);
            if (bRet)
            {
                AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
            }
            return bRet;
        }
    }
}
