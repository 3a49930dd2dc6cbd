/*
 * Runs the general install on picked services. It builds install-mode and function-support
 * conditions, lets the user pick services, and passes the merged conditions to the placement step
 * in SHInstallCommand.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ZalveZo;
using BrabeRex;
using AlveVia;

namespace AldaZa
{
    // 指定水管，常规安装
    public class InstallCommnonSHCommand : SHInstallCommand
    {
        public InstallCommnonSHCommand()
        {
        }

        public override bool execute()
        {
            this.setRevitUICulture();
            SHTelemetrySettings.CurrentCommandName = SHCommandName.OnlyMep;
            if (!this.checkDocumentValid())
            {
                this.restoreRevitUICulture();
                return false;
            }
            Dictionary<string, ConditionMatch> conditions;
            bool isExcuteOK = false;
            conditions = new Dictionary<string, ConditionMatch>();
            //构造安装方式匹配条件
            var installModeCondition = this.getNotSubPartIntallModeCondition();
            // The install mode must differ from 3, from Nested and Opening (via
            // getNotSubPartIntallModeCondition) and from Bottom. All four checks are joined with
            // AND.
            ConditionMatch installModeLogicalAndCondition = new LogicalAndconditionMatch(
                new LogicalAndconditionMatch(new IntConditionMatch(Operator.NotEqual, 3), installModeCondition),
                new IntConditionMatch(Operator.NotEqual, (int)SHInstallMode.Bottom));
            conditions.Add(SHConditionKey.INSTALLMODEKEY, installModeLogicalAndCondition);
            //构造功能支持标识匹配条件
            IntConditionMatch noUsedCondition = new IntConditionMatch(Operator.NotEqual, (int)SHUsageFlag.NoUsed);
            ConditionMatch otherFlagCondition = new IntConditionMatch(Operator.NotEqual, 3);
            ConditionMatch usageFlagMatch = new LogicalAndconditionMatch(noUsedCondition, otherFlagCondition);
            // FunctionSupportFlag must be neither NoUsed nor 3.
            conditions.Add(SHConditionKey.FunctionSupportFlag, usageFlagMatch);


            // The dictionary has no USAGEFLAGKEY and no MEPCOUNTKEY, so pickPipeByConditon uses
            // the plain pick followed by a multi-pick rather than the quick loop.
            if (pickPipeByConditon(conditions))
            {
                isExcuteOK = this.execute(conditions);
            }
            this.restoreRevitUICulture();
            return isExcuteOK;
        }
    }
}
