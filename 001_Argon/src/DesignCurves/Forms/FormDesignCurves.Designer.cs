namespace Argon.DesignCurves.Forms
{
    partial class FormDesignCurves
    {
        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.dotNetBarManager1 = new DevComponents.DotNetBar.DotNetBarManager(this.components);
            this.dockSite1 = new DevComponents.DotNetBar.DockSite();
            this.dockSite2 = new DevComponents.DotNetBar.DockSite();
            this.dockSite3 = new DevComponents.DotNetBar.DockSite();
            this.dockSite4 = new DevComponents.DotNetBar.DockSite();
            this.dockSite5 = new DevComponents.DotNetBar.DockSite();
            this.dockSite6 = new DevComponents.DotNetBar.DockSite();
            this.dockSite7 = new DevComponents.DotNetBar.DockSite();
            this.dockSite8 = new DevComponents.DotNetBar.DockSite();
            this.dockSite9 = new DevComponents.DotNetBar.DockSite();
            this.bar1 = new DevComponents.DotNetBar.Bar();
            this.bar2 = new DevComponents.DotNetBar.Bar();
            this.bar4 = new DevComponents.DotNetBar.Bar();
            this.barSocietalRisk = new DevComponents.DotNetBar.Bar();
            this.barRationalCurveFit = new DevComponents.DotNetBar.Bar();
            this.panelDockContainer1 = new DevComponents.DotNetBar.PanelDockContainer();
            this.panelDockContainer2 = new DevComponents.DotNetBar.PanelDockContainer();
            this.panelDockContainer4 = new DevComponents.DotNetBar.PanelDockContainer();
            this.panelDockContainer5 = new DevComponents.DotNetBar.PanelDockContainer();
            this.dockContainerItem1 = new DevComponents.DotNetBar.DockContainerItem();
            this.dockContainerItem2 = new DevComponents.DotNetBar.DockContainerItem();
            this.dockContainerItemSocietalRisk = new DevComponents.DotNetBar.DockContainerItem();
            this.dockContainerItemRationalCurveFit = new DevComponents.DotNetBar.DockContainerItem();
            this.buttonItem1 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItemPrint = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItemPrintPreview = new DevComponents.DotNetBar.ButtonItem();
            this.buttonExportChartData = new DevComponents.DotNetBar.ButtonItem();
            this.buttonClose = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem3 = new DevComponents.DotNetBar.LabelItem();
            this.labelTimeBase = new DevComponents.DotNetBar.LabelItem();
            this.labelTimeBaseMode = new DevComponents.DotNetBar.LabelItem();
            this.navigationPaneOtherStandardCurves = new DevComponents.DotNetBar.NavigationPane();
            this.navigationPanePanelStandardCurvesEG0 = new DevComponents.DotNetBar.NavigationPanePanel();
            this.navigationPanePanel1 = new DevComponents.DotNetBar.NavigationPanePanel();
            this.navigationPanePanel2 = new DevComponents.DotNetBar.NavigationPanePanel();
            this.navigationPanePanel3 = new DevComponents.DotNetBar.NavigationPanePanel();
            this.buttonItemStandardCurvesEG0 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItemOtherStandardCurves = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem2 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItemCurveFitting = new DevComponents.DotNetBar.ButtonItem();
            this.advTreeStandardCurvesEG0 = new DevComponents.AdvTree.AdvTree();
            this.advTreeStandardCurvesOther = new DevComponents.AdvTree.AdvTree();
            this.advTreeImportedCurves = new DevComponents.AdvTree.AdvTree();
            this.imageListStandardCurves = new System.Windows.Forms.ImageList(this.components);
            this.contextMenuStripCurveGroup = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.clearAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeDataSetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonImportData = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonImportedRemoveAll = new System.Windows.Forms.ToolStripButton();
            this.toolStrip2 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonHelp = new System.Windows.Forms.ToolStripButton();
            this.chartDesignCurve = new C1.Win.C1Chart.C1Chart();
            this.warningBox1 = new DevComponents.DotNetBar.Controls.WarningBox();
            this.checkBoxShowDataPointSymbolsDesignCurve = new System.Windows.Forms.CheckBox();
            this.checkBoxShowDataPointSymbolsStdCurves = new System.Windows.Forms.CheckBox();
            this.checkBoxShowDataPointSymbolsCurveFit = new System.Windows.Forms.CheckBox();
            this.checkBoxShowMinorGridlines = new System.Windows.Forms.CheckBox();
            this.labelContactFrequency = new System.Windows.Forms.Label();
            this.txtContactFrequency = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtContactDuration = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtFaultFrequency = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtPopulationSize = new System.Windows.Forms.TextBox();
            this.panelCurveFitVariableName = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.txtVariableName = new System.Windows.Forms.TextBox();
            this.txtTrendLineFunctionRational = new System.Windows.Forms.TextBox();
            this.checkBoxViewRationalCurveFit = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.nudCurveFitNumerator = new System.Windows.Forms.NumericUpDown();
            this.labelNumTermsDenom = new System.Windows.Forms.Label();
            this.nudCurveFitDenominator = new System.Windows.Forms.NumericUpDown();
            this.label9 = new System.Windows.Forms.Label();
            this.txtOptRationalNumNumerator = new System.Windows.Forms.TextBox();
            this.txtOptRationalNumDenominator = new System.Windows.Forms.TextBox();
            this.shapeContainer1 = new Microsoft.VisualBasic.PowerPacks.ShapeContainer();
            this.lineShape1 = new Microsoft.VisualBasic.PowerPacks.LineShape();
            this.panelCurveFitResults = new DevComponents.DotNetBar.PanelEx();
            this.radioButtonCurveFitResults1 = new System.Windows.Forms.RadioButton();
            this.radioButtonCurveFitResults2 = new System.Windows.Forms.RadioButton();
            this.radioButtonCurveFitResults3 = new System.Windows.Forms.RadioButton();
            this.radioButtonCurveFitResults4 = new System.Windows.Forms.RadioButton();
            this.radioButtonCurveFitResults5 = new System.Windows.Forms.RadioButton();
            this.radioButtonCurveFitResults6 = new System.Windows.Forms.RadioButton();
            this.panelCurveFitMaxTerms = new System.Windows.Forms.Panel();
            this.label10 = new System.Windows.Forms.Label();
            this.nudCurveFitMaxTerms = new System.Windows.Forms.NumericUpDown();
            this.buttonCurveFitApplyMaxTerms = new System.Windows.Forms.Button();
            this.panelCurveFitOptimalPending = new System.Windows.Forms.Panel();
            this.reflectionLabel1 = new DevComponents.DotNetBar.Controls.ReflectionLabel();
            this.circularProgress1 = new DevComponents.DotNetBar.Controls.CircularProgress();
            this.buttonCancelCurveFit = new DevComponents.DotNetBar.ButtonX();
            this.warningBoxCurveFitInvalid = new DevComponents.DotNetBar.Controls.WarningBox();
            this.richTextBoxCurveFitStatus = new System.Windows.Forms.RichTextBox();
            this.buttonCurveFitHelp = new DevComponents.DotNetBar.ButtonX();
            this.superTooltipCurveFit = new DevComponents.DotNetBar.SuperTooltip();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.printDocument1 = new System.Drawing.Printing.PrintDocument();
            ((System.ComponentModel.ISupportInitialize)(this.nudCurveFitNumerator)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudCurveFitDenominator)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudCurveFitMaxTerms)).BeginInit();
            this.SuspendLayout();
            // 
            // dotNetBarManager1
            // 
            this.dotNetBarManager1.BottomDockSite = this.dockSite4;
            this.dotNetBarManager1.FillDockSite = this.dockSite9;
            this.dotNetBarManager1.LeftDockSite = this.dockSite1;
            this.dotNetBarManager1.ParentForm = this;
            this.dotNetBarManager1.RightDockSite = this.dockSite2;
            this.dotNetBarManager1.ToolbarBottomDockSite = this.dockSite8;
            this.dotNetBarManager1.ToolbarLeftDockSite = this.dockSite5;
            this.dotNetBarManager1.ToolbarRightDockSite = this.dockSite6;
            this.dotNetBarManager1.ToolbarTopDockSite = this.dockSite7;
            this.dotNetBarManager1.TopDockSite = this.dockSite3;
            // 
            // dockSite7 (toolbar: file commands and the time base)
            // 
            this.dockSite7.Controls.Add(this.bar4);
            this.dockSite7.Dock = System.Windows.Forms.DockStyle.Top;
            this.dockSite7.Name = "dockSite7";
            this.bar4.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem1,
            this.labelItem3,
            this.labelTimeBase,
            this.labelTimeBaseMode});
            this.bar4.Dock = System.Windows.Forms.DockStyle.Top;
            this.bar4.Name = "bar4";
            this.bar4.Text = "Commands";
            this.buttonItem1.Name = "buttonItem1";
            this.buttonItem1.Text = "File";
            this.buttonItem1.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItemPrint,
            this.buttonItemPrintPreview,
            this.buttonExportChartData,
            this.buttonClose});
            this.buttonItemPrint.Name = "buttonItemPrint";
            this.buttonItemPrint.Text = "Print ...";
            this.buttonItemPrint.Click += new System.EventHandler(this.buttonItemPrint_Click);
            this.buttonItemPrintPreview.Name = "buttonItemPrintPreview";
            this.buttonItemPrintPreview.Text = "Print Preview ...";
            this.buttonItemPrintPreview.Click += new System.EventHandler(this.buttonItemPrintPreview_Click);
            this.buttonExportChartData.Name = "buttonExportChartData";
            this.buttonExportChartData.Text = "Export Chart Data ...";
            this.buttonExportChartData.Click += new System.EventHandler(this.buttonExportData_Click);
            this.buttonClose.BeginGroup = true;
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Text = "Close";
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            this.labelItem3.Name = "labelItem3";
            this.labelItem3.Text = "     ";
            this.labelTimeBase.Name = "labelTimeBase";
            this.labelTimeBase.Text = "Time Base:";
            this.labelTimeBaseMode.Name = "labelTimeBaseMode";
            // 
            // dockSite1 (left: standard, other, imported curves and curve fitting)
            // 
            this.dockSite1.Controls.Add(this.bar1);
            this.dockSite1.Dock = System.Windows.Forms.DockStyle.Left;
            this.dockSite1.Name = "dockSite1";
            this.dockSite1.Size = new System.Drawing.Size(280, 600);
            this.dockSite1.DocumentDockContainer = new DevComponents.DotNetBar.DocumentDockContainer(new DevComponents.DotNetBar.DocumentBaseContainer[] {
            new DevComponents.DotNetBar.DocumentBarContainer(this.bar1, 280, 600)}, DevComponents.DotNetBar.eOrientation.Vertical);
            this.bar1.Controls.Add(this.panelDockContainer1);
            this.bar1.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.dockContainerItem1});
            this.bar1.LayoutType = DevComponents.DotNetBar.eLayoutType.DockContainer;
            this.bar1.Name = "bar1";
            this.bar1.Text = "Curves";
            this.dockContainerItem1.Control = this.panelDockContainer1;
            this.dockContainerItem1.Name = "dockContainerItem1";
            this.dockContainerItem1.Text = "Curves";
            this.panelDockContainer1.Controls.Add(this.navigationPaneOtherStandardCurves);
            this.panelDockContainer1.Name = "panelDockContainer1";
            // 
            // navigationPaneOtherStandardCurves
            // 
            this.navigationPaneOtherStandardCurves.Controls.Add(this.navigationPanePanelStandardCurvesEG0);
            this.navigationPaneOtherStandardCurves.Controls.Add(this.navigationPanePanel1);
            this.navigationPaneOtherStandardCurves.Controls.Add(this.navigationPanePanel3);
            this.navigationPaneOtherStandardCurves.Controls.Add(this.navigationPanePanel2);
            this.navigationPaneOtherStandardCurves.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navigationPaneOtherStandardCurves.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItemStandardCurvesEG0,
            this.buttonItemOtherStandardCurves,
            this.buttonItem2,
            this.buttonItemCurveFitting});
            this.navigationPaneOtherStandardCurves.Name = "navigationPaneOtherStandardCurves";
            this.buttonItemStandardCurvesEG0.Name = "buttonItemStandardCurvesEG0";
            this.buttonItemStandardCurvesEG0.OptionGroup = "navBar";
            this.buttonItemStandardCurvesEG0.Text = "EG-0 Standard Curves";
            this.buttonItemOtherStandardCurves.Name = "buttonItemOtherStandardCurves";
            this.buttonItemOtherStandardCurves.OptionGroup = "navBar";
            this.buttonItemOtherStandardCurves.Text = "Other Standard Curves";
            this.buttonItem2.Name = "buttonItem2";
            this.buttonItem2.OptionGroup = "navBar";
            this.buttonItem2.Text = "Imported Curves";
            this.buttonItemCurveFitting.Name = "buttonItemCurveFitting";
            this.buttonItemCurveFitting.OptionGroup = "navBar";
            this.buttonItemCurveFitting.Text = "Curve Fitting";
            this.navigationPanePanelStandardCurvesEG0.Controls.Add(this.advTreeStandardCurvesEG0);
            this.navigationPanePanelStandardCurvesEG0.Name = "navigationPanePanelStandardCurvesEG0";
            this.navigationPanePanelStandardCurvesEG0.ParentItem = this.buttonItemStandardCurvesEG0;
            this.navigationPanePanel1.Controls.Add(this.advTreeStandardCurvesOther);
            this.navigationPanePanel1.Name = "navigationPanePanel1";
            this.navigationPanePanel1.ParentItem = this.buttonItemOtherStandardCurves;
            this.navigationPanePanel3.Controls.Add(this.toolStripContainer1);
            this.navigationPanePanel3.Name = "navigationPanePanel3";
            this.navigationPanePanel3.ParentItem = this.buttonItem2;
            this.navigationPanePanel2.AutoScroll = true;
            this.navigationPanePanel2.Controls.Add(this.panelCurveFitOptimalPending);
            this.navigationPanePanel2.Controls.Add(this.warningBoxCurveFitInvalid);
            this.navigationPanePanel2.Controls.Add(this.panelCurveFitResults);
            this.navigationPanePanel2.Controls.Add(this.panelCurveFitMaxTerms);
            this.navigationPanePanel2.Controls.Add(this.checkBoxViewRationalCurveFit);
            this.navigationPanePanel2.Controls.Add(this.label7);
            this.navigationPanePanel2.Controls.Add(this.nudCurveFitNumerator);
            this.navigationPanePanel2.Controls.Add(this.labelNumTermsDenom);
            this.navigationPanePanel2.Controls.Add(this.nudCurveFitDenominator);
            this.navigationPanePanel2.Controls.Add(this.label9);
            this.navigationPanePanel2.Controls.Add(this.txtOptRationalNumNumerator);
            this.navigationPanePanel2.Controls.Add(this.txtOptRationalNumDenominator);
            this.navigationPanePanel2.Controls.Add(this.richTextBoxCurveFitStatus);
            this.navigationPanePanel2.Controls.Add(this.buttonCurveFitHelp);
            this.navigationPanePanel2.Controls.Add(this.shapeContainer1);
            this.navigationPanePanel2.Name = "navigationPanePanel2";
            this.navigationPanePanel2.ParentItem = this.buttonItemCurveFitting;
            // 
            // advTreeStandardCurvesEG0, advTreeStandardCurvesOther, advTreeImportedCurves
            // 
            this.advTreeStandardCurvesEG0.CheckBoxes = true;
            this.advTreeStandardCurvesEG0.Dock = System.Windows.Forms.DockStyle.Fill;
            this.advTreeStandardCurvesEG0.ImageList = this.imageListStandardCurves;
            this.advTreeStandardCurvesEG0.Name = "advTreeStandardCurvesEG0";
            this.advTreeStandardCurvesEG0.AfterCheck += new DevComponents.AdvTree.AdvTreeCellEventHandler(this.advTreeStandardCurves_AfterCheck);
            this.advTreeStandardCurvesEG0.MouseClick += new System.Windows.Forms.MouseEventHandler(this.advTreeStandardCurvesEG0_MouseClick);
            this.advTreeStandardCurvesOther.CheckBoxes = true;
            this.advTreeStandardCurvesOther.Dock = System.Windows.Forms.DockStyle.Fill;
            this.advTreeStandardCurvesOther.ImageList = this.imageListStandardCurves;
            this.advTreeStandardCurvesOther.Name = "advTreeStandardCurvesOther";
            this.advTreeStandardCurvesOther.AfterCheck += new DevComponents.AdvTree.AdvTreeCellEventHandler(this.advTreeStandardCurves_AfterCheck);
            this.advTreeStandardCurvesOther.MouseClick += new System.Windows.Forms.MouseEventHandler(this.advTreeStandardCurvesEG0_MouseClick);
            this.advTreeImportedCurves.CheckBoxes = true;
            this.advTreeImportedCurves.ContextMenuStrip = this.contextMenuStripCurveGroup;
            this.advTreeImportedCurves.Dock = System.Windows.Forms.DockStyle.Fill;
            this.advTreeImportedCurves.ImageList = this.imageListStandardCurves;
            this.advTreeImportedCurves.Name = "advTreeImportedCurves";
            this.advTreeImportedCurves.AfterCheck += new DevComponents.AdvTree.AdvTreeCellEventHandler(this.advTreeStandardCurves_AfterCheck);
            this.advTreeImportedCurves.MouseClick += new System.Windows.Forms.MouseEventHandler(this.advTreeStandardCurvesEG0_MouseClick);
            this.imageListStandardCurves.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListStandardCurves.ImageSize = new System.Drawing.Size(16, 16);
            // 
            // contextMenuStripCurveGroup
            // 
            this.contextMenuStripCurveGroup.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.clearAllToolStripMenuItem,
            this.removeDataSetToolStripMenuItem});
            this.contextMenuStripCurveGroup.Name = "contextMenuStripCurveGroup";
            this.contextMenuStripCurveGroup.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripCurveGroup_Opening);
            this.clearAllToolStripMenuItem.Name = "clearAllToolStripMenuItem";
            this.clearAllToolStripMenuItem.Text = "Clear All";
            this.clearAllToolStripMenuItem.Click += new System.EventHandler(this.clearAllToolStripMenuItem_Click);
            this.removeDataSetToolStripMenuItem.Name = "removeDataSetToolStripMenuItem";
            this.removeDataSetToolStripMenuItem.Text = "Remove Data Set";
            this.removeDataSetToolStripMenuItem.Click += new System.EventHandler(this.removeDataSetToolStripMenuItem_Click);
            // 
            // toolStripContainer1 (imported curves and their commands)
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.advTreeImportedCurves);
            this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip1);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonImportData,
            this.toolStripButtonImportedRemoveAll});
            this.toolStrip1.Name = "toolStrip1";
            this.toolStripButtonImportData.Name = "toolStripButtonImportData";
            this.toolStripButtonImportData.Text = "Import Data";
            this.toolStripButtonImportData.Click += new System.EventHandler(this.toolStripButtonImportData_Click);
            this.toolStripButtonImportedRemoveAll.Enabled = false;
            this.toolStripButtonImportedRemoveAll.Name = "toolStripButtonImportedRemoveAll";
            this.toolStripButtonImportedRemoveAll.Text = "Remove All";
            this.toolStripButtonImportedRemoveAll.Click += new System.EventHandler(this.toolStripButtonImportedRemoveAll_Click);
            // 
            // curve fitting panel
            // 
            this.checkBoxViewRationalCurveFit.Location = new System.Drawing.Point(8, 8);
            this.checkBoxViewRationalCurveFit.Name = "checkBoxViewRationalCurveFit";
            this.checkBoxViewRationalCurveFit.Size = new System.Drawing.Size(200, 20);
            this.checkBoxViewRationalCurveFit.Text = "View Rational Curve Fit";
            this.checkBoxViewRationalCurveFit.CheckedChanged += new System.EventHandler(this.checkBoxViewRationalCurveFit_CheckedChanged);
            this.label7.Location = new System.Drawing.Point(8, 36);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(120, 20);
            this.label7.Text = "Numerator Terms";
            this.nudCurveFitNumerator.Location = new System.Drawing.Point(140, 34);
            this.nudCurveFitNumerator.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudCurveFitNumerator.Maximum = new decimal(new int[] { 7, 0, 0, 0 });
            this.nudCurveFitNumerator.Name = "nudCurveFitNumerator";
            this.nudCurveFitNumerator.Size = new System.Drawing.Size(50, 20);
            this.nudCurveFitNumerator.Value = new decimal(new int[] { 2, 0, 0, 0 });
            this.nudCurveFitNumerator.ValueChanged += new System.EventHandler(this.nudNumTermsNumerator_ValueChanged);
            this.labelNumTermsDenom.Location = new System.Drawing.Point(8, 62);
            this.labelNumTermsDenom.Name = "labelNumTermsDenom";
            this.labelNumTermsDenom.Size = new System.Drawing.Size(120, 20);
            this.labelNumTermsDenom.Text = "Denominator Terms";
            this.nudCurveFitDenominator.Location = new System.Drawing.Point(140, 60);
            this.nudCurveFitDenominator.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudCurveFitDenominator.Maximum = new decimal(new int[] { 7, 0, 0, 0 });
            this.nudCurveFitDenominator.Name = "nudCurveFitDenominator";
            this.nudCurveFitDenominator.Size = new System.Drawing.Size(50, 20);
            this.nudCurveFitDenominator.Value = new decimal(new int[] { 2, 0, 0, 0 });
            this.nudCurveFitDenominator.ValueChanged += new System.EventHandler(this.nudNumTermsDenom_ValueChanged);
            this.label9.Location = new System.Drawing.Point(8, 88);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(120, 20);
            this.label9.Text = "Optimal (Num / Den)";
            this.txtOptRationalNumNumerator.Location = new System.Drawing.Point(140, 86);
            this.txtOptRationalNumNumerator.Name = "txtOptRationalNumNumerator";
            this.txtOptRationalNumNumerator.ReadOnly = true;
            this.txtOptRationalNumNumerator.Size = new System.Drawing.Size(40, 20);
            this.txtOptRationalNumDenominator.Location = new System.Drawing.Point(186, 86);
            this.txtOptRationalNumDenominator.Name = "txtOptRationalNumDenominator";
            this.txtOptRationalNumDenominator.ReadOnly = true;
            this.txtOptRationalNumDenominator.Size = new System.Drawing.Size(40, 20);
            this.shapeContainer1.Location = new System.Drawing.Point(8, 112);
            this.shapeContainer1.Name = "shapeContainer1";
            this.shapeContainer1.Shapes.AddRange(new Microsoft.VisualBasic.PowerPacks.Shape[] { this.lineShape1 });
            this.shapeContainer1.Size = new System.Drawing.Size(250, 4);
            this.lineShape1.Name = "lineShape1";
            this.lineShape1.X1 = 0;
            this.lineShape1.X2 = 248;
            this.lineShape1.Y1 = 2;
            this.lineShape1.Y2 = 2;
            this.panelCurveFitMaxTerms.Controls.Add(this.label10);
            this.panelCurveFitMaxTerms.Controls.Add(this.nudCurveFitMaxTerms);
            this.panelCurveFitMaxTerms.Controls.Add(this.buttonCurveFitApplyMaxTerms);
            this.panelCurveFitMaxTerms.Location = new System.Drawing.Point(8, 120);
            this.panelCurveFitMaxTerms.Name = "panelCurveFitMaxTerms";
            this.panelCurveFitMaxTerms.Size = new System.Drawing.Size(250, 28);
            this.label10.Location = new System.Drawing.Point(0, 6);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(100, 20);
            this.label10.Text = "Max. Terms";
            this.nudCurveFitMaxTerms.Location = new System.Drawing.Point(132, 4);
            this.nudCurveFitMaxTerms.Minimum = new decimal(new int[] { 2, 0, 0, 0 });
            this.nudCurveFitMaxTerms.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.nudCurveFitMaxTerms.Name = "nudCurveFitMaxTerms";
            this.nudCurveFitMaxTerms.Size = new System.Drawing.Size(50, 20);
            this.nudCurveFitMaxTerms.Value = new decimal(new int[] { 7, 0, 0, 0 });
            this.nudCurveFitMaxTerms.ValueChanged += new System.EventHandler(this.nudCurveFitMaxTerms_ValueChanged);
            this.buttonCurveFitApplyMaxTerms.Enabled = false;
            this.buttonCurveFitApplyMaxTerms.Location = new System.Drawing.Point(188, 2);
            this.buttonCurveFitApplyMaxTerms.Name = "buttonCurveFitApplyMaxTerms";
            this.buttonCurveFitApplyMaxTerms.Size = new System.Drawing.Size(60, 24);
            this.buttonCurveFitApplyMaxTerms.Text = "Apply";
            this.buttonCurveFitApplyMaxTerms.Click += new System.EventHandler(this.buttonCurveFitApplyMaxTerms_Click);
            this.panelCurveFitResults.Controls.Add(this.radioButtonCurveFitResults1);
            this.panelCurveFitResults.Controls.Add(this.radioButtonCurveFitResults2);
            this.panelCurveFitResults.Controls.Add(this.radioButtonCurveFitResults3);
            this.panelCurveFitResults.Controls.Add(this.radioButtonCurveFitResults4);
            this.panelCurveFitResults.Controls.Add(this.radioButtonCurveFitResults5);
            this.panelCurveFitResults.Controls.Add(this.radioButtonCurveFitResults6);
            this.panelCurveFitResults.Location = new System.Drawing.Point(8, 152);
            this.panelCurveFitResults.Name = "panelCurveFitResults";
            this.panelCurveFitResults.Size = new System.Drawing.Size(250, 150);
            this.panelCurveFitResults.Text = "";
            this.panelCurveFitResults.Visible = false;
            this.radioButtonCurveFitResults1.Location = new System.Drawing.Point(4, 4);
            this.radioButtonCurveFitResults1.Name = "radioButtonCurveFitResults1";
            this.radioButtonCurveFitResults1.Size = new System.Drawing.Size(240, 22);
            this.radioButtonCurveFitResults1.CheckedChanged += new System.EventHandler(this.radioButtonCurveFitResults_CheckedChanged);
            this.radioButtonCurveFitResults2.Location = new System.Drawing.Point(4, 28);
            this.radioButtonCurveFitResults2.Name = "radioButtonCurveFitResults2";
            this.radioButtonCurveFitResults2.Size = new System.Drawing.Size(240, 22);
            this.radioButtonCurveFitResults2.CheckedChanged += new System.EventHandler(this.radioButtonCurveFitResults_CheckedChanged);
            this.radioButtonCurveFitResults3.Location = new System.Drawing.Point(4, 52);
            this.radioButtonCurveFitResults3.Name = "radioButtonCurveFitResults3";
            this.radioButtonCurveFitResults3.Size = new System.Drawing.Size(240, 22);
            this.radioButtonCurveFitResults3.CheckedChanged += new System.EventHandler(this.radioButtonCurveFitResults_CheckedChanged);
            this.radioButtonCurveFitResults4.Location = new System.Drawing.Point(4, 76);
            this.radioButtonCurveFitResults4.Name = "radioButtonCurveFitResults4";
            this.radioButtonCurveFitResults4.Size = new System.Drawing.Size(240, 22);
            this.radioButtonCurveFitResults4.CheckedChanged += new System.EventHandler(this.radioButtonCurveFitResults_CheckedChanged);
            this.radioButtonCurveFitResults5.Location = new System.Drawing.Point(4, 100);
            this.radioButtonCurveFitResults5.Name = "radioButtonCurveFitResults5";
            this.radioButtonCurveFitResults5.Size = new System.Drawing.Size(240, 22);
            this.radioButtonCurveFitResults5.CheckedChanged += new System.EventHandler(this.radioButtonCurveFitResults_CheckedChanged);
            this.radioButtonCurveFitResults6.Location = new System.Drawing.Point(4, 124);
            this.radioButtonCurveFitResults6.Name = "radioButtonCurveFitResults6";
            this.radioButtonCurveFitResults6.Size = new System.Drawing.Size(240, 22);
            this.radioButtonCurveFitResults6.CheckedChanged += new System.EventHandler(this.radioButtonCurveFitResults_CheckedChanged);
            this.panelCurveFitOptimalPending.Controls.Add(this.reflectionLabel1);
            this.panelCurveFitOptimalPending.Controls.Add(this.circularProgress1);
            this.panelCurveFitOptimalPending.Controls.Add(this.buttonCancelCurveFit);
            this.panelCurveFitOptimalPending.Location = new System.Drawing.Point(8, 152);
            this.panelCurveFitOptimalPending.Name = "panelCurveFitOptimalPending";
            this.panelCurveFitOptimalPending.Size = new System.Drawing.Size(250, 150);
            this.panelCurveFitOptimalPending.Visible = false;
            this.reflectionLabel1.Location = new System.Drawing.Point(4, 4);
            this.reflectionLabel1.Name = "reflectionLabel1";
            this.reflectionLabel1.Size = new System.Drawing.Size(240, 30);
            this.reflectionLabel1.Text = "Finding the optimal curve fit ...";
            this.circularProgress1.Location = new System.Drawing.Point(100, 40);
            this.circularProgress1.Name = "circularProgress1";
            this.circularProgress1.Size = new System.Drawing.Size(50, 50);
            this.buttonCancelCurveFit.Location = new System.Drawing.Point(88, 100);
            this.buttonCancelCurveFit.Name = "buttonCancelCurveFit";
            this.buttonCancelCurveFit.Size = new System.Drawing.Size(75, 25);
            this.buttonCancelCurveFit.Text = "Cancel";
            this.buttonCancelCurveFit.Click += new System.EventHandler(this.buttonCancelCurveFit_Click);
            this.warningBoxCurveFitInvalid.Location = new System.Drawing.Point(8, 306);
            this.warningBoxCurveFitInvalid.Name = "warningBoxCurveFitInvalid";
            this.warningBoxCurveFitInvalid.Size = new System.Drawing.Size(250, 40);
            this.warningBoxCurveFitInvalid.Text = "No valid curve fit was found.";
            this.warningBoxCurveFitInvalid.Visible = false;
            this.richTextBoxCurveFitStatus.Location = new System.Drawing.Point(8, 350);
            this.richTextBoxCurveFitStatus.Name = "richTextBoxCurveFitStatus";
            this.richTextBoxCurveFitStatus.ReadOnly = true;
            this.richTextBoxCurveFitStatus.Size = new System.Drawing.Size(250, 80);
            this.buttonCurveFitHelp.Location = new System.Drawing.Point(8, 436);
            this.buttonCurveFitHelp.Name = "buttonCurveFitHelp";
            this.buttonCurveFitHelp.Size = new System.Drawing.Size(120, 25);
            this.buttonCurveFitHelp.Text = "Curve Fitting Notes";
            this.buttonCurveFitHelp.Click += new System.EventHandler(this.buttonCurveFitHelp_Click);
            // 
            // dockSite2 (right: chart display options)
            // 
            this.dockSite2.Controls.Add(this.bar2);
            this.dockSite2.Dock = System.Windows.Forms.DockStyle.Right;
            this.dockSite2.Name = "dockSite2";
            this.dockSite2.Size = new System.Drawing.Size(200, 600);
            this.dockSite2.DocumentDockContainer = new DevComponents.DotNetBar.DocumentDockContainer(new DevComponents.DotNetBar.DocumentBaseContainer[] {
            new DevComponents.DotNetBar.DocumentBarContainer(this.bar2, 200, 600)}, DevComponents.DotNetBar.eOrientation.Vertical);
            this.bar2.Controls.Add(this.panelDockContainer2);
            this.bar2.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.dockContainerItem2});
            this.bar2.LayoutType = DevComponents.DotNetBar.eLayoutType.DockContainer;
            this.bar2.Name = "bar2";
            this.bar2.Text = "Chart Options";
            this.dockContainerItem2.Control = this.panelDockContainer2;
            this.dockContainerItem2.Name = "dockContainerItem2";
            this.dockContainerItem2.Text = "Chart Options";
            this.panelDockContainer2.Controls.Add(this.toolStrip2);
            this.panelDockContainer2.Controls.Add(this.checkBoxShowDataPointSymbolsDesignCurve);
            this.panelDockContainer2.Controls.Add(this.checkBoxShowDataPointSymbolsStdCurves);
            this.panelDockContainer2.Controls.Add(this.checkBoxShowDataPointSymbolsCurveFit);
            this.panelDockContainer2.Controls.Add(this.checkBoxShowMinorGridlines);
            this.panelDockContainer2.Name = "panelDockContainer2";
            this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonHelp});
            this.toolStrip2.Name = "toolStrip2";
            this.toolStripButtonHelp.Name = "toolStripButtonHelp";
            this.toolStripButtonHelp.Text = "Help";
            this.toolStripButtonHelp.Click += new System.EventHandler(this.toolStripButtonHelp_Click);
            this.checkBoxShowDataPointSymbolsDesignCurve.Location = new System.Drawing.Point(8, 32);
            this.checkBoxShowDataPointSymbolsDesignCurve.Name = "checkBoxShowDataPointSymbolsDesignCurve";
            this.checkBoxShowDataPointSymbolsDesignCurve.Size = new System.Drawing.Size(185, 20);
            this.checkBoxShowDataPointSymbolsDesignCurve.Text = "Design Curve Symbols";
            this.checkBoxShowDataPointSymbolsDesignCurve.CheckedChanged += new System.EventHandler(this.checkBoxChartDisplayOptions_CheckedChanged);
            this.checkBoxShowDataPointSymbolsStdCurves.Location = new System.Drawing.Point(8, 56);
            this.checkBoxShowDataPointSymbolsStdCurves.Name = "checkBoxShowDataPointSymbolsStdCurves";
            this.checkBoxShowDataPointSymbolsStdCurves.Size = new System.Drawing.Size(185, 20);
            this.checkBoxShowDataPointSymbolsStdCurves.Text = "Standard Curve Symbols";
            this.checkBoxShowDataPointSymbolsStdCurves.CheckedChanged += new System.EventHandler(this.checkBoxChartDisplayOptions_CheckedChanged);
            this.checkBoxShowDataPointSymbolsCurveFit.Location = new System.Drawing.Point(8, 80);
            this.checkBoxShowDataPointSymbolsCurveFit.Name = "checkBoxShowDataPointSymbolsCurveFit";
            this.checkBoxShowDataPointSymbolsCurveFit.Size = new System.Drawing.Size(185, 20);
            this.checkBoxShowDataPointSymbolsCurveFit.Text = "Curve Fit Symbols";
            this.checkBoxShowDataPointSymbolsCurveFit.CheckedChanged += new System.EventHandler(this.checkBoxChartDisplayOptions_CheckedChanged);
            this.checkBoxShowMinorGridlines.Location = new System.Drawing.Point(8, 104);
            this.checkBoxShowMinorGridlines.Name = "checkBoxShowMinorGridlines";
            this.checkBoxShowMinorGridlines.Size = new System.Drawing.Size(185, 20);
            this.checkBoxShowMinorGridlines.Text = "Minor Gridlines";
            this.checkBoxShowMinorGridlines.CheckedChanged += new System.EventHandler(this.checkBoxChartDisplayOptions_CheckedChanged);
            // 
            // dockSite4 (bottom: fitted equation and societal inputs)
            // 
            this.dockSite4.Controls.Add(this.barRationalCurveFit);
            this.dockSite4.Controls.Add(this.barSocietalRisk);
            this.dockSite4.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.dockSite4.Name = "dockSite4";
            this.dockSite4.Size = new System.Drawing.Size(1100, 90);
            this.dockSite4.DocumentDockContainer = new DevComponents.DotNetBar.DocumentDockContainer(new DevComponents.DotNetBar.DocumentBaseContainer[] {
            new DevComponents.DotNetBar.DocumentBarContainer(this.barRationalCurveFit, 700, 90),
            new DevComponents.DotNetBar.DocumentBarContainer(this.barSocietalRisk, 400, 90)}, DevComponents.DotNetBar.eOrientation.Horizontal);
            this.barRationalCurveFit.Controls.Add(this.panelDockContainer5);
            this.barRationalCurveFit.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.dockContainerItemRationalCurveFit});
            this.barRationalCurveFit.LayoutType = DevComponents.DotNetBar.eLayoutType.DockContainer;
            this.barRationalCurveFit.Name = "barRationalCurveFit";
            this.barRationalCurveFit.Text = "Rational Curve Fit";
            this.barRationalCurveFit.Visible = false;
            this.dockContainerItemRationalCurveFit.Control = this.panelDockContainer5;
            this.dockContainerItemRationalCurveFit.Name = "dockContainerItemRationalCurveFit";
            this.dockContainerItemRationalCurveFit.Text = "Rational Curve Fit";
            this.panelDockContainer5.Controls.Add(this.txtTrendLineFunctionRational);
            this.panelDockContainer5.Controls.Add(this.panelCurveFitVariableName);
            this.panelDockContainer5.Name = "panelDockContainer5";
            this.panelCurveFitVariableName.Controls.Add(this.label5);
            this.panelCurveFitVariableName.Controls.Add(this.txtVariableName);
            this.panelCurveFitVariableName.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelCurveFitVariableName.Name = "panelCurveFitVariableName";
            this.panelCurveFitVariableName.Size = new System.Drawing.Size(150, 60);
            this.label5.Location = new System.Drawing.Point(4, 6);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(60, 20);
            this.label5.Text = "Variable";
            this.txtVariableName.Location = new System.Drawing.Point(66, 4);
            this.txtVariableName.Name = "txtVariableName";
            this.txtVariableName.Size = new System.Drawing.Size(70, 20);
            this.txtVariableName.Text = "x";
            this.txtVariableName.TextChanged += new System.EventHandler(this.txtVariableName_TextChanged);
            this.txtTrendLineFunctionRational.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtTrendLineFunctionRational.Multiline = true;
            this.txtTrendLineFunctionRational.Name = "txtTrendLineFunctionRational";
            this.txtTrendLineFunctionRational.ReadOnly = true;
            this.txtTrendLineFunctionRational.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.barSocietalRisk.Controls.Add(this.panelDockContainer4);
            this.barSocietalRisk.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.dockContainerItemSocietalRisk});
            this.barSocietalRisk.LayoutType = DevComponents.DotNetBar.eLayoutType.DockContainer;
            this.barSocietalRisk.Name = "barSocietalRisk";
            this.barSocietalRisk.Text = "Societal Risk";
            this.barSocietalRisk.Visible = false;
            this.dockContainerItemSocietalRisk.Control = this.panelDockContainer4;
            this.dockContainerItemSocietalRisk.Name = "dockContainerItemSocietalRisk";
            this.dockContainerItemSocietalRisk.Text = "Societal Risk";
            this.panelDockContainer4.Controls.Add(this.label1);
            this.panelDockContainer4.Controls.Add(this.txtPopulationSize);
            this.panelDockContainer4.Controls.Add(this.label2);
            this.panelDockContainer4.Controls.Add(this.txtFaultFrequency);
            this.panelDockContainer4.Controls.Add(this.labelContactFrequency);
            this.panelDockContainer4.Controls.Add(this.txtContactFrequency);
            this.panelDockContainer4.Controls.Add(this.label3);
            this.panelDockContainer4.Controls.Add(this.txtContactDuration);
            this.panelDockContainer4.Name = "panelDockContainer4";
            this.label1.Location = new System.Drawing.Point(4, 4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(180, 18);
            this.label1.Text = "Population Size";
            this.txtPopulationSize.Location = new System.Drawing.Point(190, 2);
            this.txtPopulationSize.Name = "txtPopulationSize";
            this.txtPopulationSize.ReadOnly = true;
            this.txtPopulationSize.Size = new System.Drawing.Size(80, 20);
            this.label2.Location = new System.Drawing.Point(4, 26);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(180, 18);
            this.label2.Text = "Fault Frequency (per year)";
            this.txtFaultFrequency.Location = new System.Drawing.Point(190, 24);
            this.txtFaultFrequency.Name = "txtFaultFrequency";
            this.txtFaultFrequency.ReadOnly = true;
            this.txtFaultFrequency.Size = new System.Drawing.Size(80, 20);
            this.labelContactFrequency.Location = new System.Drawing.Point(4, 48);
            this.labelContactFrequency.Name = "labelContactFrequency";
            this.labelContactFrequency.Size = new System.Drawing.Size(180, 18);
            this.txtContactFrequency.Location = new System.Drawing.Point(190, 46);
            this.txtContactFrequency.Name = "txtContactFrequency";
            this.txtContactFrequency.ReadOnly = true;
            this.txtContactFrequency.Size = new System.Drawing.Size(80, 20);
            this.label3.Location = new System.Drawing.Point(4, 70);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(180, 18);
            this.label3.Text = "Contact Duration (s)";
            this.txtContactDuration.Location = new System.Drawing.Point(190, 68);
            this.txtContactDuration.Name = "txtContactDuration";
            this.txtContactDuration.ReadOnly = true;
            this.txtContactDuration.Size = new System.Drawing.Size(80, 20);
            // 
            // dockSite3, dockSite5, dockSite6, dockSite8, dockSite9 (empty)
            // 
            this.dockSite3.Dock = System.Windows.Forms.DockStyle.Top;
            this.dockSite3.Name = "dockSite3";
            this.dockSite3.Size = new System.Drawing.Size(1100, 0);
            this.dockSite5.Dock = System.Windows.Forms.DockStyle.Left;
            this.dockSite5.Name = "dockSite5";
            this.dockSite5.Size = new System.Drawing.Size(0, 600);
            this.dockSite6.Dock = System.Windows.Forms.DockStyle.Right;
            this.dockSite6.Name = "dockSite6";
            this.dockSite6.Size = new System.Drawing.Size(0, 600);
            this.dockSite8.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.dockSite8.Name = "dockSite8";
            this.dockSite8.Size = new System.Drawing.Size(1100, 0);
            this.dockSite9.Dock = System.Windows.Forms.DockStyle.Top;
            this.dockSite9.Name = "dockSite9";
            this.dockSite9.Size = new System.Drawing.Size(1100, 0);
            // 
            // warningBox1
            // 
            this.warningBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.warningBox1.Name = "warningBox1";
            this.warningBox1.OptionsText = "Options ...";
            this.warningBox1.Size = new System.Drawing.Size(600, 30);
            this.warningBox1.Visible = false;
            this.warningBox1.OptionsClick += new System.EventHandler(this.warningBox1_OptionsClick);
            this.warningBox1.CloseClick += new System.EventHandler(this.warningBox1_CloseClick);
            // 
            // chartDesignCurve
            // 
            this.chartDesignCurve.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chartDesignCurve.Name = "chartDesignCurve";
            this.chartDesignCurve.ShowTooltip += new C1.Win.C1Chart.ShowTooltipEventHandler(this.chartDesignCurve_ShowTooltip);
            this.chartDesignCurve.Transform += new C1.Win.C1Chart.TransformEventHandler(this.chartDesignCurve_Transform);
            this.chartDesignCurve.Paint += new System.Windows.Forms.PaintEventHandler(this.chartDesignCurve_Paint);
            this.chartDesignCurve.DoubleClick += new System.EventHandler(this.chartDesignCurve_DoubleClick);
            this.chartDesignCurve.Resize += new System.EventHandler(this.chartDesignCurve_Resize);
            // 
            // FormDesignCurves
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1100, 720);
            this.Controls.Add(this.chartDesignCurve);
            this.Controls.Add(this.warningBox1);
            this.Controls.Add(this.dockSite9);
            this.Controls.Add(this.dockSite2);
            this.Controls.Add(this.dockSite1);
            this.Controls.Add(this.dockSite3);
            this.Controls.Add(this.dockSite4);
            this.Controls.Add(this.dockSite5);
            this.Controls.Add(this.dockSite6);
            this.Controls.Add(this.dockSite7);
            this.Controls.Add(this.dockSite8);
            this.Name = "FormDesignCurves";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Argon Design Curve";
            this.Activated += new System.EventHandler(this.FormCurveFit_Activated);
            this.Deactivate += new System.EventHandler(this.FormCurveFit_Deactivate);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormCurveFit_FormClosing);
            this.Load += new System.EventHandler(this.FormDesignCurve_Load);
            this.Shown += new System.EventHandler(this.FormCurveFit_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.nudCurveFitNumerator)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudCurveFitDenominator)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudCurveFitMaxTerms)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
