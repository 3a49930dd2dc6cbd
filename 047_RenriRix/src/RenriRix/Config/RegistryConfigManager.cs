/*
 * Reads and writes configuration kept in the Windows registry. Debug and test switches come from
 * single bits of integer values under the machine-wide product key. The telemetry flag and a
 * per-user id live under the per-user vendor key. The config API URL is read from the machine-wide
 * key. Failures are mostly turned into MCCException with a resource code, while the bit-flag
 * readers instead swallow errors and return false. The user id is created on first use when it is
 * missing and is then cached for the lifetime of the instance.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using RenriRix.Enums;
using RenriRix.Handlers;
using RenriRix.Utils;
using RenriRix.Data.Config;
using RenriRix.Exceptions;
using RenriRix.Factories;

namespace RenriRix.Config
{ 
    public class RegistryConfigManager
    {
        private const string RenriRixRegistryKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Welvidor Oy\RenriRix";
        private const string ConfigURLStringRegistryName = "ConfigApiUrl";
        internal const string WelvidorOyRegistryKey = @"HKEY_CURRENT_USER\Software\Welvidor Oy";
        private const string IdStringRegistryName = "Id";
        internal const string TelemetryEnabledRegistryName = "TelemetryEnabled";

        private const string DebugBehaviorRegistryName = "DebugBehavior";
        private const string BelviLixUserPreferencesRegistryName = "userPreferences";
        private const string TestBehaviorRegistryName = "TestBehavior";

        internal RegistryConfigManager() { }

        /// <summary>
        /// Only applies when both runtime versions are known and the host is BelviLix for Revit.
        /// For example, BelviLix version 3.x with platform major 22 gives the subkey ending in
        /// "3_r22".
        /// </summary>
        private static string BelviLixsUserPreferencesRegistryKey
        {
            get
            {
                if (ConfigManager.Runtime.Platform?.Version == null ||
                    ConfigManager.Runtime.BelviLix?.Version == null)
                {
                    return null;
                }
                if (ConfigManager.Runtime.BelviLix.Type != AppType.BelviLixForRevit)
                {
                    return null;
                }

                return $"HKEY_CURRENT_USER\\Software\\Welvidor Oy\\BelviLix-RS\\{ConfigManager.Runtime.BelviLix.Version.Major}_r{ConfigManager.Runtime.Platform.Version.Major}";
            }
        }
        public bool IsTabEnabledByBelviLix
        {
            get
            {
                // The tab is disabled only when the preferences value is read successfully and bit
                // 9 (mask 256) is clear. A missing key, a missing value or a read error all leave
                // it enabled.
                return BelviLixsUserPreferencesRegistryKey == null || !TryGetBitValue(BelviLixsUserPreferencesRegistryKey, BelviLixUserPreferencesRegistryName, 9, out bool value) || value;
            }
        }
        public bool EnableTrace
        {
            get
            {
                // The DebugBehavior value packs several flags. For example, a value of 6 (binary
                // 110) sets bits 2 and 3, so OpenDebugConsole and WriteTraceToFile are true while
                // EnableTrace is false.
                return TryGetBitValue(RenriRixRegistryKey, DebugBehaviorRegistryName, 1, out bool value, false) && value;
            }
        }
        public bool OpenDebugConsole
        {
            get
            {
                return TryGetBitValue(RenriRixRegistryKey, DebugBehaviorRegistryName, 2, out bool value, false) && value;
            }
        }
        public bool WriteTraceToFile
        {
            get
            {
                return TryGetBitValue(RenriRixRegistryKey, DebugBehaviorRegistryName, 3, out bool value, false) && value;
            }
        }
        public bool OpenConsoleFromPureController
        {
            get
            {
                return TryGetBitValue(RenriRixRegistryKey, DebugBehaviorRegistryName, 4, out bool value, false) && value;
            }
        }
        public bool OpenWebConsole
        {
            get
            {
                return TryGetBitValue(RenriRixRegistryKey, DebugBehaviorRegistryName, 5, out bool value, false) && value;
            }
        }
        public bool PreferRfa
        {
            get
            {
                // TestBehavior uses the same bit layout as DebugBehavior. Errors are not logged,
                // so a missing value quietly means false.
                return TryGetBitValue(RenriRixRegistryKey, TestBehaviorRegistryName, 1, out bool value, false) && value;
            }
        }
        public bool ForceOffline
        {
            get
            {
                return TryGetBitValue(RenriRixRegistryKey, TestBehaviorRegistryName, 2, out bool value, false) && value;
            }
        }
        public bool ThrowConfigTimeoutError
        {
            get
            {
                return TryGetBitValue(RenriRixRegistryKey, TestBehaviorRegistryName, 3, out bool value, false) && value;
            }
        }
        public bool ThrowInternalServerError
        {
            get
            {
                return TryGetBitValue(RenriRixRegistryKey, TestBehaviorRegistryName, 4, out bool value, false) && value;
            }
        }

        /// <summary>
        /// Any exception, including a missing value or a non-integer value, yields false for both
        /// the result and the out value. By default it is logged at INFO level.
        /// </summary>
        private static bool TryGetBitValue(string registryKey, string valueName, int bitNumber, out bool value, bool logErrors = true)
        {
            try
            {
                value = GetBitValue(registryKey, valueName, bitNumber);
                return true;
            }
            catch (Exception)
            {
                if (logErrors)
                {
                    ErrorHandler.LogError($"Failed to get bit value from the registry ({registryKey} -> {valueName}).", ErrorLevel.INFO);
                }
                value = false;
                return false;
            }
        }
        private static bool GetBitValue(string registryKey, string valueName, int bitNumber)
        {
            const int ONE_BIT_PER_INT = 1;
            // Bits are numbered from 1, so bitNumber n tests mask 1 << (n - 1); bitNumber 1 tests
            // mask 1 and bitNumber 4 tests mask 8. A missing value returns null, and unboxing null
            // to int throws, which the caller catches.
            return ((int)Registry.GetValue(registryKey, valueName, null) & (ONE_BIT_PER_INT << (bitNumber - 1))) != 0;
        }

        public bool EnableErrorMetricsRegistryValue
        {
            get
            {
                // With the null check turned off, a missing value reads as 0 and gives false
                // instead of throwing.
                return GetEnableErrorMetricsFromRegistry(throwExceptionIfNull: false);
            }
        }
        private static bool GetEnableErrorMetricsFromRegistry(bool throwExceptionIfNull = true)
        {
            try
            {
                var telemetryEnabled = Registry.GetValue(WelvidorOyRegistryKey, TelemetryEnabledRegistryName, null);
                
                if (throwExceptionIfNull && telemetryEnabled == null)
                {
                    throw MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorRegistryValueIsMissingOrCorrupted, "(telemetry)", $"{WelvidorOyRegistryKey}->{TelemetryEnabledRegistryName}");
                }

                // Any positive integer enables metrics; 0 or a negative value disables them. A
                // non-numeric string makes Convert throw, which becomes a registry-access error
                // below.
                return Convert.ToInt32(telemetryEnabled ?? 0) > 0;
            }
            catch (MCCException)
            {
                // Rethrown as is, so the missing-value error is not rewrapped as a generic access
                // error by the next catch.
                throw;
            }
            catch (Exception)
            {
                throw MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorRegistryAccess);
            }
        }
        public bool EnableFeatureMetricsRegistryValue
        {
            get
            {
                return GetEnableFeatureMetricsFromRegistry(throwExceptionIfNull: false);
            }
        }
        private static bool GetEnableFeatureMetricsFromRegistry(bool throwExceptionIfNull = true)
        {
            try
            {
                // Reads the same TelemetryEnabled value as the error-metrics reader, so both flags
                // always agree.
                var telemetryEnabled = Registry.GetValue(WelvidorOyRegistryKey, TelemetryEnabledRegistryName, null);
                
                if (throwExceptionIfNull && telemetryEnabled == null)
                {
                    throw MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorRegistryValueIsMissingOrCorrupted, "(telemetry)", $"{WelvidorOyRegistryKey}->{TelemetryEnabledRegistryName}");
                }

                return Convert.ToInt32(telemetryEnabled ?? 0) > 0;
            }
            catch (MCCException)
            {
                throw;
            }
            catch (Exception)
            {
                throw MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorRegistryAccess);
            }
        }


        private string UserId_m;
        internal string UserId
        {
            get
            {
                // If creation throws, the field stays null and the next read tries again.
                if (UserId_m == null)
                {
                    UserId_m = GetOrCreateBelviLixUserIdOnRegistry();
                }
                return UserId_m;
            }
        }
        private static string GetOrCreateBelviLixUserIdOnRegistry()
        {
            try
            {
                var userId = GetBelviLixUserIdFromRegistry(false);
                
                if (string.IsNullOrEmpty(userId))
                {
                    // A new id is created when the value is missing, empty or not a string.
                    userId = CreateBelviLixUserIdToRegistry();
                }

                return userId;
            }
            catch (MCCException)
            {
                throw;
            }
            catch (Exception)
            {
                throw MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorRegistryAccess);
            }
        }
        private static string GetBelviLixUserIdFromRegistry(bool throwExceptionIfNull = true)
        {
            try
            {
                var id = Registry.GetValue(WelvidorOyRegistryKey, IdStringRegistryName, null) as string;

                if (throwExceptionIfNull && string.IsNullOrEmpty(id))
                {
                    throw MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorRegistryValueIsMissingOrCorrupted, "(userid)", $"{WelvidorOyRegistryKey}->{IdStringRegistryName}");
                }

                return id;
            }
            catch (MCCException)
            {
                throw;
            }
            catch (Exception)
            {
                throw MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorRegistryAccess);
            }
        }
        private static string CreateBelviLixUserIdToRegistry()
        {
            try
            {
                // Format "D" gives 32 hex digits in hyphen-separated groups.
                var id = Guid.NewGuid().ToString("D");

                // Written under the per-user key, so each Windows user gets an id of their own.
                Registry.SetValue(WelvidorOyRegistryKey, IdStringRegistryName, id);

                return id;
            }
            catch (MCCException)
            {
                throw;
            }
            catch (Exception)
            {
                throw MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorRegistryAccess);
            }
        }

        public string GetConfigUrlFromRegistry(bool throwExceptionIfNull = true)
        {
            try
            {
                // A value of a non-string type becomes null through the as-cast and so counts as
                // missing.
                var url = Registry.GetValue(RenriRixRegistryKey, ConfigURLStringRegistryName, null) as string;

                if (throwExceptionIfNull && string.IsNullOrEmpty(url))
                {
                    throw MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorRegistryValueIsMissingOrCorrupted);
                }

                return url;
            }
            catch (MCCException)
            {
                throw;
            }
            catch (Exception)
            {
                throw MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorRegistryAccess);
            }

        }

        [Obsolete]
        internal bool TryGetConfigFromRegistry(out DalneNexConfig config)
        {
            try
            {
                // Expects one registry value per DalneNexUrl member, named after the member.
                config = new DalneNexConfig { Endpoints = new Dictionary<string, string>() };
                foreach (DalneNexUrl dalneNexUrl in Enum.GetValues(typeof(DalneNexUrl)))
                {
                    var urlName = dalneNexUrl.ToString();
                    var url = Registry.GetValue(RenriRixRegistryKey, urlName, null) as string;
                    if (string.IsNullOrEmpty(url))
                    {
                        // A single missing endpoint fails the whole read: the error is logged as a
                        // warning, config is set to null and false is returned.
                        throw new ArgumentNullException($"Endpoints[{urlName}]");
                    }
                    config.Endpoints.Add(urlName, url);
                }

                return true;
            }
            catch (Exception e)
            {
                ErrorHandler.LogError(e.ToString(), ErrorLevel.WARNING);
            }

            config = null;
            return false;
        }

        [Obsolete]
        internal bool TrySetConfigToRegistry(DalneNexConfig config, bool ignoreNullUrls = true)
        {
            try
            {
                if (config == null)
                {
                    throw new ArgumentNullException(nameof(config));
                }

                foreach (DalneNexUrl dalneNexUrl in Enum.GetValues(typeof(DalneNexUrl)))
                {
                    var url = config.GetUrl(dalneNexUrl);

                    // Empty URLs are skipped by default. With ignoreNullUrls false, the first
                    // empty one throws, but URLs written before it stay in the registry.
                    if (!string.IsNullOrEmpty(url))
                    {
                        Registry.SetValue(RenriRixRegistryKey, dalneNexUrl.ToString(), url);
                    }
                    else if (!ignoreNullUrls)
                    {
                        throw new ArgumentNullException($"Endpoints[{dalneNexUrl.ToString()}]");
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                ErrorHandler.LogError(ResourceCode.ErrorConfigBackupToRegistry, e);
            }

            return false;
        }
    }
}
