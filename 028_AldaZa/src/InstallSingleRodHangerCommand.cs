/*
 * Installs a single-rod hanger on one picked service. It builds conditions on system direction,
 * install mode, rod count, connect type, service count, usage flag and function-support flag. The
 * pick and placement steps of SHInstallCommand then run on these conditions.
 */
using System.Collections.Generic;
using BrabeRex;

namespace AldaZa
{
    /// <summary>
    /// 单吊杆吊架安装
    /// </summary>
    public class InstallSingleRodHangerCommand : SHInstallCommand
    {
        public InstallSingleRodHangerCommand()
        {
        }

        public override bool execute()
        {
            this.setRevitUICulture();
            SHTelemetrySettings.CurrentCommandName = SHCommandName.InstallSingleRodHanger;
            if (!this.checkDocumentValid())
            {
                this.restoreRevitUICulture();
                return false;
            }
            Dictionary<string, ConditionMatch> conditions;
            bool isExcuteOK = false;
            conditions = new Dictionary<string, ConditionMatch>();
            //配管路线
            var directParticipateCondition =
                new LogicalOrconditionMatch(new IntConditionMatch(Operator.Equal, 0),
                                            new IntConditionMatch(Operator.Equal, 2));
            // The system direction type must be 0 or 2; the two checks are joined with OR.
            conditions.Add(SHConditionKey.SYSTEMDIRTYPEKEY, directParticipateCondition);

            //构造安装方式匹配条件
            var installCondition =
                new LogicalOrconditionMatch(
                    new IntConditionMatch(Operator.Equal, (int) SHInstallMode.TopMultiDirection),
                    new IntConditionMatch(Operator.Equal, (int) SHInstallMode.TopOpening));

            // Only TopMultiDirection or TopOpening families qualify.
            conditions.Add(SHConditionKey.INSTALLMODEKEY, installCondition);
            //传入吊架方式为单吊
            conditions.Add(SHConditionKey.RODNUMBERKEY,
                           new IntConditionMatch(Operator.Equal, 1));

            // Connect type 4 is excluded.
            conditions.Add(SHConditionKey.CONNECTTYPE, new IntConditionMatch(Operator.NotEqual, 4));

            //已选管道为1根
            conditions.Add(SHConditionKey.MEPCOUNTKEY,
                           new IntConditionMatch(Operator.Equal, 1));

            // The usage flag must be NoUsed. pickPipeByConditon tests this match against "1" to
            // choose between the water-pipe pick and the plain pick.
            conditions.Add(SHConditionKey.USAGEFLAGKEY,
                           new IntConditionMatch(Operator.Equal,
                                                 (int) SHUsageFlag.NoUsed));

            ConditionMatch usageFlagCondition = new IntConditionMatch(Operator.NotEqual, (int)SHUsageFlag.NoUsed);
            ConditionMatch usageFlagLogicCondition = new IntConditionMatch(Operator.NotEqual, 3);
            ConditionMatch usageFlag = new LogicalAndconditionMatch(usageFlagCondition, usageFlagLogicCondition);
            conditions.Add(SHConditionKey.FunctionSupportFlag, usageFlag);

            // The MEPCOUNTKEY match equals 1, so it accepts "1" and none of "0", "2" or "3". That
            // makes the quick loop run: each picked service is checked alone against the
            // conditions until one fits or the pick is cancelled.
            if (pickPipeByConditon(conditions))
            {
                isExcuteOK = this.execute(conditions);
            }
            this.restoreRevitUICulture();
            return isExcuteOK;
        }
    }
}
