using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Argon.BatchProcessing;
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
    }
}
