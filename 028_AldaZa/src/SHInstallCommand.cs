/*
 * Serves as the base for the install commands. A subclass builds a dictionary of family conditions
 * and calls a pick method. The pick method fills the protected fields with the chosen services,
 * their point and, for some installs, a picked support, and it merges the services' own conditions
 * into the dictionary. The subclass then calls execute(conditions) to show the install dialog and
 * place the chosen support. Because the fields are the state shared between these calls, a pick
 * must run before execute(conditions).
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ZalveZo;
using BrabeRex;
using AlveVia;

namespace AldaZa
{
    public class SHInstallCommand : SHBaseCommand
    {
        /// <summary>
        /// Holds the services the support is placed on. The constructor creates it empty, and the
        /// pick methods or subclasses fill it.
        /// </summary>
        protected MEPDataList m_outPipeDatas;
        /// <summary>
        /// The reference point of the picked services, passed to the dialog and to the condition
        /// builder.
        /// </summary>
        protected Point3D m_outPipePt;
        /// <summary>
        /// The support that some installs pick first. When it is set and has an id, that id goes to
        /// the dialog as the root.
        /// </summary>
        protected SHInstance m_shInstace;
        /// <summary>
        /// The point on the picked support, filled by PickSHInstance.
        /// </summary>
        protected Point3D m_outSHPt;

        public SHInstallCommand()
        {
            m_outPipeDatas = new MEPDataList();
            m_shInstace = null;
        }

        /// <summary>
        /// The base execute does nothing and reports failure; subclasses override it.
        /// </summary>
        public override bool execute()
        {
            return false;
        }

        /// <summary>
        /// The placement step of every install: the install dialog offers the families that meet
        /// the conditions and places the chosen one on the picked services (on the picked
        /// support, for the installs that pick one first). True once a support is placed.
        /// </summary>
        public bool execute(Dictionary<string, ConditionMatch> familyConditions)
        {
            var avRootSHIds = new List<string>();
            // The root-id list stays empty unless a support was picked and has a non-empty id.
            if (m_shInstace != null && !string.IsNullOrEmpty(m_shInstace.InstanceID))
                avRootSHIds.Add(m_shInstace.InstanceID);
            var director = new BelviLix.Plugins.SH.UI.InstallDirector();
            bool ok = director.showDialog(m_outPipeDatas, familyConditions, m_outPipePt, avRootSHIds, m_outSHPt, SHInteractionManager.GetInstance().RevitHwnd);
            if (!ok)
                return false;
            // Telemetry is stored only after the dialog succeeds, so a cancelled dialog leaves the
            // previous value in place.
            m_telemetryInfo = director.getUIInformation();
            // the chosen support: its family made in the document, then placed on the services
            SHInstance sh = director.SelectedSHInstance;
            bool isSymbolExisted = false;
            // ConvertFamily must succeed before the instance is created in a transaction on
            // m_outPipeDatas; otherwise nothing is placed.
            if (!SHInstallLogic.ConvertFamily(sh, ref isSymbolExisted))
                return false;
            return SHInteractionManager.GetInstance().SHInteraction.createInstanceInTransaction(sh, m_outPipeDatas, true);
        }

        public override TelemetryBaseInfo getTelemetryStr()
        {
            return this.m_telemetryInfo;
        }

        /// <summary>
        /// 组合选管，通过condition
        /// </summary>
        /// <param name="familyConditions"></param>
        /// <returns></returns>
        protected bool pickPipeByConditon(Dictionary<string, ConditionMatch> familyConditions)
        {
            MEPModelData refMep = null;
            bool isPickConfigMode = false;
            bool isQuickMode = true;
            // isPickConfigMode becomes true when the usage-flag condition accepts "1". It switches
            // the single pick to PickWaterPipe and sets the segment types to 1 during the
            // multi-pick.
            if (familyConditions.ContainsKey(SHConditionKey.USAGEFLAGKEY))
            {
                //取水管一定需要配管
                isPickConfigMode = familyConditions[SHConditionKey.USAGEFLAGKEY].IsMatch("1");
            }
            // Quick mode needs MEPCOUNTKEY to accept "1" and to reject each of "0", "2" and "3".
            // For example, an Equal-1 match keeps quick mode, while a missing key turns it off.
            if (familyConditions.ContainsKey(SHConditionKey.MEPCOUNTKEY))
            {
                // 不支持1根，不使用快速选择
                if (!familyConditions[SHConditionKey.MEPCOUNTKEY].IsMatch("1"))
                {
                    isQuickMode = false;
                }
                else if (familyConditions[SHConditionKey.MEPCOUNTKEY].IsMatch("0") ||
                         familyConditions[SHConditionKey.MEPCOUNTKEY].IsMatch("2") ||
                         familyConditions[SHConditionKey.MEPCOUNTKEY].IsMatch("3"))
                {
                    isQuickMode = false;
                }
            }
            else
            {
                isQuickMode = false;
            }
            if (isQuickMode)
            {
                // Each pick replaces the list with the single picked service. The loop repeats
                // until one service meets the conditions; if a pick fails, the method returns
                // false.
                while (SHInstallLogic.PickPipe(ref refMep, ref m_outPipePt))
                {
                    m_outPipeDatas.Clear();
                    m_outPipeDatas.Add(refMep);
                    //先判断是否满足条件
                    if (SHCommonLogic.CheckMEPMatchFamilyConditions(m_outPipeDatas, m_outPipePt, familyConditions))
                    {
                        //组合选管条件
                        mergeMepConditions(familyConditions);
                        SHInteractionManager.GetInstance().SHInteraction.SetCanUseTypesForSeg(0);
                        return true;
                    }
                }

                return false;
            }
            if (!isPickConfigMode)
            {
                if (!SHInstallLogic.PickPipe(ref refMep, ref m_outPipePt))
                {
                    return false;
                }
            }
            else
            {
                if (!SHInstallLogic.PickWaterPipe(ref refMep, ref m_outPipePt))
                {
                    return false;
                }
            }

            // The first service goes straight into m_outPipeDatas. A separate copy list, seeded
            // with it, is handed to the multi-pick so that its results can be filtered.
            m_outPipeDatas.Add(refMep);
            var copyOutPipeDatas = new MEPDataList();
            copyOutPipeDatas.Add(refMep);
            var copyOutPipePt = m_outPipePt;
            // The segment types are set to 0, or to 1 in config mode, for the multi-pick. They are
            // reset to 0 on every exit after this point.
            SHInteractionManager.GetInstance().SHInteraction.SetCanUseTypesForSeg(0);
            if (isPickConfigMode)
            {
                SHInteractionManager.GetInstance().SHInteraction.SetCanUseTypesForSeg(1);
            }
            if (!SHInteractionManager.GetInstance().SHInteraction.pickPipes(ref copyOutPipeDatas, ref copyOutPipePt))
            {
                SHInteractionManager.GetInstance().SHInteraction.SetCanUseTypesForSeg(0);
                return false;
            }

            // Services are compared by UniqueIdentify, and only those other than the reference one
            // are appended, so the first service is not added twice.
            foreach (var pipeData in copyOutPipeDatas)
            {
                if (pipeData.UniqueIdentify() != refMep.UniqueIdentify())
                {
                    m_outPipeDatas.Add(pipeData);
                }
            }

            //组合选管条件
            mergeMepConditions(familyConditions);
            SHInteractionManager.GetInstance().SHInteraction.SetCanUseTypesForSeg(0);
            return true;
        }

        /// <summary>
        /// 组合选管，通过condition
        /// </summary>
        /// <param name="familyConditions"></param>
        /// <param name="refMep"></param>
        /// <param name="pt"></param>
        /// <returns></returns>
        protected bool pickNestedPipeByConditon(Dictionary<string, ConditionMatch> familyConditions, MEPModelData refMep, Point3D pt)
        {
            // The support's location is the default point. If the first picked service is a
            // fitting, that fitting's install point replaces it.
            this.m_outPipePt = pt;
            if (!SHInteractionManager.GetInstance().SHInteraction.pickIntegratedSHPipes(ref m_outPipeDatas, refMep, pt))
            {
                return false;
            }
            if (m_outPipeDatas.Count > 0 && m_outPipeDatas[0].FittingData())
            {
                Point3D tempPt = m_outPipeDatas[0].GetInstallPoint();
                m_outPipePt = tempPt;
            }
            // 组装mepCondition
            mergeMepConditions(familyConditions);
            return true;

        }

        /// <summary>
        /// 获取取不支持配管的安装方式条件
        /// </summary>
        /// <returns></returns>
        protected ConditionMatch getNotSubPartIntallModeCondition()
        {
            // Excludes the Nested and Opening install modes.
            var installModeCondition =
                new LogicalAndconditionMatch(
                    new IntConditionMatch(Operator.NotEqual, (int)SHInstallMode.Nested),
                    new IntConditionMatch(Operator.NotEqual, (int)SHInstallMode.Opening));
            return installModeCondition;
        }

        /// <summary>
        /// Adds the conditions derived from the picked services and point. A key already present
        /// gets both conditions joined with AND, so the family must satisfy both. For example, an
        /// existing INSTALLMODEKEY match becomes AND(service condition, existing).
        /// </summary>
        private void mergeMepConditions(Dictionary<string, ConditionMatch> familyConditions)
        {
            Dictionary<string, ConditionMatch> mepCondition = null;
            mepCondition = new Dictionary<string, ConditionMatch>();
            SHCommonLogic.ConstructMEPFamilyConditionList(m_outPipeDatas, m_outPipePt, ref mepCondition);
            //组合选管条件
            foreach (var sh in mepCondition)
            {
                if (!familyConditions.ContainsKey(sh.Key))
                {
                    familyConditions.Add(sh.Key, sh.Value);
                }
                else
                {
                    ConditionMatch thicknessList1 = sh.Value;
                    ConditionMatch thicknessList2 = familyConditions[sh.Key];
                    var logicalAndCon = new LogicalAndconditionMatch(thicknessList1, thicknessList2);
                    familyConditions[sh.Key] = logicalAndCon;
                }
            }
        }
    }
}
