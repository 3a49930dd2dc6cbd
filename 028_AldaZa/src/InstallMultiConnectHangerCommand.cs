/*
 * Sets up and runs a connect-hanger install. It switches the UI culture, assigns the telemetry
 * command name, and returns false if the document check fails, restoring the culture first. It
 * then builds integer conditions keyed by condition keys. If pickPipeByConditon accepts them, the
 * same dictionary goes to the inherited execute overload, and that call decides the result.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BrabeRex;

namespace AldaZa
{
    public class InstallMultiConnectHangerCommand : SHInstallCommand
    {
        public InstallMultiConnectHangerCommand()
        { 
        }

        #region IExternalCommand

        public override Boolean execute()
        {
            setRevitUICulture();

            SHTelemetrySettings.CurrentCommandName = SHCommandName.SH_INSTALLMULTICONNECTHANGER;

            if (!checkDocumentValid())
            {
                restoreRevitUICulture();
                return false;
            }

            Dictionary<String, ConditionMatch> matchDictionary;
            Boolean isCommandSuccess = false;

            matchDictionary = new Dictionary<string, ConditionMatch>();

            // install mode match
            IntConditionMatch equalConditionMatchInstallMode = new IntConditionMatch(Operator.EqualOperator, 1);
            IntConditionMatch equalConditionMatchInstallMode_2 = new IntConditionMatch(Operator.EqualOperator, 0);
            // The OR admits an install mode of either 1 or 0, and any other mode fails both sides.
            ConditionMatch equalConditionMatchInstallModeWhole = new LogicalOrconditionMatch(equalConditionMatchInstallMode, equalConditionMatchInstallMode_2);
            matchDictionary.Add(SHConditionKey.INSTALLMODEKEY, equalConditionMatchInstallModeWhole);

            // connect type match
            IntConditionMatch notEqualConditionMatchConnectType = new IntConditionMatch(Operator.EqualOperator, 4);
            matchDictionary.Add(SHConditionKey.CONNECTTYPE, notEqualConditionMatchConnectType);

            // usage flag
            IntConditionMatch equalConditionMatchusageFlag = new IntConditionMatch(Operator.EqualOperator, 0);
            matchDictionary.Add(SHConditionKey.USAGEFLAGKEY, equalConditionMatchusageFlag);

            IntConditionMatch supportFlagUsed = new IntConditionMatch(Operator.NotEqualOperator, 0);
            IntConditionMatch notSupportFlagUsed = new IntConditionMatch(Operator.NotEqualOperator, 3);
            // Both not-equal tests must hold, so any flag except 0 and 3 passes. For example, 2
            // passes and 3 fails.
            ConditionMatch functionSupportMatch = new LogicalAndconditionMatch(supportFlagUsed, notSupportFlagUsed);
            matchDictionary.Add(SHConditionKey.FunctionSupportFlag, functionSupportMatch);

            // When picking fails, the install call is skipped and the command reports false.
            if (pickPipeByConditon(matchDictionary))
            {
                isCommandSuccess = execute(matchDictionary);
            }

            restoreRevitUICulture();
            return isCommandSuccess;
        }

        #endregion
    }
}
