/*
 * A WinForms control that edits one voltage system's fault data rows in a C1FlexGrid, with a text
 * box for the system's total fault frequency. Initialise stores the references and builds the cell
 * styles the first time it runs, so it must come before LoadInputSystem, which adds a grid row for
 * each fault data object and keeps that object in the row's UserData. User edits pass through the
 * CellChanged handler: the value is checked, an edited fault frequency is locked, the values are
 * copied back to the object and the system is marked dirty. The system total is shared equally
 * among the unlocked rows, and UpdateProbabilities adds read-only result columns. The flags for
 * initialised, adding, pasting and auto-updating let the handlers tell the code's own cell writes
 * apart from user edits.
 */
using Argon.BatchProcessing;
using Argon.UserControls.BatchProcessing;
using Argon.Utilities;
using C1.Win.C1FlexGrid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

#pragma warning disable 1591

namespace Argon.UserControls.BatchProcessing
{
    /// <summary>
    /// User Control that represents a Voltage System in the Batch grid
    /// This control is coupled closely to its parent object and functions as part of user control hierarchy
    /// </summary>
    public partial class UserControlVoltageSystem : UserControl
    {
        /// <summary>
        /// Set once in the constructor from FaultFrequencyHelper and used as the display format for
        /// the fault frequency column and both locked styles, so all of them show values the same
        /// way.
        /// </summary>
        private readonly string FaultFrequencyDisplayFormat;

        //cols need to change if moved in the grid
        private const int ColumnIndexAssetName = 1;
        /// <summary>
        /// These indices are also used as bounds: columns from ColumnIndexAssetName to
        /// ColumnIndexFaultFrequency are the editable input block that row copying, selection
        /// checks and row deletion work on.
        /// </summary>
        private const int ColumnIndexClearingTime = 2;
        private const int ColumnIndexEPR = 3;
        private const int ColumnIndexFaultFrequency = 4;
        /// <summary>
        /// Probability columns are added from this index to the end and removed from it again.
        /// PasteToGrid also tests the literal 5, so that must change along with this value.
        /// </summary>
        private const int ColumnIndexProbStart = 5;

        /// <summary>
        /// Style names are the keys in the grid's Styles collection. CheckForGridError finds error
        /// cells by comparing against ErrorCellStyleName, so a cell counts as an error only while
        /// it holds that exact style.
        /// </summary>
        private const string ChangedCellStyleName = "changedCellStyle";
        private const string ErrorCellStyleName = "errorCellStyle";
        private const string ReadOnlyCellStyleName = "readOnlyCellStyle";
        private const string ReadOnlyRedCellStyleName = "readOnlyRedCellStyle";

        private const string LockedCellStyleName = "lockedCellStyle";

        private const string LockedAndChangedCellStyleName = "lockedAndChangedCellStyle";

        /// <summary>
        /// The base text of the single-lock context menu item. When the menu opens, the row's asset
        /// name is added in parentheses, e.g. "Remove Lock on Fault Frequency (Asset 3)".
        /// </summary>
        private const string ContextMenuRemoveLockFF_Text = "Remove Lock on Fault Frequency";

        /// <summary>
        /// Voltage system object being referenced
        /// </summary>
        [Browsable(false)]
        public BatchInputVoltageSystem VoltageSystem
        {
            get { return myVoltageSystem; }
            set { myVoltageSystem = value; }
        }
        /// <summary>
        /// Read by UpdateProbabilities for the selected hazard assessment, and by the CellChanged
        /// handler, which ignores edits while it is parsing or processing.
        /// </summary>
        [Browsable(false)]
        public BatchProcessor BatchProcessor
        {
            get { return myBatchProcessor; }
            set { myBatchProcessor = value; }
        }
        /// <summary>
        /// Called directly, with this control as sender, after rows are added or deleted. A null
        /// value means no check is run.
        /// </summary>
        [Browsable(false)]
        public EventHandler CheckForValidInput
        {
            get { return myCheckForValidInput; }
            set { myCheckForValidInput = value; }
        }
        /// <summary>
        /// Called by SetChangedFlag each time the system is marked dirty.
        /// </summary>
        [Browsable(false)]
        public EventHandler CheckForChangedInputData
        {
            get { return myCheckForChangedInputData; }
            set { myCheckForChangedInputData = value; }
        }
        /// <summary>
        /// When true, changed cells get the green styles. When false, edits leave cell backgrounds
        /// as they are.
        /// </summary>
        [Browsable(false)]
        public bool UpdateCellBackgroundOnChange
        {
            get { return myUpdateCellBackgroundOnChange; }
            set { myUpdateCellBackgroundOnChange = value; }
        }


        #region Private Fields

        /// <summary>
        /// All style fields stay null until the first Initialise creates them. Code that assigns
        /// styles therefore needs Initialise to have run.
        /// </summary>
        private CellStyle myStyleChangedCell;
        private CellStyle myStyleError;
        private CellStyle myStyleReadOnly;
        private CellStyle myStyleReadOnlyRed;
        private CellStyle myFaultFrequencyStyleLocked;

        private CellStyle myFaultFrequencyStyleLockedAndChanged;
        
        private BatchInputVoltageSystem myVoltageSystem;
        private BatchProcessor myBatchProcessor;

        /// <summary>
        /// Gates the text box handler and the CellChanged handler. It is true only after Initialise
        /// has received both a processor and a system.
        /// </summary>
        private bool myInitialised;
        /// <summary>
        /// Set while AddFaultData writes the new row's cells, so the CellChanged handler ignores
        /// those writes.
        /// </summary>
        private bool myAddingRow;
        /// <summary>
        /// Set during PasteToGrid. It stops AddFaultData and the CellChanged handler from copying
        /// each row to its object one at a time, because the paste updates all pasted rows once at
        /// its end.
        /// </summary>
        private bool myPastingData;
        /// <summary>
        /// Set while AutoUpdateFaultFrequency writes shares into the grid, so the CellChanged
        /// handler does not treat those writes as user edits that lock the cell.
        /// </summary>
        private bool myAutoUpdatingFaultFrequency;
        private bool myUpdateCellBackgroundOnChange; //flag for updating cell colors after change
        /// <summary>
        /// Makes sure the styles are added to the grid only by the first Initialise.
        /// </summary>
        private bool myFirstInitialisation;

        /// <summary>
        /// Columns that have received the error style since the last Initialise. Entries are not
        /// removed when an error is cleared; CheckForGridError checks the cell styles again anyway.
        /// </summary>
        private List<int> myListErrorColumns;

        /// <summary>
        /// The cell or selection anchor under the last mouse press, kept for the context menu's
        /// Opening handler. Both are -1 until the first press.
        /// </summary>
        private int myMouseDownRowIndex;
        private int myMouseDownColIndex;

        private EventHandler myCheckForValidInput;
        private EventHandler myCheckForChangedInputData;

        #endregion Private Fields
        /// <summary>
        /// The references start null and myInitialised starts false, so the handlers do nothing
        /// until Initialise supplies a processor and a system.
        /// </summary>
        public UserControlVoltageSystem()
        {
            InitializeComponent();
            FaultFrequencyDisplayFormat = FaultFrequencyHelper.FaultFrequencyDisplayFormatString;

            myVoltageSystem = null;
            myBatchProcessor = null;
            myInitialised    = false;
            myAddingRow      = false;
            myPastingData    = false;
            myCheckForValidInput = null;
            myAutoUpdatingFaultFrequency = false;
            myUpdateCellBackgroundOnChange = false;
            myFirstInitialisation = true;

            myListErrorColumns = new List<int>();

            myMouseDownRowIndex = -1;
            myMouseDownColIndex = -1;
        }

        #region Public Methods

        /// <summary>
        /// Removes every row below header row 0. With only the header present the count is 0 and
        /// nothing is removed. The system's ListFaultData is left unchanged.
        /// </summary>
        public void ClearVoltageSystem()
        {
            flexGrid.Rows.RemoveRange(1, flexGrid.Rows.Count - 1);
        }

        /// <summary>
        /// Rebuilds the probability columns: one column for each contact profile of the selected
        /// hazard assessment, filled from the calculation results attached to each row's fault
        /// data. With no selected assessment, only the removal happens.
        /// </summary>
        public void UpdateProbabilities()
        {
            RemoveProbabilityColumns();

            int colIndex = ColumnIndexProbStart;
            if (myBatchProcessor.SelectedHazardAssesment != null)
            {
                foreach (BatchInputContactProfile hsInput in myBatchProcessor.SelectedHazardAssesment.ContactProfiles)
                {
                    Column newCol = flexGrid.Cols.Add();
                    newCol.AllowEditing = false;
                    newCol.DataType = typeof(double);
                    // The name joins the system voltage with the profile's position in the list,
                    // so columns of different voltage systems and profiles get different names.
                    newCol.Name = "columnProbSys" + VoltageSystem.SystemVoltage.ToString() + myBatchProcessor.SelectedHazardAssesment.ContactProfiles.IndexOf(hsInput).ToString();
                    newCol.Caption = "Pfatality" + "\r\n" + "(" + hsInput.Name + ")";
                    newCol.Style = myStyleReadOnly; //problem, was being set to style from col 4
                    newCol.StyleFixed = flexGrid.Styles["CustomStyle1"];
                    newCol.AllowMerging = false;

                    // The header row and rows without fault data are skipped. Their probability
                    // cells stay empty.
                    foreach (Row faultRow in flexGrid.Rows)
                    {
                        if (faultRow.Index > 0)
                        {

                            BatchInputFaultData bifd = faultRow.UserData as BatchInputFaultData;
                            if (bifd != null)
                            {
                                foreach (BatchCalcSystem systemCalc in bifd.ListBatchCalcSystem)
                                {
                                    foreach (BatchCalcFaultData eg0Calc in systemCalc.ListFaultDataCalcs)
                                    {
                                        // A result matches only when it belongs to this row's
                                        // fault data and to this column's hazard scenario input.
                                        // The first match in a system's list is written and the
                                        // search moves on to the next system calc.
                                        if (eg0Calc.InputFaultData.ID == bifd.ID
                                            && eg0Calc.HazardScenarioCalc.HazardScenarioInput.ID == hsInput.ID)
                                        {
                                            flexGrid[faultRow.Index, newCol.Index] = eg0Calc.ProbabilityFatality;
                                            // A value above 1e-06 overrides the column style with
                                            // red text; e.g. 2e-06 shows in red and 5e-07 keeps
                                            // the blue read-only look.
                                            if (eg0Calc.ProbabilityFatality > 1e-06)
                                            {
                                                CellRange newCellRangeReadOnly = flexGrid.GetCellRange(faultRow.Index, newCol.Index);
                                                newCellRangeReadOnly.Style = myStyleReadOnlyRed;
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    colIndex++;
                }
            }
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Deletes every column from ColumnIndexProbStart to the end. When only the input columns
        /// exist, the count is 0 and nothing changes.
        /// </summary>
        private void RemoveProbabilityColumns()
        {
            flexGrid.Cols.RemoveRange(ColumnIndexProbStart, flexGrid.Cols.Count - ColumnIndexProbStart);
        }

        /// <summary>
        /// myInitialised is cleared first so that setting the text box below does not run the
        /// TextChanged logic against the previous system. The flag is set again at the end only
        /// when both references are non-null.
        /// </summary>
        public void Initialise(BatchProcessor batchProcessor, BatchInputVoltageSystem batchInputSystem, bool updateCellBackgroundOnChange)
        {
            myInitialised = false;
            myBatchProcessor = batchProcessor;
            myVoltageSystem = batchInputSystem;
            myUpdateCellBackgroundOnChange = updateCellBackgroundOnChange;
            txtFaultFrequency.Text = batchInputSystem.SystemFaultFrequency.ToString();

            // The probability columns belong to the previous system's results, so they are
            // dropped. UpdateProbabilities rebuilds them.
            RemoveProbabilityColumns(); //need to do this each time with new system

            if (myFirstInitialisation)
            {
                InitialiseColumnHeadersAndStyles();
                myFirstInitialisation = false;
            }

            // Error tracking begins again for the new system. Dirty is reset so that loading does
            // not count as a user change.
            myListErrorColumns.Clear();

            if (myBatchProcessor != null && myVoltageSystem != null)
            {
                myInitialised = true;
                myVoltageSystem.Dirty = false;
            }
            else
            {
                myInitialised = false;
            }
        }


        /// <summary>
        /// Runs once per control. It prepares the header row and fault frequency column and creates
        /// all six named cell styles that the rest of the class assigns.
        /// </summary>
        private void InitialiseColumnHeadersAndStyles()
        {
            // The taller header leaves room for the two-line captions that UpdateProbabilities
            // builds with "\r\n".
            flexGrid.Rows[0].Height = 30;
            
            // Clears only the UseNumericEditor bit and keeps the other edit flags.
            flexGrid.EditOptions &= ~EditFlags.UseNumericEditor;

            // The display format is applied only when a column named colFaultFrequency exists and
            // already has its own style.
            Column colFaultFrequency = flexGrid.Cols["colFaultFrequency"];
            if (colFaultFrequency != null && colFaultFrequency.Style != null)
            {
                colFaultFrequency.Style.Format = FaultFrequencyDisplayFormat;
            }

            myStyleChangedCell = flexGrid.Styles.Add(ChangedCellStyleName);
            myStyleChangedCell.BackColor = Color.LightGreen;

            myStyleError = flexGrid.Styles.Add(ErrorCellStyleName);
            myStyleError.BackColor = Color.LightPink;
            myStyleError.Font = new Font(myStyleError.Font, FontStyle.Bold);

            myStyleReadOnly = flexGrid.Styles.Add(ReadOnlyCellStyleName);
            myStyleReadOnly.BackColor = Color.LightGray;
            myStyleReadOnly.ForeColor = Color.Blue;
            // Scientific format, so a probability of 0.000123 is shown as 1.23e-4.
            myStyleReadOnly.Format = "#.###e+0";
            myStyleReadOnly.TextAlign = TextAlignEnum.CenterCenter;

            // Created from the read-only style, so it keeps the gray background, format and
            // centering and changes only the text color to red.
            myStyleReadOnlyRed = flexGrid.Styles.Add(ReadOnlyRedCellStyleName, myStyleReadOnly);
            myStyleReadOnlyRed.ForeColor = Color.Red;

            // Locked fault frequency cells show red text. The locked-and-changed version below
            // also adds the green changed background, so both states can be seen at once.
            myFaultFrequencyStyleLocked = flexGrid.Styles.Add(LockedCellStyleName);
            myFaultFrequencyStyleLocked.ForeColor = Color.Red;
            myFaultFrequencyStyleLocked.Format = FaultFrequencyDisplayFormat;
            myFaultFrequencyStyleLocked.TextAlign = TextAlignEnum.CenterCenter;

            myFaultFrequencyStyleLockedAndChanged = flexGrid.Styles.Add(LockedAndChangedCellStyleName);
            myFaultFrequencyStyleLockedAndChanged.BackColor = Color.LightGreen;
            myFaultFrequencyStyleLockedAndChanged.ForeColor = Color.Red;
            myFaultFrequencyStyleLockedAndChanged.Format = FaultFrequencyDisplayFormat;
            myFaultFrequencyStyleLockedAndChanged.TextAlign = TextAlignEnum.CenterCenter;

        }
        #endregion Private Methods

        #region Event Handlers

        /// <summary>
        /// Runs only after Initialise. A non-empty value that double.TryParse accepts becomes the
        /// system fault frequency and is shared out at once. Empty or unparsable text, e.g. "abc",
        /// shows the invalid label and leaves the model unchanged. SetChangedFlag is called in both
        /// cases.
        /// </summary>
        private void txtFaultFrequency_TextChanged(object sender, EventArgs e)
        {
            if (myInitialised)
            {
                Cursor.Current = Cursors.WaitCursor;
                bool isInvalid  = false;
                // The starting value of 1 is never used: it is overwritten by TryParse and read
                // only when parsing succeeded.
                double systemFF = 1;

                if (string.IsNullOrEmpty(txtFaultFrequency.Text))
                {
                    isInvalid = true;
                }
                else if (!double.TryParse(txtFaultFrequency.Text, out systemFF))
                {
                    isInvalid = true;
                }

                if (!isInvalid)
                {
                    myVoltageSystem.SystemFaultFrequency = systemFF;
                    AutoUpdateFaultFrequency();
                    if (myUpdateCellBackgroundOnChange)
                    {
                        txtFaultFrequency.TextBox.BackColor = Color.LightGreen;
                    }
                }
                labelInvalidFaultFrequency.Visible = isInvalid;
                Cursor.Current = Cursors.Default;
                SetChangedFlag();
            }
        }

        /// <summary>
        /// Divides the system fault frequency by the number of fault data objects, locked ones
        /// included, and writes that share to each unlocked row. E.g. 0.9 across 3 rows writes 0.3;
        /// if one of them is locked it keeps its own value, so the rows need not add up to the
        /// total. With no rows the double division gives infinity or NaN, but no row receives it.
        /// </summary>
        private void AutoUpdateFaultFrequency()
        {
            double fraction = myVoltageSystem.SystemFaultFrequency / myVoltageSystem.ListFaultData.Count;
            myAutoUpdatingFaultFrequency = true;
            // The header row has no fault data in UserData and is skipped.
            foreach (Row row in flexGrid.Rows)
            {
                BatchInputFaultData bifd = row.UserData as BatchInputFaultData;
                if (bifd != null && !bifd.FaultFrequencyLocked)
                {
                    flexGrid[row.Index, ColumnIndexFaultFrequency] = fraction;
                }
            }
            myAutoUpdatingFaultFrequency = false;
        }

        /// <summary>
        /// Appends a row with a new fault data object named by GetNextAssetName. The object goes
        /// into the row's UserData and into the system's list. The clearing time, EPR and fault
        /// frequency come from the row above unless this is the first data row, a paste is running,
        /// or the row above shows an error.
        /// </summary>
        public void AddFaultData()
        {
            // Marks the row as being added so that the cell writes below do not reach the
            // CellChanged logic before UserData and the list are complete.
            myAddingRow = true;
            myVoltageSystem.Dirty = true;
            int iRowIndex = flexGrid.Rows.Add().Index;
            BatchInputFaultData eg0Input = new BatchInputFaultData();
            
            eg0Input.AssetName = GetNextAssetName();
            flexGrid.Rows[iRowIndex].UserData = eg0Input;
            flexGrid[iRowIndex, ColumnIndexAssetName] = eg0Input.AssetName;


            bool previousRowHasError = false;
            // Scans input columns 1 to 4 of the row above for the error style. For the first data
            // row this scans the header row, but the iRowIndex > 1 test below picks defaults in
            // that case anyway.
            for (int iCheckError = ColumnIndexAssetName; iCheckError <= ColumnIndexFaultFrequency; iCheckError++)
            {
                
                CellRange correspondingCell = flexGrid.GetCellRange(iRowIndex - 1, iCheckError);
                if (correspondingCell.Style != null &&
                    correspondingCell.Style.Name == myStyleError.Name)
                {
                    previousRowHasError = true;
                    break;
                }

            }
            
            //use values from previous row otherwise use default
            if (iRowIndex > 1 //there was a previous row added
                && !myPastingData    //not pasting data
                && !previousRowHasError)  //not user is not trying to correct invalid input in a column, so use previous row data instead of defaults
            {
                flexGrid[iRowIndex, ColumnIndexClearingTime] = flexGrid[iRowIndex - 1, ColumnIndexClearingTime];
                flexGrid[iRowIndex, ColumnIndexEPR] = flexGrid[iRowIndex - 1, ColumnIndexEPR];
                flexGrid[iRowIndex, ColumnIndexFaultFrequency] = flexGrid[iRowIndex - 1, ColumnIndexFaultFrequency];
            }
            else //use defaults
            {
                flexGrid[iRowIndex, ColumnIndexClearingTime] = eg0Input.ClearingTime;
                flexGrid[iRowIndex, ColumnIndexEPR] = eg0Input.EPR;
                flexGrid[iRowIndex, ColumnIndexFaultFrequency] = eg0Input.FaultFrequency;
            }
            // The object is added to the list only after its cells are set, so the row count used
            // by AutoUpdateFaultFrequency further down includes the new row.
            myVoltageSystem.ListFaultData.Add(eg0Input);
            myAddingRow = false;

            if (myUpdateCellBackgroundOnChange)
            {
                CellRange addedRows = flexGrid.GetCellRange(iRowIndex, ColumnIndexAssetName, iRowIndex, ColumnIndexFaultFrequency);
                addedRows.Style = myStyleChangedCell;
            }
            
            // During a paste these steps are left to PasteToGrid and PasteData, which update the
            // object and share the frequency once for all pasted rows.
            if (!myPastingData)
            {
                // Copies the grid values, including any taken from the row above, into the new
                // object. Up to this point the object holds only its own defaults.
                UpdateFaultDataFromDgvRow(eg0Input, iRowIndex);
                AutoUpdateFaultFrequency();
                if (myCheckForValidInput != null)
                {
                    myCheckForValidInput(this, new EventArgs());
                }

                // When the new row is the only data row, its asset name cell is selected so that
                // typing can start there.
                if ((flexGrid.Rows.Count - flexGrid.Rows.Fixed) == 1)
                {
                    flexGrid.Select(flexGrid.Rows.Fixed, ColumnIndexAssetName);
                }
            }
        }

        /// <summary>
        /// Copies one grid row into its fault data object. Empty numeric cells are first filled
        /// with 1.0 for clearing time, 100.0 for EPR and 1.0 for fault frequency. Values are read
        /// back through ToString and double.Parse, so cell text that does not parse throws a
        /// FormatException. The asset name is copied only when its cell is non-null.
        /// </summary>
        private void UpdateFaultDataFromDgvRow(BatchInputFaultData eg0Input, int rowIndex)
        {
            if (flexGrid[rowIndex, ColumnIndexAssetName] != null)
            {
                eg0Input.AssetName = flexGrid[rowIndex, ColumnIndexAssetName].ToString();
            }
            if (flexGrid[rowIndex, ColumnIndexClearingTime] == null)
            {
                flexGrid[rowIndex, ColumnIndexClearingTime] = 1.0;
            }
            if (flexGrid[rowIndex, ColumnIndexEPR] == null)
            {
                flexGrid[rowIndex, ColumnIndexEPR] = 100.0;
            }
            if (flexGrid[rowIndex, ColumnIndexFaultFrequency] == null)
            {
                flexGrid[rowIndex, ColumnIndexFaultFrequency] = 1.0;
            }

            eg0Input.ClearingTime = double.Parse(flexGrid[rowIndex, ColumnIndexClearingTime].ToString());
            eg0Input.EPR = double.Parse(flexGrid[rowIndex, ColumnIndexEPR].ToString());
            eg0Input.FaultFrequency = double.Parse(flexGrid[rowIndex, ColumnIndexFaultFrequency].ToString());
        }

        /// <summary>
        /// Locks a row's fault frequency so that AutoUpdateFaultFrequency no longer overwrites it.
        /// Nothing happens unless the row has fault data and a value in the cell.
        /// </summary>
        private void SetFaultFrequencyCellToLocked(BatchInputFaultData bifd, int rowIndex, bool flagAsChange)
        {
            if (bifd != null && flexGrid[rowIndex, ColumnIndexFaultFrequency] != null)
            {
                bifd.FaultFrequencyLocked = true;
    
                CellRange faultFrequencyCell = flexGrid.GetCellRange(rowIndex, ColumnIndexFaultFrequency);
                faultFrequencyCell.Style = myFaultFrequencyStyleLocked;
                
                // The locked-and-changed style is used only when change highlighting is on and the
                // caller counts this as a user change. Loading passes false.
                if (myUpdateCellBackgroundOnChange && flagAsChange)
                {
                    faultFrequencyCell.Style = myFaultFrequencyStyleLockedAndChanged;
                }
            }
        }

        /// <summary>
        /// Appends rows after any existing ones, so rows from an earlier system must be cleared
        /// first. Each row's cells are copied from its object, and stored locks are shown with the
        /// locked style without being highlighted as changes.
        /// </summary>
        public bool LoadInputSystem()
        {
            bool noErrors = true;
            txtFaultFrequency.Text = myVoltageSystem.SystemFaultFrequency.ToString();
            foreach (BatchInputFaultData bifd in myVoltageSystem.ListFaultData)
            {
                int rowIndex = flexGrid.Rows.Add().Index;
                flexGrid[rowIndex, ColumnIndexAssetName] = bifd.AssetName;
                flexGrid[rowIndex, ColumnIndexClearingTime] = bifd.ClearingTime;
                flexGrid[rowIndex, ColumnIndexEPR] = bifd.EPR;
                flexGrid[rowIndex, ColumnIndexFaultFrequency] = bifd.FaultFrequency;

                if (bifd.FaultFrequencyLocked)
                {
                    SetFaultFrequencyCellToLocked(bifd, rowIndex, false);
                }
                // UserData is assigned after the cells are written. A CellChanged raised by those
                // writes finds no fault data on the row, so it neither locks the row nor writes
                // back to the object.
                flexGrid.Rows[rowIndex].UserData = bifd;
            }
            return noErrors;
        }


        private void buttonItemAdd_Click(object sender, EventArgs e)
        {
            AddFaultData();
        }

        #endregion Event Handlers
        /// <summary>
        /// Removes all change and error highlighting and clears Dirty, making the current state the
        /// new baseline. The flag sets whether later edits are highlighted.
        /// </summary>
        public void ResetChangeIndicators(bool flagChanges)
        {
            ResetCellForeColors();
            myUpdateCellBackgroundOnChange = flagChanges;
            myVoltageSystem.Dirty = false;
        }

        /// <summary>
        /// Clears cell styles on every data row from the asset column through the last column. This
        /// also removes the red highlights in the probability columns, while the column-level
        /// read-only style stays. The locked style is then put back on locked fault frequency
        /// cells.
        /// </summary>
        private void ResetCellForeColors()
        {   
            CellRange cellRangeChange = flexGrid.GetCellRange(1, ColumnIndexAssetName, flexGrid.Rows.Count - 1, flexGrid.Cols.Count - 1);
            // Any exception raised while styles are being reset is swallowed, so a failure can
            // leave the styles only partly reset.
            try
            {
                cellRangeChange.Style = null;
                txtFaultFrequency.TextBox.BackColor = Color.White;

                foreach (Row faultRow in flexGrid.Rows)
                {
                    BatchInputFaultData bifd = faultRow.UserData as BatchInputFaultData;

                    if (bifd != null)
                    {
                        if (bifd.FaultFrequencyLocked)
                        {
                            cellRangeChange = flexGrid.GetCellRange(faultRow.Index, ColumnIndexFaultFrequency);
                            cellRangeChange.Style = myFaultFrequencyStyleLocked;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Returns "Asset " followed by one more than the highest number found in existing "Asset
        /// N" names. E.g. "Asset 2", "Asset 7" and "Pump" give "Asset 8", and an empty list gives
        /// "Asset 1". Gaps are not reused.
        /// </summary>
        public string GetNextAssetName()
        {
            int maxCount = 0;
            foreach (BatchInputFaultData bifd in myVoltageSystem.ListFaultData)
            {
                if (bifd.AssetName.Contains("Asset "))
                {
                    int count;
                    // Replace removes every occurrence of "Asset ". A name such as "My Asset 3"
                    // becomes "My 3", which fails int.TryParse and is ignored.
                    string sCount = bifd.AssetName.Replace("Asset ", string.Empty);
                    if (!string.IsNullOrEmpty(sCount) && int.TryParse(sCount, out count))
                    {
                        if (count > maxCount)
                        {
                            maxCount = count;
                        }
                    }
                }
            }
            maxCount++;
            return "Asset " + maxCount;
        }
        /// <summary>
        /// Ctrl+V goes through PasteData, so pasted rows are written to their objects and the
        /// frequency is shared out again. Ctrl+C copies the current selection with the grid's own
        /// copy.
        /// </summary>
        private void flexGrid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control)
            {
                if (e.KeyCode == System.Windows.Forms.Keys.V)
                {
                    PasteData();
                }
                else if (e.KeyCode == System.Windows.Forms.Keys.C)
                {
                    flexGrid.Copy();
                }
            }
        }

        /// <summary>
        /// Acts on the grid's current row. BeforeMouseDown moves that row to a right-clicked cell
        /// that lies outside the selection.
        /// </summary>
        private void removeLockOnFaultFrequencyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RemoveFaultFrequencyLock(flexGrid.Row);
        }

        /// <summary>
        /// Does something only when the row holds locked fault data. It unlocks the row, resets or
        /// highlights the cell, and shares the system frequency again so this row also gets its
        /// equal share.
        /// </summary>
        private void RemoveFaultFrequencyLock(int rowIndex)
        {
            BatchInputFaultData bifd = flexGrid.Rows[rowIndex].UserData as BatchInputFaultData;

            if (bifd != null && bifd.FaultFrequencyLocked)
            {
                bifd.FaultFrequencyLocked = false;

                CellRange faultFrequencyCell = flexGrid.GetCellRange(rowIndex, ColumnIndexFaultFrequency);
                faultFrequencyCell.Style = null;

                if (myUpdateCellBackgroundOnChange)
                {
                    faultFrequencyCell.Style = myStyleChangedCell;
                }

                AutoUpdateFaultFrequency();
            }
        }

        /// <summary>
        /// The header row has no fault data and is skipped. AutoUpdateFaultFrequency runs once for
        /// each row that was locked.
        /// </summary>
        private void removeALLFaultFrequencyLocksToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (Row rowFaultData in flexGrid.Rows)
            {
                RemoveFaultFrequencyLock(rowFaultData.Index);
            }
        }

        /// <summary>
        /// Used before batch starts to highlight invalid cells
        /// </summary>
        /// <returns>true if there is a problem in the grid</returns>
        public bool CheckForGridError()
        {
            // Checks only the columns recorded in myListErrorColumns, and in each stops at the
            // first cell that still has the error style. ShowCell scrolls each one found into
            // view, so the last such column's cell is the one left visible.
            bool errorFound = false;
            foreach (int colIndex in myListErrorColumns)
            {
                for (int rowIndex = 1; rowIndex < flexGrid.Rows.Count; rowIndex++)
                {
                    CellRange cellRange = flexGrid.GetCellRange(rowIndex, colIndex);
                    if (cellRange.Style != null && cellRange.Style.Name == ErrorCellStyleName)
                    {
                        errorFound = true;
                        flexGrid.ShowCell(rowIndex, colIndex);
                        break; //quit looking for this col
                    }
                }
            }
            return errorFound;
        }

        /// <summary>
        /// Pastes clipboard text at the selection. The selection is first reshaped to fit the text:
        /// rows are added as needed and the selection is kept inside input columns 1 to 4. Rows
        /// pasted as a single line are then copied down, and each pasted row is finally written to
        /// its fault data object. It returns true only when the grid accepted the text.
        /// </summary>
        private bool PasteToGrid()
        {
            bool successful = false;

            int newRowFromPasteIndex = flexGrid.Selection.r1;
            int newColumnIndex = flexGrid.Selection.c1;

            // Pasting is refused when the anchor is in the header or in a probability column. In
            // that case the method returns false with nothing changed.
            if (newRowFromPasteIndex >= flexGrid.Rows.Fixed && //not pasting into the header
                newColumnIndex < 5) //not pasting into the probability cells
            {
                myPastingData = true;
                
                IDataObject d = Clipboard.GetDataObject();

                if (d.GetDataPresent(typeof(string)))
                {
                    string s = d.GetData(DataFormats.Text).ToString();
                    // Only trailing CR and LF are stripped, so a final line break does not count
                    // as an extra empty row. Lines are split on '\n' alone.
                    s = s.TrimEnd(new char[2] { '\r', '\n' });  //strip the last empty row                    
                    string[] lines = s.Split(new[] { '\n' });
                    lines[0].TrimEnd(new char[1] { '\t' });
                    // The number of tab-separated fields in the first line is taken as the column
                    // width of the pasted block.
                    string[] firstRowData = lines[0].Split(new[] { '\t' });

                    List<int> otherErrorIndices = new List<int>();

                    int numberRowsPasted = lines.Length;
                    // E.g. an anchor at row 3 in a grid of 5 rows (header plus 4 data rows) leaves
                    // 2 rows. Pasting 4 lines then adds 2 rows through AddFaultData, which uses
                    // defaults while myPastingData is set.
                    int numberRowsToEnd = flexGrid.Rows.Count - newRowFromPasteIndex;

                    //add rows if required
                    if (numberRowsPasted > numberRowsToEnd)
                    {
                        int numMissingRows = numberRowsPasted - numberRowsToEnd;

                        for (int iMissingRow = 0; iMissingRow < numMissingRows; iMissingRow++)
                        {
                            AddFaultData();
                        }
                    }

                    //check for any spurioius #VALUE! in strings that were derived from Excel
                    for (int iCheckErrorLine = 0; iCheckErrorLine < numberRowsPasted; iCheckErrorLine++)
                    {
                        if(lines[iCheckErrorLine].Contains("#VALUE!"))
                        {
                            otherErrorIndices.Add(iCheckErrorLine);
                        }
                    }


                    //only modify the clipboard (paste into cells) if there is a selection (of any type)
                    if (flexGrid.Selection.IsSingleCell)
                    {
                        //if only one cell selected, but more than one row in paste board
                        //want to select a range below that matches the size/shape of the
                        //paste board            
                        int newColumnToPasteIndex = newColumnIndex;
                        // Several lines pasted into one cell: the selection runs from the anchor
                        // down to the last row and across to the fault frequency column.
                        if (numberRowsPasted > 1)
                        {
                            //select columns wider than paste board -- in this case one column
                            //and so following columns if single cell is selected just
                            //set to maximum number of columns
                            newColumnToPasteIndex = ColumnIndexFaultFrequency;

                            flexGrid.Select(newRowFromPasteIndex,
                                      newColumnIndex,
                                      flexGrid.Rows.Count - 1,
                                      newColumnToPasteIndex,
                                      false);

                        }
                        else //only one row pasted so just select the width of it
                        {
                            // A single line: the width is the field count, capped at the fault
                            // frequency column. E.g. 3 fields at column 2 select columns 2 to 4,
                            // and 5 fields are also cut to column 4.
                            if (firstRowData.Length > 1)
                            {
                                newColumnToPasteIndex = newColumnIndex + firstRowData.Length - 1;

                                // no need to check if valid column given that validity is
                                // checked during assembly of the clipboard
                                if (newColumnToPasteIndex > ColumnIndexFaultFrequency)
                                {
                                    newColumnToPasteIndex = ColumnIndexFaultFrequency;
                                }
                            }

                            //set the cell range to paste the single row of selected cells
                            flexGrid.Select(newRowFromPasteIndex,
                                      newColumnIndex,
                                      newRowFromPasteIndex,
                                      newColumnToPasteIndex,
                                      false);
                        }
                    }
                    //if a selection of one or more cells, check to keep it within the limits of the
                    //Xsec profile base columns (i.e. crop the un-copied table cols)
                    else if (flexGrid.Selection.c2 >= 5) //5 = first probability col
                    {
                        //select table width to the Fault frequency col
                        flexGrid.Select(newRowFromPasteIndex,
                                         newColumnIndex,
                                         flexGrid.Selection.r2,
                                         ColumnIndexFaultFrequency, false);
                    }

                    try
                    {
                        // Setting Clip pastes the tab- and newline-separated text into the current
                        // selection. Any exception is swallowed and leaves successful false.
                        flexGrid.Clip = s;
                        successful = true;
                    }
                    catch (Exception)
                    {
                    }
                    
                    //need to adjust computer generated errors
                    try
                    {
                        // For each recorded "#VALUE!" line, a clearing time that reads exactly 1.0
                        // is set to -1.0, which is outside the (0, 10] range that
                        // CheckCellChangeForErrors accepts for clearing time.
                        if (otherErrorIndices.Count > 0)
                        {
                            foreach (int iCorrection in otherErrorIndices)
                            {
                                if (flexGrid[iCorrection + newRowFromPasteIndex, ColumnIndexClearingTime] is double && (double)flexGrid[iCorrection + newRowFromPasteIndex, ColumnIndexClearingTime] == 1.0)
                                {
                                    flexGrid[iCorrection + newRowFromPasteIndex, ColumnIndexClearingTime] = -1.00;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }


                    //now copy down copied selections if only one row has copied,
                    //as awkward if only some of the new cells are filled
                    if (numberRowsPasted == 1)
                    {
                        //now select the range to loop (can't loop the flexGrid1.Selection because it will mix up the results
                        // aim is just to update the user values (not the mouse selection)
                        CellRange copiedSelection = flexGrid.Selection;

                        // A single value fills every cell of the selection except the anchor,
                        // which Clip has already filled, and numberRowsPasted becomes the
                        // selection's row count. E.g. rows 3 to 6 by columns 2 to 3 sets 7 more
                        // cells and counts 4 rows.
                        if (firstRowData.Length == 1)
                        {
                            numberRowsPasted = 0;
                            for (int iRow = copiedSelection.r1; iRow <= copiedSelection.r2; iRow++)
                            {
                                for (int iCol = copiedSelection.c1; iCol <= copiedSelection.c2; iCol++)
                                {
                                    if(iRow != copiedSelection.r1 || iCol != copiedSelection.c1) //don't copy the original text pasted into the new selection
                                    {
                                        flexGrid[iRow, iCol] = lines[0];
                                    }
                                }
                                numberRowsPasted++;
                            }
                        }
                        else //aim is to update any additional columns that will no be updated (for a correct row height)
                        {
                            // For a multi-field line, each selected row below the first copies the
                            // row above it, so the first row's values run down the whole
                            // selection. With a one-row selection the loop does not run.
                            numberRowsPasted = 1;
                            for (int iRow = copiedSelection.r1 + 1; iRow <= copiedSelection.r2; iRow++)
                            {
                                for (int iCol = copiedSelection.c1; iCol <= copiedSelection.c2; iCol++)
                                {
                                    flexGrid[iRow, iCol] = flexGrid[iRow - 1, iCol];
                                }
                                numberRowsPasted++;
                            }
                        }
                        
                    }
                    //restore the selection and current cell to where it was before pasting from the clip board
                    flexGrid.Select(newRowFromPasteIndex, newColumnIndex, false);

                    //only need to update if the data from the clipboard was successful - otherwise nothing would have changed
                    if (successful)
                    {
                        // Writes each pasted row to its fault data object, from the anchor down
                        // through numberRowsPasted rows; e.g. 4 lines at row 3 update rows 3 to 6.
                        for (int iRow = newRowFromPasteIndex; iRow < newRowFromPasteIndex + numberRowsPasted; iRow++)
                        {
                            UpdateFaultDataFromDgvRow(flexGrid.Rows[iRow].UserData as BatchInputFaultData, iRow);
                        }
                    }
                }
                // Cleared on the accepted path whether or not the clipboard held text, so later
                // CellChanged events update objects again.
                myPastingData = false;
            }
            return successful;
        }
 
        #region Event handler for C1FlexGrid

        /// <summary>
        /// Records the cell under the mouse. A press outside the current selection moves the
        /// selection to that cell. A press inside keeps the selection and records its top-left
        /// cell, so the context menu works on the highlighted range.
        /// </summary>
        private void flexGrid_BeforeMouseDown(object sender, BeforeMouseDownEventArgs e)
        {
            myMouseDownRowIndex = flexGrid.MouseRow;
            myMouseDownColIndex = flexGrid.MouseCol;

            //this hack enables a right mouse context to select the cell range the user has highlighted
            CellRange currentSelection = flexGrid.Selection;
            if (!currentSelection.ContainsCol(myMouseDownColIndex) ||
                !currentSelection.ContainsRow(myMouseDownRowIndex))
            {
                flexGrid.Select(myMouseDownRowIndex, myMouseDownColIndex);
            }
            else
            {
                myMouseDownRowIndex = currentSelection.r1;
                myMouseDownColIndex = currentSelection.c1;
            }

        }

        //not called when cells are pasted
        private void dgvSystem1_CellChanged(object sender, RowColEventArgs e)
        {
            // Edits are ignored while the batch processor is parsing or processing, and while
            // AddFaultData writes a new row. Row 0 is the header.
            if (myInitialised && !myBatchProcessor.Parsing && !myBatchProcessor.Processing && !myAddingRow)
            {
                if (e.Row > 0)
                {
                    // The sender cast hides the flexGrid field inside this block. Both refer to
                    // the same grid when the grid raises the event.
                    C1FlexGrid flexGrid = sender as C1FlexGrid;
                    if (flexGrid != null)
                    {
                        //mark worksheet as changed
                        myVoltageSystem.Dirty = true;

                        // Runs the range checks before anything else, so the error style is
                        // already set when the changed-style step below looks at the cell.
                        CheckCellChangeForErrors(e);
                        BatchInputFaultData bifd = flexGrid.Rows[e.Row].UserData as BatchInputFaultData;
                        
                        if (bifd != null)                        
                        {
                            // Only a user edit of the fault frequency locks the row. Writes from
                            // AutoUpdateFaultFrequency are excluded by the flag. The locked style
                            // also stops the changed style from being applied below.
                            if (e.Col == ColumnIndexFaultFrequency && !myAutoUpdatingFaultFrequency)
                            {
                                SetFaultFrequencyCellToLocked(bifd, e.Row, true);
                            }
                            if (!myPastingData)
                            {
                                UpdateFaultDataFromDgvRow(bifd, e.Row);
                            }

                            // Applies only to input columns. The changed style is set only on
                            // cells with no style, so error and locked styles stay visible.
                            if (myUpdateCellBackgroundOnChange && e.Col < ColumnIndexProbStart) //don't worry about the probability columns
                            {
                                CellRange cellChanged = flexGrid.GetCellRange(e.Row, e.Col);

                                if (cellChanged.Style == null) //don't overwrite any messages set by error handling in col cell updates
                                {
                                    cellChanged.Style = myStyleChangedCell;
                                }
                                SetChangedFlag();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks numeric columns only. An empty cell is an error. Clearing time must be above 0
        /// and at most 10, so 0 and 10.5 fail and 10 passes. Every other numeric column must be at
        /// least 0, so an EPR of -1 fails. The cell value is parsed again with double.Parse, so
        /// text that does not parse throws.
        /// </summary>
        private void CheckCellChangeForErrors(RowColEventArgs e)
        {
            C1FlexGrid flexGrid = this.flexGrid; //conveniently rename
            if (e.Row > 0 && flexGrid.Cols[e.Col].DataType == typeof(double))
            {
                bool haveError = false;
                CellRange cellRange = flexGrid.GetCellRange(e.Row, e.Col);

                if(flexGrid[e.Row, e.Col] == null)
                {
                    haveError = true;
                }
                else
                {
                    double value = double.Parse(flexGrid[e.Row, e.Col].ToString());

                    if (e.Col == ColumnIndexClearingTime)
                    {
                        if (value <= 0 || value > 10)
                        {
                            haveError = true;
                        }
                    }
                    else
                    {
                        if (value < 0)
                        {
                            haveError = true;
                        }
                    }
                }

                if (haveError)
                {
                    cellRange.Style = myStyleError;
                    
                    // A column is recorded once, however many of its cells fail, and
                    // CheckForGridError uses this list.
                    if(!myListErrorColumns.Contains(e.Col))
                    {
                        myListErrorColumns.Add(e.Col);
                    }
                }
                else
                {
                    //clear the error message
                    //worksheet change action will handle it changing to green for changed cells. 
                    if (myUpdateCellBackgroundOnChange && cellRange.Style != null)
                    {
                        cellRange.Style = myStyleChangedCell;
                    }
                    else
                    {                        
                        cellRange.Style = null;
                    }
                }
            }
        }

        /// <summary>
        /// Removes the row's object from the system's list before the grid row is deleted, then
        /// runs the validity callback and shares the frequency again. The row is still in the grid
        /// at that point: e.g. 0.9 over 3 rows becomes 0.45 for each unlocked row, including the
        /// row being deleted.
        /// </summary>
        private void dgvSystem1_BeforeDeleteRow(object sender, RowColEventArgs e)
        {
            BatchInputFaultData bifd = flexGrid.Rows[e.Row].UserData as BatchInputFaultData;
            if (bifd != null)
            {
                myVoltageSystem.ListFaultData.Remove(bifd);
                if (myCheckForValidInput != null)
                {
                    myCheckForValidInput(this, new EventArgs());
                }
                AutoUpdateFaultFrequency();
            }
        }




        #endregion Event handler for C1FlexGrid
        /// <summary>
        /// Moves keyboard focus to the fault frequency text box. An open cell edit depends on the
        /// grid finishing it when the grid loses focus.
        /// </summary>
        public void CommitDataGridViewCellChanges()
        {
            txtFaultFrequency.TextBox.Select();
        }
      
        /// <summary>
        /// Shows the menu only when the recorded mouse cell is a data cell outside column 0. The
        /// lock items and the separator appear only for a locked fault frequency cell. Paste is
        /// enabled only for input columns while the clipboard holds text.
        /// </summary>
        private void contextMenuFaultFrequency_Opening(object sender, CancelEventArgs e)
        {
            bool oneFrequencyLockReset = false;
            bool greaterThanOneFrequencyLocked = false;
            bool pasteAvailable = false;
            bool cancelContext = true;

            if (myMouseDownColIndex > 0 && //the range is not the first col
                myMouseDownRowIndex > 0 && //the range is not the fixed header
                myMouseDownRowIndex >= flexGrid.Rows.Fixed)
            {
                cancelContext = false; //continue context menu
                // E.g. right-clicking the locked fault frequency of "Asset 3" while "Asset 5" is
                // also locked shows both lock items and the separator. On any other column both
                // items stay hidden because their flags remain false.
                if (myMouseDownColIndex == ColumnIndexFaultFrequency)
                {
                    Row row = flexGrid.Rows[myMouseDownRowIndex];
                    if (row != null && row.UserData != null)
                    {
                        BatchInputFaultData bifd = row.UserData as BatchInputFaultData;
                        if (bifd != null && bifd.FaultFrequencyLocked)
                        {
                            oneFrequencyLockReset = true;

                            if (flexGrid[myMouseDownRowIndex, ColumnIndexAssetName] != null)
                            {
                                string s = flexGrid[myMouseDownRowIndex, ColumnIndexAssetName].ToString();
                                if (!string.IsNullOrEmpty(s))
                                {
                                    string sNew = ContextMenuRemoveLockFF_Text + " (" + s + ")";
                                    removeLockOnFaultFrequencyToolStripMenuItem.Text = sNew;
                                }

                                // The check for other locked rows runs only when the asset name
                                // cell has a value. It compares IDs so that the clicked row is not
                                // counted.
                                greaterThanOneFrequencyLocked = false;
                                //check whether any other fault frequencies are locked
                                foreach (BatchInputFaultData eg0Input in myVoltageSystem.ListFaultData)
                                {                                 
                                    if (eg0Input.FaultFrequencyLocked && eg0Input.ID != bifd.ID)
                                    {
                                        greaterThanOneFrequencyLocked = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                //check for pastable data
                if (myMouseDownColIndex < ColumnIndexProbStart)
                {
                    if (Clipboard.GetDataObject().GetDataPresent(typeof(string)))
                    {
                        pasteAvailable = true;
                    }
                }
                removeALLFaultFrequencyLocksToolStripMenuItem.Visible = greaterThanOneFrequencyLocked;
                removeLockOnFaultFrequencyToolStripMenuItem.Visible = oneFrequencyLockReset;
                toolStripSeparator1.Visible = greaterThanOneFrequencyLocked || oneFrequencyLockReset;
                pasteToolStripMenuItem.Enabled = pasteAvailable;
            }
            // A cancelled menu is never shown, so its items are not updated on that path.
            e.Cancel = cancelContext;
        }

        /// <summary>
        /// Marks the system dirty and tells the owner through CheckForChangedInputData. Nothing
        /// happens while no system is set.
        /// </summary>
        private void SetChangedFlag()
        {
            if (myVoltageSystem != null)
            {
                myVoltageSystem.Dirty = true;
                if (myCheckForChangedInputData != null)
                {
                    myCheckForChangedInputData(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Row deletion is enabled only for a selection that starts at the asset name column,
        /// reaches the fault frequency column and lies below the header. Columns 1 to 4 on rows 2
        /// to 3 qualify; columns 2 to 4 do not.
        /// </summary>
        private void flexGrid_AfterSelChange(object sender, RangeEventArgs e)
        {
            if(e.NewRange.LeftCol == ColumnIndexAssetName && e.NewRange.RightCol >= ColumnIndexFaultFrequency && e.NewRange.TopRow >= 1)
            {
                buttonItemDeleteRow.Enabled = true;
            }
            else
            {
                buttonItemDeleteRow.Enabled = false;
            }
        }
        /// <summary>
        /// Repeats the selection test, because the button can be clicked without a new selection
        /// change event.
        /// </summary>
        private void buttonItemDeleteRow_Click(object sender, EventArgs e)
        {
            //all selected are valid columns, only delete rows (not single cells
            if (flexGrid.Selection.LeftCol == ColumnIndexAssetName && flexGrid.Selection.RightCol >= ColumnIndexFaultFrequency && flexGrid.Selection.TopRow >= 1)
            {
                int topRow = flexGrid.Selection.TopRow;
                int bottomRow = flexGrid.Selection.BottomRow;
                
                // Works from bottom to top so that removing a row does not shift the indices of
                // rows still to be removed. Each row's object is removed from the list together
                // with its grid row.
                for(int iRow=bottomRow; iRow>=topRow; iRow--)
                {
                    BatchInputFaultData eg0Input = flexGrid.Rows[iRow].UserData as BatchInputFaultData;
                    if (eg0Input != null)
                    {
                        myVoltageSystem.ListFaultData.Remove(eg0Input);
                    }
                    flexGrid.Rows.Remove(iRow);
                }
                // The validity callback and the frequency sharing run once, after all selected
                // rows are gone.
                if (myCheckForValidInput != null)
                {
                    myCheckForValidInput(this, new EventArgs());
                }
                AutoUpdateFaultFrequency();
            }
        }

        /// <summary>
        /// Copies the current selection with the grid's own copy, the same as Ctrl+C.
        /// </summary>
        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            flexGrid.Copy();
        }

        /// <summary>
        /// Goes through PasteData, as Ctrl+V does, so the menu item and the shortcut behave the
        /// same.
        /// </summary>
        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
           PasteData();
        }

        /// <summary>
        /// A paste that is refused or fails skips the sharing step. The sharing runs after
        /// PasteToGrid has cleared myPastingData.
        /// </summary>
        private void PasteData()
        {
            if (PasteToGrid())
            {
                AutoUpdateFaultFrequency(); //don't bother with the error handling if the fault frequency is pasted, since it will be recalculated and corrected
            }
        }
    }
}
