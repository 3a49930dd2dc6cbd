/*
 * Inserts a product into Revit in steps, so a caller can build one variant family per call instead
 * of all at once. The public AddProductIncremental keeps a counter and maps each step's outcome to
 * -1, 0 or 1. The int overload runs a first step (timer, reuse check, opening a transaction group
 * and transaction), one build step per variant, and a last step that commits or rolls back and
 * merges the group. Open transactions and flags stay in inherited fields between calls. On
 * failure, a group that is still open is rolled back and productData is marked failed.
 */
using DalneNex.Connect.Common;
using DalneNex.Connect.Common.Enums;
using DalneNex.Connect.Revit.Product;
using DalneNex.Connect.Revit.Product.Product.ClearanceVolume;
using RenriRix.Data;
using RenriRix.Data.Cloud;
using RenriRix.Enums;
using RenriRix.Handlers;
using RenriRix.Utils.QPD;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DalneNex.Connect.Common.Exceptions;
using DalneNex.Connect.Revit.Extensions;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace DalneNex.Connect.Revit
{
    public class ProductToRevitIncremental : ProductToRevit
    {
        /// <summary>
        /// Started in the first step; its elapsed time becomes productData.ConversionTime when the
        /// insert ends, whether it succeeds or fails.
        /// </summary>
        private Stopwatch Timer { get; set; }
        /// <summary>
        /// Number of the next step, kept between calls; reset to 0 by ClearIncrementalValue and set
        /// to -1 after a failure.
        /// </summary>
        private int Increment { get; set; }

        public ProductToRevitIncremental(ApplicationSettings appSettings, Autodesk.Revit.ApplicationServices.Application app, UIDocument uiDoc, ProductData productData)
            : base(appSettings, app, uiDoc, productData) { }

        /// <summary>
        /// Returns -1 on failure, 0 while more steps remain, and 1 once the stored counter reaches
        /// the variant count. With 3 variants, calls return 0, 0, 1 as the counter goes 1, 2, 3.
        /// </summary>
        public int AddProductIncremental()
        {
            Increment = AddProductIncremental(Increment);
            if (Increment < 0)
            {
                return -1; // error!
            }
            else if (Increment < productData.VariantIDs.Count)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Runs step number increment, which must lie between 0 and the variant count, and returns
        /// the next step number or -1. With 3 variants, call 0 does the setup and builds index 0,
        /// call 1 builds index 1, and call 2 builds index 2 and finishes, returning 3.
        /// </summary>
        public int AddProductIncremental(int increment)
        {
            bool result = true;
            try
            {
                if (productData is null) throw new NullReferenceException("productData cannot be null");
                if (increment < 0 || increment > productData.VariantIDs.Count) throw new ArgumentOutOfRangeException(nameof(increment));

                // Step 0 is both first and mid, so the setup and the first build happen in the
                // same call.
                bool isFirstIncrement = increment == 0,
                    isMidIncrement = increment >= 0 && increment < productData.VariantIDs.Count,
                    isLastIncrement = increment == productData.VariantIDs.Count - 1;

                if (result && isFirstIncrement) result = AddProductFirstIncrement();
                if (result && isMidIncrement) result = AddProductMidIncrement(increment);
                // The family may be reused, come from an rfa stream, or not be a family insert. In
                // each case all work is done in this call: increment becomes Count-1, the last
                // step runs and Count is returned, which the public overload reports as 1.
                if (FamilyReused || UseRfaStream || !productData.IsFamilyInsert) // skip increments if not family insert
                {
                    increment = productData.VariantIDs.Count - 1; // skip to end
                    isLastIncrement = true;
                }
                if (result && isLastIncrement) result = AddProductLastIncrement();
            }
            catch (Exception ex)
            {
                result = false;
                ErrorUtils.HandleError(ex, ConnectErrorCode.RevitProductException);
            }
            finally
            {
                // On any failure, including an exception, the fail step rolls back the open
                // transaction group and marks productData as failed; its own return value is
                // ignored.
                if (!result) AddProductFailIncrement();
            }

            return result ? ++increment : -1;
        }

        private bool AddProductFirstIncrement()
        {
            try
            {
                Timer = Stopwatch.StartNew();
                ClearIncrementalValue();
                UseRfaStream = (productData.UseRfa ?? false);
                RenameRfa();

                // Reuse is only tried for rfa-stream inserts. When a family is reused, the
                // variants are marked successful and no transactions are opened, so the later
                // steps skip all transaction handling.
                FamilyReused = UseRfaStream && ReuseExistingFamily();
                if (FamilyReused)
                {
                    TryMarkVariants(InsertState.Success);
                    return true;
                }

                // The group and transaction stay open across calls until the last or fail step, so
                // every build step runs inside this one transaction.
                CurrentTransactionGroup = new TransactionGroup(uiDoc.Document, "Insert " + newRfaName);
                CurrentTransactionGroup.Start();
                CurrentTransaction = new Transaction(uiDoc.Document, "Create family");
                CurrentTransaction.Start("Create family");
                return true;
            }
            catch (Exception ex)
            {
                ErrorUtils.HandleError(ex, ConnectErrorCode.RevitProductException);
                return false;
            }
        }

        private bool AddProductMidIncrement(int increment)
        {
            try
            {
                if (FamilyReused) return true;
                // Rfa-stream inserts jump to the last step in the same call, so
                // LoadNewFamilyStream runs once, at step 0; otherwise one variant is built per
                // call. The stored outcome decides commit or rollback at the end.
                FamilyCreatedOrLoaded = UseRfaStream
                    ? LoadNewFamilyStream()
                    : CreateFamilyIncremental(productData.IsFamilyInsert, increment);
                return FamilyCreatedOrLoaded;
            }
            catch (Exception ex)
            {
                ErrorUtils.HandleError(ex, ConnectErrorCode.RevitProductException);
                return false;
            }
        }

        private bool AddProductLastIncrement()
        {
            try
            {
                if (!FamilyReused)
                {
                    // FamilyCreatedOrLoaded holds the outcome of the most recent build step; the
                    // permalink is added only after the commit.
                    if (FamilyCreatedOrLoaded)
                    {
                        CurrentTransaction.Commit();
                        AddPermalink();
                    }
                    else
                    {
                        CurrentTransaction.RollBack();
                    }
                    // Assimilate merges the group's transactions into a single undo entry and ends
                    // the group, so the rollback check in the fail step then finds it ended.
                    CurrentTransactionGroup.Assimilate();
                }

                return AddProductSuccessIncrement();
            }
            catch (Exception ex)
            {
                ErrorUtils.HandleError(ex, ConnectErrorCode.RevitProductException);
                return false;
            }
        }

        private bool AddProductSuccessIncrement()
        {
            try
            {
                // Increment still holds the value stored before this call, because the public
                // overload updates it only after return; with 3 variants the last call logs 3.
                ErrorUtils.LogMessage($"{productData?.ProductCode} incremental insert was successful. (increments: {Increment + 1})");
                StopTimer();
                DisposeTransactions();
                productData.InsertState = InsertState.Success;
                return true;
            }
            catch (Exception ex)
            {
                ErrorUtils.HandleError(ex, ConnectErrorCode.RevitProductException);
                return false;
            }
        }

        private bool AddProductFailIncrement()
        {
            try
            {
                ErrorUtils.LogMessage($"{productData?.ProductCode} incremental insert has failed. (increments: {Increment + 1}) Rolling back changes...");
                try
                {
                    // Only an open group is rolled back: a reused-family insert has none, and an
                    // assimilated group has already ended. A rollback exception is logged so that
                    // the remaining cleanup still runs.
                    if (CurrentTransactionGroup != null && CurrentTransactionGroup.HasStarted() && !CurrentTransactionGroup.HasEnded())
                    {
                        CurrentTransactionGroup.RollBack();
                    }
                }
                catch (Exception rollbackEx)
                {
                    ErrorUtils.LogMessage(rollbackEx.ToString(), ConnectErrorLevel.Error);
                }
                StopTimer();
                DisposeTransactions();
                productData.InsertState = InsertState.Fail;
                return true;
            }
            catch (Exception ex)
            {
                ErrorUtils.HandleError(ex, ConnectErrorCode.RevitProductException);
                return false;
            }
        }

        /// <summary>
        /// Non-incremental path: it resets the counter and stored values, then runs the base insert
        /// in one call.
        /// </summary>
        public override bool AddProduct()
        {
            ClearIncrementalValue();
            return base.AddProduct();
        }

        private bool CreateFamilyIncremental(bool isFamilyInsert, int increment)
        {
            if (isFamilyInsert)
            {
                // Here the last step is index Count-1, as in the caller, so OrigVariantId is
                // restored after the last variant is built.
                bool isFirstIncrement = increment == 0,
                    isMidIncrement = increment >= 0 && increment < productData.VariantIDs.Count,
                    isLastIncrement = increment == productData.VariantIDs.Count - 1,
                    result = true;

                if (isFirstIncrement)
                {
                    // Checked only at step 0; an empty variant list makes the build step fail.
                    if (productData.VariantIDs == null || productData.VariantIDs.Count == 0)
                    {
                        return false;
                    }

                    // The original VariantID is saved here and restored at step Count-1, after
                    // each variant has been assigned to VariantID in turn.
                    OrigVariantId = productData.VariantID;
                    VariantIds = new List<string>(productData.VariantIDs.Keys);
                    VariantIds.Reverse(); // Reverse the order to maintain numbering.
                }

                if (isMidIncrement)
                {
                    productData.VariantID = VariantIds[increment]; // Revit uri is built from productData.VariantID
                    result = CreateFamily();
                    if (result)
                    {
                        // Marks only the variant just built; the key exists because VariantIds was
                        // copied from this dictionary's keys.
                        productData.VariantIDs[productData.VariantID] = InsertState.Success;
                    }
                }

                if (isLastIncrement)
                {
                    productData.VariantID = OrigVariantId;
                }

                return result;
            }

            // single insert
            return CreateFamily();
        }

        /// <summary>
        /// Logs the group status before disposing. Both fields are set to null so a later insert
        /// opens fresh transactions.
        /// </summary>
        private void DisposeTransactions()
        {
            if (CurrentTransactionGroup != null)
            {
                ErrorUtils.LogMessage($"Disposing the transaction group (status == {CurrentTransactionGroup.GetStatus()}). " +
                    $"The transaction " + (CurrentTransactionGroup.HasEnded() ? "has ended" : "is still in progress") + ".");
            }

            CurrentTransactionGroup?.Dispose();
            CurrentTransaction?.Dispose();
            CurrentTransactionGroup = null;
            CurrentTransaction = null;
        }

        private void StopTimer()
        {
            // No ConversionTime is stored when the timer was never started by a first step.
            if (productData != null && Timer != null)
                productData.ConversionTime = Timer.Elapsed;
            Timer = null;
        }

        private void ClearIncrementalValue()
        {
            ClearValues();
            Increment = 0;
        }
    }
}
