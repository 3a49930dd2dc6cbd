/*
 * Runs the multilayer floor-support install. It switches the UI culture, assigns the telemetry
 * name, and exits with false after restoring the culture when the document check fails. It then
 * gathers integer tests under condition keys for connect type, direction type, install mode, layer
 * count, usage flag and function support flag. That dictionary goes to pickPipeByConditon and, if
 * picking returns true, to the inherited execute overload. The culture is restored before the
 * result is returned.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BrabeRex;

namespace AldaZa
{
    public class InstallMultilayerSupportFloorCommand : SHInstallCommand
    {
        public InstallMultilayerSupportFloorCommand()
        { 
        }

        #region IExternalCommand

        public override Boolean execute()
        {
            setRevitUICulture();

            SHTelemetrySettings.CurrentCommandName = SHCommandName.SH_INSTALLMULTILAYERSUPPORTFLOOR;

            if (!checkDocumentValid())
            {
                restoreRevitUICulture();
                return false;
            }

            Dictionary<String, ConditionMatch> matchDictionary;
            Boolean isCommandSuccess = false;

            matchDictionary = new Dictionary<string, ConditionMatch>();
            // connect type match
            IntConditionMatch equalConditionMatchConnectType = new IntConditionMatch(Operator.EqualOperator, 3);
            matchDictionary.Add(SHConditionKey.CONNECTTYPE, equalConditionMatchConnectType);

            // system dir type match
            IntConditionMatch equalConditionMatchSystemDir = new IntConditionMatch(Operator.EqualOperator, 0);
            IntConditionMatch equalConditionMatchSystemDir_2 = new IntConditionMatch(Operator.EqualOperator, 2);
            // The OR of the two equal tests admits a direction type of 0 or 2, so 1 is rejected.
            ConditionMatch equalConditionMatchSystemDirOr = new LogicalOrconditionMatch(equalConditionMatchSystemDir, equalConditionMatchSystemDir_2);
            matchDictionary.Add(SHConditionKey.SYSTEMDIRTYPEKEY, equalConditionMatchSystemDirOr);

            // install mode
            IntConditionMatch equalConditionMatchInstallMode = new IntConditionMatch(Operator.EqualOperator, 0);
            matchDictionary.Add(SHConditionKey.INSTALLMODEKEY, equalConditionMatchInstallMode);

            // layers match
            IntConditionMatch equalConditionMatchLayers = new IntConditionMatch(Operator.GreatequalOperator, 2);
            matchDictionary.Add(SHConditionKey.LAYERSKEY, equalConditionMatchLayers);

            // usage flag
            IntConditionMatch equalConditionMatchusageFlag = new IntConditionMatch(Operator.EqualOperator, 0);
            matchDictionary.Add(SHConditionKey.USAGEFLAGKEY, equalConditionMatchusageFlag);

            IntConditionMatch supportFlagUsed = new IntConditionMatch(Operator.NotEqualOperator, 0);
            IntConditionMatch notSupportFlagUsed = new IntConditionMatch(Operator.NotEqualOperator, 3);
            // Requires both not-equal tests, so a flag of 1 or 2 passes and 0 or 3 fails.
            ConditionMatch functionSupportMatch = new LogicalAndconditionMatch(supportFlagUsed, notSupportFlagUsed);
            matchDictionary.Add(SHConditionKey.FunctionSupportFlag, functionSupportMatch);

            // Without a successful pick the install call is skipped and false is returned.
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
