/*
 * Installs bracing on an existing support. The user picks a support, and the code checks that some
 * related support in the current document can take bracing and is not bottom-mounted. It then
 * gathers the services the picked support touches and opens the placement step with Bottom-mode
 * families, filtered by usage flag. The fields m_shInstace, m_outSHPt, m_outPipeDatas and
 * m_outPipePt are filled here and later read by the inherited execute(conditions). A DataException
 * is shown in a message box and yields false; any other exception restores the UI culture and is
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Resources;
using System.Windows.Forms;
using ZalveZo;
using BrabeRex;
using AlveVia;

namespace AldaZa
{
    /// <summary>
    /// 防震安装
    /// </summary>
    public class InstallAntiSeiSHCommand : SHInstallCommand
    {
        public InstallAntiSeiSHCommand()
        {
        }

        public override bool execute()
        {
            Dictionary<string, ConditionMatch> conditions = null;
            MEPDataList meps = null;
            conditions = null;
            SHInstanceDB db = null;
            ISHInteraction intera = null;
            string id = null;
            SHInstance currentMainSh = null;
            HashSet<string> allRelatedShs = null;
            ConditionMatch subPartCondition = null;
            ConditionMatch topInstallCondition = null;
            SHUsageFlag shUsageFlag;
            ConditionMatch usageFlagCondition = null;
            this.setRevitUICulture();
            ResourceManager resMgr = SHCommonSettings.SHResourceManager;
            SHTelemetrySettings.CurrentCommandName = SHCommandName.AutoAntiVibra;
            bool isExcuteOK = false;
            if (!this.checkDocumentValid())
            {
                this.restoreRevitUICulture();
                return false;
            }

            int count;
            try
            {
                //选择sh
                if (!SHInstallLogic.PickSHInstance(ref m_shInstace, false, ref m_outSHPt))
                {
                    // Returns inside the try restore the culture first, as do the catch blocks and
                    // the normal end.
                    this.restoreRevitUICulture();
                    return false;
                }
                //1.判断该部件是否存在可配防震的部件
                allRelatedShs = SHCommonLogic.getAllRelatedSHInCurDoc(m_shInstace.InstanceID);
                if (allRelatedShs == null)
                {
                    this.restoreRevitUICulture();
                    return false;
                }
                db = SHInstanceDB.GetDB();
                intera = SHInteractionManager.GetInstance().SHInteraction;
                int hashCode = intera.GetDocumentHashCode();

                // count acts as a flag. The loop stops at the first related support that passes
                // canAddAntiSeismicSH and whose install mode is not Bottom, so count ends at 0 or
                // 1.
                count = 0;
                foreach (var tempSHId in allRelatedShs)
                {
                    id = tempSHId;
                    // Each id is looked up in the shared instance DB under the current document's
                    // hash code.
                    currentMainSh = db.GetSHInstanceById(id, hashCode);
                    if (!SHCommonLogic.canAddAntiSeismicSH(currentMainSh))
                    {
                        continue;
                    }
                    SHFamilyProperty shFData = currentMainSh.FamilyData;
                    if (shFData.InstallMode != SHInstallMode.Bottom)
                    {
                        count++;
                        break;
                    }
                }

                if (count <= 0)
                {
                    // If no related support qualifies, this DataException is caught below and its
                    // localized text shown in a warning box, so the command returns false rather
                    // than rethrowing.
                    throw new DataException(resMgr.GetString("UI_NoInstallBracingSH"));
                }

                //获取部件碰撞到的管道 Process mep datas
                meps = SHInteractionManager.GetInstance().SHInteraction.getMepDatasBySH(m_shInstace);
                // If no services touch the support, the command also returns false, but silently.
                if (meps == null || meps.Count == 0)
                {
                    this.restoreRevitUICulture();
                    return false;
                }


                conditions = new Dictionary<string, ConditionMatch>();

                //构造安装方式匹配条件
                subPartCondition = new IntConditionMatch(Operator.Equal, (int)SHInstallMode.Bottom);
                // Bracing families are limited to Bottom install mode, the very mode the check
                // above excluded for the related supports.
                conditions.Add(SHConditionKey.INSTALLMODEKEY, subPartCondition);

                //构造用途标识码匹配条件
                shUsageFlag = SHUsageFlag.NoUsed;
                // The picked support's family usage flag chooses the usage-flag condition.
                // WaterPipe supports ask for WaterPipe families; any other flag asks for NoUsed
                // ones.
                SHInstance tempsh = m_shInstace;
                if (tempsh != null)
                {
                    shUsageFlag = tempsh.FamilyData.UsageFlag;
                }
                if (shUsageFlag == SHUsageFlag.WaterPipe)
                {
                    //水管部件
                    topInstallCondition = new IntConditionMatch(Operator.Equal, (int)SHUsageFlag.WaterPipe);
                    conditions.Add(SHConditionKey.USAGEFLAGKEY, topInstallCondition);
                }
                else
                {
                    //其他部件
                    usageFlagCondition = new IntConditionMatch(Operator.Equal, (int)SHUsageFlag.NoUsed);
                    conditions.Add(SHConditionKey.USAGEFLAGKEY, usageFlagCondition);
                }

                // The touching services and the support's location go into the fields the
                // placement step reads. m_outPipeDatas is appended to here, not cleared.
                m_outPipeDatas.AddRange(meps);
                m_outPipePt = m_shInstace.InstancePlacement.Location;
                isExcuteOK = this.execute(conditions);
            }
            catch (DataException de)
            {
                //提示
                MessageBox.Show(de.Message, resMgr.GetString("UI_WaringTitle"));
            }
            catch (Exception)
            {
                // Other exceptions restore the culture before propagating, so the UI is not left
                // in the switched culture.
                this.restoreRevitUICulture();
                throw;
            }


            // Reached after a placement attempt, successful or not, or after a handled
            // DataException.
            this.restoreRevitUICulture();
            return isExcuteOK;
        }
    }
}
