using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Argon.BatchProcessing;
using Argon.UserControls;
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
