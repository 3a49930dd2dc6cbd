/*
 * Installs a connecting part. Function-support and usage-flag conditions are built, then the pick
 * and placement steps of SHInstallCommand run on them.
 */
using System.Collections.Generic;
using BrabeRex;

namespace AldaZa
{
    /// <summary>
    /// 配管钢材吊杆连接部件
    /// </summary>
    public class InstallTransferSteelCommand : SHInstallCommand
    {
        public InstallTransferSteelCommand()
        {
        }

        public override bool execute()
        {
            this.setRevitUICulture();
            SHTelemetrySettings.CurrentCommandName = SHCommandName.InstallTransferSteel;
            if (!this.checkDocumentValid())
            {
                this.restoreRevitUICulture();
                return false;
            }
            Dictionary<string, ConditionMatch> conditions;
            bool isExcuteOK = false;
            conditions = new Dictionary<string, ConditionMatch>();
            //构造功能支持标识匹配条件
            ConditionMatch usageFlagMatch ;
            ConditionMatch topInstallCondition = new LogicalAndconditionMatch(
                new IntConditionMatch(Operator.NotEqual, (int)SHUsageFlag.NoUsed),
                new IntConditionMatch(Operator.NotEqual, 3));
            // FunctionSupportFlag may be neither NoUsed nor 3.
            conditions.Add(SHConditionKey.FunctionSupportFlag, topInstallCondition);
            // The usage flag is compared with the raw value 2, not with an SHUsageFlag member.
            usageFlagMatch = new IntConditionMatch(Operator.Equal, 2);
            conditions.Add(SHConditionKey.USAGEFLAGKEY, usageFlagMatch);

            // There is no MEPCOUNTKEY, so the plain pick followed by a multi-pick is taken; a
            // failed pick returns false.
            if (pickPipeByConditon(conditions))
            {
                isExcuteOK = this.execute(conditions);
            }
            this.restoreRevitUICulture();
            return isExcuteOK;
        }
    }
}
