namespace Argon.UserControls
{
  partial class UserControlBatchProcess
  {
    private System.ComponentModel.IContainer components;
    private DevComponents.DotNetBar.DotNetBarManager dotNetBarManager1;
    private DevComponents.DotNetBar.DockSite dockSite4;
    private DevComponents.DotNetBar.DockSite dockSite9;
    private DevComponents.DotNetBar.Bar zbarHazardAssessment;
    private DevComponents.DotNetBar.PanelDockContainer panelDockContainer1;
    private DevComponents.DotNetBar.Bar zbarInputSystem2;
    private DevComponents.DotNetBar.PanelDockContainer panelDockContainer3;
    private DevComponents.DotNetBar.DockContainerItem dockContainerSystem2;
    private DevComponents.DotNetBar.Bar zbarResultsIndividual;
    private DevComponents.DotNetBar.DockSite dockSite1;
    private DevComponents.DotNetBar.DockSite dockSite2;
    private DevComponents.DotNetBar.DockSite dockSite3;
    private DevComponents.DotNetBar.DockSite dockSite5;
    private DevComponents.DotNetBar.DockSite dockSite6;
    private DevComponents.DotNetBar.DockSite dockSite7;
    private DevComponents.DotNetBar.DockSite dockSite8;
    private DevComponents.DotNetBar.StyleManager styleManager1;
    private System.Windows.Forms.OpenFileDialog openFileDialog1;
    private DevComponents.DotNetBar.PanelDockContainer panelDockContainer6;
    private DevComponents.DotNetBar.PanelDockContainer panelDockContainer7;
    private DevComponents.DotNetBar.DockContainerItem dockContainerIndividual;
    private DevComponents.DotNetBar.DockContainerItem dockContainerSocietal;
    private UserControlRiskRegionIndividual userControlRiskRegion1;
    private DevComponents.DotNetBar.LabelX labelIndividualDerivedRisk;
    private DevComponents.DotNetBar.DockContainerItem dockContainerSystem4;
    private System.Windows.Forms.ContextMenuStrip contextMenuHazardAssessment;
    private System.Windows.Forms.ToolStripMenuItem addNewHazardAssessmentToolStripMenuItem;
    private DevComponents.DotNetBar.DockContainerItem dockContainerHazardAssessment1;
    private DevComponents.DotNetBar.Bar zbarMenu;
    private DevComponents.DotNetBar.ButtonItem buttonFile;
    private DevComponents.DotNetBar.ButtonItem buttonItemOpen;
    private DevComponents.DotNetBar.ButtonItem buttonItemSave;
    private DevComponents.DotNetBar.ButtonItem buttonItemExit;
    private DevComponents.DotNetBar.ButtonItem buttonItem1;
    private DevComponents.DotNetBar.ButtonItem buttonItemProcess;
    private DevComponents.DotNetBar.Bar zbarToolbar;
    private DevComponents.DotNetBar.ButtonItem buttonItemRunAnalysis;
    private DevComponents.DotNetBar.DockContainerItem dockContainerSystem3;
    private DevComponents.DotNetBar.PanelDockContainer panelDockContainer5;
    private Argon.UserControls.BatchProcessing.UserControlVoltageSystem userControlVoltageSystem2;
    private UserControlRiskRegionSocietal userControlRiskRegionSocietal1;
    private DevComponents.DotNetBar.LabelX labelIndividualSelectedHSNum;
    private System.Windows.Forms.Label label2;
    private DevComponents.DotNetBar.LabelX labelIndividualSelectedHAName;
    private System.Windows.Forms.Label label1;
    private DevComponents.DotNetBar.Bar zbarResultsSocietal;
    private System.Windows.Forms.Label label25;
    private System.Windows.Forms.Label label26;
    private System.Windows.Forms.TextBox txtIndividualSelectedHAPfat;
    private System.Windows.Forms.Label labelProbabilityFatalityEquals;
    private DevComponents.DotNetBar.ButtonItem buttonItemNew;
    private DevComponents.DotNetBar.ButtonItem buttonItem4;
    private DevComponents.DotNetBar.Bar zbarInputSystem1;
    private DevComponents.DotNetBar.PanelDockContainer panelDockContainer2;
    private DevComponents.DotNetBar.DockContainerItem dockContainerSystem1;
    private Argon.UserControls.BatchProcessing.UserControlVoltageSystem userControlVoltageSystem1;
    private DevComponents.DotNetBar.ButtonItem buttonItemSaveAs;
    private System.Windows.Forms.Panel panel1;
    private DevComponents.DotNetBar.Controls.WarningBox warningBoxIndividual;
    private DevComponents.DotNetBar.Controls.WarningBox warningBoxSocietal;
    private DevComponents.DotNetBar.ButtonItem buttonItemRecentFileList;
    private DevComponents.DotNetBar.ButtonItem buttonItem5;
    private Argon.UserControls.BatchProcessing.UserControlHazardAssessment userControlHazardAssessment1;
    private DevComponents.DotNetBar.ButtonItem buttonItem6;
    private DevComponents.DotNetBar.LabelItem labelItem1;
    private DevComponents.DotNetBar.LabelItem labelTimeBaseMode;
    private DevComponents.DotNetBar.ButtonItem buttonItem2;
    private DevComponents.DotNetBar.ButtonItem buttonItemNewUniform;
    private DevComponents.DotNetBar.ButtonItem buttonItemNewGathering;
    private DevComponents.DotNetBar.ButtonItem buttonItem3;
    private DevComponents.DotNetBar.ButtonItem buttonItemNewUniformFromTemplate;
    private DevComponents.DotNetBar.ButtonItem buttonItemNewUniformBlank;
    private DevComponents.DotNetBar.ButtonItem buttonItemNewGatheringFromTemplate;
    private DevComponents.DotNetBar.ButtonItem buttonItemNewGatheringBlank;
    private DevComponents.DotNetBar.ButtonItem buttonGenerateReport;

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControlBatchProcess));
      this.dotNetBarManager1 = new DevComponents.DotNetBar.DotNetBarManager(this.components);
      this.dockSite4 = new DevComponents.DotNetBar.DockSite();
      this.dockSite9 = new DevComponents.DotNetBar.DockSite();
      this.zbarHazardAssessment = new DevComponents.DotNetBar.Bar();
      this.panelDockContainer1 = new DevComponents.DotNetBar.PanelDockContainer();
      this.userControlHazardAssessment1 = new Argon.UserControls.BatchProcessing.UserControlHazardAssessment();
      this.dockContainerHazardAssessment1 = new DevComponents.DotNetBar.DockContainerItem();
      this.zbarInputSystem2 = new DevComponents.DotNetBar.Bar();
      this.panelDockContainer3 = new DevComponents.DotNetBar.PanelDockContainer();
      this.userControlVoltageSystem2 = new Argon.UserControls.BatchProcessing.UserControlVoltageSystem();
      this.dockContainerSystem2 = new DevComponents.DotNetBar.DockContainerItem();
      this.zbarResultsIndividual = new DevComponents.DotNetBar.Bar();
      this.panelDockContainer6 = new DevComponents.DotNetBar.PanelDockContainer();
      this.panel1 = new System.Windows.Forms.Panel();
      this.txtIndividualSelectedHAPfat = new System.Windows.Forms.TextBox();
      this.labelIndividualDerivedRisk = new DevComponents.DotNetBar.LabelX();
      this.labelProbabilityFatalityEquals = new System.Windows.Forms.Label();
      this.userControlRiskRegion1 = new UserControlRiskRegionIndividual();
      this.label25 = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.label26 = new System.Windows.Forms.Label();
      this.labelIndividualSelectedHAName = new DevComponents.DotNetBar.LabelX();
      this.labelIndividualSelectedHSNum = new DevComponents.DotNetBar.LabelX();
      this.label2 = new System.Windows.Forms.Label();
      this.warningBoxIndividual = new DevComponents.DotNetBar.Controls.WarningBox();
      this.dockContainerIndividual = new DevComponents.DotNetBar.DockContainerItem();
      this.zbarResultsSocietal = new DevComponents.DotNetBar.Bar();
      this.panelDockContainer7 = new DevComponents.DotNetBar.PanelDockContainer();
      this.userControlRiskRegionSocietal1 = new UserControlRiskRegionSocietal();
      this.warningBoxSocietal = new DevComponents.DotNetBar.Controls.WarningBox();
      this.dockContainerSocietal = new DevComponents.DotNetBar.DockContainerItem();
      this.zbarInputSystem1 = new DevComponents.DotNetBar.Bar();
      this.panelDockContainer2 = new DevComponents.DotNetBar.PanelDockContainer();
      this.userControlVoltageSystem1 = new Argon.UserControls.BatchProcessing.UserControlVoltageSystem();
      this.dockContainerSystem1 = new DevComponents.DotNetBar.DockContainerItem();
      this.dockSite1 = new DevComponents.DotNetBar.DockSite();
      this.dockSite2 = new DevComponents.DotNetBar.DockSite();
      this.dockSite8 = new DevComponents.DotNetBar.DockSite();
      this.dockSite5 = new DevComponents.DotNetBar.DockSite();
      this.dockSite6 = new DevComponents.DotNetBar.DockSite();
      this.dockSite7 = new DevComponents.DotNetBar.DockSite();
      this.zbarToolbar = new DevComponents.DotNetBar.Bar();
      this.buttonItemRunAnalysis = new DevComponents.DotNetBar.ButtonItem();
      this.buttonGenerateReport = new DevComponents.DotNetBar.ButtonItem();
      this.labelItem1 = new DevComponents.DotNetBar.LabelItem();
      this.labelTimeBaseMode = new DevComponents.DotNetBar.LabelItem();
      this.zbarMenu = new DevComponents.DotNetBar.Bar();
      this.buttonFile = new DevComponents.DotNetBar.ButtonItem();
      this.buttonItemNew = new DevComponents.DotNetBar.ButtonItem();
      this.buttonItemNewUniform = new DevComponents.DotNetBar.ButtonItem();
      this.buttonItemNewUniformFromTemplate = new DevComponents.DotNetBar.ButtonItem();
      this.buttonItemNewUniformBlank = new DevComponents.DotNetBar.ButtonItem();
      this.buttonItemNewGathering = new DevComponents.DotNetBar.ButtonItem();
      this.buttonItemNewGatheringFromTemplate = new DevComponents.DotNetBar.ButtonItem();
      this.buttonItemNewGatheringBlank = new DevComponents.DotNetBar.ButtonItem();
      this.buttonItemOpen = new DevComponents.DotNetBar.ButtonItem();
      this.buttonItemSave = new DevComponents.DotNetBar.ButtonItem();
      this.buttonItemSaveAs = new DevComponents.DotNetBar.ButtonItem();
      this.buttonItemRecentFileList = new DevComponents.DotNetBar.ButtonItem();
      this.buttonItem5 = new DevComponents.DotNetBar.ButtonItem();
      this.buttonItemExit = new DevComponents.DotNetBar.ButtonItem();
      this.buttonItem4 = new DevComponents.DotNetBar.ButtonItem();
      this.buttonItem6 = new DevComponents.DotNetBar.ButtonItem();
      this.buttonItem3 = new DevComponents.DotNetBar.ButtonItem();
      this.buttonItem2 = new DevComponents.DotNetBar.ButtonItem();
      this.buttonItem1 = new DevComponents.DotNetBar.ButtonItem();
      this.buttonItemProcess = new DevComponents.DotNetBar.ButtonItem();
      this.dockSite3 = new DevComponents.DotNetBar.DockSite();
      this.dockContainerSystem4 = new DevComponents.DotNetBar.DockContainerItem();
      this.contextMenuHazardAssessment = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.addNewHazardAssessmentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.styleManager1 = new DevComponents.DotNetBar.StyleManager(this.components);
      this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
      this.dockContainerSystem3 = new DevComponents.DotNetBar.DockContainerItem();
      this.panelDockContainer5 = new DevComponents.DotNetBar.PanelDockContainer();
      this.dockSite9.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.zbarHazardAssessment)).BeginInit();
      this.zbarHazardAssessment.SuspendLayout();
      this.panelDockContainer1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.zbarInputSystem2)).BeginInit();
      this.zbarInputSystem2.SuspendLayout();
      this.panelDockContainer3.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.zbarResultsIndividual)).BeginInit();
      this.zbarResultsIndividual.SuspendLayout();
      this.panelDockContainer6.SuspendLayout();
      this.panel1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.zbarResultsSocietal)).BeginInit();
      this.zbarResultsSocietal.SuspendLayout();
      this.panelDockContainer7.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.zbarInputSystem1)).BeginInit();
      this.zbarInputSystem1.SuspendLayout();
      this.panelDockContainer2.SuspendLayout();
      this.dockSite7.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.zbarToolbar)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.zbarMenu)).BeginInit();
      this.contextMenuHazardAssessment.SuspendLayout();
      this.SuspendLayout();
      // 
      // dotNetBarManager1
      // 
      this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.F1);
      this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlC);
      this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlA);
      this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlV);
      this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlX);
      this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlZ);
      this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlY);
      this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.Del);
      this.dotNetBarManager1.AutoDispatchShortcuts.Add(DevComponents.DotNetBar.eShortcut.Ins);
      this.dotNetBarManager1.BottomDockSite = this.dockSite4;
      this.dotNetBarManager1.EnableFullSizeDock = false;
      this.dotNetBarManager1.FillDockSite = this.dockSite9;
      this.dotNetBarManager1.LeftDockSite = this.dockSite1;
      this.dotNetBarManager1.LicenseKey = "<DOTNETBAR-LICENSE-KEY>";
      this.dotNetBarManager1.ParentForm = null;
      this.dotNetBarManager1.ParentUserControl = this;
      this.dotNetBarManager1.RightDockSite = this.dockSite2;
      this.dotNetBarManager1.ShowCustomizeContextMenu = false;
      this.dotNetBarManager1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
      this.dotNetBarManager1.ToolbarBottomDockSite = this.dockSite8;
      this.dotNetBarManager1.ToolbarLeftDockSite = this.dockSite5;
      this.dotNetBarManager1.ToolbarRightDockSite = this.dockSite6;
      this.dotNetBarManager1.ToolbarTopDockSite = this.dockSite7;
      this.dotNetBarManager1.TopDockSite = this.dockSite3;
      this.dotNetBarManager1.UseGlobalColorScheme = true;
      this.dotNetBarManager1.ActiveDockContainerChanged += new DevComponents.DotNetBar.ActiveDockContainerChangedEventHandler(this.dotNetBarManager1_ActiveDockContainerChanged);
      // 
      // dockSite4
      // 
      this.dockSite4.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
      this.dockSite4.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.dockSite4.DocumentDockContainer = new DevComponents.DotNetBar.DocumentDockContainer();
      this.dockSite4.Location = new System.Drawing.Point(0, 889);
      this.dockSite4.Name = "dockSite4";
      this.dockSite4.Size = new System.Drawing.Size(1276, 0);
      this.dockSite4.TabIndex = 3;
      this.dockSite4.TabStop = false;
      // 
      // dockSite9
      // 
      this.dockSite9.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
      this.dockSite9.Controls.Add(this.zbarHazardAssessment);
      this.dockSite9.Controls.Add(this.zbarInputSystem2);
      this.dockSite9.Controls.Add(this.zbarResultsIndividual);
      this.dockSite9.Controls.Add(this.zbarResultsSocietal);
      this.dockSite9.Controls.Add(this.zbarInputSystem1);
      this.dockSite9.Dock = System.Windows.Forms.DockStyle.Fill;
      this.dockSite9.DocumentDockContainer = new DevComponents.DotNetBar.DocumentDockContainer(new DevComponents.DotNetBar.DocumentBaseContainer[] {
            ((DevComponents.DotNetBar.DocumentBaseContainer)(new DevComponents.DotNetBar.DocumentBarContainer(this.zbarHazardAssessment, 1276, 192))),
            ((DevComponents.DotNetBar.DocumentBaseContainer)(new DevComponents.DotNetBar.DocumentDockContainer(new DevComponents.DotNetBar.DocumentBaseContainer[] {
                        ((DevComponents.DotNetBar.DocumentBaseContainer)(new DevComponents.DotNetBar.DocumentDockContainer(new DevComponents.DotNetBar.DocumentBaseContainer[] {
                                    ((DevComponents.DotNetBar.DocumentBaseContainer)(new DevComponents.DotNetBar.DocumentBarContainer(this.zbarInputSystem1, 636, 107))),
                                    ((DevComponents.DotNetBar.DocumentBaseContainer)(new DevComponents.DotNetBar.DocumentBarContainer(this.zbarInputSystem2, 636, 463)))}, DevComponents.DotNetBar.eOrientation.Vertical))),
                        ((DevComponents.DotNetBar.DocumentBaseContainer)(new DevComponents.DotNetBar.DocumentDockContainer(new DevComponents.DotNetBar.DocumentBaseContainer[] {
                                    ((DevComponents.DotNetBar.DocumentBaseContainer)(new DevComponents.DotNetBar.DocumentBarContainer(this.zbarResultsIndividual, 637, 251))),
                                    ((DevComponents.DotNetBar.DocumentBaseContainer)(new DevComponents.DotNetBar.DocumentBarContainer(this.zbarResultsSocietal, 637, 319)))}, DevComponents.DotNetBar.eOrientation.Vertical)))}, DevComponents.DotNetBar.eOrientation.Horizontal)))}, DevComponents.DotNetBar.eOrientation.Vertical);
      this.dockSite9.Location = new System.Drawing.Point(0, 51);
      this.dockSite9.Name = "dockSite9";
      this.dockSite9.Size = new System.Drawing.Size(1276, 838);
      this.dockSite9.TabIndex = 8;
      this.dockSite9.TabStop = false;
      // 
      // zbarHazardAssessment
      // 
      this.zbarHazardAssessment.AccessibleDescription = "DotNetBar Bar (zbarHazardAssessment)";
      this.zbarHazardAssessment.AccessibleName = "DotNetBar Bar";
      this.zbarHazardAssessment.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
      this.zbarHazardAssessment.AlwaysDisplayDockTab = true;
      this.zbarHazardAssessment.CanCustomize = false;
      this.zbarHazardAssessment.CanDockBottom = false;
      this.zbarHazardAssessment.CanDockDocument = true;
      this.zbarHazardAssessment.CanDockLeft = false;
      this.zbarHazardAssessment.CanDockRight = false;
      this.zbarHazardAssessment.CanDockTop = false;
      this.zbarHazardAssessment.CanUndock = false;
      this.zbarHazardAssessment.Controls.Add(this.panelDockContainer1);
      this.zbarHazardAssessment.DockTabAlignment = DevComponents.DotNetBar.eTabStripAlignment.Top;
      this.zbarHazardAssessment.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.zbarHazardAssessment.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.dockContainerHazardAssessment1});
      this.zbarHazardAssessment.LayoutType = DevComponents.DotNetBar.eLayoutType.DockContainer;
      this.zbarHazardAssessment.Location = new System.Drawing.Point(0, 0);
      this.zbarHazardAssessment.Name = "zbarHazardAssessment";
      this.zbarHazardAssessment.SelectedDockTab = 0;
      this.zbarHazardAssessment.Size = new System.Drawing.Size(1276, 262);
      this.zbarHazardAssessment.Stretch = true;
      this.zbarHazardAssessment.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
      this.zbarHazardAssessment.TabIndex = 0;
      this.zbarHazardAssessment.TabStop = false;
      this.zbarHazardAssessment.Visible = false;
      this.zbarHazardAssessment.WrapItemsDock = true;
      // 
      // panelDockContainer1
      // 
      this.panelDockContainer1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
      this.panelDockContainer1.Controls.Add(this.userControlHazardAssessment1);
      this.panelDockContainer1.DisabledBackColor = System.Drawing.Color.Empty;
      this.panelDockContainer1.Location = new System.Drawing.Point(3, 28);
      this.panelDockContainer1.Name = "panelDockContainer1";
      this.panelDockContainer1.Size = new System.Drawing.Size(1270, 231);
      this.panelDockContainer1.Style.Alignment = System.Drawing.StringAlignment.Center;
      this.panelDockContainer1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground;
      this.panelDockContainer1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
      this.panelDockContainer1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
      this.panelDockContainer1.Style.GradientAngle = 90;
      this.panelDockContainer1.TabIndex = 0;
      // 
      // userControlHazardAssessment1
      // 
      this.userControlHazardAssessment1.AutoSize = true;
      this.userControlHazardAssessment1.CheckForChangedInputDataStudy = null;
      this.userControlHazardAssessment1.CheckForChangedInputDataTemplate = null;
      this.userControlHazardAssessment1.CheckForValidInput = null;
      this.userControlHazardAssessment1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.userControlHazardAssessment1.Location = new System.Drawing.Point(0, 0);
      this.userControlHazardAssessment1.Name = "userControlHazardAssessment1";
      this.userControlHazardAssessment1.Size = new System.Drawing.Size(1270, 231);
      this.userControlHazardAssessment1.TabIndex = 0;
      this.userControlHazardAssessment1.UpdateCellBackgroundOnChange = false;
      this.userControlHazardAssessment1.UpdateNumHazardScenarios = null;
      this.userControlHazardAssessment1.Load += new System.EventHandler(this.userControlHazardAssessment1_Load);
      // 
      // dockContainerHazardAssessment1
      // 
      this.dockContainerHazardAssessment1.Control = this.panelDockContainer1;
      this.dockContainerHazardAssessment1.Icon = ((System.Drawing.Icon)(resources.GetObject("dockContainerHazardAssessment1.Icon")));
      this.dockContainerHazardAssessment1.Name = "dockContainerHazardAssessment1";
      this.dockContainerHazardAssessment1.Tag = "userControlHazardAssessment1";
      this.dockContainerHazardAssessment1.Text = "Risk Assessment 1";
      // 
      // zbarInputSystem2
      // 
      this.zbarInputSystem2.AccessibleDescription = "DotNetBar Bar (zbarInputSystem2)";
      this.zbarInputSystem2.AccessibleName = "DotNetBar Bar";
      this.zbarInputSystem2.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
      this.zbarInputSystem2.AlwaysDisplayDockTab = true;
      this.zbarInputSystem2.CanDockBottom = false;
      this.zbarInputSystem2.CanDockDocument = true;
      this.zbarInputSystem2.CanDockLeft = false;
      this.zbarInputSystem2.CanDockRight = false;
      this.zbarInputSystem2.CanDockTop = false;
      this.zbarInputSystem2.CanMove = false;
      this.zbarInputSystem2.CanUndock = false;
      this.zbarInputSystem2.Controls.Add(this.panelDockContainer3);
      this.zbarInputSystem2.DockTabAlignment = DevComponents.DotNetBar.eTabStripAlignment.Top;
      this.zbarInputSystem2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.zbarInputSystem2.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.dockContainerSystem2});
      this.zbarInputSystem2.LayoutType = DevComponents.DotNetBar.eLayoutType.DockContainer;
      this.zbarInputSystem2.Location = new System.Drawing.Point(0, 375);
      this.zbarInputSystem2.Name = "zbarInputSystem2";
      this.zbarInputSystem2.SelectedDockTab = 0;
      this.zbarInputSystem2.Size = new System.Drawing.Size(636, 463);
      this.zbarInputSystem2.Stretch = true;
      this.zbarInputSystem2.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
      this.zbarInputSystem2.TabIndex = 1;
      this.zbarInputSystem2.TabStop = false;
      this.zbarInputSystem2.Visible = false;
      // 
      // panelDockContainer3
      // 
      this.panelDockContainer3.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
      this.panelDockContainer3.Controls.Add(this.userControlVoltageSystem2);
      this.panelDockContainer3.DisabledBackColor = System.Drawing.Color.Empty;
      this.panelDockContainer3.Location = new System.Drawing.Point(3, 28);
      this.panelDockContainer3.Name = "panelDockContainer3";
      this.panelDockContainer3.Size = new System.Drawing.Size(630, 432);
      this.panelDockContainer3.Style.Alignment = System.Drawing.StringAlignment.Center;
      this.panelDockContainer3.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground;
      this.panelDockContainer3.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
      this.panelDockContainer3.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
      this.panelDockContainer3.Style.GradientAngle = 90;
      this.panelDockContainer3.TabIndex = 2;
      // 
      // userControlVoltageSystem2
      // 
      this.userControlVoltageSystem2.BatchProcessor = null;
      this.userControlVoltageSystem2.CheckForChangedInputData = null;
      this.userControlVoltageSystem2.CheckForValidInput = null;
      this.userControlVoltageSystem2.Dock = System.Windows.Forms.DockStyle.Fill;
      this.userControlVoltageSystem2.Location = new System.Drawing.Point(0, 0);
      this.userControlVoltageSystem2.Name = "userControlVoltageSystem2";
      this.userControlVoltageSystem2.Size = new System.Drawing.Size(630, 432);
      this.userControlVoltageSystem2.TabIndex = 0;
      this.userControlVoltageSystem2.UpdateCellBackgroundOnChange = false;
      this.userControlVoltageSystem2.VoltageSystem = null;
      // 
      // dockContainerSystem2
      // 
      this.dockContainerSystem2.Control = this.panelDockContainer3;
      this.dockContainerSystem2.Image = global::Argon.Properties.Resources.lightning;
      this.dockContainerSystem2.Name = "dockContainerSystem2";
      this.dockContainerSystem2.Text = "11kV System";
      // 
      // zbarResultsIndividual
      // 
      this.zbarResultsIndividual.AccessibleDescription = "DotNetBar Bar (zbarResultsIndividual)";
      this.zbarResultsIndividual.AccessibleName = "DotNetBar Bar";
      this.zbarResultsIndividual.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
      this.zbarResultsIndividual.AlwaysDisplayDockTab = true;
      this.zbarResultsIndividual.CanDockBottom = false;
      this.zbarResultsIndividual.CanDockDocument = true;
      this.zbarResultsIndividual.CanDockLeft = false;
      this.zbarResultsIndividual.CanDockRight = false;
      this.zbarResultsIndividual.CanDockTop = false;
      this.zbarResultsIndividual.CanMove = false;
      this.zbarResultsIndividual.CanUndock = false;
      this.zbarResultsIndividual.Controls.Add(this.panelDockContainer6);
      this.zbarResultsIndividual.DockTabAlignment = DevComponents.DotNetBar.eTabStripAlignment.Top;
      this.zbarResultsIndividual.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.zbarResultsIndividual.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.dockContainerIndividual});
      this.zbarResultsIndividual.LayoutType = DevComponents.DotNetBar.eLayoutType.DockContainer;
      this.zbarResultsIndividual.Location = new System.Drawing.Point(639, 265);
      this.zbarResultsIndividual.Name = "zbarResultsIndividual";
      this.zbarResultsIndividual.SelectedDockTab = 0;
      this.zbarResultsIndividual.Size = new System.Drawing.Size(637, 251);
      this.zbarResultsIndividual.Stretch = true;
      this.zbarResultsIndividual.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
      this.zbarResultsIndividual.TabIndex = 2;
      this.zbarResultsIndividual.TabStop = false;
      this.zbarResultsIndividual.Visible = false;
      // 
      // panelDockContainer6
      // 
      this.panelDockContainer6.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
      this.panelDockContainer6.Controls.Add(this.panel1);
      this.panelDockContainer6.Controls.Add(this.warningBoxIndividual);
      this.panelDockContainer6.DisabledBackColor = System.Drawing.Color.Empty;
      this.panelDockContainer6.Location = new System.Drawing.Point(3, 28);
      this.panelDockContainer6.Name = "panelDockContainer6";
      this.panelDockContainer6.Size = new System.Drawing.Size(631, 220);
      this.panelDockContainer6.Style.Alignment = System.Drawing.StringAlignment.Center;
      this.panelDockContainer6.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground;
      this.panelDockContainer6.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
      this.panelDockContainer6.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
      this.panelDockContainer6.Style.GradientAngle = 90;
      this.panelDockContainer6.TabIndex = 6;
      // 
      // panel1
      // 
      this.panel1.BackColor = System.Drawing.Color.White;
      this.panel1.Controls.Add(this.txtIndividualSelectedHAPfat);
      this.panel1.Controls.Add(this.labelIndividualDerivedRisk);
      this.panel1.Controls.Add(this.labelProbabilityFatalityEquals);
      this.panel1.Controls.Add(this.userControlRiskRegion1);
      this.panel1.Controls.Add(this.label25);
      this.panel1.Controls.Add(this.label1);
      this.panel1.Controls.Add(this.label26);
      this.panel1.Controls.Add(this.labelIndividualSelectedHAName);
      this.panel1.Controls.Add(this.labelIndividualSelectedHSNum);
      this.panel1.Controls.Add(this.label2);
      this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panel1.Location = new System.Drawing.Point(0, 33);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(631, 187);
      this.panel1.TabIndex = 130;
      // 
      // txtIndividualSelectedHAPfat
      // 
      this.txtIndividualSelectedHAPfat.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.txtIndividualSelectedHAPfat.Location = new System.Drawing.Point(516, 17);
      this.txtIndividualSelectedHAPfat.Name = "txtIndividualSelectedHAPfat";
      this.txtIndividualSelectedHAPfat.ReadOnly = true;
      this.txtIndividualSelectedHAPfat.Size = new System.Drawing.Size(67, 20);
      this.txtIndividualSelectedHAPfat.TabIndex = 128;
      this.txtIndividualSelectedHAPfat.TabStop = false;
      // 
      // labelIndividualDerivedRisk
      // 
      this.labelIndividualDerivedRisk.BackColor = System.Drawing.Color.Transparent;
      this.labelIndividualDerivedRisk.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.labelIndividualDerivedRisk.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.labelIndividualDerivedRisk.ForeColor = System.Drawing.Color.Black;
      this.labelIndividualDerivedRisk.Location = new System.Drawing.Point(232, 43);
      this.labelIndividualDerivedRisk.Name = "labelIndividualDerivedRisk";
      this.labelIndividualDerivedRisk.Size = new System.Drawing.Size(180, 23);
      this.labelIndividualDerivedRisk.TabIndex = 5;
      this.labelIndividualDerivedRisk.Text = "Derived RISK Region";
      // 
      // labelProbabilityFatalityEquals
      // 
      this.labelProbabilityFatalityEquals.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.labelProbabilityFatalityEquals.AutoSize = true;
      this.labelProbabilityFatalityEquals.BackColor = System.Drawing.Color.Transparent;
      this.labelProbabilityFatalityEquals.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.labelProbabilityFatalityEquals.Location = new System.Drawing.Point(494, 16);
      this.labelProbabilityFatalityEquals.Name = "labelProbabilityFatalityEquals";
      this.labelProbabilityFatalityEquals.Size = new System.Drawing.Size(18, 20);
      this.labelProbabilityFatalityEquals.TabIndex = 129;
      this.labelProbabilityFatalityEquals.Text = "=";
      // 
      // userControlRiskRegion1
      // 
      this.userControlRiskRegion1.AllowHighlighting = false;
      this.userControlRiskRegion1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.userControlRiskRegion1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.userControlRiskRegion1.Location = new System.Drawing.Point(10, 69);
      this.userControlRiskRegion1.Name = "userControlRiskRegion1";
      this.userControlRiskRegion1.Size = new System.Drawing.Size(608, 93);
      this.userControlRiskRegion1.TabIndex = 6;
      // 
      // label25
      // 
      this.label25.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.label25.AutoSize = true;
      this.label25.BackColor = System.Drawing.Color.Transparent;
      this.label25.Location = new System.Drawing.Point(454, 25);
      this.label25.Name = "label25";
      this.label25.Size = new System.Drawing.Size(37, 13);
      this.label25.TabIndex = 13;
      this.label25.Text = "fatality";
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.BackColor = System.Drawing.Color.Transparent;
      this.label1.Location = new System.Drawing.Point(18, 6);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(124, 13);
      this.label1.TabIndex = 7;
      this.label1.Text = "Risk Assessment Name :";
      // 
      // label26
      // 
      this.label26.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.label26.AutoSize = true;
      this.label26.BackColor = System.Drawing.Color.Transparent;
      this.label26.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.label26.Location = new System.Drawing.Point(443, 9);
      this.label26.Name = "label26";
      this.label26.Size = new System.Drawing.Size(29, 29);
      this.label26.TabIndex = 12;
      this.label26.Text = "P";
      // 
      // labelIndividualSelectedHAName
      // 
      this.labelIndividualSelectedHAName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.labelIndividualSelectedHAName.BackColor = System.Drawing.Color.Transparent;
      this.labelIndividualSelectedHAName.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.labelIndividualSelectedHAName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.labelIndividualSelectedHAName.Location = new System.Drawing.Point(148, 3);
      this.labelIndividualSelectedHAName.Name = "labelIndividualSelectedHAName";
      this.labelIndividualSelectedHAName.Size = new System.Drawing.Size(289, 18);
      this.labelIndividualSelectedHAName.TabIndex = 8;
      this.labelIndividualSelectedHAName.Text = "labelX1";
      // 
      // labelIndividualSelectedHSNum
      // 
      this.labelIndividualSelectedHSNum.BackColor = System.Drawing.Color.Transparent;
      this.labelIndividualSelectedHSNum.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
      this.labelIndividualSelectedHSNum.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.labelIndividualSelectedHSNum.Location = new System.Drawing.Point(148, 25);
      this.labelIndividualSelectedHSNum.Name = "labelIndividualSelectedHSNum";
      this.labelIndividualSelectedHSNum.Size = new System.Drawing.Size(96, 18);
      this.labelIndividualSelectedHSNum.TabIndex = 10;
      this.labelIndividualSelectedHSNum.Text = "labelX2";
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.BackColor = System.Drawing.Color.Transparent;
      this.label2.Location = new System.Drawing.Point(23, 28);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(119, 13);
      this.label2.TabIndex = 9;
      this.label2.Text = "No. of Contact Profiles :";
      // 
      // warningBoxIndividual
      // 
      this.warningBoxIndividual.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
      this.warningBoxIndividual.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.warningBoxIndividual.CloseButtonVisible = false;
      this.warningBoxIndividual.Dock = System.Windows.Forms.DockStyle.Top;
      this.warningBoxIndividual.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.warningBoxIndividual.Image = ((System.Drawing.Image)(resources.GetObject("warningBoxIndividual.Image")));
      this.warningBoxIndividual.Location = new System.Drawing.Point(0, 0);
      this.warningBoxIndividual.Name = "warningBoxIndividual";
      this.warningBoxIndividual.OptionsButtonVisible = false;
      this.warningBoxIndividual.Size = new System.Drawing.Size(631, 33);
      this.warningBoxIndividual.TabIndex = 131;
      this.warningBoxIndividual.Text = "<b>Input Changes Detected</b> <i>Run Analysis</i> to update derived RISK region";
      this.warningBoxIndividual.Visible = false;
      // 
      // dockContainerIndividual
      // 
      this.dockContainerIndividual.Control = this.panelDockContainer6;
      this.dockContainerIndividual.Icon = ((System.Drawing.Icon)(resources.GetObject("dockContainerIndividual.Icon")));
      this.dockContainerIndividual.Name = "dockContainerIndividual";
      this.dockContainerIndividual.Text = "Individual Analysis";
      // 
      // zbarResultsSocietal
      // 
      this.zbarResultsSocietal.AccessibleDescription = "DotNetBar Bar (zbarResultsSocietal)";
      this.zbarResultsSocietal.AccessibleName = "DotNetBar Bar";
      this.zbarResultsSocietal.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
      this.zbarResultsSocietal.AlwaysDisplayDockTab = true;
      this.zbarResultsSocietal.CanDockBottom = false;
      this.zbarResultsSocietal.CanDockDocument = true;
      this.zbarResultsSocietal.CanDockLeft = false;
      this.zbarResultsSocietal.CanDockRight = false;
      this.zbarResultsSocietal.CanDockTop = false;
      this.zbarResultsSocietal.CanMove = false;
      this.zbarResultsSocietal.CanUndock = false;
      this.zbarResultsSocietal.Controls.Add(this.panelDockContainer7);
      this.zbarResultsSocietal.DockTabAlignment = DevComponents.DotNetBar.eTabStripAlignment.Top;
      this.zbarResultsSocietal.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.zbarResultsSocietal.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.dockContainerSocietal});
      this.zbarResultsSocietal.LayoutType = DevComponents.DotNetBar.eLayoutType.DockContainer;
      this.zbarResultsSocietal.Location = new System.Drawing.Point(639, 519);
      this.zbarResultsSocietal.Name = "zbarResultsSocietal";
      this.zbarResultsSocietal.SelectedDockTab = 0;
      this.zbarResultsSocietal.Size = new System.Drawing.Size(637, 319);
      this.zbarResultsSocietal.Stretch = true;
      this.zbarResultsSocietal.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
      this.zbarResultsSocietal.TabIndex = 3;
      this.zbarResultsSocietal.TabStop = false;
      this.zbarResultsSocietal.Visible = false;
      // 
      // panelDockContainer7
      // 
      this.panelDockContainer7.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
      this.panelDockContainer7.Controls.Add(this.userControlRiskRegionSocietal1);
      this.panelDockContainer7.Controls.Add(this.warningBoxSocietal);
      this.panelDockContainer7.DisabledBackColor = System.Drawing.Color.Empty;
      this.panelDockContainer7.Location = new System.Drawing.Point(3, 28);
      this.panelDockContainer7.Name = "panelDockContainer7";
      this.panelDockContainer7.Size = new System.Drawing.Size(631, 288);
      this.panelDockContainer7.Style.Alignment = System.Drawing.StringAlignment.Center;
      this.panelDockContainer7.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground;
      this.panelDockContainer7.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
      this.panelDockContainer7.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
      this.panelDockContainer7.Style.GradientAngle = 90;
      this.panelDockContainer7.TabIndex = 7;
      // 
      // userControlRiskRegionSocietal1
      // 
      this.userControlRiskRegionSocietal1.AllowChartImageExtract = false;
      this.userControlRiskRegionSocietal1.ArgonCalculator = null;
      this.userControlRiskRegionSocietal1.BackColor = System.Drawing.Color.Transparent;
      this.userControlRiskRegionSocietal1.BatchMode = true;
      this.userControlRiskRegionSocietal1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.userControlRiskRegionSocietal1.GroupPopulationSize = 0;
      this.userControlRiskRegionSocietal1.Location = new System.Drawing.Point(0, 33);
      this.userControlRiskRegionSocietal1.Name = "userControlRiskRegionSocietal1";
      this.userControlRiskRegionSocietal1.ShowViewDesignCurveButton = false;
      this.userControlRiskRegionSocietal1.Size = new System.Drawing.Size(631, 255);
      this.userControlRiskRegionSocietal1.TabIndex = 0;
      this.userControlRiskRegionSocietal1.ViewDesignCurve = null;
      // 
      // warningBoxSocietal
      // 
      this.warningBoxSocietal.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(252)))), ((int)(((byte)(252)))));
      this.warningBoxSocietal.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.warningBoxSocietal.CloseButtonVisible = false;
      this.warningBoxSocietal.Dock = System.Windows.Forms.DockStyle.Top;
      this.warningBoxSocietal.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.warningBoxSocietal.Image = ((System.Drawing.Image)(resources.GetObject("warningBoxSocietal.Image")));
      this.warningBoxSocietal.Location = new System.Drawing.Point(0, 0);
      this.warningBoxSocietal.Name = "warningBoxSocietal";
      this.warningBoxSocietal.OptionsButtonVisible = false;
      this.warningBoxSocietal.Size = new System.Drawing.Size(631, 33);
      this.warningBoxSocietal.TabIndex = 132;
      this.warningBoxSocietal.Text = "<b>Input Changes Detected</b> <i>Run Analysis</i> to re-evaluate the Worst Case Zone";
      this.warningBoxSocietal.Visible = false;
      // 
      // dockContainerSocietal
      // 
      this.dockContainerSocietal.Control = this.panelDockContainer7;
      this.dockContainerSocietal.Icon = ((System.Drawing.Icon)(resources.GetObject("dockContainerSocietal.Icon")));
      this.dockContainerSocietal.Name = "dockContainerSocietal";
      this.dockContainerSocietal.Text = "Societal Analysis";
      // 
      // zbarInputSystem1
      // 
      this.zbarInputSystem1.AccessibleDescription = "DotNetBar Bar (zbarInputSystem1)";
      this.zbarInputSystem1.AccessibleName = "DotNetBar Bar";
      this.zbarInputSystem1.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
      this.zbarInputSystem1.AlwaysDisplayDockTab = true;
      this.zbarInputSystem1.CanDockBottom = false;
      this.zbarInputSystem1.CanDockDocument = true;
      this.zbarInputSystem1.CanDockLeft = false;
      this.zbarInputSystem1.CanDockRight = false;
      this.zbarInputSystem1.CanDockTop = false;
      this.zbarInputSystem1.CanMove = false;
      this.zbarInputSystem1.CanUndock = false;
      this.zbarInputSystem1.Controls.Add(this.panelDockContainer2);
      this.zbarInputSystem1.DockTabAlignment = DevComponents.DotNetBar.eTabStripAlignment.Top;
      this.zbarInputSystem1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.zbarInputSystem1.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.dockContainerSystem1});
      this.zbarInputSystem1.LayoutType = DevComponents.DotNetBar.eLayoutType.DockContainer;
      this.zbarInputSystem1.Location = new System.Drawing.Point(0, 265);
      this.zbarInputSystem1.Name = "zbarInputSystem1";
      this.zbarInputSystem1.SelectedDockTab = 0;
      this.zbarInputSystem1.Size = new System.Drawing.Size(636, 107);
      this.zbarInputSystem1.Stretch = true;
      this.zbarInputSystem1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
      this.zbarInputSystem1.TabIndex = 4;
      this.zbarInputSystem1.TabStop = false;
      this.zbarInputSystem1.Visible = false;
      // 
      // panelDockContainer2
      // 
      this.panelDockContainer2.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
      this.panelDockContainer2.Controls.Add(this.userControlVoltageSystem1);
      this.panelDockContainer2.DisabledBackColor = System.Drawing.Color.Empty;
      this.panelDockContainer2.Location = new System.Drawing.Point(3, 28);
      this.panelDockContainer2.Name = "panelDockContainer2";
      this.panelDockContainer2.Size = new System.Drawing.Size(630, 76);
      this.panelDockContainer2.Style.Alignment = System.Drawing.StringAlignment.Center;
      this.panelDockContainer2.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground;
      this.panelDockContainer2.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
      this.panelDockContainer2.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
      this.panelDockContainer2.Style.GradientAngle = 90;
      this.panelDockContainer2.TabIndex = 4;
      // 
      // userControlVoltageSystem1
      // 
      this.userControlVoltageSystem1.BatchProcessor = null;
      this.userControlVoltageSystem1.CheckForChangedInputData = null;
      this.userControlVoltageSystem1.CheckForValidInput = null;
      this.userControlVoltageSystem1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.userControlVoltageSystem1.Location = new System.Drawing.Point(0, 0);
      this.userControlVoltageSystem1.Name = "userControlVoltageSystem1";
      this.userControlVoltageSystem1.Size = new System.Drawing.Size(630, 76);
      this.userControlVoltageSystem1.TabIndex = 0;
      this.userControlVoltageSystem1.UpdateCellBackgroundOnChange = false;
      this.userControlVoltageSystem1.VoltageSystem = null;
      // 
      // dockContainerSystem1
      // 
      this.dockContainerSystem1.Control = this.panelDockContainer2;
      this.dockContainerSystem1.Image = ((System.Drawing.Image)(resources.GetObject("dockContainerSystem1.Image")));
      this.dockContainerSystem1.Name = "dockContainerSystem1";
      this.dockContainerSystem1.Text = "132kV System";
      // 
      // dockSite1
      // 
      this.dockSite1.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
      this.dockSite1.Dock = System.Windows.Forms.DockStyle.Left;
      this.dockSite1.DocumentDockContainer = new DevComponents.DotNetBar.DocumentDockContainer();
      this.dockSite1.Location = new System.Drawing.Point(0, 51);
      this.dockSite1.Name = "dockSite1";
      this.dockSite1.Size = new System.Drawing.Size(0, 838);
      this.dockSite1.TabIndex = 0;
      this.dockSite1.TabStop = false;
      // 
      // dockSite2
      // 
      this.dockSite2.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
      this.dockSite2.Dock = System.Windows.Forms.DockStyle.Right;
      this.dockSite2.DocumentDockContainer = new DevComponents.DotNetBar.DocumentDockContainer();
      this.dockSite2.Location = new System.Drawing.Point(1276, 51);
      this.dockSite2.Name = "dockSite2";
      this.dockSite2.Size = new System.Drawing.Size(0, 838);
      this.dockSite2.TabIndex = 1;
      this.dockSite2.TabStop = false;
      // 
      // dockSite8
      // 
      this.dockSite8.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
      this.dockSite8.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.dockSite8.Location = new System.Drawing.Point(0, 889);
      this.dockSite8.Name = "dockSite8";
      this.dockSite8.Size = new System.Drawing.Size(1276, 0);
      this.dockSite8.TabIndex = 7;
      this.dockSite8.TabStop = false;
      // 
      // dockSite5
      // 
      this.dockSite5.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
      this.dockSite5.Dock = System.Windows.Forms.DockStyle.Left;
      this.dockSite5.Location = new System.Drawing.Point(0, 51);
      this.dockSite5.Name = "dockSite5";
      this.dockSite5.Size = new System.Drawing.Size(0, 838);
      this.dockSite5.TabIndex = 4;
      this.dockSite5.TabStop = false;
      // 
      // dockSite6
      // 
      this.dockSite6.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
      this.dockSite6.Dock = System.Windows.Forms.DockStyle.Right;
      this.dockSite6.Location = new System.Drawing.Point(1276, 51);
      this.dockSite6.Name = "dockSite6";
      this.dockSite6.Size = new System.Drawing.Size(0, 838);
      this.dockSite6.TabIndex = 5;
      this.dockSite6.TabStop = false;
      // 
      // dockSite7
      // 
      this.dockSite7.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
      this.dockSite7.Controls.Add(this.zbarToolbar);
      this.dockSite7.Controls.Add(this.zbarMenu);
      this.dockSite7.Dock = System.Windows.Forms.DockStyle.Top;
      this.dockSite7.Location = new System.Drawing.Point(0, 0);
      this.dockSite7.Name = "dockSite7";
      this.dockSite7.Size = new System.Drawing.Size(1276, 51);
      this.dockSite7.TabIndex = 6;
      this.dockSite7.TabStop = false;
      // 
      // zbarToolbar
      // 
      this.zbarToolbar.AccessibleDescription = "DotNetBar Bar (zbarToolbar)";
      this.zbarToolbar.AccessibleName = "DotNetBar Bar";
      this.zbarToolbar.AccessibleRole = System.Windows.Forms.AccessibleRole.ToolBar;
      this.zbarToolbar.CanDockBottom = false;
      this.zbarToolbar.CanDockLeft = false;
      this.zbarToolbar.CanDockRight = false;
      this.zbarToolbar.CanDockTab = false;
      this.zbarToolbar.CanMove = false;
      this.zbarToolbar.CanReorderTabs = false;
      this.zbarToolbar.CanUndock = false;
      this.zbarToolbar.Dock = System.Windows.Forms.DockStyle.Top;
      this.zbarToolbar.DockSide = DevComponents.DotNetBar.eDockSide.Top;
      this.zbarToolbar.Font = new System.Drawing.Font("Tahoma", 8.25F);
      this.zbarToolbar.GrabHandleStyle = DevComponents.DotNetBar.eGrabHandleStyle.Office2003;
      this.zbarToolbar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItemRunAnalysis,
            this.buttonGenerateReport,
            this.labelItem1,
            this.labelTimeBaseMode});
      this.zbarToolbar.Location = new System.Drawing.Point(0, 24);
      this.zbarToolbar.Name = "zbarToolbar";
      this.zbarToolbar.Size = new System.Drawing.Size(1276, 25);
      this.zbarToolbar.Stretch = true;
      this.zbarToolbar.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
      this.zbarToolbar.TabIndex = 1;
      this.zbarToolbar.TabStop = false;
      this.zbarToolbar.Text = "bar2";
      // 
      // buttonItemRunAnalysis
      // 
      this.buttonItemRunAnalysis.Image = ((System.Drawing.Image)(resources.GetObject("buttonItemRunAnalysis.Image")));
      this.buttonItemRunAnalysis.ImagePosition = DevComponents.DotNetBar.eImagePosition.Right;
      this.buttonItemRunAnalysis.Name = "buttonItemRunAnalysis";
      this.buttonItemRunAnalysis.ShowSubItems = false;
      this.buttonItemRunAnalysis.Text = "  Run Analysis";
      this.buttonItemRunAnalysis.Tooltip = "Run Analysis";
      this.buttonItemRunAnalysis.Click += new System.EventHandler(this.buttonItemRunAnalysis_Click);
      // 
      // buttonGenerateReport
      // 
      this.buttonGenerateReport.Icon = ((System.Drawing.Icon)(resources.GetObject("buttonGenerateReport.Icon")));
      this.buttonGenerateReport.Image = ((System.Drawing.Image)(resources.GetObject("buttonGenerateReport.Image")));
      this.buttonGenerateReport.Name = "buttonGenerateReport";
      this.buttonGenerateReport.Text = "Generate Report";
      this.buttonGenerateReport.Tooltip = "Generate Report";
      this.buttonGenerateReport.Click += new System.EventHandler(this.buttonGenerateReport_Click);
      // 
      // labelItem1
      // 
      this.labelItem1.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
      this.labelItem1.Name = "labelItem1";
      this.labelItem1.PaddingLeft = 10;
      this.labelItem1.Text = "Time Base Mode";
      // 
      // labelTimeBaseMode
      // 
      this.labelTimeBaseMode.BackColor = System.Drawing.Color.White;
      this.labelTimeBaseMode.Name = "labelTimeBaseMode";
      this.labelTimeBaseMode.PaddingLeft = 8;
      this.labelTimeBaseMode.Text = "labelItem2";
      this.labelTimeBaseMode.Width = 150;
      // 
      // zbarMenu
      // 
      this.zbarMenu.AccessibleDescription = "DotNetBar Bar (zbarMenu)";
      this.zbarMenu.AccessibleName = "DotNetBar Bar";
      this.zbarMenu.AccessibleRole = System.Windows.Forms.AccessibleRole.MenuBar;
      this.zbarMenu.Dock = System.Windows.Forms.DockStyle.Top;
      this.zbarMenu.DockLine = 1;
      this.zbarMenu.DockSide = DevComponents.DotNetBar.eDockSide.Top;
      this.zbarMenu.Font = new System.Drawing.Font("Tahoma", 8.25F);
      this.zbarMenu.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonFile,
            this.buttonItem4,
            this.buttonItem1});
      this.zbarMenu.Location = new System.Drawing.Point(0, 0);
      this.zbarMenu.MenuBar = true;
      this.zbarMenu.Name = "zbarMenu";
      this.zbarMenu.Size = new System.Drawing.Size(1276, 24);
      this.zbarMenu.Stretch = true;
      this.zbarMenu.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
      this.zbarMenu.TabIndex = 0;
      this.zbarMenu.TabStop = false;
      this.zbarMenu.Text = "bar1";
      // 
      // buttonFile
      // 
      this.buttonFile.Name = "buttonFile";
      this.buttonFile.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItemNew,
            this.buttonItemOpen,
            this.buttonItemSave,
            this.buttonItemSaveAs,
            this.buttonItemRecentFileList,
            this.buttonItemExit});
      this.buttonFile.Text = "File";
      // 
      // buttonItemNew
      // 
      this.buttonItemNew.Image = ((System.Drawing.Image)(resources.GetObject("buttonItemNew.Image")));
      this.buttonItemNew.Name = "buttonItemNew";
      this.buttonItemNew.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItemNewUniform,
            this.buttonItemNewGathering});
      this.buttonItemNew.Text = "New Study ...";
      // 
      // buttonItemNewUniform
      // 
      this.buttonItemNewUniform.Name = "buttonItemNewUniform";
      this.buttonItemNewUniform.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItemNewUniformFromTemplate,
            this.buttonItemNewUniformBlank});
      this.buttonItemNewUniform.Text = "Uniform - Time Independent";
      // 
      // buttonItemNewUniformFromTemplate
      // 
      this.buttonItemNewUniformFromTemplate.Name = "buttonItemNewUniformFromTemplate";
      this.buttonItemNewUniformFromTemplate.Text = "From Template";
      this.buttonItemNewUniformFromTemplate.Click += new System.EventHandler(this.buttonItemNewUniformFromTemplate_Click);
      // 
      // buttonItemNewUniformBlank
      // 
      this.buttonItemNewUniformBlank.Name = "buttonItemNewUniformBlank";
      this.buttonItemNewUniformBlank.Text = "Blank";
      this.buttonItemNewUniformBlank.Click += new System.EventHandler(this.buttonItemNewUniformBlank_Click);
      // 
      // buttonItemNewGathering
      // 
      this.buttonItemNewGathering.Name = "buttonItemNewGathering";
      this.buttonItemNewGathering.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItemNewGatheringFromTemplate,
            this.buttonItemNewGatheringBlank});
      this.buttonItemNewGathering.Text = "Gathering - Time Dependent";
      // 
      // buttonItemNewGatheringFromTemplate
      // 
      this.buttonItemNewGatheringFromTemplate.Name = "buttonItemNewGatheringFromTemplate";
      this.buttonItemNewGatheringFromTemplate.Text = "From Template";
      this.buttonItemNewGatheringFromTemplate.Click += new System.EventHandler(this.buttonItemNewGatheringFromTemplate_Click);
      // 
      // buttonItemNewGatheringBlank
      // 
      this.buttonItemNewGatheringBlank.Name = "buttonItemNewGatheringBlank";
      this.buttonItemNewGatheringBlank.Text = "Blank";
      this.buttonItemNewGatheringBlank.Click += new System.EventHandler(this.buttonItemNewGatheringBlank_Click);
      // 
      // buttonItemOpen
      // 
      this.buttonItemOpen.Image = ((System.Drawing.Image)(resources.GetObject("buttonItemOpen.Image")));
      this.buttonItemOpen.Name = "buttonItemOpen";
      this.buttonItemOpen.Text = "Open";
      this.buttonItemOpen.Click += new System.EventHandler(this.buttonItemOpen_Click);
      // 
      // buttonItemSave
      // 
      this.buttonItemSave.Enabled = false;
      this.buttonItemSave.Image = ((System.Drawing.Image)(resources.GetObject("buttonItemSave.Image")));
      this.buttonItemSave.Name = "buttonItemSave";
      this.buttonItemSave.Text = "Save";
      this.buttonItemSave.Click += new System.EventHandler(this.buttonItemSave_Click);
      // 
      // buttonItemSaveAs
      // 
      this.buttonItemSaveAs.Image = global::Argon.Properties.Resources.Save_6530;
      this.buttonItemSaveAs.Name = "buttonItemSaveAs";
      this.buttonItemSaveAs.Text = "Save As";
      this.buttonItemSaveAs.Click += new System.EventHandler(this.buttonItemSaveAs_Click);
      // 
      // buttonItemRecentFileList
      // 
      this.buttonItemRecentFileList.BeginGroup = true;
      this.buttonItemRecentFileList.Name = "buttonItemRecentFileList";
      this.buttonItemRecentFileList.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem5});
      this.buttonItemRecentFileList.Text = "Recent Files ...";
      // 
      // buttonItem5
      // 
      this.buttonItem5.Name = "buttonItem5";
      this.buttonItem5.Text = "New Item";
      // 
      // buttonItemExit
      // 
      this.buttonItemExit.BeginGroup = true;
      this.buttonItemExit.Image = ((System.Drawing.Image)(resources.GetObject("buttonItemExit.Image")));
      this.buttonItemExit.Name = "buttonItemExit";
      this.buttonItemExit.Text = "Exit";
      this.buttonItemExit.Click += new System.EventHandler(this.buttonItemExit_Click);
      // 
      // buttonItem4
      // 
      this.buttonItem4.Name = "buttonItem4";
      this.buttonItem4.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem6,
            this.buttonItem3,
            this.buttonItem2});
      this.buttonItem4.Text = "Edit";
      // 
      // buttonItem6
      // 
      this.buttonItem6.Icon = ((System.Drawing.Icon)(resources.GetObject("buttonItem6.Icon")));
      this.buttonItem6.Name = "buttonItem6";
      this.buttonItem6.Text = "Configure Risk Assessments";
      this.buttonItem6.Tooltip = "Add and/or remove Risk Assessments. The Time Base Mode can also be modified here.";
      this.buttonItem6.Click += new System.EventHandler(this.buttonItemConfigurationManagerment_Click);
      // 
      // buttonItem3
      // 
      this.buttonItem3.Image = global::Argon.Properties.Resources.lightning;
      this.buttonItem3.Name = "buttonItem3";
      this.buttonItem3.Text = "Configure Voltage Systems";
      this.buttonItem3.Click += new System.EventHandler(this.buttonItemConfigureInputSystems_Click);
      // 
      // buttonItem2
      // 
      this.buttonItem2.Image = global::Argon.Properties.Resources.gear_16xLG;
      this.buttonItem2.Name = "buttonItem2";
      this.buttonItem2.Text = "Risk Assessment Template Manager";
      this.buttonItem2.Click += new System.EventHandler(this.buttonItemOpenRiskTemplateManager_Click);
      // 
      // buttonItem1
      // 
      this.buttonItem1.Name = "buttonItem1";
      this.buttonItem1.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItemProcess});
      this.buttonItem1.Text = "Run";
      // 
      // buttonItemProcess
      // 
      this.buttonItemProcess.AlternateShortCutText = "F5";
      this.buttonItemProcess.Image = ((System.Drawing.Image)(resources.GetObject("buttonItemProcess.Image")));
      this.buttonItemProcess.Name = "buttonItemProcess";
      this.buttonItemProcess.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.F5);
      this.buttonItemProcess.Text = "Analysis";
      this.buttonItemProcess.Click += new System.EventHandler(this.buttonItemProcess_Click);
      // 
      // dockSite3
      // 
      this.dockSite3.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
      this.dockSite3.Dock = System.Windows.Forms.DockStyle.Top;
      this.dockSite3.DocumentDockContainer = new DevComponents.DotNetBar.DocumentDockContainer();
      this.dockSite3.Location = new System.Drawing.Point(0, 51);
      this.dockSite3.Name = "dockSite3";
      this.dockSite3.Size = new System.Drawing.Size(1276, 0);
      this.dockSite3.TabIndex = 2;
      this.dockSite3.TabStop = false;
      // 
      // dockContainerSystem4
      // 
      this.dockContainerSystem4.Name = "dockContainerSystem4";
      this.dockContainerSystem4.Text = "System 4";
      // 
      // contextMenuHazardAssessment
      // 
      this.contextMenuHazardAssessment.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addNewHazardAssessmentToolStripMenuItem});
      this.contextMenuHazardAssessment.Name = "contextMenuHazardAssessment";
      this.contextMenuHazardAssessment.Size = new System.Drawing.Size(229, 26);
      this.contextMenuHazardAssessment.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuHazardAssessment_Opening);
      // 
      // addNewHazardAssessmentToolStripMenuItem
      // 
      this.addNewHazardAssessmentToolStripMenuItem.Name = "addNewHazardAssessmentToolStripMenuItem";
      this.addNewHazardAssessmentToolStripMenuItem.Size = new System.Drawing.Size(228, 22);
      this.addNewHazardAssessmentToolStripMenuItem.Text = "Add New Hazard Assessment";
      // 
      // styleManager1
      // 
      this.styleManager1.ManagerStyle = DevComponents.DotNetBar.eStyle.Windows7Blue;
      this.styleManager1.MetroColorParameters = new DevComponents.DotNetBar.Metro.ColorTables.MetroColorGeneratorParameters(System.Drawing.Color.White, System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(87)))), ((int)(((byte)(154))))));
      // 
      // openFileDialog1
      // 
      this.openFileDialog1.FileName = "openFileDialog1";
      // 
      // dockContainerSystem3
      // 
      this.dockContainerSystem3.Name = "dockContainerSystem3";
      this.dockContainerSystem3.Text = "System 3";
      // 
      // panelDockContainer5
      // 
      this.panelDockContainer5.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
      this.panelDockContainer5.DisabledBackColor = System.Drawing.Color.Empty;
      this.panelDockContainer5.Location = new System.Drawing.Point(3, 28);
      this.panelDockContainer5.Name = "panelDockContainer5";
      this.panelDockContainer5.Size = new System.Drawing.Size(563, 240);
      this.panelDockContainer5.Style.Alignment = System.Drawing.StringAlignment.Center;
      this.panelDockContainer5.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarBackground;
      this.panelDockContainer5.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.BarDockedBorder;
      this.panelDockContainer5.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
      this.panelDockContainer5.Style.GradientAngle = 90;
      this.panelDockContainer5.TabIndex = 4;
      // 
      // UserControlBatchProcess
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.dockSite9);
      this.Controls.Add(this.dockSite2);
      this.Controls.Add(this.dockSite1);
      this.Controls.Add(this.dockSite3);
      this.Controls.Add(this.dockSite4);
      this.Controls.Add(this.dockSite5);
      this.Controls.Add(this.dockSite6);
      this.Controls.Add(this.dockSite7);
      this.Controls.Add(this.dockSite8);
      this.Name = "UserControlBatchProcess";
      this.Size = new System.Drawing.Size(1276, 889);
      this.dockSite9.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.zbarHazardAssessment)).EndInit();
      this.zbarHazardAssessment.ResumeLayout(false);
      this.panelDockContainer1.ResumeLayout(false);
      this.panelDockContainer1.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.zbarInputSystem2)).EndInit();
      this.zbarInputSystem2.ResumeLayout(false);
      this.panelDockContainer3.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.zbarResultsIndividual)).EndInit();
      this.zbarResultsIndividual.ResumeLayout(false);
      this.panelDockContainer6.ResumeLayout(false);
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.zbarResultsSocietal)).EndInit();
      this.zbarResultsSocietal.ResumeLayout(false);
      this.panelDockContainer7.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.zbarInputSystem1)).EndInit();
      this.zbarInputSystem1.ResumeLayout(false);
      this.panelDockContainer2.ResumeLayout(false);
      this.dockSite7.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.zbarToolbar)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.zbarMenu)).EndInit();
      this.contextMenuHazardAssessment.ResumeLayout(false);
      this.ResumeLayout(false);
    }
  }
}
