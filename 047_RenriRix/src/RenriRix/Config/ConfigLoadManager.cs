using System;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RenriRix.Data.Config;
using RenriRix.Enums;
using RenriRix.Events;
using RenriRix.Exceptions;
using RenriRix.Factories;
using RenriRix.Handlers;
using RenriRix.Utils;

namespace RenriRix.Config
{
    /// <summary>
    /// Loads the configuration (endpoints, features, settings) from the config URL kept in the
    /// registry, the request carrying the ConfigParameter values as query parameters. Each online
    /// load is saved to Path.ConfigFilePath; offline, that file is read, and without it the
    /// fallback values (an empty configuration) are used.
    /// </summary>
    public class ConfigLoadManager
    {
        private readonly object loadLock = new object();

        internal ConfigLoadManager() { }

        public DalneNexConfig Config { get; private set; }
        public bool HasConfigObject => Config != null;
        public bool IsLoading { get; private set; }
        public bool UseConfigFallbackValues { get; private set; }
        public ConfigLoadStatus ConfigLoadStatus { get; private set; } = ConfigLoadStatus.NotLoaded;
        public MCCException LastConfigLoadMCCError { get; private set; }
        public bool OnlineConfigLoadFailedPreConditionsNotMet { get; private set; }
        public bool PreviousOnlineConfigLoadAttemptFailed { get; private set; }
        public DateTime LastOnlineConfigLoadAttemptStartedTimestampUtc { get; private set; }
        public DateTime LastOnlineConfigLoadAttemptEndedTimestampUtc { get; private set; }
        public TimeSpan LastOnlineConfigLoadAttemptDuration => LastOnlineConfigLoadAttemptEndedTimestampUtc - LastOnlineConfigLoadAttemptStartedTimestampUtc;
        public DateTime ConfigLoadTimestampUtc { get; private set; }

        public event EventHandler<ConfigChangedEventArgs> ConfigChanged;

        /// <summary>Null when the network, the DNS and the config host answer; else the reason.</summary>
        internal MCCException PerformPreChecksForGetConfigFromCloud(bool checkHost)
        {
            try
            {
                if (ConfigManager.Registry.ForceOffline)
                    return MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorConfigLoadFailedUnavailable, "(forced offline)");
                var host = InternetUtils.GetHost(ConfigManager.ConfigURL);
                // A config served from this machine needs no network.
                bool isLoopback = IPAddress.TryParse(host, out var address) ? IPAddress.IsLoopback(address) : host == "localhost";
                if (!isLoopback && !InternetUtils.HasNetworkConnection())
                    return MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorConfigLoadFailedNoInternet);
                if (checkHost && !InternetUtils.DnsHasHost(host))
                    return MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorConfigLoadFailedDNSError, $"({host})");
                return null;
            }
            catch (MCCException ex)
            {
                return ex;
            }
            catch (Exception ex)
            {
                return MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorConfigLoadFailed, ex);
            }
        }

        public bool TrySetupConfig(ConfigParameter param)
        {
            try
            {
                SetupConfig(param);
                return true;
            }
            catch (Exception ex)
            {
                ErrorHandler.LogError(ex);
                return false;
            }
        }

        /// <summary>Loads the configuration online; on failure the offline one is set up and the error thrown.</summary>
        public void SetupConfig(ConfigParameter param)
        {
            lock (loadLock)
            {
                IsLoading = true;
                LastOnlineConfigLoadAttemptStartedTimestampUtc = DateTime.UtcNow;
                try
                {
                    var reason = PerformPreChecksForGetConfigFromCloud(true);
                    OnlineConfigLoadFailedPreConditionsNotMet = reason != null;
                    if (reason != null) throw reason;

                    var json = Download(ConfigManager.ConfigURL, param);
                    var config = JsonConvert.DeserializeObject<DalneNexConfig>(json);
                    if (config == null) throw MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorConfigLoadFailed, "(empty config)");
                    if (ConfigManager.Path.TryEnsureDirectoryPath(ConfigManager.Path.MCCTempPath))
                        File.WriteAllText(ConfigManager.Path.ConfigFilePath, json);

                    PreviousOnlineConfigLoadAttemptFailed = false;
                    LastConfigLoadMCCError = null;
                    SetConfig(config, ConfigLoadStatus.Online, false);
                }
                catch (Exception ex)
                {
                    PreviousOnlineConfigLoadAttemptFailed = true;
                    LastConfigLoadMCCError = ex as MCCException ?? ToMCCException(ex);
                    SetupConfigOffline();
                    throw LastConfigLoadMCCError;
                }
                finally
                {
                    LastOnlineConfigLoadAttemptEndedTimestampUtc = DateTime.UtcNow;
                    IsLoading = false;
                }
            }
        }

        public void SetupConfigOffline()
        {
            lock (loadLock)
            {
                var path = ConfigManager.Path.ConfigFilePath;
                DalneNexConfig config = null;
                try
                {
                    if (File.Exists(path)) config = JsonConvert.DeserializeObject<DalneNexConfig>(File.ReadAllText(path));
                }
                catch (Exception ex)
                {
                    ErrorHandler.LogError(MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorConfigLoadFailed, "(offline)", ex));
                }
                SetConfig(config ?? new DalneNexConfig { Endpoints = new System.Collections.Generic.Dictionary<string, string>() },
                    ConfigLoadStatus.Offline, config == null);
            }
        }

        private void SetConfig(DalneNexConfig config, ConfigLoadStatus status, bool fallback)
        {
            Config = config;
            UseConfigFallbackValues = fallback;
            ConfigLoadStatus = status;
            ConfigLoadTimestampUtc = DateTime.UtcNow;
            ConfigChanged?.Invoke(this, new ConfigChangedEventArgs());
        }

        private static string Download(string url, ConfigParameter param)
        {
            var query = string.Join("&", JObject.FromObject(param ?? new ConfigParameter()).Properties()
                .Select(p => Uri.EscapeDataString(p.Name) + "=" + Uri.EscapeDataString(p.Value.ToString())));
            if (query.Length > 0) url += (url.Contains("?") ? "&" : "?") + query;
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Timeout = InternetUtils.TimeoutMilliseconds;
            request.Proxy = ConfigManager.Proxy.UseProxy ? ConfigManager.Proxy.ActiveWebProxy : null;
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
                return reader.ReadToEnd();
        }

        private static MCCException ToMCCException(Exception ex)
        {
            if (ex is WebException webEx)
            {
                switch (webEx.Status)
                {
                    case WebExceptionStatus.Timeout: return MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorConfigLoadFailedTimeout, ex);
                    case WebExceptionStatus.NameResolutionFailure: return MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorConfigLoadFailedDNSError, ex);
                    case WebExceptionStatus.ProxyNameResolutionFailure: return MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorConfigLoadFailedProxyError, ex);
                    default: return MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorConfigLoadFailedNetworkError, ex);
                }
            }
            return MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorConfigLoadFailed, ex);
        }
    }
}
