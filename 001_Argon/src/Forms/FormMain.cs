using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using Argon.BatchProcessing;
using Argon.CalculatorDataStructures;
using Argon.DesignCurves;
using Argon.Enumerations;
using Argon.Inputs;
using Argon.Reports;
using Argon.Utilities;
using Argon.XmlCollections;

namespace Argon.Forms
{
    /// <summary>
    /// Main window: the inputs of one scenario (.rba), its individual and societal risk, and the
    /// doors to the time-dependent input, the design curves, the batch processor and the revision
    /// history.
    /// </summary>
    public partial class FormMain : Form
    {
        private const string FormTitleText = "Argon";

        #region Member Vars
        private string myActivationData;
        private CurveGroup myStandardCurveGroupEG0;
        private ArgonFileData myArgonFileData;
        private ArgonCalculator myArgonCalculator;
        private TimeBaseModeEnum myTimeBaseMode;
        private bool myUpdatingControls;
        private double myProbabilityCoincidenceGeneralised;
        private double[] myProbabilityCoincidenceGeneralisedArray;
        #endregion

        public FormMain(string activationData, CurveGroup standardCurveGroupEG0)
        {
            InitializeComponent();
            myActivationData = activationData;
            myStandardCurveGroupEG0 = standardCurveGroupEG0;
            myTimeBaseMode = (TimeBaseModeEnum)ApplicationSettings.GetTimeBaseMode();
            if (TimeBaseMode.GetTimeBaseModeByEnum(myTimeBaseMode) == null)
            {
                myTimeBaseMode = TimeBaseModeEnum.TimeIndependent;
            }
            myProbabilityCoincidenceGeneralised = 0;
            myProbabilityCoincidenceGeneralisedArray = null;

            myArgonFileData = new ArgonFileData();
            myArgonCalculator = new ArgonCalculator(myArgonFileData.CoincidenceInputs, myArgonFileData.FibrillationInputs, myTimeBaseMode);
            myArgonFileData.DataCollection.UpdateCurrentScenarioFileTimeBaseMode(myTimeBaseMode);
        }

        #region Form Events
        private void FormMain_Load(object sender, EventArgs e)
        {
            myUpdatingControls = true;
            comboBoxTimeBaseMode.Items.AddRange(TimeBaseMode.GetAllTimeBaseModes().ToArray());
            comboBoxCoincidenceReduction.Items.AddRange(CoincidenceReduction.GetAllCoincidenceReductions().ToArray());
            comboBoxCurrentPathway.Items.AddRange(CurrentPathway.GetAllCurrentPaths().ToArray());
            comboBoxFootwear.Items.AddRange(FootwearType.GetAllFootwearTypes().ToArray());
            comboBoxSoilResistivity.Items.AddRange(SoilResistivity.GetAllSoilResistivity().ToArray());
            comboBoxSurfaceLayer.Items.AddRange(SurfaceLayer.GetAllSurfaceLayers().ToArray());
            myUpdatingControls = false;

            userControlRiskRegionIndividual1.Initialise();
            userControlRiskRegionSocietal1.Initialise(myArgonCalculator);
            userControlRiskRegionSocietal1.ViewDesignCurve = new EventHandler(ViewSocietalDesignCurve);

            UpdateControlsFromInputs();
            UpdateRecentFileMenu();
            myArgonFileData.UpdateLastSavedScenario();

            if (!string.IsNullOrEmpty(myActivationData))
            {
                ActivateAssociatedFile(myActivationData);
            }
        }

        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (CheckForUnsavedChanges())
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Handles WM_COPYDATA from a second copy of the program: the path it carries is opened.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WindowsMessageHelper.WM_COPYDATA)
            {
                WindowsMessageHelper.COPYDATASTRUCT cds =
                    (WindowsMessageHelper.COPYDATASTRUCT)m.GetLParam(typeof(WindowsMessageHelper.COPYDATASTRUCT));
                ActivateAssociatedFile(cds.lpData);
            }
            base.WndProc(ref m);
        }
        #endregion

        #region Files
        /// <summary>
        /// Opens a batch (.rbb) or template (.rbt) file in the batch processor, anything else as a
        /// single assessment.
        /// </summary>
        public void ActivateAssociatedFile(string filePath)
        {
            string extension = Path.GetExtension(filePath).TrimStart('.').ToLowerInvariant();
            if (extension == BatchProcessor.FileExtension || extension == HazardAssessmentTemplates.TemplateFileExtension)
            {
                OpenBatchProcessor(filePath);
            }
            else
            {
                OpenFile(filePath);
            }
        }

        /// <summary>
        /// Returns true when the caller must stop: the user cancelled, or chose to save and the
        /// save did not happen.
        /// </summary>
        private bool CheckForUnsavedChanges()
        {
            bool stop = false;
            if (myArgonFileData.ModifiedScenariosDetected())
            {
                DialogResult result = MessageBox.Show("Save the changes to the current assessment?", FormTitleText, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (result == DialogResult.Cancel)
                {
                    stop = true;
                }
                else if (result == DialogResult.Yes)
                {
                    stop = !SaveFile(string.IsNullOrEmpty(myArgonFileData.FilePath));
                }
            }
            return stop;
        }

        public bool OpenFile(string filePath)
        {
            bool success = false;
            if (!CheckForUnsavedChanges())
            {
                success = myArgonFileData.OpenFile(filePath);
                if (success)
                {
                    myArgonFileData.CoincidenceInputs.UpdateObjectFieldsFromNames();
                    myArgonCalculator.UpdateInputObjectsFromNames(false);
                    TimeBaseModeEnum fileTimeBaseMode = myArgonFileData.DataCollection.CurrentScenario.CurrentTimeBaseMode;
                    if (TimeBaseMode.GetTimeBaseModeByEnum(fileTimeBaseMode) != null)
                    {
                        ChangeTimeBaseMode(fileTimeBaseMode);
                    }
                    UpdateControlsFromInputs();
                    myArgonFileData.UpdateLastSavedScenario();
                    ApplicationSettings.AddRecentArgonFileEntry(myArgonFileData.FilePath);
                    UpdateRecentFileMenu();
                }
            }
            return success;
        }

        public bool SaveFile(bool showFileDialog)
        {
            myArgonFileData.DataCollection.UpdateCurrentScenarioFileTimeBaseMode(myTimeBaseMode);
            bool success = myArgonFileData.SaveFile(showFileDialog);
            if (success)
            {
                myArgonFileData.UpdateLastSavedScenario();
                ApplicationSettings.AddRecentArgonFileEntry(myArgonFileData.FilePath);
                UpdateRecentFileMenu();
                UpdateTitle();
            }
            return success;
        }

        private void UpdateRecentFileMenu()
        {
            recentFilesToolStripMenuItem.DropDownItems.Clear();
            foreach (string recentFile in ApplicationSettings.GetRecentArgonFileList())
            {
                if (!string.IsNullOrEmpty(recentFile))
                {
                    ToolStripMenuItem item = new ToolStripMenuItem(recentFile);
                    item.Click += new EventHandler(recentFileMenuItem_Click);
                    recentFilesToolStripMenuItem.DropDownItems.Add(item);
                }
            }
            recentFilesToolStripMenuItem.Enabled = recentFilesToolStripMenuItem.DropDownItems.Count > 0;
        }

        private void UpdateTitle()
        {
            Text = string.IsNullOrEmpty(myArgonFileData.FilePath) ? FormTitleText : FormTitleText + " - " + myArgonFileData.FilePath;
        }
        #endregion

        #region Inputs
        /// <summary>
        /// Takes a new time base and keeps it in the settings, where the next start reads it.
        /// </summary>
        private void ChangeTimeBaseMode(TimeBaseModeEnum timeBaseMode)
        {
            myTimeBaseMode = timeBaseMode;
            myArgonCalculator.ManageTimeBaseMode(myTimeBaseMode);
            ApplicationSettings.SetTimeBaseMode((int)myTimeBaseMode);
            ApplicationSettings.SavePersistentSettings();
        }

        /// <summary>
        /// Reads a number from a box. A box that holds none is flagged, and false comes back so
        /// that the value stays as it was.
        /// </summary>
        private bool ReadNumber(TextBox textBox, out double value)
        {
            bool valid = double.TryParse(textBox.Text, out value);
            errorProvider1.SetError(textBox, valid ? string.Empty : "Not a numeric value");
            return valid;
        }

        /// <summary>
        /// Shows the values a user sets himself: the figures of the contact scenario and the
        /// factor of the reduction (editable for "Other ..." only, as in the batch window's
        /// contact profiles), and the coincidence override. Attendances and gatherings show in
        /// the gathering time base only. A box shown afresh loses its flag.
        /// </summary>
        private void UpdateUserValueControls()
        {
            CoincidenceInputs coincidence = myArgonFileData.CoincidenceInputs;
            AccessScenario scenario = coincidence.ContactScenario ?? new AccessScenario();
            bool gathering = myTimeBaseMode == TimeBaseModeEnum.GatheringTimeDependent;
            double[] figures = ScenarioFigures(scenario);
            TextBox[] boxes = ScenarioValueBoxes();
            for (int i = 0; i < boxes.Length; i++)
            {
                boxes[i].Text = figures[i].ToString();
                boxes[i].ReadOnly = scenario.Name != AccessScenario.OtherString;
                errorProvider1.SetError(boxes[i], string.Empty);
            }
            foreach (Control control in new Control[] { labelBoxAttendancesIndividual, textBoxAttendancesIndividual, labelBoxAttendanceDurationIndividual,
                textBoxAttendanceDurationIndividual, labelBoxGatheringsGroup, textBoxGatheringsGroup, labelBoxGatheringDurationGroup, textBoxGatheringDurationGroup })
            {
                control.Visible = gathering;
            }
            groupBoxUserValues.Height = (gathering ? textBoxGatheringDurationGroup.Bottom : textBoxOverrideCoincidence.Bottom) + 10;
            groupBoxFibrillation.Top = groupBoxUserValues.Bottom + 6;
            groupBoxResults.Top = groupBoxFibrillation.Bottom + 6;

            textBoxReductionFactor.Text = coincidence.CoincidenceReduction == null ? string.Empty : coincidence.CoincidenceReduction.ReductionFactor.ToString();
            textBoxReductionFactor.ReadOnly = coincidence.CoincidenceReduction == null || coincidence.CoincidenceReduction.Name != CoincidenceReduction.OtherString;
            checkBoxOverrideCoincidence.Checked = coincidence.OverrideCoincidence;
            textBoxOverrideCoincidence.Text = coincidence.OverridenCoincidenceValue.HasValue ? coincidence.OverridenCoincidenceValue.Value.ToString() : string.Empty;
            textBoxOverrideCoincidence.Enabled = coincidence.OverrideCoincidence;
            errorProvider1.SetError(textBoxReductionFactor, string.Empty);
            errorProvider1.SetError(textBoxOverrideCoincidence, string.Empty);
        }

        /// <summary>
        /// The boxes of a scenario's figures, in the order ScenarioFigures gives them.
        /// </summary>
        private TextBox[] ScenarioValueBoxes()
        {
            return new TextBox[] { textBoxContactsIndividual, textBoxContactDurationIndividual, textBoxContactsGroup, textBoxContactDurationGroup,
                textBoxAttendancesIndividual, textBoxAttendanceDurationIndividual, textBoxGatheringsGroup, textBoxGatheringDurationGroup };
        }

        private static double[] ScenarioFigures(AccessScenario scenario)
        {
            return new double[] { scenario.ContactsPerPeriodIndividual, scenario.ContactDurationSecsIndividual, scenario.ContactsPerPeriodGroup, scenario.ContactDurationSecsGroup,
                scenario.NumAttendancesPerYearIndividual, scenario.AttendanceDurationHoursIndividual, scenario.NumGatheringsGroup, scenario.GatheringDurationGroup };
        }

        private static void SelectByText(ComboBox comboBox, string text)
        {
            comboBox.SelectedIndex = -1;
            for (int i = 0; i < comboBox.Items.Count; i++)
            {
                if (string.Compare(comboBox.Items[i].ToString(), text, true) == 0)
                {
                    comboBox.SelectedIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Shows the current inputs. The contact scenarios listed are those of the time base mode.
        /// </summary>
        private void UpdateControlsFromInputs()
        {
            myUpdatingControls = true;
            CoincidenceInputs coincidence = myArgonFileData.CoincidenceInputs;
            FibrillationInputs fibrillation = myArgonFileData.FibrillationInputs;

            SelectByText(comboBoxTimeBaseMode, TimeBaseMode.GetTimeBaseModeByEnum(myTimeBaseMode).Name);
            comboBoxContactScenario.Items.Clear();
            foreach (AccessScenario scenario in AccessScenario.GetAllAccessScenarios())
            {
                if (scenario.TimeBaseMode == myTimeBaseMode || scenario.TimeBaseMode == TimeBaseModeEnum.Common)
                {
                    comboBoxContactScenario.Items.Add(scenario);
                }
            }
            SelectByText(comboBoxContactScenario, coincidence.ContactScenario == null ? null : coincidence.ContactScenario.Name);
            if (coincidence.CoincidenceReduction == null)
            {
                coincidence.CoincidenceReduction = CoincidenceReduction.GetCoincidenceReductionByName(CoincidenceReduction.GetDefaultName());
            }
            SelectByText(comboBoxCoincidenceReduction, coincidence.CoincidenceReduction.Name);
            textBoxFaultFrequency.Text = coincidence.FaultFrequency.ToString();
            textBoxFaultDuration.Text = coincidence.FaultDuration.ToString();
            numericUpDownPopulationSize.Value = Math.Max(numericUpDownPopulationSize.Minimum, Math.Min(numericUpDownPopulationSize.Maximum, coincidence.PopulationSize));

            SelectByText(comboBoxCurrentPathway, fibrillation.CurrentPathwayName);
            SelectByText(comboBoxFootwear, fibrillation.FootwearTypeDescription);
            checkBoxWet.Checked = fibrillation.Wet;
            SelectByText(comboBoxSoilResistivity, fibrillation.SoilResistivityName);
            SelectByText(comboBoxSurfaceLayer, fibrillation.SurfaceLayerTypeName);
            textBoxAppliedVoltage.Text = fibrillation.AppliedVoltage.ToString();

            buttonTimeDependentInput.Enabled = myTimeBaseMode == TimeBaseModeEnum.GeneralisedTimeDependent;
            errorProvider1.Clear();
            UpdateUserValueControls();
            myUpdatingControls = false;

            UpdateTitle();
            Recalculate();
        }

        private void input_Changed(object sender, EventArgs e)
        {
            if (myUpdatingControls)
            {
                return;
            }

            CoincidenceInputs coincidence = myArgonFileData.CoincidenceInputs;
            FibrillationInputs fibrillation = myArgonFileData.FibrillationInputs;
            double value;

            if (sender == comboBoxTimeBaseMode && comboBoxTimeBaseMode.SelectedItem != null)
            {
                ChangeTimeBaseMode(((TimeBaseMode)comboBoxTimeBaseMode.SelectedItem).TimeBaseModeEnum);
                myArgonFileData.DataCollection.UpdateCurrentScenarioFileTimeBaseMode(myTimeBaseMode);
                coincidence.ContactScenario = null;
                UpdateControlsFromInputs();
                return;
            }

            AccessScenario shown = coincidence.ContactScenario ?? new AccessScenario();
            AccessScenario scenario = comboBoxContactScenario.SelectedItem as AccessScenario;
            coincidence.ContactScenario = scenario == null ? null : new AccessScenario(scenario);
            if (scenario != null && scenario.Name == AccessScenario.OtherString)
            {
                // The figures of "Other ..." are the user's: a box that holds no number keeps the
                // figure shown before.
                scenario = coincidence.ContactScenario;
                double[] figures = ScenarioFigures(shown);
                TextBox[] boxes = ScenarioValueBoxes();
                for (int i = 0; i < boxes.Length; i++)
                {
                    if (ReadNumber(boxes[i], out value))
                    {
                        figures[i] = value;
                    }
                }
                scenario.ContactsPerPeriodIndividual = figures[0];
                scenario.ContactDurationSecsIndividual = figures[1];
                scenario.ContactsPerPeriodGroup = figures[2];
                scenario.ContactDurationSecsGroup = figures[3];
                scenario.NumAttendancesPerYearIndividual = figures[4];
                scenario.AttendanceDurationHoursIndividual = figures[5];
                scenario.NumGatheringsGroup = figures[6];
                scenario.GatheringDurationGroup = figures[7];
            }
            CoincidenceReduction reduction = comboBoxCoincidenceReduction.SelectedItem as CoincidenceReduction;
            coincidence.CoincidenceReduction = reduction == null ? null : new CoincidenceReduction(reduction);
            if (reduction != null && reduction.Name == CoincidenceReduction.OtherString && ReadNumber(textBoxReductionFactor, out value))
            {
                coincidence.CoincidenceReduction.ReductionFactor = value;
            }
            coincidence.OverrideCoincidence = checkBoxOverrideCoincidence.Checked;
            if (coincidence.OverrideCoincidence && ReadNumber(textBoxOverrideCoincidence, out value))
            {
                coincidence.OverridenCoincidenceValue = value;
            }
            if (ReadNumber(textBoxFaultFrequency, out value))
            {
                coincidence.FaultFrequency = value;
            }
            if (ReadNumber(textBoxFaultDuration, out value))
            {
                coincidence.FaultDuration = value;
                fibrillation.FaultDuration = value;
            }
            coincidence.PopulationSize = numericUpDownPopulationSize.Value;

            if (comboBoxCurrentPathway.SelectedItem != null)
            {
                fibrillation.CurrentPathwayName = ((CurrentPathway)comboBoxCurrentPathway.SelectedItem).Name;
            }
            if (comboBoxFootwear.SelectedItem != null)
            {
                fibrillation.FootwearTypeDescription = ((FootwearType)comboBoxFootwear.SelectedItem).Description;
            }
            fibrillation.Wet = checkBoxWet.Checked;
            if (comboBoxSoilResistivity.SelectedItem != null)
            {
                fibrillation.SoilResistivityName = ((SoilResistivity)comboBoxSoilResistivity.SelectedItem).Name;
            }
            if (comboBoxSurfaceLayer.SelectedItem != null)
            {
                fibrillation.SurfaceLayerTypeName = ((SurfaceLayer)comboBoxSurfaceLayer.SelectedItem).Name;
            }
            if (ReadNumber(textBoxAppliedVoltage, out value))
            {
                fibrillation.AppliedVoltage = value;
            }

            if (!(sender is TextBox))
            {
                // A choice (of scenario, reduction or override) shows its values; a box left keeps
                // what was typed in it.
                myUpdatingControls = true;
                UpdateUserValueControls();
                myUpdatingControls = false;
            }
            Recalculate();
        }
        #endregion

        #region Calculation
        /// <summary>
        /// P(fatality) = P(coincidence) x P(fibrillation) for the individual, and the F-N curve
        /// for a population above one. A probability the calculator cannot give is reported in
        /// the status line (and at its box), not shown as a result.
        /// </summary>
        public void Recalculate()
        {
            CoincidenceInputs coincidence = myArgonFileData.CoincidenceInputs;
            FibrillationInputs fibrillation = myArgonFileData.FibrillationInputs;
            int populationSize = (int)coincidence.PopulationSize;
            double clearingTimeUsed;

            myArgonCalculator.UpdateInputObjectsFromNames(false);
            if (!myArgonCalculator.LoadFibrillationData())
            {
                labelStatus.Text = "No fibrillation data available for these inputs (" + myArgonCalculator.GetCurrentlyLoadedDataFilename() + ")";
                labelProbabilityFibrillation.Text = labelProbabilityFatality.Text = "-";
                userControlRiskRegionIndividual1.DisableResultsIndividual();
                buttonAutoSetVoltage.Enabled = false;
                return;
            }

            labelStatus.Text = string.Empty;
            buttonAutoSetVoltage.Enabled = true;
            bool fibrillationValid = myArgonCalculator.CalculateProbabilityFibrillation(coincidence.FaultDuration, fibrillation.AppliedVoltage, out clearingTimeUsed);
            if (myTimeBaseMode == TimeBaseModeEnum.GeneralisedTimeDependent)
            {
                myArgonCalculator.OverrideCoincidenceProbabilityIndividual(myProbabilityCoincidenceGeneralised, false);
            }
            bool coincidenceValid = myArgonCalculator.CalculateCoincidenceProbabilityIndividual();
            if (coincidence.OverrideCoincidence && coincidence.OverridenCoincidenceValue.HasValue)
            {
                myArgonCalculator.OverrideCoincidenceProbabilityIndividual(coincidence.OverridenCoincidenceValue.Value, false);
                coincidenceValid = true;
            }
            myArgonCalculator.ManagePopulationSize(populationSize);
            if (populationSize > 1 && !myArgonCalculator.CalculateCoincidenceProbabilityGroup())
            {
                coincidenceValid = false;
            }
            myArgonCalculator.CalculateProbabilityFatality(true, populationSize > 1);

            labelProbabilityCoincidence.Text = myArgonCalculator.ProbabilityCoincidenceIndividual.ToString("0.###e+0");
            if (!coincidenceValid)
            {
                labelStatus.Text = "P(coincidence) not calculated: choose a contact scenario, and give it a fault frequency, contacts and contact durations above 0.";
            }
            if (!fibrillationValid)
            {
                TextBox textBox = fibrillation.AppliedVoltage < 0 ? textBoxAppliedVoltage : textBoxFaultDuration;
                errorProvider1.SetError(textBox, textBox == textBoxAppliedVoltage ? "The voltage cannot be negative" : "The fault duration must be above 0 s and at most 10 s");
                labelStatus.Text = "P(fibrillation) not calculated: " + errorProvider1.GetError(textBox) + ".";
                labelProbabilityFibrillation.Text = labelProbabilityFatality.Text = "-";
                userControlRiskRegionIndividual1.DisableResultsIndividual();
                tabPageSocietal.Enabled = false;
                return;
            }
            labelProbabilityFibrillation.Text = myArgonCalculator.ProbabilityFibrillation.ToString("0.###e+0");
            labelProbabilityFatality.Text = myArgonCalculator.ProbabilityFatalityIndividual.ToString("0.###e+0");
            userControlRiskRegionIndividual1.UpdateRiskRegionIndividual(myArgonCalculator.ProbabilityFatalityIndividual);

            tabPageSocietal.Enabled = populationSize > 1;
            if (populationSize > 1)
            {
                userControlRiskRegionSocietal1.ArgonCalculator = myArgonCalculator;
                userControlRiskRegionSocietal1.GroupPopulationSize = populationSize;
                userControlRiskRegionSocietal1.UpdateGroupRiskChart();
            }
        }

        private void buttonAutoSetVoltage_Click(object sender, EventArgs e)
        {
            bool groupMode = myArgonFileData.CoincidenceInputs.PopulationSize > 1;
            textBoxAppliedVoltage.Text = myArgonCalculator.GetMaxAppliedVoltsForNeglibleRegion(groupMode, myArgonFileData.CoincidenceInputs.FaultDuration).ToString();
            input_Changed(textBoxAppliedVoltage, e);
        }

        private void buttonTimeDependentInput_Click(object sender, EventArgs e)
        {
            double[] clearingTimes;
            myArgonCalculator.GetClearingTimeData(out clearingTimes);
            FormTimeDependentInput form = new FormTimeDependentInput(true, clearingTimes);
            form.UpdateMainFatalityData += new EventHandler(timeDependentInput_UpdateMainFatalityData);
            form.ShowDialog(this);
        }

        private void timeDependentInput_UpdateMainFatalityData(object sender, EventArgs e)
        {
            TimeIndependentEventArgs args = (TimeIndependentEventArgs)e;
            myProbabilityCoincidenceGeneralised = args.IndividualCoincidenceProbability;
            myProbabilityCoincidenceGeneralisedArray = args.ProbabilityCoincidenceGeneralisedIndividualArray;
            textBoxFaultDuration.Text = args.FaultDuration.ToString();
            input_Changed(textBoxFaultDuration, e);
        }
        #endregion

        #region Other Windows
        private ReportData CreateReportData()
        {
            CoincidenceInputs coincidence = myArgonFileData.CoincidenceInputs;
            FibrillationInputs fibrillation = myArgonFileData.FibrillationInputs;
            AccessScenario scenario = coincidence.ContactScenario ?? new AccessScenario();
            ReportData reportData = new ReportData();

            reportData.TimeBaseMode = myTimeBaseMode;
            reportData.IncludeGroup = coincidence.PopulationSize > 1;
            reportData.IncludeGathering = myTimeBaseMode == TimeBaseModeEnum.GatheringTimeDependent;
            reportData.CoincidenceGroupPopulationSize = coincidence.PopulationSize.ToString();
            reportData.CoincidenceFaultFrequency = coincidence.FaultFrequency.ToString();
            reportData.CoincidenceFaultDuration = coincidence.FaultDuration.ToString();
            reportData.CoincidenceReductionMethod = coincidence.CoincidenceReduction == null ? "None" : coincidence.CoincidenceReduction.Name;
            reportData.CoincidenceReductionFactor = coincidence.CoincidenceReduction == null ? "1" : coincidence.CoincidenceReduction.ReductionFactor.ToString();
            reportData.CoincidenceScenarioName = scenario.Name;
            reportData.CoincidenceContactsPerYear = scenario.ContactsPerPeriodIndividual.ToString();
            reportData.CoincidenceContactDuration = scenario.ContactDurationSecsIndividual.ToString();
            reportData.CoincidenceContactsPerPeriodGroup = scenario.ContactsPerPeriodGroup.ToString();
            reportData.CoincidenceContactDurationGroup = scenario.ContactDurationSecsGroup.ToString();
            reportData.CoincidenceGatheringEventDurationIndividual = scenario.AttendanceDurationHoursIndividual.ToString();
            reportData.CoincidenceGatheringNumEventsIndividual = scenario.NumAttendancesPerYearIndividual.ToString();
            reportData.CoincidenceGatheringEventDurationGroup = scenario.GatheringDurationGroup.ToString();
            reportData.CoincidenceGatheringNumEventsGroup = scenario.NumGatheringsGroup.ToString();
            reportData.OverrideCoincidenceCalculations = coincidence.OverrideCoincidence;
            reportData.CoincidenceProbabilityValue = labelProbabilityCoincidence.Text;
            reportData.FibrillationCurrentPath = fibrillation.CurrentPathwayName;
            reportData.FibrillationFootwear = fibrillation.FootwearTypeDescription;
            reportData.FibrillationWetDry = fibrillation.Wet ? "Wet" : "Dry";
            reportData.FibrillationSoilResistivity = fibrillation.SoilResistivityName;
            reportData.FibrillationAppliedVoltage = fibrillation.AppliedVoltage.ToString();
            reportData.FibrillationFaultDuration = coincidence.FaultDuration.ToString();
            reportData.FibrillationSurfaceLayerType = fibrillation.SurfaceLayerTypeName;
            if (fibrillation.SurfaceLayer != null)
            {
                reportData.FibrillationSurfaceLayerResistivity = fibrillation.SurfaceLayer.Resistivity.ToString();
                reportData.FibrillationSurfaceLayerDepth = fibrillation.SurfaceLayer.Depth.ToString();
                reportData.FibrillationSurfaceLayerFlashoverVoltage = fibrillation.SurfaceLayer.FlashoverVoltage;
            }
            reportData.FibrillationProbabilityValue = labelProbabilityFibrillation.Text;
            reportData.FatalityProbabilityValue = labelProbabilityFatality.Text;
            return reportData;
        }

        /// <summary>
        /// Opens the design curve window (FormMain.DesignCurves.cs).
        /// </summary>
        partial void OpenDesignCurves(double[] clearingTime, double[] voltage, int numDataPoints, bool societalMode);

        private void designCurvesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (myArgonCalculator.LoadFibrillationData())
            {
                double[] voltage, clearingTime;
                int numDataPoints = myArgonCalculator.GetCurrentDesignCurveData(ArgonCalculator.AlarpRangeMin, myProbabilityCoincidenceGeneralisedArray, out voltage, out clearingTime);
                OpenDesignCurves(clearingTime, voltage, numDataPoints, false);
            }
            else
            {
                OpenDesignCurves(null, null, 0, false);
            }
        }

        private void ViewSocietalDesignCurve(object sender, EventArgs e)
        {
            double[] voltage = null, clearingTime;
            double gatheringPercentage = 1.0;
            AccessScenario scenario = myArgonFileData.CoincidenceInputs.ContactScenario;
            if (myTimeBaseMode == TimeBaseModeEnum.GatheringTimeDependent && scenario != null)
            {
                gatheringPercentage = Math.Min(1.0, scenario.GatheringDurationGroup * scenario.NumGatheringsGroup / ArgonConstants.NumHoursPerYear);
            }
            myArgonCalculator.GetCurrentSocietalDesignCurveData(ref voltage, out clearingTime, gatheringPercentage);
            OpenDesignCurves(clearingTime, voltage, clearingTime.Length, true);
        }

        private void OpenBatchProcessor(string filePath)
        {
            FormBatchProcessor form = new FormBatchProcessor(this, filePath);
            form.Show();
        }
        #endregion

        #region Menu Events
        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFile(null);
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFile(string.IsNullOrEmpty(myArgonFileData.FilePath));
        }

        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFile(true);
        }

        private void recentFileMenuItem_Click(object sender, EventArgs e)
        {
            OpenFile(((ToolStripMenuItem)sender).Text);
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void batchProcessorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenBatchProcessor(null);
        }

        private void revisionHistoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (FormRevisionHistory form = new FormRevisionHistory())
            {
                form.ShowDialog(this);
            }
        }
        #endregion
    }
}
