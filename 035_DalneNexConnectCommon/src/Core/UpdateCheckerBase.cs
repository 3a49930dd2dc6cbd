using System;
using System.Threading.Tasks;
using DalneNex.Connect.Common.Enums;

namespace DalneNex.Connect.Common
{
    /// <summary>
    /// Base of a platform's plug-in update checker. The platform supplies the installer target and
    /// ids; the state of the session's one check is kept for all modules.
    /// </summary>
    public abstract class UpdateCheckerBase
    {
        public static bool UpdateCheckPerformed { get; protected set; }

        public static bool UpdateAvailable { get; protected set; }

        public static bool UpdateDownloadAttempted { get; protected set; }

        public abstract bool IsInitialized { get; protected set; }

        public string Target { get; private set; }

        public string AppName { get; private set; }

        public string ProductName { get; private set; }

        public string AppId { get; private set; }

        public string BundleId { get; private set; }

        /// <summary>
        /// The last download: whether it reported, started, succeeded, was cancelled or ended in
        /// an exception, how far it got (0 to 1) and how long it took.
        /// </summary>
        public bool HasLastDownloadPacketResult { get; protected set; }

        public bool DidDownloadStart { get; protected set; }

        public bool Success { get; protected set; }

        public bool WasDownloadCancelled { get; protected set; }

        public bool DidLastDownloadEndInException => LastDownloadException != null;

        public Exception LastDownloadException { get; protected set; }

        public float DownloadedPercentage { get; protected set; }

        public TimeSpan DownloadDuration { get; protected set; }

        public abstract void Initialize();

        protected void InitializeBase(string target, string appName, string productName, string appId, string bundleId)
        {
            Target = target;
            AppName = appName;
            ProductName = productName;
            AppId = appId;
            BundleId = bundleId;
        }

        /// <summary>
        /// Starts the session's update check. The update service is not part of this tree: no
        /// check is made, so no update is reported.
        /// </summary>
        public Task<bool> TryCheckForUpdateAsync() => Task.FromResult(false);

        /// <summary>
        /// Downloads the update found by the check; attempted once a session.
        /// </summary>
        public PluginUpdaterDownloadResult DownloadUpdate()
        {
            UpdateDownloadAttempted = true;
            return UpdateAvailable ? PluginUpdaterDownloadResult.Failed : PluginUpdaterDownloadResult.NotDownloaded;
        }
    }
}
