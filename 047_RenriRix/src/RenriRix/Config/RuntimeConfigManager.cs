/*
 * Collects facts about the running process for reports and metrics: which host controller is
 * running, plus application, OS and hardware info. InitReportAndMetricInfos fills everything once.
 * UpdateRuntimeInfos refreshes the parts that depend on BelviLix info supplied later. The
 * controller type must be set before the controller report info, because the report's Type is
 * derived from it. IsBelviLixUser is cached lazily and recomputed by both update methods.
 */
using System;
using System.Threading;
using System.Globalization;

using Microsoft.Win32;

using RenriRix.Enums;
using RenriRix.Extensions;
using RenriRix.Utils;
using RenriRix.Handlers;
using RenriRix.Data.Report;

namespace RenriRix.Config
{
    public class RuntimeConfigManager
    {
        internal RuntimeConfigManager() { }

        public MCCType ControllerType { get; private set; }

        public ReportApplicationInfo Controller { get; set; }
        public ReportApplicationInfo Connect { get; set; }
        public ReportApplicationInfo BelviLix { get; set; }
        public ReportApplicationInfo Platform { get; set; }
        public ReportOSInfo OperatingSystem { get; set; }
        public ReportHardwareInfo Hardware { get; set; }
        /// <summary>
        /// Fixed at true, so every IsReleaseBuild fallback elsewhere resolves to true.
        /// </summary>
        public bool IsReleaseBuild => true;


        public bool _IsBelviLixUserInitialized;
        public bool _IsBelviLixUser;
        public bool IsBelviLixUser
        {
            get
            {
                // The private setter used by the update methods does not set the flag, so the
                // first getter read still recomputes from the current BelviLix info.
                if (!_IsBelviLixUserInitialized)
                {
                    _IsBelviLixUser = GetIsBelviLixUser();
                    _IsBelviLixUserInitialized = true;
                }

                return _IsBelviLixUser;
            }
            private set
            {
                _IsBelviLixUser = value;
            }
        }
        /// <summary>
        /// Decided by whether the assembly name contains "ForMCC", which is case-sensitive.
        /// </summary>
        public bool IsConnect => AssemblyInfoHandler.AssemblyName.Contains("ForMCC");

        public void UpdateRuntimeInfos(ReportApplicationInfo belvilixInfo)
        {
            BelviLix = belvilixInfo;
            // Runs before the report info is built because the report's Type comes from
            // ControllerType.
            InitControllerType();
            InitControllerReportInfo();
            IsBelviLixUser = GetIsBelviLixUser();
        }
        internal void InitReportAndMetricInfos()
        {
            InitControllerType();
            InitControllerReportInfo();
            InitOperatingSystemReportInfo();
            InitHardwareReportInfo();
            IsBelviLixUser = GetIsBelviLixUser();
        }

        private bool GetIsBelviLixUser()
        {
            // Any non-Connect build counts as a BelviLix user. Under Connect, the BelviLix version
            // must exceed 1.0.0: version 1.0.0 gives false, 1.0.1 gives true, and a null BelviLix
            // gives false.
            return IsConnect == false || (BelviLix != null && BelviLix.Version > new Version(1,0,0));
        }

        private void InitControllerType()
        {
            if (IsConnect)
            {
                // Prefers the Connect app type and falls back to the platform type. When both are
                // null, the default branch throws; that case is not caught, so it propagates to
                // the caller.
                switch (Connect?.Type ?? Platform?.Type)
                {
                    case AppType.AutoCAD:
                    case AppType.ConnectForAutoCAD:
                        this.ControllerType = MCCType.ConnectForAutoCAD;
                        break;
                    case AppType.Revit:
                    case AppType.ConnectForRevit:
                        this.ControllerType = MCCType.ConnectForRevit;
                        break;
                    case AppType.BricsCAD:
                    case AppType.ConnectForBricsCAD:
                        this.ControllerType = MCCType.ConnectForBricsCAD;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException($"Invalid Connect platform {Platform?.Type}");
                }
            }
            else
            {
                try
                {
                    // Matched in lower case against the process name and title together.
                    var processName = ProcessUtils.CurrentProcessNameAndTitle().ToLower();

                    // Checks run in this order, so a name matching several hosts takes the first
                    // match. For example, "revit test" becomes PureControllerMCREV, not the test
                    // app.
                    if (processName.Contains("revit") || processName.Contains("rev") || processName.Contains("rvt"))
                    {
                        this.ControllerType = MCCType.PureControllerMCREV;
                    }
                    else if (processName.Contains("autocad") || processName.Contains("aca"))
                    {
                        this.ControllerType = MCCType.PureControllerMCACA;
                    }
                    else if(processName.Contains("bricscad") || processName.Contains("brx"))
                    {
                        this.ControllerType = MCCType.PureControllerMCBRX;
                    }
                    else if (processName.Contains("test"))
                    {
                        this.ControllerType = MCCType.PureControllerTestApp;
                    }
                    else
                    {
                        this.ControllerType = MCCType.PureController;
                    }
                }
                catch (Exception e)
                {
                    // A failure to read the process falls back to the generic PureController and
                    // is logged instead of thrown.
                    this.ControllerType = MCCType.PureController;
                    ErrorHandler.LogError(e);
                }
            }
        }

        private void InitControllerReportInfo()
        {
            // Records the controller's assembly name, version and the current thread's culture at
            // the time of the call.
            this.Controller = new ReportApplicationInfo
            {
                Type = this.ControllerType.ToAppType(),
                Version = AssemblyInfoHandler.AssemblyVersion,
                Title = AssemblyInfoHandler.AssemblyName,
                Culture = Thread.CurrentThread.CurrentCulture
            };
        }
        private void InitOperatingSystemReportInfo()
        {
            // Uses the installed UI culture of the operating system, not the culture of the
            // current thread.
            this.OperatingSystem = new ReportOSInfo
            {
                Name = Environment.OSVersion.VersionString,
                PlatformID = Environment.OSVersion.Platform.ToString(),
                Version = Environment.OSVersion.Version,
                ServicePack = Environment.OSVersion.ServicePack,
                Culture = CultureInfo.InstalledUICulture
            };
        }
        private void InitHardwareReportInfo()
        {
            this.Hardware = new ReportHardwareInfo
            {
                Name = Environment.MachineName,
                ProcessorCount = Environment.ProcessorCount,
                Is64BitOS = Environment.Is64BitOperatingSystem
            };
        }
    }
}
