/*
 * Inserts a single product outside browsing and folds it into the running browse result.
 * InsertProduct wraps the product in a one-item BrowseResult and hands it first to ResultHandler,
 * then to the assignable InsertProductHandler delegate. On success it records the product in the
 * connection's dataset info, and when a previous result exists it merges the two results. The
 * dataset update replaces, extends or adds entries depending on discipline, user kind and sizing,
 * and then merges the product's stream into the dataset stream.
 */
using System;
using System.Linq;
using RenriRix.Data;
using RenriRix.Data.Cloud;
using RenriRix.Enums;
using System.Collections.Generic;
using RenriRix.Extensions;

namespace RenriRix.Handlers
{
    public static class InsertWithoutClosingHandler
    {
        /// <summary>
        /// This must be assigned before inserting; while it is null, every insert yields a failed
        /// InsertResult rather than an exception.
        /// </summary>
        public static InsertProductHandler InsertProductHandler { set; get; }

        private static InsertResult InvokeInsertProductHandler(BrowseResult browseResult)
        {
            if (InsertProductHandler == null)
            {
                // The failure result still carries the first product converted to a dataset entry,
                // or null when the result has no products, so callers can tell which product was
                // not inserted.
                InsertResult insertResult = new InsertResult
                {
                    Success = false,
                    State = InsertState.InsertFailed,
                    DatasetResult = BelviLixApiResultType.Unknown,
                    UsedFormat = ContentType.Unknown,
                    DatasetEntry = browseResult?.ProductDataSet?.ProductDataList?.FirstOrDefault()?.ToDatasetEntry(),
                    DeveloperMessage = "No InsertProductHandler type delegate assigned for InsertWithoutClosingHandler, " +
                                       "which means this product could not be inserted"
                };
                return insertResult;
            }

            return InsertProductHandler.Invoke(browseResult);
        }

        #region Public methods

        internal static InsertResult InsertProduct(DalneNexConnectionInfo info, ProductData data, BrowseResult previousResult, out BrowseResult newResult)
        {
            ErrorHandler.LogError("Attempting to insert a product without closing...", ErrorLevel.INFO);
            // InsertState moves from Inserting to Inserted or InsertFailed, following the
            // delegate's Success flag.
            data.InsertState = InsertState.Inserting;
            data.CreateInstanceToDrawing = false; // Make sure that it doesn't insert this kit into current drawing if it is just a download kit.
            // newResult holds only this product at first; it is replaced below by the merged
            // result when a previous result is given.
            newResult = ToBrowseResult(data);
            HandleBrowseResult(info, newResult);
            InsertResult insertResult = InvokeInsertProductHandler(newResult);
            data.InsertState = insertResult.Success ? InsertState.Inserted : InsertState.InsertFailed;

            if (insertResult.Success)
            {
                // A failure to update the dataset info is logged as a warning and does not change
                // the returned insert result.
                TryAddOrReplaceEntry(info, insertResult, data);
            }

            if (previousResult != null)
            {
                newResult = CombineResults(previousResult, newResult);
            }
            ErrorHandler.LogError(insertResult.Success ? "The insert was successful!" : "The insert failed!", ErrorLevel.INFO);
            WindowManager.Instance.MainWindowView.Focus();
            return insertResult;
        }

        #endregion

        #region Private methods

        private static void HandleBrowseResult(DalneNexConnectionInfo info, BrowseResult browseResult)
        {
            ResultHandler.HandleResult(info, browseResult);
        }

        /// <summary>
        /// Tokens come from result1 when it has one, otherwise from result2. The product lists are
        /// concatenated with result1's products first, and InsertDuringBrowsing is set if either
        /// result had it. Both arguments are dereferenced for Type, so neither may be null.
        /// </summary>
        private static BrowseResult CombineResults(BrowseResult result1, BrowseResult result2)
        {
            BrowseResult newResult = new BrowseResult
            {
                ProductDataSet = new ProductDataSet
                {
                    ProductDataList = new List<ProductData>(),
                    DalneNexToken = result1?.ProductDataSet?.DalneNexToken ?? result2?.ProductDataSet?.DalneNexToken,
                    DalneNexTokenSchema = result1?.ProductDataSet?.DalneNexTokenSchema ?? result2?.ProductDataSet?.DalneNexTokenSchema,
                },
                Type = CombineResults(result1.Type, result2.Type),
                InsertDuringBrowsing = result1.InsertDuringBrowsing || result2.InsertDuringBrowsing,
            };

            if (result1.HasProductDatas)
            {
                newResult.ProductDataSet.ProductDataList.AddRange(result1.ProductDataSet.ProductDataList);
            }

            if (result2.HasProductDatas)
            {
                newResult.ProductDataSet.ProductDataList.AddRange(result2.ProductDataSet.ProductDataList);
            }

            return newResult;
        }

        /// <summary>
        /// The checks run in priority order: equal values, then Unknown, then a Switch second
        /// value, then a Cancel second value (which keeps first), then Failed. For example, Success
        /// with Failed gives Failed, Failed with Cancel gives Failed, and Cancel with Success falls
        /// through to Success.
        /// </summary>
        private static BrowseResultType CombineResults(BrowseResultType first, BrowseResultType second)
        {
            if (first == second)
            {
                return second;
            }

            if (first == BrowseResultType.Unknown || second == BrowseResultType.Unknown)
            {
                return BrowseResultType.Unknown;
            }

            if (second == BrowseResultType.Switch)
            {
                return second;
            }

            // cancel never combines because switch is happened with the highest priority in the switch(second) case.
            if (second == BrowseResultType.Cancel)
            {
                return first;
            }

            if (first == BrowseResultType.Failed || second == BrowseResultType.Failed)
            {
                return BrowseResultType.Failed;
            }

            // Only Success can reach this switch after the checks above; the listed cases throw,
            // and any other enum value is rejected as out of range.
            switch (second)
            {
                case BrowseResultType.Success:
                    return second;
                case BrowseResultType.Unknown:
                case BrowseResultType.Failed:
                case BrowseResultType.Switch:
                case BrowseResultType.Cancel:
                    throw new ApplicationException($"Error with the logic when trying to combine '{first}' with '{second}'!");
                default:
                    throw new ArgumentOutOfRangeException(nameof(second), $"The value '{second}' is not supported!");
            }
        }

        private static BrowseResult ToBrowseResult(ProductData data)
        {
            // Without cloud data the result is Failed and has a null product list. Tokens are
            // copied even then, and they are null when data is null.
            var hasDataAvailableOnCloud = data != null && data.HasDataAvailableOnCloud;

            var newResult = new BrowseResult
            {
                Type = hasDataAvailableOnCloud ? BrowseResultType.Success : BrowseResultType.Failed,
                IsMultiInsert = false, // It will be searched later.
                ProductDataSet = new ProductDataSet()
                {
                    ProductDataList = hasDataAvailableOnCloud ? new List<ProductData> { data } : null,
                    DalneNexToken = data?.DalneNexToken,
                    DalneNexTokenSchema = data?.DalneNexTokenSchema,
                },
                InsertDuringBrowsing = true
            };

            return newResult;
        }

        private static bool TryAddOrReplaceEntry(DalneNexConnectionInfo info, InsertResult result, ProductData data)
        {
            try
            {
                AddOrReplaceEntry(info, result, data);
                return true;
            }
            catch (Exception e)
            {
                ErrorHandler.LogError("Failed to add new record to Dataset info. " + e, ErrorLevel.WARNING); // nonhandable error
                return false;
            }
        }

        private static void AddOrReplaceEntry(DalneNexConnectionInfo info, InsertResult result, ProductData data)
        {
            DatasetEntry entry = result?.DatasetEntry;
            if (!info.HasDatasetInfoAvailable && entry != null) return;

            var dataset = info.DatasetInfo;
            bool isElectrical = data.DisciplineID == (uint)DisciplineType.Electrical;

            // BelviLix users replace the whole entry only for non-electrical products that are not
            // sized, or when no size database is built. Other users replace the entry only when
            // inserting a family.
            bool useDatasetEntry = info.IsBelviLixUser() 
                ? !isElectrical && (data.SizingMode == (short)SizingMode.None || !info.CreateSizeDatabase) 
                : data.IsFamilyInsert;

            if (isElectrical)
            {
                AddOrReplaceElectricalEntry(dataset, entry);
            }
            else
            {
                // Non-electrical entries are matched by the product's ProductID, not by its
                // variant.
                DatasetEntry existingEntry = dataset.DatasetEntries.FirstOrDefault(de => de.ProductId == data.ProductID);

                if (existingEntry != null)
                {
                    if (useDatasetEntry)
                    {
                        // With useDatasetEntry set, the new entry replaces the existing one at the
                        // same position in the list.
                        dataset.DatasetEntries[dataset.DatasetEntries.IndexOf(existingEntry)] = entry;
                    }
                    else if (existingEntry.VariantIds != null && !string.IsNullOrEmpty(data.VariantID))
                    {
                        // Otherwise the variant is added to the existing entry's variant list, and
                        // only if it is not already there.
                        if (!existingEntry.VariantIds.Contains(data.VariantID))
                        {
                            existingEntry.VariantIds.Add(data.VariantID);
                        }
                    }
                    else
                    {
                        // When neither case applies, a second entry with the same ProductId is
                        // appended.
                        dataset.DatasetEntries.Add(result.DatasetEntry);
                    }
                }
                else
                {
                    // A new entry for a sized variant whose id differs from its product id gets a
                    // variant list seeded with that variant, unless it already has one.
                    if (!useDatasetEntry && data.VariantID != null && data.ProductID != data.VariantID && data.SizingMode != (short)SizingMode.None)
                    {
                        if (entry.VariantIds == null || entry.VariantIds.Count == 0)
                        {
                            entry.VariantIds = new List<string>() { data.VariantID };
                        }
                    }
                    info.DatasetInfo.DatasetEntries.Add(entry);
                }
            }

            // MrvStream is preferred, and QpdStream is used only when MrvStream is null; this
            // merge runs for electrical and non-electrical products alike.
            info.DatasetInfo.DatasetStream = QpdUtils.MergeStreams(info.DatasetInfo.DatasetStream, data.MrvStream ?? data.QpdStream);
        }

        private static void AddOrReplaceElectricalEntry(BelviLixDatasetInfo dataset, DatasetEntry entry)
        {
            if (dataset == null) throw new ArgumentNullException(nameof(dataset));
            if (!dataset.HasDatasetInfoAvailable) throw new ArgumentNullException("dataset.DatasetEntries");
            if (entry == null) throw new ArgumentNullException(nameof(entry));

            // The entry is rewritten before the lookup, so the match uses the variant id. For
            // example, an entry with ProductId P and VariantId V becomes ProductId V with a null
            // VariantId, and it replaces any existing entry whose ProductId is V.
            DoElectricalSpecificModificationsToEntry(entry);

            DatasetEntry existingEntry = dataset.DatasetEntries.FirstOrDefault(de => de.ProductId == entry.ProductId);
            if (existingEntry != null)
            {
                int index = dataset.DatasetEntries.IndexOf(existingEntry);
                dataset.DatasetEntries[index] = entry;
            }
            else
            {
                dataset.DatasetEntries.Add(entry);
            }
        }

        /// <summary>
        /// Will do the following
        /// - Replaces the ProductIdName with the VariantIdName
        /// - Sets the VariantIdName to null
        /// </summary>
        private static void DoElectricalSpecificModificationsToEntry(DatasetEntry entry)
        {
            // Entries without a variant id are left unchanged.
            if (!string.IsNullOrEmpty(entry.VariantId))
            {
                entry.ProductId = entry.VariantId;
                entry.VariantId = null;
            }
        }
        #endregion

    }
}
