/*
 * Gathers the SH instances that must be calculated together with a selection and opens the stress
 * calculation windows for them: for one instance locally, for a list in batch, or for one instance
 * through the cloud. Each entry point resolves a calculation root with getCalculateRootSH and
 * searchHighestCalculateSH, collects the related instances into a group and passes the groups to a
 * view model. After the window closes, it stores what the user applied in ApplyToModelSHList or
 * ApplyToModelGroupSHList. judgeIsRootOnPlane decides which instances end the upward search and
 * which are refused. The view model from the last local run stays in m_StressBatchVM, so
 * getCalculateInformation can read its telemetry.
 */
namespace BelviLix.Plugins.SH.UI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using BelviLix.Plugins.SH;
    using System.Windows.Forms;
    using System.Windows.Interop;
    using System.Resources;
    using BrabeRex;
    using BelviLix.Plugins.SH.UI.ViewModels;
    using BelviLix.Plugins.SH.UI.Views;
    using ZalveZo;
    using QuanoZo;
    using Newtonsoft.Json;

    public class CalculateStressDirector
    {
        /// <summary>
        /// Only showCloudDialog sets this. The local dialogs use m_StressBatchVM instead.
        /// </summary>
        SHStressCalculateVM m_StressVM;
        SHStressBatchCalculateVM m_StressBatchVM;

        /// <summary>
        /// Every dialog run overwrites this with the instances the user chose to apply. Callers
        /// read it after showDialog or showCloudDialog returns.
        /// </summary>
        public List<SHInstance> ApplyToModelSHList;
        /// <summary>
        /// Created fresh only by the list overload of showDialog. Each inner list is one set of
        /// instances to write back, filled by SetApplyToModelGroupSHList.
        /// </summary>
        public List<List<SHInstance>> ApplyToModelGroupSHList;

        /// <summary>
        /// Steel values equal to this text count as unset, the same as null or empty.
        /// </summary>
        private static string FilterStrNone = "None";

        public CalculateStressDirector()
        {
        }
            

        /// <summary>
        /// Refuses an instance that judgeIsRootOnPlane accepts, and one whose related set contains
        /// only itself. Any other instance counts as calculable.
        /// </summary>
        public bool judgeNoSegSHCanbeCalculated(SHInstance shBeam)
        {
            if (judgeIsRootOnPlane(shBeam.FamilyData))
                return false;
            HashSet<string> allRootSH = new HashSet<string>();
            allRootSH = SHCommonLogic.getAllRelatedSHInculdeAssInCurDoc(shBeam.InstanceID);
            if (allRootSH.Count == 1 && allRootSH.Contains(shBeam.InstanceID))
                return false;

            return true;
        }

        /// <summary>
        /// 判断类型号是否是机架上的
        /// </summary>
        /// <param name="shFm"></param>
        /// <returns></returns>
        public bool judgeIsRootOnPlane(SHFamilyProperty shFm)
        {
            // Non-structural families are never roots on a plane.
            if (shFm.UsageFlag != SHUsageFlag.Structural)
                return false;
            /*
                Reference  0
                Suspend  1
                Across 2
             */
            int containType = 0;
            // containType ends as 2 only when the suspend steel is unset and the crossed steel is
            // set, and as 1 only in the reverse case. Both set or both unset leave it at 0, which
            // returns false.
            if (String.IsNullOrEmpty(shFm.SuspendSteel) || shFm.SuspendSteel == FilterStrNone)
            {
                if (!String.IsNullOrEmpty(shFm.CrossedSteel) && shFm.CrossedSteel != FilterStrNone)
                {
                    containType = 2;
                }
            }
            if (String.IsNullOrEmpty(shFm.CrossedSteel) || shFm.CrossedSteel == FilterStrNone)
            {
                if (!String.IsNullOrEmpty(shFm.SuspendSteel) && shFm.SuspendSteel != FilterStrNone)
                {
                    containType = 1;
                }
            }
            // Example: SuspendSteel "None", CrossedSteel set and ConnectType Diagonal give
            // containType 2 and return true. The same family with ConnectType Suspended returns
            // false.
            if(containType==1 && shFm.ConnectType == SHConnectType.Suspended)
            {
                return true;
            }
            if( containType == 2)
            {
                if(shFm.ConnectType == SHConnectType.Across || shFm.ConnectType == SHConnectType.Diagonal)
                {
                    return true;
                }
            }

            return false;
        }

        //从struct中寻找所有不是root的Beam
        public SHInstance searchHighestCalculateSH(SHInstance selectedSH)
        {
            // Walks upward with getRootSHInstance(…, false), recursing while the parent is not a
            // root on a plane, and returns the last instance reached. Example: A's parent B is not
            // on a plane and B's parent C is, so the call on A recurses to B and returns B. An
            // instance without a parent returns itself.
            if (selectedSH == null)
                return null;
            SHInstance rootSH = SHEditLogic.getRootSHInstance(selectedSH, false);
            if (rootSH == null)
                return selectedSH;
            if (!judgeIsRootOnPlane(rootSH.FamilyData))
            {
                return searchHighestCalculateSH(rootSH);
            }
            else
            {
                return selectedSH;
            }
        }

        ////得到最上游的可计算类型
        public bool getCalculateRootSH(SHInstance selectedSH,ref SHInstance calSH)
        {
            // Returns true when calSH is set to a parent that is not a root on a plane; the whole
            // related assembly is then calculated from that parent. False means callers group
            // around the highest calculable instance instead. For structure-direction instances
            // both parent lookups must succeed, otherwise it returns false and calSH keeps its
            // input. When the first lookup's parent is on a plane, calSH becomes the second
            // lookup's parent.
            if(selectedSH.FamilyData.SystemDirType == MEPSystemDirection.Structure)
            {
                SHInstance rootSHIns = SHEditLogic.getRootSHInstance(selectedSH,true);
                SHInstance rootSHElev = SHEditLogic.getRootSHInstance(selectedSH, false);
                if (rootSHIns == null || rootSHElev == null)
                    return false;
                if (judgeIsRootOnPlane(rootSHIns.FamilyData))
                {
                    calSH = rootSHElev;
                    return false;
                }
                else
                {
                    calSH = rootSHIns;
                    return true;
                }
            }
            else
            {
                // Other directions keep the selection as calSH whenever the parent is missing or
                // on a plane.
                SHInstance rootSHIns = SHEditLogic.getRootSHInstance(selectedSH,true);
                if (rootSHIns == null)
                {
                    calSH = selectedSH;
                    return false;
                }
                if (judgeIsRootOnPlane(rootSHIns.FamilyData))
                {
                    calSH = selectedSH;
                    return false;
                }
                else
                {
                    calSH = rootSHIns;
                    return true;
                }                    
            }            
        }

        /// <summary>
        /// Returns true only when the calculation window closes with a true dialog result. A
        /// missing resource manager, a null selection or a root on a plane returns false; the last
        /// case shows a warning first.
        /// </summary>
        public bool showDialog(SHInstance selectedSH,IntPtr parentWnd)
        {
            System.Resources.ResourceManager resMgr = BrabeRex.SHCommonSettings.SHResourceManager;
            if (resMgr == null)
                return false;
            if (selectedSH == null)
                return false;
            if (judgeIsRootOnPlane(selectedSH.FamilyData))
            {
                MessageBox.Show(resMgr.GetString("Warning_SHNotSupportCal"), resMgr.GetString("UI_WaringTitle"));
                return false;
            }
            bool? ret = false;
            try
            {
                XceedDeploymentLicense.SetLicense();

                //如果计算的服务，需要查找出工程中所有的SH
                SHInstance shIns = null;
                SHInstance calSH = selectedSH;
                // The related set is taken around calSH, which may be a parent of the selection,
                // rather than around the selection itself.
                bool bIsCalRootAssembly = getCalculateRootSH(selectedSH,ref calSH);
                HashSet<string> allRootSH = new HashSet<string>();
                allRootSH = SHCommonLogic.getAllRelatedSHInculdeAssInCurDoc(calSH.InstanceID);
                // A structural selection that is related to nothing but itself cannot be
                // calculated, so the user is warned.
                if(selectedSH.FamilyData.UsageFlag == SHUsageFlag.Structural && allRootSH.Count ==1 && allRootSH.Contains(selectedSH.InstanceID))
                {
                    MessageBox.Show(resMgr.GetString("Warning_SHNotSupportCal"), resMgr.GetString("UI_WaringTitle"));
                    return false;
                }
                List<SHInstance> multiGroupList = new List<SHInstance>();
                if (!bIsCalRootAssembly)         //只查找可以计算的SH，elev风管原来就设定为根
                {
                    // Without an assembly root, the group starts with the highest calculable
                    // instance, then the selection if that is a different instance.
                    shIns = searchHighestCalculateSH(selectedSH);
                    multiGroupList.Add(shIns);
                    if (!String.Equals(selectedSH.InstanceID, shIns.InstanceID))
                    {
                        multiGroupList.Add(selectedSH);
                    }
                }
                // Each related id that resolves is added. For an assembly root, every one is
                // added. Otherwise only those other than the selection and shIns whose own highest
                // calculable instance is shIns join. Example: with shIns B, a related D whose
                // search ends at B joins, and one whose search ends elsewhere does not.
                foreach (string allSHID in allRootSH)
                {
                    SHInstance findSH = null;
                    if (SHCommonLogic.getSHInstance(allSHID, ref findSH))
                    {
                        if (bIsCalRootAssembly)   //之所以计算这个构件，是由于它是结构构件
                        {
                            multiGroupList.Add(findSH);
                        }
                        else
                        {
                            if (shIns != null &&
                                !String.Equals(selectedSH.InstanceID, findSH.InstanceID) &&
                                !String.Equals(shIns.InstanceID, findSH.InstanceID)
                                )
                            {
                                SHInstance shIns1 = searchHighestCalculateSH(findSH);
                                if (shIns1 != null && String.Equals(shIns1.InstanceID, shIns.InstanceID))
                                {
                                    multiGroupList.Add(findSH);
                                }

                            }
                        }
                    }
                }

                List<List<SHInstance>> merageSHList = new List<List<SHInstance>>();

                // This overload always passes exactly one group.
                merageSHList.Add(multiGroupList);


                SHStressCalculate view = new SHStressCalculate();
                // No progress window is passed here.
                m_StressBatchVM = new SHStressBatchCalculateVM(merageSHList,view,null,false);
                view.DataContext = m_StressBatchVM;
                if (parentWnd != IntPtr.Zero)
                {
                    // Makes the host window the owner, so the WPF dialog stays above it.
                    WindowInteropHelper wih = new WindowInteropHelper(view);
                    wih.Owner = parentWnd;
                }
                
                ret = view.ShowDialog();

                // After the window closes, reads the applied instances from the selected entry of
                // the batch view model.
                ApplyToModelSHList = m_StressBatchVM.SelectedSHCalculateInfo.SHCalculateVM.ApplyToModelSHList;

            }
            catch (System.Data.DataException ex)
            {
                MessageBox.Show(ex.Message, resMgr.GetString("UI_WaringTitle"));
                return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {

            }
            // A null dialog result counts as false.
            return ret == true ? true : false;
        }
        /// <summary>
        /// Appends to ApplyToModelGroupSHList, so the list overload creates that list before
        /// calling. For the first child of a parent entry, each sibling receives its output
        /// parameters and the specification of every sub part both instances have, is written back
        /// with ModifySHParameters and is added as a one-item list. The entry's own applied list is
        /// added last. A null item adds nothing.
        /// </summary>
        private void SetApplyToModelGroupSHList(SHCalculateInfo item)
        {
            if(item != null)
            {
                if (item.IsFirstChild)
                {
                    var OutParaVal = item.SHCalculateVM.outParaVal;
                    foreach (SHCalculateInfo s in item.Father.Children)
                    {
                        if (s != null && s != item)
                        {
                            List<SHInstance> tempList = new List<SHInstance>();
                            if (s.SH?.FamilyData?.SubPartList != null)
                            {
                                if (item.SH?.FamilyData?.SubPartList != null)
                                {
                                    foreach (var y in s.SH.FamilyData.SubPartList)
                                    {
                                        var id = y.Key;
                                        // Only sub part ids present in both instances' spec lists
                                        // are copied. Ids that exist on one side only keep their
                                        // value.
                                        if (s.SH.InstanceData.SubPartSpecList.ContainsKey(id) && item.SH.InstanceData.SubPartSpecList.ContainsKey(id))
                                        {
                                            s.SH.InstanceData.SubPartSpecList[id].Specification = item.SH.InstanceData.SubPartSpecList[id].Specification;

                                        }

                                    }
                                }
                            }
                            s.SH.SetOutParams(OutParaVal);
                            tempList.Add(s.SH);
                            foreach (var a in tempList)
                            {
                                SHInstallLogic.ModifySHParameters(a);

                            }
                            ApplyToModelGroupSHList.Add(tempList);
                        }
                    }
                }
                ApplyToModelSHList = item.SHCalculateVM.ApplyToModelSHList; ;
                ApplyToModelGroupSHList.Add(ApplyToModelSHList);
            }
          
        }

        //批量
        public bool showDialog(List<SHInstance> selectedSHList,IntPtr parentWnd)
        {
            // Builds one group per selected instance with the grouping rules of the single
            // overload, but without the root-on-plane and lone-structural warnings, then
            // calculates the groups together. One instance opens the calculation window directly.
            // More than one opens a progress window first and, if it closes with true, then the
            // calculation window, and can also apply results the user did not apply by hand.
            System.Resources.ResourceManager resMgr = BrabeRex.SHCommonSettings.SHResourceManager;
            if (resMgr == null)
                return false;
            if (selectedSHList == null)
                return false;

            bool? ret = false;
            int totalCount = selectedSHList.Count;
            // Only the total is formatted here; the {0} placeholder stays in the text. For
            // example, 5 instances give "{0} / 5 " followed by the localized suffix.
            String desResult = "{0} / " + String.Format("{0}", totalCount) + " " +  resMgr.GetString("UI_CalculatedProcessed");//_processed
            String progressTitle = resMgr.GetString("UI_Calculate_Progress");//Calculate progress
            bool abortedFlag = false;
            ProgressForm pf = null;

            // The progress form exists only for more than one instance, which is why every use of
            // pf below repeats the same count check.
            if (selectedSHList.Count > 1)
            {
                pf = new ProgressForm(progressTitle,desResult, totalCount);
            }
                

            try
            {
                XceedDeploymentLicense.SetLicense();

                List<List<SHInstance>> merageSHList = new List<List<SHInstance>>();
                foreach (SHInstance instance in selectedSHList)
                {
                    if (selectedSHList.Count > 1)
                    {
                        // The abort flag is checked before and after each group is built.
                        // Cancelling stops at the next check, the form is closed and the method
                        // returns false without showing the calculation window.
                        if (pf.getAbortFlag() == true)
                        {
                            abortedFlag = true;
                            break;
                        }
                    }

                    SHInstance shIns = null;
                    SHInstance calSH = instance;
                    bool bIsCalRootAssembly = getCalculateRootSH(instance, ref calSH);
                    HashSet<string> allRootSH = new HashSet<string>();
                    allRootSH = SHCommonLogic.getAllRelatedSHInculdeAssInCurDoc(calSH.InstanceID);
                    List<SHInstance> multiGroupList = new List<SHInstance>();
                    if (!bIsCalRootAssembly)         //只查找可以计算的SH，elev风管原来就设定为根
                    {
                        shIns = searchHighestCalculateSH(instance);
                        multiGroupList.Add(shIns);
                        // Unlike the single overload, the ids are compared only when both
                        // instances are non-null.
                        if (instance != null && shIns != null && !String.Equals(instance.InstanceID, shIns.InstanceID))
                        {
                            multiGroupList.Add(instance);
                        }
                    }
                    foreach (string allSHID in allRootSH)
                    {
                        SHInstance findSH = null;
                        if (SHCommonLogic.getSHInstance(allSHID, ref findSH))
                        {
                            if (bIsCalRootAssembly)   //之所以计算这个构件，是由于它是结构构件
                            {
                                multiGroupList.Add(findSH);
                            }
                            else
                            {
                                if(shIns != null)
                                {
                                    if (!String.Equals(instance.InstanceID, findSH.InstanceID) &&
                                    !String.Equals(shIns.InstanceID, findSH.InstanceID)
                                    )
                                    {
                                        SHInstance shIns1 = searchHighestCalculateSH(findSH);
                                        if (shIns1 != null && String.Equals(shIns1.InstanceID, shIns.InstanceID))
                                        {
                                            multiGroupList.Add(findSH);
                                        }

                                    }
                                }

                            }
                        }
                    }

                    merageSHList.Add(multiGroupList);
                    if (selectedSHList.Count > 1)
                    {
                        if (pf.getAbortFlag() == true)
                        {
                            abortedFlag = true;
                            break;
                        }
                        pf.Increment();
                    }
                }

                if (selectedSHList.Count > 1)
                {
                    pf.Close();
                }

                if (abortedFlag == true)
                {
                    return false;
                }

                SHStressCalculate view = new SHStressCalculate();
                SHBatchCalculateStatusList progressView = new SHBatchCalculateStatusList();
                m_StressBatchVM = new SHStressBatchCalculateVM(merageSHList, view, progressView, false);
                // Reset on every batch run, so SetApplyToModelGroupSHList appends to a fresh list.
                ApplyToModelGroupSHList = new List<List<SHInstance>>();
                // An empty list also skips this branch because its count is 0, and goes to the
                // progress window with no groups.
                if (selectedSHList.Count == 1)
                {
                    // The one-instance case shows no progress window and sets no owner on the
                    // calculation window.
                    view.DataContext = m_StressBatchVM;
                    ret = view.ShowDialog();
                    ApplyToModelSHList = m_StressBatchVM.SelectedSHCalculateInfo.SHCalculateVM.ApplyToModelSHList; ;
                    ApplyToModelGroupSHList.Add(ApplyToModelSHList);
                }
                else
                {
                    progressView.DataContext = m_StressBatchVM;
                    if (parentWnd != IntPtr.Zero)
                    {
                        WindowInteropHelper wih = new WindowInteropHelper(progressView);
                        wih.Owner = parentWnd;
                    }
                    ret = progressView.ShowDialog();
                    if (ret == true)
                    {
                        // The view model moves from the progress window to the calculation window
                        // only when the progress window returns true.
                        progressView.DataContext = null;
                        view.DataContext = m_StressBatchVM;
                        if (parentWnd != IntPtr.Zero)
                        {
                            WindowInteropHelper wih = new WindowInteropHelper(view);
                            wih.Owner = parentWnd;
                        }
                        ret = view.ShowDialog();
                        bool isEditorChecker = false;
                        // Looks for one entry that was not applied by hand, has a satisfied
                        // result, has apply enabled and has modified specifications. Finding one
                        // is what triggers the yes/no prompt.
                        foreach (var item in m_StressBatchVM.ListOfPickedAndMergedSHsCalculateInfo)
                        {
                            if(item != null)
                            {
                                if (item.SHCalculateVM?.IsApplytoModelBtnClicked == false)
                                {
                                    // CalResult is compared with the localized text, so both sides
                                    // depend on the same resource string.
                                    if (item.CalResult == resMgr.GetString("Stress_SatisfyStr"))
                                    {
                                        if (item.SHCalculateVM?.IsApplyToModelEnable ?? false)
                                        {
                                            if (item.SHCalculateVM?.IsSpecificationsModified() ?? false)
                                            {
                                                isEditorChecker = true;
                                                break;
                                            }

                                        }
                                    }
                                }                               
                            }
                        }

                        string promptStr = resMgr.GetString("UI_ApplyToModelPrompt");
                        string Mess = resMgr.GetString("UI_PromptTitle");
                        MessageBoxButtons buttons = MessageBoxButtons.YesNo;
                        DialogResult result = DialogResult.None;
                        if (isEditorChecker)
                        {
                            result = MessageBox.Show(promptStr,Mess,buttons);
                        }
                        // Entries applied by hand are always collected. After a Yes, every other
                        // satisfied and enabled entry is applied by calling the view model's apply
                        // handler and then collected, whether or not its specifications were
                        // modified. Without the prompt, result stays None and only hand-applied
                        // entries are collected.
                        foreach (var item in m_StressBatchVM.ListOfPickedAndMergedSHsCalculateInfo)
                        {
                            if (item.SHCalculateVM?.IsApplytoModelBtnClicked == true)
                            {
                                SetApplyToModelGroupSHList(item);
                            }
                            else if (result == DialogResult.Yes)
                            {
                                if (item.CalResult == resMgr.GetString("Stress_SatisfyStr"))
                                {
                                    if (item.SHCalculateVM?.IsApplyToModelEnable ?? false)
                                    {
                                        item.SHCalculateVM?.OnApplyToSHClicked(null, null);
                                        SetApplyToModelGroupSHList(item);

                                    }
                                }

                            }

                        }
                    }
                }
            }
            catch (System.Data.DataException ex)
            {
                MessageBox.Show(ex.Message, resMgr.GetString("UI_WaringTitle"));
                return false;
            }
            catch(SHPluginException ex)
            {
                MessageBox.Show(ex.Message, resMgr.GetString("UI_WaringTitle"));
                return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {

            }
            // Returns the result of the last window shown: the calculation window, or the progress
            // window if that one did not return true.
            return ret.Value;
        }

        /// <summary>
        /// Handles one instance and requires a cloud account. With no user id it shows the login
        /// dialog, and returns false if the login is cancelled or still leaves no id.
        /// </summary>
        public bool showCloudDialog(SHInstance selectedSH,IntPtr parentWnd)        /*only for one instance*/
        {
            System.Resources.ResourceManager resMgr = BrabeRex.SHCommonSettings.SHResourceManager;
            if (resMgr == null)
                return false;
            if (selectedSH == null)
                return false;
            if (judgeIsRootOnPlane(selectedSH.FamilyData))
            {
                MessageBox.Show(resMgr.GetString("Warning_SHNotSupportCal"), resMgr.GetString("UI_WaringTitle"));
                return false;
            }
            if (String.IsNullOrEmpty(SHCommonSettings.CloudUserID)) // 账号未激活
            {
                if (showCloudLoginDialog(parentWnd) == false)
                    return false;   //取消激活
                else
                {
                    if (String.IsNullOrEmpty(SHCommonSettings.CloudUserID))
                        return false;   //激活失败，
                }
            }

            bool? ret = false;
            try
            {
                XceedDeploymentLicense.SetLicense();
                EoWebBrowserDeploymentLicense.SetLicense();
                HashSet<string> allRootSH = new HashSet<string>();
                // Unlike showDialog, the related set here is taken around the selection rather
                // than around calSH.
                allRootSH = SHCommonLogic.getAllRelatedSHInculdeAssInCurDoc(selectedSH.InstanceID);
                if (selectedSH.FamilyData.UsageFlag == SHUsageFlag.Structural && allRootSH.Count == 1 && allRootSH.Contains(selectedSH.InstanceID))
                {
                    MessageBox.Show(resMgr.GetString("Warning_SHNotSupportCal"), resMgr.GetString("UI_WaringTitle"));
                    return false;
                }
                List<SHInstance> multiGroupList = new List<SHInstance>();
                {
                    SHInstance shIns = null;
                    SHInstance calSH = selectedSH;
                    bool bIsCalRootAssembly = getCalculateRootSH(selectedSH,ref calSH);
                    if (!bIsCalRootAssembly)         //只查找可以计算的SH，elev风管原来就设定为根
                    {
                        shIns = searchHighestCalculateSH(selectedSH);
                        multiGroupList.Add(shIns);
                        if (!String.Equals(selectedSH.InstanceID, shIns.InstanceID))
                        {
                            multiGroupList.Add(selectedSH);
                        }
                    }
                    foreach (string allSHID in allRootSH)
                    {
                        SHInstance findSH = null;
                        if (SHCommonLogic.getSHInstance(allSHID, ref findSH))
                        {
                            if (bIsCalRootAssembly)   //之所以计算这个构件，是由于它是结构构件
                            {
                                multiGroupList.Add(findSH);
                            }
                            else
                            {
                                if (shIns != null &&
                                    !String.Equals(selectedSH.InstanceID, findSH.InstanceID) &&
                                    !String.Equals(shIns.InstanceID, findSH.InstanceID)
                                    )
                                {
                                    SHInstance shIns1 = searchHighestCalculateSH(findSH);
                                    if (shIns1 != null && String.Equals(shIns1.InstanceID, shIns.InstanceID))
                                    {
                                        multiGroupList.Add(findSH);
                                    }

                                }
                            }
                        }
                    }
                }

                // Uploads the group, then passes the browser a JSON object holding the returned
                // model id, the token, and a user id made of CloudUserID plus "-machine-" plus the
                // machine hash.
                m_StressVM = new SHStressCalculateVM(multiGroupList);
                String modelID = m_StressVM.UploadModelToCloud();
                String jsonData = JsonConvert.SerializeObject(new ScriptingData { ModelId = modelID, UserToken = SHCommonSettings.CloudTokenID, UserId = SHCommonSettings.CloudUserID + "-machine-" + SHTelemetrySettings.sMACHashCode });
                CloudBrowser view = new CloudBrowser(modelID, jsonData,m_StressVM.CloudExportExcel);
                
                view.ShowDialog();
                // A non-null selection from the browser is applied to the model, and this is the
                // only way the method returns true. The uploaded model data is deleted after the
                // browser closes either way.
                if (view.ModelSelectionData != null)
                {
                    m_StressVM.CloudApplyToModel(view.ModelSelectionData);
                    ret = true;
                }
                m_StressVM.DeleteCloudModelData(modelID);
                ApplyToModelSHList = m_StressVM.ApplyToModelSHList;
            }
            catch (System.Data.DataException ex)
            {
                MessageBox.Show(ex.Message, resMgr.GetString("UI_WaringTitle"));
                return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {

            }
            return ret == true ? true : false;
        }

        /// <summary>
        /// Shows the login window modally, owned by the host window when one is given. Returns true
        /// only for a true dialog result, and any exception propagates.
        /// </summary>
        public bool showCloudLoginDialog(IntPtr parentWnd)
        {
            bool? ret = false;
            try
            {
                CloudCalculateLogin view = new CloudCalculateLogin();
                CloudCalculateLoginVM loginVM = new CloudCalculateLoginVM(view);
                view.DataContext = loginVM;
                if (parentWnd != IntPtr.Zero)
                {
                    WindowInteropHelper wih = new WindowInteropHelper(view);
                    wih.Owner = parentWnd;
                }
                ret = view.ShowDialog();
            }
            catch(Exception ex)
            {
                throw ex;
            }
            finally
            {
            }
            return ret == true ? true : false;
        }

        /// <summary>
        /// Reads telemetry from the batch view model of the last local run; the first entry that
        /// has a calculation view model supplies it. Returns null when there was no run, no entry
        /// or no such view model.
        /// </summary>
        public TelemetryBaseInfo getCalculateInformation()
        {
            if (m_StressBatchVM == null)
                return null;
            if (m_StressBatchVM.ListOfPickedAndMergedSHsCalculateInfo == null || m_StressBatchVM.ListOfPickedAndMergedSHsCalculateInfo.Count <= 0)
                return null;

            SHStressCalculateVM calVM = null;
            foreach( var item in m_StressBatchVM.ListOfPickedAndMergedSHsCalculateInfo)
            {
                if (item.SHCalculateVM != null)
                {
                    calVM = item.SHCalculateVM;
                    break;
                }
                    
            }
            if (calVM == null)
                return null;

            return calVM.TelemetryInfo;
        }
    }

}
