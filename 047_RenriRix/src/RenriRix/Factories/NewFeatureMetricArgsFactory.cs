/*
 * Turns a BrowseResult into NewFeatureMetricArgs for MetricsFactory.NewFeatureMetric. Per-product
 * lists, summed conversion time and a refined end status are drawn from the result's product data.
 * Start time and duration come from the active feature metadata when requested.
 */
using RenriRix.Data;
using RenriRix.Data.Metrics;
using RenriRix.Enums;
using RenriRix.Extensions;
using System;
using System.Linq;

namespace RenriRix.Factories
{
    public static class NewFeatureMetricArgsFactory
    {
        /// <summary>
        /// Creates a new FeatureMetricArgs containing data from the specified operation result.
        /// </summary>
        /// <param name="result">The browse result, based on which to create feature metric data.</param>
        /// <param name="useActiveFeatureData">A value indicating whether to get a duration time and start timestamp from <see cref="ConfigManager.Feature.ActiveFeatureMetaData"/>rather than the arguments.</param>
        public static NewFeatureMetricArgs CreateBase(BrowseResult result, bool useActiveFeatureData = true)
        {
            // Every product-derived value below depends on this flag. Without product data, the
            // lists stay null and the conversion time is zero.
            var hasExportResult = (result != null) && result.HasProductDatas;

            var conversionTime = hasExportResult
                ? new TimeSpan(result.ProductDataSet.ProductDataList.ConvertAll(pd => pd.ConversionTime).Sum(ct => ct.Ticks))
                : TimeSpan.Zero;

            // A null result keeps Unknown.
            var result2 = FunctionEndStatus.Unknown;
            if (result != null)
            {
                // The result type gives a first status, which is replaced below only when product
                // data exists and one of the success or fail checks matches. Partial success is
                // tested first.
                result2 = result.Type.ToFunctionEndStatus();

                if (hasExportResult)
                {
                    if (result.IsPartialSuccess())
                    {
                        result2 = FunctionEndStatus.PartialSuccess;
                    }
                    else if (result.IsCompleteSuccess())
                    {
                        result2 = FunctionEndStatus.Success;
                    }
                    else if (result.IsCompleteFail())
                    {
                        result2 = FunctionEndStatus.Failed;
                    }
                }
            }

            return new NewFeatureMetricArgs
            {
                Result = result2
                ,
                StartTimestamp = useActiveFeatureData && ConfigManager.Feature.ActiveFeatureMetaData != null ? ConfigManager.Feature.ActiveFeatureMetaData.CreatedTimeUtc : (DateTime?)null
                ,
                Duration = useActiveFeatureData && ConfigManager.Feature.ActiveFeatureMetaData != null ? ConfigManager.Feature.ActiveFeatureMetaData.Duration : TimeSpan.Zero
                ,
                ConversionDuration = conversionTime
                ,
                ProductRefs = hasExportResult ? result.ProductDataSet.ProductDataList.ConvertAll(pd => pd.ProductReference) : null
                ,
                ProductCodes = hasExportResult ? result.ProductDataSet.ProductDataList.ConvertAll(pd => pd.ProductCode) : null
                ,
                ProductIds = hasExportResult ? result.ProductDataSet.ProductDataList.ConvertAll(pd => pd.ProductID) : null
                ,
                VariantIds = hasExportResult ? result.ProductDataSet.ProductDataList.ConvertAll(pd => pd.VariantID) : null
                ,
                FormatsUsed = hasExportResult ? result.ProductDataSet.ProductDataList.ConvertAll(pd => pd.GetContentType()) : null
            };
        }
    }
}
