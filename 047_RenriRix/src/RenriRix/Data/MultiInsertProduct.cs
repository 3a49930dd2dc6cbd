using System;
using RenriRix.Enums;
using RenriRix.Events;
using RenriRix.Extensions;
using RenriRix.Handlers;

namespace RenriRix.Data
{
	/// <summary>
	/// One row of the multi-insert dialog: a product and how far its download and insert have come.
	/// </summary>
	public class MultiInsertProduct
	{
		private DateTime stateStarted = DateTime.Now;

		public ProductData ProductData { get; set; }

		public InsertType InsertType { get; set; }

		public InsertState InsertState => ProductData?.InsertState ?? InsertState.Unknown;

		public bool IsDownloaded => InsertState == InsertState.Downloaded || InsertState == InsertState.Finalized || InsertState == InsertState.Inserting || InsertState == InsertState.Inserted || InsertState == InsertState.InsertFailed;

		public bool IsInserted => InsertState == InsertState.Inserted;

		public bool HasFailed => InsertState.HasFailed();

		public bool IsFinished => InsertState.IsCompleted();

		public double DownloadPercentage => IsDownloaded || HasFailed ? 1 : 0;

		public double InsertPercentage => IsFinished ? 1 : 0;

		public double FailedPercentage => HasFailed ? 1 : 0;

		/// <summary>The average durations of the steps still ahead, less the time the current step has run.</summary>
		public TimeSpan RemainingTimeEstimate
		{
			get
			{
				if (IsFinished) return TimeSpan.Zero;
				TimeSpan remaining = MultiInsertEstimationHandler.GetInsertEstimate(InsertType);
				if (!IsDownloaded) remaining += MultiInsertEstimationHandler.GetDownloadEstimate(InsertType);
				remaining -= DateTime.Now - stateStarted;
				return remaining.Ticks > 0 ? remaining : TimeSpan.Zero;
			}
		}

		/// <summary>Records how long the finished step took, for the estimates of the next products.</summary>
		public void OnInsertStateChangingHandler(object sender, InsertStateChangeEventArgs args)
		{
			TimeSpan spent = DateTime.Now - stateStarted;
			if (args.OldValue == InsertState.Downloading && args.NewValue == InsertState.Downloaded)
				MultiInsertEstimationHandler.AddDownloadRecord(InsertType, spent);
			else if (args.OldValue == InsertState.Inserting && args.NewValue == InsertState.Inserted)
				MultiInsertEstimationHandler.AddInsertRecord(InsertType, spent);
			stateStarted = DateTime.Now;
		}
	}
}
