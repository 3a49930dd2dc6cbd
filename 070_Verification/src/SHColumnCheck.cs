/*
 * Runs column member checks with the same flow as the brace checks. The constructor sets the push
 * flag from the combined axial forces and then derives dAlpha0 into m_checkParameters from the
 * scanned section forces. ExecChecking sets the effective section and runs strength, stability,
 * local stability and slenderness on one shared result object, always returning true. Here the
 * first three return false and record nothing, so only slenderness is checked, and its result is
 * listed only when the routine returns true.
 */
using System.Collections.Generic;
using System.Linq;


namespace Verification
{
    public class SHColumnCheck : verfiSHMemberCheck
    {
        protected bool m_bPushEle;  //true 受拉 false 受压
        public SHColumnCheck(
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
            : base(checkManager, calModel, eleNo, eleResult, verfiMemberType.Column, rigidValue, netWCoeff, ux, uy, fStrengthCoeff, eStlCode, eSeismicCode)
        {
            m_bPushEle = true;
            InitPushOrPullStatus();
            InitAlpha0();
        }

        /// <summary>
        /// 强度
        /// </summary>
        /// <param name="retResult"></param>
        /// <returns></returns>
        public virtual bool AntiMomentStrength(ref XMLCheckResult retResult)
        {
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
            bool bRet = ElementCheckDef.CheckSlender_For_Axis(ref m_checkParameters, m_bPushEle, m_checkManager.GetSlenderPushLimit(), ref retResult);
            if (bRet)
                AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);

            return bRet;
        }

        public override bool ExecChecking()
        {
            InitEffectiveSection(m_bPushEle);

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
 
        protected void InitPushOrPullStatus()
        {
            double fAxisForceMaxValue;
            int secidx;
            int iComboIndex = -1;

            secidx = -1;
            fAxisForceMaxValue = 0.0;

            if (LoadCaseUtil.GetMaxAxisForceComboSectionForce(m_combSectionForces, ref iComboIndex, ref secidx, ref fAxisForceMaxValue))
            {
                if (fAxisForceMaxValue > 1e-7)
                    m_bPushEle = false;
            }
        }

        //根据截面类型获取截面最大应力
        protected void InitAlpha0()
        {
            // Reset to 0 first, so sections other than Sec_I and Invalid, and members whose peak
            // stress is not above 0.001, end with dAlpha0 = 0.
            m_checkParameters.dAlpha0 = 0.0;
            if (m_sectionWrapper.SecType == verfiSectionType.Sec_I
                || m_sectionWrapper.SecType == verfiSectionType.Invalid)  //外部无这项参数，该处加以区分	
            {
                int i;
                List<XMLSectionForce> listSecForce;

                double maxSigma = 0.0;
                double sigmax1 = 0;
                double sigmax2 = 0;
                double minSigmaAtMax = 0.0;
                double Wx;

                // The smaller of Wnx1 and Wnx2 gives the larger bending stress, so the scan uses
                // the more severe of the two.
                Wx = System.Math.Min(m_sectionWrapper.Wnx1, m_sectionWrapper.Wnx2);

                foreach (KeyValuePair<int, List<XMLSectionForce>> combSectionForce in m_combSectionForces)
                {
                    listSecForce = combSectionForce.Value;
                    i = 0;

                    if (0 < listSecForce.Count)
                    {
                        do
                        {
                            // For each force point, sigmax1 is axial plus bending stress and
                            // sigmax2 is axial minus bending stress. Both use absolute values, so
                            // the signs of dFx and dMy do not matter, and dMy is the only moment
                            // used.
                            sigmax1 = System.Math.Abs(listSecForce[i].dMy) / Wx + System.Math.Abs(listSecForce[i].dFx) / m_sectionWrapper.An;
                            sigmax2 = System.Math.Abs(listSecForce[i].dFx) / m_sectionWrapper.An - System.Math.Abs(listSecForce[i].dMy) / Wx;
                            // Keeps the sigmax2 belonging to the single point with the highest
                            // sigmax1 across all combinations; a later point with an equal sigmax1
                            // does not replace it.
                            if (sigmax1 > maxSigma)
                            {
                                maxSigma = sigmax1;
                                minSigmaAtMax = sigmax2;
                            }

                            i++;
                        } while (i < listSecForce.Count);

                    }
                }

                // Example: |Fx|/An = 50 and |My|/Wx = 30 give 80 and 20, so dAlpha0 = 1 - 20/80 =
                // 0.75. Pure axial force gives 0, and pure bending gives 1 - (-30/30) = 2.
                if (maxSigma > 0.001)
                    m_checkParameters.dAlpha0 = 1 - (minSigmaAtMax / maxSigma);
            }
        }
    }
}
