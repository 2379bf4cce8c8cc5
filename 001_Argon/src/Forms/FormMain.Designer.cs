namespace Argon.Forms
{
    partial class FormMain
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.recentFilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.batchProcessorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.designCurvesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.revisionHistoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panelInputs = new System.Windows.Forms.Panel();
            this.groupBoxCoincidence = new System.Windows.Forms.GroupBox();
            this.groupBoxFibrillation = new System.Windows.Forms.GroupBox();
            this.groupBoxResults = new System.Windows.Forms.GroupBox();
            this.comboBoxTimeBaseMode = new System.Windows.Forms.ComboBox();
            this.labelBoxTimeBaseMode = new System.Windows.Forms.Label();
            this.comboBoxContactScenario = new System.Windows.Forms.ComboBox();
            this.labelBoxContactScenario = new System.Windows.Forms.Label();
            this.comboBoxCoincidenceReduction = new System.Windows.Forms.ComboBox();
            this.labelBoxCoincidenceReduction = new System.Windows.Forms.Label();
            this.textBoxFaultFrequency = new System.Windows.Forms.TextBox();
            this.labelBoxFaultFrequency = new System.Windows.Forms.Label();
            this.textBoxFaultDuration = new System.Windows.Forms.TextBox();
            this.labelBoxFaultDuration = new System.Windows.Forms.Label();
            this.numericUpDownPopulationSize = new System.Windows.Forms.NumericUpDown();
            this.labelUpDownPopulationSize = new System.Windows.Forms.Label();
            this.comboBoxCurrentPathway = new System.Windows.Forms.ComboBox();
            this.labelBoxCurrentPathway = new System.Windows.Forms.Label();
            this.comboBoxFootwear = new System.Windows.Forms.ComboBox();
            this.labelBoxFootwear = new System.Windows.Forms.Label();
            this.checkBoxWet = new System.Windows.Forms.CheckBox();
            this.labelBoxWet = new System.Windows.Forms.Label();
            this.comboBoxSoilResistivity = new System.Windows.Forms.ComboBox();
            this.labelBoxSoilResistivity = new System.Windows.Forms.Label();
            this.comboBoxSurfaceLayer = new System.Windows.Forms.ComboBox();
            this.labelBoxSurfaceLayer = new System.Windows.Forms.Label();
            this.textBoxAppliedVoltage = new System.Windows.Forms.TextBox();
            this.labelBoxAppliedVoltage = new System.Windows.Forms.Label();
            this.labelProbabilityCoincidence = new System.Windows.Forms.Label();
            this.labelCoincidenceCaption = new System.Windows.Forms.Label();
            this.labelProbabilityFibrillation = new System.Windows.Forms.Label();
            this.labelFibrillationCaption = new System.Windows.Forms.Label();
            this.labelProbabilityFatality = new System.Windows.Forms.Label();
            this.labelFatalityCaption = new System.Windows.Forms.Label();
            this.buttonAutoSetVoltage = new System.Windows.Forms.Button();
            this.buttonTimeDependentInput = new System.Windows.Forms.Button();
            this.labelStatus = new System.Windows.Forms.Label();
            this.tabControlRisk = new System.Windows.Forms.TabControl();
            this.tabPageIndividual = new System.Windows.Forms.TabPage();
            this.tabPageSocietal = new System.Windows.Forms.TabPage();
            this.userControlRiskRegionIndividual1 = new Argon.UserControls.UserControlRiskRegionIndividual();
            this.userControlRiskRegionSocietal1 = new Argon.UserControls.UserControlRiskRegionSocietal();
            this.components = new System.ComponentModel.Container();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.groupBoxUserValues = new System.Windows.Forms.GroupBox();
            this.checkBoxOverrideCoincidence = new System.Windows.Forms.CheckBox();
            this.textBoxContactsIndividual = new System.Windows.Forms.TextBox();
            this.labelBoxContactsIndividual = new System.Windows.Forms.Label();
            this.textBoxContactDurationIndividual = new System.Windows.Forms.TextBox();
            this.labelBoxContactDurationIndividual = new System.Windows.Forms.Label();
            this.textBoxContactsGroup = new System.Windows.Forms.TextBox();
            this.labelBoxContactsGroup = new System.Windows.Forms.Label();
            this.textBoxContactDurationGroup = new System.Windows.Forms.TextBox();
            this.labelBoxContactDurationGroup = new System.Windows.Forms.Label();
            this.textBoxReductionFactor = new System.Windows.Forms.TextBox();
            this.labelBoxReductionFactor = new System.Windows.Forms.Label();
            this.textBoxOverrideCoincidence = new System.Windows.Forms.TextBox();
            this.labelBoxOverrideCoincidence = new System.Windows.Forms.Label();
            this.textBoxAttendancesIndividual = new System.Windows.Forms.TextBox();
            this.labelBoxAttendancesIndividual = new System.Windows.Forms.Label();
            this.textBoxAttendanceDurationIndividual = new System.Windows.Forms.TextBox();
            this.labelBoxAttendanceDurationIndividual = new System.Windows.Forms.Label();
            this.textBoxGatheringsGroup = new System.Windows.Forms.TextBox();
            this.labelBoxGatheringsGroup = new System.Windows.Forms.Label();
            this.textBoxGatheringDurationGroup = new System.Windows.Forms.TextBox();
            this.labelBoxGatheringDurationGroup = new System.Windows.Forms.Label();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.fileToolStripMenuItem, this.toolsToolStripMenuItem, this.helpToolStripMenuItem });
            this.menuStrip1.Name = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.openToolStripMenuItem, this.saveToolStripMenuItem, this.saveAsToolStripMenuItem, this.recentFilesToolStripMenuItem, this.exitToolStripMenuItem });
            this.fileToolStripMenuItem.Text = "&File";
            this.openToolStripMenuItem.Text = "&Open...";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            this.saveToolStripMenuItem.Text = "&Save";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            this.saveAsToolStripMenuItem.Text = "Save &As...";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            this.recentFilesToolStripMenuItem.Text = "&Recent Files";
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.batchProcessorToolStripMenuItem, this.designCurvesToolStripMenuItem });
            this.toolsToolStripMenuItem.Text = "&Tools";
            this.batchProcessorToolStripMenuItem.Text = "&Batch Processor...";
            this.batchProcessorToolStripMenuItem.Click += new System.EventHandler(this.batchProcessorToolStripMenuItem_Click);
            this.designCurvesToolStripMenuItem.Text = "&Design Curves...";
            this.designCurvesToolStripMenuItem.Click += new System.EventHandler(this.designCurvesToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.revisionHistoryToolStripMenuItem });
            this.helpToolStripMenuItem.Text = "&Help";
            this.revisionHistoryToolStripMenuItem.Text = "&Revision History...";
            this.revisionHistoryToolStripMenuItem.Click += new System.EventHandler(this.revisionHistoryToolStripMenuItem_Click);
            // 
            // groupBoxCoincidence
            // 
            this.labelBoxTimeBaseMode.Location = new System.Drawing.Point(8, 23);
            this.labelBoxTimeBaseMode.Size = new System.Drawing.Size(130, 20);
            this.labelBoxTimeBaseMode.Text = "Time Base";
            this.comboBoxTimeBaseMode.Location = new System.Drawing.Point(140, 20);
            this.comboBoxTimeBaseMode.Name = "comboBoxTimeBaseMode";
            this.comboBoxTimeBaseMode.Size = new System.Drawing.Size(170, 21);
            this.comboBoxTimeBaseMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTimeBaseMode.SelectedIndexChanged += new System.EventHandler(this.input_Changed);
            this.groupBoxCoincidence.Controls.Add(this.labelBoxTimeBaseMode);
            this.groupBoxCoincidence.Controls.Add(this.comboBoxTimeBaseMode);
            this.labelBoxContactScenario.Location = new System.Drawing.Point(8, 50);
            this.labelBoxContactScenario.Size = new System.Drawing.Size(130, 20);
            this.labelBoxContactScenario.Text = "Contact Scenario";
            this.comboBoxContactScenario.Location = new System.Drawing.Point(140, 47);
            this.comboBoxContactScenario.Name = "comboBoxContactScenario";
            this.comboBoxContactScenario.Size = new System.Drawing.Size(170, 21);
            this.comboBoxContactScenario.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxContactScenario.SelectedIndexChanged += new System.EventHandler(this.input_Changed);
            this.groupBoxCoincidence.Controls.Add(this.labelBoxContactScenario);
            this.groupBoxCoincidence.Controls.Add(this.comboBoxContactScenario);
            this.labelBoxCoincidenceReduction.Location = new System.Drawing.Point(8, 77);
            this.labelBoxCoincidenceReduction.Size = new System.Drawing.Size(130, 20);
            this.labelBoxCoincidenceReduction.Text = "Coincidence Reduction";
            this.comboBoxCoincidenceReduction.Location = new System.Drawing.Point(140, 74);
            this.comboBoxCoincidenceReduction.Name = "comboBoxCoincidenceReduction";
            this.comboBoxCoincidenceReduction.Size = new System.Drawing.Size(170, 21);
            this.comboBoxCoincidenceReduction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCoincidenceReduction.SelectedIndexChanged += new System.EventHandler(this.input_Changed);
            this.groupBoxCoincidence.Controls.Add(this.labelBoxCoincidenceReduction);
            this.groupBoxCoincidence.Controls.Add(this.comboBoxCoincidenceReduction);
            this.labelBoxFaultFrequency.Location = new System.Drawing.Point(8, 104);
            this.labelBoxFaultFrequency.Size = new System.Drawing.Size(130, 20);
            this.labelBoxFaultFrequency.Text = "Fault Frequency (/yr)";
            this.textBoxFaultFrequency.Location = new System.Drawing.Point(140, 101);
            this.textBoxFaultFrequency.Name = "textBoxFaultFrequency";
            this.textBoxFaultFrequency.Size = new System.Drawing.Size(170, 21);
            this.textBoxFaultFrequency.Leave += new System.EventHandler(this.input_Changed);
            this.groupBoxCoincidence.Controls.Add(this.labelBoxFaultFrequency);
            this.groupBoxCoincidence.Controls.Add(this.textBoxFaultFrequency);
            this.labelBoxFaultDuration.Location = new System.Drawing.Point(8, 131);
            this.labelBoxFaultDuration.Size = new System.Drawing.Size(130, 20);
            this.labelBoxFaultDuration.Text = "Fault Duration (s)";
            this.textBoxFaultDuration.Location = new System.Drawing.Point(140, 128);
            this.textBoxFaultDuration.Name = "textBoxFaultDuration";
            this.textBoxFaultDuration.Size = new System.Drawing.Size(170, 21);
            this.textBoxFaultDuration.Leave += new System.EventHandler(this.input_Changed);
            this.groupBoxCoincidence.Controls.Add(this.labelBoxFaultDuration);
            this.groupBoxCoincidence.Controls.Add(this.textBoxFaultDuration);
            this.labelUpDownPopulationSize.Location = new System.Drawing.Point(8, 158);
            this.labelUpDownPopulationSize.Size = new System.Drawing.Size(130, 20);
            this.labelUpDownPopulationSize.Text = "Population Size";
            this.numericUpDownPopulationSize.Location = new System.Drawing.Point(140, 155);
            this.numericUpDownPopulationSize.Name = "numericUpDownPopulationSize";
            this.numericUpDownPopulationSize.Size = new System.Drawing.Size(170, 21);
            this.numericUpDownPopulationSize.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownPopulationSize.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.numericUpDownPopulationSize.ValueChanged += new System.EventHandler(this.input_Changed);
            this.groupBoxCoincidence.Controls.Add(this.labelUpDownPopulationSize);
            this.groupBoxCoincidence.Controls.Add(this.numericUpDownPopulationSize);
            this.buttonTimeDependentInput.Location = new System.Drawing.Point(140, 182);
            this.buttonTimeDependentInput.Name = "buttonTimeDependentInput";
            this.buttonTimeDependentInput.Size = new System.Drawing.Size(170, 25);
            this.buttonTimeDependentInput.Text = "Time Dependent Input...";
            this.buttonTimeDependentInput.Click += new System.EventHandler(this.buttonTimeDependentInput_Click);
            this.groupBoxCoincidence.Controls.Add(this.buttonTimeDependentInput);
            this.groupBoxCoincidence.Location = new System.Drawing.Point(6, 6);
            this.groupBoxCoincidence.Name = "groupBoxCoincidence";
            this.groupBoxCoincidence.Size = new System.Drawing.Size(320, 218);
            this.groupBoxCoincidence.Text = "Coincidence";
            this.panelInputs.Controls.Add(this.groupBoxCoincidence);
            // 
            // groupBoxUserValues: the figures of the "Other ..." contact scenario and reduction, and
            // the coincidence override; the attendance and gathering rows show in the gathering time base
            // 
            this.labelBoxContactsIndividual.Location = new System.Drawing.Point(8, 26);
            this.labelBoxContactsIndividual.Size = new System.Drawing.Size(130, 20);
            this.labelBoxContactsIndividual.Text = "Contacts (Individual)";
            this.textBoxContactsIndividual.Location = new System.Drawing.Point(140, 23);
            this.textBoxContactsIndividual.Size = new System.Drawing.Size(170, 21);
            this.textBoxContactsIndividual.Name = "textBoxContactsIndividual";
            this.textBoxContactsIndividual.Leave += new System.EventHandler(this.input_Changed);
            this.groupBoxUserValues.Controls.Add(this.labelBoxContactsIndividual);
            this.groupBoxUserValues.Controls.Add(this.textBoxContactsIndividual);
            this.labelBoxContactDurationIndividual.Location = new System.Drawing.Point(8, 53);
            this.labelBoxContactDurationIndividual.Size = new System.Drawing.Size(130, 20);
            this.labelBoxContactDurationIndividual.Text = "Duration, Individual (s)";
            this.textBoxContactDurationIndividual.Location = new System.Drawing.Point(140, 50);
            this.textBoxContactDurationIndividual.Size = new System.Drawing.Size(170, 21);
            this.textBoxContactDurationIndividual.Name = "textBoxContactDurationIndividual";
            this.textBoxContactDurationIndividual.Leave += new System.EventHandler(this.input_Changed);
            this.groupBoxUserValues.Controls.Add(this.labelBoxContactDurationIndividual);
            this.groupBoxUserValues.Controls.Add(this.textBoxContactDurationIndividual);
            this.labelBoxContactsGroup.Location = new System.Drawing.Point(8, 80);
            this.labelBoxContactsGroup.Size = new System.Drawing.Size(130, 20);
            this.labelBoxContactsGroup.Text = "Contacts (Societal)";
            this.textBoxContactsGroup.Location = new System.Drawing.Point(140, 77);
            this.textBoxContactsGroup.Size = new System.Drawing.Size(170, 21);
            this.textBoxContactsGroup.Name = "textBoxContactsGroup";
            this.textBoxContactsGroup.Leave += new System.EventHandler(this.input_Changed);
            this.groupBoxUserValues.Controls.Add(this.labelBoxContactsGroup);
            this.groupBoxUserValues.Controls.Add(this.textBoxContactsGroup);
            this.labelBoxContactDurationGroup.Location = new System.Drawing.Point(8, 107);
            this.labelBoxContactDurationGroup.Size = new System.Drawing.Size(130, 20);
            this.labelBoxContactDurationGroup.Text = "Duration, Societal (s)";
            this.textBoxContactDurationGroup.Location = new System.Drawing.Point(140, 104);
            this.textBoxContactDurationGroup.Size = new System.Drawing.Size(170, 21);
            this.textBoxContactDurationGroup.Name = "textBoxContactDurationGroup";
            this.textBoxContactDurationGroup.Leave += new System.EventHandler(this.input_Changed);
            this.groupBoxUserValues.Controls.Add(this.labelBoxContactDurationGroup);
            this.groupBoxUserValues.Controls.Add(this.textBoxContactDurationGroup);
            this.labelBoxReductionFactor.Location = new System.Drawing.Point(8, 134);
            this.labelBoxReductionFactor.Size = new System.Drawing.Size(130, 20);
            this.labelBoxReductionFactor.Text = "Reduction Factor";
            this.textBoxReductionFactor.Location = new System.Drawing.Point(140, 131);
            this.textBoxReductionFactor.Size = new System.Drawing.Size(170, 21);
            this.textBoxReductionFactor.Name = "textBoxReductionFactor";
            this.textBoxReductionFactor.Leave += new System.EventHandler(this.input_Changed);
            this.groupBoxUserValues.Controls.Add(this.labelBoxReductionFactor);
            this.groupBoxUserValues.Controls.Add(this.textBoxReductionFactor);
            this.labelBoxOverrideCoincidence.Location = new System.Drawing.Point(8, 161);
            this.labelBoxOverrideCoincidence.Size = new System.Drawing.Size(130, 20);
            this.labelBoxOverrideCoincidence.Text = "Override P(coincidence)";
            this.checkBoxOverrideCoincidence.Location = new System.Drawing.Point(140, 158);
            this.checkBoxOverrideCoincidence.Name = "checkBoxOverrideCoincidence";
            this.checkBoxOverrideCoincidence.Size = new System.Drawing.Size(20, 21);
            this.checkBoxOverrideCoincidence.CheckedChanged += new System.EventHandler(this.input_Changed);
            this.groupBoxUserValues.Controls.Add(this.checkBoxOverrideCoincidence);
            this.textBoxOverrideCoincidence.Location = new System.Drawing.Point(165, 158);
            this.textBoxOverrideCoincidence.Size = new System.Drawing.Size(145, 21);
            this.textBoxOverrideCoincidence.Name = "textBoxOverrideCoincidence";
            this.textBoxOverrideCoincidence.Leave += new System.EventHandler(this.input_Changed);
            this.groupBoxUserValues.Controls.Add(this.labelBoxOverrideCoincidence);
            this.groupBoxUserValues.Controls.Add(this.textBoxOverrideCoincidence);
            this.labelBoxAttendancesIndividual.Location = new System.Drawing.Point(8, 188);
            this.labelBoxAttendancesIndividual.Size = new System.Drawing.Size(130, 20);
            this.labelBoxAttendancesIndividual.Text = "Attendances / Year";
            this.textBoxAttendancesIndividual.Location = new System.Drawing.Point(140, 185);
            this.textBoxAttendancesIndividual.Size = new System.Drawing.Size(170, 21);
            this.textBoxAttendancesIndividual.Name = "textBoxAttendancesIndividual";
            this.textBoxAttendancesIndividual.Leave += new System.EventHandler(this.input_Changed);
            this.groupBoxUserValues.Controls.Add(this.labelBoxAttendancesIndividual);
            this.groupBoxUserValues.Controls.Add(this.textBoxAttendancesIndividual);
            this.labelBoxAttendanceDurationIndividual.Location = new System.Drawing.Point(8, 215);
            this.labelBoxAttendanceDurationIndividual.Size = new System.Drawing.Size(130, 20);
            this.labelBoxAttendanceDurationIndividual.Text = "Attendance Duration (h)";
            this.textBoxAttendanceDurationIndividual.Location = new System.Drawing.Point(140, 212);
            this.textBoxAttendanceDurationIndividual.Size = new System.Drawing.Size(170, 21);
            this.textBoxAttendanceDurationIndividual.Name = "textBoxAttendanceDurationIndividual";
            this.textBoxAttendanceDurationIndividual.Leave += new System.EventHandler(this.input_Changed);
            this.groupBoxUserValues.Controls.Add(this.labelBoxAttendanceDurationIndividual);
            this.groupBoxUserValues.Controls.Add(this.textBoxAttendanceDurationIndividual);
            this.labelBoxGatheringsGroup.Location = new System.Drawing.Point(8, 242);
            this.labelBoxGatheringsGroup.Size = new System.Drawing.Size(130, 20);
            this.labelBoxGatheringsGroup.Text = "Gatherings / Year";
            this.textBoxGatheringsGroup.Location = new System.Drawing.Point(140, 239);
            this.textBoxGatheringsGroup.Size = new System.Drawing.Size(170, 21);
            this.textBoxGatheringsGroup.Name = "textBoxGatheringsGroup";
            this.textBoxGatheringsGroup.Leave += new System.EventHandler(this.input_Changed);
            this.groupBoxUserValues.Controls.Add(this.labelBoxGatheringsGroup);
            this.groupBoxUserValues.Controls.Add(this.textBoxGatheringsGroup);
            this.labelBoxGatheringDurationGroup.Location = new System.Drawing.Point(8, 269);
            this.labelBoxGatheringDurationGroup.Size = new System.Drawing.Size(130, 20);
            this.labelBoxGatheringDurationGroup.Text = "Gathering Duration (h)";
            this.textBoxGatheringDurationGroup.Location = new System.Drawing.Point(140, 266);
            this.textBoxGatheringDurationGroup.Size = new System.Drawing.Size(170, 21);
            this.textBoxGatheringDurationGroup.Name = "textBoxGatheringDurationGroup";
            this.textBoxGatheringDurationGroup.Leave += new System.EventHandler(this.input_Changed);
            this.groupBoxUserValues.Controls.Add(this.labelBoxGatheringDurationGroup);
            this.groupBoxUserValues.Controls.Add(this.textBoxGatheringDurationGroup);
            this.groupBoxUserValues.Location = new System.Drawing.Point(6, 230);
            this.groupBoxUserValues.Name = "groupBoxUserValues";
            this.groupBoxUserValues.Size = new System.Drawing.Size(320, 298);
            this.groupBoxUserValues.Text = "User-Defined Values";
            this.panelInputs.Controls.Add(this.groupBoxUserValues);
            this.errorProvider1.ContainerControl = this;
            // 
            // groupBoxFibrillation
            // 
            this.labelBoxCurrentPathway.Location = new System.Drawing.Point(8, 23);
            this.labelBoxCurrentPathway.Size = new System.Drawing.Size(130, 20);
            this.labelBoxCurrentPathway.Text = "Current Path";
            this.comboBoxCurrentPathway.Location = new System.Drawing.Point(140, 20);
            this.comboBoxCurrentPathway.Name = "comboBoxCurrentPathway";
            this.comboBoxCurrentPathway.Size = new System.Drawing.Size(170, 21);
            this.comboBoxCurrentPathway.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCurrentPathway.SelectedIndexChanged += new System.EventHandler(this.input_Changed);
            this.groupBoxFibrillation.Controls.Add(this.labelBoxCurrentPathway);
            this.groupBoxFibrillation.Controls.Add(this.comboBoxCurrentPathway);
            this.labelBoxFootwear.Location = new System.Drawing.Point(8, 50);
            this.labelBoxFootwear.Size = new System.Drawing.Size(130, 20);
            this.labelBoxFootwear.Text = "Footwear";
            this.comboBoxFootwear.Location = new System.Drawing.Point(140, 47);
            this.comboBoxFootwear.Name = "comboBoxFootwear";
            this.comboBoxFootwear.Size = new System.Drawing.Size(170, 21);
            this.comboBoxFootwear.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxFootwear.SelectedIndexChanged += new System.EventHandler(this.input_Changed);
            this.groupBoxFibrillation.Controls.Add(this.labelBoxFootwear);
            this.groupBoxFibrillation.Controls.Add(this.comboBoxFootwear);
            this.labelBoxWet.Location = new System.Drawing.Point(8, 77);
            this.labelBoxWet.Size = new System.Drawing.Size(130, 20);
            this.labelBoxWet.Text = "Wet";
            this.checkBoxWet.Location = new System.Drawing.Point(140, 74);
            this.checkBoxWet.Name = "checkBoxWet";
            this.checkBoxWet.Size = new System.Drawing.Size(170, 21);
            this.checkBoxWet.CheckedChanged += new System.EventHandler(this.input_Changed);
            this.groupBoxFibrillation.Controls.Add(this.labelBoxWet);
            this.groupBoxFibrillation.Controls.Add(this.checkBoxWet);
            this.labelBoxSoilResistivity.Location = new System.Drawing.Point(8, 104);
            this.labelBoxSoilResistivity.Size = new System.Drawing.Size(130, 20);
            this.labelBoxSoilResistivity.Text = "Soil Resistivity";
            this.comboBoxSoilResistivity.Location = new System.Drawing.Point(140, 101);
            this.comboBoxSoilResistivity.Name = "comboBoxSoilResistivity";
            this.comboBoxSoilResistivity.Size = new System.Drawing.Size(170, 21);
            this.comboBoxSoilResistivity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSoilResistivity.SelectedIndexChanged += new System.EventHandler(this.input_Changed);
            this.groupBoxFibrillation.Controls.Add(this.labelBoxSoilResistivity);
            this.groupBoxFibrillation.Controls.Add(this.comboBoxSoilResistivity);
            this.labelBoxSurfaceLayer.Location = new System.Drawing.Point(8, 131);
            this.labelBoxSurfaceLayer.Size = new System.Drawing.Size(130, 20);
            this.labelBoxSurfaceLayer.Text = "Surface Layer";
            this.comboBoxSurfaceLayer.Location = new System.Drawing.Point(140, 128);
            this.comboBoxSurfaceLayer.Name = "comboBoxSurfaceLayer";
            this.comboBoxSurfaceLayer.Size = new System.Drawing.Size(170, 21);
            this.comboBoxSurfaceLayer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSurfaceLayer.SelectedIndexChanged += new System.EventHandler(this.input_Changed);
            this.groupBoxFibrillation.Controls.Add(this.labelBoxSurfaceLayer);
            this.groupBoxFibrillation.Controls.Add(this.comboBoxSurfaceLayer);
            this.labelBoxAppliedVoltage.Location = new System.Drawing.Point(8, 158);
            this.labelBoxAppliedVoltage.Size = new System.Drawing.Size(130, 20);
            this.labelBoxAppliedVoltage.Text = "Applied Voltage (V)";
            this.textBoxAppliedVoltage.Location = new System.Drawing.Point(140, 155);
            this.textBoxAppliedVoltage.Name = "textBoxAppliedVoltage";
            this.textBoxAppliedVoltage.Size = new System.Drawing.Size(170, 21);
            this.textBoxAppliedVoltage.Leave += new System.EventHandler(this.input_Changed);
            this.groupBoxFibrillation.Controls.Add(this.labelBoxAppliedVoltage);
            this.groupBoxFibrillation.Controls.Add(this.textBoxAppliedVoltage);
            this.buttonAutoSetVoltage.Location = new System.Drawing.Point(140, 182);
            this.buttonAutoSetVoltage.Name = "buttonAutoSetVoltage";
            this.buttonAutoSetVoltage.Size = new System.Drawing.Size(170, 25);
            this.buttonAutoSetVoltage.Text = "Auto Set Voltage";
            this.buttonAutoSetVoltage.Click += new System.EventHandler(this.buttonAutoSetVoltage_Click);
            this.groupBoxFibrillation.Controls.Add(this.buttonAutoSetVoltage);
            this.groupBoxFibrillation.Location = new System.Drawing.Point(6, 534);
            this.groupBoxFibrillation.Name = "groupBoxFibrillation";
            this.groupBoxFibrillation.Size = new System.Drawing.Size(320, 218);
            this.groupBoxFibrillation.Text = "Fibrillation";
            this.panelInputs.Controls.Add(this.groupBoxFibrillation);
            // 
            // groupBoxResults
            // 
            this.labelCoincidenceCaption.Location = new System.Drawing.Point(8, 20);
            this.labelCoincidenceCaption.Size = new System.Drawing.Size(130, 20);
            this.labelCoincidenceCaption.Text = "P(coincidence)";
            this.labelProbabilityCoincidence.Location = new System.Drawing.Point(140, 20);
            this.labelProbabilityCoincidence.Name = "labelProbabilityCoincidence";
            this.labelProbabilityCoincidence.Size = new System.Drawing.Size(170, 20);
            this.labelProbabilityCoincidence.Text = "-";
            this.groupBoxResults.Controls.Add(this.labelCoincidenceCaption);
            this.groupBoxResults.Controls.Add(this.labelProbabilityCoincidence);
            this.labelFibrillationCaption.Location = new System.Drawing.Point(8, 44);
            this.labelFibrillationCaption.Size = new System.Drawing.Size(130, 20);
            this.labelFibrillationCaption.Text = "P(fibrillation)";
            this.labelProbabilityFibrillation.Location = new System.Drawing.Point(140, 44);
            this.labelProbabilityFibrillation.Name = "labelProbabilityFibrillation";
            this.labelProbabilityFibrillation.Size = new System.Drawing.Size(170, 20);
            this.labelProbabilityFibrillation.Text = "-";
            this.groupBoxResults.Controls.Add(this.labelFibrillationCaption);
            this.groupBoxResults.Controls.Add(this.labelProbabilityFibrillation);
            this.labelFatalityCaption.Location = new System.Drawing.Point(8, 68);
            this.labelFatalityCaption.Size = new System.Drawing.Size(130, 20);
            this.labelFatalityCaption.Text = "P(fatality)";
            this.labelProbabilityFatality.Location = new System.Drawing.Point(140, 68);
            this.labelProbabilityFatality.Name = "labelProbabilityFatality";
            this.labelProbabilityFatality.Size = new System.Drawing.Size(170, 20);
            this.labelProbabilityFatality.Text = "-";
            this.groupBoxResults.Controls.Add(this.labelFatalityCaption);
            this.groupBoxResults.Controls.Add(this.labelProbabilityFatality);
            this.labelStatus.Location = new System.Drawing.Point(8, 92);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(304, 44);
            this.groupBoxResults.Controls.Add(this.labelStatus);
            this.groupBoxResults.Location = new System.Drawing.Point(6, 758);
            this.groupBoxResults.Name = "groupBoxResults";
            this.groupBoxResults.Size = new System.Drawing.Size(320, 142);
            this.groupBoxResults.Text = "Results";
            this.panelInputs.Controls.Add(this.groupBoxResults);
            // 
            // panelInputs
            // 
            this.panelInputs.AutoScroll = true;
            this.panelInputs.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelInputs.Name = "panelInputs";
            this.panelInputs.Size = new System.Drawing.Size(356, 640);
            // 
            // tabControlRisk
            // 
            this.tabControlRisk.Controls.Add(this.tabPageIndividual);
            this.tabControlRisk.Controls.Add(this.tabPageSocietal);
            this.tabControlRisk.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlRisk.Name = "tabControlRisk";
            this.tabPageIndividual.Controls.Add(this.userControlRiskRegionIndividual1);
            this.tabPageIndividual.Name = "tabPageIndividual";
            this.tabPageIndividual.Text = "Individual Risk";
            this.tabPageSocietal.Controls.Add(this.userControlRiskRegionSocietal1);
            this.tabPageSocietal.Name = "tabPageSocietal";
            this.tabPageSocietal.Text = "Societal Risk";
            this.userControlRiskRegionIndividual1.Dock = System.Windows.Forms.DockStyle.Top;
            this.userControlRiskRegionIndividual1.Name = "userControlRiskRegionIndividual1";
            this.userControlRiskRegionSocietal1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.userControlRiskRegionSocietal1.Name = "userControlRiskRegionSocietal1";
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1000, 664);
            this.Controls.Add(this.tabControlRisk);
            this.Controls.Add(this.panelInputs);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "FormMain";
            this.Text = "Argon";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem recentFilesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem batchProcessorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem designCurvesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem revisionHistoryToolStripMenuItem;
        private System.Windows.Forms.Panel panelInputs;
        private System.Windows.Forms.GroupBox groupBoxCoincidence;
        private System.Windows.Forms.GroupBox groupBoxFibrillation;
        private System.Windows.Forms.GroupBox groupBoxResults;
        private System.Windows.Forms.ComboBox comboBoxTimeBaseMode;
        private System.Windows.Forms.Label labelBoxTimeBaseMode;
        private System.Windows.Forms.ComboBox comboBoxContactScenario;
        private System.Windows.Forms.Label labelBoxContactScenario;
        private System.Windows.Forms.ComboBox comboBoxCoincidenceReduction;
        private System.Windows.Forms.Label labelBoxCoincidenceReduction;
        private System.Windows.Forms.TextBox textBoxFaultFrequency;
        private System.Windows.Forms.Label labelBoxFaultFrequency;
        private System.Windows.Forms.TextBox textBoxFaultDuration;
        private System.Windows.Forms.Label labelBoxFaultDuration;
        private System.Windows.Forms.NumericUpDown numericUpDownPopulationSize;
        private System.Windows.Forms.Label labelUpDownPopulationSize;
        private System.Windows.Forms.ComboBox comboBoxCurrentPathway;
        private System.Windows.Forms.Label labelBoxCurrentPathway;
        private System.Windows.Forms.ComboBox comboBoxFootwear;
        private System.Windows.Forms.Label labelBoxFootwear;
        private System.Windows.Forms.CheckBox checkBoxWet;
        private System.Windows.Forms.Label labelBoxWet;
        private System.Windows.Forms.ComboBox comboBoxSoilResistivity;
        private System.Windows.Forms.Label labelBoxSoilResistivity;
        private System.Windows.Forms.ComboBox comboBoxSurfaceLayer;
        private System.Windows.Forms.Label labelBoxSurfaceLayer;
        private System.Windows.Forms.TextBox textBoxAppliedVoltage;
        private System.Windows.Forms.Label labelBoxAppliedVoltage;
        private System.Windows.Forms.Label labelProbabilityCoincidence;
        private System.Windows.Forms.Label labelCoincidenceCaption;
        private System.Windows.Forms.Label labelProbabilityFibrillation;
        private System.Windows.Forms.Label labelFibrillationCaption;
        private System.Windows.Forms.Label labelProbabilityFatality;
        private System.Windows.Forms.Label labelFatalityCaption;
        private System.Windows.Forms.Button buttonAutoSetVoltage;
        private System.Windows.Forms.Button buttonTimeDependentInput;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.TabControl tabControlRisk;
        private System.Windows.Forms.TabPage tabPageIndividual;
        private System.Windows.Forms.TabPage tabPageSocietal;
        private Argon.UserControls.UserControlRiskRegionIndividual userControlRiskRegionIndividual1;
        private Argon.UserControls.UserControlRiskRegionSocietal userControlRiskRegionSocietal1;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.GroupBox groupBoxUserValues;
        private System.Windows.Forms.CheckBox checkBoxOverrideCoincidence;
        private System.Windows.Forms.TextBox textBoxContactsIndividual;
        private System.Windows.Forms.Label labelBoxContactsIndividual;
        private System.Windows.Forms.TextBox textBoxContactDurationIndividual;
        private System.Windows.Forms.Label labelBoxContactDurationIndividual;
        private System.Windows.Forms.TextBox textBoxContactsGroup;
        private System.Windows.Forms.Label labelBoxContactsGroup;
        private System.Windows.Forms.TextBox textBoxContactDurationGroup;
        private System.Windows.Forms.Label labelBoxContactDurationGroup;
        private System.Windows.Forms.TextBox textBoxReductionFactor;
        private System.Windows.Forms.Label labelBoxReductionFactor;
        private System.Windows.Forms.TextBox textBoxOverrideCoincidence;
        private System.Windows.Forms.Label labelBoxOverrideCoincidence;
        private System.Windows.Forms.TextBox textBoxAttendancesIndividual;
        private System.Windows.Forms.Label labelBoxAttendancesIndividual;
        private System.Windows.Forms.TextBox textBoxAttendanceDurationIndividual;
        private System.Windows.Forms.Label labelBoxAttendanceDurationIndividual;
        private System.Windows.Forms.TextBox textBoxGatheringsGroup;
        private System.Windows.Forms.Label labelBoxGatheringsGroup;
        private System.Windows.Forms.TextBox textBoxGatheringDurationGroup;
        private System.Windows.Forms.Label labelBoxGatheringDurationGroup;
    }
}
