/*
 * Resets each given instance in turn through SHEditLogic.resetSH while a progress form counts them
 * and lets the user abort.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using BelviLix.Plugins.SH.UI.Views;
using ZalveZo;
using BrabeRex;

namespace BelviLix.Plugins.SH.UI
{
    public class RefreshSHDirector
    {
        public bool refreshSH(List<SHInstance> shInstances)
        {
            // An empty list returns false without opening a progress form.
            if (shInstances.Count == 0)
            {
                return false;
            }

            ResourceManager ResManager = SHCommonSettings.SHResourceManager;
            bool userAbort = false;
            int sucCount = 0;
            int failedCount = 0;
            // The {0} placeholder is passed unformatted to ProgressForm.
            string strProgressText = "{0} / " + shInstances.Count + " " + ResManager.GetString("UI_InstanceProcessed");
            using (ProgressForm progress = new ProgressForm(ResManager.GetString("UI_RefreshSHCaption"), strProgressText, shInstances.Count))
            {
                foreach (SHInstance sh in shInstances)
                {
                    // Abort is checked before each instance, so a reset already started still
                    // finishes.
                    if (progress.getAbortFlag())
                    {
                        userAbort = true;
                        break;
                    }
                    if (SHEditLogic.resetSH(sh.InstanceID))
                    {
                        sucCount++;
                    }
                    else
                    {
                        failedCount++;
                    }
                    progress.Increment();
                }
            }
            // Only an abort makes the result false; failed resets still return true.
            return !userAbort;
        }
    }
}
