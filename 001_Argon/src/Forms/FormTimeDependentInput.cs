/*
 * Provides an editing grid for generalised time-dependent input, in individual or societal mode,
 * where each row is one category whose inputs are parsed into a TimeDependentCoincidenceCategory
 * object kept in the row's Tag. Cell edits, pastes, loads and fault-duration changes all flow
 * through CellValueChanged or UpdateCoincidenceProbabilityCell into
 * UpdateTotalIndividualProbabilityCoincidence. That method sums the per-row results, checks the
 * total hours against a year, and recomputes a coincidence probability for every clearing time in
 * the caller's array. It then raises UpdateMainFatalityData with the total, the fault duration and
 * the per-clearing-time results. The Save button's enabled state doubles as the unsaved-changes
 * flag checked on close, and category lists are saved and loaded as XML .adf files.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using Argon.Utilities;
using Argon.CalculatorDataStructures;

namespace Argon.Forms
{
    /// <summary>
    /// Implements Time Dependent Input Data Grid View Form (both Societal and Individual)
    /// </summary>
    public partial class FormTimeDependentInput : Form
    {
        /// <summary>
        /// Column positions in the grid. The switch in CellValueChanged uses the literal values 0
        /// to 6, so these fields and those cases must change together with the designer column
        /// order.
        /// </summary>
        private readonly int ColumnIndexContactFrequency = 0; 
        #region === Private Parameters ===
        private readonly string FormTitleStringIndividual = "Individual Risk - Generalised Time Dependent Input Data";
        private readonly string FormTitleStringSocietal = "Societal Risk - Generalised Time Dependent Input Data";

        /// <summary>
        /// Chosen once in the constructor; it sets the window title, the description written into
        /// saved files, and the mode each new row's category object is built with.
        /// </summary>
        private bool myIndividualMode;                              //Mode differentiation        
        private readonly int ColumnIndexContactDuration = 1;
        private readonly int ColumnIndexFaultFrequency = 2;
        private readonly int ColumnIndexHoursInCategory = 3;
        private readonly int ColumnIndexNumberOfCycles = 4;
        private readonly int ColumnIndexDescription = 5;
        private readonly int ColumnIndexCoincidenceProbability = 6;
        /// <summary>
        /// Stays false until Load finishes. While it is false, txtFaultDuration_TextChanged ignores
        /// changes, so the default duration set in Load does not trigger a recalculation.
        /// </summary>
        private bool myChangeRequiresSave;
        /// <summary>
        /// Updated by txtFaultDuration_TextChanged, written into saved files and passed on with the
        /// update event; Load sets it to 0.1 directly because its text change is ignored at that
        /// point.
        /// </summary>
        private double myFaultDuration;                             //Duration of the Fault
        /// <summary>
        /// Kept in step with the grid by EnumerateCategoryNumbers; it excludes the grid's blank
        /// new-entry row.
        /// </summary>
        private int myNumCategories;                                //Number of Categories in Grid
        /// <summary>
        /// Holds one summed coincidence probability per clearing time, at the same indices as
        /// myClearingTimes. The same array instance is passed with every update event.
        /// </summary>
        private double[] myProbabilityCoincidenceGeneralisedIndividualArray; //Results Array for P(C) assessment
        /// <summary>
        /// The caller's array is held by reference, not copied, so each recalculation reads
        /// whatever clearing times the caller holds at that moment.
        /// </summary>
        private double[] myClearingTimes;                                   //shared reference to global clearing times array
        #endregion

        #region === Event Handling ===
        //Event Handling Delegate Declarations
        public event EventHandler UpdateMainFatalityData; //Event handler
        #endregion

        #region === Constructors === 
        /// <summary>
        /// Constructor for FormTimeDependentInput
        /// </summary>
        /// <param name="individualMode">Whether this is operation in Individual mode (versus Societal)</param>
        /// <param name="clearingTimeData">ref to Calculator Clearing times array reference</param>
        public FormTimeDependentInput(Boolean individualMode, double[] clearingTimeData )
        {
            InitializeComponent();

            myIndividualMode = individualMode;
            // The array is kept and not copied, and its Length is read below, so the caller must
            // pass a non-null array whose length will not change afterwards.
            myClearingTimes = clearingTimeData;
            myFaultDuration = 0.0;
            myNumCategories = 0;
            myChangeRequiresSave = false;

            //Create Results Array for P(C) assessment
            myProbabilityCoincidenceGeneralisedIndividualArray = new double[clearingTimeData.Length];

            if (myIndividualMode)
            {
                Text = FormTitleStringIndividual;
            }
            else
            {
                Text = FormTitleStringSocietal;
            }
        }
        #endregion

        #region === Event handlers ===

        /// <summary>
        /// Close this form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// On Load, Setup Datagrid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormTimeDependentInput_Load(object sender, EventArgs e)
        {
            // Setting the text raises TextChanged, but myChangeRequiresSave is still false here,
            // so that handler does nothing. The field is therefore assigned by hand on the next
            // line.
            txtFaultDuration.Text = "0.1"; //Default Value
            myFaultDuration = 0.1;         

            // Selecting and then clearing leaves no grid cell selected at start-up, and Rows.Clear
            // then empties any rows.
            dgvTimeDependentInput.SelectAll();
            dgvTimeDependentInput.ClearSelection();
            dgvTimeDependentInput.Rows.Clear();
            // From this point on, edits to the fault duration recalculate every row.
            myChangeRequiresSave = true;            
        }

        /// <summary>
        /// Handle Exit Action
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormTimeDependentInput_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Check if data saved
            if (buttonSave.Enabled)
            {
                if (MessageBox.Show("Generalised Time Dependent Data Input has been modified. Do you wish to exit WITHOUT saving?", "Record Modified!", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.No)
                {
                    e.Cancel = true;
                    return;
                }                
            }
        }

        /// <summary>
        /// Handle Paste Action
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PasteCellData();
        }

        /// <summary>
        /// Handle Paste Action
        /// </summary>
        private void PasteCellData()
        {
            // With no selected cell there is no anchor position for the paste.
            if (dgvTimeDependentInput.SelectedCells.Count < 1)
            {
                return;
            }

            // Start from first selected cell
            int rowIndex = dgvTimeDependentInput.SelectedCells[0].RowIndex;
            int columnIndex = dgvTimeDependentInput.SelectedCells[0].ColumnIndex;

            // Trailing line breaks are removed first so that a copied block ending in a newline
            // does not produce an extra empty row. Rows are split on Environment.NewLine and cells
            // on tabs. For example, anchored at row 0, column 1, the text "5\t2" newline "7\t3"
            // puts 5 and 2 into columns 1 and 2 of row 0, and 7 and 3 into columns 1 and 2 of row
            // 1.
            string[] lines = Clipboard.GetText().TrimEnd('\r', '\n').Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
            foreach (string line in lines)
            {
                string[] cells = line.Split('\t');

                // Add new row if necessary
                if (rowIndex >= dgvTimeDependentInput.Rows.Count || dgvTimeDependentInput.Rows[rowIndex].IsNewRow)
                {
                    dgvTimeDependentInput.Rows.Add();
                }

                // Values belongs on subsequent columns
                for (int i = 0; i < cells.Length; i++)
                {
                    // The coincidence column is never written, because it is computed. Values
                    // beyond the last column are dropped. Each assignment fires CellValueChanged,
                    // which parses the text into the row's category and recalculates.
                    if ((columnIndex + i !=  ColumnIndexCoincidenceProbability ) && (columnIndex + i) < dgvTimeDependentInput.Columns.Count)
                    {                        
                        dgvTimeDependentInput.Rows[rowIndex].Cells[columnIndex + i].Value = cells[i];
                    }
                }

                // Move to next row
                rowIndex++;
            }
        }

        /// <summary>
        ///  Handle Ctrl-V to paste
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgvTimeDependentInput_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Ctrl+V is handled here; other keys keep the grid's default behaviour.
            if (e.Control && e.KeyCode == Keys.V)
            {
                PasteCellData();
            }
        }

        /// <summary>
        /// Handle Copy Action
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Copies the selected cells in the grid's own clipboard format, and the data stays
            // available after the program exits.
            Clipboard.SetDataObject(dgvTimeDependentInput.GetClipboardContent(), true);
        }

        /// <summary>
        /// Clear Manual Input Grid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonClearGrid_Click(object sender, EventArgs e)
        {
            // Nuke it!
            dgvTimeDependentInput.Rows.Clear();
        }

        /// <summary>
        /// Handle a Row Addition to the DataGridView
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgvTimeDependentInput_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // Update Counter of categories
            EnumerateCategoryNumbers();

            // Add Data structure to Row
            if (e != null)
            {
                // The Tag is attached to the row at e.RowIndex. Loading from a file later replaces
                // this Tag with the deserialised category.
                DataGridViewRow changedRow = dgvTimeDependentInput.Rows[e.RowIndex];
                DataGridViewCellCollection  cells = changedRow.Cells;

                // Add custom data structure and link it             
                TimeDependentCoincidenceCategory newCategory = new TimeDependentCoincidenceCategory(myIndividualMode);
                changedRow.Tag =  newCategory;
            }
        }

        /// <summary>
        /// Enumerate the categories to keep count and update display
        /// </summary>
        private void EnumerateCategoryNumbers()
        {
            // Only committed rows count, and each is labelled by its 1-based position, so deleting
            // a row renumbers the labels of all later rows.
            int numCategories = 0;
            foreach (DataGridViewRow gridRow in dgvTimeDependentInput.Rows)
            {
                if (!gridRow.IsNewRow)
                {
                    // Update category count and category description
                    gridRow.HeaderCell.Value = "Category " + (gridRow.Index + 1);
                    numCategories++;
                }
            }
            // The field must be assigned before the text box. Setting the text raises
            // txtNumberOfCategories_TextChanged, which reads myNumCategories to decide whether
            // Save is enabled.
            myNumCategories = numCategories;
            txtNumberOfCategories.Text  = numCategories.ToString();

        }

        /// <summary>
        /// Handle Removal of a Row from the DGV
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgvTimeDependentInput_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            // Update Counter of categories
            EnumerateCategoryNumbers();

            // Update / recalculate results
            UpdateTotalIndividualProbabilityCoincidence();
        }

        /// <summary>
        /// Handle a change to a cell value in the DataGridView
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgvTimeDependentInput_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e != null)
            {   
                // An index of -1 means a header cell, which has no category data behind it.
                if ((e.RowIndex != -1) && (e.ColumnIndex != -1))
                {
                    // Any real cell change marks the data as unsaved, including the coincidence
                    // cell written by UpdateCoincidenceProbabilityCell.
                    this.buttonSave.Enabled = true;
                    this.buttonApplyChanges.Enabled = true;
                    DataGridViewRow changedRow = dgvTimeDependentInput.Rows[e.RowIndex];
                    DataGridViewCellCollection cells = changedRow.Cells;

                    // Update data structure                
                    TimeDependentCoincidenceCategory updateCategory = changedRow.Tag as TimeDependentCoincidenceCategory;
                    // Rows without a category object in their Tag are skipped entirely.
                    if (updateCategory != null)
                    {
                        // Don't process coincidence probability column as no data is changed - simply calculated
                        if (e.ColumnIndex != ColumnIndexCoincidenceProbability)
                        {
                            double doubleDataResult = 0.0;
                            int intDataResult = 0;
                            bool error = false;
                            // Each numeric column is parsed with the current culture. An empty or
                            // unparsable cell stores 0 in the category and sets error, so a bad
                            // entry never keeps its previous value.
                            switch (e.ColumnIndex)
                            {
                                case 0: // Contact Frequency
                                    if (cells[e.ColumnIndex].Value != null && double.TryParse(cells[e.ColumnIndex].Value.ToString(), out doubleDataResult))
                                    {
                                        updateCategory.ContactFrequency = doubleDataResult;
                                    }
                                    else
                                    {
                                        updateCategory.ContactFrequency = 0.0;
                                        error = true;
                                    }
                                    break;
                                case 1: // Contact Duration
                                    if (cells[e.ColumnIndex].Value != null && double.TryParse(cells[e.ColumnIndex].Value.ToString(), out doubleDataResult))
                                    {
                                        updateCategory.ContactDuration = doubleDataResult;
                                    }
                                    else
                                    {
                                        updateCategory.ContactDuration = 0.0;
                                        error = true;
                                    }
                                    break;
                                case 2: // Fault Frequency
                                    if (cells[e.ColumnIndex].Value != null && double.TryParse(cells[e.ColumnIndex].Value.ToString(), out doubleDataResult))
                                    {
                                        updateCategory.FaultFrequency = doubleDataResult;
                                    }
                                    else
                                    {
                                        updateCategory.FaultFrequency = 0.0;
                                        error = true;
                                    }
                                    break;
                                case 3: // Hours in Category
                                    if (cells[e.ColumnIndex].Value != null && double.TryParse(cells[e.ColumnIndex].Value.ToString(), out doubleDataResult))
                                    {
                                        updateCategory.HoursInCategory = doubleDataResult;
                                    }
                                    else
                                    {
                                        updateCategory.HoursInCategory = 0.0;
                                        error = true;
                                    }
                                    break;
                                case 4: // Number of Cycles
                                    // The number of cycles must be a whole number. For example,
                                    // "2.5" fails int.TryParse, so the field becomes 0 and the row
                                    // is flagged.
                                    if (cells[e.ColumnIndex].Value != null && int.TryParse(cells[e.ColumnIndex].Value.ToString(), out intDataResult))
                                    {
                                        updateCategory.NumberOfCycles = intDataResult;
                                    }
                                    else
                                    {
                                        updateCategory.NumberOfCycles = 0;
                                        error = true;
                                    }
                                    break;
                                case 5: // Description
                                    // The cell's value is cast directly to string. Typed, pasted
                                    // and loaded descriptions are all strings.
                                    updateCategory.Description = (string)cells[e.ColumnIndex].Value;
                                    break;
                                case 6: // Coincidence Probability
                                    break;
                                default:
                                    break;
                            }

                            // Recalculate
                            if (error)
                            {
                                // Clear Coincidence Field
                                UpdateCoincidenceProbabilityCell(cells, 0.0, true);
                                return;
                            }
                            else
                            {
                                // Apply data to coincidence
                                double faultDuration = 0.0;
                                // The duration is read from the text box rather than
                                // myFaultDuration, so a cell edit committed during a duration
                                // change uses the new text. Unparsable duration text blanks the
                                // row's result.
                                if (double.TryParse(txtFaultDuration.Text, out faultDuration))
                                {
                                    // The second argument is true here, as it is everywhere a
                                    // row's own displayed value is computed.
                                    // UpdateTotalIndividualProbabilityCoincidence passes false
                                    // when it computes per-clearing-time values.
                                    double coincidenceProbability = updateCategory.CalculateIndividualCoincidence(faultDuration, true);
                                    UpdateCoincidenceProbabilityCell(cells, coincidenceProbability, false);
                                }
                                else
                                {
                                    UpdateCoincidenceProbabilityCell(cells, 0.0, true);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Update Coincidence Cell risk based on updated Input Grid data entries
        /// </summary>
        /// <param name="cells">reference to current data gridview cells for modification</param>
        /// <param name="coincidenceProbability"></param>
        /// <param name="clearCell"></param>
        private void UpdateCoincidenceProbabilityCell(DataGridViewCellCollection cells, double coincidenceProbability, Boolean clearCell)
        {

            // Clearing also blanks the grand total. It does not call
            // UpdateTotalIndividualProbabilityCoincidence, so the last published results stay as
            // they were.
            if (clearCell)
            {
                cells[ColumnIndexCoincidenceProbability].Value = string.Empty;
                txtTotalIndividualCoincidenceProbability.Text = string.Empty;
            }
            else
            {
                string baseFormattingString = null;
                // Values strictly between 0 and 1 are shown in scientific form; for example
                // 0.000123 is shown as 1.23e-4. Exactly 1 is shown as 1.0. Any other value uses a
                // null format, which is the general format, so 0 is shown as 0.
                if ((coincidenceProbability > 0) && (coincidenceProbability < 1))
                {
                    baseFormattingString = "#.##e+0";
                }
                else if (coincidenceProbability == 1)
                {
                    baseFormattingString = "0.0";
                }

                cells[ColumnIndexCoincidenceProbability].Value = coincidenceProbability.ToString(baseFormattingString);
                // Every successful row update republishes the totals. A fault-duration change with
                // N rows therefore recomputes and raises the event N times.
                UpdateTotalIndividualProbabilityCoincidence();
            }
        }

        /// <summary>
        /// Update Risk Display
        /// </summary>
        private void UpdateTotalIndividualProbabilityCoincidence()
        {
            string baseFormattingString = null;
            double totalIndivdiualCoincidenceProbability = 0.0;
            double totalHours = 0.0;
            // The duration is copied locally so that it can be set to 0 for the event when the
            // hours check fails, while myFaultDuration keeps the value the user entered.
            double faultDuration = myFaultDuration;
            List<TimeDependentCoincidenceCategory> categories = new List<TimeDependentCoincidenceCategory>();

            // List of Category objects
            foreach (DataGridViewRow gridRow in dgvTimeDependentInput.Rows)
            {
                if (!gridRow.IsNewRow)
                {
                    TimeDependentCoincidenceCategory individualCategory = gridRow.Tag as TimeDependentCoincidenceCategory;
                    if (individualCategory != null)
                    {
                        categories.Add(individualCategory);
                        // The total is the sum of the probabilities stored in each row's category,
                        // added as they are without any combination rule.
                        totalIndivdiualCoincidenceProbability = totalIndivdiualCoincidenceProbability + individualCategory.CoincidenceProbabilityIndividual;
                        // Hours are weighted by cycles. For example, 4 hours in a category over
                        // 250 cycles contributes 1000 hours.
                        totalHours = totalHours + (individualCategory.HoursInCategory * individualCategory.NumberOfCycles);
                    }
                }
            }

            // The total uses the same formatting rules as the single-row cell in
            // UpdateCoincidenceProbabilityCell.
            if ((totalIndivdiualCoincidenceProbability > 0) && (totalIndivdiualCoincidenceProbability < 1))
            {
                baseFormattingString = "#.##e+0";
            }
            else if (totalIndivdiualCoincidenceProbability == 1)
            {
                baseFormattingString = "0.0";
            }

            txtTotalIndividualCoincidenceProbability.Text = totalIndivdiualCoincidenceProbability.ToString(baseFormattingString);

            // Calculate Total Hours
            txtTotalHours.Text = totalHours.ToString();

            // Calculate Percentage of the Year
            double percentageOfYear = (totalHours / 8766.0) * 100;
            txtPercentageOfYear.Text = percentageOfYear.ToString("#.###") + "%";

            // Validate
            if (percentageOfYear > 100)
            {
                errorProvider1.SetError(txtPercentageOfYear, "The total number of hours specified is greater than 1 year. Please re-evaluate category entries");
                faultDuration = 0.0;
                // Do not update other modules
            }
            else
            {
                errorProvider1.SetError(txtPercentageOfYear, string.Empty);
            }

            // Update All clearing times
            for (int i = 0; i < myClearingTimes.Length; i++)
            {
                double newClearingTime = myClearingTimes[i];
                double totalProbabilityCoincidence = 0.0;

                // Enumerate categories and sum probability coincidence
                foreach (TimeDependentCoincidenceCategory individualCategory in categories)
                {
                    totalProbabilityCoincidence = totalProbabilityCoincidence + individualCategory.CalculateIndividualCoincidence(newClearingTime, false);
                }

                myProbabilityCoincidenceGeneralisedIndividualArray[i] = totalProbabilityCoincidence;
            }

            // Update Main window / Calculator
            if (UpdateMainFatalityData != null)
            {
                UpdateMainFatalityData(this, new TimeIndependentEventArgs(totalIndivdiualCoincidenceProbability, faultDuration, myProbabilityCoincidenceGeneralisedIndividualArray));
            }
        }

        /// <summary>
        /// Validate the Clearing Time on Exit
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtClearingTime_Validating(object sender, CancelEventArgs e)
        {
            // Only text boxes are checked. An empty box passes without an error.
            if (sender is TextBox)
            {
                TextBox myTextBox = sender as TextBox;
                try
                {
                    //max value enforce of 5 seconds for Fault Duration Input
                    if (!string.IsNullOrEmpty(myTextBox.Text) && (double.Parse(myTextBox.Text) > 5.0))
                    {
                        //throw a validation error, no value must be in (0,5]
                        txtFaultDuration.Text = "5.0";
                        // Parsing a non-number always throws here, so the rest of the try block is
                        // skipped and the catch sets the error message.
                        double test = double.Parse("a");
                    }
                    // This is reached only when the value parsed and is no greater than 5. It
                    // clears any earlier error on the box.
                    errorProvider1.SetError(myTextBox, string.Empty);
                }
                catch (Exception ex)
                {
                    Type eType;
                    eType = ex.GetType();
                    // All failures share one message. For example, entering 7 leaves 5.0 in the
                    // box with this error still showing.
                    errorProvider1.SetError(myTextBox, "Not a numeric value (must be < 5.0)");
                    errorProvider1.SetIconAlignment(myTextBox, ErrorIconAlignment.MiddleLeft);
                }
            }
        }

        /// <summary>
        /// Perform update of the Individual Probability Coincidence when Fault Clearing Time is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtFaultDuration_TextChanged(object sender, EventArgs e)
        {
            //Ignore if triggered from data load
            if (myChangeRequiresSave == true)
            {
                // Update Data Grid Elements
                dgvTimeDependentInput.EndEdit();
                
                // Update All the Input Data rows with new Clearing Time
                double newFaultDuration = 0.0;
                // If parsing fails, the duration becomes 0, and every row is recomputed with 0.
                double.TryParse(txtFaultDuration.Text, out newFaultDuration);
                myFaultDuration = newFaultDuration;

                foreach (DataGridViewRow gridRow in dgvTimeDependentInput.Rows)
                {
                    if (!gridRow.IsNewRow)
                    {
                        TimeDependentCoincidenceCategory individualCategory = gridRow.Tag as TimeDependentCoincidenceCategory;
                        if (individualCategory != null)
                        {   
                            // Update coincidence Probability
                            double coincidenceProbability = individualCategory.CalculateIndividualCoincidence(newFaultDuration, true);

                            // Update Display
                            DataGridViewCellCollection cells = gridRow.Cells; 
                            // Each row's cell is rewritten and the totals are republished. Rows
                            // whose Tag is not a category are left as they were.
                            UpdateCoincidenceProbabilityCell(cells, coincidenceProbability, false);
                        }
                    }
                }
                // A duration change marks the data as unsaved even when no row exists.
                this.buttonSave.Enabled = true;
            }
        }

        /// <summary>
        /// Force update of any currently neing edited cell - triggers updates and recalcs
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonApplyChanges_Click(object sender, EventArgs e)
        {
            // Update Data Grid Elements
            dgvTimeDependentInput.EndEdit();
        }

        /// <summary>
        /// Save Contact Data as an *.adf file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonSave_Click(object sender, EventArgs e)
        {
            string fileDescription=null;
            // The description reflects the mode and is stored in the saved file.
            if (myIndividualMode)
            {
                fileDescription = "Generalised Time Dependent Input Data - Individual Risk";
            }
            else
            {
                fileDescription = "Generalised Time Dependent Input Data - Societal Risk";
            }

            // Set allowed extentsions and IO filters
            saveFileDialog1.AddExtension = true;
            saveFileDialog1.Filter = "Argon Input Data Files (*.adf)|*.adf";
            saveFileDialog1.RestoreDirectory = true;
            // Nothing is written if the dialog is cancelled.
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // Open selected file stream
                try
                {
                    string fileName = saveFileDialog1.FileName;

                    // Wrap up data
                    TimeDependentCoincidenceCategoryList myTimeDependentList = new TimeDependentCoincidenceCategoryList(fileDescription, myNumCategories);
                    myTimeDependentList.FaultDuration = myFaultDuration;

                    // Gather data
                    foreach (DataGridViewRow gridRow in dgvTimeDependentInput.Rows)
                    {
                        if (!gridRow.IsNewRow)
                        {
                            TimeDependentCoincidenceCategory individualCategory = gridRow.Tag as TimeDependentCoincidenceCategory;
                            if (individualCategory != null)
                            {
                                // A category that AddCatgeory refuses triggers a message, but the
                                // loop goes on and the file is still written without it.
                                if (!myTimeDependentList.AddCatgeory(individualCategory))
                                {
                                    MessageBox.Show("Error serialising data .. Check for missing data on Load operation", "Save Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }
                        }
                    }

                    // Serialise
                    XmlSerializer writer = new XmlSerializer(typeof(TimeDependentCoincidenceCategoryList));
                    // FileMode.Create replaces any existing file of that name.
                    using (FileStream file = new FileStream(fileName, FileMode.Create))
                    {
                        writer.Serialize(file, myTimeDependentList);
                        file.Close();
                    }
                    // Save is disabled only after the file has been written, so a failed write
                    // leaves the data marked as unsaved.
                    this.buttonSave.Enabled = false;
                }
                catch(Exception)
                {
                    MessageBox.Show("Error writing data file. Save Aborted.", "Save Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Read Contact Data into Datagrid
        /// </summary>
        private void buttonLoad_Click(object sender, System.EventArgs e)
        {
            openFileDialog1.FileName = string.Empty;
            openFileDialog1.DefaultExt = "adf";
            openFileDialog1.Filter = "Argon Input Data Files (*.adf)|*.adf";
            openFileDialog1.RestoreDirectory = true;
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // Wrap up IO
                try
                {
                    // Open the input file and XML desiralise it
                    using (FileStream file = new FileStream(openFileDialog1.FileName, FileMode.Open))
                    {
                        // The file must be XML that deserialises into
                        // TimeDependentCoincidenceCategoryList. Any other file throws and ends up
                        // in the catch below.
                        XmlSerializer reader = new XmlSerializer(typeof(TimeDependentCoincidenceCategoryList));
                        TimeDependentCoincidenceCategoryList loadCategoryList  = (TimeDependentCoincidenceCategoryList)reader.Deserialize(file);

                        // Carry data across to DataGridView after clearing all existing rows
                        if (loadCategoryList != null)
                        {
                            // Existing rows are removed before the new ones are added. The fault
                            // duration is set before any row so that the CellValueChanged
                            // recalculations below use the loaded duration.
                            dgvTimeDependentInput.Rows.Clear();
                            txtFaultDuration.Text = loadCategoryList.FaultDuration.ToString();
                            
                            // Enumerate Category list -> add to the DGV
                            foreach (TimeDependentCoincidenceCategory loadCategory in loadCategoryList.myCoincidenceCategories)
                            {
                                // Adding the row fires RowsAdded, which attaches a blank category.
                                // The next lines replace it before any cell is written.
                                int rowAdded = dgvTimeDependentInput.Rows.Add();
                                DataGridViewRow changedRow = dgvTimeDependentInput.Rows[rowAdded];

                                // Add custom data structure and link it             
                                changedRow.Tag = loadCategory;
                                DataGridViewCellCollection  cells = changedRow.Cells;
                                cells[ColumnIndexContactFrequency].Value = loadCategory.ContactFrequency.ToString();
                                cells[ColumnIndexContactDuration].Value = loadCategory.ContactDuration.ToString();
                                cells[ColumnIndexFaultFrequency].Value = loadCategory.FaultFrequency.ToString();
                                cells[ColumnIndexHoursInCategory].Value = loadCategory.HoursInCategory.ToString();
                                cells[ColumnIndexNumberOfCycles].Value = loadCategory.NumberOfCycles.ToString();
                                cells[ColumnIndexDescription].Value = loadCategory.Description;
                            }
                        }
                        
                    }
                    // Save is disabled after loading so the loaded data counts as saved,
                    // overriding the enabling done during the load by the category count and
                    // cell-change handlers.
                    this.buttonSave.Enabled = false;
                }
                catch(Exception)
                {
                    MessageBox.Show("Error reading input data file. Load Aborted.", "Load Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

        }

        /// <summary>
        /// Check Number of Categories and disable save for none
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtNumberOfCategories_TextChanged(object sender, EventArgs e)
        {
            // This runs when EnumerateCategoryNumbers changes the count text. An empty grid
            // disables saving, which also stops the close prompt.
            if (myNumCategories>0)
            {
                this.buttonSave.Enabled = true;
            }
            else
            {
                this.buttonSave.Enabled = false;
            }
        }

        /// <summary>
        /// Launch user help file
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonHelp_Click(object sender, EventArgs e)
        {
            // The help file is looked for in a Documentation folder under the program's start-up
            // directory. Nothing happens if the file is missing.
            FileInfo file = new FileInfo(Application.StartupPath + "\\Documentation\\" + "Time Dependent Safety Assessment Help.pdf");
            if (file != null)
            {
                if (file.Exists)
                {
                    try
                    {
                        // Starting the file path opens it with whatever application the system
                        // associates with PDF files.
                        System.Diagnostics.Process.Start(file.FullName);
                    }
                    catch (Exception)
                    {
                        // Quiet is only caused by viewer program not being installed
                        MessageBox.Show("There was a problem trying to open the Reference file" + System.Environment.NewLine + "Check that the necessary application to view this file has been installed", "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
        }
        #endregion 
    }
}
