/*
 * Runs the member checks for one brace element under a single steel design code. The constructor
 * sets the push flag from the combined axial forces. ExecChecking then sets the effective section
 * and runs strength, stability, local stability and slenderness, in that order, on one shared
 * result object. In the base class only slenderness does any work. Each subclass fixes a code,
 * looks up a strength limit from the steel type and m_dSectmaxT, and hands forces, section and
 * limit to a code-specific routine in ElementCheckDef. A check's result is added to the list only
 * when its routine returns true.
 */
namespace Verification
{
    public class SHBraceCheck : verfiSHMemberCheck
    {
        protected bool m_bPushEle;    //true 受拉杆件 false 受压杆件

        public SHBraceCheck(
            verfiSHCheckManager checkManager,
            XmlCalModel calModel,
            int eleNo,
            XMLCalElementResult eleResult,
            double rigidValue,
            double netWCoeff,
            double ux, double uy,
            double fStrengthCoeff,
            VerificationCode eStlCode,
            VerificationCode eSeismicCode)
            : base(checkManager, calModel, eleNo, eleResult, verfiMemberType.Brace, rigidValue, netWCoeff, ux, uy, fStrengthCoeff, eStlCode, eSeismicCode)
        {
            // Starts as true, so a member whose axial force lookup fails, or whose largest value
            // is not above 1e-7, keeps the push setting; InitPushOrPullStatus may turn it false.
            // Both run in the constructor, so the flag is settled before ExecChecking passes it to
            // InitEffectiveSection.
            m_bPushEle = true;
            InitPushOrPullStatus();
        }

        /// <summary>
        /// 强度
        /// </summary>
        /// <param name="retResult"></param>
        /// <returns></returns>
        public virtual bool AntiMomentStrength(ref XMLCheckResult retResult)
        {
            // Returning false means ExecChecking records nothing for strength unless a code
            // subclass overrides this; the stability and local stability methods below behave the
            // same way.
            return false;
        }

        /// <summary>
        /// 稳定性
        /// </summary>
        /// <param name="retResult"></param>
        /// <returns></returns>
        public virtual bool CheckStability(ref XMLCheckResult retResult)
        {
            return false;
        }

        /// <summary>
        /// 局部稳定性
        /// </summary>
        /// <param name="retResult"></param>
        /// <returns></returns>
        public virtual bool CheckLocalStability(ref XMLCheckResult retResult)
        {
            return false;
        }

        /// <summary>
        /// 长细比
        /// </summary>
        /// <param name="retResult"></param>
        /// <returns></returns>
        public virtual bool CheckSlender(ref XMLCheckResult retResult)
        {
            // Shared by every code subclass, since none of them overrides it. The push flag and
            // the manager's push slenderness limit go to CheckSlender_For_Axis together with
            // m_checkParameters, which the earlier checks also received by reference.
            bool bRet = ElementCheckDef.CheckSlender_For_Axis(ref m_checkParameters, m_bPushEle, m_checkManager.GetSlenderPushLimit(), ref retResult);
            if (bRet)
                AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);

            return bRet;
        }

        /// <summary>
        /// Order matters: the effective section is set from the push flag before any check reads
        /// the section, and slenderness runs last. The return value is always true whatever each
        /// check returned, so outcomes show only through the entries added by AddToCheckResultList.
        /// </summary>
        public override bool ExecChecking()
        {
            InitEffectiveSection(m_bPushEle);

            // One result object is passed by reference to all four checks, so each check receives
            // it as the previous check left it.
            XMLCheckResult curResultData = new XMLCheckResult();

            //强度验算
            AntiMomentStrength(ref curResultData);

            //稳定性验算
            CheckStability(ref curResultData);

            //局部稳定性验算
            CheckLocalStability(ref curResultData);

            //长细比验算
            CheckSlender(ref curResultData);

            return true;
        }


        /// <summary>
        /// Takes the value reported by GetMaxAxisForceComboSectionForce over all combinations and
        /// sections; if that call returns false, m_bPushEle keeps its current value.
        /// </summary>
        protected void InitPushOrPullStatus()
        {
            double fAxisForceMaxValue;
            int secidx;
            int iComboIndex = -1;

            secidx = -1;
            fAxisForceMaxValue = 0.0;

            if (LoadCaseUtil.GetMaxAxisForceComboSectionForce(m_combSectionForces, ref iComboIndex, ref secidx, ref fAxisForceMaxValue))
            {
                // The tolerance stops zero or round-off values from flipping the flag: 5e-8 leaves
                // it true, 0.01 sets it false, and zero or negative values never change it.
                if (fAxisForceMaxValue > 1e-7)
                    m_bPushEle = false;
            }
        }
    }

    /// <summary>
    /// Allowable-stress variant with the seismic code fixed to GB50981_2014. Only strength is
    /// overridden, so stability and local stability record nothing and slenderness comes from the
    /// base class.
    /// </summary>
    public class SHBraceCheck_AllowStress : SHBraceCheck
    {
        public SHBraceCheck_AllowStress(verfiSHCheckManager checkManager,
            XmlCalModel calModel, int eleNo,
            XMLCalElementResult eleResult,
            double rigidValue,
            double netWCoeff,
            double ux, double uy,
            double fStrengthCoeff
            )
            : base(checkManager, calModel, eleNo, eleResult, rigidValue, netWCoeff, ux, uy, fStrengthCoeff, VerificationCode.Check_AllowStress, VerificationCode.Check_GB50981_2014)
        {
        }
        /// <summary>
        /// 强度
        /// </summary>
        /// <param name="retResult"></param>
        /// <returns></returns>
        public override bool AntiMomentStrength(ref XMLCheckResult retResult)
        {
            bool bRet;
            // The limit is the section's allowable axial stress rather than a value from the steel
            // strength table.
            double fStressLimit = m_sectionWrapper.MechanicalData.AllowableAxisStress;

            // Reuses the same STL2003 5.1.1 section strength routine as SHBraceCheck_STL2003; only
            // the limit passed in differs.
            bRet = ElementCheckDef.CheckSectionStrength_STL2003_5_1_1(m_calModel, m_eleNo,
                m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces, m_sectionWrapper, ref m_checkParameters, fStressLimit, ref retResult, m_eSeismicCode, m_fStrengthCoeff);
            if (bRet)
                AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);

            return bRet;
        }
    }

    /// <summary>
    /// 03S402 variant with the seismic code fixed to GB50981_2014; it overrides strength only.
    /// </summary>
    public class SHBraceCheck_Atla03S402 : SHBraceCheck
    {
        public SHBraceCheck_Atla03S402(verfiSHCheckManager checkManager,
            XmlCalModel calModel, int eleNo,
            XMLCalElementResult eleResult,
            double rigidValue,
            double netWCoeff,
            double ux, double uy,
            double fStrengthCoeff
            )
            : base(checkManager, calModel, eleNo, eleResult, rigidValue, netWCoeff, ux, uy, fStrengthCoeff, VerificationCode.Check_03S402, VerificationCode.Check_GB50981_2014)
        {
        }

        /// <summary>
        /// 强度
        /// </summary>
        /// <param name="retResult"></param>
        /// <returns></returns>
        public override bool AntiMomentStrength(ref XMLCheckResult retResult)
        {
            bool bRet;
            double fStressLimit = 235.0;
            // 235.0 is the starting value handed by reference to GetSteelStrength, which is asked
            // for strength kind f using m_eStlType and m_dSectmaxT.
            CodeParameterDef.GetSteelStrength(m_eStlType, EnStrehType.STREH_TYPE_f, m_dSectmaxT, ref fStressLimit);

            bRet = ElementCheckDef.CheckSectionStrength_Atlas03S402_4_3_2(m_calModel, m_eleNo,
                m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces, m_sectionWrapper, ref m_checkParameters, fStressLimit, ref retResult, m_eSeismicCode, m_fStrengthCoeff);

            if (bRet)
                AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
            return bRet;
        }
    }

    /// <summary>
    /// 18R4172 variant overriding strength and stability; local stability and slenderness come from
    /// the base class.
    /// </summary>
    public class SHBraceCheck_Atla18R4172 : SHBraceCheck
    {
        public SHBraceCheck_Atla18R4172(verfiSHCheckManager checkManager,
            XmlCalModel calModel, int eleNo,
            XMLCalElementResult eleResult,
            double rigidValue,
            double netWCoeff,
            double ux, double uy,
            double fStrengthCoeff
            )
            : base(checkManager, calModel, eleNo, eleResult, rigidValue, netWCoeff, ux, uy, fStrengthCoeff, VerificationCode.Check_18R4172, VerificationCode.Check_GB50981_2014)
        {
        }


        /// <summary>
        /// 强度
        /// </summary>
        /// <param name="retResult"></param>
        /// <returns></returns>
        public override bool AntiMomentStrength(ref XMLCheckResult retResult)
        {
            bool bRet;
            double fStressLimit = 235.0;
            // Starting value for the fu lookup below, which is made only when the push flag is
            // false.
            double fNetStress = 370.0;
            CodeParameterDef.GetSteelStrength(m_eStlType, EnStrehType.STREH_TYPE_f, m_dSectmaxT, ref fStressLimit);

            bRet = ElementCheckDef.CheckSectionStrength_Atlas18R4172_5_5_3_1(m_calModel, m_eleNo,
                m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces, m_bPushEle, m_sectionWrapper, ref m_checkParameters, fStressLimit, ref retResult, m_eSeismicCode, m_fStrengthCoeff);

            if (bRet)
                AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);

            if (false == m_bPushEle)
            {
                CodeParameterDef.GetSteelStrength(m_eStlType, EnStrehType.STREH_TYPE_fu, m_dSectmaxT, ref fNetStress);
                if (ElementCheckDef.CheckSectionStrength_Atlas18R4172_5_5_3_2(m_calModel, m_eleNo,
                    m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces, m_bPushEle, m_sectionWrapper, ref m_checkParameters, fNetStress, ref retResult, m_eSeismicCode, m_fStrengthCoeff))
                    AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
            }
            return bRet;
        }

        /// <summary>
        /// 稳定性
        /// </summary>
        /// <param name="retResult"></param>
        /// <returns></returns>
        public override bool CheckStability(ref XMLCheckResult retResult)
        {
            bool bRet;
            double fStressLimit = 235.0;
            CodeParameterDef.GetSteelStrength(m_eStlType, EnStrehType.STREH_TYPE_f, m_dSectmaxT, ref fStressLimit);

            // Unlike strength, the stability routine also receives the element length m_fEleLength
            // and the push flag.
            bRet = ElementCheckDef.CheckStability_Atlas18R4172_5_5_3_3(m_calModel, m_eleNo, m_fEleLength, m_bPushEle,
                m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces, m_sectionWrapper, ref m_checkParameters, fStressLimit, ref retResult, m_eSeismicCode, m_fStrengthCoeff);

            if (bRet)
                AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
            return bRet;
        }
    }

    /// <summary>
    /// GB50017 2003 variant overriding strength and stability; its local stability override returns
    /// false just as the base does.
    /// </summary>
    public class SHBraceCheck_STL2003 : SHBraceCheck
    {
        public SHBraceCheck_STL2003(verfiSHCheckManager checkManager,
            XmlCalModel calModel, int eleNo,
            XMLCalElementResult eleResult,
            double rigidValue,
            double netWCoeff,
            double ux, double uy,
            double fStrengthCoeff
            )
            : base(checkManager, calModel, eleNo, eleResult, rigidValue, netWCoeff, ux, uy, fStrengthCoeff, VerificationCode.Check_GB50017_2003, VerificationCode.Check_GB50981_2014)
        {
        }

        /// <summary>
        /// 强度
        /// </summary>
        /// <param name="retResult"></param>
        /// <returns></returns>
        public override bool AntiMomentStrength(ref XMLCheckResult retResult)
        {
            bool bRet;
            double fStressLimit = 235.0;
            CodeParameterDef.GetSteelStrength(m_eStlType, EnStrehType.STREH_TYPE_f, m_dSectmaxT, ref fStressLimit);

            // Same routine as the allowable-stress variant, but here the limit is strength f from
            // the steel table.
            bRet = ElementCheckDef.CheckSectionStrength_STL2003_5_1_1(m_calModel, m_eleNo,
                m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces, m_sectionWrapper, ref m_checkParameters, fStressLimit, ref retResult, m_eSeismicCode, m_fStrengthCoeff);

            if (bRet)
                AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
            return bRet;
        }

        /// <summary>
        /// 稳定性
        /// </summary>
        /// <param name="retResult"></param>
        /// <returns></returns>
        public override bool CheckStability(ref XMLCheckResult retResult)
        {
            bool bRet;
            double fStressLimit = 235.0;
            CodeParameterDef.GetSteelStrength(m_eStlType, EnStrehType.STREH_TYPE_f, m_dSectmaxT, ref fStressLimit);

            bRet = ElementCheckDef.CheckStability_STL2003_5_1_2(m_calModel, m_eleNo, m_fEleLength, m_bPushEle,
                m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces, m_sectionWrapper, ref m_checkParameters, fStressLimit, ref retResult, m_eSeismicCode, m_fStrengthCoeff);

            if (bRet)
                AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
            return bRet;
        }

        /// <summary>
        /// 局部稳定性
        /// </summary>
        /// <param name="retResult"></param>
        /// <returns></returns>
        public override bool CheckLocalStability(ref XMLCheckResult retResult)
        {
            // Records nothing for local stability under this code.
            return false;
        }
    }

    /// <summary>
    /// GB50017 2017 variant, structured like the 18R4172 one: a first strength check, an extra fu
    /// check when the push flag is false, and a stability check.
    /// </summary>
    public class SHBraceCheck_STL2017 : SHBraceCheck
    {
        public SHBraceCheck_STL2017(verfiSHCheckManager checkManager,
            XmlCalModel calModel, int eleNo,
            XMLCalElementResult eleResult,
            double rigidValue,
            double netWCoeff,
            double ux, double uy,
            double fStrengthCoeff
            )
            : base(checkManager, calModel, eleNo, eleResult, rigidValue, netWCoeff, ux, uy, fStrengthCoeff, VerificationCode.Check_GB50017_2017, VerificationCode.Check_GB50981_2014)
        {
        }

        /// <summary>
        /// 强度
        /// </summary>
        /// <param name="retResult"></param>
        /// <returns></returns>
        public override bool AntiMomentStrength(ref XMLCheckResult retResult)
        {
            bool bRet;
            double fStressLimit = 235.0;
            double fNetStress = 370.0;
            CodeParameterDef.GetSteelStrength(m_eStlType, EnStrehType.STREH_TYPE_f, m_dSectmaxT, ref fStressLimit);

            bRet = ElementCheckDef.CheckSectionStrength_STL2017_7_1_1_1(m_calModel, m_eleNo,
                m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces, m_bPushEle, m_sectionWrapper, ref m_checkParameters, fStressLimit, ref retResult, m_eSeismicCode, m_fStrengthCoeff);

            if (bRet)
                AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);

            if (false == m_bPushEle)
            {
                CodeParameterDef.GetSteelStrength(m_eStlType, EnStrehType.STREH_TYPE_fu, m_dSectmaxT, ref fNetStress);
                if (ElementCheckDef.CheckSectionStrength_STL2017_7_1_1_2(m_calModel, m_eleNo,
                    m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces, m_bPushEle, m_sectionWrapper, ref m_checkParameters, fNetStress, ref retResult, m_eSeismicCode, m_fStrengthCoeff))
                    AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
            }
            return bRet;
        }

        /// <summary>
        /// 稳定性
        /// </summary>
        /// <param name="retResult"></param>
        /// <returns></returns>
        public override bool CheckStability(ref XMLCheckResult retResult)
        {
            bool bRet;
            double fStressLimit = 235.0;
            CodeParameterDef.GetSteelStrength(m_eStlType, EnStrehType.STREH_TYPE_f, m_dSectmaxT, ref fStressLimit);

            // Stability under the 2017 routine 7.2.1 also takes the element length and the push
            // flag.
            bRet = ElementCheckDef.CheckStability_STL2017_7_2_1(m_calModel, m_eleNo, m_fEleLength, m_bPushEle,
                m_checkManager.GetLoadComboGroupInfo(), m_combSectionForces, m_sectionWrapper, ref m_checkParameters, fStressLimit, ref retResult, m_eSeismicCode, m_fStrengthCoeff);

            if (bRet)
                AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
            return bRet;
        }

        /// <summary>
        /// 局部稳定性
        /// </summary>
        /// <param name="retResult"></param>
        /// <returns></returns>
        public override bool CheckLocalStability(ref XMLCheckResult retResult)
        {
            // Records nothing for local stability under this code.
            return false;
        }
    }
}
