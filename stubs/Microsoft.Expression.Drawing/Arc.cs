// Stand-in for the Blend SDK drawing Arc shape (Microsoft.Expression.Drawing): a ring segment from StartAngle to EndAngle.
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Microsoft.Expression.Shapes
{
	public sealed class Arc : Shape
	{
		public static readonly DependencyProperty StartAngleProperty = DependencyProperty.Register("StartAngle", typeof(double), typeof(Arc),
			new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));
		public static readonly DependencyProperty EndAngleProperty = DependencyProperty.Register("EndAngle", typeof(double), typeof(Arc),
			new FrameworkPropertyMetadata(90.0, FrameworkPropertyMetadataOptions.AffectsRender));

		public double StartAngle { get => (double)GetValue(StartAngleProperty); set => SetValue(StartAngleProperty, value); }
		public double EndAngle { get => (double)GetValue(EndAngleProperty); set => SetValue(EndAngleProperty, value); }

		protected override Geometry DefiningGeometry
		{
			get
			{
				double rx = ActualWidth / 2, ry = ActualHeight / 2;
				if (rx <= 0 || ry <= 0) return Geometry.Empty;
				Point At(double deg) => new Point(rx + rx * Math.Sin(deg * Math.PI / 180), ry - ry * Math.Cos(deg * Math.PI / 180));
				var figure = new PathFigure { StartPoint = At(StartAngle) };
				// Only the outer edge is stroked, with no ArcThickness ring as Blend's Arc has,
				// and a 360-degree sweep draws nothing because its ends meet.
				figure.Segments.Add(new ArcSegment(At(EndAngle), new Size(rx, ry), 0, Math.Abs(EndAngle - StartAngle) > 180, SweepDirection.Clockwise, true));
				return new PathGeometry(new[] { figure });
			}
		}
	}
}
