using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Argon.BatchProcessing;
using Argon.CalculatorDataStructures;
using Argon.DesignCurves;
using Argon.Enumerations;
using Argon.Forms;
using Argon.Inputs;
using Argon.UserControls;
using Argon.UserControls.BatchProcessing;
using Argon.Utilities;
using C1.Win.C1FlexGrid;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

namespace Argon.Tests
{
    /// <summary>
    /// Batch runs, stored inputs, curve files and the windows that take them in.
    /// </summary>
    public class BatchAndInputTests
    {
        static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        static void Call(object owner, string name, params object[] args)
        {
            owner.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, args);
        }

        [Fact]
        public void BatchCalculatorRunTwiceHoldsOneCalculationPerAssessment()
        {
            var batch = new BatchProcessor();
            for (int i = 0; i < 2; i++)
            {
                var assessment = new BatchInputRiskAssessment(batch) { Name = batch.GetNextHazardAssessmentName() };
                assessment.ContactProfiles.Add(new BatchInputContactProfile { BatchInputHazardAssessment = assessment, SoilRes = "100", PercentEPR = 50 });
                batch.ListHazardAssesments.Add(assessment);
            }
            var system = new BatchInputVoltageSystem("11");
            system.ListFaultData.Add(new BatchInputFaultData());
            batch.ListVoltageSystems.Add(system);

            var calculator = new BatchCalculator(batch);
            calculator.ProcessBatch();
            calculator.ProcessBatch();

            Assert.Equal(2, calculator.ListHazardAssessmentCalcs.Count);
        }

        [Fact]
        public void VoltageSheetStartingWithANumberIsRefused()
        {
            var system = new BatchInputVoltageSystem(new Excel.Worksheet("33kV System", new object[,] { { 1.0 } }));

            Assert.False(system.ParseWorkSheet());
        }

        [Fact]
        public void ContactProfilesReadOneAfterAnother()
        {
            var text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text))
            {
                writer.WriteStartElement("Profiles");
                new BatchInputContactProfile { Name = "Gate", PercentEPR = 40 }.SaveToXML(writer);
                new BatchInputContactProfile { Name = "Fence", PercentEPR = 60 }.SaveToXML(writer);
                writer.WriteEndElement();
            }

            using (XmlReader reader = XmlReader.Create(new StringReader(text.ToString())))
            {
                reader.ReadToDescendant(BatchInputContactProfile.ClassXmlID);
                var first = new BatchInputContactProfile();
                first.OpenFromXML(reader);
                var second = new BatchInputContactProfile();
                second.OpenFromXML(reader);

                Assert.Equal("Gate", first.Name);
                Assert.Equal(40.0, first.PercentEPR);
                Assert.Equal("Fence", second.Name);
                Assert.Equal(60.0, second.PercentEPR);
            }
        }

        [Fact]
        public void GeneralisedCoincidenceWithoutInputsGivesItsResult()
        {
            var calculator = new ArgonCalculatorCoincidence(null, TimeBaseModeEnum.GeneralisedTimeDependent);

            Assert.True(calculator.CalculateCoincidenceProbabilityIndividual());
            Assert.Equal(0, calculator.ProbabilityCoincidenceIndividualFinal);
        }

        [Fact]
        public void SocietalCoincidenceForMorePeopleThanAtFirst()
        {
            var coincidence = new SocietalCoincidence(0.5, 2, 1, 2, 100, 0.1) { NumberOfPeople = 5 };
            coincidence.Initialise();

            Assert.True(coincidence.CalculateProbability(1) > 0);
            Assert.True(coincidence.CalculateProbability(5) >= 0);
        }

        [Fact]
        public void CurveFolderImportedUnderACommaLocale()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ArgonTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "a.csv"),
                "[Argon Group Level 1],[Parent]\r\n[Argon Group Level 2],[Child]\r\n[Argon Standard Curve],[Inner]\r\n1,50\r\n");
            File.WriteAllText(Path.Combine(folder, "b.csv"),
                "[Argon Group Level 1],[Site]\r\n[Argon Standard Curve],[Curve A]\r\n0.5,100.5\r\n2,80\r\n");
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                CurveGroup imported = CurveGroup.ProcessImportedCurveFolder(folder);

                StandardCurve curve = Assert.Single(imported.ListStandardCurves);
                Assert.Equal("b.csv", curve.DataFilename);
                Assert.Equal(new[] { 0.5, 2 }, curve.ClearingTimes);
                Assert.Equal(new[] { 100.5, 80 }, curve.Voltages);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void FaultDurationAboveFiveIsSetBackToFive()
        {
            using (var form = new FormTimeDependentInput(true, new[] { 0.1, 0.5, 1.0 }))
            {
                form.Show();
                Application.DoEvents();
                var box = Field<TextBox>(form, "txtFaultDuration");

                box.Text = "7";
                Call(form, "txtClearingTime_Validating", box, new CancelEventArgs());

                Assert.Equal("5.0", box.Text);
                Assert.Equal(5.0, Field<double>(form, "myFaultDuration"));
                Field<Button>(form, "buttonSave").Enabled = false;
            }
        }

        [Fact]
        public void PopulationWithADecimalPlaceOpensAgain()
        {
            var saved = new CoincidenceInputs { FaultFrequency = 0.1, FaultDuration = 0.5, PopulationSize = 5.0m };
            var text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text))
            {
                saved.SaveToXmlFile(writer);
            }

            var opened = new CoincidenceInputs();
            using (XmlReader reader = XmlReader.Create(new StringReader(text.ToString())))
            {
                opened.OpenFromXML(reader);
            }

            Assert.Equal(5m, opened.PopulationSize);
            Assert.True(opened.Equals(saved));
        }

        [Fact]
        public void HazardAssessmentMenuOpensInTheBatchWindow()
        {
            Settings.UseTemporaryFolder();
            using (var form = new FormBatchProcessor(null, string.Empty))
            {
                form.Show();
                Application.DoEvents();
                var batchControl = Field<UserControlBatchProcess>(form, "userControlBatchProcess1");
                var opening = new CancelEventArgs();

                Call(batchControl, "contextMenuHazardAssessment_Opening", null, opening);

                // The pointer is not over the assessment tabs here, so the menu stays shut.
                Assert.True(opening.Cancel);
            }
        }

        [Fact]
        public void ClearedCellsOfAContactProfile()
        {
            Settings.UseTemporaryFolder();
            using (var form = new FormBatchProcessor(null, string.Empty))
            {
                form.Show();
                Application.DoEvents();
                var hazard = Field<UserControlHazardAssessment>(Field<UserControlBatchProcess>(form, "userControlBatchProcess1"), "userControlHazardAssessment1");
                var grid = Field<C1FlexGrid>(hazard, "flexGrid1");
                // As after a save: the error columns found so far are forgotten.
                hazard.ResetChangeIndicators(true);

                grid[2, 7] = null;
                Assert.True(hazard.CheckForInputDataError());

                grid[2, 8] = null;
                var edit = new RowColEventArgs(2, 9);
                Call(hazard, "dgvHazardScenarios1_BeforeEdit", grid, edit);
                Assert.True(edit.Cancel);
            }
        }

        [Fact]
        public void RiskPointerStaysHiddenOnResize()
        {
            using (var form = new Form())
            {
                var region = new UserControlRiskRegionIndividual();
                form.Controls.Add(region);
                form.Show();
                region.Initialise();
                region.UpdateRiskRegionIndividual(1e-5);
                region.DisableResultsIndividual();

                region.Width += 40;

                Assert.False(Field<Control>(region, "panelDesignProbabilityFatality").Visible);
                Assert.False(Field<Control>(region, "labelMinTargetRange").Visible);
            }
        }

        [Fact]
        public void LowestOfListedRiskStates()
        {
            Assert.Equal(RiskStateEnum.ALARP, RiskStateHelper.GetLowestState(new List<RiskStateEnum> { RiskStateEnum.Intolerable, RiskStateEnum.ALARP }));
            Assert.Equal(RiskStateEnum.NotAssigned, RiskStateHelper.GetLowestState(new List<RiskStateEnum>()));
        }
    }
}
