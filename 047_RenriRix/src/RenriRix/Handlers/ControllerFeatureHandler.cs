/*
 * Describes the controller's features as static FeatureData records and tracks which one is active
 * while it runs. Each instance acts as a scope around one feature: the constructor saves the
 * feature and metadata active in ConfigManager.Feature, makes the new feature active, notes where
 * it switched from and starts a timer. Dispose logs the end, optionally reports a metric built
 * from the timer, the status and the active metadata's browse result, and then restores the saved
 * feature and metadata. Scopes must be disposed in reverse order of creation, as using blocks do,
 * so that nested features restore their parents.
 */
using RenriRix.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using RenriRix.Enums;
using RenriRix.Extensions;
using RenriRix.Data.Metrics;
using RenriRix.Data.Cloud;

namespace RenriRix.Handlers
{
    public class ControllerFeatureHandler : IDisposable
    {
        private const string ControllerModuleKey = "RenriRix";
        private const string DalneNexModuleKey = "DalneNex";
        private const string BelviLixGroupName = "BelviLix Group";

        private static string ControllerFeaturePrefix => ControllerModuleKey;

        private static string DalneNexFeaturePrefix => DalneNexModuleKey;

        /// <summary>
        /// Becomes true only through the Status setter; the constructor writes its default status
        /// to the backing field, so that default does not count as an explicit result when metrics
        /// pick one.
        /// </summary>
        private bool valueSet = false;
        private FunctionEndStatus _Status;

        /// <summary>
        /// Filled on the first read of ControllerFeatures and reused afterwards, so the
        /// Connect-mode filter is applied only at that moment.
        /// </summary>
        private static List<FeatureData> _ControllerFeatures;

        private FeatureData PreviousFeature { get; }

        private FeatureMetaData PreviousFeatureMeta { get; }
        private bool SendMetricsOnDisposal { get; }

        private DateTime Timestamp { get; set; }

        private Stopwatch Timer { get; }



        public FunctionEndStatus Status { get => _Status; set { valueSet = true; _Status = value; } }

        public static List<FeatureData> ControllerFeatures
        {
            get
            {
                if (_ControllerFeatures == null)
                {
                    _ControllerFeatures = new List<FeatureData>();
                    // Every static FeatureData property of this class is picked up, public or not,
                    // including Initialization; reflection does not promise declaration order, so
                    // the list order may differ from the source.
                    var featureProperties = typeof(ControllerFeatureHandler).GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)
                        .Where(p => p.PropertyType == typeof(FeatureData));
                    foreach (var featurePropertyInfo in featureProperties)
                    {
                        if (featurePropertyInfo.GetValue(null) is FeatureData feature)
                        {
                            if (IsValidFeatureData(feature))
                            {
                                // In Connect mode, descriptors marked IsPureControllerOnly are
                                // left out: PureControllerSearchFeature is dropped while
                                // ControllerAboutFeature stays. Outside Connect mode every valid
                                // descriptor is kept.
                                if (!ConfigManager.Runtime.IsConnect || !feature.IsPureControllerOnly)
                                {
                                    _ControllerFeatures.Add(feature);
                                }
                            }
                        }
                    }
                }

                return _ControllerFeatures;
            }
        }

        /// <summary>
        /// ModuleKey and Mode are read from ConfigManager.Runtime.IsConnect once, when the class's
        /// static properties are initialized, and do not follow later changes.
        /// </summary>
        internal static FeatureData Initialization { get; } = new FeatureData
        {
            Key = "Initialization",
            ManufacturerName = BelviLixGroupName,
            ModuleKey = ConfigManager.Runtime.IsConnect ? DalneNexModuleKey : ControllerModuleKey,
            Mode = ConfigManager.Runtime.IsConnect ? FeatureMode.Connect : FeatureMode.Controller
        };

        /// <summary>
        /// Keys are the module prefix plus a name, so this one is "RenriRixAbout" with help key
        /// "DalneNexAboutHelp".
        /// </summary>
        internal static FeatureData ControllerAboutFeature { get; } = new FeatureData
        {
            Key = ControllerFeaturePrefix + "About",
            HelpKey = DalneNexFeaturePrefix + "AboutHelp",
            IsEnabled = true,
            IsVisible = true,
            IsEnabledByDefault = true,
            HasPlainEndpoint = false,
            ManufacturerName = BelviLixGroupName,
            ModuleKey = ControllerModuleKey,
            UseToken = true,
            Mode = FeatureMode.Controller,
            IsPureControllerOnly = false
        };

        internal static FeatureData ControllerHelpFeature { get; } = new FeatureData
        {
            Key = ControllerFeaturePrefix + "Help",
            HelpKey = DalneNexFeaturePrefix + "HelpHelp",
            IsEnabled = true,
            IsVisible = true,
            IsEnabledByDefault = true,
            HasPlainEndpoint = false,
            ManufacturerName = BelviLixGroupName,
            ModuleKey = ControllerModuleKey,
            UseToken = true,
            Mode = FeatureMode.Controller,
            IsPureControllerOnly = false
        };

        /// <summary>
        /// Marked IsPureControllerOnly, so ControllerFeatures omits it in Connect mode; it belongs
        /// to the DalneNex module although its key carries the RenriRix prefix.
        /// </summary>
        internal static FeatureData PureControllerSearchFeature { get; } = new FeatureData
        {
            Key = ControllerFeaturePrefix + "Search",
            HelpKey = DalneNexFeaturePrefix + "SearchHelp",
            IsEnabled = true,
            IsVisible = true,
            IsEnabledByDefault = true,
            HasPlainEndpoint = false,
            ManufacturerName = BelviLixGroupName,
            ModuleKey = DalneNexModuleKey,
            UseToken = true,
            Mode = FeatureMode.Controller,
            IsPureControllerOnly = true
        };

        internal static FeatureData PureControllerPropertiesFeature { get; } = new FeatureData
        {
            Key = ControllerFeaturePrefix + "ShowProperties",
            HelpKey = DalneNexFeaturePrefix + "ShowPropertiesHelp",
            IsEnabled = true,
            IsVisible = true,
            IsEnabledByDefault = true,
            HasPlainEndpoint = false,
            ManufacturerName = BelviLixGroupName,
            ModuleKey = DalneNexModuleKey,
            UseToken = true,
            Mode = FeatureMode.Controller,
            IsPureControllerOnly = true
        };

        internal static FeatureData ControllerSettingsFeature { get; } = new FeatureData()
        {
            Key = ControllerFeaturePrefix + "Settings",
            HelpKey = DalneNexFeaturePrefix + "SettingsHelp",
            IsEnabled = true,
            IsVisible = true,
            IsEnabledByDefault = true,
            HasPlainEndpoint = false,
            ManufacturerName = BelviLixGroupName,
            ModuleKey = DalneNexModuleKey,
            UseToken = true,
            Mode = FeatureMode.Controller,
            IsPureControllerOnly = false
        };


        internal static FeatureData PureControllerCustomBrowseFeature { get; } = new FeatureData()
        {
            Key = ControllerFeaturePrefix + "CustomBrowse",
            HelpKey = DalneNexFeaturePrefix + "Help",
            IsEnabled = true,
            IsVisible = true,
            IsEnabledByDefault = true,
            HasPlainEndpoint = false,
            ManufacturerName = BelviLixGroupName,
            ModuleKey = DalneNexModuleKey,
            UseToken = true,
            Mode = FeatureMode.Controller,
            IsPureControllerOnly = true
        };


        internal static FeatureData PureControllerFluidPropertiesFeature { get; } = new FeatureData
        {
            Key = ControllerFeaturePrefix + "FluidProperties",
            HelpKey = DalneNexFeaturePrefix + "FluidPropertiesHelp",
            IsEnabled = true,
            IsVisible = true,
            IsEnabledByDefault = true,
            HasPlainEndpoint = false,
            ManufacturerName = BelviLixGroupName,
            ModuleKey = DalneNexModuleKey,
            UseToken = true,
            Mode = FeatureMode.Controller,
            IsPureControllerOnly = true
        };

        /// <summary>
        /// A descriptor without a key is not listed in ControllerFeatures.
        /// </summary>
        private static bool IsValidFeatureData(FeatureData feature)
        {
            return feature != null && !string.IsNullOrEmpty(feature.Key);
        }

        public ControllerFeatureHandler(
            FeatureData feature,
            bool sendMetricsOnDisposal = true,
            FunctionEndStatus defaultEndStatus = FunctionEndStatus.Success)
        {
            // The previous feature and metadata are captured before anything changes, so that
            // Dispose can put both back.
            PreviousFeature = ConfigManager.Feature.ActiveFeature;
            PreviousFeatureMeta = ConfigManager.Feature.ActiveFeatureMetaData;
            ConfigManager.Feature.ActiveFeature = feature;
            // The metadata read here is whatever is active after the new feature is set; it gets
            // the previous feature's keys only when both exist.
            if (ConfigManager.Feature.ActiveFeatureMetaData is FeatureMetaData fmd)
            {
                if (PreviousFeature is FeatureData previousFeature)
                {
                    fmd.SwitchedFrom = new OperationSwitchInfo()
                    {
                        FeatureKey = previousFeature.Key,
                        ModuleKey = previousFeature.ModuleKey,
                    };
                }
            }
            SendMetricsOnDisposal = sendMetricsOnDisposal;
            _Status = defaultEndStatus;

            // Timestamp records the UTC start for the metric, while the Stopwatch measures the
            // duration independently of clock changes.
            Timestamp = DateTime.UtcNow;
            Timer = Stopwatch.StartNew();
            ErrorHandler.LogError($"SUB FEATURE: {ConfigManager.Feature.ActiveFeature.Key} STARTED", ErrorLevel.INFO);
        }

        public void Dispose()
        {
            // Stopping first fixes the duration before logging and metrics add their own time.
            Timer.Stop();
            ErrorHandler.LogError($"SUB FEATURE: {ConfigManager.Feature.ActiveFeature.Key} ENDED", ErrorLevel.INFO);

            // Metrics are sent while this feature and its metadata are still active, because
            // SendMetrics reads the active metadata's browse result; restoring comes last.
            if (SendMetricsOnDisposal)
            {
                TrySendMetrics();
            }

            ConfigManager.Feature.ActiveFeature = PreviousFeature;
            ConfigManager.Feature.ActiveFeatureMetaData = PreviousFeatureMeta;
        }

        private bool TrySendMetrics()
        {
            // Any failure while building or sending the metric is logged and swallowed, so Dispose
            // still restores the previous feature.
            try
            {
                SendMetrics();
                return true;
            }
            catch (Exception ex)
            {
                ErrorHandler.LogError(ex);
                return false;
            }
        }

        private void SendMetrics()
        {
            var browseResult = ConfigManager.Feature.ActiveFeatureMetaData?.BrowseResult;
            var duration = Timer.Elapsed;

            // Product lists are filled only when the browse result has product data; all five come
            // from the same list, so index i in each refers to the same product.
            var containsProductRelatedData = (browseResult != null && browseResult.HasProductDatas);
            // Result prefers an explicitly set Status, then the browse result's own end status,
            // then the constructor's default. For example, with a default of Success, no Status
            // assignment and a browse result present, the browse result's status is used. The
            // whole duration counts as the main step, and the other steps count as zero.
            var metricsArgs = new NewFeatureMetricArgs
            {
                StartTimestamp = Timestamp,
                Duration = duration,
                PreStepDuration = TimeSpan.Zero,
                MainStepDuration = duration,
                PostStepDuration = TimeSpan.Zero,
                ConversionDuration = TimeSpan.Zero,
                Result = valueSet ? Status :
                         browseResult != null ? browseResult.GetFunctionEndStatus() :
                         Status,
                ProductRefs = containsProductRelatedData ?
                        browseResult.ProductDataSet.ProductDataList.ConvertAll(pd => pd.ProductReference) :
                        null,
                ProductCodes = containsProductRelatedData ?
                        browseResult.ProductDataSet.ProductDataList.ConvertAll(pd => pd.ProductCode) :
                        null,
                ProductIds = containsProductRelatedData ?
                        browseResult.ProductDataSet.ProductDataList.ConvertAll(pd => pd.ProductID) :
                        null,
                VariantIds = containsProductRelatedData ?
                        browseResult.ProductDataSet.ProductDataList.ConvertAll(pd => pd.VariantID) :
                        null,
                FormatsUsed = containsProductRelatedData ?
                        browseResult.ProductDataSet.ProductDataList.ConvertAll(pd => pd.GetContentType()) :
                        null
            };
            MetricsHandler.TrySendFeatureMetric(metricsArgs);
        }
    }
}
