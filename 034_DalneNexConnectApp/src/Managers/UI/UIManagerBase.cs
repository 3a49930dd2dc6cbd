/*
 * Decides when the ribbon is rebuilt from the configuration's feature list, using a state machine
 * that the host advances by calling HandleUILoading repeatedly. A request enters Loading and then
 * waits in LoadingStage2 for a running config load. After that it falls back to the polled
 * LoadingStage3, which throttles new config loads and backs off after failures. In this class
 * TryUpdateUIIfChanges alone records a config as processed. It redraws only when the feature hash
 * changes, and it also refreshes tab visibility.
 */
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Commands;
using DalneNex.Connect.Common.Data;
using DalneNex.Connect.Common.Enums;
using RenriRix;
using RenriRix.Data.Config;
using RenriRix.Enums;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DalneNex.Connect.App.Managers.UI
{
    public abstract class UIManagerBase
    {
        /// <summary>
        /// Monitor locks are re-entrant, so TryUpdateUIIfChanges can call TryUpdateUI, and UpdateUI
        /// can lock again, on the same thread without deadlock.
        /// </summary>
        protected object UILoadLock { get; } = new object();

        /// <summary>
        /// Starts at -1, while CalculateFeatureHash gives 0 for a null or empty list. A first
        /// config with no features therefore still differs from the stored hash and triggers a
        /// redraw.
        /// </summary>
        protected int LastUIUpdateFeaturesHash { get; set; } = -1;

        protected RibbonLoadState LoadedState { get; set; } = RibbonLoadState.NotLoaded;

        protected RibbonLoadingState LoadingState { get; set; } = RibbonLoadingState.Complete;

        protected DateTime LastUIUpdateConfigTimestampUtc { get; set; }

        /// <summary>
        /// True once the most recently loaded config has been processed by TryUpdateUIIfChanges,
        /// whether or not it changed the ribbon.
        /// </summary>
        protected bool UIUpToDate => LastUIUpdateConfigTimestampUtc == ConfigManager.ConfigLoadTimestampUtc;

        protected DateTime OnlineConfigLoadTimeoutTimestampUtc { get; set; }

        protected DateTime UIUpdateTimeoutTimestampUtc { get; set; }

        protected virtual TimeSpan UIUpdateTimeoutSpan { get; set; } = new TimeSpan(0, 1, 0);

        protected virtual TimeSpan UIDelayedUpdateShortInterval { get; set; } = new TimeSpan(0, 0, 5);

        protected TimeSpan UIDelayedUpdateLongInterval { get; set; } = new TimeSpan(0, 10, 0);

        /// <summary>
        /// A failed online load that took longer than this pushes the next attempt out by the
        /// extremely long interval instead of the long one.
        /// </summary>
        protected TimeSpan TriggerExtremelyLongIntervalLimit { get; set; } = new TimeSpan(0, 0, 30);

        protected TimeSpan UIDelayedUpdateExtremelyLongInterval { get; set; } = new TimeSpan(1, 0, 0);

        protected bool hasHandleAttachedToEvent = false;

        /// <summary>
        /// Starts true so the first visibility decision is logged; after that a message is logged
        /// only when the tab visibility actually changes.
        /// </summary>
        private bool logVisibilityChange = true;
        protected abstract ConfigParameter GetConfigParam();

        protected abstract bool TryUpdateTabVisibilityIfChanges(string tabName, bool visible);

        protected abstract void TryUpdateUIOnIdle();

        protected abstract void UpdateUI();

        protected void HandleUILoading()
        {
            switch (LoadingState)
            {
                case RibbonLoadingState.Initial:
                    {
                        throw new ArgumentException("Invalid 'LoadingState' value (" + LoadingState.ToString() + ")");
                    }
                case RibbonLoadingState.Loading:
                    {
                        ErrorUtils.LogMessage("Ribbon UI " + (LoadedState == RibbonLoadState.Loaded ? "update" : "load") + " requested.");
                        // Sets the LoadingStage2 deadline, one minute after the request with the
                        // default span.
                        UIUpdateTimeoutTimestampUtc = (DateTime.UtcNow + UIUpdateTimeoutSpan);
                        LoadingState = RibbonLoadingState.LoadingStage2;
                        // Recurses at once so the first update attempt happens in this same call
                        // rather than on the next idle tick.
                        HandleUILoading();
                        break;
                    }
                case RibbonLoadingState.LoadingStage2:
                    {
                        if (TryUpdateUIIfChanges())
                        {
                            LoadedState = RibbonLoadState.Loaded;
                            LoadingState = RibbonLoadingState.Complete;
                            HandleUILoading();
                            break;
                        }
                        // Waits for the next call only while the deadline has not passed and a
                        // config load is still running. A timeout, or an idle loader that brought
                        // no new config, moves on to Stage 3.
                        if (!(DateTime.UtcNow > UIUpdateTimeoutTimestampUtc) && ConfigManager.IsLoadingConfig)
                        {
                            break;
                        }
                        ErrorUtils.LogMessage("Changing to delayed ribbon UI " + (LoadedState == RibbonLoadState.Loaded ? "update" : "load") + " strategy.");
                        LoadingState = RibbonLoadingState.LoadingStage3;
                        UIUpdateTimeoutTimestampUtc = DateTime.UtcNow;
                        break;
                    }
                case RibbonLoadingState.LoadingStage3:
                    {
                        // Between deadlines each call returns immediately, so the Stage 3 work
                        // runs at most once per interval.
                        if (!(DateTime.UtcNow > UIUpdateTimeoutTimestampUtc))
                        {
                            break;
                        }
                        // Schedules the next poll 5 seconds out by default; the failure branch
                        // below may push it further.
                        UIUpdateTimeoutTimestampUtc = (DateTime.UtcNow + UIDelayedUpdateShortInterval);
                        if (LoadedState != RibbonLoadState.Loaded && ConfigManager.ConfigLoadStatus != ConfigLoadStatus.Complete)
                        {
                            // Before the first successful load, and while the config is
                            // incomplete, the reload button is switched on so the user can retry
                            // by hand.
                            CheckAndToggleReloadButtonAndUpdateUI(true);
                        }
                        if (ConfigManager.IsLoadingConfig || !ConfigManager.IsNetworkAndDnsServerWorking(false, false))
                        {
                            break;
                        }
                        bool lastLoadAttemptFailed = false;
                        // A failure caused by unmet preconditions does not trigger the back-off.
                        // For example, a failed load that took 45 s exceeds the 30 s limit and
                        // waits an hour, while one that took 10 s waits ten minutes.
                        if (ConfigManager.PreviousConfigLoadAttemptFailed && !ConfigManager.ConfigLoadFailedPreConditionsNotMet)
                        {
                            lastLoadAttemptFailed = true;
                            if (ConfigManager.LastOnlineConfigLoadAttemptDuration > TriggerExtremelyLongIntervalLimit)
                            {
                                ErrorUtils.LogMessage(
                                    "Using extremely long delay (" + this.UIDelayedUpdateExtremelyLongInterval.ToString("g") +
                                    ") for next config and ribbon UI load attempt because last config load attempt took " +
                                    ConfigManager.LastOnlineConfigLoadAttemptDuration.ToString(@"s\.fff") + " seconds.");
                                this.UIUpdateTimeoutTimestampUtc = DateTime.UtcNow + this.UIDelayedUpdateExtremelyLongInterval;
                            }
                            else
                            {
                                ErrorUtils.LogMessage(
                                    "Using long delay (" + this.UIDelayedUpdateLongInterval.ToString("g") +
                                    ") for next config and ribbon UI load attempt.");
                                this.UIUpdateTimeoutTimestampUtc = DateTime.UtcNow + this.UIDelayedUpdateLongInterval;
                            }
                        }
                        if (TryUpdateUIIfChanges())
                        {
                            LoadedState = RibbonLoadState.Loaded;
                            LoadingState = RibbonLoadingState.Complete;
                            HandleUILoading();
                            break;
                        }
                        if (ConfigManager.IsLoadingConfig)
                        {
                            break;
                        }
                        // The config is settled and was already processed without a redraw, so
                        // loading ends without marking the ribbon Loaded.
                        if (UIUpToDate)
                        {
                            LoadingState = RibbonLoadingState.Complete;
                            break;
                        }
                        // Throttles new loads: skip if a failed attempt started under 10 minutes
                        // ago, any attempt started under 5 seconds ago, or the last attempt ended
                        // under 2 seconds ago.
                        if ((lastLoadAttemptFailed && ConfigManager.LastOnlineConfigLoadAttemptStartedTimestampUtc + UIDelayedUpdateLongInterval > DateTime.UtcNow)
                            || ConfigManager.LastOnlineConfigLoadAttemptStartedTimestampUtc + UIDelayedUpdateShortInterval > DateTime.UtcNow
                            || ConfigManager.LastOnlineConfigLoadAttemptEndedTimestampUtc + TimeSpan.FromSeconds(2) > DateTime.UtcNow)
                        {
                            break;
                        }
                        // Starts a config load with the host's parameters. The state stays
                        // LoadingStage3, so a later call picks up the result.
                        ConfigManager.TrySetupConfig(GetConfigParam());
                        break;
                    }
                case RibbonLoadingState.Complete:
                    {
                        break;
                    }
                default:
                    throw new ArgumentOutOfRangeException("LoadingState");
            }
        }

        private void CheckAndToggleReloadButtonAndUpdateUI(bool enabledAndVisible)
        {
            bool? burstOnCommands = IsReloadEnabledAndVisible();
            // Toggles only when the host has registered the reload delegates and the button's
            // current state differs from the requested one; the ribbon is redrawn only after a
            // toggle.
            if (burstOnCommands.HasValue && burstOnCommands != enabledAndVisible && ToggleReloadConfigButton(enabledAndVisible))
            {
                TryUpdateUI();
            }
        }

        private bool ToggleReloadConfigButton(bool enabledAndVisible)
        {
            if (ReloadCommandLogic.ToggleReloadButton != null)
            {
                ErrorUtils.LogMessage("Toggling Reload button " + (enabledAndVisible ? "ON" : "OFF") + ".");
                ReloadCommandLogic.ToggleReloadButton(enabledAndVisible);
                return true;
            }
            return false;
        }

        private bool? IsReloadEnabledAndVisible()
        {
            if (ReloadCommandLogic.IsReloadEnabledAndVisible != null)
            {
                return ReloadCommandLogic.IsReloadEnabledAndVisible();
            }
            return null;
        }

        protected bool TryUpdateUIIfChanges()
        {
            bool updated = false;
            lock (UILoadLock)
            {
                // Acts once per loaded config. The timestamp is recorded even when the features
                // are unchanged or the redraw fails, so the same config is not processed again.
                if (ConfigManager.ConfigLoadStatus == ConfigLoadStatus.Complete
                    && LastUIUpdateConfigTimestampUtc != ConfigManager.ConfigLoadTimestampUtc)
                {
                    int newfeaturesHash = CalculateFeatureHash();
                    if (newfeaturesHash != LastUIUpdateFeaturesHash && TryUpdateUI())
                    {
                        // The hash is stored only after a successful redraw. A failed redraw keeps
                        // the old hash, so a later config with the same features still redraws.
                        LastUIUpdateFeaturesHash = newfeaturesHash;
                    }
                    LastUIUpdateConfigTimestampUtc = ConfigManager.ConfigLoadTimestampUtc;
                    updated = true;
                }
                // Runs on every call, even when no new config was processed, so tab visibility
                // always follows the current setting.
                CallTryUpdateTabVisibilityIfChanges();
            }
            return updated;
        }

        private void CallTryUpdateTabVisibilityIfChanges()
        {
            bool belviLixTabIsEnabled = ConfigManager.IsTabEnabledByBelviLix;
            bool isBelviLixUser = ConfigManager.Runtime.IsBelviLixUser;
            logVisibilityChange |= TryUpdateTabVisibilityIfChanges("BelviLix Connect", belviLixTabIsEnabled);
            if (logVisibilityChange)
            {
                logVisibilityChange = false;
                ErrorUtils.LogMessage("Applying " + (isBelviLixUser ? "BelviLix's" : "default") + " visibility setting for 'BelviLix Connect' tab. Tab is going to be set " + (belviLixTabIsEnabled ? "visible" : "hidden") + ".");
            }
        }

        public virtual bool IsRibbonTabLoadedAndVisible()
        {
            // Hosts that need this must override it, because the base version always throws.
            throw new NotImplementedException("IsRibbonTabLoadedAndVisible is not implemented in common code and currently is only required by AutoCAD.");
        }

        public void TryUpdateUIWhenConfigUpdates()
        {
            TryUpdateUIOnIdle();
        }

        public bool TryUpdateUI()
        {
            lock (UILoadLock)
            {
                try
                {
                    UpdateUI();
                    return true;
                }
                catch (Exception e)
                {
                    // Errors are reported and swallowed, so callers only see false.
                    ErrorUtils.HandleError(e, ConnectErrorLevel.Error, ConnectErrorCode.Connect_Generic_UIUpdateFailedConfig_5230, "Ribbon update failed.", "Ribbon UI update failed.", true);
                    return false;
                }
            }
        }

        protected int CalculateFeatureHash()
        {
            var features = GetFeatureInfos();
            if (features != null)
            {
                if (features.Count > 0)
                {
                    string str = string.Empty;
                    // Concatenates every public property of every feature, writing null values as
                    // the text null, so a change to any property alters the string and usually the
                    // hash. The hash is only compared within one run.
                    var properties = typeof(ConnectFeatureInfo).GetProperties();
                    foreach (var feature in features)
                    {
                        foreach (PropertyInfo property in properties)
                        {
                            str = str + (property.GetValue(feature)?.ToString() ?? "null");
                        }
                    }
                    return str.GetHashCode();
                }
            }

            return 0;
        }

        protected List<ConnectFeatureInfo> GetFeatureInfos()
        {
            return ConfigManager.Feature.GetFeatures<ConnectFeatureInfo>();
        }
    }
}
