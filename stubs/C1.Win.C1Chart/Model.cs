// Stands in for C1Chart's chart model (axes, chart groups, data series, labels, alarm zones, enums, event args) used by Argon.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace C1.Win.C1Chart
{
    public enum LinePatternEnum { Solid, DashDot }
    public enum SymbolShapeEnum { Box, None }
    public enum CompassEnum { East, South }
    public enum LabelCompassEnum { South, West }
    public enum AttachMethodEnum { DataIndex }
    public enum AlarmZoneShapeEnum { Polygon }
    public enum PolygonSourceEnum { Manual }
    public enum PlotElementEnum { Points }

    public class ChartStyle
    {
        public Color BackColor { get; set; } = Color.White;
        public Color ForeColor { get; set; } = Color.Black;
        public Font Font { get; set; }
    }

    public class GridLines
    {
        internal C1Chart Chart;
        bool visible;
        public bool Visible { get => visible; set { visible = value; Chart?.Invalidate(); } }
        public Color Color { get; set; } = Color.LightGray;
    }

    /// <summary>An axis: fixed or automatic bounds, log scale, title and grid lines.</summary>
    public class Axis
    {
        readonly C1Chart chart;
        readonly Func<ZedGraph.Axis> zed;
        double min, max;
        string text = "";
        bool log, visible = true;

        internal Axis(C1Chart chart, Func<ZedGraph.Axis> zed)
        {
            this.chart = chart; this.zed = zed;
            GridMajor = new GridLines { Chart = chart };
            GridMinor = new GridLines { Chart = chart };
        }

        public bool AutoMin { get; set; } = true;
        public bool AutoMax { get; set; } = true;
        public bool AutoMajor { get; set; } = true;
        public bool AutoMinor { get; set; } = true;
        /// <summary>The lower bound; while AutoMin it is the bound worked out from the data.</summary>
        public double Min { get => AutoMin ? chart.Computed(zed).Min : min; set { min = value; AutoMin = false; chart.Invalidate(); } }
        public double Max { get => AutoMax ? chart.Computed(zed).Max : max; set { max = value; AutoMax = false; chart.Invalidate(); } }
        public bool IsLogarithmic { get => log; set { log = value; chart.Invalidate(); } }
        public string Text { get => text; set { text = value ?? ""; chart.Invalidate(); } }
        public string TooltipText { get; set; }
        public bool Visible { get => visible; set { visible = value; chart.Invalidate(); } }
        public GridLines GridMajor { get; }
        public GridLines GridMinor { get; }

        internal void Apply(ZedGraph.Axis a)
        {
            a.Type = log ? ZedGraph.AxisType.Log : ZedGraph.AxisType.Linear;
            a.ScaleFormatEvent -= TenPowerExponent;
            if (log) a.ScaleFormatEvent += TenPowerExponent;
            a.Title.Text = text;
            a.IsVisible = visible;
            a.Scale.MinAuto = AutoMin; if (!AutoMin) a.Scale.Min = min;
            a.Scale.MaxAuto = AutoMax; if (!AutoMax) a.Scale.Max = max;
            a.Scale.MajorStepAuto = true;
            a.Scale.MinorStepAuto = true;
            a.MajorGrid.IsVisible = GridMajor.Visible;
            a.MinorGrid.IsVisible = GridMinor.Visible;
            a.MajorGrid.Color = GridMajor.Color;
            a.MinorGrid.Color = GridMinor.Color;
        }

        /// <summary>
        /// The exponent of a log axis label (10^n), written with a true minus sign: libgdiplus drops
        /// a leading hyphen from the superscript, so 0.01 read 10^2.
        /// </summary>
        static string TenPowerExponent(ZedGraph.GraphPane pane, ZedGraph.Axis axis, double value, int index)
        {
            return value.ToString("F0", System.Globalization.CultureInfo.InvariantCulture).Replace("-", "\u2212");
        }
    }

    public class AlarmZonePolygonData
    {
        public PolygonSourceEnum PolygonSource { get; set; }
        public List<double> X { get; } = new List<double>();
        public List<double> Y { get; } = new List<double>();
    }

    /// <summary>A shaded region of the plot, given in data coordinates.</summary>
    public class AlarmZone
    {
        public string Name { get; set; }
        public Color BackColor { get; set; } = Color.LightGray;
        public Color ForeColor { get; set; } = Color.Empty;
        public AlarmZoneShapeEnum Shape { get; set; }
        public AlarmZonePolygonData PolygonData { get; } = new AlarmZonePolygonData();
        public bool Visible { get; set; } = true;
    }

    public class AlarmZonesCollection : IEnumerable<AlarmZone>
    {
        readonly List<AlarmZone> zones = new List<AlarmZone>();
        public AlarmZone AddNewZone() { var z = new AlarmZone(); zones.Add(z); return z; }
        public AlarmZone this[int index] => zones[index];
        public int Count => zones.Count;
        public void Clear() => zones.Clear();
        public void Remove(AlarmZone zone) => zones.Remove(zone);
        public IEnumerator<AlarmZone> GetEnumerator() => zones.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class PlotArea
    {
        public AlarmZonesCollection AlarmZones { get; } = new AlarmZonesCollection();
        public Color BackColor { get; set; } = Color.Empty;
    }

    public class ChartArea
    {
        internal ChartArea(C1Chart chart)
        {
            AxisX = new Axis(chart, () => chart.GraphPane.XAxis);
            AxisY = new Axis(chart, () => chart.GraphPane.YAxis);
            AxisY2 = new Axis(chart, () => chart.GraphPane.Y2Axis) { Visible = false };
        }
        public Axis AxisX { get; }
        public Axis AxisY { get; }
        public Axis AxisY2 { get; }
        public PlotArea PlotArea { get; } = new PlotArea();
        public ChartStyle Style { get; } = new ChartStyle();
    }

    public class Title
    {
        readonly C1Chart chart;
        string text = "";
        bool visible = true;
        internal Title(C1Chart chart) { this.chart = chart; }
        public string Text { get => text; set { text = value ?? ""; chart.Invalidate(); } }
        public bool Visible { get => visible; set { visible = value; chart.Invalidate(); } }
        public string TooltipText { get; set; }
        public ChartStyle Style { get; } = new ChartStyle();
        public CompassEnum Compass { get; set; }
    }

    public class Legend
    {
        readonly C1Chart chart;
        CompassEnum compass = CompassEnum.East;
        bool visible = true;
        internal Legend(C1Chart chart) { this.chart = chart; }
        public CompassEnum Compass { get => compass; set { compass = value; chart.Invalidate(); } }
        public bool Visible { get => visible; set { visible = value; chart.Invalidate(); } }
        public string Text { get; set; }
    }

    public class LineStyle
    {
        public Color Color { get; set; } = Color.Black;
        public int Thickness { get; set; } = 1;
        public LinePatternEnum Pattern { get; set; }
    }

    public class SymbolStyle
    {
        public Color Color { get; set; } = Color.Black;
        public SymbolShapeEnum Shape { get; set; } = SymbolShapeEnum.Box;
        public int Size { get; set; } = 5;
    }

    /// <summary>One coordinate array of a series; items are doubles.</summary>
    public class ChartDataArray
    {
        internal double[] Values = new double[0];
        public object this[int index]
        {
            get => Values[index];
            set => Values[index] = Convert.ToDouble(value);
        }
        public int Length => Values.Length;
        public void CopyDataIn(object data)
        {
            if (data is Array a) Values = a.Cast<object>().Select(Convert.ToDouble).ToArray();
        }
        internal void Resize(int n) { Array.Resize(ref Values, n); }
    }

    public class PointData
    {
        readonly ChartDataSeries series;
        internal PointData(ChartDataSeries series) { this.series = series; }
        public int Length
        {
            get => Math.Min(series.X.Length, series.Y.Length);
            set { series.X.Resize(value); series.Y.Resize(value); }
        }
    }

    public class ChartDataSeries
    {
        public ChartDataSeries() { PointData = new PointData(this); }
        public ChartDataArray X { get; } = new ChartDataArray();
        public ChartDataArray Y { get; } = new ChartDataArray();
        public PointData PointData { get; }
        public string Label { get; set; } = "";
        public string TooltipTextLegend { get; set; }
        public string TooltipText { get; set; }
        public LineStyle LineStyle { get; } = new LineStyle();
        public SymbolStyle SymbolStyle { get; } = new SymbolStyle();
        public bool Display { get; set; } = true;
    }

    public class ChartDataSeriesCollection : IEnumerable<ChartDataSeries>
    {
        readonly List<ChartDataSeries> list = new List<ChartDataSeries>();
        public ChartDataSeries AddNewSeries() { var s = new ChartDataSeries(); list.Add(s); return s; }
        public ChartDataSeries this[int index] => list[index];
        public int Count => list.Count;
        public void Clear() => list.Clear();
        public void Remove(ChartDataSeries s) => list.Remove(s);
        public void RemoveAt(int index) => list.RemoveAt(index);
        public int IndexOf(ChartDataSeries s) => list.IndexOf(s);
        public IEnumerator<ChartDataSeries> GetEnumerator() => list.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Trend lines; none are drawn, the list is kept for clearing.</summary>
    public class TrendsCollection : IEnumerable
    {
        readonly ArrayList list = new ArrayList();
        public int Count => list.Count;
        public void Clear() => list.Clear();
        public IEnumerator GetEnumerator() => list.GetEnumerator();
    }

    public class ChartData
    {
        public ChartDataSeriesCollection SeriesList { get; } = new ChartDataSeriesCollection();
        public TrendsCollection TrendsList { get; } = new TrendsCollection();
    }

    public class ChartGroup
    {
        readonly C1Chart chart;
        internal ChartGroup(C1Chart chart, int index) { this.chart = chart; Index = index; }
        internal int Index { get; }
        public ChartData ChartData { get; } = new ChartData();
        public bool Visible { get; set; } = true;

        /// <summary>Pixel position of a data point of this group on the control.</summary>
        public bool DataIndexToCoord(int seriesIndex, int pointIndex, ref int x, ref int y)
        {
            var list = ChartData.SeriesList;
            if (seriesIndex < 0 || seriesIndex >= list.Count || pointIndex < 0 || pointIndex >= list[seriesIndex].PointData.Length) return false;
            var p = chart.ToPixel((double)list[seriesIndex].X[pointIndex], (double)list[seriesIndex].Y[pointIndex]);
            if (float.IsNaN(p.X) || float.IsNaN(p.Y) || float.IsInfinity(p.X) || float.IsInfinity(p.Y)) return false;
            x = (int)Math.Round(p.X); y = (int)Math.Round(p.Y);
            return true;
        }
    }

    public class ChartGroupsCollection : IEnumerable<ChartGroup>
    {
        readonly List<ChartGroup> groups;
        internal ChartGroupsCollection(C1Chart chart) { groups = new List<ChartGroup> { new ChartGroup(chart, 0), new ChartGroup(chart, 1) }; }
        public ChartGroup this[int index] => groups[index];
        public int Count => groups.Count;
        public IEnumerator<ChartGroup> GetEnumerator() => groups.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class AttachMethodData
    {
        public int GroupIndex { get; set; }
        public int SeriesIndex { get; set; }
        public int PointIndex { get; set; }
    }

    /// <summary>A text placed on the chart, attached to a data point or coordinate.</summary>
    public class Label
    {
        public string Text { get; set; } = "";
        public ChartStyle Style { get; } = new ChartStyle { BackColor = Color.Empty, ForeColor = Color.Empty };
        public AttachMethodEnum AttachMethod { get; set; }
        public AttachMethodData AttachMethodData { get; } = new AttachMethodData();
        public LabelCompassEnum Compass { get; set; }
        public bool Visible { get; set; }
        public string Name { get; set; }
    }

    public class LabelsCollection : IEnumerable<Label>
    {
        readonly List<Label> labels = new List<Label>();
        public Label AddNewLabel() { var l = new Label(); labels.Add(l); return l; }
        public Label this[int index] => labels[index];
        public int Count => labels.Count;
        public void Clear() => labels.Clear();
        public void Remove(Label l) => labels.Remove(l);
        public IEnumerator<Label> GetEnumerator() => labels.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ChartLabels
    {
        public ChartStyle DefaultLabelStyle { get; } = new ChartStyle { BackColor = Color.Empty, ForeColor = Color.Black };
        public LabelsCollection LabelsCollection { get; } = new LabelsCollection();
    }

    public class ChartToolTip
    {
        readonly C1Chart chart;
        bool enabled;
        internal ChartToolTip(C1Chart chart) { this.chart = chart; }
        public bool Enabled { get => enabled; set { enabled = value; chart.IsShowPointValues = value; } }
        public PlotElementEnum PlotElement { get; set; }
    }

    public class ShowTooltipEventArgs : EventArgs
    {
        public ShowTooltipEventArgs(int groupIndex, int seriesIndex, int pointIndex, string tooltipText)
        {
            GroupIndex = groupIndex; SeriesIndex = seriesIndex; PointIndex = pointIndex; TooltipText = tooltipText;
        }
        public int GroupIndex { get; }
        public int SeriesIndex { get; }
        public int PointIndex { get; }
        public string TooltipText { get; set; }
    }

    public class TransformEventArgs : EventArgs
    {
    }

    public delegate void ShowTooltipEventHandler(object sender, ShowTooltipEventArgs e);
    public delegate void TransformEventHandler(object sender, TransformEventArgs e);
}
