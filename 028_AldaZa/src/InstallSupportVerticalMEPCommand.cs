/*
 * Runs the support install for vertical elements. It switches the UI culture, assigns the
 * telemetry command name, and exits with false after restoring the culture if the document is not
 * valid. It then builds integer tests under condition keys for direction type, install mode, usage
 * flag and function support flag. pickPipeByConditon receives them and, if it returns true, the
 * inherited execute overload runs. The culture is restored before both returns.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BrabeRex;

namespace AldaZa
{
    public class InstallSupportVerticalMEPCommand : SHInstallCommand
    {
        public InstallSupportVerticalMEPCommand()
        { 
        }

        #region IExternalCommand

        public override Boolean execute()
        {
            setRevitUICulture();

            SHTelemetrySettings.CurrentCommandName = SHCommandName.SH_INSTALLSUPPORTVERTICALMEP;

            if (!checkDocumentValid())
            {
                restoreRevitUICulture();
                return false;
            }

            Dictionary<String, ConditionMatch> matchDictionary;
            Boolean isCommandSuccess = false;

            matchDictionary = new Dictionary<string, ConditionMatch>();

            // system dir type match
            IntConditionMatch equalConditionMatchSystemDir = new IntConditionMatch(Operator.EqualOperator, 1);
            IntConditionMatch notEqualConditionMatchSystemDir = new IntConditionMatch(Operator.EqualOperator, 2);
            // Unlike the 0-or-2 pairing, this OR admits a direction type of 1 or 2, so 0 fails
            // both sides.
            ConditionMatch logicalOrConditionMatchSystemDir = new LogicalOrconditionMatch(equalConditionMatchSystemDir, notEqualConditionMatchSystemDir);
            matchDictionary.Add(SHConditionKey.SYSTEMDIRTYPEKEY, logicalOrConditionMatchSystemDir);

            // install mode match
            IntConditionMatch equalConditionMatchInstallMode = new IntConditionMatch(Operator.EqualOperator, 0);
            matchDictionary.Add(SHConditionKey.INSTALLMODEKEY, equalConditionMatchInstallMode);

            // usage flag
            IntConditionMatch equalConditionMatchusageFlag = new IntConditionMatch(Operator.EqualOperator, 0);
            matchDictionary.Add(SHConditionKey.USAGEFLAGKEY, equalConditionMatchusageFlag);

            IntConditionMatch supportFlagUsed = new IntConditionMatch(Operator.NotEqualOperator, 0);
            IntConditionMatch notSupportFlagUsed = new IntConditionMatch(Operator.NotEqualOperator, 3);
            // Both not-equal tests must hold, so 1 or 2 passes and 0 or 3 fails.
            ConditionMatch functionSupportMatch = new LogicalAndconditionMatch(supportFlagUsed, notSupportFlagUsed);
            matchDictionary.Add(SHConditionKey.FunctionSupportFlag, functionSupportMatch);

            // The install overload is reached only after a successful pick.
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
