/*
 * Builds a batch processing report in a ReportViewer from one BatchProcessingReportData object.
 * The form's Load handler sets the title, configures the viewer, fills the data, then renders.
 * LoadReportData fills typed dataset tables and adds the main report's tables straight to
 * LocalReport.DataSources. The three subreport tables are kept in fields and handed over later,
 * when the viewer raises SubreportProcessing for a matching embedded report path. The voltages of
 * the first three voltage systems are read first, because the report parameters and the per-system
 * fatality columns of the contact profile table both depend on them.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Argon.BatchProcessing;
using Microsoft.Reporting.WinForms;
using Argon.Utilities;
using System.Drawing.Imaging;
using System.Text;
using Argon.CalculatorDataStructures;

namespace Argon.Reports.BatchProcessing
{
    /// <summary>
    /// Windows form that hosts one ReportViewer docked to fill it; all report content comes from
    /// the data passed to the constructor.
    /// </summary>
    public class BatchProcessingReportForm : Form
    {
        #region Constants

        /// <summary>
        /// Embedded resource paths of the three subreports; LocalReport_SubreportProcessing
        /// compares each against the event's ReportPath with exact string equality, so any
        /// difference in spelling or namespace means that subreport gets no data source.
        /// </summary>
        private const String ContactProfileSubreportName = "Argon.Reports.BatchProcessing.BatchProcessingContactProfileSubreport.rdlc";
        private const String SocietalRiskDataPointsSubreportName = "Argon.Reports.BatchProcessing.BatchProcessingSocietalRiskDataPointsSubreport.rdlc";
        private const String VoltageSystemFaultDataSubreportName = "Argon.Reports.BatchProcessing.BatchProcessingVoltageSystemFaultDataSubreport.rdlc";

        #endregion

        #region Private Fields

        /// <summary>
        /// Source data for the whole report; ShowFormTitle and LoadReportData check it for null,
        /// but the individual Load… methods read its members without checks, so they rely on being
        /// reached only through LoadReportData.
        /// </summary>
        private BatchProcessingReportData myReportData;

        /// <summary>
        /// Used to format fault frequency reporting values
        /// </summary>
        private readonly String FaultFrequencyDisplayFormat;

        #endregion

        #region Private Constants

        /// <summary>
        /// Display labels that pair one to one with the region symbol constants below;
        /// LoadRiskAssessmentTableData always sets a symbol and its matching label together.
        /// </summary>
        private const String NotApplicableText = "Not Applicable";
        private const String NegligibleText = "Negligible";
        private const String AlarpText = "ALARP";
        private const String IntolerableText = "Intolerable";

        /// <summary>
        /// the minimum frequency value for the plot line
        /// </summary>
        private const double SocietalRiskFrequencyOfNOrMoreMinValue = 0.000000001;

        /// <summary>
        /// Incidence risk region for negligible risk region
        /// </summary>
        private const char ProbabilitySocietalRegionNegligible = '✓';

        /// <summary>
        /// Incidence risk region ALARP risk region
        /// </summary>
        private const char ProbabilitySocietalRegionALARP = '?';

        /// <summary>
        /// Incidence risk region for intolerable risk region
        /// </summary>
        private const char ProbabilitySocietalRegionIntolerable = 'X';

        /// <summary>
        /// Incidence risk region for not applicable
        /// </summary>
        private const char ProbabilitySocietalRegionNotApplicable = '-';

        #endregion

        #region Private Field
        /// <summary>
        /// Voltages of the first, second and third entries of VoltageSystems in list order; each
        /// stays null when there is no system at that position, which leaves the matching report
        /// parameter and contact profile column empty.
        /// </summary>
        private double? VoltageSystemAVoltage;
        private double? VoltageSystemBVoltage;
        private double? VoltageSystemCVoltage;

        /// <summary>
        /// Subreport tables built during LoadReportData but consumed only later, when the viewer
        /// processes each subreport, so they must outlive the load call; each stays null until its
        /// Load… method runs.
        /// </summary>
        private BatchProcessingReportDataset.ContactProfileDataTable contactProfileDataTable;
        private BatchProcessingReportDataset.SocietalRiskDataPointsDataTable societalRiskDataPointsDataTable;
        private BatchProcessingReportDataset.VoltageSystemAssetFaultDataDataTable voltageSystemAssetFaultDataTable;
        #endregion

        /// <summary>
        /// The subreport handler is attached here, before the Load event, so it is already in place
        /// when RefreshReport first renders the report and its subreports.
        /// </summary>
        public BatchProcessingReportForm(BatchProcessingReportData reportData)
        {
            InitializeComponent();
            myReportData = reportData;

            // The fault frequency format is fixed once per form and reused for every fault
            // frequency string in the voltage system text and the asset fault rows.
            FaultFrequencyDisplayFormat = FaultFrequencyHelper.FaultFrequencyDisplayFormatString;
            reportViewer1.LocalReport.SubreportProcessing += new SubreportProcessingEventHandler(LocalReport_SubreportProcessing);
        }

        #region Event Handlers
        /// <summary>
        /// Handles when the form is loading
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event arguments</param>
        private void BatchProcessingReportForm_Load(object sender, EventArgs e)
        {
            // Order matters: the title reads the report data, the viewer settings apply before
            // rendering, and the data sources and parameters must all exist before RefreshReport
            // renders the report.
            this.ShowFormTitle();

            InitialiseReportViewer();

            this.LoadReportData();

            this.reportViewer1.RefreshReport();
        }

        /// <summary>
        /// Handles when the form is closed
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event arguments</param>
        private void BatchProcessingReportForm_FormClosed(Object sender, FormClosedEventArgs e)
        {
            //Dispose of the report viewer control
            reportViewer1.Dispose();
            // The field is cleared after disposal, so any later use of reportViewer1 in this form
            // meets a null reference rather than a disposed control.
            reportViewer1 = null;
        }
        #endregion

        /// <summary>
        /// Shows the form title.
        /// </summary>
        private void ShowFormTitle()
        {
            // A null or blank title leaves the designer text unchanged; otherwise the trimmed
            // title is appended in brackets, e.g. "Batch Processing Report [Site A]".
            if (myReportData != null && !String.IsNullOrWhiteSpace(myReportData.ReportTitle))
            {
                this.Text = String.Format("{0} [{1}]", this.Text, myReportData.ReportTitle.Trim());
            }
        }

        /// <summary>
        /// Initialises the report viewer.
        /// </summary>
        private void InitialiseReportViewer()
        {
            //Set the viewer to display the entire report
            reportViewer1.SetDisplayMode(DisplayMode.PrintLayout);

            //Zoom the viewer to centre the report
            reportViewer1.ZoomMode = ZoomMode.PageWidth;

            //Set the zoom to 100%
            reportViewer1.ZoomPercent = 100;
        }

        /// <summary>
        /// Local Report  - Subreport processing event handler.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void LocalReport_SubreportProcessing(object sender, SubreportProcessingEventArgs e)
        {
            // Routes each subreport request to the loader of its data source; a path matching none
            // of the three constants falls through and adds nothing.
            if (e.ReportPath == ContactProfileSubreportName)
            {
                AddContactProfileSubreportData(e.DataSources);
            }
            else if (e.ReportPath == SocietalRiskDataPointsSubreportName)
            {
                AddSocietalRiskDataPointsSubreportData(e.DataSources);
            }
            else if (e.ReportPath == VoltageSystemFaultDataSubreportName)
            {
                AddVoltageSystemFaultDataSubreportData(e.DataSources);
            }
        }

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BatchProcessingReportForm));
            this.reportViewer1 = new Microsoft.Reporting.WinForms.ReportViewer();
            this.SuspendLayout();
            // 
            // reportViewer1
            // 
            this.reportViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reportViewer1.LocalReport.ReportEmbeddedResource = "Argon.Reports.BatchProcessing.BatchProcessingReportFile.rdlc";
            this.reportViewer1.Location = new System.Drawing.Point(0, 0);
            this.reportViewer1.Name = "reportViewer1";
            this.reportViewer1.Size = new System.Drawing.Size(689, 561);
            this.reportViewer1.TabIndex = 0;
            // 
            // BatchProcessingReportForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(689, 561);
            this.Controls.Add(this.reportViewer1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "BatchProcessingReportForm";
            this.Text = "Batch Processing Report";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.BatchProcessingReportForm_FormClosed);
            this.Load += new System.EventHandler(this.BatchProcessingReportForm_Load);
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        private Microsoft.Reporting.WinForms.ReportViewer reportViewer1;
        #endregion

        #region Report Data
        /// <summary>
        /// Fills every data source and parameter of the report; the call order below matters
        /// because later steps read fields set by earlier ones.
        /// </summary>
        private void LoadReportData()
        {
            // Existing sources are removed first, so running the load again does not leave
            // duplicate named sources; with null report data the report is left with no sources at
            // all.
            reportViewer1.LocalReport.DataSources.Clear();

            if (myReportData != null)
            {
                // Get values for system voltages
                LoadVoltageSystemValues();

                this.LoadReportParameters(reportViewer1.LocalReport, myReportData);

                this.LoadHeaderTableData();

                this.LoadRiskAssessmentTableData();

                this.LoadFormattingTableData();

                this.LoadVoltageSystemTableData();

                this.LoadRiskProbabilityTableData();

                LoadContactProfileDataTable();

                LoadSocietalRiskDataPointsDataTable();

                LoadVoltageSystemAssetFaultDataTable();
            }
        }

        /// <summary>
        /// Copies SystemVoltage from the first three voltage systems into the A, B and C fields by
        /// their position in the list; any system after the third is ignored.
        /// </summary>
        private void LoadVoltageSystemValues()
        {
            if (myReportData != null)
            {
                foreach (var s in myReportData.VoltageSystems)
                {
                    // A Volt
                    if (myReportData.VoltageSystems.IndexOf(s) == 0)
                    {
                        VoltageSystemAVoltage = s.SystemVoltage;
                        continue;
                    }

                    // B Volt
                    if (myReportData.VoltageSystems.IndexOf(s) == 1)
                    {
                        VoltageSystemBVoltage = s.SystemVoltage;
                        continue;
                    }

                    // C Volt
                    if (myReportData.VoltageSystems.IndexOf(s) == 2)
                    {
                        VoltageSystemCVoltage = s.SystemVoltage;
                        // Returns once the third voltage is read, because no later position is
                        // used.
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the gathering mode and the three system voltages as report parameters; only the
        /// null checks use the report argument, while the values are set on the viewer's own
        /// LocalReport.
        /// </summary>
        private void LoadReportParameters(LocalReport report, BatchProcessingReportData reportData)
        {
            if (report != null && reportData != null)
            {
                reportViewer1.LocalReport.SetParameters(new ReportParameter("GatheringMode", reportData.TimeBaseMode));
                // Each voltage is cast to int before formatting, which truncates any fraction,
                // e.g. 11000.7 becomes "11000"; a missing voltage passes a null parameter value.
                reportViewer1.LocalReport.SetParameters(new ReportParameter("VoltageSystemAVoltage", VoltageSystemAVoltage != null ? ((int)VoltageSystemAVoltage.Value).ToString() : null));
                reportViewer1.LocalReport.SetParameters(new ReportParameter("VoltageSystemBVoltage", VoltageSystemBVoltage != null ? ((int)VoltageSystemBVoltage.Value).ToString() : null));
                reportViewer1.LocalReport.SetParameters(new ReportParameter("VoltageSystemCVoltage", VoltageSystemCVoltage != null ? ((int)VoltageSystemCVoltage.Value).ToString() : null));
            }
        }

        /// <summary>
        /// Builds the single-row Header table; a blank title falls back to "Argon Report" and a
        /// blank fixed scope to "(Unavailable)".
        /// </summary>
        private void LoadHeaderTableData()
        {
            BatchProcessingReportDataset.HeaderDataTable headerTable = new BatchProcessingReportDataset.HeaderDataTable();
            DataRow dataRow = headerTable.NewRow();
            dataRow[headerTable.TitleColumn.ColumnName] = !String.IsNullOrWhiteSpace(myReportData.ReportTitle) ? myReportData.ReportTitle.Trim() : "Argon Report";
            // Blank optional text is stored as DBNull rather than an empty string, so the report
            // sees those fields as having no value.
            dataRow[headerTable.BackgroundColumn.ColumnName] = String.IsNullOrWhiteSpace(myReportData.ReportBackground) ? DBNull.Value : myReportData.ReportBackground.Trim();
            dataRow[headerTable.ScopeFixedColumn.ColumnName] = (!String.IsNullOrWhiteSpace(myReportData.ScopeFixed)) ? myReportData.ScopeFixed.Trim() : "(Unavailable)";
            dataRow[headerTable.ScopeAdditionalColumn.ColumnName] = String.IsNullOrWhiteSpace(myReportData.ScopeAdditional) ? DBNull.Value : myReportData.ScopeAdditional.Trim();
            headerTable.Rows.Add(dataRow);
            reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("Header", headerTable));
        }

        /// <summary>
        /// Builds one RiskAssessment row per assessment; the two chart drawers are created once,
        /// reused for every row and disposed when the table is done.
        /// </summary>
        private void LoadRiskAssessmentTableData()
        {
            using (var riskRegionIndividualControlDrawer = new RiskRegionIndividualControlDrawer())
            using (var riskRegionSocietalControlDrawer = new RiskRegionSocietalControlDrawer())
            {
                var dataTable = new BatchProcessingReportDataset.RiskAssessmentDataTable();
                // A null RiskAssessments list still produces an empty RiskAssessment source, so
                // the report always finds a data source with that name.
                if (myReportData.RiskAssessments != null)
                {
                    foreach (var riskAssessment in myReportData.RiskAssessments)
                    {
                        {
                            var dataRow = dataTable.NewRow();
                            dataRow[dataTable.IDColumn.ColumnName] = riskAssessment.ID;
                            dataRow[dataTable.NameColumn.ColumnName] = (!String.IsNullOrWhiteSpace(riskAssessment.Name) ? riskAssessment.Name.Trim() : "Unavailable");
                            dataRow[dataTable.PopulationSizeColumn.ColumnName] = riskAssessment.PopulationSize;
                            // The custom format keeps up to three decimals and drops trailing
                            // zeros, e.g. 0.00004567 gives "4.567e-5" and 4567 gives "4.567e+3".
                            dataRow[dataTable.ProbabilityFatalityColumn.ColumnName] = riskAssessment.BatchCalcHazardAssessment.ProbabilityFatality.ToString("#.###e+0");

                            // The individual drawer is reused, so its probability must be set
                            // before each DrawToBitmap; the image is stored as a BMP byte array in
                            // the row.
                            riskRegionIndividualControlDrawer.SetProbability(riskAssessment.BatchCalcHazardAssessment.ProbabilityFatality);

                            using (var individualRiskChart = riskRegionIndividualControlDrawer.DrawToBitmap())
                            {
                                dataRow[dataTable.IndividualProbabilityFatalityImageColumn.ColumnName] =
                                    ImageHelper.ImageToByteArray(individualRiskChart, ImageFormat.Bmp);
                            }

                            // Default is not applicable
                            char probabilitySocietalRegion = ProbabilitySocietalRegionNotApplicable;
                            // A population of one or less keeps "-" and "Not Applicable", and no
                            // societal chart image is set for that row.
                            var probabilitySocietalRegionText = NotApplicableText;
                            if (riskAssessment.PopulationSize > 1)
                            {
                                // A risk state other than Negligible, ALARP or Intolerable leaves
                                // the Not Applicable symbol and text in place, but the societal
                                // chart is still drawn.
                                var risk = riskAssessment.BatchCalcHazardAssessment.ArgonCalculatorBatchGroup.DetermineGroupRiskStateBatch();
                                if (risk == Enumerations.RiskStateEnum.Negligible)
                                {
                                    probabilitySocietalRegion = ProbabilitySocietalRegionNegligible;
                                    probabilitySocietalRegionText = NegligibleText;
                                }
                                else if (risk == Enumerations.RiskStateEnum.ALARP)
                                {
                                    probabilitySocietalRegion = ProbabilitySocietalRegionALARP;
                                    probabilitySocietalRegionText = AlarpText;
                                }
                                else if (risk == Enumerations.RiskStateEnum.Intolerable)
                                {
                                    probabilitySocietalRegion = ProbabilitySocietalRegionIntolerable;
                                    probabilitySocietalRegionText = IntolerableText;
                                }

                                // The societal drawer is shared across rows, so its assessment is
                                // replaced before each chart is drawn.
                                riskRegionSocietalControlDrawer.SetRiskAssessment(riskAssessment);
                                using (var societalRiskChart = riskRegionSocietalControlDrawer.DrawChartToBitmap())
                                {
                                    dataRow[dataTable.SocietalProbabilityFatalityImageColumn.ColumnName] =
                                        ImageHelper.ImageToByteArray(societalRiskChart, ImageFormat.Bmp);
                                }
                            }

                            dataRow[dataTable.ProbabilitySocietalColumn.ColumnName] = probabilitySocietalRegion;
                            dataRow[dataTable.ProbabilitySocietalTextColumn.ColumnName] = probabilitySocietalRegionText;
                            // Looks up the report data for this assessment by ID; when none is
                            // found or its percent EPR text is blank, the cell shows
                            // "(Unavailable)".
                            RiskAssessmentReportData riskAssessmentReportData = myReportData.RiskAssessmentReportDataList.FirstOrDefault(t => t.RiskAssessmentID == riskAssessment.ID);
                            dataRow[dataTable.PercentEprValidationColumn.ColumnName] = riskAssessmentReportData != null && !String.IsNullOrWhiteSpace(riskAssessmentReportData.PercentEprValidation) ?
                                riskAssessmentReportData.PercentEprValidation.Trim() : "(Unavailable)";
                            dataTable.Rows.Add(dataRow);
                        }
                    }
                }
                reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("RiskAssessment", dataTable));
            }
        }

        /// <summary>
        /// Builds the single-row Formatting table, which carries the flag telling the report
        /// whether to show the societal probability column.
        /// </summary>
        private void LoadFormattingTableData()
        {
            BatchProcessingReportDataset.FormattingDataTable formattingTable = new BatchProcessingReportDataset.FormattingDataTable();
            DataRow dataRow = formattingTable.NewRow();
            dataRow[formattingTable.ShowPSocietalColumnColumn.ColumnName] = ShowProbabilitySocietalTableColumn();
            formattingTable.Rows.Add(dataRow);
            reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("Formatting", formattingTable));
        }

        /// <summary>
        /// Builds one VoltageSystem row per system, holding a sentence describing its fault data
        /// and a flag telling the report whether to show the fault data subreport for that system.
        /// </summary>
        private void LoadVoltageSystemTableData()
        {
            BatchProcessingReportDataset.VoltageSystemDataTable voltageSystemTable = new BatchProcessingReportDataset.VoltageSystemDataTable();
            foreach (BatchInputVoltageSystem voltageSystem in myReportData.VoltageSystems)
            {
                var showFaultDataSubreport = true;
                DataRow dataRow = voltageSystemTable.NewRow();

                // Build report model. 
                StringBuilder voltageSystemReportBuilder = new StringBuilder();
                // Singular and plural wording follow the fault count, e.g. one fault gives "there
                // was 1 discrete fault possibility" and three give "there were 3 discrete fault
                // possibilities".
                var faultDiscretePossibilitiesCaseText = voltageSystem.ListFaultData.Count == 1 ? "was" : "were";
                var faultDiscretePossibilitiesText = voltageSystem.ListFaultData.Count;
                var faultDiscretePossibilitiesText2 = voltageSystem.ListFaultData.Count == 1 ? "possibility" : "possibilities";
                voltageSystemReportBuilder.Append(
                    $"For the {voltageSystem.Name} there {faultDiscretePossibilitiesCaseText} {faultDiscretePossibilitiesText} discrete fault {faultDiscretePossibilitiesText2} included in the analysis");
                // With exactly one fault its own frequency is quoted and the subreport is hidden,
                // since there is nothing further to list.
                if (voltageSystem.ListFaultData.Count == 1)
                {
                    voltageSystemReportBuilder.Append(
                        $" with a fault frequency of {voltageSystem.ListFaultData[0].FaultFrequency.ToString(FaultFrequencyDisplayFormat)}.");
                    showFaultDataSubreport = false;
                }
                else
                {
                    var listFaultDataOverriddenFaultFrequency = voltageSystem.GetFaultDataWithOverriddenFaultFrequency();

                    // When every fault entry has an overridden frequency, the text points to the
                    // per-asset list; LoadVoltageSystemAssetFaultDataTable uses the same test to
                    // fill the subreport from the asset fault data list.
                    if ((voltageSystem.ListFaultData.Count != 0) && (listFaultDataOverriddenFaultFrequency.Count == voltageSystem.ListFaultData.Count))
                    {
                        voltageSystemReportBuilder.Append($" with fault frequencies of assets shown below:");
                    }
                    else
                    {
                        // Otherwise the overall system frequency and the average are quoted; a
                        // system with zero fault entries also reaches this branch.
                        voltageSystemReportBuilder.Append(
                            $" with an overall system fault frequency of {voltageSystem.SystemFaultFrequency.ToString(FaultFrequencyDisplayFormat)}. " +
                            $"This equates to an average individual fault rate of " +
                            $"{voltageSystem.GetAverageFaultFrequency().ToString(FaultFrequencyDisplayFormat)}.");
                        // Some but not all entries overridden: the subreport stays visible and
                        // lists only the overridden entries; with none overridden it is hidden.
                        if (listFaultDataOverriddenFaultFrequency.Count > 0)
                        {
                            voltageSystemReportBuilder.Append(
                                $" The following fault types / locations were deemed to have an alternative fault frequency to the average:");
                        }
                        else
                        {
                            showFaultDataSubreport = false;
                        }
                    }
                }


                // The system ID is stored in the row alongside the text and flag, and the asset
                // fault data rows carry the same ID in their VoltageSystemID column.
                dataRow[voltageSystemTable.IDColumn.ColumnName] = voltageSystem.ID;
                dataRow[voltageSystemTable.VoltageSystemReportTextColumn.ColumnName] = voltageSystemReportBuilder.ToString();
                dataRow[voltageSystemTable.ShowFaultDataSubreportColumn.ColumnName] = showFaultDataSubreport;
                voltageSystemTable.Rows.Add(dataRow);
            }
            reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("VoltageSystem", voltageSystemTable));
        }

        /// <summary>
        /// Builds the single-row RiskProbability table from the fixed risk text plus any additional
        /// text.
        /// </summary>
        private void LoadRiskProbabilityTableData()
        {
            var dataTable = new BatchProcessingReportDataset.RiskProbabilityDataTable();
            var dataRow = dataTable.NewRow();

            // build the risk text
            var riskText = myReportData.RiskTextFixed.Trim();
            // RiskTextFixed is trimmed without a null check, so it must be non-null; the
            // additional text is appended after one space.
            if (!String.IsNullOrWhiteSpace(myReportData.RiskTextAdditional))
            {
                riskText += $" {myReportData.RiskTextAdditional.Trim()}";
            }

            // The final Trim removes the leading space left when the fixed text is empty, e.g. ""
            // plus "extra" gives "extra"; a blank result is stored as DBNull.
            dataRow[dataTable.RiskTextColumn.ColumnName] =
                String.IsNullOrWhiteSpace(riskText) ? DBNull.Value : riskText.Trim();
            dataTable.Rows.Add(dataRow);
            reportViewer1.LocalReport.DataSources.Add(new ReportDataSource("RiskProbability", dataTable));
        }

        /// <summary>
        /// Determines whether [show probability societal table column].
        /// </summary>
        /// <returns></returns>
        private Boolean ShowProbabilitySocietalTableColumn()
        {
            // Uses the same population rule as LoadRiskAssessmentTableData: the column is shown
            // when at least one assessment has more than one person, and hidden when there are no
            // assessments.
            Boolean showProbabilitySocietalTableColumn = false;

            if (myReportData != null && myReportData.RiskAssessments != null)
            {
                //If any of the risk assessments' populations will show the Probability Societal table column
                showProbabilitySocietalTableColumn = myReportData.RiskAssessments.Any(t => t.PopulationSize > 1);
            }

            return showProbabilitySocietalTableColumn;
        }

        /// <summary>
        /// Builds one ContactProfile row for each contact profile of each assessment; each row
        /// carries its assessment's ID in RiskAssessmentID.
        /// </summary>
        private void LoadContactProfileDataTable()
        {
            contactProfileDataTable = new BatchProcessingReportDataset.ContactProfileDataTable();

            foreach (BatchInputRiskAssessment riskAssessment in myReportData.RiskAssessments)
            {
                foreach(BatchInputContactProfile contactProfile in riskAssessment.ContactProfiles)
                {
                    DataRow dataRow = contactProfileDataTable.NewRow();

                    dataRow[contactProfileDataTable.RiskAssessmentIDColumn.ColumnName] = riskAssessment.ID;
                    dataRow[contactProfileDataTable.IDColumn.ColumnName] = contactProfile.ID;
                    dataRow[contactProfileDataTable.NameColumn.ColumnName] = contactProfile.Name;
                    dataRow[contactProfileDataTable.CurrentPathColumn.ColumnName] = contactProfile.CurrentPathway;
                    dataRow[contactProfileDataTable.FootwearColumn.ColumnName] = contactProfile.Footwear;
                    dataRow[contactProfileDataTable.WetDryColumn.ColumnName] = contactProfile.WetDry;
                    dataRow[contactProfileDataTable.SoilResColumn.ColumnName] = contactProfile.SoilRes;
                    dataRow[contactProfileDataTable.SurfaceLayerColumn.ColumnName] = contactProfile.SurfaceLayer;
                    // A null PercentEPR is stored as DBNull, while the other nullable-looking
                    // values are written as given.
                    dataRow[contactProfileDataTable.PercentEPRColumn.ColumnName] = contactProfile.PercentEPR == null ? DBNull.Value : contactProfile.PercentEPR.ToString();
                    dataRow[contactProfileDataTable.ContactScenarioColumn.ColumnName] = contactProfile.ContactScenario;
                    dataRow[contactProfileDataTable.IndividualNumberContactsColumn.ColumnName] = contactProfile.IndividualNumContacts.ToString();
                    dataRow[contactProfileDataTable.IndividualContactDurationColumn.ColumnName] = contactProfile.IndividualContactsDuration.ToString();
                    dataRow[contactProfileDataTable.SocietalNumberContactsColumn.ColumnName] = contactProfile.SocietalNumContacts.ToString();
                    dataRow[contactProfileDataTable.SocietalContactDurationColumn.ColumnName] = contactProfile.SocietalContactsDuration.ToString();

                    double? voltageSysAProbabilityFatalitySum = null;
                    double? voltageSysBProbabilityFatalitySum = null;
                    double? voltageSysCProbabilityFatalitySum = null;

                    // A fatality column is filled only when that system's voltage is known;
                    // columns for missing systems are left unset, and a null sum for a known
                    // system becomes an empty string.
                    if (VoltageSystemAVoltage != null)
                    {
                        voltageSysAProbabilityFatalitySum = contactProfile.GetProbabilityFatalitySumForSystemVoltage(VoltageSystemAVoltage.Value);
                        dataRow[contactProfileDataTable.PfatalityVoltSysAColumn.ColumnName] = voltageSysAProbabilityFatalitySum == null ?
                            String.Empty : voltageSysAProbabilityFatalitySum.Value.ToString("#.###e+0");
                    }

                    if (VoltageSystemBVoltage != null)
                    {
                        voltageSysBProbabilityFatalitySum = contactProfile.GetProbabilityFatalitySumForSystemVoltage(VoltageSystemBVoltage.Value);
                        dataRow[contactProfileDataTable.PfatalityVoltSysBColumn.ColumnName] = voltageSysBProbabilityFatalitySum == null ?
                            String.Empty : voltageSysBProbabilityFatalitySum.Value.ToString("#.###e+0");
                    }

                    if (VoltageSystemCVoltage != null)
                    {
                        voltageSysCProbabilityFatalitySum = contactProfile.GetProbabilityFatalitySumForSystemVoltage(VoltageSystemCVoltage.Value);
                        dataRow[contactProfileDataTable.PfatalityVoltSysCColumn.ColumnName] = voltageSysCProbabilityFatalitySum == null ?
                            String.Empty : voltageSysCProbabilityFatalitySum.Value.ToString("#.###e+0");
                    }

                    // Missing sums count as zero in the total, e.g. A = 2e-6, B missing and C =
                    // 3e-6 give 5e-6, shown as "5e-6"; with all three missing the total is 0.
                    var allSysVoltagesTotalProbabilityFatalitySum = (voltageSysAProbabilityFatalitySum ?? 0) + (voltageSysBProbabilityFatalitySum ?? 0) + (voltageSysCProbabilityFatalitySum ?? 0);
                    dataRow[contactProfileDataTable.PfatalityVoltSysTotalColumn.ColumnName] = allSysVoltagesTotalProbabilityFatalitySum.ToString("#.###e+0");

                    contactProfileDataTable.Rows.Add(dataRow);
                }
            }
        }

        /// <summary>
        /// Builds the societal F-N data rows for every assessment that has a hazard assessment and
        /// a calculator batch group; assessments without these get no rows.
        /// </summary>
        private void LoadSocietalRiskDataPointsDataTable()
        {
            societalRiskDataPointsDataTable = new BatchProcessingReportDataset.SocietalRiskDataPointsDataTable();

            foreach (BatchInputRiskAssessment riskAssessment in myReportData.RiskAssessments)
            {
                if (riskAssessment.BatchCalcHazardAssessment != null && riskAssessment.BatchCalcHazardAssessment.ArgonCalculatorBatchGroup != null)
                {
                    // SocietalRiskFrequencyOfNOrMoreMinValue is 1e-9; only complete points are
                    // kept, ordered by fatality count ascending.
                    var societalAnalysisDataPoints = riskAssessment.BatchCalcHazardAssessment.ArgonCalculatorBatchGroup.GetSocietalAnalysisDataPoints(SocietalRiskFrequencyOfNOrMoreMinValue)
                        .Where(t => t.IsComplete()).OrderBy(t => t.NumberOfFatalities.Value);

                    if (societalAnalysisDataPoints.Count() > 0)
                    {
                        foreach (SocietalAnalysisDataPoint dataPoint in societalAnalysisDataPoints)
                        {
                            DataRow dataRow = societalRiskDataPointsDataTable.NewRow();
                            dataRow[societalRiskDataPointsDataTable.RiskAssessmentIDColumn.ColumnName] = riskAssessment.ID;
                            // Missing values are written as empty strings rather than DBNull,
                            // unlike the header and risk text tables.
                            dataRow[societalRiskDataPointsDataTable.NumberOfFatalitiesColumn.ColumnName] = dataPoint.NumberOfFatalities != null ? dataPoint.NumberOfFatalities.ToString() : String.Empty;
                            dataRow[societalRiskDataPointsDataTable.FreqOfNOrMoreFatalitiesColumn.ColumnName] = dataPoint.FrequencyOfNOrMoreFatalities != null ? dataPoint.FrequencyOfNOrMoreFatalities.Value.ToString("#.###e+0") : String.Empty;
                            dataRow[societalRiskDataPointsDataTable.TargetNegligibleColumn.ColumnName] = dataPoint.TargetNegligible != null ? dataPoint.TargetNegligible.Value.ToString("#.###e+0") : String.Empty;
                            dataRow[societalRiskDataPointsDataTable.TargetIntolerableColumn.ColumnName] = dataPoint.TargetIntolerable != null ? dataPoint.TargetIntolerable.Value.ToString("#.###e+0") : String.Empty;

                            societalRiskDataPointsDataTable.Rows.Add(dataRow);
                        }
                    }
                    else
                    {
                        // Add a dummy/red row on the subreport for the 1 person case
                        DataRow dataRow1 = societalRiskDataPointsDataTable.NewRow();
                        dataRow1[societalRiskDataPointsDataTable.RiskAssessmentIDColumn.ColumnName] = riskAssessment.ID;
                        dataRow1[societalRiskDataPointsDataTable.NumberOfFatalitiesColumn.ColumnName] = "1";
                        dataRow1[societalRiskDataPointsDataTable.FreqOfNOrMoreFatalitiesColumn.ColumnName] = "< 1e-9";
                        societalRiskDataPointsDataTable.Rows.Add(dataRow1);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the asset fault rows shown by the voltage system fault data subreport, following
        /// the same three cases as the text in LoadVoltageSystemTableData; systems with no fault
        /// entries get no rows.
        /// </summary>
        private void LoadVoltageSystemAssetFaultDataTable()
        {
            voltageSystemAssetFaultDataTable = new BatchProcessingReportDataset.VoltageSystemAssetFaultDataDataTable();

            foreach (var voltageSystem in myReportData.VoltageSystems)
            {
                if (voltageSystem.ListFaultData.Count > 0)
                {
                    var listFaultDataOverriddenFaultFrequency = voltageSystem.GetFaultDataWithOverriddenFaultFrequency();
                    // With every entry overridden, the rows come from the matching entry in
                    // VoltageSystemAssetFaultDataList, found by comparing VoltageSystem with ==;
                    // no match or an empty list adds no rows for that system.
                    if ((voltageSystem.ListFaultData.Count != 0) && (listFaultDataOverriddenFaultFrequency.Count == voltageSystem.ListFaultData.Count))
                    {
                        var assetFaultDataList = myReportData.VoltageSystemAssetFaultDataList.FirstOrDefault(t => t.VoltageSystem == voltageSystem);
                        if (assetFaultDataList != null && assetFaultDataList.AssetFaultDataList.Count > 0)
                        {
                            foreach (AssetFaultData assetFaultData in assetFaultDataList.AssetFaultDataList)
                            {
                                DataRow dataRow = voltageSystemAssetFaultDataTable.NewRow();
                                dataRow[voltageSystemAssetFaultDataTable.VoltageSystemIDColumn.ColumnName] = voltageSystem.ID;
                                dataRow[voltageSystemAssetFaultDataTable.AssetNameColumn.ColumnName] = assetFaultData.AssetName;
                                // The unit is singular only for a frequency of exactly 1, giving
                                // "fault / yr"; any other value, including fractions, gives
                                // "faults / yr".
                                dataRow[voltageSystemAssetFaultDataTable.FaultFrequencyColumn.ColumnName] = $"{assetFaultData.FaultFrequency.ToString(FaultFrequencyDisplayFormat)} fault{(assetFaultData.FaultFrequency != 1 ? "s" : String.Empty)} / yr";
                                voltageSystemAssetFaultDataTable.Rows.Add(dataRow);
                            }
                        }
                    }
                    else if (listFaultDataOverriddenFaultFrequency.Count > 0)
                    {
                        foreach (var faultData in listFaultDataOverriddenFaultFrequency)
                        {
                            DataRow dataRow = voltageSystemAssetFaultDataTable.NewRow();
                            dataRow[voltageSystemAssetFaultDataTable.VoltageSystemIDColumn.ColumnName] = voltageSystem.ID;
                            dataRow[voltageSystemAssetFaultDataTable.AssetNameColumn.ColumnName] = faultData.AssetName;
                            dataRow[voltageSystemAssetFaultDataTable.FaultFrequencyColumn.ColumnName] = $"{faultData.FaultFrequency.ToString(FaultFrequencyDisplayFormat)} fault{(faultData.FaultFrequency != 1 ? "s" : String.Empty)} / yr";
                            voltageSystemAssetFaultDataTable.Rows.Add(dataRow);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Supplies the contact profile table to its subreport; before LoadReportData has built the
        /// table, or when there was no report data, nothing is added.
        /// </summary>
        private void AddContactProfileSubreportData(ReportDataSourceCollection datasources)
        {
            if(datasources != null && contactProfileDataTable != null)
            {
                datasources.Add(new ReportDataSource("ContactProfile", contactProfileDataTable));
            }
        }

        /// <summary>
        /// Supplies the societal risk data points table to its subreport; a null table, as when no
        /// report data was given, adds nothing.
        /// </summary>
        private void AddSocietalRiskDataPointsSubreportData(ReportDataSourceCollection datasources)
        {
            if (datasources != null && societalRiskDataPointsDataTable != null)
            {
                datasources.Add(new ReportDataSource("SocietalRiskDataPoints", societalRiskDataPointsDataTable));
            }
        }

        /// <summary>
        /// Supplies the asset fault data table to the voltage system fault subreport; a null table
        /// adds nothing, so the subreport then has no rows to show.
        /// </summary>
        private void AddVoltageSystemFaultDataSubreportData(ReportDataSourceCollection datasources)
        {
            if (datasources != null && voltageSystemAssetFaultDataTable != null)
            {
                datasources.Add(new ReportDataSource("VoltageSystemAssetFaultData", voltageSystemAssetFaultDataTable));
            }
        }
        #endregion
    }
}
