/*
 * Shows download, insert and failed progress on one control, each value driving the ring of that
 * role. Each dependency property's change callback copies the new number into the CLR property,
 * which reads and writes the ring's Value rather than the property store. The constructor records
 * the starting ring thickness, and the first size change turns it into a thickness-to-size ratio
 * that later size changes multiply by the new size.
 */
using System.Windows;
using System.Windows.Controls;
using RenriRix.Handlers;
using RenriRix.Enums;

namespace RenriRix.Controls
{
	public partial class MultiInsertGaugeMeter : UserControl
	{
		public static readonly DependencyProperty DownloadPercentageProperty = DependencyProperty.Register("DownloadPercentage", typeof(double), typeof(MultiInsertGaugeMeter), new PropertyMetadata(0.0, PropertyChangedCallback));
		public static readonly DependencyProperty InsertPercentageProperty = DependencyProperty.Register("InsertPercentage", typeof(double), typeof(MultiInsertGaugeMeter), new PropertyMetadata(0.0, PropertyChangedCallback));
		public static readonly DependencyProperty FailedPercentageProperty = DependencyProperty.Register("FailedPercentage", typeof(double), typeof(MultiInsertGaugeMeter), new PropertyMetadata(0.0, PropertyChangedCallback));

		/// <summary>
		/// Writes the value only when the ring holds a different number, so a binding update the
		/// ring already shows causes no second assignment.
		/// </summary>
		private static void PropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
		{
			if (dependencyObject is MultiInsertGaugeMeter control)
			{
				if (args.Property == DownloadPercentageProperty)
				{
					if (control.DownloadPercentage != (double) args.NewValue)
					{
						control.DownloadPercentage = (double)args.NewValue;
						return;
					}
				}
				else if (args.Property == InsertPercentageProperty)
				{
					if (control.InsertPercentage != (double)args.NewValue)
					{
						control.InsertPercentage = (double)args.NewValue;
						return;
					}
				}
				else if (args.Property == FailedPercentageProperty)
				{
					if (control.FailedPercentage != (double)args.NewValue)
					{
						control.FailedPercentage = (double)args.NewValue;
						return;
					}
				}
			}


		}

		public double DownloadPercentage
		{
			get
			{
				return DownloadProgressRing.Value;
			}
			set
			{
				DownloadProgressRing.Value = value;
			}
		}

		public double InsertPercentage
		{
			get
			{
				return InsertProgressRing.Value;
			}
			set
			{
				InsertProgressRing.Value = value;
			}
		}

		public double FailedPercentage
		{
			get
			{
				return FailedProgressRing.Value;
			}
			set
			{
				FailedProgressRing.Value = value;
			}
		}

		/// <summary>
		/// Averages the download and insert rings only; the failed ring's thickness is not part of
		/// the result.
		/// </summary>
		public double Thickness
		{
			get => (DownloadProgressRing.Thickness + InsertProgressRing.Thickness) / 2;
			set { return; }
		}

		private double OriginalThickness { get; }
		private double OriginalSize { get; set; }
		private double Size { get; set; }
		private double RelativeThicknessPercent { get; set; }

		private bool firstOnSizeChanged = true;

		public MultiInsertGaugeMeter()
		{
			InitializeComponent();
			// Read after InitializeComponent, because the rings exist only once the markup has
			// loaded.
			OriginalThickness = Thickness;
		}

		private void OnSizeChanged(object sender, SizeChangedEventArgs sizeChangedEventArgs)
		{
			if (firstOnSizeChanged)
			{
				firstOnSizeChanged = false;
				OriginalSize = (this.Width + this.Height) / 2;
				// Example: a starting thickness of 10 with Width and Height of 100 gives an
				// average size of 100 and a ratio of 0.1.
				RelativeThicknessPercent = OriginalThickness / OriginalSize;
			}
			else
			{
				// Later calls use the new size from the event; a 200 by 200 size gives 200 times
				// 0.1, which is 20.
				Size = (sizeChangedEventArgs.NewSize.Width + sizeChangedEventArgs.NewSize.Height) / 2;
				Thickness = Size * RelativeThicknessPercent;
			}


		}
	}
}
