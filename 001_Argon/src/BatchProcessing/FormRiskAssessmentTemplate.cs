using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using Argon.CalculatorDataStructures;
using Argon.Enumerations;

namespace Argon.BatchProcessing
{
    /// <summary>
    /// The risk assessment templates of the default template file for one time base mode. In
    /// import mode a template is picked and returned as a copy; otherwise templates can be deleted
    /// and the file saved.
    /// </summary>
    public class FormRiskAssessmentTemplate : Form
    {
        #region Member Vars
        private bool myImportMode;
        private HazardAssessmentTemplates myTemplates;
        private List<BatchInputRiskAssessment> myListTemplates;
        private BatchInputRiskAssessment mySelectedHazardAssessment;
        #endregion

        public FormRiskAssessmentTemplate(bool importMode, TimeBaseMode timeBaseMode)
        {
            InitializeComponent();
            myImportMode = importMode;
            mySelectedHazardAssessment = null;

            FileInfo fileInfo;
            myTemplates = HazardAssessmentTemplates.GetDefaultHazardAssessmentTemplate(out fileInfo);
            if (timeBaseMode != null && timeBaseMode.TimeBaseModeEnum == TimeBaseModeEnum.GatheringTimeDependent)
            {
                myListTemplates = myTemplates.ListHazardAssesmentsGathering;
            }
            else
            {
                myListTemplates = myTemplates.ListHazardAssesmentsUniform;
            }
            Text = (importMode ? "Import From Template - " : "Risk Assessment Templates - ") + myTemplates.FilePath;

            buttonDelete.Visible = !importMode;
            buttonSave.Visible = !importMode;
            buttonOK.Visible = importMode;
            FillList();
        }

        public BatchInputRiskAssessment SelectedHazardAssessment
        {
            get { return mySelectedHazardAssessment; }
        }

        private void FillList()
        {
            listBoxTemplates.Items.Clear();
            foreach (BatchInputRiskAssessment ra in myListTemplates)
            {
                listBoxTemplates.Items.Add(ra.Name);
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (listBoxTemplates.SelectedIndex >= 0)
            {
                mySelectedHazardAssessment = new BatchInputRiskAssessment(myListTemplates[listBoxTemplates.SelectedIndex]);
                DialogResult = DialogResult.OK;
            }
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            if (listBoxTemplates.SelectedIndex >= 0)
            {
                myListTemplates.RemoveAt(listBoxTemplates.SelectedIndex);
                FillList();
            }
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            bool cancelledByUser;
            myTemplates.SaveFile(out cancelledByUser, false);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            listBoxTemplates = new ListBox();
            buttonOK = new Button();
            buttonDelete = new Button();
            buttonSave = new Button();
            buttonClose = new Button();
            SuspendLayout();
            // 
            // listBoxTemplates
            // 
            listBoxTemplates.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            listBoxTemplates.Location = new System.Drawing.Point(12, 12);
            listBoxTemplates.Name = "listBoxTemplates";
            listBoxTemplates.Size = new System.Drawing.Size(360, 290);
            listBoxTemplates.TabIndex = 0;
            listBoxTemplates.DoubleClick += new EventHandler(buttonOK_Click);
            // 
            // buttonOK
            // 
            buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOK.Location = new System.Drawing.Point(216, 312);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new System.Drawing.Size(75, 25);
            buttonOK.Text = "OK";
            buttonOK.Click += new EventHandler(buttonOK_Click);
            // 
            // buttonDelete
            // 
            buttonDelete.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            buttonDelete.Location = new System.Drawing.Point(12, 312);
            buttonDelete.Name = "buttonDelete";
            buttonDelete.Size = new System.Drawing.Size(75, 25);
            buttonDelete.Text = "Delete";
            buttonDelete.Click += new EventHandler(buttonDelete_Click);
            // 
            // buttonSave
            // 
            buttonSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            buttonSave.Location = new System.Drawing.Point(93, 312);
            buttonSave.Name = "buttonSave";
            buttonSave.Size = new System.Drawing.Size(75, 25);
            buttonSave.Text = "Save";
            buttonSave.Click += new EventHandler(buttonSave_Click);
            // 
            // buttonClose
            // 
            buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonClose.DialogResult = DialogResult.Cancel;
            buttonClose.Location = new System.Drawing.Point(297, 312);
            buttonClose.Name = "buttonClose";
            buttonClose.Size = new System.Drawing.Size(75, 25);
            buttonClose.Text = "Close";
            // 
            // FormRiskAssessmentTemplate
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonClose;
            ClientSize = new System.Drawing.Size(384, 349);
            Controls.Add(listBoxTemplates);
            Controls.Add(buttonOK);
            Controls.Add(buttonDelete);
            Controls.Add(buttonSave);
            Controls.Add(buttonClose);
            Name = "FormRiskAssessmentTemplate";
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
        }
        #endregion

        #region Form Controls
        private ListBox listBoxTemplates;
        private Button buttonOK;
        private Button buttonDelete;
        private Button buttonSave;
        private Button buttonClose;
        #endregion
    }
}
