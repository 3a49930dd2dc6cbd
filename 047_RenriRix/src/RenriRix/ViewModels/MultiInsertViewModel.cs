/*
 * Tracks a batch of MultiInsertProduct downloads and inserts for a progress window. Aggregate
 * counts, percentages, tooltips and a remaining-time estimate are recomputed from the Products
 * list on every read. Assigning Products turns on periodic refresh and starts a background task
 * that polls every five seconds until each product reports IsFinished, then turns refresh off.
 * Cancellation is shared through CancelToken, whose source is replaced once cancelled. The Abort
 * command cancels it, and the Done command closes the window once Percentage reaches 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using RenriRix.Data;
using RenriRix.Enums;
using RenriRix.Handlers;

namespace RenriRix.ViewModels
{
    public class MultiInsertViewModel : ViewModelBase
    {
        public static string TotalCountLabel => Resources.LabelTotal;
        public static string DownloadedCountLabel => Resources.LabelDownloaded;
        public static string InsertedCountLabel => Resources.LabelInserted;

        /// <summary>
        /// Completion is judged from the averaged progress of all products, not from the IsFinished
        /// flags.
        /// </summary>
        private bool InsertCompleted => Percentage >= 1;
        public Visibility AbortButtonVisibility => InsertCompleted ? Visibility.Collapsed : Visibility.Visible;
        public Visibility DoneButtonVisibility => !InsertCompleted ? Visibility.Collapsed : Visibility.Visible;
        /// <summary>
        /// The warning symbol shows only after completion and only when some product failed. Hidden
        /// keeps its layout space.
        /// </summary>
        public Visibility WarningSymbolVisibility => string.IsNullOrEmpty(WarningTooltip) ? Visibility.Hidden : DoneButtonVisibility;
        /// <summary>
        /// The remaining time shows only while the batch is still running and the estimate is
        /// positive.
        /// </summary>
        public Visibility RemainingTimeVisibiliy => RemainingTimeEstimate.Ticks <= 0 ? Visibility.Hidden : AbortButtonVisibility;
        private List<MultiInsertProduct> _Products;
        public string WarningTooltip
        {
            get
            {
                // No products or no failures gives null, which also hides the warning symbol.
                if (Products is null || Products.Count == 0)
                    return null;

                var failedCount = FailedCount;
                if (failedCount == 0)
                    return null;

                // For example, 2 failed products out of 10 yield the label followed by ": 2 / 10".
                return $"{Resources.LabelProductsFailedOrCancelled}: {failedCount} / {TotalCount}";
            }
        }
        /// <summary>
        /// Trailing spaces and colons are trimmed from the resource labels before the count is
        /// appended. A null label yields an empty prefix.
        /// </summary>
        public string InsertCountTooltip => $"{Resources.LabelProductsInserted?.TrimEnd(' ', ':')}: {InsertCount} / {TotalCount}";
        public string DownloadCountTooltip => $"{Resources.LabelDownloaded?.TrimEnd(' ', ':')}: {DownloadCount} / {TotalCount}";
        public string TotalCountTooltip => $"{Resources.LabelTotal?.TrimEnd(' ', ':')}: {TotalCount}";


        private CancellationTokenSource _CancelSource;
        public static string TitleText => Resources.DownloadsTitle;
        public static string AbortButtonText => Resources.LabelAbort;
        public static string DoneButtonText => Resources.LabelDone;

        public List<MultiInsertProduct> Products
        {
            get => _Products;
            set
            {
                _Products = value;

                // Refresh is enabled only for a non-empty list. The task below may turn it off
                // again later.
                EnablePeriodicalRefresh = value is not null && value.Count > 0;
                if (value is not null)
                {
                    // The polling task re-reads the Products property each round, so it follows a
                    // later reassignment. A list with no unfinished products ends the task at once
                    // and turns refresh off.
                    Task.Run(() =>
                    {
                        while (Products.Exists(p => !p.IsFinished))
                            Task.Delay(5000).Wait();

                        EnablePeriodicalRefresh = false;
                    });
                }
            }
        }

        public MultiInsertViewModel(Dispatcher dispatcher) : base(dispatcher)
        {
            AbortCommand = new RelayCommand(AbortCanExecute, AbortExecute);
            DoneCommand = new RelayCommand(DoneCanExecute, DoneExecute);
        }

        private CancellationTokenSource CancelSource
        {
            get
            {
                // A fresh source replaces a cancelled one, so tokens taken after a cancel start
                // uncancelled. Tokens taken earlier stay tied to the old source.
                if (_CancelSource == null || _CancelSource.IsCancellationRequested)
                    _CancelSource = new CancellationTokenSource();
                return _CancelSource;
            }
        }


        /// <summary>
        /// Each read goes through CancelSource and may create a new source.
        /// </summary>
        public CancellationToken CancelToken => CancelSource.Token;
        /// <summary>
        /// This reads the field directly, so checking never creates a source. It is false before
        /// any token has been taken.
        /// </summary>
        internal bool CanCancel => _CancelSource is { IsCancellationRequested: false };
        /// <summary>
        /// Returns true when a live source was cancelled, and false when there was nothing to
        /// cancel.
        /// </summary>
        internal bool Cancel()
        {
            if (CanCancel)
            {
                CancelSource?.Cancel();
                return true;
            }
            return false;
        }
        public TimeSpan RemainingTimeEstimate
        {
            get
            {
                if (Products is null)
                    return TimeSpan.Zero;

                // The estimates are summed, not maxed. For example, products needing 30 s and 90 s
                // give 00:02:00.
                TimeSpan result = TimeSpan.Zero;
                foreach (var product in Products)
                    result += product.RemainingTimeEstimate;

                return result;
            }
        }
        public string RemainingTimeInfo => Resources.LabelRemainingTimeEstimate?.TrimEnd(' ', ':') + ": " + RemainingTimeEstimateStr;
        /// <summary>
        /// The hh format shows only the hours component (0–23), so an estimate of a day or more
        /// drops the days.
        /// </summary>
        public string RemainingTimeEstimateStr => RemainingTimeEstimate.ToString(@"hh\:mm\:ss");
        public string FractionsStr => $"{InsertCount}/{DownloadCount}/{TotalCount}";
        /// <summary>
        /// The cast truncates, so 0.756 displays as 75%.
        /// </summary>
        public string PercentageStr => $"{(int)(Percentage * 100)}%";

        public double Percentage
        {
            get
            {
                if (Products is null)
                    return 0;

                var percentage = 0d;
                foreach (var product in Products)
                {
                    // Each product contributes the mean of its download and insert progress. For
                    // example, products at (1, 0.5) and (0, 0) give 0.75 and 0, which average to
                    // 0.375.
                    percentage += (product.DownloadPercentage + product.InsertPercentage) / 2;
                }

                return percentage / Products.Count;
            }
        }
        public int TotalCount => Products?.Count ?? 0;

        public double DownloadPercentage
        {
            get
            {
                if (Products is null)
                    return 0;

                var percentage = 0d;
                foreach (var product in Products)
                {
                    percentage += product.DownloadPercentage;
                }
                return percentage / Products.Count;
            }
        }
        /// <summary>
        /// The counts use each product's flags and are independent of the percentage values.
        /// </summary>
        public int DownloadCount => Products?.Count(p => p.IsDownloaded) ?? 0;

        public double InsertPercentage
        {
            get
            {
                if (Products is null)
                    return 0;

                var percentage = 0d;
                foreach (var product in Products)
                {
                    percentage += product.InsertPercentage;
                }
                return percentage / Products.Count;
            }
        }
        public int InsertCount => Products?.Count(p => p.IsInserted) ?? 0;

        public double FailedPercentage
        {
            get
            {
                if (Products is null)
                    return 0;

                var percentage = 0d;
                foreach (var product in Products)
                {
                    percentage += product.FailedPercentage;
                }
                return percentage / Products.Count;
            }
        }
        public int FailedCount => Products?.Count(p => p.HasFailed) ?? 0;

        public static int RefreshIntervalInMilliseconds = 10;

        private void AbortExecute(object parameter)
        {
            try
            {
                // This goes through CancelSource, so with no live source a new one is created and
                // cancelled immediately.
                CancelSource.Cancel();
            }
            catch (Exception e)
            {
                ErrorHandler.HandleError(e);
            }
        }

        private bool AbortCanExecute(object parameter) => !InsertCompleted;
        public RelayCommand AbortCommand { get; }

        private void DoneExecute(object parameter)
        {
            // DoneCanExecute always returns true, so completion is checked here instead.
            if (!InsertCompleted)
                return;

            try
            {
                //Close this window
                WindowManager.Instance.CloseOrHide();
            }
            catch (Exception e)
            {
                // Close errors go to ErrorHandler, and the command returns normally.
                ErrorHandler.HandleError(e);
            }
        }

        private bool DoneCanExecute(object parameter) => true;
        public RelayCommand DoneCommand { get; }

    }
}
