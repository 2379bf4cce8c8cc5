using System;
using System.Windows.Forms;

using Argon.BatchProcessing;

namespace Argon.Reports.BatchProcessing
{
    /// <summary>
    /// Collects the texts of a batch report (title, background, scope, risk text and the % EPR
    /// validation of each risk assessment) and builds the report data from the processed batch.
    /// </summary>
    public class BatchProcessingReportWizardForm : Form
    {
        #region Member Vars
        private BatchProcessor myBatchProcessor;
        private BatchProcessingReportData myReportData;
        #endregion

        public BatchProcessingReportWizardForm(BatchProcessor batchProcessor)
        {
            InitializeComponent();
            myBatchProcessor = batchProcessor;
            myReportData = null;

            foreach (BatchInputRiskAssessment ra in myBatchProcessor.ListHazardAssesments)
            {
                dataGridViewValidation.Rows.Add(ra.Name, string.Empty);
            }
        }

        public BatchProcessingReportData ReportData
        {
            get { return myReportData; }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            BatchProcessingReportData reportData = new BatchProcessingReportData();
            reportData.ReportTitle = textBoxTitle.Text;
            reportData.ReportBackground = textBoxBackground.Text;
            reportData.ScopeFixed = textBoxScopeFixed.Text;
            reportData.ScopeAdditional = textBoxScopeAdditional.Text;
            reportData.RiskTextFixed = textBoxRiskTextFixed.Text;
            reportData.RiskTextAdditional = textBoxRiskTextAdditional.Text;
            reportData.TimeBaseMode = myBatchProcessor.TimeBaseMode.Name;
            reportData.BatchCalculator = myBatchProcessor.BatchFileCalculator;
            reportData.RiskAssessments = myBatchProcessor.ListHazardAssesments;
            reportData.VoltageSystems = myBatchProcessor.ListVoltageSystems;

            reportData.VoltageSystemAssetFaultDataList = new System.Collections.Generic.List<VoltageSystemAssetFaultData>();
            foreach (BatchInputVoltageSystem system in myBatchProcessor.ListVoltageSystems)
            {
                VoltageSystemAssetFaultData systemData = new VoltageSystemAssetFaultData(system);
                foreach (BatchInputFaultData faultData in system.ListFaultData)
                {
                    AssetFaultData assetFaultData = new AssetFaultData();
                    assetFaultData.AssetName = faultData.AssetName;
                    assetFaultData.FaultFrequency = faultData.FaultFrequency;
                    systemData.AssetFaultDataList.Add(assetFaultData);
                }
                reportData.VoltageSystemAssetFaultDataList.Add(systemData);
            }

            reportData.RiskAssessmentReportDataList = new System.Collections.Generic.List<RiskAssessmentReportData>();
            for (int i = 0; i < myBatchProcessor.ListHazardAssesments.Count; i++)
            {
                RiskAssessmentReportData raData = new RiskAssessmentReportData(myBatchProcessor.ListHazardAssesments[i].ID);
                raData.PercentEprValidation = Convert.ToString(dataGridViewValidation.Rows[i].Cells[1].Value);
                reportData.RiskAssessmentReportDataList.Add(raData);
            }

            myReportData = reportData;
            DialogResult = DialogResult.OK;
        }

        #region Windows Form Designer generated code
        private TextBox AddTextBox(string caption, int top, int height)
        {
            Label label = new Label();
            label.Location = new System.Drawing.Point(12, top + 3);
            label.Size = new System.Drawing.Size(130, 20);
            label.Text = caption;
            Controls.Add(label);

            TextBox textBox = new TextBox();
            textBox.Location = new System.Drawing.Point(148, top);
            textBox.Multiline = height > 20;
            textBox.Size = new System.Drawing.Size(424, height);
            Controls.Add(textBox);
            return textBox;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            textBoxTitle = AddTextBox("Report Title", 12, 20);
            textBoxBackground = AddTextBox("Background", 40, 50);
            textBoxScopeFixed = AddTextBox("Scope", 98, 50);
            textBoxScopeAdditional = AddTextBox("Additional Scope", 156, 50);
            textBoxRiskTextFixed = AddTextBox("Risk", 214, 50);
            textBoxRiskTextAdditional = AddTextBox("Additional Risk Text", 272, 50);
            dataGridViewValidation = new DataGridView();
            buttonOK = new Button();
            buttonCancel = new Button();
            // 
            // dataGridViewValidation
            // 
            dataGridViewValidation.AllowUserToAddRows = false;
            dataGridViewValidation.AllowUserToDeleteRows = false;
            dataGridViewValidation.Columns.Add("colRiskAssessment", "Risk Assessment");
            dataGridViewValidation.Columns.Add("colPercentEprValidation", "% EPR Validation");
            dataGridViewValidation.Columns[0].ReadOnly = true;
            dataGridViewValidation.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewValidation.Location = new System.Drawing.Point(12, 330);
            dataGridViewValidation.Name = "dataGridViewValidation";
            dataGridViewValidation.Size = new System.Drawing.Size(560, 150);
            // 
            // buttonOK
            // 
            buttonOK.Location = new System.Drawing.Point(416, 490);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new System.Drawing.Size(75, 25);
            buttonOK.Text = "OK";
            buttonOK.Click += new EventHandler(buttonOK_Click);
            // 
            // buttonCancel
            // 
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new System.Drawing.Point(497, 490);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(75, 25);
            buttonCancel.Text = "Cancel";
            // 
            // BatchProcessingReportWizardForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            ClientSize = new System.Drawing.Size(584, 527);
            Controls.Add(dataGridViewValidation);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Name = "BatchProcessingReportWizardForm";
            Text = "Batch Processing Report";
            ResumeLayout(false);
        }
        #endregion

        #region Form Controls
        private TextBox textBoxTitle;
        private TextBox textBoxBackground;
        private TextBox textBoxScopeFixed;
        private TextBox textBoxScopeAdditional;
        private TextBox textBoxRiskTextFixed;
        private TextBox textBoxRiskTextAdditional;
        private DataGridView dataGridViewValidation;
        private Button buttonOK;
        private Button buttonCancel;
        #endregion
    }
}
