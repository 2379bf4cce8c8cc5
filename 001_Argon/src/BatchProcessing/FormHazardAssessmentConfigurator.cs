using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Argon.UserControls.BatchProcessing;

namespace Argon.BatchProcessing
{
    /// <summary>
    /// Adds, renames, deletes and imports (from a template) the risk assessments of a batch. The
    /// changes reach the batch processor only on OK.
    /// </summary>
    public class FormHazardAssessmentConfigurator : Form
    {
        #region Member Vars
        private BatchProcessor myBatchProcessor;
        private List<UserControlObjectManager> myManagers;
        private Dictionary<UserControlObjectManager, BatchInputRiskAssessment> myOriginals;
        #endregion

        public FormHazardAssessmentConfigurator(BatchProcessor batchProcessor)
        {
            InitializeComponent();
            myBatchProcessor = batchProcessor;
            myManagers = new List<UserControlObjectManager>();
            myOriginals = new Dictionary<UserControlObjectManager, BatchInputRiskAssessment>();
            Text = "Configure Risk Assessments";

            foreach (BatchInputRiskAssessment ra in myBatchProcessor.ListHazardAssesments)
            {
                AddManager(ra, false);
            }
        }

        private void AddManager(BatchInputRiskAssessment ra, bool enterEditMode)
        {
            UserControlObjectManager manager = new UserControlObjectManager();
            manager.Tag = ra;
            manager.Initialise(ra.Name, enterEditMode, false, myBatchProcessor.TimeBaseMode);
            manager.InvokeDelete = new EventHandler(manager_Delete);
            manager.EnabledDeleteButton = true;
            manager.CheckText = new EventHandler(manager_CheckText);
            manager.CheckSave = new EventHandler(manager_CheckText);
            myManagers.Add(manager);
            myOriginals[manager] = ra;
            flowLayoutPanelItems.Controls.Add(manager);
            UpdateOKButton();
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            BatchInputRiskAssessment ra = new BatchInputRiskAssessment(myBatchProcessor);
            ra.Name = myBatchProcessor.GetNextHazardAssessmentName();
            ra.NewEntry = true;
            AddManager(ra, true);
        }

        private void manager_Delete(object sender, EventArgs e)
        {
            UserControlObjectManager manager = (UserControlObjectManager)sender;
            manager.Deleted = true;
            manager.Visible = false;
            UpdateOKButton();
        }

        /// <summary>
        /// The entry just saved needs a name that differs from every other kept name. Only that
        /// entry is flagged: the other entries are left as they are.
        /// </summary>
        private void manager_CheckText(object sender, EventArgs e)
        {
            UserControlObjectManager manager = (UserControlObjectManager)sender;
            if (!manager.Deleted && !manager.EditMode)
            {
                string error = string.Empty;
                if (string.IsNullOrWhiteSpace(manager.NewName))
                {
                    error = "A name is required";
                }
                else if (myManagers.Exists(m => m != manager && !m.Deleted && string.Compare(m.NewName, manager.NewName, true) == 0))
                {
                    error = "This name is already used";
                }
                if (error != manager.ErrorText)
                {
                    manager.SetErrorProvider(error);
                }
            }
            UpdateOKButton();
        }

        private void UpdateOKButton()
        {
            buttonOK.Enabled = !myManagers.Exists(m => !m.Deleted && (m.EditMode || m.ErrorText.Length > 0));
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            List<BatchInputRiskAssessment> list = myBatchProcessor.ListHazardAssesments;
            foreach (UserControlObjectManager manager in myManagers)
            {
                // An import from a template replaces the Tag, and the import then takes the place
                // of the original entry.
                BatchInputRiskAssessment ra = (BatchInputRiskAssessment)manager.Tag;
                int index = list.IndexOf(myOriginals[manager]);
                if (manager.Deleted)
                {
                    if (index >= 0)
                    {
                        list.RemoveAt(index);
                    }
                    continue;
                }

                ra.Name = manager.NewName;
                ra.NewEntry = false;
                ra.Dirty = true;
                if (index >= 0)
                {
                    list[index] = ra;
                }
                else
                {
                    list.Add(ra);
                }
            }
            DialogResult = DialogResult.OK;
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            flowLayoutPanelItems = new FlowLayoutPanel();
            buttonAdd = new Button();
            buttonOK = new Button();
            buttonCancel = new Button();
            SuspendLayout();
            // 
            // flowLayoutPanelItems
            // 
            flowLayoutPanelItems.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            flowLayoutPanelItems.AutoScroll = true;
            flowLayoutPanelItems.FlowDirection = FlowDirection.TopDown;
            flowLayoutPanelItems.Location = new System.Drawing.Point(12, 12);
            flowLayoutPanelItems.Name = "flowLayoutPanelItems";
            flowLayoutPanelItems.Size = new System.Drawing.Size(400, 300);
            flowLayoutPanelItems.WrapContents = false;
            // 
            // buttonAdd
            // 
            buttonAdd.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            buttonAdd.Location = new System.Drawing.Point(12, 322);
            buttonAdd.Name = "buttonAdd";
            buttonAdd.Size = new System.Drawing.Size(75, 25);
            buttonAdd.Text = "Add";
            buttonAdd.Click += new EventHandler(buttonAdd_Click);
            // 
            // buttonOK
            // 
            buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonOK.Location = new System.Drawing.Point(256, 322);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new System.Drawing.Size(75, 25);
            buttonOK.Text = "OK";
            buttonOK.Click += new EventHandler(buttonOK_Click);
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new System.Drawing.Point(337, 322);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(75, 25);
            buttonCancel.Text = "Cancel";
            // 
            // FormHazardAssessmentConfigurator
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            ClientSize = new System.Drawing.Size(424, 359);
            Controls.Add(flowLayoutPanelItems);
            Controls.Add(buttonAdd);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            Name = "FormHazardAssessmentConfigurator";
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
        }
        #endregion

        #region Form Controls
        private FlowLayoutPanel flowLayoutPanelItems;
        private Button buttonAdd;
        private Button buttonOK;
        private Button buttonCancel;
        #endregion
    }
}
