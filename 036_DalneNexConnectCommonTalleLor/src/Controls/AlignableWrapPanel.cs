using System;
using System.Windows;
using System.Windows.Controls;

namespace DalneNex.Connect.Common.TalleLor.Controls
{
    /// <summary>
    /// A wrap panel whose rows are aligned left, centered or right (HorizontalContentAlignment).
    /// </summary>
    public class AlignableWrapPanel : Panel
    {
        public static readonly DependencyProperty HorizontalContentAlignmentProperty = DependencyProperty.Register(
            nameof(HorizontalContentAlignment), typeof(HorizontalAlignment), typeof(AlignableWrapPanel),
            new FrameworkPropertyMetadata(HorizontalAlignment.Left, FrameworkPropertyMetadataOptions.AffectsArrange));

        public HorizontalAlignment HorizontalContentAlignment
        {
            get => (HorizontalAlignment)GetValue(HorizontalContentAlignmentProperty);
            set => SetValue(HorizontalContentAlignmentProperty, value);
        }

        protected override Size MeasureOverride(Size constraint)
        {
            double rowWidth = 0, rowHeight = 0, width = 0, height = 0;
            foreach (UIElement child in InternalChildren)
            {
                child.Measure(constraint);
                var size = child.DesiredSize;
                if (rowWidth + size.Width > constraint.Width && rowWidth > 0)
                {
                    width = Math.Max(width, rowWidth);
                    height += rowHeight;
                    rowWidth = rowHeight = 0;
                }
                rowWidth += size.Width;
                rowHeight = Math.Max(rowHeight, size.Height);
            }
            return new Size(Math.Max(width, rowWidth), height + rowHeight);
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            int rowStart = 0;
            double rowWidth = 0, rowHeight = 0, top = 0;
            for (int i = 0; i < InternalChildren.Count; i++)
            {
                var size = InternalChildren[i].DesiredSize;
                if (rowWidth + size.Width > arrangeSize.Width && rowWidth > 0)
                {
                    ArrangeRow(rowStart, i, top, rowWidth, rowHeight, arrangeSize.Width);
                    top += rowHeight;
                    rowStart = i;
                    rowWidth = rowHeight = 0;
                }
                rowWidth += size.Width;
                rowHeight = Math.Max(rowHeight, size.Height);
            }
            ArrangeRow(rowStart, InternalChildren.Count, top, rowWidth, rowHeight, arrangeSize.Width);
            return arrangeSize;
        }

        private void ArrangeRow(int start, int end, double top, double rowWidth, double rowHeight, double width)
        {
            double left = HorizontalContentAlignment == HorizontalAlignment.Center ? (width - rowWidth) / 2
                : HorizontalContentAlignment == HorizontalAlignment.Right ? width - rowWidth : 0;
            for (int i = start; i < end; i++)
            {
                var child = InternalChildren[i];
                child.Arrange(new Rect(left, top, child.DesiredSize.Width, rowHeight));
                left += child.DesiredSize.Width;
            }
        }
    }
}
