/*
 * Installs supports in batch from a batch-arrangement dialog, after confirming the document has
 * levels. The director produces three parallel lists of support instances, MEP data and insertion
 * points, which are read at each index the dialog reports as selected. It also builds a
 * de-duplicated list of MEP data with points. Each selected support is converted, calculated at
 * its insertion point and created in a transaction, while a progress form counts the work and can
 * stop it through abort. When a creation fails and the support sits on a single pipe, or on a
 * nearly level fitting, clamps may be installed instead.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BelviLix.Plugins.SH.UI;
using BelviLix.Plugins.SH.UI.Views;
using ZalveZo;
using BrabeRex;
using SytaRa;
using AlveVia;

namespace AldaZa
{
    /// <summary>
    /// batch install
    /// </summary>
    public class SHBatchArrangementCommand : SHInstallCommand
    {
        /// <summary>
        /// Returns false when there are no levels, the dialog is cancelled, the lists are empty or
        /// mismatched, or the user aborts. Otherwise it returns true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool execute()
        {
            SHTelemetrySettings.sLaunchCommand = true;

            BatchArrangementDirector director = null;
            setRevitUICulture();

            if (!checkDocumentValid())
            {
                restoreRevitUICulture();
                return false;
            }

            // Levels are required before any UI is shown, so without them the command ends
            // quietly.
            var names =  SHGenBOMLogic.GetLevelNames();
            if (names == null || names.Count == 0)
            {
                restoreRevitUICulture();
                return false;
            }
            try
            {
                Point3D pipedir = new Point3D(0.0, 0.0, 0.0);
                director = new BatchArrangementDirector();
                IntPtr hwnd = SHInteractionManager.GetInstance().RevitHwnd;
                // The culture was already set, so it is restored before returning here.
                if (!director.showDialog(null, pipedir, hwnd))
                {
                    restoreRevitUICulture();
                    return false;
                }

                // Must run before the director's instance, MEP and insertion-point lists are read
                // below.
                int isSelectType = director.OnInstallSHInstance();

                var shInstances = director.InstalledSHInstance;
                var shMepDatas = director.AllMEPDataList;
                var allInsertPt = director.AllInsertPoint;
                if (shInstances == null || shMepDatas == null
                    || shInstances.Count != shMepDatas.Count || shInstances.Count == 0)
                {
                    restoreRevitUICulture();
                    return false;
                }

                var shInteraction = SHInteractionManager.GetInstance().SHInteraction;
                // remove repeated mep datas 
                HashSet<string> repeatSh = new HashSet<string>();
                // Keeps the first MEP item for each Id and skips nulls. Every corner point is
                // taken from StartPoint, so each point added equals that start point, for example
                // (2, 4, 6) gives (2, 4, 6).
                var noRepeatPipeData = new MEPDataList();
                var pointList = new List<Point3D>();
                foreach (var mepDatas in shMepDatas)
                {

                    foreach (var mepData in mepDatas)
                    {
                        if (null == mepData || repeatSh.Contains(mepData.Id))
                        {
                            continue;
                        }
                        repeatSh.Add(mepData.Id);
                        noRepeatPipeData.Add(mepData);

                        var one = mepData.StartPoint;
                        var two = mepData.StartPoint;
                        var three = mepData.StartPoint;
                        var four = mepData.StartPoint;
                        var five = mepData.StartPoint;
                        var six = mepData.StartPoint;
                        var pt = new Point3D((six.X + five.X) * 0.5,
                            (four.Y + three.Y) * 0.5,
                            (two.Z + one.Z) * 0.5);
                        pointList.Add(pt);
                    }
                }
                bool isIgnore = false;

                // Paired with EndOperation after the loop. The catch below does not end or clean
                // up the operation.
                UserOperationManager.BeginOperation();

                // start install
                var telemetryInfo = m_telemetryInfo as InstallSHTelemetryInfo;
                var okInstances = new List<SHInstance>();

                var resourceManager = SHCommonSettings.SHResourceManager;
                int maxNum = shInstances.Count;

                var currentUnitIns = resourceManager.GetString("UI_InstanceProcessed");
                var progressUnitIns = "{0} / " + string.Format("{0}", maxNum) + " " + currentUnitIns;

                string captionStrIns = resourceManager.GetString("UI_BatchArrange_Progress");
                shInteraction.SetRevitRibbonButtonEnable(false);
                ProgressForm progressFormIns = new ProgressForm(captionStrIns, progressUnitIns, maxNum);
                // Stays true for the install loop. It is reset after the loop and in the catch.
                SHCommonSettings.IsOriginalRootInfo = true;
                bool isAbort = false;

                // Read once, then passed to every creation call.
                bool ignoreAllSelectedFlag = director.IsIgnoreSelected;

                for (var j = 0; j < director.uiselectionCount(); j++)
                {
                    int tempIndex = director.selectionIndex(j);
                    if (tempIndex < 0 || tempIndex >= shInstances.Count)
                    {
                        continue;
                    }

                    var shInstanceTmp = shInstances[tempIndex];

                    try
                    {
                        // Abort is checked before conversion, after calculation and after
                        // creation. A break leaves the loop without advancing the progress form.
                        if (progressFormIns.getAbortFlag())
                        {
                            isAbort = true;
                            break;
                        }

                        // isIgnore is overwritten by each conversion and reported to telemetry as
                        // IsSymbolExisted.
                        if (!SHInstallLogic.ConvertFamily(shInstanceTmp, ref isIgnore))
                        {
                            continue;
                        }
                        if (null != telemetryInfo)
                        {
                            telemetryInfo.IsSymbolExisted = isIgnore;
                        }

                        var pick = allInsertPt[tempIndex];
                        SHInstance tmpSHInstance = shInstances[tempIndex];
                        // Calculation uses the insertion point at the same index and may replace
                        // tmpSHInstance through ref. The creation call below reads the list entry
                        // instead.
                        bool isCalculateOk = director.CalculatedEverySH(shMepDatas[tempIndex], ref tmpSHInstance ,pick);

                        if (!isCalculateOk)
                        {
                            progressFormIns.Increment();
                            continue;
                        }

                        bool autoClampForDrainage = false;
                        if (progressFormIns.getAbortFlag())
                        {
                            isAbort = true;
                            break;
                        }

                        // install now
                        bool isInstallSHOk = shInteraction.createInstanceInTransaction(shInstances[tempIndex], shMepDatas[tempIndex], true, ignoreAllSelectedFlag);

                        // On failure with exactly one MEP item, a pipe enables clamps, and a
                        // fitting enables them only when the rise between its ends is at most Dn /
                        // 5. For example, with Dn 100, a rise of 15 allows clamps and a rise of 30
                        // does not. Any other type disables them.
                        if (!isInstallSHOk)
                        {
                            var mepDataListTmp = shMepDatas[tempIndex];
                            if (mepDataListTmp.Count == 1)
                            {
                                MEPModelData mepData = mepDataListTmp[0];
                                if (mepData is PipeData)
                                {
                                    autoClampForDrainage = true;
                                }
                                var eleMepData = (mepData as PipeFittingData);
                                if (eleMepData != null)
                                {
                                    var startPoint = eleMepData.StartPoint;
                                    var endPoint = eleMepData.EndPoint;
                                    if (Math.Abs(startPoint.Z - endPoint.Z) > eleMepData.Dn / 5.0)
                                    {
                                        autoClampForDrainage = false;
                                    }
                                    else
                                    {
                                        autoClampForDrainage = true;
                                    }
                                }
                                if (autoClampForDrainage && SHCommonSettings.InstallClampsAutomatically)
                                {
                                    SHInstallLogic.BatchInstallClamps(shInstances[tempIndex], mepDataListTmp);
                                }
                            }

                            if (progressFormIns.getAbortFlag())
                            {
                                isAbort = true;
                                break;
                            }
                            progressFormIns.Increment();
                            continue;
                        }
                        if (progressFormIns.getAbortFlag())
                        {
                            isAbort = true;
                            break;
                        }
                        okInstances.Add(shInstances[tempIndex]);
                    }
                    catch (System.Exception)
                    {
                        progressFormIns.Increment();
                        continue;
                    }

                    progressFormIns.Increment();
                }

                progressFormIns.Close();

                SHCommonSettings.IsOriginalRootInfo = false;
                shInteraction.SetRevitRibbonButtonEnable(true);
                UserOperationManager.EndOperation();
                restoreRevitUICulture();
                // An abort makes the command return false after the cleanup above.
                if (isAbort)
                {
                    return false;
                }

                return true;
            }
            catch (System.Exception ex)
            {
                restoreRevitUICulture();
                SHCommonSettings.IsOriginalRootInfo = false;
                throw ex;
            }
        }
    }
}
