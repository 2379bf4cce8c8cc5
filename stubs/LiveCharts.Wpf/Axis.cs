// Stands in for LiveCharts.Wpf.Axis, LiveCharts.Wpf.Separator and the axes collections of a chart: the range,
// label format and separator step of one chart axis. A NaN limit means the chart chooses it.
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace LiveCharts.Wpf
{
    public class Axis : FrameworkElement
    {
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register(
            nameof(MinValue), typeof(double), typeof(Axis), new PropertyMetadata(double.NaN, Redraw));

        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register(
            nameof(MaxValue), typeof(double), typeof(Axis), new PropertyMetadata(double.NaN, Redraw));

        public static readonly DependencyProperty LabelFormatterProperty = DependencyProperty.Register(
            nameof(LabelFormatter), typeof(Func<double, string>), typeof(Axis), new PropertyMetadata(null, Redraw));

        public static readonly DependencyProperty SeparatorProperty = DependencyProperty.Register(
            nameof(Separator), typeof(Separator), typeof(Axis), new PropertyMetadata(null, Redraw));

        internal CartesianChart Chart { get; set; }

        public double MinValue
        {
            get => (double)GetValue(MinValueProperty);
            set => SetValue(MinValueProperty, value);
        }

        public double MaxValue
        {
            get => (double)GetValue(MaxValueProperty);
            set => SetValue(MaxValueProperty, value);
        }

        public Func<double, string> LabelFormatter
        {
            get => (Func<double, string>)GetValue(LabelFormatterProperty);
            set => SetValue(LabelFormatterProperty, value);
        }

        public Separator Separator
        {
            get => (Separator)GetValue(SeparatorProperty);
            set => SetValue(SeparatorProperty, value);
        }

        private static void Redraw(DependencyObject axis, DependencyPropertyChangedEventArgs e)
        {
            ((Axis)axis).Chart?.InvalidateVisual();
        }
    }

    /// <summary>The grid lines of an axis: one every Step units (NaN: the chart chooses), drawn when enabled.</summary>
    public class Separator : FrameworkElement
    {
        public static readonly DependencyProperty StepProperty = DependencyProperty.Register(
            nameof(Step), typeof(double), typeof(Separator), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register(
            nameof(StrokeThickness), typeof(double), typeof(Separator), new PropertyMetadata(1.0));

        public double Step
        {
            get => (double)GetValue(StepProperty);
            set => SetValue(StepProperty, value);
        }

        public double StrokeThickness
        {
            get => (double)GetValue(StrokeThicknessProperty);
            set => SetValue(StrokeThicknessProperty, value);
        }
    }

    public class AxesCollection : ObservableCollection<Axis>
    {
        private readonly CartesianChart _chart;

        internal AxesCollection(CartesianChart chart)
        {
            _chart = chart;
        }

        protected override void InsertItem(int index, Axis item)
        {
            item.Chart = _chart;
            base.InsertItem(index, item);
            _chart.InvalidateVisual();
        }
    }
}
