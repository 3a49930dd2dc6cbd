/*
 * Wraps one ring element and exposes its progress value, border thickness, background brush and
 * fill brush as plain properties. The background is shown only while EnableBackground is true;
 * otherwise a fully transparent brush is used, and the stored base brush is applied again when the
 * flag is set back to true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RenriRix.Controls
{
	public partial class ProgressRing : UserControl
	{
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(ProgressRing), new PropertyMetadata(0.0));
		public float _BackgroundOpacity;
		private bool _EnableBackground;
		private Brush _BaseBrush;
		private static readonly SolidColorBrush TransparentBrush = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));

		public double Value
		{
			get => ProgressBarRing.Value;
			set => ProgressBarRing.Value = value;
		}

		public double Thickness
		{
			// Averages the four border sides; the setter makes all four equal, so 6 gives sides of
			// 6 and reads back 6.
			get => (ProgressBarRing.BorderThickness.Top + ProgressBarRing.BorderThickness.Right + ProgressBarRing.BorderThickness.Bottom +
					ProgressBarRing.BorderThickness.Left) / 4;
			set => ProgressBarRing.BorderThickness = new Thickness(value);
		}

		public float BackgroundOpacity
		{
			get
			{
				if (EnableBackground == false) return 0;
				return _BackgroundOpacity;
			}
			set => _BackgroundOpacity = value;
		}

		public bool EnableBackground
		{
			get => _EnableBackground;
			set
			{
				_EnableBackground = value;
				if (value == true) ProgressBarRing.Background = _BaseBrush;
				else ProgressBarRing.Background = TransparentBrush;
			}
		}

		public Brush BaseBrush
		{
			get => (EnableBackground == true) ? _BaseBrush : TransparentBrush;
			// The brush is always stored but reaches the ring only while the background is
			// enabled.
			private set
			{
				_BaseBrush = value;
				if (EnableBackground == true)  ProgressBarRing.Background = value;
			}
		}

		public Brush FillBrush
		{
			get => ProgressBarRing.BorderBrush;
			private set => ProgressBarRing.BorderBrush = value;
		}

		public Color BaseColor
		{
			// A brush that is not a SolidColorBrush, or none at all, reads back as the grey
			// 100,100,100.
			get => (BaseBrush as SolidColorBrush)?.Color ?? Color.FromRgb(100, 100, 100);
			set => BaseBrush = new SolidColorBrush(value);
		}

		public Color FillColor
		{
			get => (FillBrush as SolidColorBrush)?.Color ?? Color.FromRgb(100, 100, 100);
			set => FillBrush = new SolidColorBrush(value);
		}

		public ProgressRing()
		{
			InitializeComponent();
		}
	}
}
