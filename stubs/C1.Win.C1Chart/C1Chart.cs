// Stands in for C1.Win.C1Chart.C1Chart: keeps C1's chart model and draws it through ZedGraph (served), with
// point tooltips, labels, alarm zones, images of the chart and drag-zoom reported through Transform.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ZedGraph;

namespace C1.Win.C1Chart
{
    public class C1Chart : ZedGraphControl, ISupportInitialize
    {
        readonly Dictionary<CurveItem, int[]> curveIndex = new Dictionary<CurveItem, int[]>();
        string propBag;

        public C1Chart()
        {
            ChartArea = new ChartArea(this);
            ChartGroups = new ChartGroupsCollection(this);
            Header = new Title(this);
            Legend = new Legend(this);
            ToolTip = new ChartToolTip(this);
            IsShowContextMenu = false;
            IsEnableWheelZoom = false;
            GraphPane.Title.Text = "";
            GraphPane.XAxis.Title.Text = "";
            GraphPane.YAxis.Title.Text = "";
            PointValueEvent += OnPointValue;
            ZoomEvent += (s, oldState, newState) => RaiseTransform();
        }

        public ChartArea ChartArea { get; }
        public ChartGroupsCollection ChartGroups { get; }
        public Title Header { get; }
        public Legend Legend { get; }
        public ChartLabels ChartLabels { get; } = new ChartLabels();
        public ChartToolTip ToolTip { get; }
        public ChartStyle Style { get; } = new ChartStyle();

        public event ShowTooltipEventHandler ShowTooltip;
        public event TransformEventHandler Transform;

        public void BeginInit() { }
        public void EndInit() { }

        public override Color BackColor { get => base.BackColor; set { base.BackColor = value; Style.BackColor = value; } }

        /// <summary>Chart settings as lines "Path=Value" (e.g. "ChartArea.AxisY.IsLogarithmic=True",
        /// "ChartArea.AxisY.Min=1e-9", "Legend.Compass=South"); other text is kept but not read.</summary>
        public string PropBag
        {
            get => propBag;
            set
            {
                propBag = value;
                if (string.IsNullOrEmpty(value) || value.TrimStart().StartsWith("<")) return;
                foreach (var line in value.Split(new[] { '\n', ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0) SetPath(line.Substring(0, eq).Trim(), line.Substring(eq + 1).Trim());
                }
            }
        }

        void SetPath(string path, string value)
        {
            object target = this;
            var parts = path.Split('.');
            for (int i = 0; i < parts.Length && target != null; i++)
            {
                var p = target.GetType().GetProperty(parts[i], BindingFlags.Public | BindingFlags.Instance);
                if (p == null) return;
                if (i < parts.Length - 1) { target = p.GetValue(target, null); continue; }
                if (!p.CanWrite) return;
                var t = p.PropertyType;
                object v = t.IsEnum ? Enum.Parse(t, value) : t == typeof(Color) ? new ColorConverter().ConvertFromInvariantString(value)
                    : Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
                p.SetValue(target, v, null);
            }
        }

        /// <summary>The chart as a picture, at its own size or at the given one.</summary>
        public new Image GetImage()
        {
            Rebuild();
            return GraphPane.GetImage();
        }

        public Image GetImage(Size size)
        {
            Rebuild();
            return GraphPane.GetImage(Math.Max(1, size.Width), Math.Max(1, size.Height), 96f);
        }

        internal Scale Computed(Func<ZedGraph.Axis> axis)
        {
            Rebuild();
            return axis().Scale;
        }

        internal PointF ToPixel(double x, double y) => GraphPane.GeneralTransform(x, y, CoordType.AxisXYScale);

        protected override void OnPaint(PaintEventArgs e)
        {
            Rebuild(e.Graphics);
            base.OnPaint(e);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Invalidate();
        }

        void RaiseTransform()
        {
            Transform?.Invoke(this, new TransformEventArgs());
            Invalidate();
        }

        string OnPointValue(ZedGraphControl sender, GraphPane pane, CurveItem curve, int iPt)
        {
            if (!curveIndex.TryGetValue(curve, out var gi)) return null;
            var pt = curve.Points[iPt];
            var s = ChartGroups[gi[0]].ChartData.SeriesList[gi[1]];
            var e = new ShowTooltipEventArgs(gi[0], gi[1], iPt, (s.TooltipTextLegend ?? s.Label) + " : (" + pt.X.ToString("G6") + "," + pt.Y.ToString("G6") + ")");
            ShowTooltip?.Invoke(this, e);
            return e.TooltipText;
        }

        /// <summary>Fills the ZedGraph pane from the C1 model and works out the scales.</summary>
        void Rebuild(Graphics g = null)
        {
            var pane = GraphPane;
            pane.CurveList.Clear();
            pane.GraphObjList.Clear();
            curveIndex.Clear();

            pane.Title.Text = Header.Text;
            pane.Title.IsVisible = Header.Visible && Header.Text.Length > 0;
            pane.Legend.IsVisible = Legend.Visible;
            pane.Legend.Position = Legend.Compass == CompassEnum.South ? LegendPos.Bottom : LegendPos.Right;
            pane.Fill = new Fill(BackColor);
            pane.Chart.Fill = new Fill(ChartArea.PlotArea.BackColor.IsEmpty ? Color.White : ChartArea.PlotArea.BackColor);
            if (pane.ZoomStack.IsEmpty)
            {
                ChartArea.AxisX.Apply(pane.XAxis);
                ChartArea.AxisY.Apply(pane.YAxis);
                ChartArea.AxisY2.Apply(pane.Y2Axis);
            }

            foreach (var zone in ChartArea.PlotArea.AlarmZones)
            {
                if (!zone.Visible) continue;
                int n = Math.Min(zone.PolygonData.X.Count, zone.PolygonData.Y.Count);
                var pts = Enumerable.Range(0, n).Select(i => new PointD(zone.PolygonData.X[i], zone.PolygonData.Y[i])).ToArray();
                var obj = new PolyObj(pts, Color.Transparent, zone.BackColor) { IsClosedFigure = true };
                obj.Location.CoordinateFrame = CoordType.AxisXYScale;
                obj.ZOrder = ZOrder.E_BehindCurves;
                obj.IsClippedToChartRect = true;
                pane.GraphObjList.Add(obj);
            }

            for (int gi = 0; gi < ChartGroups.Count; gi++)
            {
                var group = ChartGroups[gi];
                if (!group.Visible) continue;
                var list = group.ChartData.SeriesList;
                for (int si = 0; si < list.Count; si++)
                {
                    var s = list[si];
                    if (!s.Display) continue;
                    int n = s.PointData.Length;
                    var points = new PointPairList();
                    for (int i = 0; i < n; i++) points.Add(s.X.Values[i], s.Y.Values[i]);
                    var curve = pane.AddCurve(s.Label, points, s.LineStyle.Color, Symbol(s.SymbolStyle.Shape));
                    curve.Line.Width = Math.Max(1, s.LineStyle.Thickness);
                    curve.Line.IsVisible = s.LineStyle.Thickness > 0;
                    curve.Line.Style = Dash(s.LineStyle.Pattern);
                    curve.Symbol.Size = s.SymbolStyle.Size;
                    curve.Symbol.Border.Color = s.SymbolStyle.Color;
                    curve.Symbol.Fill = new Fill(s.SymbolStyle.Color);
                    curve.Label.IsVisible = !string.IsNullOrEmpty(s.Label) && (curve.Line.IsVisible || s.SymbolStyle.Shape != SymbolShapeEnum.None);
                    curveIndex[curve] = new[] { gi, si };
                }
            }

            foreach (var label in ChartLabels.LabelsCollection)
            {
                if (!label.Visible) continue;
                double x, y;
                var d = label.AttachMethodData;
                if (d.GroupIndex < 0 || d.GroupIndex >= ChartGroups.Count) continue;
                var list = ChartGroups[d.GroupIndex].ChartData.SeriesList;
                if (d.SeriesIndex < 0 || d.SeriesIndex >= list.Count || d.PointIndex < 0 || d.PointIndex >= list[d.SeriesIndex].PointData.Length) continue;
                x = list[d.SeriesIndex].X.Values[d.PointIndex];
                y = list[d.SeriesIndex].Y.Values[d.PointIndex];
                Align(label.Compass, out var h, out var v);
                var text = new TextObj(label.Text, x, y, CoordType.AxisXYScale, h, v);
                var fore = !label.Style.ForeColor.IsEmpty ? label.Style.ForeColor : ChartLabels.DefaultLabelStyle.ForeColor;
                var back = !label.Style.BackColor.IsEmpty ? label.Style.BackColor : ChartLabels.DefaultLabelStyle.BackColor;
                var font = label.Style.Font ?? ChartLabels.DefaultLabelStyle.Font;
                text.FontSpec.FontColor = fore;
                if (font != null) { text.FontSpec.Family = font.FontFamily.Name; text.FontSpec.Size = font.SizeInPoints * 1.5f; }
                text.FontSpec.Border.IsVisible = false;
                text.FontSpec.Fill = back.IsEmpty || back.A == 0 ? new Fill(Color.Transparent) { IsVisible = false } : new Fill(back);
                text.IsClippedToChartRect = true;
                pane.GraphObjList.Add(text);
            }

            if (g != null) pane.AxisChange(g); else pane.AxisChange();
        }

        static void Align(LabelCompassEnum c, out AlignH h, out AlignV v)
        {
            h = c == LabelCompassEnum.West ? AlignH.Right : AlignH.Center;
            v = c == LabelCompassEnum.South ? AlignV.Top : AlignV.Center;
        }

        static SymbolType Symbol(SymbolShapeEnum s) => s == SymbolShapeEnum.None ? SymbolType.None : SymbolType.Square;

        static DashStyle Dash(LinePatternEnum p) => p == LinePatternEnum.DashDot ? DashStyle.DashDot : DashStyle.Solid;
    }
}
