/*
 * Shows one risk assessment's contact profiles in a grid, lets the user add, edit, paste and
 * delete them, and keeps each row in step with the BatchInputContactProfile stored in its
 * UserData. Initialise must run first: it binds the batch processor and assessment, builds headers
 * and styles once and arms the change handlers; LoadHazardAssessment then adds a row per profile.
 * Edits pass through the CellChanged handler, which styles errors, lists faulty columns for
 * CheckForInputDataError and writes the row back to its profile, while myAddingRow, myPastingData
 * and myValidateCellChange mute parts of it during code-driven writes. UpdateProbabilities appends
 * read-only fatality probability columns and a totals row.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using Argon.Inputs;
using Argon.BatchProcessing;
using Argon;
using System.ComponentModel;

namespace Argon.UserControls.BatchProcessing
{
    /// <summary>
    /// A grid control for displaying and editing Contact Profiles for fatality 
    /// risk analysis (ie. Fatality risk analysis for SPC Appendix E)
    /// </summary>
    public class UserControlHazardAssessment : UserControl
    {
        #region Attributes

        /// <summary>
        /// Grid column positions. Column 0 is the fixed header column and 1 to 16 hold profile
        /// inputs, with 9 to 12 the individual group and 13 to 16 the societal group. Every column
        /// from ColumnIndexProbStart on is a result column that UpdateProbabilities builds and
        /// RemoveResultsRowAndColumns drops.
        /// </summary>
        private const int ColumnIndexLocation = 1;
        private const int ColumnIndexCurrentPath = 2;
        private const int ColumnIndexFootwear = 3;
        private const int ColumnIndexWetDry = 4;
        private const int ColumnIndexSoilRes = 5;
        private const int ColumnIndexSurfaceLayer = 6;
        private const int ColumnIndexPercentEpr = 7;
        private const int ColumnIndexContactScenario = 8;
        private const int ColumnIndexNumContactsIndividual = 9;
        private const int ColumnIndexContactsDurationIndividual = 10;
        private const int ColumnIndexNumGatheringsIndividual = 11;
        private const int ColumnIndexGatheringDurationIndividual = 12;
        private const int ColumnIndexNumContactsSocietal = 13;
        private const int ColumnIndexContactsDurationSocietal = 14;
        private const int ColumnIndexNumGatheringsSocietal = 15;
        private const int ColumnIndexGatheringDurationSocietal = 16;
        private const int ColumnIndexProbStart = 17;

        /// <summary>
        /// Names under which the styles are registered in the grid's style collection;
        /// CheckForInputDataError finds error cells by comparing a cell style's Name with
        /// myErrorCellStyleName.
        /// </summary>
        private const string myChangedCellStyleName = "changedCellStyle";
        private const string myErrorCellStyleName = "errorCellStyle";
        private const string myReadOnlyCellStyleName = "readOnlyCellStyle";
        private const string myReadOnlySumStyleName = "readOnlySumCellStyle";
        private const string myReadOnlySumRedCellStyleName = "readOnlySumRedCellStyle";
        private const string myReadOnlyRedCellStyleName = "readOnlyRedCellStyle";

        /// <summary>
        /// Cell styles created in InitialiseColumnHeadersAndStyles; they stay null until the first
        /// Initialise call.
        /// </summary>
        private C1.Win.C1FlexGrid.CellStyle myStyleChangedCell;
        private C1.Win.C1FlexGrid.CellStyle myStyleError;
        private C1.Win.C1FlexGrid.CellStyle myStyleReadOnly;
        private C1.Win.C1FlexGrid.CellStyle myStyleReadOnlyRed;
        private C1.Win.C1FlexGrid.CellStyle myStyleReadOnlySum;
        private C1.Win.C1FlexGrid.CellStyle myStyleReadOnlySumRed;

        /// <summary>
        /// Bound by Initialise. Methods that read TimeBaseMode, ListVoltageSystems or
        /// ContactProfiles dereference these without null checks.
        /// </summary>
        private BatchProcessor myBatchProcessor;
        private BatchInputRiskAssessment myHazardAssessment;
        /// <summary>
        /// Last value parsed from the population size box; TryParse leaves it at 0 when the text is
        /// not an integer.
        /// </summary>
        private int myPopulationSize;
        /// <summary>
        /// False until Initialise has both a processor and an assessment; while false, population
        /// size and cell changes are not written back to the assessment.
        /// </summary>
        private bool myInitialised;
        /// <summary>
        /// Set while AddHazardScenario fills the new row, so the CellChanged handler ignores those
        /// writes.
        /// </summary>
        private bool myAddingRow;
        /// <summary>
        /// When true, edited cells and the population box are painted light green to show unsaved
        /// changes.
        /// </summary>
        private bool myUpdateCellBackgroundOnChange;
        /// <summary>
        /// Switched off briefly while CellChanged fills dependent cells, so those nested changes
        /// don't re-run the contact scenario and current path rules.
        /// </summary>
        private bool myValidateCellChange;
        /// <summary>
        /// Makes InitialiseColumnHeadersAndStyles run only on the first Initialise call; later
        /// calls reuse the headers and styles it created.
        /// </summary>
        private bool myFirstInitialisation;
        /// <summary>
        /// True during PasteToGrid; AddHazardScenario and CellChanged then skip copying rows into
        /// profiles, which PasteToGrid does itself once all pasted values are in the grid.
        /// </summary>
        private bool myPastingData;
        private bool myReadOnly;
        private bool myTemplateMode;

        /// <summary>
        /// Columns known to have held an error-styled cell; CheckForInputDataError scans only
        /// these. Entries are added without duplicates and cleared only by Initialise and
        /// ResetChangeIndicators, so a column stays listed after its error is corrected.
        /// </summary>
        private List<int> myListErrorColumns;

        /// <summary>
        /// Cell under the mouse at the last button press, or the selection's top-left cell when the
        /// press landed inside the selection; -1 until the first press. Read by the context menu
        /// and used to place the cursor after a paste.
        /// </summary>
        private int myMouseDownRowIndex;
        private int myMouseDownColIndex;

        /// <summary>
        /// Host callbacks. CheckForValidInput and the study callback receive this control as
        /// sender; the template and scenario-count callbacks receive the assessment. Each is
        /// invoked only when not null.
        /// </summary>
        private EventHandler myCheckForValidInput;
        private EventHandler myCheckForChangedInputDataStudy;
        private EventHandler myCheckForChangedInputDataTemplate;
        private EventHandler myUpdateNumHazardScenarios;

        #endregion

        #region Properties

        [Description("Determines whether or not Contact Profiles can be edited"),
        DefaultValue(false)]
        public bool ReadOnly
        {
            get
            {
                return myReadOnly;
            }
            set
            {
                // Editing, deleting and adding rows, the grid's clipboard handling, the toolbar
                // add and delete buttons and the population box all follow this one flag;
                // flexGrid1_KeyDown and the context menu also check it.
                myReadOnly = value;
                flexGrid1.AllowEditing = !myReadOnly;
                flexGrid1.AllowDelete = !myReadOnly;
                flexGrid1.AllowAddNew = !myReadOnly; 
                flexGrid1.AutoClipboard = !myReadOnly;
                buttonItemAdd.Visible = !myReadOnly;
                buttonItemDeleteRow.Visible = !myReadOnly;
                txtPopulationSize.TextBox.ReadOnly = myReadOnly;
            }
        }

        [Description("Identifies control is being used in a template editor where selected fields are deemed invalid (e.g. Soil Res and %EPR)"),
        DefaultValue(false)]
        public bool TemplateMode
        {
            get
            {
                return myTemplateMode;
            }
            set
            {
                // Only stored here. The Load handler applies the Soil Res and %EPR column locks,
                // and load, add and edit code read the flag as they run, so changing it after Load
                // does not relock the columns.
                myTemplateMode = value;
            }
        }

        [Browsable(false)]
        public BatchProcessor BatchProcessor
        {
            get
            {
                return myBatchProcessor;
            }
        }

        [Browsable(false)]
        public BatchInputRiskAssessment HazardAssessment
        {
            get
            {
                return myHazardAssessment;
            }
        }

        [Browsable(false)]
        public EventHandler CheckForValidInput
        {
            get
            {
                return myCheckForValidInput;
            }
            set
            {
                myCheckForValidInput = value;
            }
        }

        [Browsable(false)]
        public EventHandler CheckForChangedInputDataStudy
        {
            get
            {
                return myCheckForChangedInputDataStudy;
            }
            set
            {
                myCheckForChangedInputDataStudy = value;
            }
        }

        [Browsable(false)]
        public EventHandler CheckForChangedInputDataTemplate
        {
            get
            {
                return myCheckForChangedInputDataTemplate;
            }
            set
            {
                myCheckForChangedInputDataTemplate = value;
            }
        }

        [Browsable(false)]
        public EventHandler UpdateNumHazardScenarios
        {
            get
            {
                return myUpdateNumHazardScenarios;
            }
            set
            {
                myUpdateNumHazardScenarios = value;
            }
        }

        [Browsable(false)]
        public bool UpdateCellBackgroundOnChange
        {
            get
            {
                return myUpdateCellBackgroundOnChange;
            }
            set
            {
                myUpdateCellBackgroundOnChange = value;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public UserControlHazardAssessment()
        {
            // Starts unbound with a population size of 1; edits have no effect on any assessment
            // until Initialise is called.
            InitializeComponent();
            myBatchProcessor = null;
            myHazardAssessment = null;
            myPopulationSize = 1;
            myInitialised = false;
            myAddingRow = false;
            myValidateCellChange = false;
            myCheckForValidInput = null;
            myUpdateCellBackgroundOnChange = false;
            myFirstInitialisation = true;
            myPastingData = false;
            myReadOnly = false;
            myListErrorColumns = new List<int>();

            myCheckForChangedInputDataStudy = null;
            myCheckForChangedInputDataTemplate = null;
            myUpdateNumHazardScenarios = null;
            myMouseDownRowIndex = -1;
            myMouseDownColIndex = -1;
            myTemplateMode = false;
        }

        #endregion

        #region Methods

        public void ClearHazardAssessment()
        {
            // myInitialised is cleared before the text is set, so the TextChanged handler takes
            // its reset branch instead of writing to the now-null assessment.
            myHazardAssessment = null;
            myPopulationSize = 1;
            myInitialised = false;
            txtPopulationSize.Text = "1";
            AssignPopulationSizeImage(myPopulationSize);
            // Removes every row below the two fixed header rows, including a totals row added by
            // UpdateProbabilities; result columns are left in place.
            flexGrid1.Rows.RemoveRange(2, flexGrid1.Rows.Count - 2);
        }

        private void RemoveResultsRowAndColumns()
        {
            // Drops every column from ColumnIndexProbStart to the end, so repeated calls to
            // UpdateProbabilities don't stack result columns.
            flexGrid1.Cols.RemoveRange(ColumnIndexProbStart, flexGrid1.Cols.Count - ColumnIndexProbStart);
            if (flexGrid1.Rows.Count > 3)
            {
                // The totals row is the only row this control adds without a profile in UserData,
                // so a trailing row with null UserData is taken to be it; this is only tried when
                // there are more than three rows.
                if (flexGrid1.Rows[flexGrid1.Rows.Count - 1].UserData == null)
                {
                    flexGrid1.Rows.Remove(flexGrid1.Rows.Count - 1);
                }
            }
        }

        public void UpdateProbabilities()
        {
            // Rebuilds results from scratch: old result columns and totals row are removed, then a
            // new totals row is appended and one column per voltage system plus a sum column are
            // added.
            RemoveResultsRowAndColumns();
            // Totals row. It carries no UserData, so the per-profile loops below skip it and
            // RemoveResultsRowAndColumns can find it again.
            C1.Win.C1FlexGrid.Row rProb = flexGrid1.Rows.Add();
            rProb.DataType = typeof(double);
            rProb.Style = myStyleReadOnly;
            rProb.StyleFixed = flexGrid1.Styles["CustomStyle1"];
            int c = ColumnIndexProbStart;
            // One result column per entry in ListVoltageSystems, in that list's order; a profile's
            // value is matched by comparing SystemVoltage, not by position in ListSystemCalcs.
            foreach (BatchInputVoltageSystem Vsys in myBatchProcessor.ListVoltageSystems)
            {
                C1.Win.C1FlexGrid.Column cProbHa = flexGrid1.Cols.Add();
                cProbHa.AllowEditing = false;
                cProbHa.DataType = typeof(double);
                cProbHa.Name = "columnProbHa" + Vsys.SystemVoltage;
                cProbHa.Caption = "Pfatality (" + Vsys.SystemVoltage + "kV)";
                cProbHa.Style = myStyleReadOnly;
                cProbHa.StyleFixed = flexGrid1.Styles["CustomStyle1"];
                cProbHa.AllowMerging = true;
                // The header text spans both fixed rows, with the voltage on a second line. For a
                // SystemVoltage of 11 it reads Pfatality and (11kV) on two lines.
                C1.Win.C1FlexGrid.CellRange crx1 = flexGrid1.GetCellRange(0, cProbHa.Index, 1, cProbHa.Index);
                crx1.Data = "Pfatality\r\n(" + Vsys.SystemVoltage + "kV)";

                double PhaSum = 0;

                foreach (C1.Win.C1FlexGrid.Row r in flexGrid1.Rows)
                {
                    // Rows 0 and 1 are headers; profile rows start at index 2. Rows without a
                    // profile or without calculation results stay blank in this column.
                    if (r.Index > 1)
                    {
                        BatchInputContactProfile hazardScenario = r.UserData as BatchInputContactProfile;
                        if (hazardScenario != null && hazardScenario.BatchCalcHazardScenario != null)
                        {
                            foreach (BatchCalcSystem c2 in hazardScenario.BatchCalcHazardScenario.ListSystemCalcs)
                            {
                                // The first calculation with a matching voltage is used; the break
                                // ignores any later match.
                                if (c2.VoltageSystem.SystemVoltage == Vsys.SystemVoltage)
                                {
                                    flexGrid1[r.Index, cProbHa.Index] = c2.ProbabilityFatalitySum;
                                    PhaSum += c2.ProbabilityFatalitySum;
                                    // Cells above 1E-6 turn red: 2.5E-6 is shown red, 4E-7 in the
                                    // normal read-only blue.
                                    if (c2.ProbabilityFatalitySum>1E-6)
                                    {
                                        C1.Win.C1FlexGrid.CellRange crxx42 = flexGrid1.GetCellRange(r.Index, cProbHa.Index);
                                        crxx42.Style = myStyleReadOnlyRed;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
                // The column total goes into the totals row appended above, still the grid's last
                // row. Example: profile values 3E-7 and 9E-7 total 1.2E-6, which gets the red sum
                // style.
                flexGrid1[flexGrid1.Rows.Count - 1, cProbHa.Index] = PhaSum;
                C1.Win.C1FlexGrid.CellRange crx = flexGrid1.GetCellRange(flexGrid1.Rows.Count - 1, cProbHa.Index);
                crx.Style = myStyleReadOnlySum;
                if (PhaSum > 1E-6)
                {
                    crx.Style = myStyleReadOnlySumRed;
                }
                c++;
            }

            // Sum column: for each profile row, the total of its fatality probabilities over all
            // listed voltage systems. Its header comes only from the merged two-row text below.
            C1.Win.C1FlexGrid.Column cProbSum = flexGrid1.Cols.Add();
            cProbSum.AllowEditing = false;
            cProbSum.DataType = typeof(double);
            cProbSum.Name = "columnProbSum";
            cProbSum.StyleFixed = flexGrid1.Styles["CustomStyle1"];
            cProbSum.AllowMerging = true;
            C1.Win.C1FlexGrid.CellRange crxy = flexGrid1.GetCellRange(0, cProbSum.Index, 1, cProbSum.Index);
            crxy.Data = "Pfatality\r\n(Sum)";

            // Only profile rows with results get a value here; the totals row has no UserData, so
            // its cell in this column stays empty.
            foreach (C1.Win.C1FlexGrid.Row r in flexGrid1.Rows)
            {
                if (r.Index > 1)
                {
                    double PhaSum = 0;
                    BatchInputContactProfile hazardScenario = r.UserData as BatchInputContactProfile;
                    if (hazardScenario != null && hazardScenario.BatchCalcHazardScenario != null)
                    {
                        // Looping over ListVoltageSystems counts only calculations whose voltage
                        // is a listed system, and each system at most once per row.
                        foreach(BatchInputVoltageSystem Vsys in myBatchProcessor.ListVoltageSystems)
                        {
                            foreach (BatchCalcSystem c2 in hazardScenario.BatchCalcHazardScenario.ListSystemCalcs)
                            {
                                if (c2.VoltageSystem.SystemVoltage == Vsys.SystemVoltage)
                                {
                                    PhaSum += c2.ProbabilityFatalitySum;
                                    break;
                                }
                            }
                        }
               
                        flexGrid1[r.Index, cProbSum.Index] = PhaSum;
                        C1.Win.C1FlexGrid.CellRange cr = flexGrid1.GetCellRange(r.Index, cProbSum.Index);
                        cr.Style = myStyleReadOnlySum;
                        if (PhaSum > 1E-6)
                        {
                            cr.Style = myStyleReadOnlySumRed;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Initializes control.
        /// </summary>
        /// <param name="batchProcessor">Batch Processor control is bound to</param>
        /// <param name="hazardAssessment">The Hazard Assessment/Contact Profile Group being populated</param>
        /// <param name="updateCellBackgroundOnChange">Determines whether or no a control should colour indicate cell changes</param>
        public void Initialise(BatchProcessor batchProcessor,
            BatchInputRiskAssessment hazardAssessment, bool updateCellBackgroundOnChange)
        {
            // Cleared first so that setting the population box text below fires TextChanged
            // without writing to the assessment or painting the box green.
            myInitialised = false;
            myBatchProcessor = batchProcessor;
            myHazardAssessment = hazardAssessment;

            myUpdateCellBackgroundOnChange = updateCellBackgroundOnChange;
            if (myHazardAssessment != null)
            {
                myPopulationSize = myHazardAssessment.PopulationSize;
                txtPopulationSize.Text = myPopulationSize.ToString();
                AssignPopulationSizeImage(myPopulationSize);
            }  

            // Result columns and the totals row from a previous binding are removed before the
            // grid is reconfigured.
            RemoveResultsRowAndColumns();

            if (myFirstInitialisation)
            {
                InitialiseColumnHeadersAndStyles();
                myFirstInitialisation = false;
            }

            // myHazardAssessment.PopulationSize and, in the next call,
            // myBatchProcessor.TimeBaseMode are read without a null check, so both arguments have
            // to be supplied. Societal columns show only for a population above 1.
            SetVisibilityOfContactColumns(myHazardAssessment.PopulationSize > 1);
            SetContactScenarioColumnComboList();
            // Errors recorded against a previous assessment no longer apply.
            myListErrorColumns.Clear();

            myValidateCellChange = true;
            if (myBatchProcessor != null && myHazardAssessment != null)
            {
                myInitialised = true;
                // Binding counts as no change, so Dirty is reset once the control is marked
                // initialised.
                myHazardAssessment.Dirty = false;

                // Individual gathering columns show in every time base mode other than
                // TimeIndependent; SetVisibilityOfContactColumns handles the societal ones.
                if (myBatchProcessor.TimeBaseMode.TimeBaseModeEnum == Enumerations.TimeBaseModeEnum.TimeIndependent)
                {
                    flexGrid1.Cols[ColumnIndexNumGatheringsIndividual].Visible = false;
                    flexGrid1.Cols[ColumnIndexGatheringDurationIndividual].Visible = false;
                }
                else
                {
                    flexGrid1.Cols[ColumnIndexNumGatheringsIndividual].Visible = true;
                    flexGrid1.Cols[ColumnIndexGatheringDurationIndividual].Visible = true;
                }
            }
            flexGrid1.Visible = true;
        }


        private void SetContactScenarioColumnComboList()
        {
            // TimeIndependent mode offers one set of scenario names, every other mode the
            // gathering set; items are '|'-separated as ComboList expects. A name that
            // AccessScenario.GetAccessScenarioByName recognises later fills the exposure columns
            // in CellChanged.
            if (myBatchProcessor.TimeBaseMode.TimeBaseModeEnum == Enumerations.TimeBaseModeEnum.TimeIndependent)
            {
                flexGrid1.Cols[ColumnIndexContactScenario].ComboList = "Backyard|Urban Interface|Remote|MEN|Other ...";
            }
            else
            {
                flexGrid1.Cols[ColumnIndexContactScenario].ComboList = "Playing Field|School Playground|Aquatic Centre (All Year)|Aquatic Centre (5 Months)|Other ...";
            }   
        }

        private void InitialiseColumnHeadersAndStyles()
        {
            // Header layout: row 0 carries merged group titles, row 1 per-column subtitles, and
            // single headers merge rows 0 and 1 of their own column. Merging only applies to fixed
            // cells because the grid's AllowMerging is FixedOnly.
            flexGrid1.Rows[0].AllowMerging = true;
            C1.Win.C1FlexGrid.CellRange cr = flexGrid1.GetCellRange(0, 0, 1, 0);
            cr.Data = ".";

            // Row 0 reads Individual across columns 9 to 12 and Societal across 13 to 16; row 1
            // below them gets its own captions further down.
            cr = flexGrid1.GetCellRange(0, ColumnIndexNumContactsIndividual, 0, ColumnIndexGatheringDurationIndividual);
            cr.Data = "Individual";
            cr = flexGrid1.GetCellRange(0, ColumnIndexNumContactsSocietal, 0, ColumnIndexGatheringDurationSocietal);
            cr.Data = "Societal";

            flexGrid1.Cols[ColumnIndexLocation].AllowMerging = true;
            cr = flexGrid1.GetCellRange(0, ColumnIndexLocation, 1, ColumnIndexLocation);
            cr.Data = "Contact Profile Description";

            flexGrid1.Cols[ColumnIndexCurrentPath].AllowMerging = true;
            cr = flexGrid1.GetCellRange(0, ColumnIndexCurrentPath, 1, ColumnIndexCurrentPath);
            cr.Data = "Current Path";

            flexGrid1.Cols[ColumnIndexFootwear].AllowMerging = true;
            cr = flexGrid1.GetCellRange(0, ColumnIndexFootwear, 1, ColumnIndexFootwear);
            cr.Data = "Footwear";

            flexGrid1.Cols[ColumnIndexWetDry].AllowMerging = true;
            cr = flexGrid1.GetCellRange(0, ColumnIndexWetDry, 1, ColumnIndexWetDry);
            cr.Data = "Wet / Dry";

            flexGrid1.Cols[ColumnIndexSoilRes].AllowMerging = true;
            cr = flexGrid1.GetCellRange(0, ColumnIndexSoilRes, 1, ColumnIndexSoilRes);
            cr.Data = "Soil Res\r\n(Ω-m)";

            flexGrid1.Cols[ColumnIndexSurfaceLayer].AllowMerging = true;
            cr = flexGrid1.GetCellRange(0, ColumnIndexSurfaceLayer, 1, ColumnIndexSurfaceLayer);
            cr.Data = "Surface Layer";

            flexGrid1.Cols[ColumnIndexPercentEpr].AllowMerging = true;
            cr = flexGrid1.GetCellRange(0, ColumnIndexPercentEpr, 1, ColumnIndexPercentEpr);
            cr.Data = "% EPR";

            flexGrid1.Cols[ColumnIndexContactScenario].AllowMerging = true;
            cr = flexGrid1.GetCellRange(0, ColumnIndexContactScenario, 1, ColumnIndexContactScenario);
            cr.Data = "Contact Scenario";

            flexGrid1.Cols[ColumnIndexNumContactsIndividual].AllowMerging = true; //Individual
            cr = flexGrid1.GetCellRange(1, ColumnIndexNumContactsIndividual);
            cr.Data = "# Contacts";

            flexGrid1.Cols[ColumnIndexContactsDurationIndividual].AllowMerging = true;
            cr = flexGrid1.GetCellRange(1, ColumnIndexContactsDurationIndividual);
            cr.Data = "Contact Duration";

            // Gathering columns start hidden; Initialise and SetVisibilityOfContactColumns show
            // them when the time base mode calls for them.
            flexGrid1.Cols[ColumnIndexNumGatheringsIndividual].AllowMerging = true;
            flexGrid1.Cols[ColumnIndexNumGatheringsIndividual].Visible = false;
            cr = flexGrid1.GetCellRange(1, ColumnIndexNumGatheringsIndividual);
            cr.Data = "# Gatherings";

            flexGrid1.Cols[ColumnIndexGatheringDurationIndividual].AllowMerging = true;
            flexGrid1.Cols[ColumnIndexGatheringDurationIndividual].Visible = false;
            cr = flexGrid1.GetCellRange(1, ColumnIndexGatheringDurationIndividual);
            cr.Data = "Gathering Duration";

            flexGrid1.Cols[ColumnIndexNumContactsSocietal].AllowMerging = true; //Societal
            cr = flexGrid1.GetCellRange(1, ColumnIndexNumContactsSocietal);
            cr.Data = "# Contacts";

            flexGrid1.Cols[ColumnIndexContactsDurationSocietal].AllowMerging = true;
            cr = flexGrid1.GetCellRange(1, ColumnIndexContactsDurationSocietal);
            cr.Data = "Contact Duration";

            flexGrid1.Cols[ColumnIndexNumGatheringsSocietal].AllowMerging = true;
            flexGrid1.Cols[ColumnIndexNumGatheringsSocietal].Visible = false;
            cr = flexGrid1.GetCellRange(1, ColumnIndexNumGatheringsSocietal);
            cr.Data = "# Gatherings";

            flexGrid1.Cols[ColumnIndexGatheringDurationSocietal].AllowMerging = true;
            flexGrid1.Cols[ColumnIndexGatheringDurationSocietal].Visible = false;
            cr = flexGrid1.GetCellRange(1, ColumnIndexGatheringDurationSocietal);
            cr.Data = "Gathering Duration";

            // Societal columns also start hidden and appear once the population size is above 1.
            flexGrid1.Cols[ColumnIndexNumContactsSocietal].Visible = false;
            flexGrid1.Cols[ColumnIndexContactsDurationSocietal].Visible = false;

            myStyleChangedCell = flexGrid1.Styles.Add(myChangedCellStyleName);
            myStyleChangedCell.BackColor = Color.LightGreen;

            myStyleError = flexGrid1.Styles.Add(myErrorCellStyleName);
            myStyleError.BackColor = Color.LightPink;
            myStyleError.Font = new Font(myStyleError.Font, FontStyle.Bold);

            // Result style: grey background, blue text, centred, printed in scientific notation
            // with up to three decimals, so 0.00000123 shows as 1.23e-6.
            myStyleReadOnly = flexGrid1.Styles.Add(myReadOnlyCellStyleName);
            myStyleReadOnly.BackColor = System.Drawing.Color.LightGray;
            myStyleReadOnly.ForeColor = Color.Blue;
            myStyleReadOnly.Format = "#.###e+0";
            myStyleReadOnly.TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.CenterCenter;

            // Each derived style is built on a base style, so it keeps the base's background,
            // format and alignment and changes only what is set after it.
            myStyleReadOnlyRed = flexGrid1.Styles.Add(myReadOnlyRedCellStyleName, myStyleReadOnly);
            myStyleReadOnlyRed.ForeColor = Color.Red;

            // Totals get a black raised border on top of the read-only look.
            myStyleReadOnlySum = flexGrid1.Styles.Add(myReadOnlySumStyleName, myStyleReadOnly);
            myStyleReadOnlySum.Border.Width = 1;
            myStyleReadOnlySum.Border.Direction = C1.Win.C1FlexGrid.BorderDirEnum.Both;
            myStyleReadOnlySum.Border.Style = C1.Win.C1FlexGrid.BorderStyleEnum.Raised;
            myStyleReadOnlySum.Border.Color = Color.Black;

            myStyleReadOnlySumRed = flexGrid1.Styles.Add(myReadOnlySumRedCellStyleName, myStyleReadOnlySum);
            myStyleReadOnlySumRed.ForeColor = Color.Red;

        }

        /// <summary>
        /// Loads the supplied HazardAssessment into the grid
        /// </summary>
        public bool LoadHazardAssessment(bool adjustFirstColumnWidth, bool validateContactProfiles)
        {
            // Appends one row per profile in list order after the rows already present; it does
            // not clear the grid, so calling it twice lists each profile twice.
            bool inputOk = true;

            foreach (BatchInputContactProfile hazardScenario in myHazardAssessment.ContactProfiles)
            {
                bool colError = false;

                int rowIndex = flexGrid1.Rows.Add().Index;
                flexGrid1[rowIndex, ColumnIndexLocation] = hazardScenario.Name;
                flexGrid1[rowIndex, ColumnIndexCurrentPath] = hazardScenario.CurrentPathway;
                flexGrid1[rowIndex, ColumnIndexFootwear] = hazardScenario.Footwear;
                flexGrid1[rowIndex, ColumnIndexWetDry] = hazardScenario.WetDry;
                flexGrid1[rowIndex, ColumnIndexSoilRes] = hazardScenario.SoilRes;
                flexGrid1[rowIndex, ColumnIndexPercentEpr] = hazardScenario.PercentEPR;

                // Outside template mode a null or empty Soil Res, or a %EPR with no value, styles
                // that cell as an error and lists its column; in template mode these two fields
                // are not checked.
                if (!myTemplateMode)
                {
                    if (string.IsNullOrEmpty(hazardScenario.SoilRes))
                    {
                        C1.Win.C1FlexGrid.CellRange cr = flexGrid1.GetCellRange(rowIndex, ColumnIndexSoilRes);
                        cr.Style = myStyleError;
                        colError = true;

                        if (!myListErrorColumns.Contains(ColumnIndexSoilRes))
                        {
                            myListErrorColumns.Add(ColumnIndexSoilRes);
                        }
                    }

                    if (!hazardScenario.PercentEPR.HasValue)
                    {
                        C1.Win.C1FlexGrid.CellRange cr = flexGrid1.GetCellRange(rowIndex, ColumnIndexPercentEpr);
                        cr.Style = myStyleError;
                        colError = true;
                        if (!myListErrorColumns.Contains(ColumnIndexPercentEpr))
                        {
                            myListErrorColumns.Add(ColumnIndexPercentEpr);
                        }
                    }
                }

                flexGrid1[rowIndex, ColumnIndexSurfaceLayer] = hazardScenario.SurfaceLayer;
                flexGrid1[rowIndex, ColumnIndexContactScenario] = hazardScenario.ContactScenario;
                flexGrid1[rowIndex, ColumnIndexNumContactsIndividual] = hazardScenario.IndividualNumContacts;
                flexGrid1[rowIndex, ColumnIndexContactsDurationIndividual] = hazardScenario.IndividualContactsDuration;
                flexGrid1[rowIndex, ColumnIndexNumContactsSocietal] = hazardScenario.SocietalNumContacts;
                flexGrid1[rowIndex, ColumnIndexContactsDurationSocietal] = hazardScenario.SocietalContactsDuration;

                // Gathering values are written only in GatheringTimeDependent mode; otherwise
                // those cells stay empty.
                if (myBatchProcessor.TimeBaseMode.TimeBaseModeEnum == Enumerations.TimeBaseModeEnum.GatheringTimeDependent)
                {

                    flexGrid1[rowIndex, ColumnIndexNumGatheringsIndividual] = hazardScenario.IndividualNumGatherings;
                    flexGrid1[rowIndex, ColumnIndexGatheringDurationIndividual] = hazardScenario.IndividualGatheringDuration;
                    flexGrid1[rowIndex, ColumnIndexNumGatheringsSocietal] = hazardScenario.SocietalNumGatherings;
                    flexGrid1[rowIndex, ColumnIndexGatheringDurationSocietal] = hazardScenario.SocietalGatheringDuration;
                }

                // The profile is stored in UserData; every row-to-profile lookup in this control
                // goes through it.
                flexGrid1.Rows[rowIndex].UserData = hazardScenario;
                // Rows that already failed on Soil Res or %EPR skip this check. Otherwise
                // ValidateContactProfiles rechecks every non-fixed row in the grid, not only the
                // one just added.
                if (validateContactProfiles && !colError)
                {
                    ValidateContactProfiles();
                }
            }

            if (adjustFirstColumnWidth)
            {
                // Widens the description column to fit the loaded names.
                flexGrid1.AutoSizeCol(ColumnIndexLocation);
            }

            return inputOk;
        }

        #endregion

        #region Event Handlers

        private void txtPopulationSize_TextChanged(object sender, EventArgs e)
        {
            // Before Initialise binds an assessment, a text change only resets the box colour and
            // hides the warning label.
            if (myInitialised)
            {
                bool error = false;
                bool showSocietalColumns = false;

                // Empty text is an error but leaves myPopulationSize at its previous value;
                // non-numeric text makes TryParse set it to 0.
                if (string.IsNullOrEmpty(txtPopulationSize.Text))
                {
                    error = true;
                }
                else
                {
                    if (!int.TryParse(txtPopulationSize.Text, out myPopulationSize))
                        error = true;
                }

                if (myUpdateCellBackgroundOnChange)
                {
                    txtPopulationSize.TextBox.BackColor = Color.LightGreen;
                }

                // The parsed value is written to the assessment even when out of range; the
                // warning label is what marks it invalid.
                myHazardAssessment.PopulationSize = myPopulationSize;

                // Examples: 1 hides the societal columns with no error; 250 shows them; 1500 shows
                // them and raises the warning; 0 or -3 hide them and raise it. Text such as abc
                // parses to 0 and takes the last branch.
                if (1 < myPopulationSize && myPopulationSize <= 1000)
                {
                    showSocietalColumns = true;
                }
                else if (myPopulationSize > 1000)
                {
                    showSocietalColumns = true;
                    error = true;
                }
                else if (myPopulationSize < 1)
                {
                    error = true;
                }

                AssignPopulationSizeImage(myPopulationSize);
                SetVisibilityOfContactColumns(showSocietalColumns);
                // The label's visibility is the population error state that CheckForInputDataError
                // reads.
                labelInvalidPopSize.Visible = error;
                this.Refresh();

                // Marks the assessment dirty and notifies the study host, then the template host.
                SetChangedFlagStudy();
                if (myCheckForChangedInputDataTemplate != null)
                {
                    myCheckForChangedInputDataTemplate.Invoke(myHazardAssessment, new EventArgs());
                }
            }
            else
            {
                txtPopulationSize.TextBox.BackColor = Color.White;
                labelInvalidPopSize.Visible = false;
            }
        }

        private void AssignPopulationSizeImage(int numPeople)
        {
            // 1 shows the single-user icon with no text, 2 the multi-user icon, 3 or more the
            // multi-user icon with a '+'.
            if (numPeople > 1)
            {
                buttonItemUsersPic.Icon = Properties.Resources.users_ico;
            }
            else
            {
                buttonItemUsersPic.Icon = Properties.Resources.user_ico;
            }

            if (numPeople > 2)
            {
                buttonItemUsersPic.Text = "+";
            }
            else
            {
                buttonItemUsersPic.Text = string.Empty;
            }
        }
        
        /// <summary>
        /// Sets visibility of the societal columns
        /// </summary>
        private void SetVisibilityOfContactColumns(bool showSocietalColumns)
        {
            // Societal gathering columns appear only in GatheringTimeDependent mode, and only when
            // the societal group itself is shown.
            if (showSocietalColumns)
            {
                flexGrid1.Cols[ColumnIndexNumContactsSocietal].Visible = true;
                flexGrid1.Cols[ColumnIndexContactsDurationSocietal].Visible = true;
                if (myBatchProcessor.TimeBaseMode.TimeBaseModeEnum == Enumerations.TimeBaseModeEnum.GatheringTimeDependent)
                {
                    flexGrid1.Cols[ColumnIndexNumGatheringsSocietal].Visible = true;
                    flexGrid1.Cols[ColumnIndexGatheringDurationSocietal].Visible = true;
                }
                else
                {
                    flexGrid1.Cols[ColumnIndexNumGatheringsSocietal].Visible = false;
                    flexGrid1.Cols[ColumnIndexGatheringDurationSocietal].Visible = false;
                }
            }
            else
            {
                flexGrid1.Cols[ColumnIndexNumContactsSocietal].Visible = false;
                flexGrid1.Cols[ColumnIndexContactsDurationSocietal].Visible = false;
                flexGrid1.Cols[ColumnIndexNumGatheringsSocietal].Visible = false;
                flexGrid1.Cols[ColumnIndexGatheringDurationSocietal].Visible = false;
            }
        }
       
        /// <summary>
        /// Copies every non-null input cell of a row into its profile; empty cells leave the
        /// profile's previous value. Text columns take the cell's ToString; numeric columns go
        /// through double.Parse, which throws FormatException for text that isn't a number in the
        /// current culture, and that exception is not caught here.
        /// </summary>
        private void UpdateHazardScenarioFromDgvRow(BatchInputContactProfile hazardScenario, int rowIndex)
        {
            if (flexGrid1[rowIndex, ColumnIndexLocation] != null)
            {
                hazardScenario.Name = flexGrid1[rowIndex, ColumnIndexLocation].ToString();
            }
            if (flexGrid1[rowIndex, ColumnIndexCurrentPath] != null)
            {
                hazardScenario.CurrentPathway = flexGrid1[rowIndex, ColumnIndexCurrentPath].ToString();
            }
            if (flexGrid1[rowIndex, ColumnIndexFootwear] != null)
            {
                hazardScenario.Footwear = flexGrid1[rowIndex, ColumnIndexFootwear].ToString();
            }
            if (flexGrid1[rowIndex, ColumnIndexWetDry] != null)
            {
                hazardScenario.WetDry = flexGrid1[rowIndex, ColumnIndexWetDry].ToString();
            }
            if (flexGrid1[rowIndex, ColumnIndexSoilRes] != null)
            {
                hazardScenario.SoilRes = flexGrid1[rowIndex, ColumnIndexSoilRes].ToString();
            }
            if (flexGrid1[rowIndex, ColumnIndexSurfaceLayer] != null)
            {
                hazardScenario.SurfaceLayer = flexGrid1[rowIndex, ColumnIndexSurfaceLayer].ToString();
            }
            if (flexGrid1[rowIndex, ColumnIndexPercentEpr] != null)
            {
                hazardScenario.PercentEPR = double.Parse(flexGrid1[rowIndex, ColumnIndexPercentEpr].ToString());
            }
            if (flexGrid1[rowIndex, ColumnIndexContactScenario] != null)
            {
                hazardScenario.ContactScenario = flexGrid1[rowIndex, ColumnIndexContactScenario].ToString();
            }
            if (flexGrid1[rowIndex, ColumnIndexNumContactsIndividual] != null)
            {
                hazardScenario.IndividualNumContacts = double.Parse(flexGrid1[rowIndex, ColumnIndexNumContactsIndividual].ToString());
            }
            if (flexGrid1[rowIndex, ColumnIndexContactsDurationIndividual] != null)
            {
                hazardScenario.IndividualContactsDuration = double.Parse(flexGrid1[rowIndex, ColumnIndexContactsDurationIndividual].ToString());
            }
            if (flexGrid1[rowIndex, ColumnIndexNumContactsSocietal] != null)
            {
                hazardScenario.SocietalNumContacts = double.Parse(flexGrid1[rowIndex, ColumnIndexNumContactsSocietal].ToString());
            }
            if (flexGrid1[rowIndex, ColumnIndexContactsDurationSocietal] != null)
            {
                hazardScenario.SocietalContactsDuration = double.Parse(flexGrid1[rowIndex, ColumnIndexContactsDurationSocietal].ToString());
            }

            // Gathering values are read back only in GatheringTimeDependent mode, matching what
            // LoadHazardAssessment writes.
            if (myBatchProcessor.TimeBaseMode.TimeBaseModeEnum == Enumerations.TimeBaseModeEnum.GatheringTimeDependent)
            {
                if (flexGrid1[rowIndex, ColumnIndexNumGatheringsIndividual] != null)
                {
                    hazardScenario.IndividualNumGatherings = double.Parse(flexGrid1[rowIndex, ColumnIndexNumGatheringsIndividual].ToString());
                }
                if (flexGrid1[rowIndex, ColumnIndexGatheringDurationIndividual] != null)
                {
                    hazardScenario.IndividualGatheringDuration = double.Parse(flexGrid1[rowIndex, ColumnIndexGatheringDurationIndividual].ToString());
                }
                if (flexGrid1[rowIndex, ColumnIndexNumGatheringsSocietal] != null)
                {
                    hazardScenario.SocietalNumGatherings = double.Parse(flexGrid1[rowIndex, ColumnIndexNumGatheringsSocietal].ToString());
                }
                if (flexGrid1[rowIndex, ColumnIndexGatheringDurationSocietal] != null)
                {
                    hazardScenario.SocietalGatheringDuration = double.Parse(flexGrid1[rowIndex, ColumnIndexGatheringDurationSocietal].ToString());
                }
            }
        }

        private void buttonItemAdd_Click(object sender, EventArgs e)
        {
            // Adding from the toolbar also flags the study as changed; AddHazardScenario on its
            // own does not call SetChangedFlagStudy.
            AddHazardScenario();
            SetChangedFlagStudy();
        }

        public void AddHazardScenario()
        {
            bool addErrorOnPercentEPR = false;
            bool addErrorOnSoilRes = false;

            // myAddingRow stays set while the row is filled so the CellChanged handler ignores
            // these writes.
            myAddingRow = true;
            myHazardAssessment.Dirty = true;
            // Data rows start at index 2, so Count + 2 is the slot just after the last profile row
            // and before a totals row if one exists. The profile joins ContactProfiles only later,
            // after this index is used.
            C1.Win.C1FlexGrid.Row r = flexGrid1.Rows.Insert(myHazardAssessment.ContactProfiles.Count+2);

            BatchInputContactProfile hazardScenario = new BatchInputContactProfile();
            hazardScenario.BatchInputHazardAssessment = myHazardAssessment;
            // Numbered one past the highest existing number: with Contact Profile 1 and Contact
            // Profile 4 present, the new one is Contact Profile 5.
            hazardScenario.Name = GetNextHazardScenarioName();
            r.UserData = hazardScenario;

            flexGrid1[r.Index, ColumnIndexLocation] = hazardScenario.Name;

            // Checks the row above the new one (the previous profile, or header row 1 for the
            // first profile) for an error-styled input cell other than %EPR, which is skipped
            // because new rows are flagged there anyway.
            bool errorExistsInNewRow = false;
            for (int i = 1; i < ColumnIndexProbStart; i++)
            {
                if (i != ColumnIndexPercentEpr)
                {
                    C1.Win.C1FlexGrid.CellRange cr = flexGrid1.GetCellRange(r.Index - 1, i);
                    if (cr.Style != null)
                    {
                        if (cr.Style.Name == myStyleError.Name)
                        {
                            errorExistsInNewRow = true;
                            break;
                        }
                    }
                }
            }

            // A new row copies the previous profile's inputs when there is a previous profile row
            // (index above 2) and it has no errors; otherwise defaults are used. %EPR is never
            // copied, and Soil Res is not copied in template mode.
            if (r.Index > 2 && (!errorExistsInNewRow))
            {
                flexGrid1[r.Index, ColumnIndexCurrentPath] = flexGrid1[r.Index - 1, ColumnIndexCurrentPath];
                flexGrid1[r.Index, ColumnIndexFootwear] = flexGrid1[r.Index - 1, ColumnIndexFootwear];
                flexGrid1[r.Index, ColumnIndexWetDry] = flexGrid1[r.Index - 1, ColumnIndexWetDry];

                //soil res handled in template mode
                if (!myTemplateMode)
                {
                    flexGrid1[r.Index, ColumnIndexSoilRes] = flexGrid1[r.Index - 1, ColumnIndexSoilRes];
                }

                flexGrid1[r.Index, ColumnIndexSurfaceLayer] = flexGrid1[r.Index - 1, ColumnIndexSurfaceLayer];
                //%EPR handled in template mode
                if (!myTemplateMode)
                {
                    // Outside template mode the new row's %EPR starts empty and is flagged, so it
                    // must be entered by hand.
                    addErrorOnPercentEPR = true;
                }
                flexGrid1[r.Index, ColumnIndexContactScenario] = flexGrid1[r.Index - 1, ColumnIndexContactScenario];
                flexGrid1[r.Index, ColumnIndexNumContactsIndividual] = flexGrid1[r.Index - 1, ColumnIndexNumContactsIndividual];
                flexGrid1[r.Index, ColumnIndexContactsDurationIndividual] = flexGrid1[r.Index - 1, ColumnIndexContactsDurationIndividual];
                flexGrid1[r.Index, ColumnIndexNumContactsSocietal] = flexGrid1[r.Index - 1, ColumnIndexNumContactsSocietal];
                flexGrid1[r.Index, ColumnIndexContactsDurationSocietal] = flexGrid1[r.Index - 1, ColumnIndexContactsDurationSocietal];

                if (myBatchProcessor.TimeBaseMode.TimeBaseModeEnum == Enumerations.TimeBaseModeEnum.GatheringTimeDependent)
                {
                    flexGrid1[r.Index, ColumnIndexNumGatheringsIndividual] = flexGrid1[r.Index - 1, ColumnIndexNumGatheringsIndividual];
                    flexGrid1[r.Index, ColumnIndexGatheringDurationIndividual] = flexGrid1[r.Index - 1, ColumnIndexGatheringDurationIndividual];
                    flexGrid1[r.Index, ColumnIndexNumGatheringsSocietal] = flexGrid1[r.Index - 1, ColumnIndexNumGatheringsSocietal];
                    flexGrid1[r.Index, ColumnIndexGatheringDurationSocietal] = flexGrid1[r.Index - 1, ColumnIndexGatheringDurationSocietal];
                }
            }
            else
            {
               //defaults
               flexGrid1[r.Index, ColumnIndexCurrentPath] = "Touch Voltage";
               // Defaults for a first row or one after an errored row: touch voltage, standard
               // footwear, dry, no surface layer, the Other scenario and zero exposure values.
               // Soil Res and %EPR stay empty and are flagged outside template mode.
               flexGrid1[r.Index, ColumnIndexFootwear] = "Standard";
               flexGrid1[r.Index, ColumnIndexWetDry] = "Dry";

               if (!myTemplateMode)
               {
                   addErrorOnSoilRes = true;
               }

               flexGrid1[r.Index, ColumnIndexSurfaceLayer] = "None";

               if (!myTemplateMode)
               {
                   addErrorOnPercentEPR = true;
               }

               // OtherString is the scenario for which BeforeEdit allows editing exposure columns
               // 9 to 14, so these zeros can be overwritten by hand.
               flexGrid1[r.Index, ColumnIndexContactScenario] = AccessScenario.OtherString;
               flexGrid1[r.Index, ColumnIndexNumContactsIndividual] = 0.0;
               flexGrid1[r.Index, ColumnIndexContactsDurationIndividual] = 0.0;
               flexGrid1[r.Index, ColumnIndexNumContactsSocietal] = 0.0;
               flexGrid1[r.Index, ColumnIndexContactsDurationSocietal] = 0.0;

               flexGrid1[r.Index, ColumnIndexNumContactsIndividual] = 0.0; //Individual
               flexGrid1[r.Index, ColumnIndexContactsDurationIndividual] = 0.0;
               flexGrid1[r.Index, ColumnIndexNumContactsSocietal] = 0.0; //Societal
               flexGrid1[r.Index, ColumnIndexContactsDurationSocietal] = 0.0;

               if (myBatchProcessor.TimeBaseMode.TimeBaseModeEnum == Enumerations.TimeBaseModeEnum.GatheringTimeDependent)
               {
                  flexGrid1[r.Index, ColumnIndexNumGatheringsIndividual] = 0.0;
                  flexGrid1[r.Index, ColumnIndexGatheringDurationIndividual] = 0.0;
                  flexGrid1[r.Index, ColumnIndexNumGatheringsSocietal] = 0.0;
                  flexGrid1[r.Index, ColumnIndexGatheringDurationSocietal] = 0.0;
               }
            }

            myHazardAssessment.ContactProfiles.Add(hazardScenario);
            myAddingRow = false;

            if (myUpdateCellBackgroundOnChange)
            {
                // Columns 1 to 16 are all the input columns; the error styles applied next replace
                // this green on Soil Res and %EPR.
                C1.Win.C1FlexGrid.CellRange cr = flexGrid1.GetCellRange(r.Index, 1, r.Index, 16);
                cr.Style = myStyleChangedCell;
            }

            if (addErrorOnSoilRes)
            {
                C1.Win.C1FlexGrid.CellRange cr = flexGrid1.GetCellRange(r.Index, ColumnIndexSoilRes);
                cr.Style = myStyleError;

                if (!myListErrorColumns.Contains(ColumnIndexSoilRes))
                {
                    myListErrorColumns.Add(ColumnIndexSoilRes);
                }
            }

            if (addErrorOnPercentEPR)
            {
                C1.Win.C1FlexGrid.CellRange cr = flexGrid1.GetCellRange(r.Index, ColumnIndexPercentEpr);
                cr.Style = myStyleError;

                if (!myListErrorColumns.Contains(ColumnIndexPercentEpr))
                {
                    myListErrorColumns.Add(ColumnIndexPercentEpr);
                }
            }

            // During a paste PasteToGrid writes rows into profiles once all values are in the
            // grid, so the write-back, validity callback and focus moves are skipped here.
            if (!myPastingData)
            {
                UpdateHazardScenarioFromDgvRow(hazardScenario, r.Index);
                if (myCheckForValidInput != null)
                {
                    myCheckForValidInput.Invoke(this, new EventArgs());
                }

                // With exactly one data row, the one just added, the cursor moves to its first
                // input cell.
                if (flexGrid1.Rows.Count - flexGrid1.Rows.Fixed == 1)
                {
                    flexGrid1.Select(flexGrid1.Rows.Fixed, 1);
                }

                txtPopulationSize.TextBox.Select();
            }

            // These notifications also go out during a paste, once per added row.
            if (myUpdateNumHazardScenarios != null)
            {
                myUpdateNumHazardScenarios.Invoke(myHazardAssessment, new EventArgs());
            }

            if (myCheckForChangedInputDataTemplate != null)
            {
                myCheckForChangedInputDataTemplate.Invoke(myHazardAssessment, new EventArgs());
            }
        }

        public void ResetChangeIndicators(bool flagChanges)
        {
            // Clears all cell styles from row 1 down, columns 1 to 16, removing both change and
            // error highlights; the error column list is emptied to match.
            ResetCellForeColors();
            myUpdateCellBackgroundOnChange = flagChanges;
            myHazardAssessment.Dirty = false;
            myListErrorColumns.Clear();
        }

        private void ResetCellForeColors()
        {
            try
            {
                // Any exception while building or styling the range is swallowed so the population
                // box colour is still reset.
                C1.Win.C1FlexGrid.CellRange cr = flexGrid1.GetCellRange(1, 1, flexGrid1.Rows.Count - 1, 16);
                cr.Style = null;
            }
            catch (Exception) { }

            txtPopulationSize.TextBox.BackColor = Color.White;
        }

        /// <summary>
        /// Gets the next hazard scenario name to use
        /// </summary>
        public string GetNextHazardScenarioName()
        {
            // Only names containing Contact Profile followed by an integer count. Replace strips
            // the prefix wherever it appears, so My Contact Profile 2 becomes My 2, fails to parse
            // and is ignored. With Contact Profile 3, Contact Profile 7 and Site A the result is
            // Contact Profile 8; with no profiles it is Contact Profile 1.
            int maxContactID = 0;

            foreach (BatchInputContactProfile c in myHazardAssessment.ContactProfiles)
            {
                if (c.Name.Contains("Contact Profile "))
                {
                    string tempID = c.Name.Replace("Contact Profile ", string.Empty);
                    int myInt;
                    if (!string.IsNullOrEmpty(tempID))
                    {
                        if (int.TryParse(tempID, out myInt))
                        {
                            if (myInt > maxContactID)
                            {
                                maxContactID = myInt;
                            }
                        }
                    }
                }
            }

            maxContactID++;
            return "Contact Profile " + maxContactID.ToString();
        }

        /// <summary>
        /// Catch any de-selection that would cause a commit of value in to datatable (eg.
        /// when calculate button pressed)
        /// </summary>
        public void CommitDataGridViewCellChanges()
        {
            // Moving focus off the grid ends any open cell editor, so its value reaches the
            // CellChanged handler and the profile before the caller continues.
            txtPopulationSize.TextBox.Select();
        }

        /// <summary>
        /// Validates one cell of a data row and styles it. In normal mode an error marks just that
        /// cell and a valid combination paints the Current Path to Surface Layer group green or
        /// clears it; in validation mode an error marks the whole group and a valid result leaves
        /// styles alone. Every error lists the column in myListErrorColumns.
        /// </summary>
        private void CheckCellChangeForErrors(C1.Win.C1FlexGrid.RowColEventArgs e, bool validateContactProfileMode)
        {
            if (e.Row > 1)
            {
                try
                {
                    // Columns 2 to 6 together pick a fibrillation data file, so a change to any of
                    // them rechecks the whole combination.
                    if (e.Col >= ColumnIndexCurrentPath && e.Col <= ColumnIndexSurfaceLayer)
                    {
                        string currentPath = string.Empty;
                        string footwear = string.Empty;
                        string wetDry = string.Empty;
                        string soilRes = string.Empty;
                        string surfaceLayer = string.Empty;

                        // A null cell throws here. The catch below then styles only the changed
                        // cell and records its column.
                        currentPath = flexGrid1[e.Row, ColumnIndexCurrentPath].ToString();
                        footwear = flexGrid1[e.Row, ColumnIndexFootwear].ToString();
                        wetDry = flexGrid1[e.Row, ColumnIndexWetDry].ToString();
                        surfaceLayer = flexGrid1[e.Row, ColumnIndexSurfaceLayer].ToString();

                        // Template mode ignores the Soil Res cell and uses the fixed string 0 for
                        // Hand to Hand and 50 for every other path.
                        if (myTemplateMode)
                        {
                            if (currentPath == "Hand to Hand")
                            {
                                soilRes = "0";
                            }
                            else
                            {
                                soilRes = "50";
                            }
                        }
                        else
                        {
                            soilRes = flexGrid1[e.Row, ColumnIndexSoilRes].ToString();
                        }

                        if (e.Col == ColumnIndexCurrentPath)
                        {
                            currentPath = flexGrid1[e.Row, e.Col].ToString();
                        }
                        else if(e.Col == ColumnIndexFootwear)
                        {
                            footwear = flexGrid1[e.Row, e.Col].ToString();
                        }
                        else if (e.Col == ColumnIndexWetDry)
                        {
                            wetDry = flexGrid1[e.Row, e.Col].ToString();
                        }
                        else if (e.Col == ColumnIndexSoilRes)
                        {
                            soilRes = flexGrid1[e.Row, e.Col].ToString();
                        }
                        else if (e.Col == ColumnIndexSurfaceLayer)
                        {
                            surfaceLayer = flexGrid1[e.Row, e.Col].ToString();
                        }

                        // The five values are combined into a file name; an empty name, or one
                        // missing from ListSupportedFibDataFilenames, makes the combination an
                        // error.
                        string fibDataFilename = BatchInputContactProfile.BuildFibrillationDataFilename(currentPath,
                            footwear, soilRes, wetDry, surfaceLayer);
                        C1.Win.C1FlexGrid.CellRange cr = flexGrid1.GetCellRange(e.Row, e.Col);
                        C1.Win.C1FlexGrid.CellRange crCp = flexGrid1.GetCellRange(e.Row, ColumnIndexCurrentPath, e.Row,
                            ColumnIndexSurfaceLayer);

                        if (string.IsNullOrEmpty(fibDataFilename))
                        {
                            if (validateContactProfileMode)
                            {
                                crCp.Style = myStyleError;
                            }
                            else
                            {
                                cr.Style = myStyleError;
                            }
                            
                            if (!myListErrorColumns.Contains(e.Col))
                            {
                                myListErrorColumns.Add(e.Col);
                            }
                        }
                        else if(!myBatchProcessor.ListSupportedFibDataFilenames.Contains(fibDataFilename))
                        {
                            if (validateContactProfileMode)
                            {
                                crCp.Style = myStyleError;
                            }
                            else
                            {
                                cr.Style = myStyleError;
                            }
                            
                            if (!myListErrorColumns.Contains(e.Col))
                            {
                                myListErrorColumns.Add(e.Col);
                            } 
                        }
                        else
                        {
                            // In validation mode a valid group keeps whatever styles it has, so an
                            // earlier error style on these cells is not cleared by
                            // ValidateContactProfiles.
                            if (!validateContactProfileMode)
                            {
                                if (myUpdateCellBackgroundOnChange)
                                {
                                    crCp.Style = myStyleChangedCell;
                                }
                                else
                                {
                                    crCp.Style = null;
                                }
                            }
                        }
                    }
                    else if (e.Col == ColumnIndexPercentEpr)
                    {
                        // %EPR only has to be present; its value is not range-checked. A null cell
                        // throws on ToString and the catch below styles it as an error.
                        C1.Win.C1FlexGrid.CellRange cr = flexGrid1.GetCellRange(e.Row, e.Col);
                        if (string.IsNullOrEmpty(flexGrid1[e.Row, e.Col].ToString()))
                        {
                            cr.Style = myStyleError;
                            if (!myListErrorColumns.Contains(e.Col))
                            {
                                myListErrorColumns.Add(e.Col);
                            }
                        }
                        else if (myUpdateCellBackgroundOnChange && !validateContactProfileMode)
                        {
                            cr.Style = myStyleChangedCell;
                        }
                        else
                        {
                            cr.Style = null;
                        }

                    }
                }
                catch (Exception)
                {
                    // Any failure, such as a null cell in the group, marks only the changed cell
                    // and lists its column.
                    C1.Win.C1FlexGrid.CellRange cr = flexGrid1.GetCellRange(e.Row, e.Col);
                    cr.Style = myStyleError;
                    if (!myListErrorColumns.Contains(e.Col))
                    {
                        myListErrorColumns.Add(e.Col);
                    }
                }
            }

        }


        /// <summary>
        /// Runs after every cell value change, including ones made by code. Nothing happens while
        /// the control is unbound, while the batch processor is parsing or processing, or while a
        /// row is being added.
        /// </summary>
        private void dgvHazardScenarios1_CellChanged(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            C1.Win.C1FlexGrid.C1FlexGrid g = sender as C1.Win.C1FlexGrid.C1FlexGrid;
            if (g != null)
            {
                if (myInitialised && !myBatchProcessor.Parsing && !myBatchProcessor.Processing &&
                    !myAddingRow)
                {
                    // Any accepted change dirties the assessment before validation, even on a row
                    // with no profile.
                    myHazardAssessment.Dirty = true;
                    CheckCellChangeForErrors(e, false);
                    BatchInputContactProfile cp = g.Rows[e.Row].UserData as BatchInputContactProfile;

                    if (cp != null)
                    {
                        // Dependent-cell rules run only when not muted and only on data rows.
                        if (myValidateCellChange && e.Row >= 2)
                        {
                            if (g[e.Row, e.Col] != null)
                            {
                                if (e.Col == ColumnIndexContactScenario)
                                {
                                    // A recognised scenario overwrites the exposure columns with
                                    // its preset values. Each write raises CellChanged again, so
                                    // myValidateCellChange is switched off around them and
                                    // restored afterwards. A name GetAccessScenarioByName doesn't
                                    // find leaves the values as they are.
                                    AccessScenario a =
                                        AccessScenario.GetAccessScenarioByName(g[e.Row, e.Col].ToString());

                                    if (a != null)
                                    {
                                        bool valid = myValidateCellChange;
                                        myValidateCellChange = false;
                                        g[e.Row, ColumnIndexNumContactsIndividual] = a.ContactsPerPeriodIndividual;
                                        g[e.Row, ColumnIndexContactsDurationIndividual] = a.ContactDurationSecsIndividual;
                                        g[e.Row, ColumnIndexNumContactsSocietal] = a.ContactsPerPeriodGroup;
                                        g[e.Row, ColumnIndexContactsDurationSocietal] = a.ContactDurationSecsGroup;


                                        if (myBatchProcessor.TimeBaseMode.TimeBaseModeEnum == Enumerations.TimeBaseModeEnum.GatheringTimeDependent)
                                        {
                                            g[e.Row, ColumnIndexNumGatheringsIndividual] = a.NumAttendancesPerYearIndividual;
                                            g[e.Row, ColumnIndexGatheringDurationIndividual] = a.AttendanceDurationHoursIndividual;
                                            g[e.Row, ColumnIndexNumGatheringsSocietal] = a.NumGatheringsGroup;
                                            g[e.Row, ColumnIndexGatheringDurationSocietal] = a.GatheringDurationGroup;
                                        }
                                        myValidateCellChange = valid;
                                    }
                                }
                                else if (e.Col == ColumnIndexCurrentPath)
                                {
                                    // Choosing Hand to Hand sets Footwear to None and, outside
                                    // template mode, Soil Res to 0; these writes re-enter this
                                    // handler and are validated like user edits.
                                    if (g[e.Row, e.Col].ToString() == "Hand to Hand")
                                    {
                                        //handled in template mode
                                        if (!myTemplateMode)
                                        {
                                            g[e.Row, ColumnIndexSoilRes] = "0";
                                        }
                                        g[e.Row, ColumnIndexFootwear] = "None";
                                    }
                                }
                            }
                        }

                        // The row's values, including any just filled in above, are copied into
                        // the profile unless a paste is running.
                        if (!myPastingData)
                        {
                            UpdateHazardScenarioFromDgvRow(cp, e.Row);
                        }

                        if (myUpdateCellBackgroundOnChange)
                        {
                            C1.Win.C1FlexGrid.CellRange cr = flexGrid1.GetCellRange(e.Row, e.Col);
                            // Only unstyled cells turn green, so an error style set by
                            // CheckCellChangeForErrors stays visible.
                            if (cr.Style == null)
                            {
                                cr.Style = myStyleChangedCell;
                            }

                            // The study host hears about the change only when change highlighting
                            // is on; the template host below is told either way.
                            SetChangedFlagStudy();
                        }

                        if (myCheckForChangedInputDataTemplate != null)
                        {
                            myCheckForChangedInputDataTemplate.Invoke(myHazardAssessment, new EventArgs());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs before the grid deletes a row. Rows without a profile, such as headers or the
        /// totals row, are kept by cancelling; otherwise the profile leaves the assessment before
        /// its row goes and the hosts are notified.
        /// </summary>
        private void dgvHazardScenarios1_BeforeDeleteRow(object sender,  C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            BatchInputContactProfile cp = flexGrid1.Rows[e.Row].UserData as BatchInputContactProfile;
            if (cp != null)
            {
                myHazardAssessment.ContactProfiles.Remove(cp);

                //need to redo errors list next time data populated
                if (myCheckForValidInput != null)
                {
                    myCheckForValidInput.Invoke(this, new EventArgs());
                }
                if (myUpdateNumHazardScenarios != null)
                {
                    myUpdateNumHazardScenarios.Invoke(myHazardAssessment, new EventArgs());
                }
                if (myCheckForChangedInputDataTemplate != null)
                {
                    myCheckForChangedInputDataTemplate.Invoke(myHazardAssessment, new EventArgs());
                }
                SetChangedFlagStudy();
            }
            else
            {
                e.Cancel = true;
            }
        }

        public bool CheckForInputDataError()
        {
            // An invalid population size settles the result; grid cells are scanned only when it
            // is valid.
            bool someError = false;

            if (labelInvalidPopSize.Visible)
            {
                someError = true;
            }
            else
            {
                // For each listed column, scans from row 1 and stops at the first error-styled
                // cell, scrolling it into view. The break leaves only the inner loop, so every
                // listed column is scanned and the cell left in view is the one found in the last
                // column with an error.
                foreach (int i in myListErrorColumns)
                {
                    for (int r = 1; r < flexGrid1.Rows.Count; r++)
                    {
                        C1.Win.C1FlexGrid.CellRange cr = flexGrid1.GetCellRange(r, i);
                        if (cr.Style != null)
                        {
                            if (cr.Style.Name == myErrorCellStyleName)
                            {
                                someError = true;
                                flexGrid1.ShowCell(r, i);
                                break;
                            }
                        }
                    }
                }
            }

            return someError;
        }

        /// <summary>
        /// Cancels editing on rows without a profile and, for columns 9 through 14, unless the
        /// row's contact scenario is exactly AccessScenario.OtherString.
        /// </summary>
        private void dgvHazardScenarios1_BeforeEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            bool cancellMode = false;

            if (flexGrid1.Rows[e.Row].UserData == null)
            {
                cancellMode = true;
            }
            else if ((e.Col >= ColumnIndexNumContactsIndividual) && (e.Col <= ColumnIndexContactsDurationSocietal))
            {
            #region Can only edit these cells if "Other ..." contact scenario selected

                cancellMode = true;
                // Convert.ToString turns a null cell into an empty string, so an empty scenario
                // also blocks editing.
                string lang = Convert.ToString(flexGrid1[e.Row, ColumnIndexContactScenario]);

                if (!string.IsNullOrEmpty(lang))
                {
                    if (lang == AccessScenario.OtherString)
                    {
                        cancellMode = false;
                    }
                }
                #endregion
            }
            
            e.Cancel = cancellMode;
        }

        /// <summary>
        /// Copy paste from clipboard
        /// </summary>
        private void flexGrid1_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+V goes through PasteToGrid so that rows are added and profiles updated; Ctrl+C
            // copies the selection. Both are ignored when the control is read-only.
            if (!myReadOnly)
            {
            #region CopyPaste

                if (e.Control)
                {
                    if (e.KeyCode == Keys.V)
                    {
                        //Paste
                        this.PasteToGrid();
                    }
                    else if (e.KeyCode == Keys.C)
                    {
                        flexGrid1.Copy();
                    }
                }
            #endregion
            }
        }

        /// <summary>
        /// Pastes clipboard data to the grid
        /// </summary>
        private bool PasteToGrid()
        {
            // Pastes tab- and newline-separated clipboard text starting at the selection's
            // top-left cell. The start must be a data row in an input column, so result columns
            // are never pasted into.
            bool pasteOk = false;
            int inputStartRow = flexGrid1.Selection.r1;
            int inputStartCol = flexGrid1.Selection.c1;

            if (inputStartRow >= flexGrid1.Rows.Fixed && inputStartCol < ColumnIndexProbStart)
            {
                // myPastingData stops AddHazardScenario and CellChanged from writing rows back
                // mid-paste; this method writes them back once at the end.
                myPastingData = true;

                IDataObject iData = Clipboard.GetDataObject();
                if (iData.GetDataPresent(DataFormats.StringFormat))
                {
                    //First strip any extraneous linefeeds / newlines at end of stringformat
                    string clipText = iData.GetData(DataFormats.Text).ToString();
                    // Trailing line breaks are trimmed so a final newline from a spreadsheet copy
                    // doesn't count as an extra row. Only the first line is split into items, so
                    // the column count is taken from it alone.
                    clipText = clipText.TrimEnd(new char[] { '\r', '\n' });

                    //Now get an array of each tab-separated item
                    string[] lines = clipText.Split('\n');
                    string s = lines[0].TrimEnd(new char[] { '\t' });
                    string[] items = s.Split('\t');


                    int numPasteRows = lines.Length;
                    // Data rows available from the start row down to the last profile. Example: 3
                    // profiles fill rows 2 to 4; pasting 5 lines at row 3 leaves room for 2, so 3
                    // profiles are added first.
                    int maxNumCopyRows = myHazardAssessment.ContactProfiles.Count + 2 - inputStartRow;

                    if (numPasteRows > maxNumCopyRows)
                    {
                        int rowsToAdd = 0;
                        rowsToAdd = numPasteRows - maxNumCopyRows;
                        for (int i = 0; i < rowsToAdd; i++)
                        {
                            AddHazardScenario();
                        }
                    }
                    //paste will loop through selection area if number of cells is less than copied grid rows
                    //so avoid this by reselecting grid appropriately
                    if (flexGrid1.Selection.IsSingleCell)
                    {
                        // A single selected cell is widened so the selection covers the data:
                        // multi-line text selects down to the last row and across to column 16, a
                        // single line selects as many columns as it has items, capped at 16.
                        int endColIndex = inputStartCol;

                        if (numPasteRows > 1)
                        {
                            endColIndex = ColumnIndexGatheringDurationSocietal;
                            flexGrid1.Select(inputStartRow, inputStartCol,
                                flexGrid1.Rows.Count - 1, endColIndex, false);
                        }
                        else
                        {
                            if (items.Length > 1)
                            {
                                // Example: a line of 4 items pasted at column 14 would end at
                                // column 17, so it is capped at 16.
                                endColIndex = inputStartCol + items.Length - 1;
                                if (endColIndex > ColumnIndexGatheringDurationSocietal)
                                {
                                    endColIndex = ColumnIndexGatheringDurationSocietal;
                                }
                            }
                            flexGrid1.Select(inputStartRow, inputStartCol, inputStartRow,
                                endColIndex, false);
                        }

                    }
                    else if(flexGrid1.Selection.c2 >= ColumnIndexProbStart)
                    {
                        // A selection that reaches into result columns is trimmed to end at column
                        // 16.
                        flexGrid1.Select(inputStartRow, inputStartCol, flexGrid1.Selection.r2, ColumnIndexGatheringDurationSocietal, false);
                    }
                    
                    try
                    {
                        // Setting Clip writes the text into the selected cells. If the assignment
                        // throws, pasteOk stays false and no profiles are updated.
                        flexGrid1.Clip = clipText;
                        pasteOk = true;
                    }
                    catch
                    {
                    }

                    //now figure out if need to copy last line down
                    if (numPasteRows == 1)
                    {
                        // A single pasted line is repeated down the selection: one value fills
                        // every other selected cell of profile rows, several values are copied row
                        // by row from the row above. numPasteRows is recounted as the number of
                        // selected rows so the write-back below covers all of them.
                        C1.Win.C1FlexGrid.CellRange cr = flexGrid1.Selection;

                        if (items.Length == 1)
                        {
                            //single cell, copy single paste-cell into other selected cell
                            numPasteRows = 0;
                            for (int r = cr.r1; r <= cr.r2; r++)
                            {
                                if (flexGrid1.Rows[r].UserData != null)
                                {
                                    for (int c = cr.c1; c <= cr.c2; c++)
                                    {
                                        if (r != cr.r1 || c != cr.c1)
                                        {
                                            flexGrid1[r, c] = lines[0];
                                        }
                                    }
                                }

                                numPasteRows++;
                            }
                        }
                        else
                        {
                            //multiple individual paste cells, to seln of selected area
                            numPasteRows = 1;
                            // The first selected row already holds the pasted line; each later
                            // profile row copies it from the row above, so it cascades down.
                            for (int r = cr.r1 + 1; r <= cr.r2; r++)
                            {
                                if (flexGrid1.Rows[r].UserData != null)
                                {
                                    for (int c = cr.c1; c <= cr.c2; c++)
                                    {
                                        flexGrid1[r, c] = flexGrid1[r - 1, c];
                                    }
                                }

                                numPasteRows++;
                            }
                        }
                    }

                    // Puts the cursor back on the start row, in the column recorded at the last
                    // mouse press.
                    flexGrid1.Select(inputStartRow, myMouseDownColIndex, false);
                    myPastingData = false;

                    if (pasteOk)
                    {
                        // Copies each affected profile row into its profile now that all pasted
                        // values are in place.
                        for (int i = inputStartRow; i < inputStartRow + numPasteRows; i++)
                        {
                            if (flexGrid1.Rows[i].UserData is BatchInputContactProfile)
                            {
                                UpdateHazardScenarioFromDgvRow(flexGrid1.Rows[i].UserData as BatchInputContactProfile, i);
                            }
                        }
                    }
                }
                myPastingData = false;
            }
            return pasteOk;
        }

        #endregion

        #region ContextMenu

        /// <summary>
        /// Opens the copy and paste menu only when editable and the last press landed on a data row
        /// in a non-header column. Paste is enabled only if that column is an input column and the
        /// clipboard holds text, which is what clipBoardEmpty records.
        /// </summary>
        private void contextMenu1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            bool clipBoardEmpty = false;
            bool cancell = true;

            if (myReadOnly)
            {
                cancell = true;
            }
            else if (myMouseDownColIndex > 0 && myMouseDownRowIndex > 0 && myMouseDownRowIndex >= flexGrid1.Rows.Fixed)
            {
                cancell = false;

                if (myMouseDownColIndex < ColumnIndexProbStart)
                {
                    IDataObject iData = Clipboard.GetDataObject();
                    if (iData.GetDataPresent(DataFormats.StringFormat))
                    {
                        clipBoardEmpty = true;
                    }
                }

                pasteToolStripMenuItem.Enabled = clipBoardEmpty;
            }
            e.Cancel = cancell;
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            flexGrid1.Copy();
        }

        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PasteToGrid();
        }

        #endregion

        /// <summary>
        /// Records where the mouse went down before the grid handles the press. A press outside the
        /// selection selects just that cell; a press inside keeps the selection, so a right-click
        /// acts on the whole range, and records the selection's top-left instead.
        /// </summary>
        private void flexGrid1_BeforeMouseDown(object sender, C1.Win.C1FlexGrid.BeforeMouseDownEventArgs e)
        {
            myMouseDownRowIndex = flexGrid1.MouseRow;
            myMouseDownColIndex = flexGrid1.MouseCol;

            C1.Win.C1FlexGrid.CellRange cr = flexGrid1.Selection;
            if (!cr.ContainsCol(myMouseDownColIndex) || !cr.ContainsRow(myMouseDownRowIndex))
            {
                flexGrid1.Select(myMouseDownRowIndex, myMouseDownColIndex);
            }
            else
            {
                myMouseDownRowIndex = cr.r1;
                myMouseDownColIndex = cr.c1;
            }
        }

        /// <summary>
        /// Marks the assessment dirty and calls the study callback; does nothing while no
        /// assessment is bound.
        /// </summary>
        private void SetChangedFlagStudy()
        {
            if (myHazardAssessment != null)
            {
                myHazardAssessment.Dirty = true;
                if (myCheckForChangedInputDataStudy != null)
                {
                    myCheckForChangedInputDataStudy.Invoke(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Enables Delete only for a selection that starts in the description column, reaches at
        /// least column 10, starts on a data row and ends on a row with a profile, that is, a
        /// row-wide selection of profile rows.
        /// </summary>
        private void flexGrid1_AfterSelChange(object sender, C1.Win.C1FlexGrid.RangeEventArgs e)
        {
            if (e.NewRange.LeftCol == ColumnIndexLocation)
            {
                if (e.NewRange.RightCol >= ColumnIndexContactsDurationIndividual)
                {
                    if (e.NewRange.TopRow >= 2)
                    {
                        if (flexGrid1.Rows[e.NewRange.BottomRow].UserData != null)
                        {
                            buttonItemDeleteRow.Enabled = true;
                        }
                        else
                        {
                            buttonItemDeleteRow.Enabled = false;
                        }
                    }
                    else
                    {
                        buttonItemDeleteRow.Enabled = false;
                    }
                }
                else
                {
                    buttonItemDeleteRow.Enabled = false;
                }
            }
            else
            {
                buttonItemDeleteRow.Enabled = false;
            }
        }

        /// <summary>
        /// Repeats the selection test from AfterSelChange, then deletes bottom-up so removing a row
        /// does not shift the indices of rows still to be visited. Every selected row leaves the
        /// grid; rows with a profile also remove it from the assessment.
        /// </summary>
        private void buttonItemDeleteRow_Click(object sender, EventArgs e)
        {
            if (flexGrid1.Selection.LeftCol == ColumnIndexLocation)
            {
                if (flexGrid1.Selection.RightCol >= ColumnIndexContactsDurationIndividual)
                {
                    if (flexGrid1.Selection.TopRow >= 2)
                    {
                        int bottomRow = flexGrid1.Selection.BottomRow;
                        int topRow = flexGrid1.Selection.TopRow;
                        for (int i = bottomRow; i >= topRow; i--)
                        {
                            BatchInputContactProfile cp = flexGrid1.Rows[i].UserData as BatchInputContactProfile;
                            if (cp != null)
                            {
                                myHazardAssessment.ContactProfiles.Remove(cp);
                                //Assuming these contact profiles being de-selected have not been assigned 
                                //to any batch calc so will not dirty calc control
                            }
                            
                            flexGrid1.Rows.Remove(i);
                        }

                        //need to redo errors list next time data populated
                        if (myCheckForValidInput != null)
                        {
                            myCheckForValidInput.Invoke(this, new EventArgs());
                        }
                        if (myCheckForChangedInputDataTemplate != null)
                        {
                            myCheckForChangedInputDataTemplate.Invoke(myHazardAssessment, new EventArgs());
                        }
                        SetChangedFlagStudy();
                    }
                }
            }
        }

        /// <summary>
        /// In template mode Soil Res and %EPR are locked and given the read-only style;
        /// TemplateMode has to be set before the control loads for this to apply.
        /// </summary>
        private void UserControlHazardAssessment_Load(object sender, EventArgs e)
        {
            if (myTemplateMode)
            {
                flexGrid1.Cols[ColumnIndexPercentEpr].AllowEditing = false;
                flexGrid1.Cols[ColumnIndexSoilRes].AllowEditing = false;
                flexGrid1.Cols[ColumnIndexPercentEpr].Style = myStyleReadOnly;
                flexGrid1.Cols[ColumnIndexSoilRes].Style = myStyleReadOnly;
            }
        }

        /// <summary>
        /// Rechecks every non-fixed row in validation mode: the Current Path check covers the whole
        /// Current Path to Surface Layer combination, and the %EPR check its presence. Errors mark
        /// the whole combination group rather than one cell.
        /// </summary>
        public void ValidateContactProfiles()
        {
            for (int i = flexGrid1.Rows.Fixed; i < flexGrid1.Rows.Count; i++)
            {
                CheckCellChangeForErrors(new C1.Win.C1FlexGrid.RowColEventArgs(i, ColumnIndexCurrentPath), true);
                CheckCellChangeForErrors(new C1.Win.C1FlexGrid.RowColEventArgs(i, ColumnIndexPercentEpr), true);
            }
        }

        #region InitializeComponent

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Components created with the components container, such as the context menu and style
            // manager, are disposed through it; child controls are disposed by base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControlHazardAssessment));
            this.bar1 = new DevComponents.DotNetBar.Bar();
            this.buttonItemAdd = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItemDeleteRow = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem1 = new DevComponents.DotNetBar.LabelItem();
            this.txtPopulationSize = new DevComponents.DotNetBar.TextBoxItem();
            this.buttonItemUsersPic = new DevComponents.DotNetBar.ButtonItem();
            this.labelInvalidPopSize = new DevComponents.DotNetBar.LabelItem();
            this.styleManager1 = new DevComponents.DotNetBar.StyleManager(this.components);
            this.flexGrid1 = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.contextMenuCopyPaste = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.bar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.flexGrid1)).BeginInit();
            this.contextMenuCopyPaste.SuspendLayout();
            this.SuspendLayout();
            // 
            // bar1
            // 
            this.bar1.AntiAlias = true;
            this.bar1.Dock = System.Windows.Forms.DockStyle.Top;
            this.bar1.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.bar1.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItemAdd,
            this.buttonItemDeleteRow,
            this.labelItem1,
            this.txtPopulationSize,
            this.buttonItemUsersPic,
            this.labelInvalidPopSize});
            this.bar1.Location = new System.Drawing.Point(0, 0);
            this.bar1.Name = "bar1";
            this.bar1.Size = new System.Drawing.Size(1001, 25);
            this.bar1.Stretch = true;
            this.bar1.Style = DevComponents.DotNetBar.eDotNetBarStyle.Metro;
            this.bar1.TabIndex = 0;
            this.bar1.TabStop = false;
            this.bar1.Text = "bar1";
            // 
            // buttonItemAdd
            // 
            this.buttonItemAdd.Image = global::Argon.Properties.Resources.action_add_16xMD;
            this.buttonItemAdd.Name = "buttonItemAdd";
            this.buttonItemAdd.Text = "buttonItemAdd";
            this.buttonItemAdd.Tooltip = "Add Contact Profile";
            this.buttonItemAdd.Click += new System.EventHandler(this.buttonItemAdd_Click);
            // 
            // buttonItemDeleteRow
            // 
            this.buttonItemDeleteRow.Enabled = false;
            this.buttonItemDeleteRow.Image = global::Argon.Properties.Resources.DeleteHS;
            this.buttonItemDeleteRow.Name = "buttonItemDeleteRow";
            this.buttonItemDeleteRow.Text = "buttonItem2";
            this.buttonItemDeleteRow.Tooltip = "Delete selected Contact Profiles";
            this.buttonItemDeleteRow.Click += new System.EventHandler(this.buttonItemDeleteRow_Click);
            // 
            // labelItem1
            // 
            this.labelItem1.Name = "labelItem1";
            this.labelItem1.PaddingLeft = 30;
            this.labelItem1.Text = "Population Size";
            // 
            // txtPopulationSize
            // 
            this.txtPopulationSize.FocusHighlightColor = System.Drawing.Color.White;
            this.txtPopulationSize.Name = "txtPopulationSize";
            this.txtPopulationSize.Text = "1";
            this.txtPopulationSize.TextBoxWidth = 40;
            this.txtPopulationSize.WatermarkColor = System.Drawing.SystemColors.GrayText;
            this.txtPopulationSize.TextChanged += new System.EventHandler(this.txtPopulationSize_TextChanged);
            // 
            // buttonItemUsersPic
            // 
            this.buttonItemUsersPic.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItemUsersPic.Image = global::Argon.Properties.Resources.user_16xLG;
            this.buttonItemUsersPic.Name = "buttonItemUsersPic";
            // 
            // labelInvalidPopSize
            // 
            this.labelInvalidPopSize.BackColor = System.Drawing.Color.Red;
            this.labelInvalidPopSize.ForeColor = System.Drawing.Color.White;
            this.labelInvalidPopSize.Name = "labelInvalidPopSize";
            this.labelInvalidPopSize.PaddingLeft = 10;
            this.labelInvalidPopSize.PaddingRight = 10;
            this.labelInvalidPopSize.Text = "Please enter value between 1 & 1000";
            this.labelInvalidPopSize.Visible = false;
            // 
            // styleManager1
            // 
            this.styleManager1.ManagerStyle = DevComponents.DotNetBar.eStyle.Metro;
            this.styleManager1.MetroColorParameters = new DevComponents.DotNetBar.Metro.ColorTables.MetroColorGeneratorParameters(System.Drawing.Color.White, System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(87)))), ((int)(((byte)(154))))));
            // 
            // flexGrid1
            // 
            this.flexGrid1.AllowDelete = true;
            this.flexGrid1.AllowDragging = C1.Win.C1FlexGrid.AllowDraggingEnum.None;
            this.flexGrid1.AllowMerging = C1.Win.C1FlexGrid.AllowMergingEnum.FixedOnly;
            this.flexGrid1.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
            this.flexGrid1.BackColor = System.Drawing.Color.White;
            this.flexGrid1.ColumnInfo = resources.GetString("flexGrid1.ColumnInfo");
            this.flexGrid1.ContextMenuStrip = this.contextMenuCopyPaste;
            this.flexGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flexGrid1.Location = new System.Drawing.Point(0, 25);
            this.flexGrid1.Name = "flexGrid1";
            this.flexGrid1.Rows.Count = 2;
            this.flexGrid1.Rows.DefaultSize = 19;
            this.flexGrid1.Rows.Fixed = 2;
            this.flexGrid1.Size = new System.Drawing.Size(1001, 278);
            this.flexGrid1.StyleInfo = resources.GetString("flexGrid1.StyleInfo");
            this.flexGrid1.TabIndex = 4;
            this.flexGrid1.VisualStyle = C1.Win.C1FlexGrid.VisualStyle.System;
            this.flexGrid1.BeforeMouseDown += new C1.Win.C1FlexGrid.BeforeMouseDownEventHandler(this.flexGrid1_BeforeMouseDown);
            this.flexGrid1.AfterSelChange += new C1.Win.C1FlexGrid.RangeEventHandler(this.flexGrid1_AfterSelChange);
            this.flexGrid1.BeforeEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.dgvHazardScenarios1_BeforeEdit);
            this.flexGrid1.CellChanged += new C1.Win.C1FlexGrid.RowColEventHandler(this.dgvHazardScenarios1_CellChanged);
            this.flexGrid1.BeforeDeleteRow += new C1.Win.C1FlexGrid.RowColEventHandler(this.dgvHazardScenarios1_BeforeDeleteRow);
            this.flexGrid1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.flexGrid1_KeyDown);
            // 
            // contextMenuCopyPaste
            // 
            this.contextMenuCopyPaste.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem});
            this.contextMenuCopyPaste.Name = "contextMenuFaultFrequency";
            this.contextMenuCopyPaste.Size = new System.Drawing.Size(103, 48);
            this.contextMenuCopyPaste.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenu1_Opening);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Image = global::Argon.Properties.Resources.CopyHS;
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(102, 22);
            this.copyToolStripMenuItem.Text = "Copy";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Image = global::Argon.Properties.Resources.PasteHS;
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            this.pasteToolStripMenuItem.Size = new System.Drawing.Size(102, 22);
            this.pasteToolStripMenuItem.Text = "Paste";
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // UserControlHazardAssessment
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.flexGrid1);
            this.Controls.Add(this.bar1);
            this.Name = "UserControlHazardAssessment";
            this.Size = new System.Drawing.Size(1001, 303);
            this.Load += new System.EventHandler(this.UserControlHazardAssessment_Load);
            ((System.ComponentModel.ISupportInitialize)(this.bar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.flexGrid1)).EndInit();
            this.contextMenuCopyPaste.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private DevComponents.DotNetBar.Bar bar1;
        private DevComponents.DotNetBar.ButtonItem buttonItemAdd;
        private DevComponents.DotNetBar.ButtonItem buttonItemDeleteRow;
        private DevComponents.DotNetBar.LabelItem labelItem1;
        /// <summary>
        /// Population size input; its TextChanged handler validates the value and writes it to the
        /// assessment.
        /// </summary>
        private DevComponents.DotNetBar.TextBoxItem txtPopulationSize;
        private DevComponents.DotNetBar.StyleManager styleManager1;
        private DevComponents.DotNetBar.LabelItem labelInvalidPopSize;
        /// <summary>
        /// Grid with two fixed header rows and merging limited to fixed cells; its column layout is
        /// read from the ColumnInfo resource.
        /// </summary>
        private C1.Win.C1FlexGrid.C1FlexGrid flexGrid1;
        private ContextMenuStrip contextMenuCopyPaste;
        private ToolStripMenuItem copyToolStripMenuItem;
        private ToolStripMenuItem pasteToolStripMenuItem;
        /// <summary>
        /// Icon and '+' text set by AssignPopulationSizeImage from the population size.
        /// </summary>
        private DevComponents.DotNetBar.ButtonItem buttonItemUsersPic;
        #endregion
    }
}
