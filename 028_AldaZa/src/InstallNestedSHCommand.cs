/*
 * Installs a combined support around an existing one. After the user picks a support, the services
 * it touches are collected, and the first of them becomes the reference for a further pick of
 * services around the support's location. Install-mode and function-support conditions are then
 * merged with the services' own conditions and passed to the placement step. Every exit restores
 * the UI culture, and exceptions are rethrown only after restoring it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZalveZo;
using BrabeRex;
using AlveVia;

namespace AldaZa
{
    /// <summary>
    /// 组合安装
    /// </summary>
    public class InstallNestedSHCommand : SHInstallCommand
    {
        public InstallNestedSHCommand()
        {
        }

        public override bool execute()
        {
            Dictionary<string, ConditionMatch> conditions = null;
            MEPDataList meps = null;
            conditions = null;

            this.setRevitUICulture();
            SHTelemetrySettings.CurrentCommandName = SHCommandName.AutoInclusive;
            if (!this.checkDocumentValid())
            {
                this.restoreRevitUICulture();
                return false;
            }
            bool isExcuteOK = false;
            try
            {
                // Fills m_shInstace and m_outSHPt. The placement step later reads these as the
                // root support and its point.
                if (!SHInstallLogic.PickSHInstance(ref m_shInstace, false, ref m_outSHPt))
                {
                    // This return and the others inside the try restore the culture themselves;
                    // the catch restores it before rethrowing.
                    this.restoreRevitUICulture();
                    return false;
                }


                //获取组合部件碰撞到的管道 Process mep datas
                meps = SHInteractionManager.GetInstance().SHInteraction.getMepDatasBySH(m_shInstace);
                // meps[0] is used below, so a null or empty list must stop here.
                if (meps == null || meps.Count == 0)
                {
                    this.restoreRevitUICulture();
                    return false;
                }


                conditions = new Dictionary<string, ConditionMatch>();
                //构造安装方式匹配条件
                ConditionMatch subPartCondition = new LogicalAndconditionMatch(
                    new IntConditionMatch(Operator.NotEqual, 3),
                    new IntConditionMatch(Operator.NotEqual, (int)SHInstallMode.Nested));
                //不支持开口
                ConditionMatch bottomoOpeningSupport = new LogicalAndconditionMatch(
                    new IntConditionMatch(Operator.NotEqual, (int)SHInstallMode.Bottom),
                    new IntConditionMatch(Operator.NotEqual, (int)SHInstallMode.Opening));
                // The install mode must not be 3, Nested, Bottom or Opening; all four checks are
                // joined with AND.
                ConditionMatch installModeCondition = new LogicalAndconditionMatch(subPartCondition, bottomoOpeningSupport);
                conditions.Add(SHConditionKey.INSTALLMODEKEY, installModeCondition);
                //构造功能支持标识匹配条件
                ConditionMatch firstFlagCondition = new IntConditionMatch(Operator.NotEqual, 2);
                ConditionMatch secondFlagCondition = new IntConditionMatch(Operator.NotEqual, 3);
                ConditionMatch usageFlagMatch = new LogicalAndconditionMatch(firstFlagCondition, secondFlagCondition);
                // FunctionSupportFlag must be neither 2 nor 3.
                conditions.Add(SHConditionKey.FunctionSupportFlag, usageFlagMatch);
                //取得部件Location

                Point3D shInstancePt = m_shInstace.InstancePlacement.Location;
                // The support's location becomes m_outPipePt, unless the first picked service is a
                // fitting; then that fitting's install point replaces it. A failed pick leaves
                // isExcuteOK false.
                if (pickNestedPipeByConditon(conditions, meps[0], shInstancePt))
                {
                    isExcuteOK = this.execute(conditions);
                }
            }
            catch (Exception)
            {
                this.restoreRevitUICulture();
                throw;
            }

            this.restoreRevitUICulture();
            return isExcuteOK;
        }
    }
}
