/*
 * Runs the window that shows the Argon design curve data with standard and imported curves, and
 * searches on a background thread for the rational fit (a ratio of two polynomials) with the
 * lowest standard error. The constructor stores the design curve data and builds the x grid for
 * fitted values. Load sets up the panels, plots, and starts a thread that loads imported curves;
 * Shown then starts the curve fit thread. That thread tries numerator/denominator term pairs
 * through AssignCurveFitData, caches each ArgonCurveFit in myCurveFitData, and reports through
 * UpdateRationalCurveFit, which marshals to the UI thread to move the term selectors, replot and
 * write status text. myChangeRequiresRecordUpdate lets code set the term selectors without their
 * handlers replotting, and closing the form aborts both worker threads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using C1.Win.C1Chart;
using C1.Win.C1FlexGrid;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using DevComponents.Editors;
using Microsoft.VisualBasic;

using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics;
using Extreme.Mathematics.Curves;

using Argon.CalculatorDataStructures;
using Argon.Enumerations;
using Argon.Common;
using Argon.Common.ConfigurationFiles;
using Argon.DesignCurves.Utility;
using Argon.Common.GUIs.Utility;

namespace Argon.DesignCurves.Forms
{
    /// <summary>
    /// Represents the main form of the Argon Design Curve Calculator.
    /// </summary>
    public partial class FormDesignCurves : Form
    {
        #region MEMBER VARIBLES

        /// <summary>
        /// Design curve voltages, paired index by index with myTimeData; both go to
        /// PerformRationalFit as the measured data to fit. If either array is null the form opens
        /// in standard-curves-only mode.
        /// </summary>
        double[] myVoltageData;
        /// <summary>
        /// Design curve clearing times, the x values of the measured data; null together with
        /// myVoltageData turns off the design curve and all curve fitting.
        /// </summary>
        double[] myTimeData;
        /// <summary>
        /// Passed to every new ArgonCurveFit when the fit for a term pair is first created.
        /// </summary>
        int myNumberDataPoints;
        /// <summary>
        /// When true, Load shows the societal risk bar and fills its text boxes from myReportData,
        /// and the rational fit bar gives the societal container a fixed width of 150.
        /// </summary>
        bool mySocietalMode;

        /// <summary>The most recent hit test information relating
        /// to the mouse position. <BR/></summary>
        Point myChartDataPointHovered;

        /// <summary>Tracks whether or not the objects that shaow
        /// the record data have been amended manually or progmatically. <BR/></summary>
        bool myChangeRequiresRecordUpdate;


        /// <summary>Tracks whether or not the point on a chart has been
        /// determined. <BR/></summary>
        bool myChartDataPointDetermined;

        #region CURVE FITTING DEFINITIONS/DECLARATIONS

        /// <summary>
        /// Used as the contact frequency label when the report's time base mode is anything other
        /// than GatheringTimeDependent.
        /// </summary>
        readonly string ContactFrequencyTimeIndependentLabel = "Ave. Contacts / Year / Person";
        readonly string ContactFrequencyTimeDependentGatheringLabel = "Ave. Contacts / Hour / Person";
        readonly string ImportedCurveInstructionNodeText = "Click<i> Import Data</i> above to add curves";
        readonly string ArgonDesignCurveDataSeriesLabel = "Argon Design Curve";
        /// <summary>
        /// Palette of nine line colours held for plotted curves.
        /// </summary>
        readonly Color[] ChartLineColours = new Color[]
        {
            Color.RoyalBlue, Color.Green, Color.Olive, Color.Red, Color.DeepSkyBlue,
            Color.YellowGreen, Color.LightCoral, Color.Plum, Color.Turquoise
        };

        /// <summary><B>TRUE</B> if the curve analysis radio buttons are currently being processed.
        /// Subsequently the curve analysis calculations will not be processed or updated.</summary>
        bool myProcessCurveFitRadioButtons;


        /// <summary><B>TRUE</B> if the curve fitting should be aborted prior to its completion.</summary>
        bool myCancelCurveFit;

        /// <summary>
        /// Indicates if the form should be displayed/presented andor the size of the form should be determined.
        /// </summary>
        bool myActivated;

        /// <summary>
        /// Folder under the application data directory that holds imported curve data; Load creates
        /// it if it does not exist.
        /// </summary>
        string myImportedCurveDataDirectory;
        /// <summary>
        /// Largest term count tried for either numerator or denominator. Starts at 7 and is
        /// replaced from the CurveFitMaxTerms setting when design curve data is present; it bounds
        /// the search loops and the term selectors' maxima.
        /// </summary>
        int myMaxNumCurveFitTerms;

        /// <summary>The list of STANDARD clearing time curves created for curve fitting purposes<BR/></summary>
        CurveGroup myStandardCurveGroupEG0;

        /// <summary>The list of STANDARD clearing time curves available within the calculator<BR/></summary>
        List<StandardCurve> myListStandardCurvesOther;

        /// <summary>The list of STANDARD clearing time curves available within the calculator<BR/></summary>
        List<StandardCurve> myListStandardCurvesEG0;
        /// <summary>
        /// Curves filled from imported data files, kept apart from the two standard curve lists.
        /// </summary>
        List<StandardCurve> myListImportedCurves;

        /// <summary><B>TRUE</B> if the design curve data should be included as part of the plot <BR/></summary>
        bool myIncludeArgonDesignCurve;

        /// <summary>The thread that processes the clephant design curve curve fitting evaluation</summary>
        Thread myCurveFitThread;
        /// <summary>
        /// Runs LoadImportedCurves so that reading imported files does not block Load; FormClosing
        /// aborts it if it is still set.
        /// </summary>
        Thread myCalculatorImportedThread;

        /// <summary>
        /// The data for the Y Values used for input into the curve fitting results.
        /// </summary>
        double[] myCurveFitDataY;

        /// <summary>
        /// The data for the X Values used for input into the curve fitting results.
        /// Initially this is the full set of Clearing Times between 0.01 and 10.
        /// </summary>
        double[] myCurveFitDataX;

        /// <summary>Read/write storage for the RadioButtons associated with the Curve Fitting Results option.</summary>
        RadioButton[] myCurveFitResultRadioButtons;

        /// <summary>Read/write storage for the Clearing Time Magnitude Curve Fitting results data.</summary>
        ArgonCurveFit[,] myCurveFitData;

        /// <summary>
        /// The curve fit considered to be the "most optimal" and that will be used in subsequent reports/determinations.
        /// </summary>
        ArgonCurveFit myCurrentCurveFit;

        /// <summary>
        /// The data set that will be used to apply to Report Templates.
        /// </summary>
        Argon.Reports.ReportData myReportData;


        #endregion

        #endregion

        #region CONTROLS

        /// <summary>
        /// Designer-created controls follow; the form's logic reads and writes them directly.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private C1.Win.C1Chart.C1Chart chartDesignCurve;
        private System.Windows.Forms.Label labelContactFrequency;
        private System.Windows.Forms.TextBox txtContactFrequency;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtContactDuration;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtFaultFrequency;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtPopulationSize;
        private DevComponents.DotNetBar.Controls.WarningBox warningBox1;
        private System.Windows.Forms.TextBox txtVariableName;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.CheckBox checkBoxViewRationalCurveFit;
        private System.Windows.Forms.TextBox txtTrendLineFunctionRational;
        private DevComponents.DotNetBar.DotNetBarManager dotNetBarManager1;
        private DevComponents.DotNetBar.DockSite dockSite4;
        private DevComponents.DotNetBar.DockSite dockSite9;
        private DevComponents.DotNetBar.Bar bar2;
        private DevComponents.DotNetBar.PanelDockContainer panelDockContainer2;
        private DevComponents.DotNetBar.DockContainerItem dockContainerItem2;
        private DevComponents.DotNetBar.DockSite dockSite1;
        private DevComponents.DotNetBar.Bar bar1;
        private DevComponents.DotNetBar.PanelDockContainer panelDockContainer1;
        private DevComponents.DotNetBar.NavigationPane navigationPaneOtherStandardCurves;
        private DevComponents.DotNetBar.NavigationPanePanel navigationPanePanel2;
        private DevComponents.DotNetBar.ButtonItem buttonItemCurveFitting;
        private DevComponents.DotNetBar.DockContainerItem dockContainerItem1;
        private DevComponents.DotNetBar.DockSite dockSite2;
        private DevComponents.DotNetBar.DockSite dockSite3;
        private DevComponents.DotNetBar.DockSite dockSite5;
        private DevComponents.DotNetBar.DockSite dockSite6;
        private DevComponents.DotNetBar.DockSite dockSite7;
        private DevComponents.DotNetBar.DockSite dockSite8;
        private DevComponents.DotNetBar.Bar bar4;
        private DevComponents.DotNetBar.ButtonItem buttonItem1;
        private DevComponents.DotNetBar.ButtonItem buttonItemPrint;
        private DevComponents.DotNetBar.ButtonItem buttonItemPrintPreview;
        private DevComponents.DotNetBar.ButtonItem buttonExportChartData;
        private DevComponents.DotNetBar.ButtonItem buttonClose;
        private DevComponents.DotNetBar.DockContainerItem dockContainerItem4;
        private DevComponents.DotNetBar.LabelItem labelItem3;
        private DevComponents.DotNetBar.LabelItem labelTimeBase;
        private DevComponents.DotNetBar.LabelItem labelTimeBaseMode;
        private DevComponents.DotNetBar.Bar barSocietalRisk;
        private DevComponents.DotNetBar.PanelDockContainer panelDockContainer4;
        private DevComponents.DotNetBar.DockContainerItem dockContainerItemSocietalRisk;
        private DevComponents.DotNetBar.PanelDockContainer panelDockContainer5;
        private DevComponents.DotNetBar.DockContainerItem dockContainerItemRationalCurveFit;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label labelNumTermsDenom;
        private System.Windows.Forms.Label label9;
        private DevComponents.DotNetBar.Bar barRationalCurveFit;
        private System.Windows.Forms.Panel panelCurveFitVariableName;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private DevComponents.DotNetBar.NavigationPanePanel navigationPanePanelStandardCurvesEG0;
        private DevComponents.DotNetBar.ButtonItem buttonItemStandardCurvesEG0;
        private DevComponents.DotNetBar.NavigationPanePanel navigationPanePanel1;
        private DevComponents.DotNetBar.ButtonItem buttonItemOtherStandardCurves;
        private DevComponents.AdvTree.AdvTree advTreeStandardCurvesOther;
        private DevComponents.AdvTree.Node node1;
        private DevComponents.AdvTree.NodeConnector nodeConnector1;
        private DevComponents.DotNetBar.ElementStyle elementStyle1;
        private DevComponents.AdvTree.Node node2;
        private DevComponents.AdvTree.Node node3;
        private DevComponents.AdvTree.Node node4;
        private DevComponents.AdvTree.Node node8;
        private DevComponents.AdvTree.Node node9;
        private DevComponents.AdvTree.Node node10;
        private DevComponents.AdvTree.Node node11;
        private DevComponents.AdvTree.Node node12;
        private DevComponents.AdvTree.Node node14;
        private DevComponents.AdvTree.Node node15;
        private DevComponents.AdvTree.Node node16;
        private DevComponents.AdvTree.Node node17;
        private DevComponents.AdvTree.Node node18;
        private DevComponents.AdvTree.Node node19;
        private DevComponents.AdvTree.Node node20;
        private DevComponents.AdvTree.Node node5;
        private DevComponents.AdvTree.Node node6;
        private DevComponents.AdvTree.Node node7;
        private DevComponents.AdvTree.Node node13;
        private DevComponents.DotNetBar.ElementStyle elementStyle2;
        private DevComponents.DotNetBar.ElementStyle elementStyle3;
        private DevComponents.DotNetBar.ElementStyle elementStyle4;
        private DevComponents.DotNetBar.ElementStyle elementStyle5;
        private DevComponents.DotNetBar.ElementStyle elementStyle6;
        private System.Windows.Forms.ImageList imageListStandardCurves;
        private DevComponents.AdvTree.AdvTree advTreeStandardCurvesEG0;
        private DevComponents.DotNetBar.ElementStyle elementStyle7;
        private DevComponents.AdvTree.NodeConnector nodeConnector2;
        private DevComponents.DotNetBar.ElementStyle elementStyle8;
        private DevComponents.DotNetBar.ElementStyle elementStyle9;
        private DevComponents.DotNetBar.ElementStyle elementStyle10;
        private DevComponents.DotNetBar.ElementStyle elementStyle11;
        private DevComponents.DotNetBar.ElementStyle elementStyle12;
        private DevComponents.AdvTree.Node node21;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripCurveGroup;
        private System.Windows.Forms.ToolStripMenuItem clearAllToolStripMenuItem;
        private DevComponents.DotNetBar.NavigationPanePanel navigationPanePanel3;
        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        private DevComponents.AdvTree.AdvTree advTreeImportedCurves;
        private DevComponents.AdvTree.NodeConnector nodeConnector3;
        private DevComponents.DotNetBar.ElementStyle elementStyle13;
        private DevComponents.DotNetBar.ElementStyle elementStyle14;
        private DevComponents.DotNetBar.ElementStyle elementStyle15;
        private DevComponents.DotNetBar.ElementStyle elementStyle16;
        private DevComponents.DotNetBar.ElementStyle elementStyle17;
        private DevComponents.DotNetBar.ElementStyle elementStyle18;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripButtonImportData;
        private System.Windows.Forms.ToolStripButton toolStripButtonImportedRemoveAll;
        private DevComponents.DotNetBar.ButtonItem buttonItem2;
        private System.Drawing.Printing.PrintDocument printDocument1;
        private System.Windows.Forms.ToolStripMenuItem removeDataSetToolStripMenuItem;
        private System.Windows.Forms.CheckBox checkBoxShowDataPointSymbolsDesignCurve;
        private System.Windows.Forms.CheckBox checkBoxShowMinorGridlines;
        private System.Windows.Forms.ToolStrip toolStrip2;
        private System.Windows.Forms.CheckBox checkBoxShowDataPointSymbolsStdCurves;
        /// <summary>
        /// Numerator term count of the fit on display. Its ValueChanged handler replots only while
        /// myChangeRequiresRecordUpdate is true, so code that sets it clears that flag first.
        /// </summary>
        private System.Windows.Forms.NumericUpDown nudCurveFitNumerator;
        private Microsoft.VisualBasic.PowerPacks.ShapeContainer shapeContainer1;
        private Microsoft.VisualBasic.PowerPacks.LineShape lineShape1;
        /// <summary>
        /// Denominator term count of the fit on display; it pairs with nudCurveFitNumerator to
        /// index myCurveFitData as [numerator - 1, denominator - 1].
        /// </summary>
        private System.Windows.Forms.NumericUpDown nudCurveFitDenominator;
        private System.Windows.Forms.Panel panelCurveFitOptimalPending;
        private DevComponents.DotNetBar.Controls.ReflectionLabel reflectionLabel1;
        private DevComponents.DotNetBar.Controls.CircularProgress circularProgress1;
        /// <summary>
        /// Shows the optimal denominator term count; its Tag holds the same value as a boxed int,
        /// or null while a search is running.
        /// </summary>
        private System.Windows.Forms.TextBox txtOptRationalNumDenominator;
        /// <summary>
        /// Shows the optimal numerator term count; its Tag is a boxed int once the search finishes
        /// and null before that.
        /// </summary>
        private System.Windows.Forms.TextBox txtOptRationalNumNumerator;
        /// <summary>
        /// Result radio buttons; each may carry an ArgonCurveFit in its Tag, which
        /// CheckCurveFitRadioButtons compares with the selected term pair.
        /// </summary>
        private System.Windows.Forms.RadioButton radioButtonCurveFitResults6;
        private System.Windows.Forms.RadioButton radioButtonCurveFitResults5;
        private System.Windows.Forms.RadioButton radioButtonCurveFitResults4;
        private System.Windows.Forms.RadioButton radioButtonCurveFitResults3;
        private System.Windows.Forms.RadioButton radioButtonCurveFitResults2;
        private System.Windows.Forms.RadioButton radioButtonCurveFitResults1;
        private DevComponents.DotNetBar.PanelEx panelCurveFitResults;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.NumericUpDown nudCurveFitMaxTerms;
        private System.Windows.Forms.Panel panelCurveFitMaxTerms;
        private System.Windows.Forms.Button buttonCurveFitApplyMaxTerms;
        private DevComponents.DotNetBar.Controls.WarningBox warningBoxCurveFitInvalid;
        private DevComponents.DotNetBar.ButtonX buttonCancelCurveFit;
        private System.Windows.Forms.RichTextBox richTextBoxCurveFitStatus;
        private System.Windows.Forms.CheckBox checkBoxShowDataPointSymbolsCurveFit;
        private DevComponents.DotNetBar.ButtonX buttonCurveFitHelp;
        private DevComponents.DotNetBar.SuperTooltip superTooltipCurveFit;
        private System.Windows.Forms.ToolStripButton toolStripButtonHelp;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Read access to the EG-0 group of standard curves.
        /// </summary>
        public CurveGroup StandardCurveGroupEG0
        {
            // A non-null group here also makes FormClosing set DialogResult to OK.
            get { return myStandardCurveGroupEG0; }
        }

        #endregion


        #region CONSTRUCTORS

        /// <summary>
        /// Initalises the class.
        /// </summary>
        /// <param name="timeData">The clearing times of the Design Curve data.</param>
        /// <param name="voltageData">The voltages of the Design Curve data.</param>
        /// <param name="numDataPoints">The number of Design Curve data points.</param>
        /// <param name="societalMode">TRUE if the societal risk details are to be shown.</param>
        /// <param name="reportData">The data set used to apply to Report Templates.</param>
        /// <param name="standardCurveGroupEG0">The group of EG-0 standard curves.</param>
        public FormDesignCurves(
            double[] timeData, double[] voltageData, int numDataPoints,
            bool societalMode, Argon.Reports.ReportData reportData, CurveGroup standardCurveGroupEG0)
        {
            // Must run first so that the designer controls exist; nudCurveFitMaxTerms is read
            // below to size the fit cache.
            InitializeComponent();

            myVoltageData = voltageData;
            myTimeData = timeData;
            myNumberDataPoints = numDataPoints;
            mySocietalMode = societalMode;
            myReportData = reportData;
            myStandardCurveGroupEG0 = standardCurveGroupEG0;

            // Reset every tracking flag and thread reference. myChangeRequiresRecordUpdate stays
            // false until Load finishes, so selector changes made during setup do not replot.
            myChartDataPointHovered = new Point();
            myChartDataPointDetermined = false;
            myChangeRequiresRecordUpdate = false;
            myProcessCurveFitRadioButtons = false;
            myCancelCurveFit = false;
            myCurveFitThread = null;
            myCalculatorImportedThread = null;
            myCurveFitDataY = null;
            myCurrentCurveFit = null;
            // Default term limit, kept only when no design curve data is supplied; otherwise
            // InitialiseCurveFitStructures overwrites it.
            myMaxNumCurveFitTerms = 7;

            myCurveFitResultRadioButtons = null;
            // Square cache of fits, one slot per numerator/denominator pair, sized by the designer
            // maximum of nudCurveFitMaxTerms. Pair (3, 2) lives at [2, 1], so the term limit taken
            // from settings must not exceed that maximum.
            myCurveFitData = new ArgonCurveFit[(int)nudCurveFitMaxTerms.Maximum, (int)nudCurveFitMaxTerms.Maximum];

            // Without time or voltage data nothing can be fitted, so the x grid and the fit cache
            // are dropped and the design curve is left out of the plot.
            if (myTimeData == null || myVoltageData == null)
            {
                myIncludeArgonDesignCurve = false;
                myCurveFitDataX = null;
                myCurveFitData = null;
            }
            else
            {
                myIncludeArgonDesignCurve = true;

                List<double> plottedDesignCurveList = new List<double>();
                // Builds the x values at which fitted curves are evaluated, stepping by 0.01 from
                // 0.01 up to 10 seconds. This is finer than the input data, which steps by 0.1
                // above 0.1 seconds.
                for (double time = 0.01; time <= 10.0; time += 0.01)
                {
                    plottedDesignCurveList.Add(time);
                }
                // Copied into a fixed array because PerformRationalFit takes myCurveFitDataX as a
                // double array.
                myCurveFitDataX = new double[plottedDesignCurveList.Count];
                plottedDesignCurveList.CopyTo(myCurveFitDataX);
                // Runs only on this branch, so the term limit from settings applies only when
                // there is something to fit.
                InitialiseCurveFitStructures();
            }

            myListStandardCurvesOther = new List<StandardCurve>();
            myListStandardCurvesEG0 = new List<StandardCurve>();
            myListImportedCurves = new List<StandardCurve>();

            // Built from the application data directory with a Windows path separator; Load
            // creates the folder on demand.
            myImportedCurveDataDirectory = ArgonCalculator.AppDataDirectory + "\\ImportedCurveData";
            myActivated = true;
            // This is a static setting, so it turns off the cross-thread control access check for
            // every control in the process, not just this form.
            Control.CheckForIllegalCrossThreadCalls = false;
        }

        #endregion

        /// <summary>
        /// Initialises the curve fitting term limits from the application settings.
        /// </summary>
        private void InitialiseCurveFitStructures()
        {
            // Setting the selector value throws ArgumentOutOfRangeException if the stored setting
            // lies outside the range of nudCurveFitMaxTerms.
            myMaxNumCurveFitTerms = (int)Argon.Properties.Settings.Default.CurveFitMaxTerms;
            nudCurveFitMaxTerms.Value = myMaxNumCurveFitTerms;
            // Capping both term selectors at the same limit keeps any selected pair inside the
            // part of myCurveFitData the search fills.
            nudCurveFitNumerator.Maximum = myMaxNumCurveFitTerms;
            nudCurveFitDenominator.Maximum = myMaxNumCurveFitTerms;
        }


        #region FORM LOADING / CLOSING / DISPOSING Event Handlers

        /// <summary>
        /// Initialises the controls, the curve fitting notes and the plotted curves when the form is loaded.
        /// </summary>
        /// <param name="sender"><B>System.Object</B> - The object reference to the parent of the method.</param>
        /// <param name="e"><B>EventArgs</B> - Common arguments passed between event calls.</param>
        private void FormDesignCurve_Load(object sender, EventArgs e)
        {
            // Ensure that the PANEL is associated with the EG-0 curves
            buttonItemStandardCurvesEG0.Checked = true;

            // Imported curves are loaded from this folder later, so it is created before
            // LoadImportedCurves starts.
            if (!Directory.Exists(myImportedCurveDataDirectory))
            {
                Directory.CreateDirectory(myImportedCurveDataDirectory);
            }

            // The time base, export, symbol and curve fitting controls only make sense when the
            // design curve is plotted, so each is shown or hidden together here.
            if (myIncludeArgonDesignCurve)
            {
                // This panel is only visible when the Design Curve is plotted.
                labelTimeBase.Visible = true;
                labelTimeBaseMode.Visible = true;
                buttonExportChartData.Visible = true;
                checkBoxShowDataPointSymbolsDesignCurve.Visible = true;
                checkBoxShowDataPointSymbolsCurveFit.Visible = true;
                buttonItemCurveFitting.Visible = true;

                if (mySocietalMode)
                {
                    barSocietalRisk.Visible = true;
                    // Societal inputs come straight from the report data strings; they are display
                    // only at this point.
                    txtPopulationSize.Text = myReportData.CoincidenceGroupPopulationSize;
                    txtFaultFrequency.Text = myReportData.CoincidenceFaultFrequency;
                    txtContactDuration.Text = myReportData.CoincidenceContactDurationGroup;
                    txtContactFrequency.Text = myReportData.CoincidenceContactsPerPeriodGroup;
                }
                else
                {
                    barSocietalRisk.Visible = false;
                }

                // Only GatheringTimeDependent gets the per-hour label; every other mode is
                // labelled per year and time independent.
                if (myReportData.TimeBaseMode == TimeBaseModeEnum.GatheringTimeDependent)
                {
                    labelContactFrequency.Text = ContactFrequencyTimeDependentGatheringLabel;
                    labelTimeBaseMode.Text = "  Gathering - Time Dependent  ";
                }
                else
                {
                    labelContactFrequency.Text = ContactFrequencyTimeIndependentLabel;
                    labelTimeBaseMode.Text = "  Uniform - Time Independent  ";
                }
            }
            else
            {
                // Without design data the window is retitled, and the navigation pane is relaid
                // out once the curve fitting button is hidden.
                this.Text = "Standard Curves";
                labelTimeBase.Visible = false;
                labelTimeBaseMode.Visible = false;
                buttonExportChartData.Visible = false;
                checkBoxShowDataPointSymbolsDesignCurve.Visible = false;
                checkBoxShowDataPointSymbolsCurveFit.Visible = false;
                buttonItemCurveFitting.Visible = false;

                navigationPaneOtherStandardCurves.RecalcLayout();
            }

            // Introduction: Curve Fitting
            String INTRODUCTION_TEXT =
                "<br/>" +
                "<font size =\"+2\"><b>Introduction</b></font>" +
                "<br/>" +
                "<br/>" +
                "This utility attempts to determine a suitable curve fit to the Argon Design Curve data in the Rational " +
                "Form (ratio of 2 polynomials)." +
                "<br/>" +
                "<br/>" +
                "<font size =\"+2\"><b>Curve Data Point Resolution</b></font>" +
                "<br/>" +
                "<br/>" +
                "The original design curve data covers the following clearing time ranges" +
                "<br/> " + 
                "• 0.01 --> 0.1 seconds (in 0.01 second increments)" +
                "<br/> " +
                "• 0.1 --> 10 seconds (in 0.1 second increments)" +
                "<br/>" +
                "The fitted curve is plotted in the following clearing time range" +
                "<br/> " +
                "• 0.01 --> 10 seconds (in 0.01 second increments)" +
                "<br/>" +
                "Subsequently there may be some visible outliers (discontinuities) in the fitted curve data despite the observed standard " +
                "error being at a minimum." +
                "<br/>" +
                "Therefore it is always recommended to apply a visual inspection " +
                "before utilising any fitted curve." +
                "<br/>" +
                "<br/>" +
                "<br/>" +
                "<font size =\"+2\"><b>Fitted Curve Equation</b></font>" +
                "<br/>" +
                "<br/>" +
                "The equation for the fitted curve is displayed at the bottom of the window. The " +
                "x-variable identified in the equation can be specified as required in order to " +
                "facilitate easy integration into third party applications (e.g. Microsoft Excel, etc.)." 
                ;
            // Puts the introduction notes into the super tooltip on the curve fit help button;
            // buttonCurveFitHelp_Click shows it on demand.
            SuperTooltipInfo superTooltipInfo = new SuperTooltipInfo("<font size =\"+4\">Curve Fitting Notes</font>",
                string.Empty, INTRODUCTION_TEXT, null, null, eTooltipColor.Lavender);
            superTooltipCurveFit.SetSuperTooltip(buttonCurveFitHelp, superTooltipInfo);


            // Plots first, then fills both standard curve trees on the UI thread. Imported curves
            // follow on a separate thread, so they may appear after the form is showing.
            PlotDesignCurve(false);
            LoadStandardCurvesOther();
            LoadStandardCurvesEg0();

            // A fresh thread is created on every load; FormClosing aborts it if it is still
            // referenced.
            myCalculatorImportedThread = new Thread(LoadImportedCurves);
            myCalculatorImportedThread.Start();


            this.Refresh();
            // From here on, user changes to the term selectors trigger a replot and a radio button
            // sync.
            myChangeRequiresRecordUpdate = true;

            // Set up Print Document Event Handler (to actually print the report)
            printDocument1.PrintPage += new PrintPageEventHandler(printDocument1_PrintPage);
        }

        /// <summary>
        /// Ensures that evaluation and determination of the curve fit associated with the Design Curves is triggered.
        /// </summary>
        /// <param name="sender"><B>System.Object</B> - The object reference to the parent of the method.</param>
        /// <param name="e"><B>EventArgs</B> - Common arguments passed between event calls.</param>
        private void FormCurveFit_Shown(object sender, EventArgs e)
        {
            // Runs after the window is visible, so the progress spinner and status text are seen
            // while the background search runs. It does nothing when there is no design curve.
            StartCurveFitEvaluation();
        }

        /// <summary>
        /// Closes the Design Curves window.
        /// </summary>
        /// <param name="sender"><B>System.Object</B> - The object that is the parent of the associated method.</param>
        /// <param name="e"><B>EventArgs</B> - Common arguments passed between event calls.</param>
        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Executes a number of shutdown procedures when the Curve Fitting window is closed.
        /// </summary>
        /// <param name="sender"><B>System.Object</B> - The object that is the parent of the associated method.</param>
        /// <param name="e"><B>EventArgs</B> - Common arguments passed between event calls.</param>
        private void FormCurveFit_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Both workers write to the form's controls, so they are stopped before the form goes
            // away.
            KillCurveFitThread();
            if(myCalculatorImportedThread != null)
            {
                myCalculatorImportedThread.Abort();
                myCalculatorImportedThread = null;
            }
            // A non-null EG-0 group makes the form return OK to a caller that showed it modally,
            // whatever button closed it.
            if (myStandardCurveGroupEG0 != null)
            {
                DialogResult = DialogResult.OK;
            }
        }

        private void buttonCurveFitHelp_Click(object sender, EventArgs e)
        {
            // Shows the curve fitting notes tooltip set up in Load, anchored to the help button.
            superTooltipCurveFit.ShowTooltip(sender);
        }

        /// <summary>
        /// Aborts the fit worker if one is referenced and clears the reference. It is also called
        /// from the completion branch of UpdateRationalCurveFit when a search ends or is cancelled.
        /// </summary>
        private void KillCurveFitThread()
        {
            if (myCurveFitThread != null)
            {
                myCurveFitThread.Abort();
                myCurveFitThread = null;
            }
        }

        /// <summary>
        /// Shows the rational fit bar and enables the variable name panel only while the rational
        /// fit view is checked. The societal bar is narrowed to 150 and both bars plus the bottom
        /// dock site are relaid out, so the two bars share the bottom dock.
        /// </summary>
        private void DetermineVisibilityOfCurveFitItems(bool selectPolyTab, bool selectRationalTab)
        {
            if (checkBoxViewRationalCurveFit.Checked)
            {
                panelCurveFitVariableName.Enabled = true;
                barRationalCurveFit.Visible = checkBoxViewRationalCurveFit.Checked;
                if (mySocietalMode)
                {
                    dockContainerItemSocietalRisk.Width = 150;
                }
                barRationalCurveFit.RecalcLayout();
                if (mySocietalMode)
                {
                    barSocietalRisk.RecalcLayout();
                }
                dotNetBarManager1.BottomDockSite.PerformLayout();
            }
            else
            {
                panelCurveFitVariableName.Enabled = false;
                barRationalCurveFit.Visible = false;

            }
        }

        /// <summary>
        /// Writes the current fit as an expression in the user's variable name, falling back to "x"
        /// when the box is empty. It does nothing until a fit has been selected.
        /// </summary>
        private void WriteTrendLineDataRational()
        {
            if (myCurrentCurveFit != null)
            {
                string variable = "x";
                if (!string.IsNullOrEmpty(txtVariableName.Text)) { variable = txtVariableName.Text; }
                // DeriveCurveExpression receives the variable name and the numerator term count
                // from the selector.
                txtTrendLineFunctionRational.Text = myCurrentCurveFit.DeriveCurveExpression(variable, (int)nudCurveFitNumerator.Value);
                AssignCurveTrendLineExpressionBackColor();
            }
        }

        /// <summary>
        /// Highlights the curve expression when the selected number of terms matches the optimal curve fit.
        /// </summary>
        private void AssignCurveTrendLineExpressionBackColor()
        {
            // While the search runs both Tags are null, so the int unbox throws and the catch
            // leaves the colour unchanged. Once they hold numbers, a white background marks that
            // the selected pair equals the optimum; for example, selectors at 4 and 3 with an
            // optimum of (4, 3) turn the box white.
            try
            {
                int optNum = (int)txtOptRationalNumNumerator.Tag;
                int optDenom = (int)txtOptRationalNumDenominator.Tag;
                if (nudCurveFitNumerator.Value == optNum && nudCurveFitDenominator.Value == optDenom)
                {
                    txtTrendLineFunctionRational.BackColor = Color.White;
                }
                else
                {
                    txtTrendLineFunctionRational.BackColor = SystemColors.Control;
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>Determine the optimum number of curve-fit terms.</summary>
        private void DetermineOptimalNumTermsRational()
        {
            // Runs on myCurveFitThread, so every control change here goes through Invoke. Any
            // exception ends the search without the completion call at the end.
            try
            {
                // Clears the previous optimum first; the null Tags make
                // AssignCurveTrendLineExpressionBackColor do nothing until the new result is
                // stored.
                this.Invoke((MethodInvoker)delegate
                {
                    txtOptRationalNumNumerator.Tag = null;
                    txtOptRationalNumNumerator.Text = string.Empty;
                    txtOptRationalNumDenominator.Tag = null;
                    txtOptRationalNumDenominator.Text = string.Empty;
                    txtTrendLineFunctionRational.BackColor = SystemColors.Control;
                });

                // Fallback pair reported if no term pair yields a valid fit with a finite standard
                // error below double.MaxValue.
                int optNum = 5;
                int optDenom = 5;
                double minStdError = double.MaxValue;
                // i is the difference between the term counts and j the smaller count, so pairs
                // are tried in order of growing difference. With a limit of 7: (2,2)…(7,7) when i
                // is 0; (3,2),(2,3),(4,3),(3,4)… when i is 1; and so on. Pairs with a count above
                // 7, such as (8,7), are skipped in AssignCurveFitData. Every pair with both counts
                // from 2 to 7 is tried exactly once.
                for (int i = 0; i < myMaxNumCurveFitTerms - 1; i++)
                {
                    int num = 2;
                    int denom = 2;
                    for (int j = 2; j <= myMaxNumCurveFitTerms; j++)
                    {
                        num = j + i;
                        denom = j;
                        AssignCurveFitData(num, denom, ref minStdError, ref optNum, ref optDenom);

                        // On the diagonal both orders give the same pair, so the swapped pair is
                        // only tried when the counts differ.
                        if (i > 0)
                        {
                            num = j;
                            denom = j + i;
                            AssignCurveFitData(num, denom, ref minStdError, ref optNum, ref optDenom);
                        }
                    }
                }

                // Forces a collection once all fits are built, before the results are published.
                GC.Collect();

                // Stored as boxed ints in Tag so that AssignCurveTrendLineExpressionBackColor can
                // compare them with the selectors.
                this.Invoke((MethodInvoker)delegate
                {
                    txtOptRationalNumNumerator.Tag = optNum;
                    txtOptRationalNumNumerator.Text = (optNum).ToString();
                    txtOptRationalNumDenominator.Tag = optDenom;
                    txtOptRationalNumDenominator.Text = (optDenom).ToString();
                });

                // A null argument is the completion signal: UpdateRationalCurveFit hides the
                // pending panel, processes the final results and stops this thread.
                UpdateRationalCurveFit(null);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Evaluates or reuses one term pair and updates the running best through the ref
        /// arguments. Because the test is strictly less than, the earliest pair tried wins a tie in
        /// standard error.
        /// </summary>
        private void AssignCurveFitData(int num, int denom, ref double minStdError, ref int optNum, ref int optDenom)
        {
            bool updateChart = false;
            // Pairs past the term limit are dropped without a report.
            if (num <= myMaxNumCurveFitTerms && denom <= myMaxNumCurveFitTerms)
            {
                bool curveFitValid = false;
                bool curveFitExists = false;
                // A cached fit from an earlier search is reused with its stored validity instead
                // of being recomputed; only empty slots trigger PerformRationalFit.
                ArgonCurveFit curveFit = myCurveFitData[num - 1, denom - 1];
                if (curveFit == null)
                {
                    curveFit = new ArgonCurveFit(num, denom, myNumberDataPoints);
                }
                else
                {
                    curveFitExists = true;
                    curveFitValid = curveFit.CurveFitValid;
                }

                if (!curveFitExists)
                {
                    // Fits the measured time/voltage data and evaluates the result on the
                    // 0.01-step grid; the returned flag says whether the fit is usable.
                    curveFitValid = curveFit.PerformRationalFit(myTimeData, myVoltageData, myCurveFitDataX);
                }

                // Stored whether valid or not, so an invalid pair is not fitted again either.
                myCurveFitData[num - 1, denom - 1] = curveFit;
                // Only valid fits compete. Each new best updates the pair and the error and asks
                // the UI to move the selectors to it.
                if (curveFitValid && curveFit.StandardError < minStdError)
                {
                    optNum = num;
                    optDenom = denom;
                    minStdError = curveFit.StandardError;
                    updateChart = true;
                }

                // Report to the user.
                RationalCurveEventArgs rationalCurveEventArgs = new RationalCurveEventArgs(num, denom,
                    updateChart, curveFitValid);
                // Every pair tried produces one status line. Invoke blocks this worker until the
                // UI has handled the report, so reports arrive in search order.
                UpdateRationalCurveFit(rationalCurveEventArgs);
            }
        }

        /// <summary>
        /// Refreshes the Design Clearing Time Magnitude curve according to whether or not the Rational Curve Fit is checked.
        /// </summary>
        /// <param name="sender"><B>System.Object</B> - The object that is the parent of the associated method.</param>
        /// <param name="e"><B>EventArgs</B> - Common arguments passed between event calls.</param>
        private void checkBoxViewRationalCurveFit_CheckedChanged(object sender, EventArgs e)
        {
            // Only the checked state matters to DetermineVisibilityOfCurveFitItems; the first
            // argument is always false here.
            DetermineVisibilityOfCurveFitItems(false, checkBoxViewRationalCurveFit.Checked);
            // Replots with true, the same argument used after term counts are applied in code.
            PlotDesignCurve(true);
        }

        /// <summary>
        /// Returns the cached fit for the selected term pair, or null when the rational view is off
        /// or that pair has no fit yet. As a side effect it copies that fit's y values into
        /// myCurveFitDataY.
        /// </summary>
        private ArgonCurveFit CheckForRationalCurveFit()
        {
             ArgonCurveFit curveFit = null;
            if (checkBoxViewRationalCurveFit.Checked)
            {
                int numIndex = (int)nudCurveFitNumerator.Value;
                int denomIndex = (int)nudCurveFitDenominator.Value;
                // Selector values count terms from 1, so they are shifted down to index the cache.
                curveFit = myCurveFitData[numIndex - 1, denomIndex - 1];
                if (curveFit != null)
                {
                    myCurveFitDataY = curveFit.CurveFitDataY;
                }
            }

            return curveFit;
        }

        /// <summary>
        /// Skipped while code sets the selectors, so only user changes replot with false and resync
        /// the result radio buttons.
        /// </summary>
        private void nudNumTermsDenom_ValueChanged(object sender, EventArgs e)
        {
            if (myChangeRequiresRecordUpdate)
            {
                PlotDesignCurve(false);
                CheckCurveFitRadioButtons();
            }
        }

        private void nudNumTermsNumerator_ValueChanged(object sender, EventArgs e)
        {
            if (myChangeRequiresRecordUpdate)
            {
                PlotDesignCurve(false);
                CheckCurveFitRadioButtons();
            }
        }

        /// <summary>
        /// Keeps the result radio buttons consistent with the term selectors. If a button's Tag fit
        /// has the selected numerator and denominator, that button is checked; otherwise the
        /// currently checked button is cleared, so no listed result looks selected for a pair
        /// outside the list. If several match, the last one wins.
        /// </summary>
        private void CheckCurveFitRadioButtons()
        {
            RadioButton checkedButton = null;
            RadioButton commonResultButton = null;

            if (myCurveFitResultRadioButtons != null)
            {
                for (int i = 0; i < myCurveFitResultRadioButtons.Length; i++)
                {
                    if (myCurveFitResultRadioButtons[i].Checked)
                    {
                        checkedButton = myCurveFitResultRadioButtons[i];
                    }

                    ArgonCurveFit curveFitResult = myCurveFitResultRadioButtons[i].Tag as ArgonCurveFit;
                    if (curveFitResult != null && curveFitResult.Numerator == nudCurveFitNumerator.Value
                        && curveFitResult.Denominator == nudCurveFitDenominator.Value)
                    {
                        commonResultButton = myCurveFitResultRadioButtons[i];
                    }
                }
            }


            if (commonResultButton != null)
            {
                commonResultButton.Checked = true;
            }
            else if (checkedButton != null)
            {
                checkedButton.Checked = false;
            }
        }

        /// <summary>
        /// Does nothing without design curve data. Otherwise it resets the status text, clears the
        /// cancel flag and starts a new worker, whose progress calls later stop the spinner through
        /// the completion branch.
        /// </summary>
        private void StartCurveFitEvaluation()
        {
            if (myIncludeArgonDesignCurve)
            {
                // Resets the first result button to a regular font before new results arrive.
                radioButtonCurveFitResults1.Font = new Font(radioButtonCurveFitResults1.Font, FontStyle.Regular);
                UpdateCurveFitStatusText(false, "Commencing Curve Fit Calculations. " +
                    "\r\nMax Numerator terms = " + nudCurveFitNumerator.Maximum.ToString() +
                    "\r\nMax Denominator terms = " + nudCurveFitDenominator.Maximum.ToString() + ".");
                richTextBoxCurveFitStatus.Visible = true;

                // Must be cleared before the worker starts, because UpdateRationalCurveFit treats
                // a true flag on any progress report as the end of the run.
                myCancelCurveFit = false;
                myCurveFitThread = new Thread(DetermineOptimalNumTermsRational);
                myCurveFitThread.Start();
                circularProgress1.IsRunning = true;
            }
        }


        /// <summary>
        /// Replaces or appends status text. Appending adds a line break first, and the caret is
        /// then moved to the end and scrolled into view so the latest line is visible.
        /// </summary>
        private void UpdateCurveFitStatusText(bool appendText, string statusText)
        {
            if (!appendText)
            {
                richTextBoxCurveFitStatus.Text = string.Empty;
            }
            else
            {
                richTextBoxCurveFitStatus.Text += "\r\n";
            }
            richTextBoxCurveFitStatus.Text += statusText;

            richTextBoxCurveFitStatus.SelectionStart = richTextBoxCurveFitStatus.Text.Length;
            richTextBoxCurveFitStatus.ScrollToCaret();
        }

        /// <summary>
        /// Sets both term counts without letting their handlers replot, then plots once with true.
        /// Without the guard each assignment would replot and resync the radio buttons on its own.
        /// </summary>
        private void ApplyRationalCurveFitNumTerms(int num, int denom)
        {
            myChangeRequiresRecordUpdate = false;
            nudCurveFitNumerator.Value = num;
            nudCurveFitDenominator.Value = denom;
            myChangeRequiresRecordUpdate = true;
            PlotDesignCurve(true);
        }

        /// <summary>
        /// Called from the worker for each pair and once with null at the end. On a non-UI thread
        /// it re-enters itself through a synchronous Invoke, so the control work below always runs
        /// on the UI thread.
        /// </summary>
        private void UpdateRationalCurveFit(RationalCurveEventArgs e)
        {
            if (this.InvokeRequired)
            {
                UpdateCurveFitCallback d = new UpdateCurveFitCallback(this.UpdateRationalCurveFit);
                this.Invoke(d, new object[] { e });
            }
            else if (e == null || myCancelCurveFit)
            {
                AssignCurveTrendLineExpressionBackColor();
                panelCurveFitOptimalPending.Visible = false;
                // Final result processing runs with true, unlike the false used for each interim
                // best.
                ProcessCurveFitResults(true);
                if (myCancelCurveFit)
                {
                    UpdateCurveFitStatusText(true, "Curve Fitting cancelled.");
                }
                else
                {
                    UpdateCurveFitStatusText(true, "Curve Fitting calculations COMPLETE");

                    // Only a run that finishes normally re-evaluates the apply-max-terms button; a
                    // cancelled run leaves it as it was.
                    DetermineEnabledStatusForApllyMAxTermsButton();
                }
                // The worker is still waiting on this Invoke when it is aborted here, and the
                // reference is cleared.
                KillCurveFitThread();
            }
            else
            {
                // A new best moves the selectors to it with replotting suppressed. The chart and
                // results are only redrawn if the rational view is visible.
                if (e.myUpdateChart)
                {
                    myChangeRequiresRecordUpdate = false;
                    nudCurveFitNumerator.Value = e.myNumIndex;
                    nudCurveFitDenominator.Value = e.myDenomIndex;
                    myChangeRequiresRecordUpdate = true;
                    if (checkBoxViewRationalCurveFit.Checked)
                    {
                        PlotDesignCurve(true);
                        ProcessCurveFitResults(false);
                    }
                }

                // One status line per pair, for example "BEST Curve Fit so far : [3,2] ..." when
                // pair (3,2) beats every earlier valid fit.
                if (e.myValidCurveFit)
                {
                    if (e.myUpdateChart)
                    {
                        UpdateCurveFitStatusText(true, "BEST Curve Fit so far : [" + e.myNumIndex + "," + e.myDenomIndex + "] ...");
                    }
                    else
                    {
                        UpdateCurveFitStatusText(true, "Valid Curve Fit determined : [" + e.myNumIndex + "," + e.myDenomIndex + "] ...");
                    }
                }
                else
                {
                    UpdateCurveFitStatusText(true, "INVALID Curve Fit : [" + e.myNumIndex + "," + e.myDenomIndex + "] ...");
                }
            }
        }

        #endregion
    }
}
