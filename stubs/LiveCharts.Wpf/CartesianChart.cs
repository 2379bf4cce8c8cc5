// Stands in for LiveCharts.Wpf.CartesianChart: draws the chart frame with the grid lines and labels of its
// first X and Y axes.
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace LiveCharts.Wpf
{
    public class CartesianChart : System.Windows.Controls.Control
    {
        private const double LeftMargin = 45, BottomMargin = 20, OtherMargin = 8;
        private static readonly Pen AxisPen = Freeze(new Pen(Brushes.Gray, 1));

        public CartesianChart()
        {
            AxisX = new AxesCollection(this);
            AxisY = new AxesCollection(this);
        }

        public AxesCollection AxisX { get; }

        public AxesCollection AxisY { get; }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var area = new Rect(LeftMargin, OtherMargin,
                Math.Max(0, ActualWidth - LeftMargin - OtherMargin), Math.Max(0, ActualHeight - BottomMargin - OtherMargin));
            drawingContext.DrawRectangle(Brushes.Transparent, AxisPen, area);
            var pixelsPerDip = VisualTreeHelper.GetDpi(this).PixelsPerDip;

            foreach (var (value, label, pen) in Ticks(AxisX.FirstOrDefault()))
            {
                var x = area.Left + value * area.Width;
                if (pen != null) drawingContext.DrawLine(pen, new Point(x, area.Top), new Point(x, area.Bottom));
                var text = Text(label, pixelsPerDip);
                drawingContext.DrawText(text, new Point(x - text.Width / 2, area.Bottom + 2));
            }

            foreach (var (value, label, pen) in Ticks(AxisY.FirstOrDefault()))
            {
                var y = area.Bottom - value * area.Height;
                if (pen != null) drawingContext.DrawLine(pen, new Point(area.Left, y), new Point(area.Right, y));
                var text = Text(label, pixelsPerDip);
                drawingContext.DrawText(text, new Point(area.Left - text.Width - 4, y - text.Height / 2));
            }
        }

        /// <summary>
        /// The ticks of an axis as (position 0..1 along it, label, grid pen or null). Limits left NaN become 0 and 1;
        /// without a separator step the range is split into about five steps of 1, 2 or 5 times a power of ten.
        /// </summary>
        private static (double Value, string Label, Pen Pen)[] Ticks(Axis axis)
        {
            var min = axis == null || double.IsNaN(axis.MinValue) ? 0 : axis.MinValue;
            var max = axis == null || double.IsNaN(axis.MaxValue) ? Math.Max(min + 1, 1) : axis.MaxValue;
            if (max <= min) max = min + 1;

            var separator = axis?.Separator;
            var step = separator != null && separator.Step > 0 ? separator.Step : NiceStep((max - min) / 5);
            var pen = separator == null || separator.IsEnabled
                ? Freeze(new Pen(Brushes.LightGray, separator?.StrokeThickness ?? 1))
                : null;
            var format = axis?.LabelFormatter ?? (value => value.ToString(CultureInfo.CurrentCulture));

            var first = Math.Ceiling(min / step) * step;
            var count = (int)Math.Min(100, Math.Floor((max - first) / step) + 1);
            return Enumerable.Range(0, Math.Max(0, count))
                .Select(i => first + i * step)
                .Select(value => ((value - min) / (max - min), format(value), pen))
                .ToArray();
        }

        private static double NiceStep(double rough)
        {
            var power = Math.Pow(10, Math.Floor(Math.Log10(rough)));
            var fraction = rough / power;
            return (fraction <= 1 ? 1 : fraction <= 2 ? 2 : fraction <= 5 ? 5 : 10) * power;
        }

        private static FormattedText Text(string label, double pixelsPerDip)
        {
            return new FormattedText(label ?? string.Empty, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), 11, Brushes.Gray, pixelsPerDip);
        }

        private static Pen Freeze(Pen pen)
        {
            pen.Freeze();
            return pen;
        }
    }
}
