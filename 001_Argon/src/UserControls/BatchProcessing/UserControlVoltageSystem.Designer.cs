#pragma warning disable 1591

#pragma warning disable 1591

namespace Argon.UserControls.BatchProcessing
{
    partial class UserControlVoltageSystem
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControlVoltageSystem));
            this.styleManager1 = new DevComponents.DotNetBar.StyleManager(this.components);
            this.bar1 = new DevComponents.DotNetBar.Bar();
            this.buttonItemAdd = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItemDeleteRow = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem1 = new DevComponents.DotNetBar.LabelItem();
            this.txtFaultFrequency = new DevComponents.DotNetBar.TextBoxItem();
            this.labelInvalidFaultFrequency = new DevComponents.DotNetBar.LabelItem();
            this.contextMenuFaultDataEntries = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.removeLockOnFaultFrequencyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeALLFaultFrequencyLocksToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.flexGrid = new C1.Win.C1FlexGrid.C1FlexGrid();
            ((System.ComponentModel.ISupportInitialize)(this.bar1)).BeginInit();
            this.contextMenuFaultDataEntries.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.flexGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // styleManager1
            // 
            this.styleManager1.ManagerStyle = DevComponents.DotNetBar.eStyle.Office2016;
            this.styleManager1.MetroColorParameters = new DevComponents.DotNetBar.Metro.ColorTables.MetroColorGeneratorParameters(System.Drawing.Color.White, System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(87)))), ((int)(((byte)(154))))));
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
            this.txtFaultFrequency,
            this.labelInvalidFaultFrequency});
            this.bar1.Location = new System.Drawing.Point(0, 0);
            this.bar1.Name = "bar1";
            this.bar1.Size = new System.Drawing.Size(923, 25);
            this.bar1.Stretch = true;
            this.bar1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.bar1.TabIndex = 0;
            this.bar1.TabStop = false;
            this.bar1.Text = "bar1";
            // 
            // buttonItemAdd
            // 
            this.buttonItemAdd.Image = global::Argon.Properties.Resources.action_add_16xMD;
            this.buttonItemAdd.Name = "buttonItemAdd";
            this.buttonItemAdd.Text = "buttonItem1";
            this.buttonItemAdd.Tooltip = "Add Fault Scenario";
            this.buttonItemAdd.Click += new System.EventHandler(this.buttonItemAdd_Click);
            // 
            // buttonItemDeleteRow
            // 
            this.buttonItemDeleteRow.Enabled = false;
            this.buttonItemDeleteRow.Image = global::Argon.Properties.Resources.DeleteHS;
            this.buttonItemDeleteRow.Name = "buttonItemDeleteRow";
            this.buttonItemDeleteRow.Text = "buttonItemDeleteRow";
            this.buttonItemDeleteRow.Tooltip = "Delete selected Fault Scenarios";
            this.buttonItemDeleteRow.Click += new System.EventHandler(this.buttonItemDeleteRow_Click);
            // 
            // labelItem1
            // 
            this.labelItem1.Name = "labelItem1";
            this.labelItem1.PaddingLeft = 20;
            this.labelItem1.Text = "System Fault Frequency";
            // 
            // txtFaultFrequency
            // 
            this.txtFaultFrequency.Name = "txtFaultFrequency";
            this.txtFaultFrequency.WatermarkColor = System.Drawing.SystemColors.GrayText;
            this.txtFaultFrequency.TextChanged += new System.EventHandler(this.txtFaultFrequency_TextChanged);
            // 
            // labelInvalidFaultFrequency
            // 
            this.labelInvalidFaultFrequency.BackColor = System.Drawing.Color.Red;
            this.labelInvalidFaultFrequency.ForeColor = System.Drawing.Color.White;
            this.labelInvalidFaultFrequency.Name = "labelInvalidFaultFrequency";
            this.labelInvalidFaultFrequency.PaddingLeft = 10;
            this.labelInvalidFaultFrequency.PaddingRight = 10;
            this.labelInvalidFaultFrequency.Text = "Please enter a floating point value";
            this.labelInvalidFaultFrequency.Visible = false;
            // 
            // contextMenuFaultDataEntries
            // 
            this.contextMenuFaultDataEntries.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.removeLockOnFaultFrequencyToolStripMenuItem,
            this.removeALLFaultFrequencyLocksToolStripMenuItem,
            this.toolStripSeparator1,
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem});
            this.contextMenuFaultDataEntries.Name = "contextMenuFaultFrequency";
            this.contextMenuFaultDataEntries.Size = new System.Drawing.Size(261, 98);
            this.contextMenuFaultDataEntries.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuFaultFrequency_Opening);
            // 
            // removeLockOnFaultFrequencyToolStripMenuItem
            // 
            this.removeLockOnFaultFrequencyToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("removeLockOnFaultFrequencyToolStripMenuItem.Image")));
            this.removeLockOnFaultFrequencyToolStripMenuItem.Name = "removeLockOnFaultFrequencyToolStripMenuItem";
            this.removeLockOnFaultFrequencyToolStripMenuItem.Size = new System.Drawing.Size(260, 22);
            this.removeLockOnFaultFrequencyToolStripMenuItem.Text = UserControlVoltageSystem.ContextMenuRemoveLockFF_Text;
            this.removeLockOnFaultFrequencyToolStripMenuItem.Click += new System.EventHandler(this.removeLockOnFaultFrequencyToolStripMenuItem_Click);
            // 
            // removeALLFaultFrequencyLocksToolStripMenuItem
            // 
            this.removeALLFaultFrequencyLocksToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("removeALLFaultFrequencyLocksToolStripMenuItem.Image")));
            this.removeALLFaultFrequencyLocksToolStripMenuItem.Name = "removeALLFaultFrequencyLocksToolStripMenuItem";
            this.removeALLFaultFrequencyLocksToolStripMenuItem.Size = new System.Drawing.Size(260, 22);
            this.removeALLFaultFrequencyLocksToolStripMenuItem.Text = "Remove ALL Fault Frequency Locks";
            this.removeALLFaultFrequencyLocksToolStripMenuItem.Click += new System.EventHandler(this.removeALLFaultFrequencyLocksToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(257, 6);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Image = global::Argon.Properties.Resources.CopyHS;
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(260, 22);
            this.copyToolStripMenuItem.Text = "Copy";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Image = global::Argon.Properties.Resources.PasteHS;
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            this.pasteToolStripMenuItem.Size = new System.Drawing.Size(260, 22);
            this.pasteToolStripMenuItem.Text = "Paste";
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // flexGrid
            // 
            this.flexGrid.AllowDelete = true;
            this.flexGrid.AllowDragging = C1.Win.C1FlexGrid.AllowDraggingEnum.None;
            this.flexGrid.ColumnInfo = resources.GetString("flexGrid.ColumnInfo");
            this.flexGrid.ContextMenuStrip = this.contextMenuFaultDataEntries;
            this.flexGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flexGrid.Location = new System.Drawing.Point(0, 25);
            this.flexGrid.Name = "flexGrid";
            this.flexGrid.Rows.Count = 1;
            this.flexGrid.Rows.DefaultSize = 19;
            this.flexGrid.ShowCellLabels = true;
            this.flexGrid.Size = new System.Drawing.Size(923, 593);
            this.flexGrid.StyleInfo = resources.GetString("flexGrid.StyleInfo");
            this.flexGrid.TabIndex = 3;
            this.flexGrid.VisualStyle = C1.Win.C1FlexGrid.VisualStyle.System;
            this.flexGrid.BeforeMouseDown += new C1.Win.C1FlexGrid.BeforeMouseDownEventHandler(this.flexGrid_BeforeMouseDown);
            this.flexGrid.AfterSelChange += new C1.Win.C1FlexGrid.RangeEventHandler(this.flexGrid_AfterSelChange);
            this.flexGrid.CellChanged += new C1.Win.C1FlexGrid.RowColEventHandler(this.dgvSystem1_CellChanged);
            this.flexGrid.BeforeDeleteRow += new C1.Win.C1FlexGrid.RowColEventHandler(this.dgvSystem1_BeforeDeleteRow);
            this.flexGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.flexGrid_KeyDown);
            // 
            // UserControlVoltageSystem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flexGrid);
            this.Controls.Add(this.bar1);
            this.Name = "UserControlVoltageSystem";
            this.Size = new System.Drawing.Size(923, 618);
            ((System.ComponentModel.ISupportInitialize)(this.bar1)).EndInit();
            this.contextMenuFaultDataEntries.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.flexGrid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private DevComponents.DotNetBar.StyleManager styleManager1;
        private DevComponents.DotNetBar.Bar bar1;
        private DevComponents.DotNetBar.ButtonItem buttonItemAdd;
        private DevComponents.DotNetBar.ButtonItem buttonItemDeleteRow;
        private DevComponents.DotNetBar.LabelItem labelItem1;
        private DevComponents.DotNetBar.TextBoxItem txtFaultFrequency;
        private System.Windows.Forms.ContextMenuStrip contextMenuFaultDataEntries;
        private System.Windows.Forms.ToolStripMenuItem removeLockOnFaultFrequencyToolStripMenuItem;
        private C1.Win.C1FlexGrid.C1FlexGrid flexGrid;
        private System.Windows.Forms.ToolStripMenuItem removeALLFaultFrequencyLocksToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private DevComponents.DotNetBar.LabelItem labelInvalidFaultFrequency;
    }
}

#pragma warning restore 1591
