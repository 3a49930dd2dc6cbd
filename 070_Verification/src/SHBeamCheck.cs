/*
 * Provides the beam variant of a member check. It decides once, at construction, whether the beam
 * is treated as compressed; ExecChecking then builds the effective section for that state and runs
 * each check step in a fixed order. Every step except deflection returns false here and is meant
 * to be overridden by code-specific subclasses. The deflection step is shared and records its
 * result in the base class's result list.
 */
using System.Runtime.InteropServices;

namespace Verification
{
    public partial class SHBeamCheck : verfiSHMemberCheck
    {
        public SHBeamCheck(verfiSHCheckManager checkManager, XmlCalModel calModel,
                            int eleNo, XMLCalElementResult eleResult,
                            double rigidValue, double netWCoeff, double ux, double uy, double fStrengthCoeff, VerificationCode eStlCode, VerificationCode eSeismicCode)
            : base(checkManager, calModel, eleNo, eleResult, verfiMemberType.Beam, rigidValue, netWCoeff, ux, uy, fStrengthCoeff, eStlCode, eSeismicCode)
        {
            // Reset before InitPushOrPullStatus runs, so a beam with no qualifying combination, or
            // with no combination forces at all, is checked as not compressed.
            m_bPushEle = false;
            // 初始化压弯
            InitPushOrPullStatus();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool AntiMomentStrength(ref XMLCheckResult retResult)
        {
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool AntiShearStrength(ref XMLCheckResult retResult)
        {
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool LocalStressStrength(ref XMLCheckResult retResult)
        {
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool DiscountStressRatio(ref XMLCheckResult retResult)
        {
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool CheckDeflection(ref XMLCheckResult retResult)
        {
            // Combines the manager's combination groups and deflection limit (200 when the setting
            // is near zero) with this beam's combined displacements, its length and its cantilever
            // flag.
            bool bRet = ElementCheckDef.CheckDeflection_For_Bend(m_checkManager.GetLoadComboGroupInfo(), m_combSectionDisps, m_fEleLength, m_bCantileverBeam, m_checkManager.GetDeflectionLimit(), ref retResult);
			if (bRet)
			{
				// Stored under the check type the helper wrote into retResult, replacing any
				// earlier result of that type.
				AddToCheckResultList((verfiCheckType)retResult.iCheckType, retResult);
			}
            return bRet;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool CheckStability(ref XMLCheckResult retResult)
        {
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool CheckLocalStability(ref XMLCheckResult retResult)
        {
            return false;
        }

        /* 重载 */
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool ExecChecking()
        {
            // 初始化有效截面
            InitEffectiveSection(m_bPushEle);

            XMLCheckResult retResult = new XMLCheckResult();

            AntiMomentStrength(ref retResult);
            AntiShearStrength(ref retResult);
            LocalStressStrength(ref retResult);
            DiscountStressRatio(ref retResult);
            CheckStability(ref retResult);
            CheckLocalStability(ref retResult);
            CheckDeflection(ref retResult);

            // Returns true whatever the individual steps report; callers read the outcomes from
            // the result list.
            return true;
        }

        // 判断压弯
        protected void InitPushOrPullStatus()
        {
            double dNmax;
            int iAxisCombSectNoMax = -1;
            int iAxisCombNoMax = -1;
            dNmax = 0.0;
            // 选择轴力最大的工况
            if (LoadCaseUtil.GetMaxAxisForceComboSectionForce(m_combSectionForces, ref iAxisCombSectNoMax, ref iAxisCombNoMax, ref dNmax))
            {
                // Only a maximum axial force below -5000 marks the beam as compressed. A value of
                // exactly -5000, or anything larger, leaves m_bPushEle false.
                if (dNmax < -5000)
                {
                    m_bPushEle = true;
                }
            }
        }

        protected bool m_bPushEle;
    }
}
