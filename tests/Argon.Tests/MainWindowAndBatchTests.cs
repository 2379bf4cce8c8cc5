using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Argon.BatchProcessing;
using Argon.CalculatorDataStructures;
using Argon.Enumerations;
using Argon.Forms;
using Argon.Inputs;
using Argon.UserControls;
using Argon.UserControls.BatchProcessing;
using Argon.Utilities;
using Xunit;

namespace Argon.Tests
{
    /// <summary>
    /// The main window's and the batch window's jobs, begun behind the licence check.
    /// </summary>
    public class MainWindowAndBatchTests
    {
        static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true)[0];
        }

        static BatchProcessor TwoAssessments()
        {
            var batch = new BatchProcessor();
            for (int i = 0; i < 2; i++)
            {
                batch.ListHazardAssesments.Add(new BatchInputRiskAssessment(batch) { Name = batch.GetNextHazardAssessmentName() });
            }
            return batch;
        }

        [Fact]
        public void ConfiguratorDeletesAnAssessment()
        {
            BatchProcessor batch = TwoAssessments();
            using (var form = new FormHazardAssessmentConfigurator(batch))
            {
                form.Show();
                Application.DoEvents();
                Control[] managers = form.Controls.Find("flowLayoutPanelItems", true)[0].Controls.Cast<Control>().ToArray();

                Find<Button>(managers[0], "buttonDelete").PerformClick();
                Find<Button>(form, "buttonOK").PerformClick();

                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal(new[] { "Risk Assessment 2" }, batch.ListHazardAssesments.ConvertAll(a => a.Name));
            }
        }

        [Fact]
        public void DuplicateNameFlagsOnlyTheEntrySaved()
        {
            BatchProcessor batch = TwoAssessments();
            using (var form = new FormHazardAssessmentConfigurator(batch))
            {
                form.Show();
                Application.DoEvents();
                Control[] managers = form.Controls.Find("flowLayoutPanelItems", true)[0].Controls.Cast<Control>().ToArray();
                var first = (UserControlObjectManager)managers[0];
                var second = (UserControlObjectManager)managers[1];
                Button ok = Find<Button>(form, "buttonOK");

                // Rename the second entry to the first one's name and save it.
                Find<Button>(second, "buttonEditSave").PerformClick();
                Find<TextBox>(second, "txtName").Text = "Risk Assessment 1";
                Find<Button>(second, "buttonEditSave").PerformClick();

                Assert.NotEqual(string.Empty, second.ErrorText);
                Assert.Equal(string.Empty, first.ErrorText);
                Assert.False(first.EditMode);
                Assert.False(ok.Enabled);

                // Naming it apart and saving it again is enough to enable OK.
                Find<TextBox>(second, "txtName").Text = "Risk Assessment 3";
                Find<Button>(second, "buttonEditSave").PerformClick();
                Assert.Equal(string.Empty, second.ErrorText);
                Assert.True(ok.Enabled);
            }
        }

        [Fact]
        public void BatchWithPopulationAboveOneLoadsIntoTheBatchWindow()
        {
            Settings.UseTemporaryFolder();
            var saved = new BatchProcessor();
            var assessment = new BatchInputRiskAssessment(saved) { Name = saved.GetNextHazardAssessmentName(), PopulationSize = 8 };
            assessment.ContactProfiles.Add(new BatchInputContactProfile { BatchInputHazardAssessment = assessment, SoilRes = "100", PercentEPR = 50 });
            saved.ListHazardAssesments.Add(assessment);
            var system = new BatchInputVoltageSystem("11");
            system.ListFaultData.Add(new BatchInputFaultData());
            saved.ListVoltageSystems.Add(system);
            string path = Path.Combine(Settings.Folder, "eight.rbb");
            typeof(BatchProcessor).GetField("myFilePath", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(saved, path);
            bool cancelled;
            Assert.True(saved.SaveFile(false, out cancelled));

            using (var form = new FormBatchProcessor(null, path))
            {
                form.Show();
                Application.DoEvents();

                var batch = Field<BatchProcessor>(Field<UserControlBatchProcess>(form, "userControlBatchProcess1"), "myBatchProcessor");
                Assert.Equal(path, batch.FilePath);
                Assert.Equal(8, batch.ListHazardAssesments[0].PopulationSize);
                form.Close();
            }
        }

        [Fact]
        public void TemplateGivenAtStartBecomesANewStudy()
        {
            Settings.UseTemporaryFolder();
            var templates = new HazardAssessmentTemplates { FilePath = Path.Combine(Settings.Folder, "site.rbt") };
            var assessment = new BatchInputRiskAssessment((BatchProcessor)null) { Name = "Pool Side", PopulationSize = 6 };
            assessment.ContactProfiles.Add(new BatchInputContactProfile { BatchInputHazardAssessment = assessment });
            templates.ListHazardAssesmentsUniform.Add(assessment);
            bool cancelled;
            Assert.True(templates.SaveFile(out cancelled, false));

            using (var form = new FormBatchProcessor(null, templates.FilePath))
            {
                form.Show();
                Application.DoEvents();

                var batch = Field<BatchProcessor>(Field<UserControlBatchProcess>(form, "userControlBatchProcess1"), "myBatchProcessor");
                Assert.Null(batch.FilePath);
                Assert.Equal(new[] { "Pool Side" }, batch.ListHazardAssesments.ConvertAll(a => a.Name));
                Assert.Equal(6, batch.ListHazardAssesments[0].PopulationSize);
            }
        }

        /// <summary>
        /// The main window, shown, with small plain fibrillation tables for its calculator.
        /// </summary>
        static FormMain OpenMainWindow()
        {
            var form = new FormMain(string.Empty, null);
            form.Show();
            Application.DoEvents();
            PlainTables.LoadThroughDataFolder(Field<ArgonCalculator>(form, "myArgonCalculator"));
            return form;
        }

        static void Choose(Form form, string comboBox, string text)
        {
            ComboBox box = Find<ComboBox>(form, comboBox);
            box.SelectedIndex = box.FindStringExact(text);
        }

        /// <summary>
        /// Types into a box and leaves it.
        /// </summary>
        static void Enter(Form form, string textBox, string text)
        {
            TextBox box = Find<TextBox>(form, textBox);
            box.Text = text;
            typeof(Control).GetMethod("OnLeave", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { EventArgs.Empty });
        }

        static string Shown(Form form, string label)
        {
            return Find<Label>(form, label).Text;
        }

        static FormMain OpenBackyardCase()
        {
            FormMain form = OpenMainWindow();
            Choose(form, "comboBoxContactScenario", "Backyard");
            Enter(form, "textBoxFaultFrequency", "0.1");
            Enter(form, "textBoxFaultDuration", "0.5");
            return form;
        }

        [Fact]
        public void AutoSetVoltageShowsItsResultAtOnce()
        {
            Settings.UseTemporaryFolder();
            using (FormMain form = OpenBackyardCase())
            {
                Find<Button>(form, "buttonAutoSetVoltage").PerformClick();

                double volts = double.Parse(Find<TextBox>(form, "textBoxAppliedVoltage").Text);
                Assert.True(volts > 10);
                // The plain table gives P(fibrillation) = V t / 2000.
                Assert.Equal((volts * 0.5 / 2000).ToString("0.###e+0"), Shown(form, "labelProbabilityFibrillation"));
            }
        }

        [Fact]
        public void UserSetValuesReachTheResult()
        {
            Settings.UseTemporaryFolder();
            using (FormMain form = OpenBackyardCase())
            {
                Choose(form, "comboBoxContactScenario", AccessScenario.OtherString);
                Enter(form, "textBoxContactsIndividual", "50");
                Enter(form, "textBoxContactDurationIndividual", "2");
                Assert.Equal(ArgonCalculatorCoincidence.CalculateIndividualProbabilityValue(0.1, 0.5, 2, 1, 50).ToString("0.###e+0"), Shown(form, "labelProbabilityCoincidence"));

                Choose(form, "comboBoxCoincidenceReduction", CoincidenceReduction.OtherString);
                Enter(form, "textBoxReductionFactor", "0.5");
                Assert.Equal((0.5 * ArgonCalculatorCoincidence.CalculateIndividualProbabilityValue(0.1, 0.5, 2, 1, 50)).ToString("0.###e+0"), Shown(form, "labelProbabilityCoincidence"));

                Find<CheckBox>(form, "checkBoxOverrideCoincidence").Checked = true;
                Enter(form, "textBoxOverrideCoincidence", "0.002");
                Assert.Equal("1e-3", Shown(form, "labelProbabilityCoincidence"));
            }
        }

        [Fact]
        public void FailedCalculationAndUnreadableFieldAreReported()
        {
            Settings.UseTemporaryFolder();
            using (FormMain form = OpenBackyardCase())
            {
                var flags = Field<ErrorProvider>(form, "errorProvider1");
                Enter(form, "textBoxAppliedVoltage", "300");
                Enter(form, "textBoxFaultDuration", "12");

                Assert.Equal("-", Shown(form, "labelProbabilityFibrillation"));
                Assert.NotEqual(string.Empty, Shown(form, "labelStatus"));
                Assert.NotEqual(string.Empty, flags.GetError(Find<TextBox>(form, "textBoxFaultDuration")));

                Enter(form, "textBoxFaultFrequency", "0,1x");
                Assert.NotEqual(string.Empty, flags.GetError(Find<TextBox>(form, "textBoxFaultFrequency")));
            }
        }

        [Fact]
        public void TimeBaseKeptAcrossARestart()
        {
            Settings.UseTemporaryFolder();
            string gathering = TimeBaseMode.GetTimeBaseModeByEnum(TimeBaseModeEnum.GatheringTimeDependent).Name;
            using (var form = new FormMain(string.Empty, null))
            {
                form.Show();
                Application.DoEvents();
                Choose(form, "comboBoxTimeBaseMode", gathering);
            }

            // A new start reads the settings file again.
            ApplicationSettings.Initialise();
            using (var form = new FormMain(string.Empty, null))
            {
                form.Show();
                Application.DoEvents();
                Assert.Equal(gathering, Find<ComboBox>(form, "comboBoxTimeBaseMode").Text);
            }
        }
    }
}
