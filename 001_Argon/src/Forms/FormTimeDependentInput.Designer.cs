namespace Argon.Forms
{
    partial class FormTimeDependentInput
    {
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
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormTimeDependentInput));
            this.dgvTimeDependentInput = new DevComponents.DotNetBar.Controls.DataGridViewX();
            this.contextMenuStripCopyPaste = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonClose = new DevComponents.DotNetBar.ButtonX();
            this.buttonClearGrid = new DevComponents.DotNetBar.ButtonX();
            this.txtFaultDuration = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtTotalIndividualCoincidenceProbability = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.buttonApplyChanges = new DevComponents.DotNetBar.ButtonX();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.groupBoxDataSummary = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtPercentageOfYear = new System.Windows.Forms.TextBox();
            this.txtTotalHours = new System.Windows.Forms.TextBox();
            this.txtNumberOfCategories = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.buttonSave = new DevComponents.DotNetBar.ButtonX();
            this.buttonLoad = new DevComponents.DotNetBar.ButtonX();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.buttonHelp = new DevComponents.DotNetBar.ButtonX();
            this.ColumnContactFrequency = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnContactDuration = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnFaultFrequency = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnHoursInCategory = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnCoincidenceProbability = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvTimeDependentInput)).BeginInit();
            this.contextMenuStripCopyPaste.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.groupBoxDataSummary.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgvTimeDependentInput
            // 
            this.dgvTimeDependentInput.AllowUserToResizeColumns = false;
            this.dgvTimeDependentInput.AllowUserToResizeRows = false;
            this.dgvTimeDependentInput.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.dgvTimeDependentInput.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvTimeDependentInput.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnContactFrequency,
            this.ColumnContactDuration,
            this.ColumnFaultFrequency,
            this.ColumnHoursInCategory,
            this.Column1,
            this.ColumnDescription,
            this.ColumnCoincidenceProbability});
            this.dgvTimeDependentInput.ContextMenuStrip = this.contextMenuStripCopyPaste;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvTimeDependentInput.DefaultCellStyle = dataGridViewCellStyle1;
            this.dgvTimeDependentInput.Dock = System.Windows.Forms.DockStyle.Top;
            this.dgvTimeDependentInput.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(215)))), ((int)(((byte)(229)))));
            this.dgvTimeDependentInput.Location = new System.Drawing.Point(0, 0);
            this.dgvTimeDependentInput.Name = "dgvTimeDependentInput";
            this.dgvTimeDependentInput.RowHeadersWidth = 105;
            this.dgvTimeDependentInput.Size = new System.Drawing.Size(772, 327);
            this.dgvTimeDependentInput.TabIndex = 0;
            this.dgvTimeDependentInput.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvTimeDependentInput_CellValueChanged);
            this.dgvTimeDependentInput.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dgvTimeDependentInput_RowsAdded);
            this.dgvTimeDependentInput.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgvTimeDependentInput_KeyDown);
            this.dgvTimeDependentInput.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.dgvTimeDependentInput_RowsRemoved);
            // 
            // contextMenuStripCopyPaste
            // 
            this.contextMenuStripCopyPaste.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem});
            this.contextMenuStripCopyPaste.Name = "contextMenuStripCopyPaste";
            this.contextMenuStripCopyPaste.Size = new System.Drawing.Size(113, 48);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(112, 22);
            this.copyToolStripMenuItem.Text = "Copy";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            this.pasteToolStripMenuItem.Size = new System.Drawing.Size(112, 22);
            this.pasteToolStripMenuItem.Text = "Paste";
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.buttonClose.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.buttonClose.Location = new System.Drawing.Point(668, 416);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(80, 30);
            this.buttonClose.TabIndex = 1;
            this.buttonClose.Text = "Close";
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // buttonClearGrid
            // 
            this.buttonClearGrid.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.buttonClearGrid.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.buttonClearGrid.Location = new System.Drawing.Point(668, 338);
            this.buttonClearGrid.Name = "buttonClearGrid";
            this.buttonClearGrid.Size = new System.Drawing.Size(80, 30);
            this.buttonClearGrid.TabIndex = 2;
            this.buttonClearGrid.Text = "Clear Grid";
            this.buttonClearGrid.Click += new System.EventHandler(this.buttonClearGrid_Click);
            // 
            // txtFaultDuration
            // 
            this.txtFaultDuration.Location = new System.Drawing.Point(104, 350);
            this.txtFaultDuration.Name = "txtFaultDuration";
            this.txtFaultDuration.Size = new System.Drawing.Size(48, 20);
            this.txtFaultDuration.TabIndex = 3;
            this.txtFaultDuration.TextChanged += new System.EventHandler(this.txtFaultDuration_TextChanged);
            this.txtFaultDuration.Validating += new System.ComponentModel.CancelEventHandler(this.txtClearingTime_Validating);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(11, 353);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(87, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Fault Duration (s)";
            // 
            // txtTotalIndividualCoincidenceProbability
            // 
            this.txtTotalIndividualCoincidenceProbability.Location = new System.Drawing.Point(104, 410);
            this.txtTotalIndividualCoincidenceProbability.Name = "txtTotalIndividualCoincidenceProbability";
            this.txtTotalIndividualCoincidenceProbability.ReadOnly = true;
            this.txtTotalIndividualCoincidenceProbability.Size = new System.Drawing.Size(62, 20);
            this.txtTotalIndividualCoincidenceProbability.TabIndex = 5;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(52, 421);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(33, 13);
            this.label7.TabIndex = 7;
            this.label7.Text = "coinc";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new System.Drawing.Point(40, 405);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(29, 29);
            this.label6.TabIndex = 6;
            this.label6.Text = "P";
            // 
            // buttonApplyChanges
            // 
            this.buttonApplyChanges.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.buttonApplyChanges.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.buttonApplyChanges.Enabled = false;
            this.buttonApplyChanges.Location = new System.Drawing.Point(668, 377);
            this.buttonApplyChanges.Name = "buttonApplyChanges";
            this.buttonApplyChanges.Size = new System.Drawing.Size(80, 30);
            this.buttonApplyChanges.TabIndex = 9;
            this.buttonApplyChanges.Text = "Apply Changes";
            this.buttonApplyChanges.Visible = false;
            this.buttonApplyChanges.Click += new System.EventHandler(this.buttonApplyChanges_Click);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // groupBoxDataSummary
            // 
            this.groupBoxDataSummary.Controls.Add(this.label4);
            this.groupBoxDataSummary.Controls.Add(this.label3);
            this.groupBoxDataSummary.Controls.Add(this.label2);
            this.groupBoxDataSummary.Controls.Add(this.txtPercentageOfYear);
            this.groupBoxDataSummary.Controls.Add(this.txtTotalHours);
            this.groupBoxDataSummary.Controls.Add(this.txtNumberOfCategories);
            this.groupBoxDataSummary.Location = new System.Drawing.Point(179, 339);
            this.groupBoxDataSummary.Name = "groupBoxDataSummary";
            this.groupBoxDataSummary.Size = new System.Drawing.Size(224, 101);
            this.groupBoxDataSummary.TabIndex = 10;
            this.groupBoxDataSummary.TabStop = false;
            this.groupBoxDataSummary.Text = "Input Data Summary";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(31, 74);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(99, 13);
            this.label4.TabIndex = 14;
            this.label4.Text = "Percentage of Year";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(68, 48);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(62, 13);
            this.label3.TabIndex = 13;
            this.label3.Text = "Total Hours";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(21, 22);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(109, 13);
            this.label2.TabIndex = 12;
            this.label2.Text = "Number of Categories";
            // 
            // txtPercentageOfYear
            // 
            this.txtPercentageOfYear.Location = new System.Drawing.Point(146, 71);
            this.txtPercentageOfYear.Name = "txtPercentageOfYear";
            this.txtPercentageOfYear.ReadOnly = true;
            this.txtPercentageOfYear.Size = new System.Drawing.Size(62, 20);
            this.txtPercentageOfYear.TabIndex = 11;
            // 
            // txtTotalHours
            // 
            this.txtTotalHours.Location = new System.Drawing.Point(146, 45);
            this.txtTotalHours.Name = "txtTotalHours";
            this.txtTotalHours.ReadOnly = true;
            this.txtTotalHours.Size = new System.Drawing.Size(62, 20);
            this.txtTotalHours.TabIndex = 10;
            // 
            // txtNumberOfCategories
            // 
            this.txtNumberOfCategories.Location = new System.Drawing.Point(146, 19);
            this.txtNumberOfCategories.Name = "txtNumberOfCategories";
            this.txtNumberOfCategories.ReadOnly = true;
            this.txtNumberOfCategories.Size = new System.Drawing.Size(62, 20);
            this.txtNumberOfCategories.TabIndex = 9;
            this.txtNumberOfCategories.Text = "0";
            this.txtNumberOfCategories.TextChanged += new System.EventHandler(this.txtNumberOfCategories_TextChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(15, 413);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(31, 13);
            this.label5.TabIndex = 15;
            this.label5.Text = "Total";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.buttonSave);
            this.groupBox1.Controls.Add(this.buttonLoad);
            this.groupBox1.Location = new System.Drawing.Point(523, 342);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(114, 101);
            this.groupBox1.TabIndex = 16;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Load / Save Data";
            // 
            // buttonSave
            // 
            this.buttonSave.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.buttonSave.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.buttonSave.Enabled = false;
            this.buttonSave.Location = new System.Drawing.Point(19, 61);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(80, 30);
            this.buttonSave.TabIndex = 11;
            this.buttonSave.Text = "Save Data";
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonLoad
            // 
            this.buttonLoad.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.buttonLoad.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.buttonLoad.Location = new System.Drawing.Point(19, 22);
            this.buttonLoad.Name = "buttonLoad";
            this.buttonLoad.Size = new System.Drawing.Size(80, 30);
            this.buttonLoad.TabIndex = 10;
            this.buttonLoad.Text = "Load Data";
            this.buttonLoad.Click += new System.EventHandler(this.buttonLoad_Click);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // buttonHelp
            // 
            this.buttonHelp.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.buttonHelp.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.buttonHelp.Image = global::Argon.Properties.Resources.About;
            this.buttonHelp.Location = new System.Drawing.Point(427, 370);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Size = new System.Drawing.Size(72, 49);
            this.buttonHelp.TabIndex = 17;
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // ColumnContactFrequency
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.ColumnContactFrequency.DefaultCellStyle = dataGridViewCellStyle2;
            this.ColumnContactFrequency.HeaderText = "Contact Frequency (per category) ";
            this.ColumnContactFrequency.Name = "ColumnContactFrequency";
            this.ColumnContactFrequency.ToolTipText = "Per Category Duration";
            // 
            // ColumnContactDuration
            // 
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.ColumnContactDuration.DefaultCellStyle = dataGridViewCellStyle3;
            this.ColumnContactDuration.HeaderText = "Contact Duration (seconds)";
            this.ColumnContactDuration.Name = "ColumnContactDuration";
            this.ColumnContactDuration.Width = 70;
            // 
            // ColumnFaultFrequency
            // 
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.ColumnFaultFrequency.DefaultCellStyle = dataGridViewCellStyle4;
            this.ColumnFaultFrequency.HeaderText = "Fault Frequency (per category)";
            this.ColumnFaultFrequency.Name = "ColumnFaultFrequency";
            this.ColumnFaultFrequency.Width = 80;
            // 
            // ColumnHoursInCategory
            // 
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.ColumnHoursInCategory.DefaultCellStyle = dataGridViewCellStyle5;
            this.ColumnHoursInCategory.HeaderText = "Hours in Category";
            this.ColumnHoursInCategory.Name = "ColumnHoursInCategory";
            this.ColumnHoursInCategory.Width = 70;
            // 
            // Column1
            // 
            this.Column1.HeaderText = "No. of Cycles";
            this.Column1.Name = "Column1";
            this.Column1.Width = 61;
            // 
            // ColumnDescription
            // 
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.ColumnDescription.DefaultCellStyle = dataGridViewCellStyle6;
            this.ColumnDescription.HeaderText = "Description";
            this.ColumnDescription.Name = "ColumnDescription";
            this.ColumnDescription.Width = 200;
            // 
            // ColumnCoincidenceProbability
            // 
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle7.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.ColumnCoincidenceProbability.DefaultCellStyle = dataGridViewCellStyle7;
            this.ColumnCoincidenceProbability.HeaderText = "Coincidence Probability";
            this.ColumnCoincidenceProbability.Name = "ColumnCoincidenceProbability";
            this.ColumnCoincidenceProbability.ReadOnly = true;
            this.ColumnCoincidenceProbability.Width = 83;
            // 
            // FormTimeDependentInput
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(772, 455);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBoxDataSummary);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonApplyChanges);
            this.Controls.Add(this.buttonClearGrid);
            this.Controls.Add(this.txtFaultDuration);
            this.Controls.Add(this.dgvTimeDependentInput);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.txtTotalIndividualCoincidenceProbability);
            this.Controls.Add(this.label6);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximumSize = new System.Drawing.Size(780, 489);
            this.Name = "FormTimeDependentInput";
            this.Text = "Time Dependent Input Data";
            this.Load += new System.EventHandler(this.FormTimeDependentInput_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormTimeDependentInput_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.dgvTimeDependentInput)).EndInit();
            this.contextMenuStripCopyPaste.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.groupBoxDataSummary.ResumeLayout(false);
            this.groupBoxDataSummary.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevComponents.DotNetBar.Controls.DataGridViewX dgvTimeDependentInput;
        private DevComponents.DotNetBar.ButtonX buttonClose;
        private DevComponents.DotNetBar.ButtonX buttonClearGrid;
        private System.Windows.Forms.TextBox txtFaultDuration;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtTotalIndividualCoincidenceProbability;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripCopyPaste;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteToolStripMenuItem;
        private DevComponents.DotNetBar.ButtonX buttonApplyChanges;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.GroupBox groupBoxDataSummary;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtPercentageOfYear;
        private System.Windows.Forms.TextBox txtTotalHours;
        private System.Windows.Forms.TextBox txtNumberOfCategories;
        private System.Windows.Forms.GroupBox groupBox1;
        private DevComponents.DotNetBar.ButtonX buttonSave;
        private DevComponents.DotNetBar.ButtonX buttonLoad;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private DevComponents.DotNetBar.ButtonX buttonHelp;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnContactFrequency;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnContactDuration;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnFaultFrequency;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnHoursInCategory;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnDescription;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnCoincidenceProbability;
    }
}
