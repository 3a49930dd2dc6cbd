/*
 * Drives the flow that gathers SH instances and opens the installation-point export window.
 * showDialog shows SHSelector over an SHSelectorVM, runs the SHGenBOMLogic lookup for the chosen
 * range, and filters each factory's instance groups by MEP system, install mode and direction
 * against the types ticked in the selector. The kept instances are flattened into one list for
 * SHCalculateRootInstallInfo.TransformInstallationPoints, and then ExportInstallationPointVM
 * receives the per-factory groups. The return value reflects only the selector and the lookup,
 * because the export window's result is never read.
 */
using BelviLix.Plugins.SH.UI.ViewModels;
using BelviLix.Plugins.SH.UI.Views;
using SytaRa;
using ZalveZo;
using BeldeNia;
using BrabeRex;
using System;
using System.Collections.Generic;
using System.Data;
using System.Resources;
using System.Windows;
using System.Windows.Interop;

namespace BelviLix.Plugins.SH.UI
{
    public class GenDrillPointsDirector
    {
        /// <summary>
        /// Assigned only when filtering leaves at least one group, and used as the export window's
        /// data.
        /// </summary>
        private ExportInstallationPointVM m_DringPointsVM;
        /// <summary>
        /// Created on each showDialog call and read for the range, the project paths, the levels
        /// and the ticked types.
        /// </summary>
        private SHSelectorVM m_SHSelectorVM;

        public GenDrillPointsDirector()
        {
        }

        public bool showDialog(Dictionary<string, string> RangeProjectsDict, List<string> Levels, bool ObjectSelected, IntPtr parentWnd)
        {
            ResourceManager resourceManager = SHCommonSettings.SHResourceManager;
            if (resourceManager == null)
            {
                // Warnings need localized strings, so a missing resource manager ends the flow
                // before any window is built.
                return false;
            }
            // Holds the selector's dialog result, then the lookup's success; showDialog returns
            // true only when the final value is exactly true.
            bool? nullable = false;
            try
            {
                // The license is set before the selector window is constructed.
                Views.XceedDeploymentLicense.SetLicense();
                m_SHSelectorVM = new SHSelectorVM(RangeProjectsDict, Levels, ObjectSelected);
                SHSelector sHSelector = new SHSelector();
                sHSelector.DataContext = this.m_SHSelectorVM;
                // With a non-zero host handle, the selector is owned by that window and stays in
                // front of it.
                if (parentWnd != IntPtr.Zero)
                {
                    WindowInteropHelper windowInteropHelper = new WindowInteropHelper(sHSelector);
                    windowInteropHelper.Owner = parentWnd;
                }
                // Closing or cancelling the selector gives false or null, which skips straight to
                // returning false.
                nullable = sHSelector.ShowDialog();
                Dictionary<string, List<List<SHInstance>>> foundByFactory = null;
                if (nullable == true)
                {
                    try
                    {
                        RangeEnum enumProperty = this.m_SHSelectorVM.EnumProperty;
                        // Each range value calls a different lookup. A value outside these cases
                        // keeps nullable true with foundByFactory null, and the check below turns
                        // that into the no-instances warning.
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
                                List<string> projectsPath = this.m_SHSelectorVM.GetProjectsPath();
                                nullable = new bool?(SHGenBOMLogic.GetSHInProjectsByFactory(projectsPath, out foundByFactory));
                                break;

                            case RangeEnum.SelectLevels:
                                List<string> buildngLevels = this.m_SHSelectorVM.GetBuildngLevels();
                                nullable = new bool?(SHGenBOMLogic.GetSHInLevelsByFactory(buildngLevels, out foundByFactory));
                                break;
                        }
                        // A failed, null or empty lookup result all give the user the same warning
                        // and return false.
                        if (nullable == false || foundByFactory == null || foundByFactory.Count == 0)
                        {
                            System.Windows.Forms.MessageBox.Show(resourceManager.GetString("UI_NoSHInRange"), resourceManager.GetString("UI_WaringTitle"));
                            return false;
                        }
                    }
                    catch (SHOperationCanceledException)
                    {
                        // Cancelling the interactive selection returns false without showing any
                        // message.
                        return false;
                    }
                    Dictionary<string, bool> factoryToIsPartHidden = new Dictionary<string, bool>();
                    Dictionary<SystemType, bool> selectedType = this.m_SHSelectorVM.GetSelectedType();
                    Dictionary<string, List<List<SHInstance>>> factoryToSHs = new Dictionary<string, List<List<SHInstance>>>();
                    // Keeps, for each factory, only the groups whose classification matches a type
                    // ticked in the selector.
                    foreach (KeyValuePair<string, List<List<SHInstance>>> keyValuePair in foundByFactory)
                    {
                        bool isPartHidden = false;
                        List<List<SHInstance>> keptGroups = new List<List<SHInstance>>();
                        foreach (List<SHInstance> value in keyValuePair.Value)
                        {
                            // Skipping empty groups keeps value[0] below from failing.
                            if (value.Count == 0)
                            {
                                continue;
                            }
                            MEPSystem mEPSystem = MEPSystem.Unknow;
                            SHInstallMode sHInstallMode = SHInstallMode.Support;
                            MEPSystemDirection mEPSystemDirection = MEPSystemDirection.Horizontal;
                            mEPSystem = SHCommonLogic.GetSupportedMEPType(value);
                            // A multi-instance group with Mixed systems becomes Unknow and is
                            // tested as Multi. A single instance with Mixed takes its family's own
                            // system type and is tested as Single.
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
                            // Section and air-section style modes are treated as Support, and as
                            // SupportWithHanger when the first instance uses either clamping
                            // connect type.
                            if (sHInstallMode == SHInstallMode.Section || sHInstallMode == SHInstallMode.AirBoxDiffuser || sHInstallMode == SHInstallMode.AirSection)
                            {
                                sHInstallMode = SHInstallMode.Support;
                                if (value[0].FamilyData.ConnectType == SHConnectType.SpecialAndClampingBracket || value[0].FamilyData.ConnectType == SHConnectType.StructureAndCuffClipClamp)
                                {
                                    sHInstallMode = SHInstallMode.SupportWithHanger;
                                }
                            }
                            // Unknow groups need Multi plus a matching Multi sub-type, and known
                            // systems need Single plus a matching Single sub-type. For example, a
                            // one-instance Horizontal Support group is kept only when Single and
                            // SingleSupport are both ticked.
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
                            if (!isPartHidden)
                            {
                                foreach (SHInstance sHInstance in value)
                                {
                                    foreach (KeyValuePair<int, SHSubPartProperty> subPart in sHInstance.FamilyData.SubPartList)
                                    {
                                        int key = subPart.Key;
                                        SHSubPartProperty subPartPP = sHInstance.GetSubPartPP(key);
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
                        // Only factories that still have groups are added, so the export view
                        // model never sees an empty factory.
                        if (keptGroups.Count > 0)
                        {
                            factoryToSHs.Add(keyValuePair.Key, keptGroups);
                            if (!factoryToIsPartHidden.ContainsKey(keyValuePair.Key))
                            {
                                factoryToIsPartHidden.Add(keyValuePair.Key, isPartHidden);
                            }
                        }
                    }
                    // Filtering can remove every group the lookup found; this case gets the same
                    // warning as an empty lookup.
                    if (factoryToSHs.Count == 0)
                    {
                        System.Windows.Forms.MessageBox.Show(resourceManager.GetString("UI_NoSHInRange"), resourceManager.GetString("UI_WaringTitle"));
                        return false;
                    }
                    // Flattens every kept group of every factory into one list, in dictionary
                    // order. For example, factory A with groups of 2 and 3 instances plus factory
                    // B with one group of 1 gives 6 instances.
                    List<SHInstance> sHInstances = new List<SHInstance>();
                    foreach (KeyValuePair<string, List<List<SHInstance>>> factoryEntry in factoryToSHs)
                    {
                        foreach (List<SHInstance> shGroup in factoryEntry.Value)
                        {
                            sHInstances.AddRange(shGroup);
                        }
                    }
                    // Runs before the view model is created, on the same instance objects that the
                    // per-factory groups hold.
                    SHCalculateRootInstallInfo.TransformInstallationPoints(sHInstances);
                    m_DringPointsVM = new ExportInstallationPointVM(factoryToSHs);
                    Views.ExportInstallationPoints exportInstallationPoint = new Views.ExportInstallationPoints();
                    if (parentWnd != IntPtr.Zero)
                    {
                        WindowInteropHelper windowInteropHelper1 = new WindowInteropHelper(exportInstallationPoint);
                        windowInteropHelper1.Owner = parentWnd;
                    }
                    exportInstallationPoint.DataContext = this.m_DringPointsVM;
                    // The export window's result is discarded, so at this point showDialog still
                    // returns the lookup's success.
                    exportInstallationPoint.ShowDialog();
                }
            }
            catch (DataException dataException)
            {
                // Data errors are reported in a warning box and return false; any other exception
                // reaches the caller.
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
    }
}
