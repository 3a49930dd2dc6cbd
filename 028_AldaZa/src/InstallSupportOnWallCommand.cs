/*
 * Runs the wall-support install. It switches the UI culture, sets the telemetry command name, and
 * returns false after restoring the culture if the document check fails. It then stores integer
 * tests under condition keys for direction type, install mode, connect type, usage flag and
 * function support flag. That dictionary goes to pickPipeByConditon and, on success, to the
 * inherited execute overload. The culture is restored before the result is returned.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BrabeRex;

namespace AldaZa
{
    public class InstallSupportOnWallCommand : SHInstallCommand
    {
        public InstallSupportOnWallCommand()
        { 
        }

        #region IExternalCommand

        public override Boolean execute()
        {
            setRevitUICulture();

            SHTelemetrySettings.CurrentCommandName = SHCommandName.SH_INSTALLSUPPORTONWALL;

            if (!checkDocumentValid())
            {
                restoreRevitUICulture();
                return false;
            }

            Dictionary<String, ConditionMatch> matchDictionary;
            Boolean isCommandSuccess = false;

            matchDictionary = new Dictionary<string, ConditionMatch>();

            // system dir type match
            IntConditionMatch equalConditionMatchSystemDir = new IntConditionMatch(Operator.EqualOperator, 0);
            // Uses the equal operator with 2, so the OR admits a direction type of 0 or 2.
            IntConditionMatch notEqualConditionMatchSystemDir = new IntConditionMatch(Operator.EqualOperator, 2);
            ConditionMatch logicalOrConditionMatchSystemDir = new LogicalOrconditionMatch(equalConditionMatchSystemDir, notEqualConditionMatchSystemDir);
            matchDictionary.Add(SHConditionKey.SYSTEMDIRTYPEKEY, logicalOrConditionMatchSystemDir);

            // install mode match
            IntConditionMatch equalConditionMatchInstallMode = new IntConditionMatch(Operator.EqualOperator, 0);
            matchDictionary.Add(SHConditionKey.INSTALLMODEKEY, equalConditionMatchInstallMode);

            // connect type
            IntConditionMatch notEqualConditionMatchConnectType = new IntConditionMatch(Operator.EqualOperator, 1);
            matchDictionary.Add(SHConditionKey.CONNECTTYPE, notEqualConditionMatchConnectType);

            // usage flag
            IntConditionMatch equalConditionMatchusageFlag = new IntConditionMatch(Operator.EqualOperator, 0);
            matchDictionary.Add(SHConditionKey.USAGEFLAGKEY, equalConditionMatchusageFlag);

            IntConditionMatch supportFlagUsed = new IntConditionMatch(Operator.NotEqualOperator, 0);
            IntConditionMatch notSupportFlagUsed = new IntConditionMatch(Operator.NotEqualOperator, 3);
            // Passes only flags that are neither 0 nor 3, because both not-equal tests must hold.
            ConditionMatch functionSupportMatch = new LogicalAndconditionMatch(supportFlagUsed, notSupportFlagUsed);
            matchDictionary.Add(SHConditionKey.FunctionSupportFlag, functionSupportMatch);

            // The install overload runs only when picking returns true; otherwise false is
            // returned.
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
