using System;
using System.Threading.Tasks;
using ZalroRex.Lib;
using RenriRix.Enums;
using RenriRix.Data.Metrics;
using RenriRix.Factories;
using RenriRix.Events;
using RenriRix.Utils;
using RenriRix.Handlers.Cryptography;

namespace RenriRix.Handlers
{
    /// <summary>
    /// A <see cref="static"/> class that handles Metric sending.
    /// </summary>
    public static class MetricsHandler
    {
        private const Server DefaultServer = Server.Production;
        private static Server? _MetricsServer;
        private static bool isListeningConfigChangedEvent;

        private static Server MetricsServer
        {
            get
            {
                if (!_MetricsServer.HasValue)
                {
                    // The server is worked out once and cached. After that, only a config change
                    // replaces it.
                    _MetricsServer = (TryGetMetricsServerFromConfig(out Server server) ? server : DefaultServer);
                    // The cache is already set here, so reading MetricsServer inside the message
                    // does not recurse.
                    ErrorHandler.LogError($"{nameof(MetricsServer)} used is '{MetricsServer}'.", ErrorLevel.INFO);

                    if (!isListeningConfigChangedEvent)
                    {
                        StartListeningConfigChangedEvent();
                    }
                }

                return _MetricsServer.Value;
            }
        }

        private static bool TryGetMetricsServerFromConfig(out Server server)
        {
            try
            {
                server = GetMetricsServerFromConfig();
                return true;
            }
            catch (Exception)
            {
                server = Server.Production;
                return false;
            }
        }

        /// <summary>
        /// The order of checks is: an explicit name in the config (matched case-insensitively),
        /// then the prefix of the config host, then the search endpoint's host when the config host
        /// is localhost, and finally Production.
        /// </summary>
        private static Server GetMetricsServerFromConfig()
        {
            // First check if the name of the server exists in the config file.
            // This supports Qa & Dev environments where the host will not cover this condition.
            string MetricsServerName = ConfigManager.Telemetry.MetricsServerName;
            if (!string.IsNullOrEmpty(MetricsServerName)
                && Enum.TryParse(MetricsServerName, true, out Server metricsServer))
            {
                return metricsServer;
            }

            // Second, check if the host follows known convention to know expected server.
            string configLink = ConfigManager.ConfigURL.ToLower();

            if (!string.IsNullOrEmpty(configLink) 
                && InternetUtils.TryGetHost(configLink, out string host)) // HOST-DETECT
            {
                if (TryGetServerBasedOnHostStart(host, out var server))
                {
                    return server;
                }
                // localhost is valid host, but doesn't say anything about environment (QA, Prod, Dev).
                // Therefore, the last hope is to check where we are sending our queries on QA swimlane.
                else if (host.StartsWith("localhost")
                    && InternetUtils.TryGetHost(ConfigManager.Endpoint.GetUrl(DalneNexUrl.DalneNexSearch), out host)
                    && TryGetServerBasedOnHostStart(host, out server))
                {
                    return server;
                }
            }

            // Third, default case, just send it to production server.
            // The metric will be sent to production even if the belvilix is on QA or Dev,
            // it will be nicer for users to always go to the same environment.
            return Server.Production;
        }

        /// <summary>
        /// This guards against subscribing twice, which would run the handler twice on each config
        /// change.
        /// </summary>
        private static void StartListeningConfigChangedEvent()
        {
            if (isListeningConfigChangedEvent)
            {
                throw new ApplicationException("Trying to listen to config changes for the second time!");
            }
            
            isListeningConfigChangedEvent = true;
            ConfigManager.Loader.ConfigChanged += ConfigManagerOnConfigChanged;
        }


        private static void ConfigManagerOnConfigChanged(object sender, ConfigChangedEventArgs args)
        {
            // We don't really care if the whole configuration changed, but only the part
            // that is affecting metrics telemetry.
            
            Server server = (TryGetMetricsServerFromConfig(out Server metricServer) ? metricServer : DefaultServer);
            // The client is dropped only when the server really changes, and it is rebuilt for the
            // new server the next time Client is used.
            if (!_MetricsServer.HasValue || _MetricsServer.Value != server)
            {
                _MetricsServer = server;
                ErrorHandler.LogError($"{nameof(MetricsServer)} changed to '{MetricsServer}'.", ErrorLevel.INFO);
                // Send Errors should always work even before initialized first client,
                // but the Sending part is just creating an async task. Let's just
                // not improve the code just for this unnecessary condition.
                // For the same reason, we can deal with the fact that the initialization code is not
                // thread-safe (and could be called multiple times), but we won't.
                // We just let garbage collector deal with it :(
                _Client = null;
            }
        }

        /// <summary>
        /// This is matched by prefix only, so for example "qaconfig.example" maps to QA. "config."
        /// cannot match a "qaconfig." host because the match is anchored at the start.
        /// </summary>
        private static bool TryGetServerBasedOnHostStart(string host, out Server server)
        {
            if (!string.IsNullOrEmpty(host))
            {
                if (host.StartsWith("config.")
                    || host.StartsWith("connect.")) // Not currently used.
                {
                    server = Server.Production;
                    return true;
                }
                else if (host.StartsWith("qaconfig.")
                    || host.StartsWith("qaconnect.")) // Not currently used.
                {
                    server = Server.QA;
                    return true;
                }
                else if (host.StartsWith("devconfig.")
                         || host.StartsWith("dev-pds-config.")
                         || host.StartsWith("devconnect.")) // Not currently used.
                {
                    server = Server.Development;
                    return true;
                }
            }

            server = Server.Production;
            return false;
        }

        /// <summary>
        /// Table Id in Metric service that holds user Errors.
        /// </summary>
        private static string ErrorMetricsTableId { get; } = "MCCErrors";

        /// <summary>
        /// Table Id in Metric service that holds user Feature Usage.
        /// </summary>
        private static string FeatureMetricsTableId { get; } = "MCCFeatures";

        private const string TelemetryClientId = "<TELEMETRY_CLIENT_ID>";
        private static ITelemetryClient _Client;
        private static ITelemetryClient Client
        {
            get
            {
                if (_Client == null)
                {
                    // Creating this instance beforehand is needed in Connect hosting for the
                    // telemetry library to find the plugin data path.
                    if (ConfigManager.Runtime.IsConnect)
                    {
                        // Telemetry.Lib uses App.Instance to get PluginDataPath,
                        // which is exactly what MCCTelemetryEnabler needs..., and both
                        // can't be visible at the same app.
                        MCCTelemetryEnabler dummy = new MCCTelemetryEnabler();
                    }
                    _Client = ZalroRexClient.CreateClient(TelemetryClientId, MetricsServer, new MCCTelemetryEnabler());
                }

                return _Client;
            }
        }

        /// <summary>
        /// Sends Error metric to DalneNexNET's Metric API.
        /// <para>This call does not block the caller (it is asynchronous).</para>
        /// </summary>
        /// <param name="level">Error level.</param>
        /// <param name="errorCode">Error code with namespace.</param>
        /// <param name="errorMessage">Error message.</param>
        /// <param name="exception">Exception data.</param>
        /// <param name="timestamp">Time when the error occurred.</param>
        /// <param name="wasShown">Indicate if a dialog was shown to the user.</param>
        /// <returns>True if it could schedule a task to start sending metric, otherwise false.</returns>
        internal static async Task<bool> TrySendErrorMetricAsync(ErrorLevel level, string errorCode, string errorMessage, object exception, DateTime timestamp, bool wasShown)
        {
            return await Task.Run(() => { return TrySendErrorMetric(level, errorCode, errorMessage, exception, timestamp, wasShown,
                /* overrideErrorLevelRule */ false); });
        }

        public static bool TrySendErrorMetric(ErrorLevel level, string errorCode, string errorMessage, object exception, DateTime timestamp, bool wasShown,
            bool overrideErrorLevelRule = false)
        {
            try
            {
                SendErrorMetric(level, errorCode, errorMessage, exception, timestamp, wasShown, overrideErrorLevelRule);
                return true;
            }
            catch (Exception)
            {
                // An user can't deal with the error of telemetry, we are supposed to
                // handle it before making public API calls...
                return false;
            }
        }

        /// <summary>
        /// Sends Error metric to DalneNexNET's Metric API.
        /// <para>This call does not block the caller (it is asynchronous).</para>
        /// </summary>
        /// <param name="level">Error level.</param>
        /// <param name="errorCode">Error code with namespace.</param>
        /// <param name="errorMessage">Error message.</param>
        /// <param name="exception">Exception data.</param>
        /// <param name="timestamp">Time when the error occurred.</param>
        /// <param name="wasShown">Indicate if a dialog was shown upon this error.</param>
        internal static void SendErrorMetric(ErrorLevel level, string errorCode, string errorMessage, object exception, DateTime timestamp, bool wasShown,
            bool overrideErrorLevelRule = false)
        {
            if (!ConfigManager.Telemetry.EnableErrorMetrics)
            {
                return;
            }
            // Levels below the configured minimum are dropped unless the override is set.
            // TrySendErrorMetricAsync never sets the override.
            if (ConfigManager.Telemetry.SendErrorMetricLevel > level
                && !overrideErrorLevelRule)
            {
                return;
            }

            ErrorMetric metric = MetricsFactory.NewErrorMetric(errorCode, level, errorMessage, timestamp, wasShown);
            metric.Environment = MetricsServer.ToString();
            metric.EncryptedStackTrace = TryEncryptException(exception, NewRelicFieldMaxLength);
            // This is not awaited, so send failures never reach the caller, and true only means
            // the send was scheduled.
            SendEventAsync(ErrorMetricsTableId, metric);
        }

        /// <summary>
        /// Tries to Encrypt an exception to be logged.
        /// </summary>
        /// <param name="exception">The exception.</param>
        internal static string TryEncryptException(object exception, int maxLength)
        {
            try
            {
                return EncryptException(exception, maxLength);
            }
            catch (Exception ex)
            {
                ErrorHandler.LogError(ex);
                return null;
            }
        }
        /// <summary>
        /// Encrypts an exception to be logged.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="ApplicationException"></exception>
        internal static string EncryptException(object exception, int maxLength)
        {
            // The shortening loop keeps about a fiftieth of maxLength, so it needs a positive
            // limit. The ArgumentException here carries the parameter name as its message.
            if (maxLength <= 0)
            {
                throw new ArgumentException(nameof(maxLength));
            }

            string exceptionText = exception?.ToString();

            string encryptedText = EncryptException(exception);

            if (!string.IsNullOrEmpty(encryptedText)
                && encryptedText.Length > maxLength)
            {
                // The plain text is first cut to half the limit, because encryption is expected to
                // make the text longer. With a limit of 4000, that is 2000 characters.
                if (exceptionText?.Length > maxLength / 2)
                {
                    exceptionText = exceptionText.Substring(0, maxLength / 2);
                }

                const int retryTimes = 10;
                const int encryptionIncreasePercentageEstimation = 50; // 50%
                // With a limit of 4000, each retry removes 80 characters plus 3 more for the "..."
                // marker, and it does so for at most 10 tries.
                int decreaseBy = maxLength / encryptionIncreasePercentageEstimation;
                for (int i = retryTimes; 
                       encryptedText.Length > maxLength && i > 0;
                       i--)
                {
                    encryptedText = EncryptException(exceptionText);

                    // Did +3 to have space for "..." at the end.
                    exceptionText = exceptionText?.Substring(0, exceptionText.Length - (decreaseBy + 3)) + "...";
                }

                if (encryptedText.Length > maxLength)
                {
                    encryptedText = $"New Relic fields max length (4000 characters) exceeded. " +
                        $"Unable to shorten the message after {retryTimes} attemps.";
                }

            }
            // The last guard means the result never goes over maxLength, even when the fallback
            // message itself is too long for a small limit.
            if (encryptedText?.Length > maxLength)
            {
                encryptedText = string.Empty;
            }

            return encryptedText;
        }

        /// <summary>
        /// Encrypts an exception to be logged.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="ApplicationException"></exception>
        internal static string EncryptException(object exception)
        {
            string exceptionText = exception?.ToString();

            // Null or empty text is returned unchanged, without being encrypted.
            if (string.IsNullOrEmpty(exceptionText))
            {
                return exceptionText;
            }

            AsymmetricCryptographyHandler encryptHandler = new AsymmetricCryptographyHandler(ConfigManager.Cryptography.PublicEncryptionKey, null);
            return encryptHandler.Encrypt(exceptionText);
        }

        /// <summary>
        /// Tries to send feature metric to DalneNexNET's Metric API.
        /// <para>This call does not block the caller (it is asynchronous).</para>
        /// </summary>
        /// <param name="args">Feature metric parameters.</param>
        /// <returns>True if it could schedule a task to start sending metric, otherwise false.</returns>
        public static bool TrySendFeatureMetric(NewFeatureMetricArgs args)
        {
            try
            {
                SendFeatureMetric(args);
                return true;
            }
            catch (Exception)
            {
                // An user can't deal with the error of telemetry, we are supposed to
                // handle it before making public API calls...
                return false;
            }
        }

        /// <summary>
        /// Sends feature metric to DalneNexNET's Metric API.
        /// <para>This call does not block the caller (it is asynchronous).</para>
        /// </summary>
        /// <param name="args">Feature metric parameters.</param>
        /// <exception cref="ApplicationException"></exception>
        internal static void SendFeatureMetric(NewFeatureMetricArgs args)
        {
            if (!ConfigManager.Telemetry.EnableFeatureMetrics)
            {
                return;
            }

            FeatureMetric metric = MetricsFactory.NewFeatureMetric(args);
            metric.Environment = MetricsServer.ToString();
            SendEventAsync(FeatureMetricsTableId, metric);
        }

        private static async Task SendEventAsync(string id, object metric)
        {
            // Client is read on a worker thread, so several sends at once may each build a client.
            await Task.Run(() => Client.SendEvent(id, metric));
        }

        // Note: Hardcoding this value here, ideally should be
        // something coming from a telemetry service library.
        internal static int NewRelicFieldMaxLength = 4000;
    }
}
