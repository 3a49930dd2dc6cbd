/*
 * Creates telemetry metric objects. NewMetric fills the fields every metric shares, such as
 * timestamp, culture, session, feature keys, app type and component versions, from ConfigManager
 * and BrowserManager. NewErrorMetric and NewFeatureMetric then add their own fields. Lists are
 * flattened into single strings joined by ListSeparator, which is read from configuration on each
 * access. Because values come from current global state, a metric reflects the feature that is
 * active when it is created.
 */
using RenriRix.Data;
using RenriRix.Data.Metrics;
using RenriRix.Enums;
using System;
using System.Linq;
using System.Collections.Generic;

namespace RenriRix.Factories
{
    public static class MetricsFactory
    {
        /// <summary>
        /// The character to be used to delimit a list of values within an instance attribute string.
        /// </summary>
        internal static string ListSeparator { get { return ConfigManager.Telemetry.MetricListValueSeparator; } }



        public static ErrorMetric NewErrorMetric(string errorCode, ErrorLevel errorLevel, string errorMessage, Boolean wasShown = true)
        {
            // Uses the current UTC time as the error timestamp. The other overload accepts an
            // explicit time.
            return NewErrorMetric(errorCode, errorLevel, errorMessage, DateTime.UtcNow, wasShown);
        }

        public static ErrorMetric NewErrorMetric(string errorCode, ErrorLevel errorLevel, string errorMessage, DateTime timestamp, Boolean wasShown = true)
        {
            var result = NewMetric<ErrorMetric>();

            result.ErrorCode = errorCode;
            // The level is stored as its enum name, not its numeric value.
            result.ErrorLevel = errorLevel.ToString();
            result.ErrorMessage = errorMessage;
            result.Timestamp = timestamp;
            result.WasShownToUser = wasShown;

            return result;
        }

        public static FeatureMetric NewFeatureMetric(NewFeatureMetricArgs args)
        {
            if (args == null) { throw new ArgumentNullException("args"); }

            // Read once so that the start time and the switch keys below come from the same active
            // feature snapshot.
            var feature = ConfigManager.Feature.ActiveFeatureMetaData;
            var formatsUsed = FormatsToString(args.FormatsUsed);
            var result = NewMetric<FeatureMetric>();

            result.FeatureMode = ConfigManager.Feature.ActiveFeature?.Mode.ToString() ?? FeatureMode.Normal.ToString();
            // Falls back in order: the explicit start time, then the active feature's creation
            // time, then this metric's timestamp minus Duration. For example, a timestamp of
            // 12:00:30 and a duration of 30 s give 12:00:00. The active feature time is used even
            // when the args left StartTimestamp null on purpose.
            result.StartTime = args.StartTimestamp ?? feature?.CreatedTimeUtc ?? result.Timestamp - args.Duration;
            // Durations are stored as TimeSpan text, for example "00:00:30".
            result.Duration = args.Duration.ToString();
            result.PreStepDuration = args.PreStepDuration.ToString();
            result.MainStepDuration = args.MainStepDuration.ToString();
            result.PostStepDuration = args.PostStepDuration.ToString();
            result.ConversionDuration = args.ConversionDuration.ToString();
            result.Result = args.Result.ToString();
            result.ProductRefs = args.ProductRefs != null ? String.Join(ListSeparator, args.ProductRefs) : null;
            result.ProductCodes = args.ProductCodes != null ? String.Join(ListSeparator, args.ProductCodes) : null;
            result.ProductIds = args.ProductIds != null ? String.Join(ListSeparator, args.ProductIds) : null;
            result.VariantIds = args.VariantIds != null ? String.Join(ListSeparator, args.VariantIds) : null;
            result.FormatsUsed = formatsUsed;
            result.SwitchedFrom = feature?.SwitchedFrom?.FeatureKey;
            result.SwitchedTo = feature?.SwitchedTo?.FeatureKey;

            return result;
        }

        public static T NewMetric<T>() 
            where T : MetricBase
        {
            // Requires T to have a public parameterless constructor; otherwise Activator throws.
            var result = Activator.CreateInstance<T>(); 

            result.Timestamp = DateTime.UtcNow;
            result.IsBelviLixUser = ConfigManager.Runtime.IsBelviLixUser;
            result.Language = ConfigManager.Culture.CurrentLanguage;
            result.Region = ConfigManager.Culture.CurrentAreaCode;
            result.SessionGuid = ConfigManager.SessionKey;
            result.ModuleKey = ConfigManager.Feature.ActiveFeature?.ModuleKey ?? "Unknown";
            // If no feature is active, the browser's current feature key is used when a browser
            // instance exists, and "Unknown" otherwise.
            result.FeatureKey = ConfigManager.Feature.ActiveFeature?.Key ?? (BrowserManager.HasInstance ? BrowserManager.Instance.CurrentFeatureKey : "Unknown");
            result.AppType = ConfigManager.Runtime.ControllerType.ToString();
            // Each version is null when its component or its version is missing.
            result.ControllerVersion = ConfigManager.Runtime.Controller?.Version?.ToString();
            result.ConnectVersion = ConfigManager.Runtime.Connect?.Version?.ToString();
            result.BelviLixVersion = ConfigManager.Runtime.BelviLix?.Version?.ToString();
            result.PlatformVersion = ConfigManager.Runtime.Platform?.Version?.ToString();
            result.OsVersion = ConfigManager.Runtime.OperatingSystem?.Version?.ToString();

            return result;
        }

        private static string FormatsToString(List<ContentType> formats)
        {
            // Null stays null, while an empty list yields an empty string.
            if (formats == null) { return null; }

            var counts = new Dictionary<ContentType, Int32>();
            foreach (var format in formats)
            {
                if (counts.ContainsKey(format))
                {
                    counts[format]++;
                }
                else
                {
                    counts.Add(format, 1);
                }
            }

            // Repeated formats become one entry with a count. For example, [B, A, B] gives "A" and
            // "B(2)", which are sorted as strings and joined with ListSeparator.
            var countStrings = counts.ToList().ConvertAll(kvp => 
                {
                    return kvp.Value > 1
                            ? String.Format("{0}({1})", kvp.Key, kvp.Value)
                            : kvp.Key.ToString();
                });

            var result = String.Join(ListSeparator, countStrings.OrderBy(str => str));
            
            return result;
        }
    }
}
