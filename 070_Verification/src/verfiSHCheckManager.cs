/*
 * Holds the model, its analysis results and the check settings, and drives the member and joint
 * checks over them. PreInitCheck must run before CheckByConfig. It turns the settings into
 * deflection and slenderness limits and grouped load combinations, which each member checker
 * fetches back through the getters during its own construction, and it can overwrite every
 * element's ux and uy. CheckByConfig and CheckNodeByConfig then normalise the numeric settings,
 * build one checker per element or joint through ElementGenerator, run it, and return the checkers
 * keyed by element or node number.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace Verification
{
    public class verfiSHCheckManager
    {
        public verfiSHCheckManager(XmlCalModel calModel, XMLCalModelResult calResult, XmlCodeSetting checkConfig)
        {
            m_calModel = calModel;
            m_calResult = calResult;
            m_checkConfig = checkConfig;
        }

        /* 重新配置 */
        public void Reset(XmlCalModel calModel, XMLCalModelResult calResult, XmlCodeSetting checkConfig)
        {
            // Neither this method nor UpdateModelSection recomputes the limits or the combination
            // groups. Call PreInitCheck again if the new settings should take effect.
            m_calModel = calModel;
            m_calResult = calResult;
            m_checkConfig = checkConfig;
        }

        /* 模型断面改变的时候 */
        public void UpdateModelSection(XmlCalModel calModel, XMLCalModelResult calResult)
        {
            m_calModel = calModel;
            m_calResult = calResult;
        }

        /* 预校核检查 */
        public void PreInitCheck([MarshalAs(UnmanagedType.U1)]bool bForceClc)
        {
            InitCodeSetting();

            // Length coefficients are recomputed only when the setting asks for it or the caller
            // forces it; otherwise the ux and uy already stored on the elements are used.
            if (m_checkConfig.bAutoLenCoeff != 0 || bForceClc)
            {
                CalculationLengthCoefficient();
            }
        }

        public System.Collections.Generic.Dictionary<int, verfiSHMemberCheck> CheckByConfig(List<int> checkEles)
        {
            try
            {
                XmlCodeSetting setting = m_checkConfig;
                VerificationCode tmpCode = (VerificationCode)setting.CheckCode;
                // Magnitudes below 0.001 count as zero for the rigid value. A net-section
                // coefficient outside 0.001 to 1 falls back to 1, so -0.85 becomes 0.85 and 1.2
                // becomes 1.
                double rigidValue = Math.Abs(setting.RigidValue);
                if (rigidValue < 0.001)
                {
                    rigidValue = 0;
                }

                double netWCoeff = Math.Abs(setting.NetSectCoeff);
                if (netWCoeff < 0.001 || netWCoeff > 1.0)
                {
                    netWCoeff = 1;
                }

                double strengthValueCoeff = Math.Abs(setting.StrengthValueCoeff);
                if (strengthValueCoeff < 0.001)
                {
                    strengthValueCoeff = 1;
                }

                double strengthLimitCoeff = Math.Abs(setting.StrengthLimitCoeff);
                if (strengthLimitCoeff < 0.001)
                {
                    strengthLimitCoeff = 1;
                }

                // Zero strength settings fall back to 1, so the ratio is 1 when both are unset. A
                // limit of 0.9 over a value of 1.0 gives 0.9.
                double strengthCoeff = strengthLimitCoeff / strengthValueCoeff;

                System.Collections.Generic.Dictionary<int, verfiSHMemberCheck> checkResultDic = new System.Collections.Generic.Dictionary<int, verfiSHMemberCheck>();

                foreach (XmlCalModelElement element in m_calModel.m_calElements)
                {
                    int iEleNo = element.iElemNo;
                    // Virtual elements are never checked. A non-null checkEles restricts the run
                    // to the listed element numbers, and a null list checks every element.
                    if (element.bVirtualEle)
                    {
                        continue;
                    }

                    if (checkEles != null && !checkEles.Contains(iEleNo))
                    {
                        continue;
                    }

                    // The result list is indexed by element number, so every element number must
                    // be a valid position in it. An invalid number throws, and the whole call then
                    // returns null.
                    XMLCalElementResult calResult = m_calResult.EleCalResults[iEleNo];
                    // Only Beam or Column is chosen here; every non-beam element is checked as a
                    // column.
                    verfiMemberType memberType = verfiMemberType.Column;
                    if (verfiSHStressCommon.IsBeamMember(element))
                    {
                        memberType = verfiMemberType.Beam;
                    }

                    verfiSHMemberCheck stressChecker = ElementGenerator.GenerateElement(tmpCode, memberType, this, m_calModel, iEleNo, calResult, rigidValue, netWCoeff, element.ux, element.uy, strengthCoeff);
                    if (stressChecker != null)
                    {
                        stressChecker.ExecChecking();
                        // A repeated element number makes Add throw, which also ends in a null
                        // return.
                        checkResultDic.Add(iEleNo, stressChecker);
                    }
                }

                return checkResultDic;
            }
            catch (System.Exception)
            {
                // Any failure discards the checkers already built, so callers get null rather than
                // a partial dictionary.
                return null;
            }
        }

        public System.Collections.Generic.Dictionary<int, SHNodeCheck> CheckNodeByConfig()
        {
            try
            {
                XmlCodeSetting setting = m_checkConfig;
                VerificationCode tmpCode = (VerificationCode)setting.CheckCode;
                double rigidValue = Math.Abs(setting.RigidValue);
                if (rigidValue < 0.001)
                {
                    rigidValue = 0;
                }

                double netWCoeff = Math.Abs(setting.NetSectCoeff);
                if (netWCoeff < 0.001 || netWCoeff > 1.0)
                {
                    netWCoeff = 1;
                }

                double strengthValueCoeff = Math.Abs(setting.StrengthValueCoeff);
                if (strengthValueCoeff < 0.001)
                {
                    strengthValueCoeff = 1;
                }

                double strengthLimitCoeff = Math.Abs(setting.StrengthLimitCoeff);
                if (strengthLimitCoeff < 0.001)
                {
                    strengthLimitCoeff = 1;
                }

                double strengthCoeff = strengthLimitCoeff / strengthValueCoeff;

                System.Collections.Generic.Dictionary<int, SHNodeCheck> resultDic = new System.Collections.Generic.Dictionary<int, SHNodeCheck>();
                
                foreach (XMLGroupNodeInfo nodeInfo in m_calModel.m_calJointDatas)
                {
                    SHNodeCheck nodeChecker = ElementGenerator.GenerateNodeCheck(tmpCode, this, m_calModel, nodeInfo.nodeNo, nodeInfo, netWCoeff);
                    if (nodeChecker != null)
                    {
                        nodeChecker.ExecChecking();
                        // Joint checkers are keyed by node number. A duplicate node number throws,
                        // and the method returns null.
                        resultDic.Add(nodeInfo.nodeNo, nodeChecker);
                    }
                }

                return resultDic;
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /* 计算长度计算系数 */
        [return: MarshalAs(UnmanagedType.U1)]
        public bool CalculationLengthCoefficient()
        {
            try
            {
                XmlCodeSetting setting = m_checkConfig;
                VerificationCode tmpCode = (VerificationCode)setting.CheckCode;
                double rigidValue = setting.RigidValue;
                if (rigidValue < 0)
                {
                    rigidValue = 0;
                }

                // Groups are built again from the working conditions rather than taken from
                // m_partFactorGroups, so this step does not depend on InitCodeSetting having run.
                List<LoadComboGroupInfo> partFactorGroup = LoadCaseUtil.GenerateLoadComboGroup(setting.WorkingConditions);

                foreach (XmlCalModelElement element in m_calModel.m_calElements)
                {
                    int iEleNo = element.iElemNo;
                    // Direction 0 uses the section's Iy and direction 1 its Iz. Every element,
                    // virtual or not, gets both values overwritten, and beams always receive 1.
                    element.ux = verfiSHStressCommon.CalcElementLengthCoef(m_calModel, m_calResult, partFactorGroup, iEleNo, 0);
                    element.uy = verfiSHStressCommon.CalcElementLengthCoef(m_calModel, m_calResult, partFactorGroup, iEleNo, 1);
                }
            }
            catch (System.Exception)
            {
                // An exception stops the loop, so earlier elements keep their new coefficients and
                // later ones keep their old values.
                return false;
            }

            return true;
        }

        public double GetDeflectionLimit()
        { return m_deflectionLimit; }

        public double GetSlenderPullLimit()
        { return m_slenderPullLimit; }

        public double GetSlenderPushLimit()
        { return m_slenderPushLimit; }

        public List<LoadComboGroupInfo> GetLoadComboGroupInfo()
        { return m_partFactorGroups; }

        public XMLCalElementResult GetCalElmentResult(int eleNo)
        {
            XMLCalElementResult tmpCalResult = null;
            // Out-of-range numbers, including negative ones, give null instead of throwing.
            if (eleNo > -1 && eleNo < m_calResult.EleCalResults.Count)
            {
                tmpCalResult = m_calResult.EleCalResults[eleNo];
            }

            return tmpCalResult;
        }

        /* 初始化钢构件验算配置参数 */
        private void InitCodeSetting()
        {
            XmlCodeSetting setting = m_checkConfig;
            // Absolute values are taken. Near-zero settings fall back to 200 for deflection, 300
            // for tension slenderness and 150 for compression slenderness.
            double deflectionLimit = Math.Abs(setting.DeflectionValue);
            m_deflectionLimit = deflectionLimit;
            if (deflectionLimit < 0.001)
            {
                m_deflectionLimit = 200;
            }

            double valuePull = Math.Abs(setting.SlenderValuePull);
            m_slenderPullLimit = valuePull;
            if (valuePull < 0.001)
            {
                m_slenderPullLimit = 300;
            }

            double valuePush = Math.Abs(setting.SlenderValuePush);
            m_slenderPushLimit = valuePush;
            if (valuePush < 0.001)
            {
                m_slenderPushLimit = 150;
            }

            // Member checkers read this list during construction to build their combined forces
            // and displacements; until this line runs it is null.
            m_partFactorGroups = LoadCaseUtil.GenerateLoadComboGroup(setting.WorkingConditions);
        }

        private XmlCalModel m_calModel;					// 钢构件模型数据
        private XMLCalModelResult m_calResult;				// 钢构件计算结果
        private XmlCodeSetting m_checkConfig;				// 钢构件验算配置参数

        private double m_deflectionLimit;					// 验算用的挠度值

        private double m_slenderPullLimit;					// 验算用的拉杆长细比
        private double m_slenderPushLimit;					// 验算用的压杆长细比

        private List<LoadComboGroupInfo> m_partFactorGroups;			// 验算用的荷载组合，分组后
    }
}
