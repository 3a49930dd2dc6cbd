/*
 * Runs the anchor install. It builds conditions that a support family must meet, lets the user
 * pick services against them, then hands the merged conditions to the shared placement step in
 * SHInstallCommand.
 */
using System.Collections.Generic;
using ZalveZo;
using BrabeRex;


namespace AldaZa
{
    /// <summary>
    /// 锚栓安装
    /// 构造锚栓安装条件用于过滤锚栓族
    /// </summary>
    public class InstallAnchorSHCommand : SHInstallCommand
    {
        public InstallAnchorSHCommand()
        {
        }

        public override bool execute()
        {
            this.setRevitUICulture();
            SHTelemetrySettings.CurrentCommandName = SHCommandName.InstallAnchor;
            if (!this.checkDocumentValid())
            {
                this.restoreRevitUICulture();
                return false;
            }
            Dictionary<string, ConditionMatch> conditions;
            bool isExcuteOK = false;
            conditions = new Dictionary<string, ConditionMatch>();
            //构造功能支持标识匹配条件
            ConditionMatch topInstallCondition = new LogicalAndconditionMatch(
                new IntConditionMatch(Operator.NotEqual, (int) SHUsageFlag.NoUsed),
                new IntConditionMatch(Operator.NotEqual, 3));
            conditions.Add(SHConditionKey.FunctionSupportFlag, topInstallCondition);

            //构造用途标识码匹配条件
           IntConditionMatch usageFlagIntMatch = new IntConditionMatch(Operator.Equal, (int)SHUsageFlag.WaterPipe);
           // pickPipeByConditon tests this usage-flag match against "1" to decide whether to use
           // the water-pipe pick. With no MEPCOUNTKEY present, its quick pick loop is skipped.
           conditions.Add(SHConditionKey.USAGEFLAGKEY, usageFlagIntMatch);
           

            // The pick adds the picked services' own conditions into this dictionary, so the
            // placement step gets both sets. A cancelled pick ends with false.
            if (pickPipeByConditon(conditions))
            {
                isExcuteOK = this.execute(conditions);
            }
            this.restoreRevitUICulture();
            return isExcuteOK;
        }
    }
}
