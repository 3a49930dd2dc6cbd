/*
 * Runs the DXF detail export: a modal options dialog, a range pick of SH instances, a filter by
 * checked system types, then one detail drawing per BOM row group plus a summary drawing in a
 * fresh time-stamped folder. ExportDXFVM holds every user choice, and SHCommonLogic resolves the
 * range. SHGenBOMLogic turns the selection into grouped rows and column layouts, and
 * SHDrawingLogic writes the files. While groups are drawn, the first geometry, label list and part
 * count per classification are collected for the summary. The output folder is deleted when
 * nothing is exported or the run is aborted.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BelviLix.Plugins.SH.UI.Views;
using BelviLix.Plugins.SH.UI.ViewModels;
using BrabeRex;
using SytaRa;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Collections.ObjectModel;
using System.IO;
using Qdraw;
using System.Diagnostics;
using ZalveZo;

namespace BelviLix.Plugins.SH.UI
{
    /// <summary>
    /// Only the default folder persists between runs; showDialog replaces the view model on every
    /// call.
    /// </summary>
    public class ExportDXFDirector
    {
        private ExportDXFVM m_ExportDXFVM;
        /// <summary>
        /// Static, so the last chosen folder is shared by all instances in the process and
        /// preselected next time; empty lets the browser open at its own default.
        /// </summary>
        private static string defaultFolder = "";
        public ExportDXFDirector()
        {
        }
        /// <summary>
        /// Returns false on any early exit, cancellation or DataException; once the options dialog
        /// is accepted and the range yields instances, dialogResult stays true and the method
        /// returns true whatever the file count.
        /// </summary>
        public bool showDialog(Dictionary<string, Dictionary<string, SHBOMConfig>> Bomcfgs,
            Dictionary<string, string> RangeProjectsDict, List<string> Levels, bool ObjectSelected, IntPtr parentWnd)
        {
            System.Resources.ResourceManager resManager = SHCommonSettings.SHResourceManager;
            if (resManager == null)
            {
                return false;
            }

            // Reused: first the options dialog outcome, then the range selection result, and the
            // final return reads it.
            bool? dialogResult = false;
            try
            {
                //刷新授权状态
                XceedDeploymentLicense.SetLicense();

                m_ExportDXFVM = new ExportDXFVM(Bomcfgs, RangeProjectsDict, Levels, ObjectSelected);
                ExportDXF exportDXF = new ExportDXF();
                exportDXF.DataContext = m_ExportDXFVM;
                // Owning the WPF dialog to the native host window keeps it above that window while
                // modal; a zero handle leaves it unowned.
                if (parentWnd != IntPtr.Zero)
                {
                    WindowInteropHelper windowInterop = new WindowInteropHelper(exportDXF);
                    windowInterop.Owner = parentWnd;
                }
                dialogResult = exportDXF.ShowDialog();

                List<List<SHInstance>> shInstanceGroup = null;

                // A cancelled dialog skips the whole export and falls through to return false.
                if (dialogResult == true)
                {
                    try
                    {
                        //根据范围选择SH实例
                        switch (m_ExportDXFVM.EnumProperty)
                        {
                            // Each branch fills shInstanceGroup with lists of instances, one list
                            // per group; a range value not listed leaves it null, which the check
                            // below reports as an empty range.
                            case RangeEnum.SelectObjects:
                                dialogResult = SHCommonLogic.SelectSHObjects(ref shInstanceGroup);
                                break;
                            case RangeEnum.CurrentView:
                                dialogResult = SHCommonLogic.SelectSHInCurrentView(ref shInstanceGroup);
                                break;
                            case RangeEnum.SelectedObjects:
                                dialogResult = SHCommonLogic.GetPreSelectedSH(ref shInstanceGroup);
                                break;
                            case RangeEnum.SelectProjects:
                                List<string> select_projects = m_ExportDXFVM.GetProjectsPath();
                                dialogResult = SHCommonLogic.GetSHInProjects(select_projects, ref shInstanceGroup);
                                break;
                            case RangeEnum.SelectLevels:
                                List<string> select_levels = m_ExportDXFVM.GetBuildngLevels();
                                dialogResult = SHCommonLogic.GetSHInLevels(select_levels, ref shInstanceGroup);
                                break;
                        }
                        //检查用户是否选择了SH
                        if (dialogResult == false || shInstanceGroup == null || shInstanceGroup.Count == 0)
                        {
                            MessageBox.Show(resManager.GetString("UI_NoSHInRange"), resManager.GetString("UI_WaringTitle"));
                            return false;
                        }

                    }
                    catch (SHOperationCanceledException)
                    {
                        // Cancelling the interactive pick ends the export without any message.
                        return false;
                    }

                    // 获取选择的视图
                    List<DrawingViewType> DrawingViews = new List<DrawingViewType>();
                    if (m_ExportDXFVM.FrontViewChecked)
                    {
                        DrawingViews.Add(DrawingViewType.FrontView);
                    }
                    if (m_ExportDXFVM.RightViewChecked)
                    {
                        DrawingViews.Add(DrawingViewType.RightView);
                    }
                    if (m_ExportDXFVM.NEViewChecked )
                    {
                        DrawingViews.Add(DrawingViewType.NorthEastView);
                    }
                    // With no view checked there is nothing to draw, so the run stops before a
                    // folder is chosen or created.
                    if (DrawingViews.Count == 0)
                    {
                        MessageBox.Show(string.Format(resManager.GetString("ExportDXF_ExportFailed")), resManager.GetString("ExportDXF_UITitle"));
                        return false;
                    }

                    // Keeps only groups whose system type is checked. A lone assembly instance is
                    // judged by its own family system type, while a multi-instance assembly group
                    // becomes MEP_UNDEF and survives only if that key is present and checked.
                    List<List<SHInstance>> selectMEPType = new List<List<SHInstance>>();
                    Dictionary<MEPSystem, bool> dictSelectedType = m_ExportDXFVM.GetSelectedType();
                    foreach (List<SHInstance> tmpList in shInstanceGroup)
                    {
                        MEPSystem mepType = SHCommonLogic.GetSupportedMEPType(tmpList);

                        if (tmpList.Count == 1)
                        {
                            if (mepType == MEPSystem.MEP_ASSEMBLY || mepType == MEPSystem.MEP_MULTI_ASSEMBLY)
                            {
                                mepType = tmpList[0].FamilyData.SystemType;
                            }
                        }
                        else
                        {
                            if (mepType == MEPSystem.MEP_ASSEMBLY || mepType == MEPSystem.MEP_MULTI_ASSEMBLY)
                            {
                                mepType = MEPSystem.MEP_UNDEF;
                            }
                        }
                        // ContainsKey guards the indexer, which would throw for a type the view
                        // model does not list.
                        if (dictSelectedType.ContainsKey(mepType) && (bool)(dictSelectedType[mepType]))
                        {
                            selectMEPType.Add(tmpList);
                        }
                    }

                    if (selectMEPType.Count == 0)
                    {
                        MessageBox.Show(resManager.GetString("UI_NoSHInRange"), resManager.GetString("UI_WaringTitle"));
                        return false;
                    }

                    FolderBrowserDialog selectFolder = new FolderBrowserDialog();
                    if (!String.IsNullOrEmpty(defaultFolder))
                    {
                        selectFolder.SelectedPath = defaultFolder;
                    }
                    if (selectFolder.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    {
                        return false;
                    }
                    string exportBaseDir = selectFolder.SelectedPath;
                    // The chosen folder becomes the default for the next run as soon as it is
                    // picked.
                    defaultFolder = exportBaseDir;
                    string timeFolderName = DateTime.Now.ToString("yyyyMMddHHmm");
                    exportBaseDir = exportBaseDir + "\\" + resManager.GetString("ExportDXF_SHDetail") + "_" + timeFolderName;
                    if (!Directory.Exists(exportBaseDir))
                    {
                        Directory.CreateDirectory(exportBaseDir);
                    }
                    else
                    {
                        // The stamp has minute resolution, so two runs in the same minute collide;
                        // the loop then appends _1, _2 and so on to the stamped name until one is
                        // free, e.g. name_stamp taken gives name_stamp_1.
                        int nIndex = 1;
                        string sTempBaseDir = exportBaseDir;
                        while (Directory.Exists(exportBaseDir))
                        {
                            exportBaseDir = String.Format("{0}_{1}", sTempBaseDir, nIndex++);
                        }
                        Directory.CreateDirectory(exportBaseDir);
                    }

                    // Flattens the filtered groups into an ID lookup, keeping the first instance
                    // for a repeated ID; rows later refer to instances only by ID, so IDs of
                    // filtered-out groups find nothing here.
                    Dictionary<string, SHInstance> dictSHInstance = new Dictionary<string, SHInstance>();
                    foreach (List<SHInstance> tmpList in selectMEPType)
                    {
                        foreach (SHInstance tmpInstance in tmpList)
                        {
                            if (!dictSHInstance.ContainsKey(tmpInstance.InstanceID))
                            {
                                dictSHInstance.Add(tmpInstance.InstanceID, tmpInstance);
                            }
                        }
                    }

                    // A null set of selected BOM configurations ends the run with no message.
                    Dictionary<string, SHBOMConfig> dictAllSettings = m_ExportDXFVM.GetSelectedBomCfg();
                    if (dictAllSettings == null)
                    {
                        return false;
                    }

                    Dictionary<string, ObservableCollection<OutRowData>> columnData = null;
                    Dictionary<string, ObservableCollection<ColumnHeaderDef>> columnStruct = null;
                    bool mergeInstances = false;
                    // Fills row groups into columnData and column layouts into columnStruct, both
                    // keyed by string, and reports whether instances were merged into shared rows;
                    // failure or an empty result ends the run quietly.
                    if (!SHGenBOMLogic.GetOutBOMData(selectMEPType, dictAllSettings, ref columnData, ref columnStruct, ref mergeInstances))
                    {
                        return false;
                    }
                    if (columnData.Count == 0 || columnStruct.Count == 0)
                    {
                        return false;
                    }

                    // One step per row group plus one for the summary, e.g. 12 groups give a
                    // maximum of 13.
                    int nProgressMax = columnData.Count + 1;
                    bool abort = false;
                    int nExportDXFNum = 0;
                    int nFailedForLicense = 0;
                    int nRealRowIndex = 0;
                    // The total is inserted now while {0} stays as a placeholder, e.g. "{0} of 13
                    // ...".
                    string Info = "{0} of "+ nProgressMax.ToString()+" " + resManager.GetString("UI_InstanceProcessed");
                    using (ProgressForm progressForm = new ProgressForm(resManager.GetString("UI_ExportPropressCaption"), Info, nProgressMax))
                    {
                        //summary图需要汇总各SH形状，qdraw里面区分同类型线段。
                        Dictionary<string, List<string>> dictSumInfos = new Dictionary<string, List<string>>();
                        // Summary data keyed by classification string; each map keeps only the
                        // first group seen for a classification.
                        Dictionary<string, C3dGeometry> dictSumAllSHs = new Dictionary<string, C3dGeometry>();
                        Dictionary<string, int> dictSumSHNum = new Dictionary<string, int>();
                        
                        foreach (KeyValuePair<string, ObservableCollection<OutRowData>> tmpGroupdata in columnData)
                        {
                            // Abort is polled once per group, so a group already being drawn
                            // finishes first.
                            if (progressForm.getAbortFlag())
                            {
                                abort = true;
                                break;
                            }

                            List<string> tmpInfoStrs = new List<string>();
                            SortedDictionary<string, bool> dictLabelInfo = new SortedDictionary<string, bool>();
                            C3dGeometry xGeometry = null;
                            string sClassificationStr = null;
                            int nAssemblySHNum = 1;
                            //1.获取tmpGroupdata下所有的SHInstance数据
                            List<List<String>> tmpshInstanceIDList = tmpGroupdata.Value[0].groupSHIDList;


                            // Without merging, a group whose first instance is a generic SH is
                            // skipped and counted in the license failure total reported at the
                            // end.
                            if (!mergeInstances)
                            {
                                string attTemp = tmpshInstanceIDList[0][0];
                                // 外形文件的跳过。
                                if (dictSHInstance.ContainsKey(attTemp))
                                {
                                    if (dictSHInstance[attTemp].IsGenericSH())
                                    {
                                        nFailedForLicense++;
                                        nRealRowIndex++;
                                        continue;
                                    }
                                }
                            }
                            
                            // The number of ID lists is the part count later shown in the summary
                            // for this classification.
                            nAssemblySHNum = tmpshInstanceIDList.Count;

                            List<List<SHInstance>> tmpShInstances = new List<List<SHInstance>>();
                            foreach (List<String> idList in tmpshInstanceIDList)
                            {
                                List<SHInstance> tmpSHList = new List<SHInstance>();
                                foreach (String id in idList)
                                {
                                    if (dictSHInstance.ContainsKey(id))
                                    {
                                        SHInstance tmpInstance = dictSHInstance[id];
                                        tmpSHList.Add(tmpInstance);

                                        //提取深化编号
                                        bool bTreeTop = true;
                                        // A part counts as tree top only when its direct root ID
                                        // is empty or equals its own ID, and it is itself a root
                                        // SH.
                                        string rootId = SHEditLogic.getSHDirectRootId(tmpInstance);
                                        if ((!String.IsNullOrEmpty(rootId)) && (!String.Equals(rootId, tmpInstance.InstanceID)))
                                        {
                                            bTreeTop = false;
                                        }

                                        bTreeTop = bTreeTop && tmpInstance.IsRootSH();

                                        //所有零件都在一张图上的情况时，无需判断是否顶层SH即可获取深化编号。
                                        //装配中存在若干张图的时，需根据是否顶层SH来判断是否需要添加深化编号。
                                        if (idList.Count == 1 || bTreeTop || (tmpInstance.IsAssemblyRootPart() && SHInstanceDB.getRootSHId(id, dictSHInstance) == id))
                                        {
                                            // The label is the element ID, or index(elementID)
                                            // with the only-tag flag set when a running index
                                            // exists, e.g. index 3 and element 1057 give
                                            // "3(1057)"; SortedDictionary.Add throws
                                            // ArgumentException if one group yields the same label
                                            // twice.
                                            bool bOnlyTag = false;
                                            string strIndex = SHCommonLogic.GetInstanceRunningIndex(tmpInstance);
                                            string strElementID = SHCommonLogic.GetInstanceElementID(tmpInstance);

                                            string strLabelInfo = strElementID;

                                            if (!String.IsNullOrEmpty(strIndex))
                                            {
                                                strLabelInfo = strIndex + "(" + strElementID + ")";
                                                bOnlyTag = true;
                                            }
                                            if (!String.IsNullOrEmpty(strLabelInfo))
                                            {
                                                tmpInfoStrs.Add(strLabelInfo);
                                                dictLabelInfo.Add(strLabelInfo, bOnlyTag);
                                            }
                                        }
                                    }
                                }
                                // Lists whose IDs all missed the lookup are dropped, and a group
                                // left with none is neither drawn nor counted on the progress bar.
                                if (tmpSHList.Count > 0)
                                {
                                    tmpShInstances.Add(tmpSHList);
                                }
                            }

                            // 图形文件为空的不导出dxf.
                            if (tmpShInstances.Count == 0)
                            {
                                continue;
                            }

                            // Maps BOM rows for the drawing: the first row under the group key,
                            // each later row under the first ID of its own ID list, keeping the
                            // first row per ID.
                            Dictionary<string, OutRowData> dictBomforAllSH = new Dictionary<string, OutRowData>();
                            dictBomforAllSH.Add(tmpGroupdata.Key, tmpGroupdata.Value[0]);
                            for (int rowIndex = 1; rowIndex < tmpGroupdata.Value.Count; rowIndex++)
                            {
                                String sInstanceID = tmpGroupdata.Value[rowIndex].groupSHIDList[0][0];
                                if (!dictBomforAllSH.ContainsKey(sInstanceID))
                                {
                                    dictBomforAllSH.Add(sInstanceID, tmpGroupdata.Value[rowIndex]);
                                }
                            }

                            // exportDetailDxf需要根据分类获取BOM格式，
                            // 但是"BOM&尺寸对应"里面没有保存分类名称(Sheet Name)，只保存了BOM格式。
                            // 所以要想准确获取分类名称需要以BOM格式为key进行查找。
                            // 不同分类的BOM格式可能相同，但是同一个SH的分类只能是唯一的。
                            // 那有BOM格式肯定能找到分类名称了。
                            string sColumnStructKey = tmpShInstances[0][0].FamilyData.ManufacturerCode;
                            // The column layout is looked up by the manufacturer code of the
                            // group's first instance; a group without a matching layout is neither
                            // drawn nor counted on the progress bar.
                            if (columnStruct.ContainsKey(sColumnStructKey))
                            {
                                //ExportDetailDxf
                                DrawingSetting drawSetting = new DrawingSetting();
                                drawSetting.TextHeight = m_ExportDXFVM.TextHeight;
                                drawSetting.PlotScale = m_ExportDXFVM.PlotScale;

                                ObservableCollection<ColumnHeaderDef> tmpColumnStruct = columnStruct[sColumnStructKey];

                                // Only the first instance list is drawn; on success the geometry
                                // and classification are returned by ref for the summary.
                                if (SHDrawingLogic.exportDetailDxf(tmpShInstances[0], DrawingViews, dictBomforAllSH, tmpColumnStruct,
                                    exportBaseDir, drawSetting, ref xGeometry, ref sClassificationStr, dictLabelInfo))
                                {
                                    nExportDXFNum++;

                                    // 超过1个SH需要合并，这一组合并完整后再放到summmary里面进行汇总。
                                    if (!dictSumAllSHs.ContainsKey(sClassificationStr))
                                    {
                                        // Single-part geometry is switched to one-SH view mode and
                                        // recomputed before it is stored; multi-part geometry is
                                        // stored as returned.
                                        if (tmpShInstances[0].Count == 1)
                                        {
                                            xGeometry.setViewMode(Qdraw.viewMode.oneSHView);
                                            xGeometry.calculatePictureModel();
                                        }
                                        dictSumAllSHs.Add(sClassificationStr, xGeometry);
                                    }

                                    if (!dictSumInfos.ContainsKey(sClassificationStr))
                                    {
                                        dictSumInfos.Add(sClassificationStr, tmpInfoStrs);
                                    }

                                    if (!dictSumSHNum.ContainsKey(sClassificationStr))
                                    {
                                        dictSumSHNum.Add(sClassificationStr, nAssemblySHNum);
                                    }
                                }
                                else
                                {
                                    nRealRowIndex++;
                                }

                                //Progress Form
                                progressForm.Increment();
                            }
                        }


                        // Checked again because an abort raised during the last group still leaves
                        // the loop normally; an aborted run writes no summary.
                        if (progressForm.getAbortFlag())
                        {
                            abort = true;
                        }
                        else
                        {
                            // Summary图可以在循环外。
                            if (SHDrawingLogic.exportSummaryDxf(dictSumInfos, dictSumAllSHs, dictSumSHNum,
                                exportBaseDir, m_ExportDXFVM.TextHeight))
                            {
                                // The summary file counts as one more exported file.
                                nExportDXFNum++;
                            }

                            // process bar move to end.
                            progressForm.Increment();

                        }
                    }

                    if (!abort && nExportDXFNum > 0)
                    {
                        // The count includes the summary, so one detail file plus the summary
                        // reports 2; exportBaseDir fills any {0} in the resource text.
                        string sResult = string.Format(nExportDXFNum.ToString() + " " + resManager.GetString("ExportDXF_ExportSucc"), exportBaseDir);
                        if (nFailedForLicense > 0)
                        {
                            sResult += "\n" + string.Format(resManager.GetString("ExportDXF_FailedForLicense"), nFailedForLicense);
                        }
                        MessageBox.Show(sResult, resManager.GetString("ExportDXF_UITitle"));

                        // Opens Explorer on the output folder so the user sees the files directly.
                        Process.Start("explorer.exe", exportBaseDir);
                    }
                    else
                    {
                        string sResult = string.Format(resManager.GetString("ExportDXF_ExportFailed"));
                        if (nFailedForLicense > 0)
                        {
                            sResult += "\n" + string.Format(resManager.GetString("ExportDXF_FailedForLicense"), nFailedForLicense);
                        }
                        MessageBox.Show(sResult, resManager.GetString("ExportDXF_UITitle"));

                        //导出失败要删除文件夹
                        if (Directory.Exists(exportBaseDir))
                        {
                            // Deletes recursively, so detail files already written before an abort
                            // go with the folder.
                            Directory.Delete(exportBaseDir, true);
                        }
                    }
                }
            }
            catch (System.Data.DataException dataException)
            {
                // Only DataException is caught here; any other exception leaves the method.
                MessageBox.Show(dataException.Message, resManager.GetString("UI_WaringTitle"));
                return false;
            }
            finally
            {
            }

            if (dialogResult == true)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
