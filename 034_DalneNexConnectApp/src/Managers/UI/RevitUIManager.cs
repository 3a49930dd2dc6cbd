/*
 * Drives the shared ribbon-loading state machine from the host's Idling event. TryUpdateUIOnIdle
 * marks a load as pending and subscribes once. Each idle tick then advances HandleUILoading until
 * the state reaches Complete, and at that point the handler unsubscribes. UpdateUI pushes the
 * current feature list to the button settings and then to every registered module.
 */
using Autodesk.Revit.UI;
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Common.Extensions;
using DalneNex.Connect.Common.Interfaces;
using DalneNex.Connect.Revit;
using RenriRix;
using RenriRix.Data.Config;
using System;
using System.Collections.Generic;
using DalneNex.Connect.Revit.ManufacturerTemplate;
using DalneNex.Connect.Revit.Welvidor;
using DalneNex.Connect.App.Settings;

namespace DalneNex.Connect.App.Managers.UI
{
    public class RevitUIManager : UIManagerBase
    {
        private UIControlledApplication Application { get; set; }

        /// <summary>
        /// Static, so every instance shares the module table passed in by the most recently
        /// constructed instance.
        /// </summary>
        private static Dictionary<IConnectModule, IExternalApplication> Apps { get; set; }

        public RevitUIManager(UIControlledApplication application, Dictionary<IConnectModule, IExternalApplication> apps)
        {
            Application = application;
            Apps = apps;
        }

        protected override void TryUpdateUIOnIdle()
        {
            LoadingState = RibbonLoadingState.Loading;
            // The flag keeps repeated requests from adding the handler twice; a request made while
            // a load is already running only resets the state to Loading.
            if (!hasHandleAttachedToEvent)
            {
                Application.Idling += ApplicationOnIdling;
                hasHandleAttachedToEvent = true;
            }
        }

        private void ApplicationOnIdling(object sender, Autodesk.Revit.UI.Events.IdlingEventArgs idlingEventArgs)
        {
            try
            {
                HandleUILoading();
                if (LoadingState == RibbonLoadingState.Complete)
                {
                    Application.Idling -= ApplicationOnIdling;
                    hasHandleAttachedToEvent = false;
                }
                else
                {
                    // Asks Revit to raise Idling again soon even without user activity, so the
                    // waiting stages keep polling.
                    idlingEventArgs.SetRaiseWithoutDelay();
                }
            }
            catch (Exception ex)
            {
                // On failure the handler detaches and reports the error but leaves LoadingState
                // unchanged, so a later request can reattach and resume.
                Application.Idling -= ApplicationOnIdling;
                hasHandleAttachedToEvent = false;
                ErrorUtils.HandleError(ex);
            }
        }
        protected override ConfigParameter GetConfigParam()
        {
            return RevitAppSettings.ConfigParameter;
        }
        protected override void UpdateUI()
        {
            lock (UILoadLock)
            {
                List<ConnectFeatureInfo> features = GetFeatureInfos();
                MCCRevitApp.AllSettings.ApplyFeatureInfosToButtons(features);
                foreach (var item in Apps)
                {
                    item.Key.TryUpdateModuleFeaturesAndUI(features);
                }
            }
        }

        protected override bool TryUpdateTabVisibilityIfChanges(string tabName, bool visible)
        {
            try
            {
                bool modified;
                // Both operands are evaluated. The result is true only when the call succeeded and
                // reported that the tab's visibility actually changed.
                return RevitUI.TrySetTabVisibility(tabName, visible, out modified) & modified;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
