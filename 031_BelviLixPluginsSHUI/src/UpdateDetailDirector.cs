/*
 * Groups instances by family name, split by whether their parameters contain "CAT", and processes
 * only the families that have it. The user first sees a time estimate and must agree. The project
 * must then be saved through SHInstallLogic.SaveAsProject. Each family then goes through
 * ReplaceHighDegreeSHs under a progress form whose remaining time is recomputed from measured
 * times. A result window lists each family's outcome. TelemetryInfo reports the time and family
 * count of the last run.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Interop;
using System.Windows.Forms;
using BelviLix.Plugins.SH.UI.Views;
using BelviLix.Plugins.SH.UI.ViewModels;
using ZalveZo;
using BrabeRex;

namespace BelviLix.Plugins.SH.UI
{
    public class UpdateDetailDirector
    {
        /// <summary>
        /// Whole seconds summed over processed families; each family's time is truncated, so 2.9 s
        /// counts as 2.
        /// </summary>
        private int m_costTime = 0;
        private DetailedSHTelemetryInfo m_info = new DetailedSHTelemetryInfo();
        /// <summary>
        /// Set before processing starts, so an abort does not lower it.
        /// </summary>
        private int m_HDFamilyCount = 0;

        public UpdateDetailDirector()
        {
        }
        /// <summary>
        /// Splits seconds into hours, minutes and seconds with localized unit names, leaving out
        /// zero hours and minutes. For example, 3725 gives 1, 2 and 5. Because strCost starts null,
        /// output without hours begins with a space. A negative input such as -30 gives null.
        /// </summary>
        private string GetTimeHMSString(int allSeconds)
        {
            ResourceManager ResManager = SHCommonSettings.SHResourceManager;
            int hour = allSeconds / 3600;
            int minute = (allSeconds % 3600) / 60;
            int second = (allSeconds % 3600) % 60;
            string strCost = null;
            if (hour > 0)
            {
                strCost = hour + " " + ResManager.GetString("Hours");
            }
            if (minute > 0)
            {
                strCost += " " + minute + " " + ResManager.GetString("Minutes");
            }
            if (second >= 0)
            {
                strCost += " " + second + " " + ResManager.GetString("Seconds");
            }
            return strCost;
        }
        /// <summary>
        /// Initialize Settings dialog, based on given structure containing current settings
        /// </summary>
        /// <returns>returns true if Parameters window was approved</returns>
        public bool showDialog(List<SHInstance> shInstances, IntPtr parentWnd)
        {
            // An empty list returns false, while a list with no "CAT" instances returns true
            // without any prompt.
            if (shInstances.Count == 0)
            {
                return false;
            }
            Dictionary<string, List<SHInstance>> dictNo3DSH = new Dictionary<string, List<SHInstance>>();
            Dictionary<string, List<SHInstance>> dict3DSH =
                new Dictionary<string, List<SHInstance>>();
            foreach (SHInstance sh in shInstances)
            {
                String strFamilyName = sh.GetFamilyName();
                bool is3DGeo = true;
                if (!sh.GetAllParameters().ContainsKey("CAT"))
                {
                    is3DGeo = false;
                }
                if (is3DGeo)
                {
                    if (!dict3DSH.ContainsKey(strFamilyName))
                    {
                        dict3DSH.Add(strFamilyName, new List<SHInstance>());
                    }
                    dict3DSH[strFamilyName].Add(sh);
                }
                else
                {
                    if (!dictNo3DSH.ContainsKey(strFamilyName))
                    {
                        dictNo3DSH.Add(strFamilyName, new List<SHInstance>());
                    }
                    dictNo3DSH[strFamilyName].Add(sh);
                }
 
               
            }
            ResourceManager ResManager = SHCommonSettings.SHResourceManager;

            //Progress time estimate
            if (dict3DSH.Count == 0)
            {
                return true;
            }
            // The first estimate assumes 40 seconds per family; for example, 3 families give 120
            // seconds.
            int curFamilyCount = dict3DSH.Count * 40;
            string strProgEstTime = GetTimeHMSString(curFamilyCount);
            if (MessageBox.Show(ResManager.GetString("UI_MayNeed") + strProgEstTime + ","
                + ResManager.GetString("UI_ContinueTip"),
                ResManager.GetString("UI_WaringTitle"), MessageBoxButtons.YesNo) == DialogResult.No)
            {
                return false;
            }
            // Nothing is replaced unless the save succeeds; a failed save returns false even
            // though the user already agreed.
            if (!SHInstallLogic.SaveAsProject())
            {
                return false;
            }
            List<string> lstDescription = new List<string>();
            string message = null;

            bool userAbort = false;
            int sucCount = 0;
            int failedCount = 0;
            string strProgressText = "{0} / " + dict3DSH.Count + " " + ResManager.GetString("UI_FamilyProcessed")
                + "\n" + ResManager.GetString("UI_FamilyProgressEstTime") + " {1}.";
            using (ProgressForm progress = new ProgressForm(ResManager.GetString("UI_UpdateDetailCaption"), strProgressText, dict3DSH.Count, strProgEstTime))
            {
                m_costTime = 0;
                m_HDFamilyCount = dict3DSH.Count;
                foreach (KeyValuePair<string, List<SHInstance>> kv in dict3DSH)
                {
                    // The stopwatch starts before the abort check, but an aborted iteration breaks
                    // out before its time is added.
                    System.Diagnostics.Stopwatch time = new System.Diagnostics.Stopwatch(); time.Start();
                    if (progress.getAbortFlag())
                    {
                        userAbort = true;
                        break;
                    }
                    string standard = kv.Key;
                    if (SHInstallLogic.ReplaceHighDegreeSHs(kv.Key, kv.Value))
                    {
                        lstDescription.Add(standard + ":  " + ResManager.GetString("UI_Succeed"));
                        sucCount++;
                    }
                    else
                    {
                        lstDescription.Add(standard + ":  " + ResManager.GetString("UI_Failed"));
                        failedCount++;
                    }
                    time.Stop();
                    m_costTime = m_costTime + (int)time.Elapsed.TotalSeconds;
                    // The remaining time is the average whole-second cost per finished family
                    // times the families left, in integer arithmetic. For example, 50 s after 2 of
                    // 5 families gives 25 × 3 = 75 s. The divisor is at least 1 because a counter
                    // was just incremented.
                    int progressEstTime = Convert.ToInt32(m_costTime / (sucCount + failedCount) * (dict3DSH.Count - (sucCount + failedCount)));
                    string strProgEstTimeUpdate = GetTimeHMSString(progressEstTime);
                    progress.Increment(strProgEstTimeUpdate);
                }
            }
            // The skipped count is the number of families without "CAT", not the number of
            // instances.
            message = sucCount + " " + ResManager.GetString("UI_Succeed") + " / "
                + failedCount + " " + ResManager.GetString("UI_Failed") + " / "
                + dictNo3DSH.Count + " " + ResManager.GetString("UI_Skiped");
                
            // An abort returns false without showing the result window.
            if (!userAbort)
            {
                try
                {
                    UpdateSHDisplay window = new UpdateSHDisplay();
                    window.DataContext = new UpdateSHDisplayVM(lstDescription, message);
                    if (parentWnd != IntPtr.Zero)
                    {
                        WindowInteropHelper windowHelper = new WindowInteropHelper(window);
                        windowHelper.Owner = parentWnd;
                    }
                    window.ShowDialog();
                    return true;
                }
                catch (Exception)
                {
                    throw;
                }
            }
            return false;
        }

        /// <summary>
        /// Each read reformats the stored seconds, using an empty string when formatting yields
        /// null, and updates the same info object.
        /// </summary>
        public DetailedSHTelemetryInfo TelemetryInfo
        {
            get
            {
                m_info.CostTime = GetTimeHMSString(m_costTime);
                if (m_info.CostTime == null)
                {
                    m_info.CostTime = "";
                }
                m_info.HDFamilyCount = m_HDFamilyCount;
                return m_info;
            }
        }
    }
}
