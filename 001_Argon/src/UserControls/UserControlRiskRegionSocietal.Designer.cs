namespace Argon.UserControls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Data;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;

    using Argon.Enumerations;
    using Argon.CalculatorDataStructures;
    using Argon.Forms;

    using Extreme.Numerics;
    using Extreme.Statistics;

    using C1.Win.C1Chart;
    using C1.Win.C1FlexGrid;

    public class UserControlRiskRegionSocietal : UserControl
    {
        #region Private Fields

        // flex grid constants
        const int ChartDataColumnIndexN = 0;
        const int ChartDataColumnIndexF = 1;
        const int ChartDataColumnIndexTargetNegligible = 2;
        const int ChartDataColumnIndexTargetIntolerable = 3;

        // strings
        private const string NegligibleText = "Negligible";
        private const string MinDisplayedNegligibleValue = " (< 1e-09)";
        private const string AlaraText = "ALARP Region";
        private const string IntolerableText = "Intolerable";

        // local attributes
        private int myGroupPopulationSize;
        private bool myBatchMode;

        // chart param attributes
        private int myMaxGroupNumberOfFatalities;
        private RiskStateEnum myGroupRiskStateEnum;

        // aesthetic attributes
        private readonly Color NegligibleColour = Color.PaleGreen;
        private readonly Color AlaraColour = Color.White;
        private readonly Color IntolerableColour = Color.LightSalmon;
        private ArgonCalculator myArgonCalculator;

        // interface attributes
        private bool myAllowChartImageExtract;

        // flex grid attributes
        private CellStyle myStyleNeglibleDouble;
        private CellStyle myStyleIntolerableDouble;

        // feedback to tabForce
        EventHandler myViewDesignCurve;

        #endregion

        #region Designer Fields

        private System.ComponentModel.IContainer components = null;
        private C1.Win.C1Chart.C1Chart chartGroupRisk;
        private System.Windows.Forms.Panel panel1;
        private DevComponents.DotNetBar.ButtonX buttonViewSocietalDesignCurve;
        private DevComponents.DotNetBar.LabelX labelWorstCaseAlarmZone;
        private System.Windows.Forms.Label label45;
        private C1.Win.C1Chart.C1Chart chartGroupDesignCurveTemp;
        private System.Windows.Forms.TabControl tabControlChartData;
        private System.Windows.Forms.TabPage tabPageChart;
        private System.Windows.Forms.TabPage tabPageData;
        private C1.Win.C1FlexGrid.C1FlexGrid c1FlexGrid1;

        #endregion

        /// <summary>
        /// On Viewing Design Curve
        /// </summary>
        [Browsable(false)]
        public EventHandler ViewDesignCurve
        {
            get
            {
                return myViewDesignCurve;
            }

            set
            {
                myViewDesignCurve = value;
            }
        }

        /// <summary>
        /// True to allow the user to double-click on the chart to see it in a larger form
        /// </summary>
        [Description("Allows the user to view Group Chart as an image in a separate form")]
        [DefaultValue(true)]
        public bool AllowChartImageExtract
        {
            get
            {
                return myAllowChartImageExtract;
            }

            set
            {
                myAllowChartImageExtract = value;
            }
        }

        /// <summary>
        /// Set the group population size of the structure
        /// </summary>
        [Browsable(false)]
        public int GroupPopulationSize
        {
            get
            {
                return myGroupPopulationSize;
            }
            set
            {
                myGroupPopulationSize = value;
                UpdateSocietalChartParameters(myGroupPopulationSize);
            }
        }

        /// <summary>
        /// Allow the Panel to access ArgonCalculator properties/methods.
        /// </summary>
        [Browsable(false)]
        public ArgonCalculator ArgonCalculator
        {
            get
            {
                return myArgonCalculator;
            }

            set
            {
                myArgonCalculator = value;
            }

        }

        /// <summary>
        /// If true, ArgonCalculator is operating in Batch mode
        /// </summary>
        [Description("Determines mode of operation for the Argon Calculator (Batch or Single)")]
        [DefaultValue(false)]
        public bool BatchMode
        {
            get
            {
                return myBatchMode;
            }
            set
            {
                myBatchMode = value;

                if (myBatchMode == true)
                {
                    chartGroupRisk.ChartArea.AxisX.TooltipText = string.Empty;
                    chartGroupRisk.ChartArea.AxisY.TooltipText = string.Empty;
                    chartGroupRisk.ChartArea.AxisY2.TooltipText = string.Empty;
                    chartGroupRisk.Header.TooltipText = string.Empty;
                }
            }
        }

        /// <summary>
        /// Set the View Design Curve button visibility
        /// </summary>
        [Description("Shows \"View Design Curve\" in Control")]
        [DefaultValue(true)]
        public bool ShowViewDesignCurveButton
        {
            get { return buttonViewSocietalDesignCurve.Visible; }
            set { buttonViewSocietalDesignCurve.Visible = value; }
        }

        /// <summary>
        /// Societal Risk Chart
        /// </summary>
        [Browsable(false)]
        public C1Chart ChartGroupRisk
        {
            get
            {
                return chartGroupRisk;
            }
        }

        #region Initialise Tool

        /// <summary>
        /// UserControlRiskRegionSocietal Constructor
        /// </summary>
        public UserControlRiskRegionSocietal()
        {
            InitializeComponent();

            // null fields
            myArgonCalculator = null;
            myBatchMode = false;
            // assign default fields
            myMaxGroupNumberOfFatalities = 1;
            myGroupRiskStateEnum = RiskStateEnum.NotAssigned;

            // aesthetic attributes
            myAllowChartImageExtract = true;
            myViewDesignCurve = null;

            myStyleNeglibleDouble = null;
            myStyleIntolerableDouble = null;
        }

        /// <summary>
        /// Initialise the Societal Risk Tool
        /// </summary>
        /// <param name="ArgonCalculator">the ArgonCalculator</param>
        public void Initialise(ArgonCalculator ArgonCalculator)
        {
            myArgonCalculator = ArgonCalculator;

            InitialiseFlexGrid();
            InitialiseChartDataColumns();
            InitialiseCellStyles();
        }

        #endregion

        #region Control and Grid Initialisation

        private void InitialiseFlexGrid()
        {
            c1FlexGrid1.AllowSorting = AllowSortingEnum.SingleColumn;
            c1FlexGrid1.AllowResizing = AllowResizingEnum.Columns;
            c1FlexGrid1.AllowEditing = false;
            c1FlexGrid1.AllowDragging = AllowDraggingEnum.None;
            c1FlexGrid1.AllowMerging = AllowMergingEnum.None;
            c1FlexGrid1.AllowAddNew = false;
            c1FlexGrid1.AllowDelete = false;
        }

        /// <summary>
        /// Initialise cell styles.
        /// </summary>
        private void InitialiseCellStyles()
        {
            myStyleNeglibleDouble = c1FlexGrid1.Styles.Add("NegligibleCellStyleDouble");
            myStyleNeglibleDouble.BackColor = Color.LightGreen;
            myStyleNeglibleDouble.TextAlign = TextAlignEnum.CenterCenter;
            myStyleNeglibleDouble.Format = "#.###e+0";

            myStyleIntolerableDouble = c1FlexGrid1.Styles.Add("IntolerableCellStyleDouble");
            myStyleIntolerableDouble.BackColor = Color.LightPink;
            myStyleIntolerableDouble.TextAlign = TextAlignEnum.CenterCenter;
            myStyleIntolerableDouble.Format = "#.###e+0";
        }

        private void InitialiseChartDataColumns()
        {
            c1FlexGrid1.Rows[0].Height = 30;
            c1FlexGrid1.Cols[0].Caption = "N\r\n(Number of Fatalities)";
            c1FlexGrid1.Cols[1].Caption = "F\r\n(Freq. of N or more Fatalities)";
            c1FlexGrid1.Cols[2].Caption = "Target\r\n(Negligible)";
            c1FlexGrid1.Cols[3].Caption = "Target\r\n(Intolerable)";
        }

        #endregion

        #region GroupRisk Control Code

        /// <summary>
        /// ChartGroupRisk_DoubleClick. Societal Risk Chart Double Click Handler.
        /// This method will display the chart in a larger form.
        /// </summary>
        /// <param name="sender">sender control</param>
        /// <param name="e">mouse settings</param>
        private void chartGroupRisk_DoubleClick(object sender, EventArgs e)
        {
            if (myAllowChartImageExtract)
            {
                // chart title
                string chartTitle = "Societal Risk Chart "
                    + ": N = " + myGroupPopulationSize.ToString()
                    + " : Pfib = " + myArgonCalculator.ProbabilityFibrillation.ToString("#.##e+0");

                // show the chart in a larger form
                FormGroupRiskCurve formGroupRiskCurve = new FormGroupRiskCurve(chartGroupRisk.GetImage(), chartTitle);
                formGroupRiskCurve.ShowDialog();
            }
        }

        /// <summary>
        /// Send me a population size and I'll prepare the graph for you!
        /// </summary>
        /// <param name="numPeople">population size of structure</param>
        private void UpdateSocietalChartParameters(int numPeople)
        {
            if (numPeople > 1)
            {
                if (numPeople > 100)
                {
                    myMaxGroupNumberOfFatalities = 1000;
                }
                else if (numPeople > 10)
                {
                    myMaxGroupNumberOfFatalities = 100;
                }
                else
                {
                    myMaxGroupNumberOfFatalities = 10;
                }

                // draw limit lines and zones
                DrawLimitsLinesAndZones();
            }
            else
            {
                myMaxGroupNumberOfFatalities = 1;
            }
        }

        /// <summary>
        /// AddGroupRiskZoneLabelsToChart. Adds the group risk zone labels to the risk curve.
        /// </summary>
        /// <param name="dscoll">series to add labels to.</param>
        private void AddGroupRiskZoneLabelsToChart(ChartDataSeriesCollection dscoll)
        {
            ChartDataSeries invisibleSeries = dscoll.AddNewSeries();
            invisibleSeries.SymbolStyle.Shape = SymbolShapeEnum.None;
            invisibleSeries.LineStyle.Thickness = 0;
            invisibleSeries.LineStyle.Pattern = LinePatternEnum.DashDot;
            invisibleSeries.PointData.Length = 3;

            double axisXAdjustment;
            if (chartGroupRisk.ChartArea.AxisX.Max != 10)
            {
                axisXAdjustment = 10;
            }
            else
            {
                axisXAdjustment = 3;
            }

            double axisXValue = SocietalRisk.GetNegligibleValueForN(axisXAdjustment);
            double axisMinX = chartGroupRisk.ChartArea.AxisX.Min;
            double axisMinY = chartGroupRisk.ChartArea.AxisY.Min;
            double axisMaxX = chartGroupRisk.ChartArea.AxisX.Max;
            double axisMaxY = chartGroupRisk.ChartArea.AxisY.Max;

            invisibleSeries.X[0] = axisMinX;
            invisibleSeries.Y[0] = axisMinY;

            invisibleSeries.X[1] = axisXAdjustment;
            invisibleSeries.Y[1] = axisXValue;

            invisibleSeries.X[2] = axisMaxX;
            invisibleSeries.Y[2] = axisMaxY;

            ChartLabels curveLabels = chartGroupRisk.ChartLabels;

            curveLabels.DefaultLabelStyle.BackColor = chartGroupRisk.Style.BackColor;
            curveLabels.DefaultLabelStyle.ForeColor = Color.Gray;
            curveLabels.DefaultLabelStyle.Font = new System.Drawing.Font("Arial", 8f, FontStyle.Regular);

            C1.Win.C1Chart.Label labelNegligible = curveLabels.LabelsCollection.AddNewLabel();
            labelNegligible.Text = NegligibleText;
            labelNegligible.Style.BackColor = Color.Transparent;
            labelNegligible.AttachMethod = AttachMethodEnum.DataIndex;
            labelNegligible.AttachMethodData.GroupIndex = 0;
            labelNegligible.AttachMethodData.SeriesIndex = 1;
            labelNegligible.AttachMethodData.PointIndex = 0;
            labelNegligible.Compass = LabelCompassEnum.West;
            labelNegligible.Visible = true;

            C1.Win.C1Chart.Label labelAlara = curveLabels.LabelsCollection.AddNewLabel();
            labelAlara.Text = AlaraText;
            labelAlara.Style.BackColor = Color.Transparent;
            labelAlara.AttachMethod = AttachMethodEnum.DataIndex;
            labelAlara.AttachMethodData.GroupIndex = 0;
            labelAlara.AttachMethodData.SeriesIndex = 1;
            labelAlara.AttachMethodData.PointIndex = 1;
            labelAlara.Compass = LabelCompassEnum.West;
            labelAlara.Visible = true;

            C1.Win.C1Chart.Label labelIntolerable = curveLabels.LabelsCollection.AddNewLabel();
            labelIntolerable.Text = IntolerableText;
            labelIntolerable.Style.BackColor = Color.Transparent;
            labelIntolerable.AttachMethod = AttachMethodEnum.DataIndex;
            labelIntolerable.AttachMethodData.GroupIndex = 0;
            labelIntolerable.AttachMethodData.SeriesIndex = 1;
            labelIntolerable.AttachMethodData.PointIndex = 2;
            labelIntolerable.Compass = LabelCompassEnum.South;
            labelIntolerable.Visible = true;



        }

        /// <summary>
        /// UpdateGroupRiskChart. Update the group risk chart. Calculates risk status from data points and updates the graphs accordingly.
        /// </summary>
        /// <returns>risk status enum</returns>
        public RiskStateEnum UpdateGroupRiskChart()
        {
            // assign default initial value
            myGroupRiskStateEnum = RiskStateEnum.NotAssigned;

            // chart header
            chartGroupRisk.Header.Text = "Societal Fatality Risk, Population Size = " + myGroupPopulationSize.ToString();
            chartGroupRisk.Header.Visible = true;

            // series for group risk
            ChartDataSeriesCollection dscoll = chartGroupRisk.ChartGroups[0].ChartData.SeriesList;
            dscoll.Clear();

            ChartDataSeries seriesGroupRisk = dscoll.AddNewSeries();
            seriesGroupRisk.LineStyle.Color = Color.Black;
            seriesGroupRisk.SymbolStyle.Shape = SymbolShapeEnum.Box;
            seriesGroupRisk.SymbolStyle.Color = Color.Black;
            seriesGroupRisk.PointData.Length = myGroupPopulationSize;

            bool pointsVisible = AddGroupDataPointsToChart(seriesGroupRisk);

            // add the alara zone labels
            AddGroupRiskZoneLabelsToChart(dscoll);

            // update the stats for the risk curve
            if (myBatchMode)
            {
                myGroupRiskStateEnum = myArgonCalculator.DetermineGroupRiskStateBatch();
            }
            else
            {
                myGroupRiskStateEnum = myArgonCalculator.FatalityGroupRiskStateEnum;
            }

            // assign the label text for a given structure risk state
            AssignGroupRiskStatusLabelText(pointsVisible);
            UpdateDataPointGridView();


            return myGroupRiskStateEnum;
        }

        private void UpdateDataPointGridView()
        {
            if (myArgonCalculator.FatalityGroupFnCurveTargetLow != null && myArgonCalculator.FatalityGroupFnCurveTargetHigh != null)
            {
                c1FlexGrid1.Rows.RemoveRange(1, c1FlexGrid1.Rows.Count - 1);

                foreach (
                    SocietalAnalysisDataPoint dataPoint in
                        myArgonCalculator.GetSocietalAnalysisDataPoints(chartGroupRisk.ChartArea.AxisY.Min))
                {

                    if (dataPoint.IsComplete())
                    {
                        Row newRow = c1FlexGrid1.Rows.Add();
                        c1FlexGrid1[newRow.Index, ChartDataColumnIndexN] = dataPoint.NumberOfFatalities.Value;
                        c1FlexGrid1[newRow.Index, ChartDataColumnIndexF] = dataPoint.FrequencyOfNOrMoreFatalities.Value;
                        c1FlexGrid1[newRow.Index, ChartDataColumnIndexTargetNegligible] = dataPoint.TargetNegligible.Value;
                        c1FlexGrid1[newRow.Index, ChartDataColumnIndexTargetIntolerable] = dataPoint.TargetIntolerable.Value;

                        if (dataPoint.FrequencyOfNOrMoreFatalities.Value < dataPoint.TargetNegligible.Value)
                        {
                            CellRange cellrange = c1FlexGrid1.GetCellRange(newRow.Index, 1);
                            cellrange.Style = myStyleNeglibleDouble;
                        }
                        else if (dataPoint.FrequencyOfNOrMoreFatalities.Value >= dataPoint.TargetIntolerable.Value)
                        {
                            CellRange cellrange = c1FlexGrid1.GetCellRange(newRow.Index, 1);
                            cellrange.Style = myStyleIntolerableDouble;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Add's the group data points to a given curve.
        /// </summary>
        /// <param name="dataSeries">series to add data points to</param>
        private bool AddGroupDataPointsToChart(ChartDataSeries dataSeries)
        {
            bool pointsVisible = false;

            if (myArgonCalculator.FatalityGroupFnCurveDataX != null && myArgonCalculator.FatalityGroupFnCurveDataY != null)
            {
                dataSeries.X.CopyDataIn(myArgonCalculator.FatalityGroupFnCurveDataX);
                dataSeries.Y.CopyDataIn(myArgonCalculator.FatalityGroupFnCurveDataY);

                if (myArgonCalculator.FatalityGroupFnCurveDataY[0] >= 1e-9)
                {
                    pointsVisible = true;
                }
            }

            return pointsVisible;
        }

        /// <summary>
        /// Draws the limit lines and the zones of the worst case and extreme societal risk curve.
        /// </summary>
        private void DrawLimitsLinesAndZones()
        {
            // 1. Draw lines for the limits of the worst case 
            ChartDataSeriesCollection dscoll2 = chartGroupRisk.ChartGroups[1].ChartData.SeriesList;
            dscoll2.Clear();

            ChartDataSeries worstCaseNegligibleLine = dscoll2.AddNewSeries();
            ChartDataSeries worstCaseIntolerableLine = dscoll2.AddNewSeries();

            worstCaseNegligibleLine.LineStyle.Color = Color.Green;
            worstCaseNegligibleLine.SymbolStyle.Shape = SymbolShapeEnum.None;
            worstCaseIntolerableLine.LineStyle.Color = Color.Red;
            worstCaseIntolerableLine.SymbolStyle.Shape = SymbolShapeEnum.None;

            worstCaseNegligibleLine.PointData.Length = 2;
            worstCaseIntolerableLine.PointData.Length = 2;

            worstCaseNegligibleLine.X[0] = 1d;
            worstCaseNegligibleLine.Y[0] = 3.1623e-5;
            worstCaseNegligibleLine.X[1] = 1000d;
            worstCaseNegligibleLine.Y[1] = 1e-9;

            worstCaseIntolerableLine.X[0] = 1d;
            worstCaseIntolerableLine.Y[0] = 3.1623e-3;
            worstCaseIntolerableLine.X[1] = 1000d;
            worstCaseIntolerableLine.Y[1] = 1e-7;

            // 2. Draw zones for the VERY limit plot
            // first we must ensure that the size of the plot itself remains constant (x and y values).
            chartGroupRisk.ChartArea.AxisX.Min = 1;
            chartGroupRisk.ChartArea.AxisX.Max = myMaxGroupNumberOfFatalities;

            // clear the alarm zone collection
            AlarmZonesCollection alarmZonesCollection = chartGroupRisk.ChartArea.PlotArea.AlarmZones;
            alarmZonesCollection.Clear();

            // add the negligible zone
            AlarmZone NegligibleAlarmZone = alarmZonesCollection.AddNewZone();
            NegligibleAlarmZone.BackColor = System.Drawing.Color.FromArgb(100, NegligibleColour);
            NegligibleAlarmZone.Shape = AlarmZoneShapeEnum.Polygon;
            NegligibleAlarmZone.PolygonData.PolygonSource = PolygonSourceEnum.Manual;
            NegligibleAlarmZone.PolygonData.X.Add(1);
            NegligibleAlarmZone.PolygonData.X.Add(1);
            NegligibleAlarmZone.PolygonData.X.Add(1001);
            NegligibleAlarmZone.PolygonData.Y.Add(1e-9);
            NegligibleAlarmZone.PolygonData.Y.Add(3.1623e-5);
            NegligibleAlarmZone.PolygonData.Y.Add(1e-9);
            NegligibleAlarmZone.Name = NegligibleText;
            NegligibleAlarmZone.Visible = true;

            // add the intolerable zone
            AlarmZone IntolerableAlarmZone = alarmZonesCollection.AddNewZone();
            IntolerableAlarmZone.BackColor = System.Drawing.Color.FromArgb(100, IntolerableColour);
            IntolerableAlarmZone.Shape = AlarmZoneShapeEnum.Polygon;
            IntolerableAlarmZone.PolygonData.PolygonSource = PolygonSourceEnum.Manual;
            IntolerableAlarmZone.PolygonData.X.Add(1);
            IntolerableAlarmZone.PolygonData.X.Add(1);
            IntolerableAlarmZone.PolygonData.X.Add(1000d);
            IntolerableAlarmZone.PolygonData.X.Add(1000d);
            IntolerableAlarmZone.PolygonData.Y.Add(3.1623e-3);
            IntolerableAlarmZone.PolygonData.Y.Add(100);
            IntolerableAlarmZone.PolygonData.Y.Add(100);
            IntolerableAlarmZone.PolygonData.Y.Add(1e-7);
            IntolerableAlarmZone.Name = IntolerableText;
            IntolerableAlarmZone.Visible = true;

            // refresh the curve
            chartGroupRisk.Refresh();
        }

        /// <summary>
        /// AssignGroupRiskStatusLabelText
        /// </summary>
        private void AssignGroupRiskStatusLabelText(bool pointsvisible)
        {
            switch (myGroupRiskStateEnum)
            {
                case RiskStateEnum.Negligible:
                    {
                        labelWorstCaseAlarmZone.BackColor = NegligibleColour;
                        labelWorstCaseAlarmZone.Text = NegligibleText;
                        labelWorstCaseAlarmZone.ForeColor = Color.Black;

                        if (!pointsvisible)
                        {
                            labelWorstCaseAlarmZone.Text += MinDisplayedNegligibleValue;
                        }


                        buttonViewSocietalDesignCurve.Enabled = true;
                        break;
                    }

                case RiskStateEnum.ALARP:
                    {
                        labelWorstCaseAlarmZone.BackColor = AlaraColour;
                        labelWorstCaseAlarmZone.ForeColor = Color.Black;
                        labelWorstCaseAlarmZone.Text = AlaraText;
                        buttonViewSocietalDesignCurve.Enabled = false;
                        break;
                    }

                case RiskStateEnum.Intolerable:
                    {
                        labelWorstCaseAlarmZone.BackColor = Color.Red;
                        labelWorstCaseAlarmZone.ForeColor = Color.White;
                        labelWorstCaseAlarmZone.Text = IntolerableText;
                        buttonViewSocietalDesignCurve.Enabled = false;
                        break;
                    }

                default:
                    {
                        buttonViewSocietalDesignCurve.Enabled = false;
                        break;
                    }
            }
        }

        #endregion

        #region Controls Handler

        private void buttonViewSocietalDesignCurve_Click(object sender, EventArgs e)
        {
            if (myViewDesignCurve != null)
            {
                myViewDesignCurve.Invoke(myArgonCalculator, new EventArgs());
            }
        }
        #endregion

        private void c1FlexGrid1_KeyUp(object sender, KeyEventArgs e)
        {
            // Ctrl+C = Copy
            if (e.Control && e.KeyCode == Keys.C)
            {
                c1FlexGrid1.Copy();
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControlRiskRegionSocietal));
            this.chartGroupRisk = new C1.Win.C1Chart.C1Chart();
            this.panel1 = new System.Windows.Forms.Panel();
            this.buttonViewSocietalDesignCurve = new DevComponents.DotNetBar.ButtonX();
            this.labelWorstCaseAlarmZone = new DevComponents.DotNetBar.LabelX();
            this.label45 = new System.Windows.Forms.Label();
            this.chartGroupDesignCurveTemp = new C1.Win.C1Chart.C1Chart();
            this.tabControlChartData = new System.Windows.Forms.TabControl();
            this.tabPageChart = new System.Windows.Forms.TabPage();
            this.tabPageData = new System.Windows.Forms.TabPage();
            this.c1FlexGrid1 = new C1.Win.C1FlexGrid.C1FlexGrid();
            ((System.ComponentModel.ISupportInitialize)(this.chartGroupRisk)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chartGroupDesignCurveTemp)).BeginInit();
            this.tabControlChartData.SuspendLayout();
            this.tabPageChart.SuspendLayout();
            this.tabPageData.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.c1FlexGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // chartGroupRisk
            // 
            this.chartGroupRisk.BackColor = System.Drawing.Color.White;
            this.chartGroupRisk.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chartGroupRisk.Location = new System.Drawing.Point(3, 3);
            this.chartGroupRisk.Name = "chartGroupRisk";
            this.chartGroupRisk.PropBag = resources.GetString("chartGroupRisk.PropBag");
            this.chartGroupRisk.Size = new System.Drawing.Size(604, 266);
            this.chartGroupRisk.TabIndex = 121;
            this.chartGroupRisk.ToolTip.Enabled = true;
            this.chartGroupRisk.ToolTip.PlotElement = C1.Win.C1Chart.PlotElementEnum.Points;
            this.chartGroupRisk.DoubleClick += new System.EventHandler(this.chartGroupRisk_DoubleClick);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.buttonViewSocietalDesignCurve);
            this.panel1.Controls.Add(this.labelWorstCaseAlarmZone);
            this.panel1.Controls.Add(this.label45);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 298);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(618, 52);
            this.panel1.TabIndex = 122;
            // 
            // buttonViewSocietalDesignCurve
            // 
            this.buttonViewSocietalDesignCurve.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.buttonViewSocietalDesignCurve.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonViewSocietalDesignCurve.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.buttonViewSocietalDesignCurve.Enabled = false;
            this.buttonViewSocietalDesignCurve.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonViewSocietalDesignCurve.Location = new System.Drawing.Point(459, 14);
            this.buttonViewSocietalDesignCurve.Name = "buttonViewSocietalDesignCurve";
            this.buttonViewSocietalDesignCurve.Size = new System.Drawing.Size(137, 23);
            this.buttonViewSocietalDesignCurve.TabIndex = 127;
            this.buttonViewSocietalDesignCurve.Text = "View Design Curve";
            this.buttonViewSocietalDesignCurve.Click += new System.EventHandler(this.buttonViewSocietalDesignCurve_Click);
            // 
            // labelWorstCaseAlarmZone
            // 
            this.labelWorstCaseAlarmZone.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.labelWorstCaseAlarmZone.BackColor = System.Drawing.Color.PaleGreen;
            this.labelWorstCaseAlarmZone.BackgroundStyle.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.labelWorstCaseAlarmZone.BackgroundStyle.BorderBottomWidth = 1;
            this.labelWorstCaseAlarmZone.BackgroundStyle.BorderColor = System.Drawing.Color.Black;
            this.labelWorstCaseAlarmZone.BackgroundStyle.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.labelWorstCaseAlarmZone.BackgroundStyle.BorderLeftWidth = 1;
            this.labelWorstCaseAlarmZone.BackgroundStyle.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.labelWorstCaseAlarmZone.BackgroundStyle.BorderRightWidth = 1;
            this.labelWorstCaseAlarmZone.BackgroundStyle.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.labelWorstCaseAlarmZone.BackgroundStyle.BorderTopWidth = 1;
            this.labelWorstCaseAlarmZone.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelWorstCaseAlarmZone.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelWorstCaseAlarmZone.ForeColor = System.Drawing.Color.Black;
            this.labelWorstCaseAlarmZone.Location = new System.Drawing.Point(130, 14);
            this.labelWorstCaseAlarmZone.Name = "labelWorstCaseAlarmZone";
            this.labelWorstCaseAlarmZone.Size = new System.Drawing.Size(323, 23);
            this.labelWorstCaseAlarmZone.TabIndex = 126;
            this.labelWorstCaseAlarmZone.Text = "Negligible";
            this.labelWorstCaseAlarmZone.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // label45
            // 
            this.label45.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label45.AutoSize = true;
            this.label45.Location = new System.Drawing.Point(22, 20);
            this.label45.Name = "label45";
            this.label45.Size = new System.Drawing.Size(96, 13);
            this.label45.TabIndex = 125;
            this.label45.Text = "Worst Case Zone :";
            // 
            // chartGroupDesignCurveTemp
            // 
            this.chartGroupDesignCurveTemp.BackColor = System.Drawing.Color.White;
            this.chartGroupDesignCurveTemp.Location = new System.Drawing.Point(25, 22);
            this.chartGroupDesignCurveTemp.Name = "chartGroupDesignCurveTemp";
            this.chartGroupDesignCurveTemp.PropBag = resources.GetString("chartGroupDesignCurveTemp.PropBag");
            this.chartGroupDesignCurveTemp.Size = new System.Drawing.Size(143, 83);
            this.chartGroupDesignCurveTemp.TabIndex = 123;
            this.chartGroupDesignCurveTemp.ToolTip.Enabled = true;
            this.chartGroupDesignCurveTemp.ToolTip.PlotElement = C1.Win.C1Chart.PlotElementEnum.Points;
            this.chartGroupDesignCurveTemp.Visible = false;
            // 
            // tabControlChartData
            // 
            this.tabControlChartData.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.tabControlChartData.Controls.Add(this.tabPageChart);
            this.tabControlChartData.Controls.Add(this.tabPageData);
            this.tabControlChartData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlChartData.HotTrack = true;
            this.tabControlChartData.Location = new System.Drawing.Point(0, 0);
            this.tabControlChartData.Multiline = true;
            this.tabControlChartData.Name = "tabControlChartData";
            this.tabControlChartData.SelectedIndex = 0;
            this.tabControlChartData.Size = new System.Drawing.Size(618, 298);
            this.tabControlChartData.TabIndex = 124;
            // 
            // tabPageChart
            // 
            this.tabPageChart.Controls.Add(this.chartGroupRisk);
            this.tabPageChart.Location = new System.Drawing.Point(4, 4);
            this.tabPageChart.Name = "tabPageChart";
            this.tabPageChart.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageChart.Size = new System.Drawing.Size(610, 272);
            this.tabPageChart.TabIndex = 0;
            this.tabPageChart.Text = "Chart";
            this.tabPageChart.UseVisualStyleBackColor = true;
            // 
            // tabPageData
            // 
            this.tabPageData.Controls.Add(this.c1FlexGrid1);
            this.tabPageData.Location = new System.Drawing.Point(4, 4);
            this.tabPageData.Name = "tabPageData";
            this.tabPageData.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageData.Size = new System.Drawing.Size(610, 272);
            this.tabPageData.TabIndex = 1;
            this.tabPageData.Text = "Data Points";
            this.tabPageData.UseVisualStyleBackColor = true;
            // 
            // c1FlexGrid1
            // 
            this.c1FlexGrid1.AllowDragging = C1.Win.C1FlexGrid.AllowDraggingEnum.None;
            this.c1FlexGrid1.BackColor = System.Drawing.Color.White;
            this.c1FlexGrid1.ColumnInfo = resources.GetString("c1FlexGrid1.ColumnInfo");
            this.c1FlexGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.c1FlexGrid1.ExtendLastCol = true;
            this.c1FlexGrid1.Location = new System.Drawing.Point(3, 3);
            this.c1FlexGrid1.Name = "c1FlexGrid1";
            this.c1FlexGrid1.Rows.Count = 2;
            this.c1FlexGrid1.Rows.DefaultSize = 19;
            this.c1FlexGrid1.Size = new System.Drawing.Size(604, 266);
            this.c1FlexGrid1.StyleInfo = resources.GetString("c1FlexGrid1.StyleInfo");
            this.c1FlexGrid1.TabIndex = 0;
            this.c1FlexGrid1.VisualStyle = C1.Win.C1FlexGrid.VisualStyle.System;
            this.c1FlexGrid1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.c1FlexGrid1_KeyUp);
            // 
            // UserControlRiskRegionSocietal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.tabControlChartData);
            this.Controls.Add(this.chartGroupDesignCurveTemp);
            this.Controls.Add(this.panel1);
            this.Name = "UserControlRiskRegionSocietal";
            this.Size = new System.Drawing.Size(618, 350);
            ((System.ComponentModel.ISupportInitialize)(this.chartGroupRisk)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chartGroupDesignCurveTemp)).EndInit();
            this.tabControlChartData.ResumeLayout(false);
            this.tabPageChart.ResumeLayout(false);
            this.tabPageData.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.c1FlexGrid1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

    }
}
