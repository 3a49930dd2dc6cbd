/*
 * Extension methods on BrowseResult that mark its product items as failed or cancelled and
 * classify the finished outcome. Six public Mark* wrappers log an INFO line and then call
 * MarkAsFailedOrCancelled. Each wrapper passes Failed or Cancel, whether the result's own Type
 * changes, and whether only items awaiting finalization or only unfinished inserts are touched. A
 * cancel pass also raises CancelRequestedForAll when anything changed. IsPartialSuccess,
 * IsCompleteSuccess and IsCompleteFail read result.Type together with each item's InsertState, and
 * GetFunctionEndStatus combines them into a FunctionEndStatus.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using RenriRix.Data;
using RenriRix.Enums;
using RenriRix.Extensions;
using RenriRix.Handlers;

namespace RenriRix.Extensions
{
    public static class BrowseResultExtensions
    {
        /// <summary>
        /// Cancels only items whose InsertState still needs finalizing; the result's own Type stays
        /// as it is unless the flag is set.
        /// </summary>
        public static void MarkDownloadAsCancelled(this BrowseResult result, bool markResultItselfAsCancelled = false)
        {
            ErrorHandler.LogError("Marking downloads as cancelled...", ErrorLevel.INFO);
            result.MarkAsFailedOrCancelled(BrowseResultType.Cancel, null, markResultItselfAsCancelled, true, false);
        }

        /// <summary>
        /// Cancels only items whose insert has neither completed nor is waiting for finalization.
        /// </summary>
        public static void MarkInsertAsCancelled(this BrowseResult result, bool markResultItselfAsCancelled = false)
        {
            ErrorHandler.LogError("Marking inserts as cancelled...", ErrorLevel.INFO);
            result.MarkAsFailedOrCancelled(BrowseResultType.Cancel, null, markResultItselfAsCancelled, false, true);
        }

        /// <summary>
        /// Cancels every item and by default also sets Type to Cancel, which in turn forces
        /// CancelRequestedForAll to true.
        /// </summary>
        public static void MarkAsCancelled(this BrowseResult result, bool markResultItselfAsCancelled = true)
        {
            ErrorHandler.LogError("Marking all as cancelled...", ErrorLevel.INFO);
            result.MarkAsFailedOrCancelled(BrowseResultType.Cancel, null, markResultItselfAsCancelled, false, false);
        }

        public static void MarkDownloadAsFailed(this BrowseResult result, bool markResultItselfAsFailed = false, string localizedMessage = null)
        {
            ErrorHandler.LogError("Marking downloads as failed...", ErrorLevel.INFO);
            result.MarkAsFailedOrCancelled(BrowseResultType.Failed, localizedMessage, markResultItselfAsFailed, true, false);
        }
        public static void MarkInsertAsFailed(this BrowseResult result, bool markResultItselfAsFailed = false, string localizedMessage = null)
        {
            ErrorHandler.LogError("Marking downloads as failed...", ErrorLevel.INFO);
            result.MarkAsFailedOrCancelled(BrowseResultType.Failed, localizedMessage, markResultItselfAsFailed, false, true);
        }

        /// <summary>
        /// Unlike the cancel counterpart, this always sets Type to Failed; the message is handed to
        /// each item's TryMarkAsFailed.
        /// </summary>
        public static void MarkAsFailed(this BrowseResult result, string localizedMessage = null)
        {
            ErrorHandler.LogError("Marking all as failed...", ErrorLevel.INFO);
            result.MarkAsFailedOrCancelled(BrowseResultType.Failed, localizedMessage, true, false, false);
        }

        /// <summary>
        /// A null result is ignored. Both argument checks throw before anything is modified, so a
        /// rejected call leaves the result untouched. Type is updated before any item is visited.
        /// </summary>
        private static void MarkAsFailedOrCancelled(this BrowseResult result, BrowseResultType type, string localizedMessage, bool markResultType, bool downloadsOnly, bool insertsOnly)
        {
            if (result == null) return;

            if (downloadsOnly && insertsOnly)
                throw new ArgumentException($"Invalid value combo {nameof(downloadsOnly)}={downloadsOnly} & {nameof(insertsOnly)}={insertsOnly}.");

            if (type != BrowseResultType.Cancel && type != BrowseResultType.Failed)
                throw new ArgumentException($"Unexpected value '{type}'. Was expecting '{BrowseResultType.Cancel}' or '{BrowseResultType.Failed}'.", nameof(type));

            if (markResultType)
                result.Type = type;

            // The Where filters are lazy, so they are evaluated item by item during the loop
            // below.
            IEnumerable<ProductData> productDatas = result.ProductDataSet.ProductDataList;
            if (downloadsOnly)
                productDatas = productDatas.Where(pd => pd.InsertState.NeedsToBeFinalized());
            else if (insertsOnly)
                productDatas = productDatas.Where(pd => !pd.InsertState.IsCompleted() && !pd.InsertState.NeedsToBeFinalized());

            // Stays true only while no item's IsCancelled changes; e.g. with three items where one
            // flips from false to true, it ends false.
            bool noCancelRequestedChanges = true;
            foreach (var productData in productDatas)
            {
                if (productData == null) continue;

                switch (type)
                {
                    case BrowseResultType.Failed:
                        productData.TryMarkAsFailed(localizedMessage);
                        break;

                    case BrowseResultType.Cancel:
                        var beforeProcessing = productData.IsCancelled;

                        productData.TryMarkAsCancelled();

                        noCancelRequestedChanges = noCancelRequestedChanges && (beforeProcessing == productData.IsCancelled);
                        break;

                    default:
                        break;
                }
            }

            // A failure pass never touches CancelRequestedForAll. For Cancel, the flag is set when
            // the result itself was marked or at least one item actually changed. It is never
            // reset to false here.
            if (type == BrowseResultType.Cancel && (markResultType | !noCancelRequestedChanges))
                result.CancelRequestedForAll = true;
        }

        /// <summary>
        /// Wraps the check below so that any exception is logged and reported as false instead of
        /// propagating.
        /// </summary>
        public static Boolean TryCheckAndMarkAsCancelledIfNeeded(this BrowseResult result)
        {
            try
            {
                result.CheckAndMarkAsCancelledIfNeeded();
                return true;
            }
            catch (Exception ex)
            {
                ErrorHandler.LogError(ex);
                return false;
            }
        }

        /// <summary>
        /// Always runs a full cancel pass over every item; the computed flag only decides whether
        /// Type becomes Cancel. The flag is true when the result has items, CancelRequestedForAll
        /// is set and some item is already cancelled, or whenever Type is not completed. A null
        /// result yields false, and the pass then returns at once.
        /// </summary>
        public static void CheckAndMarkAsCancelledIfNeeded(this BrowseResult result)
        {
            var hasProductDatas = result?.HasProductDatas ?? false;
            var cancelRequested = hasProductDatas;
            cancelRequested = cancelRequested && result.CancelRequestedForAll;
            cancelRequested = cancelRequested && result.ProductDataSet.ProductDataList.Exists(pd => pd.IsCancelled);
            cancelRequested = cancelRequested || (result != null && !result.Type.IsCompleted());

            result.MarkAsCancelled(cancelRequested);
        }

        /// <summary>
        /// True only for Success or Failed results that hold at least one item whose insert
        /// succeeded and at least one whose insert failed.
        /// </summary>
        public static Boolean IsPartialSuccess(this BrowseResult result)
        {
            if (result == null || !result.HasProductDatas)
                return false;

            if (result.Type == BrowseResultType.Failed || result.Type == BrowseResultType.Success)
                if (result.ProductDataSet.ProductDataList.Exists(p => p.InsertState.IsSuccessful()))
                    if (result.ProductDataSet.ProductDataList.Exists(p => p.InsertState.HasFailed()))
                        return true;

            return false;
        }

        /// <summary>
        /// Requires Type Success and no item that is unsuccessful or failed; null or empty results
        /// are never a complete success.
        /// </summary>
        public static Boolean IsCompleteSuccess(this BrowseResult result)
        {
            if (result == null || !result.HasProductDatas)
                return false;

            if (result.Type == BrowseResultType.Success)
                if (!result.ProductDataSet.ProductDataList.Exists(p => !p.InsertState.IsSuccessful() || p.InsertState.HasFailed()))
                    return true;

            return false;
        }

        /// <summary>
        /// Null or empty results count as a complete fail. Otherwise Type must be Failed and every
        /// item must be both unsuccessful and failed.
        /// </summary>
        public static Boolean IsCompleteFail(this BrowseResult result)
        {
            if (result == null || !result.HasProductDatas)
                return true;

            if (result.Type == BrowseResultType.Failed)
                if (!result.ProductDataSet.ProductDataList.Exists(p => p.InsertState.IsSuccessful() || !p.InsertState.HasFailed()))
                    return true;

            return false;
        }

        /// <summary>
        /// Starts from the mapping of Type. When items exist, Cancel maps to Cancel and a partial
        /// success overrides the mapped status. Without items the mapped status is returned
        /// unchanged, and a null result gives Unknown.
        /// </summary>
        public static FunctionEndStatus GetFunctionEndStatus(this BrowseResult result)
        {
            if (result == null) return FunctionEndStatus.Unknown;

            var status = result.Type.ToFunctionEndStatus();

            if (result.HasProductDatas)
            {
                if (result.Type == BrowseResultType.Cancel)
                    status = FunctionEndStatus.Cancel;
                else if (result.IsPartialSuccess())
                    status = FunctionEndStatus.PartialSuccess;
            }

            return status;
        }
    }
}
