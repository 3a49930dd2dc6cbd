/*
 * Installs supports chosen in an automatic integrated-install dialog onto pipes picked under
 * family filter conditions. The parameterless execute builds three conditions keyed by
 * SHConditionKey and lets the user pick pipes that meet them. It then passes the same dictionary
 * to the overload, which shows the director's dialog and installs the chosen supports one at a
 * time. Each support is read from the director's instance list and MEP data list at the same
 * selection index, then goes through family conversion, calculation and creation in a transaction.
 * The ribbon and UI are disabled while a progress form counts the work, and re-enabled before the
 * director finishes the install and hands back telemetry.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BelviLix.Plugins.SH.UI;
using BelviLix.Plugins.SH.UI.Views;
using ZalveZo;
using BrabeRex;
using AlveVia;

namespace AldaZa
{
    public class InstallAutomaticIntegratedCommand : SHInstallCommand
    {
        public InstallAutomaticIntegratedCommand()
            : base()
        {
        }

        /// <summary>
        /// Returns false when the dialog is cancelled or when the director's two lists are missing
        /// or differ in length, and true otherwise, even if no support was created. The return
        /// attribute marshals the bool as a single byte.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool execute(Dictionary<string, ConditionMatch> familyConditions)
        {
            SHTelemetrySettings.sLaunchCommand = true;

            List<string> relatedSh = null;
            // relatedSh stays null when there is no current instance. Otherwise it is a new list
            // of the related support ids in the document, and it is empty when the lookup returns
            // null.
            if (m_shInstace != null)
            {
                var tempRelatedSh = SHCommonLogic.getAllRelatedSHInCurDoc(m_shInstace.InstanceID);
                if (tempRelatedSh == null)
                {
                    relatedSh = new List<string>();
                }
                else
                {
                    relatedSh = new List<string>(tempRelatedSh);
                }
            }

            InstallAutomaticIntergratedDirector director = new InstallAutomaticIntergratedDirector();
            var hwnd = SHInteractionManager.GetInstance().RevitHwnd;
            if (!director.showDialog(m_outPipeDatas, familyConditions, m_outPipePt, relatedSh, m_outSHPt, hwnd))
            {
                return false;
            }

            var shInstances = director.InstalledSHInstance;
            var shMepDatas = director.AllMEPDataList;
            // Instances and MEP data are read at the same selection index below, so the two lists
            // must have the same length.
            if (shInstances == null || shMepDatas == null || shInstances.Count != shMepDatas.Count)
            {
                return false;
            }
            // Shared across iterations: each ConvertFamily call overwrites it by ref, and the
            // telemetry records the latest value.
            bool isSymbolAvailable = false;
            UserOperationManager.BeginOperation();

            //install now
            var shInteraction = SHInteractionManager.GetInstance().SHInteraction;
            List<SHInstance> okInstances = new List<SHInstance>();

            var resourceManager = SHCommonSettings.SHResourceManager;
            int maxNum = shInstances.Count;

            var currentUnitIns = resourceManager.GetString("UI_InstanceProcessed");
            // For example, with 5 instances this builds "{0} / 5 " followed by the unit text, and
            // the {0} is left as a placeholder in the string given to the form.
            var progressUnitIns = "{0} / " + string.Format("{0}", maxNum) + " " + currentUnitIns;

            string captionStrIns = resourceManager.GetString("UI_AutoMatic_Install_Progress");
            shInteraction.SetRevitRibbonButtonEnable(false);
            ProgressForm progressFormIns = new ProgressForm(captionStrIns, progressUnitIns, maxNum);
            progressFormIns.HideAbortButton();
            shInteraction.DisenableRevitUI();

            bool isAbort = false;
            // Indices outside the instance list are skipped without advancing the progress form,
            // as are failed conversions and failed creations below.
            for (var j = 0; j < director.uiselectionCount(); j++)
            {
                if (director.selectionIndex(j) < 0 || director.selectionIndex(j) >= shInstances.Count)
                {
                    continue;
                }
                var shInstanceTmp = shInstances[director.selectionIndex(j)];
                var curmep = shMepDatas[director.selectionIndex(j)];
                try
                {
                    if (!SHInstallLogic.ConvertFamily(shInstanceTmp, ref isSymbolAvailable))
                    {
                        continue;
                    }
                    var telemetryInfo = m_telemetryInfo as InstallSHTelemetryInfo;
                    if (telemetryInfo != null)
                    {
                        telemetryInfo.IsSymbolExisted = isSymbolAvailable;
                    }

                    // CalculatedEverySH may replace shInstanceTmp through ref, but the creation
                    // call below reads the instance again from the list at the same index.
                    if (!director.CalculatedEverySH(curmep, ref shInstanceTmp))
                    {
                        progressFormIns.Increment();
                        continue;
                    }

                    if (!shInteraction.createInstanceInTransaction(shInstances[director.selectionIndex(j)], shMepDatas[director.selectionIndex(j)], true))
                    {
                        continue;
                    }
                    director.SHHasInstalled.Add(shInstances[director.selectionIndex(j)].InstanceID);
                    okInstances.Add(shInstances[director.selectionIndex(j)]);

                    // Clamps are added only from the third selection on (j = 2, 3, ...), and only
                    // when the automatic clamp setting is on.
                    if (j > 1 && SHCommonSettings.InstallClampsAutomatically)
                    {
                        SHInstallLogic.BatchInstallClamps(shInstances[director.selectionIndex(j)], shMepDatas[director.selectionIndex(j)]);
                    }
                }
                catch (System.Exception)
                {
                    // Any exception thrown for one support counts it as processed, and the loop
                    // moves on to the next selection.
                    progressFormIns.Increment();
                    continue;
                }

                progressFormIns.Increment();
            }
            progressFormIns.Close();
            shInteraction.SetRevitRibbonButtonEnable(true);
            shInteraction.ReenableRevitUI();
            UserOperationManager.EndOperation();

            // isAbort is never changed in this method, so installSH always receives false. The
            // director's UI information then replaces the command's telemetry.
            director.installSH(isAbort);

            //telemetry
            m_telemetryInfo = director.getUIInformation();

            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool execute()
        {
            setRevitUICulture();

            SHTelemetrySettings.CurrentCommandName = SHCommandName.InstallAutomatically;


            if (!checkDocumentValid())
            {
                restoreRevitUICulture();
                return false;
            }

            var familyConditions = new Dictionary<string, ConditionMatch>();

            ConditionMatch conditionMatch;
            ConditionMatch installMode;

            ConditionMatch notSubPartIntallModeCondition = getNotSubPartIntallModeCondition();
            // The install-mode condition nests three matches in LogicalAndconditionMatch: a
            // LessThanEquals 3 match, the not-sub-part condition, and a LessThanEquals 4 match.
            installMode = new LogicalAndconditionMatch(new LogicalAndconditionMatch(new  IntConditionMatch(Operator.LessThanEquals, 3), notSubPartIntallModeCondition), new  IntConditionMatch(Operator.LessThanEquals, 4));

            familyConditions.Add(SHConditionKey.INSTALLMODEKEY,installMode);

            IntConditionMatch subIntall = new IntConditionMatch(Operator.Equal, 0);
            familyConditions.Add(SHConditionKey.USAGEFLAGKEY, subIntall);

            IntConditionMatch matchInt = new IntConditionMatch(Operator.LessThanEquals, 0);
            IntConditionMatch matchInt1 = new IntConditionMatch(Operator.LessThanEquals, 3);

            conditionMatch = new LogicalAndconditionMatch(matchInt, matchInt1);
            familyConditions.Add(SHConditionKey.FunctionSupportFlag, conditionMatch);

            var ok = false;
            // The overload runs only after a successful pipe pick, and the UI culture is restored
            // on both paths.
            if (pickPipeByConditon(familyConditions))
            {
                ok = execute(familyConditions);
            }
            restoreRevitUICulture();
            return ok;
        }

    }
}
