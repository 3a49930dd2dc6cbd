/*
 * Runs the multilayer hanger install. It sets the UI culture and the telemetry command name, then
 * returns false after restoring the culture if the document is not valid. It then collects integer
 * tests under condition keys: direction type, install mode, connect type, element count, layer
 * count, rod count, usage flag and function support flag. pickPipeByConditon receives that
 * dictionary first. Only if it returns true is the dictionary passed on to the inherited execute
 * overload, whose outcome is returned after the culture is restored.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BrabeRex;

namespace AldaZa
{
    public class InstallMultilayerHangerCommand : SHInstallCommand
    {
        public InstallMultilayerHangerCommand()
        { 
        }

        #region IExternalCommand

        public override Boolean execute()
        {
            setRevitUICulture();

            SHTelemetrySettings.CurrentCommandName = SHCommandName.SH_INSTALLMULTILAYERHANGER;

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
            // Uses the equal operator with 2, so the OR built next admits a direction type of 0 or
            // 2 and rejects 1.
            IntConditionMatch notEqualConditionMatchSystemDir = new IntConditionMatch(Operator.EqualOperator, 2);
            ConditionMatch logicalOrConditionMatchSystemDir = new LogicalOrconditionMatch(equalConditionMatchSystemDir, notEqualConditionMatchSystemDir);
            matchDictionary.Add(SHConditionKey.SYSTEMDIRTYPEKEY, logicalOrConditionMatchSystemDir);

            // install mode match
            IntConditionMatch equalConditionMatchInstallMode = new IntConditionMatch(Operator.EqualOperator, 1);
            matchDictionary.Add(SHConditionKey.INSTALLMODEKEY, equalConditionMatchInstallMode);

            // connect type match
            IntConditionMatch notEqualConditionMatchConnectType = new IntConditionMatch(Operator.NotEqualOperator, 4);
            matchDictionary.Add(SHConditionKey.CONNECTTYPE, notEqualConditionMatchConnectType);

            // mep count match
            IntConditionMatch greatEqualMatchMepCount = new IntConditionMatch(Operator.GreatequalOperator, 0);
            matchDictionary.Add(SHConditionKey.MEPCOUNTKEY, greatEqualMatchMepCount);

            // layers match
            IntConditionMatch greatThanMatchLayers = new IntConditionMatch(Operator.GreatequalOperator, 2);
            matchDictionary.Add(SHConditionKey.LAYERSKEY, greatThanMatchLayers);

            // rod number
            IntConditionMatch equalConditionMatchRodNumber = new IntConditionMatch(Operator.EqualOperator, 2);
            matchDictionary.Add(SHConditionKey.RODNUMBERKEY, equalConditionMatchRodNumber);

            // usage flag
            IntConditionMatch equalConditionMatchusageFlag = new IntConditionMatch(Operator.EqualOperator, 0);
            matchDictionary.Add(SHConditionKey.USAGEFLAGKEY, equalConditionMatchusageFlag);

            IntConditionMatch supportFlagUsed = new IntConditionMatch(Operator.NotEqualOperator, 0);
            IntConditionMatch notSupportFlagUsed = new IntConditionMatch(Operator.NotEqualOperator, 3);
            // Both tests must hold, so only flags other than 0 and 3 pass.
            ConditionMatch functionSupportMatch = new LogicalAndconditionMatch(supportFlagUsed, notSupportFlagUsed);
            matchDictionary.Add(SHConditionKey.FunctionSupportFlag, functionSupportMatch);

            // The inherited execute overload runs only when picking succeeds.
            if (pickPipeByConditon(matchDictionary))
            {
                isCommandSuccess = execute(matchDictionary);
            }

            // Reached on the success and the failure path alike, so the culture switch made at the
            // start is undone before this return.
            restoreRevitUICulture();
            return isCommandSuccess;
        }

        #endregion
    }
}
