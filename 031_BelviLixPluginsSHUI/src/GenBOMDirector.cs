/*
 * Drives a two-window flow that gathers SH instances and passes them to a bill-of-materials output
 * window. showDialog first shows ReportPropWnd over a ReportPropVM built from the caller's
 * configs, projects and levels. If the user accepts, the chosen range decides which SHGenBOMLogic
 * call collects instances, grouped per factory key. Each group is classified by MEP system,
 * install mode and direction, and is kept only if it matches a type ticked in the view model; a
 * per-factory flag records whether any sub-part is hidden in the BOM. The kept groups, the flags
 * and the selected BOM config build OutBOMVM for the OutputBOM window, and getBomInformation later
 * reads the template chosen in the first window.
 */
using BelviLix.Plugins.SH.UI.ViewModels;
using BelviLix.Plugins.SH.UI.Views;
using SytaRa;
using ZalveZo;
using BrabeRex;
using System;
using System.Collections.Generic;
using System.Data;
using System.Resources;
using System.Windows;
using System.Windows.Interop;

namespace BelviLix.Plugins.SH.UI
{
    public class GenBOMDirector
    {
        /// <summary>
        /// Assigned only after filtering leaves at least one group and a BOM config is selected,
        /// and used as the output window's data.
        /// </summary>
        private OutBOMVM m_BOMVM;
        /// <summary>
        /// Created anew on each showDialog call that passes the resource-manager check;
        /// getBomInformation reads it, so it is null until then.
        /// </summary>
        private ReportPropVM m_ReportPropVM;

        public GenBOMDirector()
        {
        }

        public bool showDialog(Dictionary<string, Dictionary<string, SHBOMConfig>> Bomcfgs, Dictionary<string, string> RangeProjectsDict,
           List<string> Levels, bool ObjectSelected, IntPtr parentWnd)
        {
            ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
            // Every warning below needs localized strings, so without the shared resource manager
            // the flow stops before any window opens.
            if (resourceManager == null)
            {
                return false;
            }
            // Holds the first dialog's result, then the lookup's success, then the output window's
            // result; showDialog returns true only if the last value held is exactly true.
            bool? nullable = false;
            try
            {
                this.m_ReportPropVM = new ReportPropVM(Bomcfgs, RangeProjectsDict, Levels, ObjectSelected);
                ReportPropWnd reportPropWnd = new ReportPropWnd();
                reportPropWnd.DataContext = this.m_ReportPropVM;
                // A zero handle means there is no host window; otherwise the host becomes the WPF
                // window's owner, so the dialog stays above it.
                if (parentWnd != IntPtr.Zero)
                {
                    WindowInteropHelper windowInteropHelper = new WindowInteropHelper(reportPropWnd);
                    windowInteropHelper.Owner = parentWnd;
                }
                // ShowDialog gives false or null when the user cancels or closes the window, and
                // only true moves on to the lookup.
                nullable = reportPropWnd.ShowDialog();
                Dictionary<string, List<List<SHInstance>>> foundByFactory = null;
                if (nullable == true)
                {
                    try
                    {
                        RangeEnum enumProperty = this.m_ReportPropVM.EnumProperty;
                        // Each range uses its own lookup, and each fills foundByFactory with lists
                        // of instance groups keyed by factory. A value outside these five cases
                        // leaves nullable true and foundByFactory null, which the check below
                        // reports as an empty result.
                        switch (enumProperty)
                        {
                            case RangeEnum.SelectObjects:
                                nullable = new bool?(SHGenBOMLogic.SelectSHObjectsByFactory(out foundByFactory));
                                break;

                            case RangeEnum.CurrentView:
                                nullable = new bool?(SHGenBOMLogic.SelectSHInCurrentViewByFactory(out foundByFactory));
                                break;

                            case RangeEnum.SelectedObjects:
                                nullable = new bool?(SHGenBOMLogic.GetPreSelectedSHByFactory(out foundByFactory));
                                break;

                            case RangeEnum.SelectProjects:
                                List<string> projectsPath = this.m_ReportPropVM.GetProjectsPath();
                                nullable = new bool?(SHGenBOMLogic.GetSHInProjectsByFactory(projectsPath, out foundByFactory));
                                break;

                            case RangeEnum.SelectLevels:
                                List<string> buildngLevels = this.m_ReportPropVM.GetBuildngLevels();
                                nullable = new bool?(SHGenBOMLogic.GetSHInLevelsByFactory(buildngLevels, out foundByFactory));
                                break;
                        }
                        // A failed lookup, a null dictionary and an empty dictionary all produce
                        // the same no-instances warning.
                        if (nullable == false || foundByFactory == null || foundByFactory.Count == 0)
                        {
                            System.Windows.Forms.MessageBox.Show(resourceManager.GetString("UI_NoSHInRange"), resourceManager.GetString("UI_WaringTitle"));
                            return false;
                        }
                    }
                    catch (SHOperationCanceledException)
                    {
                        // Cancelling during interactive selection ends the flow quietly, with no
                        // warning shown.
                        return false;
                    }
                    Dictionary<string, bool> factoryToIsPartHidden = new Dictionary<string, bool>();
                    Dictionary<SystemType, bool> selectedType = this.m_ReportPropVM.GetSelectedType();
                    Dictionary<string, List<List<SHInstance>>> factoryToSHs = new Dictionary<string, List<List<SHInstance>>>();
                    // For each factory, keeps only the groups that match the ticked types and
                    // works out that factory's hidden-part flag.
                    foreach (KeyValuePair<string, List<List<SHInstance>>> keyValuePair in foundByFactory)
                    {
                        bool isPartHidden = false;
                        List<List<SHInstance>> keptGroups = new List<List<SHInstance>>();
                        foreach (List<SHInstance> value in keyValuePair.Value)
                        {
                            // Empty groups have no first instance to read, so they are neither
                            // classified nor scanned.
                            if (value.Count == 0)
                            {
                                continue;
                            }
                            MEPSystem mEPSystem = MEPSystem.Unknow;
                            SHInstallMode sHInstallMode = SHInstallMode.Support;
                            MEPSystemDirection mEPSystemDirection = MEPSystemDirection.Horizontal;
                            mEPSystem = SHCommonLogic.GetSupportedMEPType(value);
                            // With several instances, a Mixed result counts as Unknow, which makes
                            // it a multi-system group. With exactly one instance, Mixed is
                            // replaced by that instance's family system type, so it remains a
                            // single-system group.
                            if (value.Count != 1)
                            {
                                if (mEPSystem == MEPSystem.Mixed)
                                {
                                    mEPSystem = MEPSystem.Unknow;
                                }
                                sHInstallMode = value[0].FamilyData.InstallMode;
                                mEPSystemDirection = value[0].InstanceData.SystemDirTypeInstance;
                            }
                            else
                            {
                                if (mEPSystem == MEPSystem.Mixed)
                                {
                                    mEPSystem = value[0].FamilyData.SystemType;
                                }
                                sHInstallMode = value[0].FamilyData.InstallMode;
                                mEPSystemDirection = value[0].InstanceData.SystemDirTypeInstance;
                            }
                            // Section, AirBoxDiffuser and AirSection modes are treated as Support,
                            // or as SupportWithHanger when the first instance has either clamping
                            // connect type. All other modes keep their family value.
                            if (sHInstallMode == SHInstallMode.Section || sHInstallMode == SHInstallMode.AirBoxDiffuser || sHInstallMode == SHInstallMode.AirSection)
                            {
                                sHInstallMode = SHInstallMode.Support;
                                if (value[0].FamilyData.ConnectType == SHConnectType.SpecialAndClampingBracket || value[0].FamilyData.ConnectType == SHConnectType.StructureAndCuffClipClamp)
                                {
                                    sHInstallMode = SHInstallMode.SupportWithHanger;
                                }
                            }
                            // Unknow systems go through the Multi checks and known systems go
                            // through the Single checks; a group is dropped when its top-level
                            // category is not ticked. Example: a two-instance Support group with
                            // Vertical direction and an Unknow system is kept only if both Multi
                            // and MultiSupportForRiser are ticked.
                            if (mEPSystem == MEPSystem.Unknow && selectedType[SystemType.Multi])
                            {
                                if ((selectedType[SystemType.MultiHanger] && sHInstallMode == SHInstallMode.SupportWithHanger) || (selectedType[SystemType.MultiSupport] && sHInstallMode == SHInstallMode.Support && mEPSystemDirection == MEPSystemDirection.Horizontal) || (selectedType[SystemType.MultiSupportForRiser] && sHInstallMode == SHInstallMode.Support && mEPSystemDirection == MEPSystemDirection.Vertical))
                                {
                                    keptGroups.Add(value);
                                }
                            }
                            else if (mEPSystem != MEPSystem.Unknow && selectedType[SystemType.Single])
                            {
                                if ((selectedType[SystemType.SingleHanger] && sHInstallMode == SHInstallMode.SupportWithHanger) || (selectedType[SystemType.SingleSupport] && sHInstallMode == SHInstallMode.Support && mEPSystemDirection == MEPSystemDirection.Horizontal) || (selectedType[SystemType.SingleSupportForRiser] && sHInstallMode == SHInstallMode.Support && mEPSystemDirection == MEPSystemDirection.Vertical))
                                {
                                    keptGroups.Add(value);
                                }
                            }
                            // The hidden-part scan covers every non-empty group of the factory,
                            // kept or not, and stops at the first hit because nothing clears the
                            // flag.
                            if (!isPartHidden)
                            {
                                foreach (SHInstance sHInstance in value)
                                {
                                    foreach (KeyValuePair<int, SHSubPartProperty> subPart in sHInstance.FamilyData.SubPartList)
                                    {
                                        int key = subPart.Key;
                                        SHSubPartProperty subPartPP = sHInstance.GetSubPartPP(key);
                                        // A sub-part counts as hidden only when a spec exists for
                                        // its key at symbol or instance level and its property
                                        // marks it invisible in the BOM.
                                        if ((sHInstance.SymbolData.SubPartSpecList.ContainsKey(key) || sHInstance.InstanceData.SubPartSpecList.ContainsKey(key)) && !subPartPP.IsVisibleInBOM)
                                        {
                                            isPartHidden = true;
                                            break;
                                        }
                                    }
                                    if (isPartHidden)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        // A factory with no kept groups gets neither an entry nor a flag, so both
                        // dictionaries end up with the same keys.
                        if (keptGroups.Count > 0)
                        {
                            factoryToSHs.Add(keyValuePair.Key, keptGroups);
                            if (!factoryToIsPartHidden.ContainsKey(keyValuePair.Key))
                            {
                                factoryToIsPartHidden.Add(keyValuePair.Key, isPartHidden);
                            }
                        }
                    }
                    // The lookup can find instances that the type filter then removes entirely; in
                    // that case the user gets the same warning.
                    if (factoryToSHs.Count == 0)
                    {
                        System.Windows.Forms.MessageBox.Show(resourceManager.GetString("UI_NoSHInRange"), resourceManager.GetString("UI_WaringTitle"));
                        return false;
                    }
                    Dictionary<string, SHBOMConfig> selectedBomCfg = this.m_ReportPropVM.GetSelectedBomCfg();
                    // If no BOM config is selected, the flow ends without a message.
                    if (selectedBomCfg == null)
                    {
                        return false;
                    }
                    this.m_BOMVM = new OutBOMVM(factoryToSHs, factoryToIsPartHidden, selectedBomCfg);
                    OutputBOM outputBOM = new OutputBOM();
                    if (parentWnd != IntPtr.Zero)
                    {
                        WindowInteropHelper windowInteropHelper1 = new WindowInteropHelper(outputBOM);
                        windowInteropHelper1.Owner = parentWnd;
                    }
                    outputBOM.DataContext = this.m_BOMVM;
                    // The output window's result replaces the earlier values and becomes what
                    // showDialog returns.
                    nullable = outputBOM.ShowDialog();
                }
            }
            catch (DataException dataException)
            {
                // Data errors from any step are shown in a warning box and end the flow with
                // false; every other exception is passed on to the caller.
                string message = dataException.Message;
                System.Windows.Forms.MessageBox.Show(message, resourceManager.GetString("UI_WaringTitle"));
                return false;
            }
            catch (Exception exception)
            {
                throw exception;
            }
            return nullable == true;
        }

        /// <summary>
        /// Builds telemetry from the template type chosen in the first window, using an empty
        /// string when none was chosen; showDialog must already have set m_ReportPropVM.
        /// </summary>
        public ReportBOMTelemetryInfo getBomInformation()
        {
            string str;
            ReportBOMTelemetryInfo reportBOMTelemetryInfo = new ReportBOMTelemetryInfo();
            if (this.m_ReportPropVM.SelectedTemplateTypeName == null)
            {
                str = "";
            }
            else
            {
                str = this.m_ReportPropVM.SelectedTemplateTypeName;
            }
            reportBOMTelemetryInfo.BOMType = str;
            return reportBOMTelemetryInfo;
        }
    }
}
