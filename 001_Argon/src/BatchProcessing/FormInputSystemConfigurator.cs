using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Argon.UserControls.BatchProcessing;

namespace Argon.BatchProcessing
{
    /// <summary>
    /// Adds, deletes and re-rates (by the voltage in the name, e.g. "33 kV System") the voltage
    /// systems of a batch. The changes reach the batch processor only on OK.
    /// </summary>
    public class FormInputSystemConfigurator : Form
    {
        #region Member Vars
        private BatchProcessor myBatchProcessor;
        private List<UserControlObjectManager> myManagers;
        #endregion

        public FormInputSystemConfigurator(BatchProcessor batchProcessor)
        {
            InitializeComponent();
            myBatchProcessor = batchProcessor;
            myManagers = new List<UserControlObjectManager>();
            Text = "Configure Voltage Systems";

            foreach (BatchInputVoltageSystem system in myBatchProcessor.ListVoltageSystems)
            {
                AddManager(system, false);
            }
        }

        private void AddManager(BatchInputVoltageSystem system, bool enterEditMode)
        {
            UserControlObjectManager manager = new UserControlObjectManager();
            manager.Tag = system;
            manager.Initialise(system.Name, enterEditMode, true, null);
            manager.InvokeDelete = new EventHandler(manager_Delete);
            manager.EnabledDeleteButton = true;
            manager.CheckText = new EventHandler(manager_CheckText);
            manager.CheckSave = new EventHandler(manager_CheckText);
            myManagers.Add(manager);
            flowLayoutPanelItems.Controls.Add(manager);
            UpdateOKButton();
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            BatchInputVoltageSystem system = new BatchInputVoltageSystem();
            system.NewEntry = true;
            AddManager(system, true);
        }

        private void manager_Delete(object sender, EventArgs e)
        {
            UserControlObjectManager manager = (UserControlObjectManager)sender;
            manager.Deleted = true;
            manager.Visible = false;
            UpdateOKButton();
        }

        /// <summary>
        /// The entry just saved must have a name that carries a voltage above zero and differs from
        /// every other kept name. Only that entry is flagged: the other entries are left as they are.
        /// </summary>
        private void manager_CheckText(object sender, EventArgs e)
        {
            UserControlObjectManager manager = (UserControlObjectManager)sender;
            if (!manager.Deleted && !manager.EditMode)
            {
                string error = string.Empty;
                if (GetSystemVoltage(manager.NewName) <= 0)
                {
                    error = "The name must start with the system voltage in kV";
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

        private static double GetSystemVoltage(string name)
        {
            double voltage;
            double.TryParse((name ?? string.Empty).Replace(BatchInputVoltageSystem.SystemNameCommon, string.Empty).Trim(), out voltage);
            return voltage;
        }

        private void UpdateOKButton()
        {
            buttonOK.Enabled = !myManagers.Exists(m => !m.Deleted && (m.EditMode || m.ErrorText.Length > 0));
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            List<BatchInputVoltageSystem> list = myBatchProcessor.ListVoltageSystems;
            foreach (UserControlObjectManager manager in myManagers)
            {
                BatchInputVoltageSystem system = (BatchInputVoltageSystem)manager.Tag;
                int index = list.FindIndex(item => item.ID == system.ID);
                if (manager.Deleted)
                {
                    if (index >= 0)
                    {
                        list.RemoveAt(index);
                    }
                    continue;
                }

                system.SystemVoltage = GetSystemVoltage(manager.NewName);
                system.NewEntry = false;
                system.Dirty = true;
                if (index < 0)
                {
                    list.Add(system);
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
            // FormInputSystemConfigurator
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            ClientSize = new System.Drawing.Size(424, 359);
            Controls.Add(flowLayoutPanelItems);
            Controls.Add(buttonAdd);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            Name = "FormInputSystemConfigurator";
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
