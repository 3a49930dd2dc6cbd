/*
 * Decides which proxy the application uses and stores the user's own proxy settings. The persisted
 * ProxySource picks the result: None gives a direct connection, User gives the proxy read from
 * SettingsManager, and System gives the browser engine's proxy or the default web proxy. Saved
 * settings are loaded lazily on first access and then cached in _SavedProxyInfo. Username and
 * password are stored encrypted by a symmetric handler built from the class's static IV and key.
 * SetProxySettings is the public write path: it persists the source, and for User it also persists
 * the proxy and credential flag, then raises ProxyInfoChanged.
 */
using System;
using System.Net;
using RenriRix.Enums;
using RenriRix.Handlers;
using EO.Base;
using RenriRix.Handlers.Cryptography;
using RenriRix.Factories;
using RenriRix.Extensions;
using RenriRix.Events;

namespace RenriRix.Config
{

    public class ProxyConfigManager
    {
        // Placeholder values; supply the deployment's own initialization vector and key.
        private static readonly byte[] proxyCredentialsIV = new byte[16];
        private static readonly byte[] proxyCredentialsKey = new byte[24];
        private bool isSavedProxyInfoInitialized;
        internal ProxyConfigManager() { }

        /// <summary>
        /// Every instance builds its handler from the same static IV and key, so values encrypted
        /// by one instance decrypt in another.
        /// </summary>
        private SymmetricCryptographyHandler ProxyCredentialsCrypter { get; } = new SymmetricCryptographyHandler(proxyCredentialsIV, proxyCredentialsKey);

        private static IWebProxy SystemWebProxy => WebRequest.DefaultWebProxy;

        /// <summary>
        /// Prefers the proxy configured on the browser engine's default options, and otherwise
        /// converts WebRequest.DefaultWebProxy; returns null when neither gives a proxy.
        /// </summary>
        private ProxyInfo SystemProxyInfo
        {
            get
            {
                var proxyInfo = EO.WebBrowser.Runtime.DefaultEngineOptions.Proxy;

                if (proxyInfo == null)
                {
                    if (SystemWebProxy == null || !SystemWebProxy.TryConvertToProxyInfo(out proxyInfo))
                    {
                        return null;
                    }
                }

                return proxyInfo;
            }
        }

        private ProxyInfo _SavedProxyInfo;
        public ProxyInfo SavedProxyInfo
        {
            get
            {
                // The flag is set before loading, so a failed load that leaves the cache null is
                // not retried on every later read.
                if (!isSavedProxyInfoInitialized && _SavedProxyInfo == null)
                {
                    isSavedProxyInfoInitialized = true;
                    TryGetSavedProxyInfo(out _SavedProxyInfo);
                }
                return _SavedProxyInfo;
            }
        }
        /// <summary>
        /// Reports any load failure through ErrorHandler as a settings-load error and returns false
        /// with a null proxy, so callers never see the exception.
        /// </summary>
        private bool TryGetSavedProxyInfo(out ProxyInfo proxyInfo)
        {
            try
            {
                proxyInfo = GetSavedProxyInfo();
                return true;
            }
            catch (Exception e)
            {
                proxyInfo = null;
                ErrorHandler.HandleError(MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorSettingsLoad, "(Proxy)", e), true);
                return false;
            }
        }
        /// <summary>
        /// Missing settings fall back to ProxyType.None, a null host and port 0. Credentials are
        /// only read and decrypted when the saved use-credentials flag is true.
        /// </summary>
        private ProxyInfo GetSavedProxyInfo()
        {
            var type = SettingsManager.GetSettingOrDefault(Setting.ProxyType, EO.Base.ProxyType.None);
            var hostName = SettingsManager.GetSettingOrDefault(Setting.ProxyHost, null as string);
            var port = SettingsManager.GetSettingOrDefault(Setting.ProxyPort, 0);
            if (SavedUseProxyCredentials)
            {
                return new ProxyInfo(type, hostName, port, SavedProxyUsername, SavedProxyPassword);
            }
            return new ProxyInfo(type, hostName, port);
        }
        /// <summary>
        /// Read once, when the instance is constructed, and afterwards kept in step by the setter.
        /// </summary>
        private bool _SavedUseProxyCredentials = SettingsManager.GetSettingOrDefault(Setting.ProxyUseCrendentials, false);
        public bool SavedUseProxyCredentials 
        {
            get => _SavedUseProxyCredentials; 
            private set
            {
                // Writes only on a real change, and updates the cached value only after the
                // setting was stored, so memory and storage cannot disagree.
                if(_SavedUseProxyCredentials != value && SettingsManager.TrySetSetting(Setting.ProxyUseCrendentials, value))
                {
                    _SavedUseProxyCredentials = value;
                }
            }
        }
        private string SavedProxyUsername
        {
            get
            {
                return GetEncryptedProxyCredentialValue(Setting.ProxyUsername);
            }
            set
            {
                SetEncryptedProxyCredentialValue(Setting.ProxyUsername, value);
            }
        }
        private string SavedProxyPassword
        {
            get
            {
                return GetEncryptedProxyCredentialValue(Setting.ProxyPassword);
            }
            set
            {
                SetEncryptedProxyCredentialValue(Setting.ProxyPassword, value);
            }
        }
        private string SavedProxyDomain
        {
            get
            {
                return GetEncryptedProxyCredentialValue(Setting.ProxyDomain);
            }
            set
            {
                SetEncryptedProxyCredentialValue(Setting.ProxyDomain, value);
            }
        }
        private string GetEncryptedProxyCredentialValue(Setting setting)
        {
            var encryptedValue = SettingsManager.GetSettingOrDefault(setting, null as string);
            // A stored empty string means no value and comes back as null.
            return string.IsNullOrEmpty(encryptedValue) ? null : ProxyCredentialsCrypter.Decrypt(encryptedValue);
        }
        private void SetEncryptedProxyCredentialValue(Setting setting, string plainValue)
        {
            // An empty or null value is stored as an empty string rather than encrypted, so
            // setting "" and reading it back gives null.
            var encryptedValue = string.IsNullOrEmpty(plainValue) ? string.Empty : ProxyCredentialsCrypter.Encrypt(plainValue);
            SettingsManager.SetSetting(setting, encryptedValue);
        }
        /// <summary>
        /// Reports save failures through ErrorHandler as a settings-save error instead of throwing.
        /// </summary>
        private bool TrySetSavedProxyInfo(ProxyInfo proxyInfo, bool saveCredential)
        {
            try
            {
                SetSavedProxyInfo(proxyInfo, saveCredential);
                return true;
            }
            catch (Exception e)
            {
                ErrorHandler.HandleError(MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorSettingsSave, "(Proxy)", e), true);
                return false;
            }
        }
        private void SetSavedProxyInfo(ProxyInfo proxyInfo, bool saveCredential)
        {
            SettingsManager.SetSetting(Setting.ProxyType, proxyInfo.Type);
            SettingsManager.SetSetting(Setting.ProxyHost, proxyInfo.HostName);
            SettingsManager.SetSetting(Setting.ProxyPort, proxyInfo.Port);
            // When saveCredential is false, username and password stored earlier stay in the
            // settings, but GetSavedProxyInfo ignores them because this flag is now false.
            SettingsManager.SetSetting(Setting.ProxyUseCrendentials, saveCredential);

            if (saveCredential)
            {
                SavedProxyUsername = proxyInfo.UserName;
                SavedProxyPassword = proxyInfo.Password;
            }

            // Replaces the cache and marks it loaded, so SavedProxyInfo returns this object
            // without reading the settings again.
            _SavedProxyInfo = proxyInfo;
            isSavedProxyInfoInitialized = true;
        }

        private ProxySource _ProxySource = SettingsManager.GetSettingOrDefault(Setting.ProxySource, ProxySource.None);
        internal ProxySource ProxySource
        {
            get => _ProxySource;
            private set
            {
                // Same pattern as SavedUseProxyCredentials: persist first, then update the field
                // only if the write succeeded.
                if (_ProxySource != value && SettingsManager.TrySetSetting(Setting.ProxySource, value))
                {
                    _ProxySource = value;
                }
            }
        }
        /// <summary>
        /// Both Unknow and None count as no proxy, so only User and System return true.
        /// </summary>
        public bool UseProxy => ProxySource != ProxySource.Unknow && ProxySource != ProxySource.None;
        public ProxyInfo ActiveProxyInfo
        {
            get
            {
                try
                {
                    // Any other source, such as Unknow, throws and lands in the catch below. That
                    // error, and any failure from the system or saved proxy getters, is reported
                    // and turned into a null result.
                    switch (ProxySource)
                    {
                        case ProxySource.None: return ProxyInfo.Direct;
                        case ProxySource.User: return SavedProxyInfo;
                        case ProxySource.System: return SystemProxyInfo;
                        default: throw new ArgumentOutOfRangeException(nameof(ProxySource));
                    }
                }
                catch (Exception error)
                {
                    ErrorHandler.HandleError(error, true);
                    return null;
                }
            }
        }
        public WebProxy ActiveWebProxy
        {
            get
            {
                // Returns null both for a direct connection and for an unset source, so null means
                // "no proxy" to callers.
                if (UseProxy == false)
                {
                    return null;
                }
                return ActiveProxyInfo.ToWebProxy();
            }
        }
        public void SetProxySettings(ProxySource source, ProxyInfo info, bool useCredentials)
        {
            // Captured before anything changes, so the event can carry both the previous and the
            // resulting active proxy.
            var oldValue = ActiveProxyInfo;

            ProxySource = source;
            if (source == ProxySource.User)
            {
                SavedUseProxyCredentials = useCredentials;
                // Compares against the backing field, not the lazy property. If saved settings
                // were never loaded, the field is null, so any non-null info gets written.
                if (_SavedProxyInfo != info)
                {
                    TrySetSavedProxyInfo(info, useCredentials);
                }
            }

            InvokeProxyInfoChanged(ActiveProxyInfo, oldValue);
        }

        private void InvokeProxyInfoChanged(ProxyInfo oldValue, ProxyInfo newValue)
        {
            if (_ProxyInfoChanged != null)
            {
                var args = new ProxyInfoChangedEventArgs(newValue, oldValue);
                // Raised with a null sender and only when at least one handler is subscribed.
                _ProxyInfoChanged.Invoke(null, args);
            }
        }
        public delegate void OnProxyInfoChangedHandler(object sender, ProxyInfoChangedEventArgs args);
        private OnProxyInfoChangedHandler _ProxyInfoChanged;
        /// <summary>
        /// Explicit accessors over a private delegate, so only this class can raise the event.
        /// </summary>
        public event OnProxyInfoChangedHandler ProxyInfoChanged
        {
            add => _ProxyInfoChanged += value;
            remove => _ProxyInfoChanged -= value;
        }
    }
}
