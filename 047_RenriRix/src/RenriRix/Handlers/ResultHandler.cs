/*
 * Maps the page function that ended a catalogue session, with the data it handed over, to a
 * BrowseResult. It then walks that result's products to download and finalize them.
 * TryGetResultFromData decides only the result type and payload; it never touches the network.
 * HandleResult then moves each ProductData's InsertState through Downloading, Downloaded and
 * Finalized, or ends it as cancelled or failed. The overload with a hold count lets downloads run
 * ahead of the inserts by at most that many products.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using RenriRix.Data;
using RenriRix.Data.Cloud;
using RenriRix.Enums;
using RenriRix.Extensions;

namespace RenriRix.Handlers
{
    /// <summary>
    /// Turns what the catalogue page handed over into a BrowseResult, and fetches and finalizes
    /// the products of a result.
    /// </summary>
    internal static class ResultHandler
    {
        /// <summary>
        /// The result for the page function that ended the session; false when no function
        /// ended it (the window was closed) and no custom handler is set.
        /// </summary>
        internal static bool TryGetResultFromData(object data, FunctionCall function, bool hasCustomFunctionInvokerHandler, out BrowseResult result)
        {
            result = null;
            // Every payload is cast with "as", so data of the wrong type gives a null payload
            // instead of an exception.
            switch (function)
            {
                case FunctionCall.Cancel:
                    result = new BrowseResult { Type = BrowseResultType.Cancel };
                    break;
                case FunctionCall.Switch:
                    // The type is Switch even when data is not an OperationSwitchInfo; SwitchInfo
                    // is then null.
                    result = new BrowseResult { Type = BrowseResultType.Switch, SwitchInfo = data as OperationSwitchInfo };
                    break;
                case FunctionCall.InsertProduct:
                case FunctionCall.SelectionToolInsert:
                    // A single product is wrapped in a one-element list, and its token is copied
                    // up to the set, so callers see the same shape as for multi-product inserts.
                    var productData = data as ProductData;
                    result = new BrowseResult
                    {
                        Type = productData != null ? BrowseResultType.Success : BrowseResultType.Failed,
                        ProductDataSet = new ProductDataSet
                        {
                            ProductDataList = productData != null ? new List<ProductData> { productData } : null,
                            DalneNexToken = productData?.DalneNexToken,
                            DalneNexTokenSchema = productData?.DalneNexTokenSchema,
                        },
                    };
                    break;
                case FunctionCall.InsertProductSet:
                case FunctionCall.InsertMultipleProducts:
                case FunctionCall.SelectionToolInsertSet:
                    var set = data as ProductDataSet;
                    // "== true" turns the null from "set?." into false, so a missing or empty set
                    // gives Failed.
                    result = new BrowseResult { Type = set?.HasProductDatas() == true ? BrowseResultType.Success : BrowseResultType.Failed, ProductDataSet = set };
                    break;
                case FunctionCall.FluidPropertiesInsert:
                    // Success depends only on data being non-null; FluidProperties is null when
                    // data has another type.
                    result = new BrowseResult { Type = data != null ? BrowseResultType.Success : BrowseResultType.Failed, FluidProperties = data as FluidProperties };
                    break;
                case FunctionCall.CustomInvoke:
                    // CustomInvoke is always Success; CustomData is null when data is not a
                    // string.
                    result = new BrowseResult { Type = BrowseResultType.Success, ProductDataSet = new ProductDataSet { CustomData = data as string } };
                    break;
                default:
                    // Any other function, including none when the window was closed, yields a
                    // result only with a custom invoker handler and non-null data. Otherwise
                    // result stays null.
                    if (hasCustomFunctionInvokerHandler && data != null)
                        result = new BrowseResult { Type = BrowseResultType.Success, ProductDataSet = new ProductDataSet { CustomData = data as string } };
                    break;
            }
            // Every case except an unmatched default sets result, so false means only the default
            // path with no handler or no data.
            return result != null;
        }

        /// <summary>
        /// Throws on the first failed download, cannot be cancelled and never holds downloads back.
        /// </summary>
        internal static void HandleResult(DalneNexConnectionInfo connectionInfo, BrowseResult result) =>
            HandleResult(connectionInfo, result, true, CancellationToken.None, 0);

        /// <summary>
        /// Downloads the streams of each product not yet downloaded and finalizes them (modifications,
        /// size and family databases). A failed download marks the product failed, and is thrown when
        /// asked. With holdDownloadsWhenLeadingInsertsByCount above 0, a download waits while it is that
        /// many products ahead of the inserts.
        /// </summary>
        internal static void HandleResult(DalneNexConnectionInfo connectionInfo, BrowseResult result, bool throwExceptionIfADownloadFails,
            CancellationToken cancelToken, int holdDownloadsWhenLeadingInsertsByCount)
        {
            // A null result or one without products is a no-op.
            if (result == null || !result.HasProductDatas) return;
            var products = result.ProductDataSet.ProductDataList;
            for (int i = 0; i < products.Count; i++)
            {
                var data = products[i];
                // Null entries and products whose state needs no finalizing are skipped, so the
                // index still counts them.
                if (data == null || !data.InsertState.NeedsToBeFinalized()) continue;
                // The gap is the loop index minus the products already completed. For example,
                // with a hold of 2 at i = 3 and one completed product, 3 - 1 = 2 >= 2, so it polls
                // every 100 ms. While this thread sleeps, only code on another thread can raise
                // the completed count.
                while (holdDownloadsWhenLeadingInsertsByCount > 0 && !cancelToken.IsCancellationRequested
                       && i - products.FindAll(p => p != null && p.InsertState.IsCompleted()).Count >= holdDownloadsWhenLeadingInsertsByCount)
                    Thread.Sleep(100);
                // Checked after the wait so a product released by cancellation is marked
                // cancelled. The loop continues instead of breaking, so every remaining product
                // gets marked.
                if (cancelToken.IsCancellationRequested)
                {
                    data.TryMarkAsCancelled();
                    continue;
                }
                try
                {
                    // A token on the product wins; the set's token only fills a missing one.
                    data.DalneNexToken = data.DalneNexToken ?? result.ProductDataSet.DalneNexToken;
                    data.DalneNexTokenSchema = data.DalneNexTokenSchema ?? result.ProductDataSet.DalneNexTokenSchema;
                    // Products that already carry a QPD or MRV stream skip the download but are
                    // still finalized.
                    if (!data.HasQpdStream && !data.HasMrvStream)
                    {
                        data.InsertState = InsertState.Downloading;
                        ProductDataHandler.HandleProductDataStreams(data, connectionInfo, DalneNexAuthenticationHandler.Authenticator);
                        data.InsertState = InsertState.Downloaded;
                    }
                    ProductDataHandler.FinalizeData(connectionInfo, data);
                    data.InsertState = InsertState.Finalized;
                }
                catch (Exception ex)
                {
                    // The product is marked failed before logging. When throwing is asked for, the
                    // rethrow keeps the stack trace and the remaining products stay unprocessed.
                    // Otherwise the loop goes on with the next product.
                    data.TryMarkAsFailed(null);
                    ErrorHandler.LogError(ex);
                    if (throwExceptionIfADownloadFails) throw;
                }
            }
        }
    }
}
