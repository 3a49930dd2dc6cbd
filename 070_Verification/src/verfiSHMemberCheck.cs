/*
 * Base class for every member checker. Its constructor gathers everything a code-specific check
 * needs for one element, and subclasses override ExecChecking to run the checks and record the
 * results. Construction runs a fixed chain: element length, cantilever flag, combined forces and
 * displacements from the manager's combination groups, steel grade and strengths, section
 * properties for output, then slenderness, section classes and stability coefficients.
 * InitEffectiveSection is left for ExecChecking, because it reads slenderness values filled at the
 * end of that chain and overwrites the plastic coefficients set to 1 there. Results are kept in a
 * dictionary that holds one entry per check type.
 */
using System;
using System.Runtime.InteropServices;

namespace Verification
{
    public class verfiSHMemberCheck
    {
        public verfiSHMemberCheck(verfiSHCheckManager checkManager, XmlCalModel calModel,
                                        int eleNo, XMLCalElementResult eleResult, verfiMemberType memberType,
                                        double rigidValue, double netWCoeff, double ux, double uy, double fStrengthCoeff, VerificationCode eStlCode, VerificationCode eSeismicCode)
        {
            m_checkManager = checkManager;
            m_calModel = calModel;
            m_eleNo = eleNo;
            m_eleResult = eleResult;
            m_memberType = memberType;
            m_RigidValue = rigidValue;
            m_NetWCoeff = netWCoeff;
            // The model's element list is indexed by element number. The wrapper is built from
            // this element's steel section and the net-section coefficient.
            m_sectionWrapper = new verfiSectionWrapper(calModel.m_calElements[eleNo].CalSteel, netWCoeff);
            m_ux = ux;
            m_uy = uy;
            m_fStrengthCoeff = fStrengthCoeff;
            m_bCantileverBeam = false;
            m_eStlCode = eStlCode;
            m_eSeismicCode = eSeismicCode;

            InitElementLength();

            InitCantileverBeam();

            InitComboSections();
            
            // InitCheckParameters must run before InitXMLOutParameters, which copies m_dfy and
            // m_dEpsilonk into the output parameters and passes m_dEpsilonk to the beam stability
            // coefficient. InitElementLength likewise supplies the length used for slenderness.
            InitCheckParameters();

            InitXMLOutSectInfo();

            InitXMLOutParameters();

            // Created last; AddToCheckResultList also creates it if it is still null.
            m_CheckResultList = new System.Collections.Generic.Dictionary<verfiCheckType, XMLCheckResult>();
        }

        /**
         * @fn     GetCheckManager
         *
         * @brief  获得验算管理器
         *
         * @return verfiSHCheckManager
         */
		public verfiSHCheckManager GetCheckManager()
		{
			return m_checkManager;
		}

		public void AddToCheckResultList(verfiCheckType checkType, XMLCheckResult result)
		{
			if (m_CheckResultList == null)
			{
				m_CheckResultList = new System.Collections.Generic.Dictionary<verfiCheckType, XMLCheckResult>();
			}

			// Each check type keeps one entry, and a second result of the same type replaces the
			// first.
			if (!m_CheckResultList.ContainsKey(checkType))
			{
				m_CheckResultList.Add(checkType, result);
			}
			else
			{
				m_CheckResultList[checkType] = result;
			}
		}

		public System.Collections.Generic.Dictionary<verfiCheckType, XMLCheckResult> GetCheckResultList()
		{
			return m_CheckResultList;
		}

		[return:MarshalAs(UnmanagedType.U1)]
        public virtual bool ExecChecking()
        {
            // The base checker performs no checks and reports false.
            return false;
        }

        /* <internel> */
        protected VerificationCode GetInnerStlCode()
        {
			// Collapses the codes to two rule sets. GB50017-2017 and 18R4172 use the 2017 rules;
			// 2003, 03S402, the allowable-stress code and any other value use the 2003 rules.
			VerificationCode tmpStlCode = VerificationCode.Check_GB50017_2003;

            VerificationCode orgCode = m_eStlCode;
            switch (orgCode)
            {
                case VerificationCode.Check_GB50017_2017:
                case VerificationCode.Check_18R4172:
                    {
						tmpStlCode = VerificationCode.Check_GB50017_2017;
                    }
                    break;

                default:
                    break;
            }

            return tmpStlCode;
        }

        /// <summary>
        /// Grades the plates of the section and fills the effective section and the plastic
        /// coefficients the checks read; beams are graded as bending members, columns and braces
        /// as axial members (compressed when bPushEle is true).
        /// </summary>
        protected void InitEffectiveSection(bool bPushEle)
        {
            VerificationCode code = GetInnerStlCode();
            EffectiveSectionInfo info;
            if (m_memberType == verfiMemberType.Beam)
            {
                info = CodeParameterDef.GetEffectiveSectionInfo(code, bPushEle, m_sectionWrapper, EnElemTypeWTR.WTR_ELEM_TYPE_BEND, m_dEpsilonk, m_checkParameters.dAlpha0);
            }
            else
            {
                // Axial members are graded with the larger slenderness, so 80 about x and 120
                // about y gives 120. These values are zero until InitXMLOutParameters has run.
                double dLamda = Math.Max(m_checkParameters.dLamdax, m_checkParameters.dLamday);
                info = CodeParameterDef.GetAxisElemEffectiveSectionInfo(code, m_sectionWrapper, bPushEle, m_dEpsilonk, dLamda, 1.0);
            }

            XMLOutEffectiveSectInfo effect = new XMLOutEffectiveSectInfo();
            // The effective section is always marked valid, and it replaces any earlier one on the
            // parameters.
            effect.bVaild = true;
            effect.Area = info.dAe;
            effect.Ix = info.Ixc;
            effect.Iy = info.Iyc;
            effect.W1x = info.Wxc1;
            effect.W2x = info.Wxc2;
            effect.W1y = info.Wyc1;
            effect.W2y = info.Wyc2;
            effect.ex = info.ex;
            effect.ey = info.ey;
            effect.dNetSectCoeff = info.dNetCoeff;
            effect.dFlagCalcWe = info.dFlagCalcWe;
            effect.dWebCalcCoeff = info.dWebCalcCoeff;
            m_checkParameters.effectiveSectInfo = effect;

            double dGamaX = 1.0, dGamaY = 1.0;
            // The plastic coefficients start at 1 and stay at 1 unless the helper changes them for
            // the section class found above.
            PlasticCoeffUtil.GetSectionPlasticCoeff(code, info.enSectWTRClass, m_sectionWrapper, ref dGamaX, ref dGamaY);
            m_checkParameters.dGamaX = dGamaX;
            m_checkParameters.dGamaY = dGamaY;
        }

        private void InitElementLength()
        {
            // 获得单元长度
            m_fEleLength = verfiSHStressCommon.CalcElementLength(m_calModel, m_eleNo);
        }

        private void InitCantileverBeam()
        {
            if (m_memberType == verfiMemberType.Beam)
            {
                // Only beams are tested; columns and braces keep the false value set in the
                // constructor.
                m_bCantileverBeam = verfiSHStressCommon.IsCatntileverBeamMember(m_calModel, m_eleNo);
            }
        }

        private void InitComboSections()
        {
            m_combSectionForces = null;
            m_combSectionDisps = null;
            // Without a manager or combination groups, both lookups stay null, and later steps
            // that read them receive null.
            if (m_checkManager == null)
            {
                return;
            }

            // These are the groups PreInitCheck stored; if it has not run yet, the list is null.
            System.Collections.Generic.List<LoadComboGroupInfo> partFactorGroups = m_checkManager.GetLoadComboGroupInfo();
            if (partFactorGroups == null)
            {
                return;
            }

            // 初始化得到 m_combSectionForces
            m_combSectionForces = LoadCaseUtil.GenerateCombSectionForceList(partFactorGroups, m_eleResult.CalLoadCaseResults);

            // 初始化得到 m_combSectionDisps
            m_combSectionDisps = LoadCaseUtil.GenerateCombSectionDisList(partFactorGroups, m_eleResult.CalLoadCaseResults);
        }

        private void InitCheckParameters()
        {
            // The grade comes from the section's yield strength, and gamma0 is fixed to safety
            // class 2.
            m_eStlType = CodeParameterDef.GetSteelType(m_sectionWrapper.MechanicalData.YieldStrength);
            m_dGama0 = CodeParameterDef.Gamma0(EnSafetyClass.SAFETY_CLASS_2, true);

            // The thicker of flange and web governs the strength lookup; for example, Tf 12 and Tw
            // 8 use 12.
            double tmpVal = System.Math.Max(m_sectionWrapper.SectionData.Tf, m_sectionWrapper.SectionData.Tw);
            m_dSectmaxT = tmpVal;
            // All strengths come from the 2017 material table, whatever the verification code.
            double dfy = CodeParameterDef.MatStrengthfGB2017(EnMatType.MAT_TYPE_STL, m_eStlType, EnStrehType.STREH_TYPE_fy, tmpVal);
            m_dfy = dfy;
            m_dEpsilonk = CodeParameterDef.GetEpstionK(dfy);

            m_steelInfo.df = CodeParameterDef.MatStrengthfGB2017(EnMatType.MAT_TYPE_STL, m_eStlType, EnStrehType.STREH_TYPE_f, m_dSectmaxT);
            m_steelInfo.dfu = CodeParameterDef.MatStrengthfGB2017(EnMatType.MAT_TYPE_STL, m_eStlType, EnStrehType.STREH_TYPE_fu, m_dSectmaxT);
            m_steelInfo.dfv = CodeParameterDef.MatStrengthfGB2017(EnMatType.MAT_TYPE_STL, m_eStlType, EnStrehType.STREH_TYPE_fv, m_dSectmaxT);
            m_steelInfo.dfy = m_dfy;
        }

        private void InitXMLOutSectInfo()
        {
            m_outSectInfo.Area = m_sectionWrapper.SectionData.Area;
            m_outSectInfo.Ix = m_sectionWrapper.Ix;
            m_outSectInfo.Iy = m_sectionWrapper.Iy;
            m_outSectInfo.W1x = m_sectionWrapper.Wx1;
            m_outSectInfo.W2x = m_sectionWrapper.Wx2;
            m_outSectInfo.W1y = m_sectionWrapper.Wy1;
            m_outSectInfo.W2y = m_sectionWrapper.Wy2;
            m_outSectInfo.Rx = m_sectionWrapper.Rx;
            m_outSectInfo.Ry = m_sectionWrapper.Ry;
            m_outSectInfo.Sx = m_sectionWrapper.Sx;
            m_outSectInfo.Sy = m_sectionWrapper.Sy;
            // 新增加截面削弱系数
            m_outSectInfo.dNetSectCoeff = m_sectionWrapper.NetCoeff;
        }

        private void InitXMLOutParameters()
        {
            // 添加工况值
            m_checkParameters.dGama0 = m_dGama0;
            // Alpha0 is zero for every member here, and InitEffectiveSection passes it on to the
            // beam grading.
            m_checkParameters.dAlpha0 = 0.0;
            m_checkParameters.dfy = m_dfy;
            m_checkParameters.dEpsilonk = m_dEpsilonk;

            int nType_x = 0, nType_y = 0;
            double dLamdax, dLamday, dLamdayz;

            VerificationCode tmpCode = VerificationCode.Check_GB50017_2003;
            VerificationCode orgCode = m_eStlCode;
            // This is the same code mapping as GetInnerStlCode.
            switch (orgCode)
            {
                case VerificationCode.Check_GB50017_2017:
                case VerificationCode.Check_18R4172:
                    {
                        tmpCode = VerificationCode.Check_GB50017_2017;
                    }
                    break;

                default:
                    {
                    }
                    break;
            }

            dLamdax = 0.0;
            dLamday = 0.0;
            dLamdayz = 0.0;
            double dLamdaMax = 0.0;

            // 获得类型
            StabilityCoeffUtil.GetSectType_STL(tmpCode, m_sectionWrapper, ref nType_x, ref nType_y);

            // 获得长细比
            LamdaUtil.Get_Lamda_STL(tmpCode, m_fEleLength, m_ux, m_uy, m_sectionWrapper, ref dLamdax, ref dLamday, ref dLamdayz, ref dLamdaMax);

            // The stability and moment factors below default to 1. Only the two axial factors and
            // the beam factor can be replaced by computed values.
            m_checkParameters.nType_x = nType_x;
            m_checkParameters.nType_y = nType_y;
            m_checkParameters.dLamdax = dLamdax;
            m_checkParameters.dLamday = dLamday;
            m_checkParameters.dLamdayz = dLamdayz;
            m_checkParameters.dPhibXAxis = 1.0;
            m_checkParameters.dPhibYAxis = 1.0;
            m_checkParameters.dPhibXBeam = 1.0;
            m_checkParameters.dPhibYBeam = 1.0;
            m_checkParameters.dGamaX = 1.0;
            m_checkParameters.dGamaY = 1.0;
            m_checkParameters.dBeta_mx = 1.0;
            m_checkParameters.dBeta_my = 1.0;
            m_checkParameters.dBeta_tx = 1.0;
            m_checkParameters.dBeta_ty = 1.0;
            m_checkParameters.dYita = 1.0;

            // 获得单元数据
            XmlCalModelElement calElement = m_calModel.m_calElements[m_eleNo];

            // This flag is true when any load attached to the element has a LoadRange above zero.
            // It is not m_bCantileverBeam, which comes from end connectivity, and it is the flag
            // the beam stability factor receives.
            bool bIsCantileverBeam = false;
            foreach (int index in calElement.LoadIndexs)
            {
                if (m_calModel.m_mepLoadList[index].LoadRange > 0)
                {
                    bIsCantileverBeam = true;
                    break;
                }
            }

            // 计算系数Fai_bx_For_Beam
            double dPhibXBeam = 0.0;
            // This call reads the element's own ux and uy. The beam factor stays 1 if the helper
            // reports failure.
            if (StabilityCoeffUtil.GetStabilityCoeff_Fai_bx_For_Beam(m_sectionWrapper, dLamday, m_fEleLength, calElement.ux, calElement.uy, bIsCantileverBeam, m_dEpsilonk, ref dPhibXBeam))
            {
                m_checkParameters.dPhibXBeam = dPhibXBeam;
            }

            // 轴压稳定系数
            double dPhiYAxis = 0.0;
            double dPhiXAxis = 0.0;
            // Both axial factors keep their default of 1 unless the helper succeeds.
            if (StabilityCoeffUtil.GetStabilityCoeff_Fai_AxisN(tmpCode, m_fEleLength, calElement.ux, calElement.uy, m_dfy, m_sectionWrapper, nType_x, nType_y, dLamdax, dLamday, dLamdayz, ref dPhiXAxis, ref dPhiYAxis))
            {
                m_checkParameters.dPhibXAxis = dPhiXAxis;
                m_checkParameters.dPhibYAxis = dPhiYAxis;
            }
        }

		protected verfiSHCheckManager m_checkManager;
        protected XmlCalModel m_calModel;						// 计算模型
		protected int m_eleNo;						// 单元编号
        protected XMLCalElementResult m_eleResult;				// 校核结果输出

        protected verfiSectionWrapper m_sectionWrapper;							// 截面
		protected double m_fEleLength;							// 单元长度
		protected double m_NetWCoeff;							// 有效截面系数
		protected verfiMemberType m_memberType;						// 构件类型
		protected double m_RigidValue;							// 刚节点修正值
        /// <summary>
        /// True only for beams with an end that is neither fixed nor shared with another element.
        /// </summary>
        protected bool m_bCantileverBeam;

		/// <summary>
		/// Length factors the slenderness step uses, one per direction.
		/// </summary>
		protected double m_ux;
		protected double m_uy;
		/// <summary>
		/// The ratio of the strength limit coefficient to the strength value coefficient; it is 1
		/// when both settings are unset.
		/// </summary>
		protected double m_fStrengthCoeff;

		protected VerificationCode m_eStlCode;
		protected VerificationCode m_eSeismicCode;

        /// <summary>
        /// Combined forces and displacements keyed by an integer from LoadCaseUtil, each entry
        /// holding a list of section values. Both are null when no combination groups were
        /// available.
        /// </summary>
        protected System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<XMLSectionForce>> m_combSectionForces;
	    protected System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<XMLSectionDisp>> m_combSectionDisps;

		protected System.Collections.Generic.Dictionary<verfiCheckType, XMLCheckResult> m_CheckResultList;

        protected double m_dGama0;  // 结构重要性系数
        protected EnStlType m_eStlType;   // 钢材类型
        protected double m_dfy;     // 钢材屈服强度
        protected double m_dEpsilonk;   // 钢材系数
        protected double m_dSectmaxT;   // 截面最大板厚

        protected XMLOutSectInfo m_outSectInfo;    // 计算输出截面信息
        protected XMLCheckParameters m_checkParameters; // 计算输出参数信息
        protected XMLOutSteelInfo m_steelInfo;  // 计算输出钢材参数
    }
}
