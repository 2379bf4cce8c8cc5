using System;
using System.IO;
using System.Windows.Forms;
using Argon.BatchProcessing;
using Argon.CalculatorDataStructures;
using Argon.Enumerations;
using Argon.Forms;
using Argon.Inputs;
using Argon.XmlCollections;
using Xunit;

namespace Argon.Tests
{
    /// <summary>
    /// One test per job, begun behind the licence check (which refuses here: no licence exists).
    /// </summary>
    public class ArgonJobTests
    {
        const double SecondsPerYear = 3.15576e7;

        static CoincidenceInputs Coincidence(string scenarioName, double faultFrequency, double faultDuration, int population)
        {
            var inputs = new CoincidenceInputs();
            inputs.ContactScenario = AccessScenario.GetAccessScenarioByName(scenarioName);
            inputs.FaultFrequency = faultFrequency;
            inputs.FaultDuration = faultDuration;
            inputs.PopulationSize = population;
            return inputs;
        }

        static FibrillationInputs Fibrillation(double appliedVoltage)
        {
            var inputs = new FibrillationInputs();
            inputs.AppliedVoltage = appliedVoltage;
            inputs.UpdateObjectFieldsFromNames(false);
            return inputs;
        }

        [Fact]
        public void CoincidenceOfOneScenario()
        {
            var calculator = new ArgonCalculator(Coincidence("Backyard", 0.1, 0.5, 1), Fibrillation(0), TimeBaseModeEnum.TimeIndependent);

            Assert.True(calculator.CalculateCoincidenceProbabilityIndividual());
            // 416 contacts of 4 s a year against 0.1 faults of 0.5 s: about Nc Fr (Fd + Td) / year.
            Assert.Equal(416 * 0.1 * 4.5 / SecondsPerYear, calculator.ProbabilityCoincidenceIndividual, 8);
        }

        [Fact]
        public void FibrillationFromPlainTable()
        {
            var calculator = new ArgonCalculatorFibrillation(Path.GetTempPath());
            PlainTables.Load(calculator);
            double timeUsed;

            Assert.True(calculator.CalculateFibrillationProbability(0.5, 300, out timeUsed));
            Assert.Equal(300 * 0.5 / 2000, calculator.ProbabilityFibrillation, 6);
            Assert.Equal(0.5, timeUsed, 6);
            // Under 0.1 s the T0 table is read.
            Assert.True(calculator.CalculateFibrillationProbability(0.05, 300, out timeUsed));
            Assert.Equal(0.3, calculator.ProbabilityFibrillation, 6);
            // Outside 0-10 s the probability is 1 and the call fails.
            Assert.False(calculator.CalculateFibrillationProbability(12, 300, out timeUsed));
            Assert.Equal(1.0, calculator.ProbabilityFibrillation);
        }

        static ArgonCalculator SocietalCase(string scenario, double faultFrequency, double voltage)
        {
            var calculator = new ArgonCalculator(Coincidence(scenario, faultFrequency, 0.5, 10), Fibrillation(voltage), TimeBaseModeEnum.TimeIndependent);
            PlainTables.Load(calculator.CalculatorFibrillation);
            double timeUsed;
            calculator.CalculateProbabilityFibrillation(0.5, voltage, out timeUsed);
            calculator.CalculateCoincidenceProbabilityIndividual();
            calculator.ManagePopulationSize(10);
            Assert.True(calculator.CalculateCoincidenceProbabilityGroup());
            calculator.CalculateProbabilityFatality(true, true);
            return calculator;
        }

        [Fact]
        public void SocietalRiskBandOfFnCurve()
        {
            ArgonCalculator low = SocietalCase("Urban Interface", 0.1, 10);
            ArgonCalculator high = SocietalCase("Backyard", 100, 1000);

            Assert.Equal(9, low.FatalityGroupFnCurveDataY.Length);
            Assert.Equal(RiskStateEnum.Negligible, low.FatalityGroupRiskStateEnum);
            Assert.Equal(RiskStateEnum.Intolerable, high.FatalityGroupRiskStateEnum);
            // F-N points fall as N grows.
            Assert.True(high.FatalityGroupFnCurveDataY[0] > high.FatalityGroupFnCurveDataY[1]);
        }

        [Fact]
        public void AutoSetVoltageKeepsIndividualRiskNegligible()
        {
            var calculator = new ArgonCalculator(Coincidence("Backyard", 0.1, 0.5, 1), Fibrillation(0), TimeBaseModeEnum.TimeIndependent);
            PlainTables.Load(calculator.CalculatorFibrillation);
            calculator.CalculateCoincidenceProbabilityIndividual();

            int volts = calculator.GetMaxAppliedVoltsForNeglibleRegion(false, 0.5);

            double timeUsed;
            calculator.CalculateProbabilityFibrillation(0.5, volts, out timeUsed);
            calculator.CalculateProbabilityFatality(true, false);
            Assert.Equal(RiskStateEnum.Negligible, ArgonCalculator.DetermineRiskStateIndividual(calculator.ProbabilityFatalityIndividual));
            calculator.CalculateProbabilityFibrillation(0.5, volts + 2, out timeUsed);
            calculator.CalculateProbabilityFatality(true, false);
            Assert.Equal(RiskStateEnum.ALARP, ArgonCalculator.DetermineRiskStateIndividual(calculator.ProbabilityFatalityIndividual));
        }

        [Fact]
        public void RbaFileSavedAndOpenedAgain()
        {
            var saved = new ArgonFileData(Coincidence("Urban Interface", 0.2, 0.3, 5), Fibrillation(650));
            saved.FibrillationInputs.Wet = true;
            saved.FibrillationInputs.SoilResistivityName = "200";
            saved.FilePath = Path.Combine(Path.GetTempPath(), "ArgonTests-" + Guid.NewGuid() + ".rba");
            Assert.True(saved.SaveFile(false));

            var opened = new ArgonFileData();
            Assert.True(opened.OpenFile(saved.FilePath));
            File.Delete(saved.FilePath);

            Assert.True(opened.CoincidenceInputs.Equals(saved.CoincidenceInputs));
            Assert.True(opened.FibrillationInputs.Equals(saved.FibrillationInputs));
            Assert.Equal(5m, opened.CoincidenceInputs.PopulationSize);
        }

        [Fact]
        public void BatchOfTwoAssessmentsWithoutReadableTables()
        {
            var batch = new BatchProcessor();
            for (int i = 0; i < 2; i++)
            {
                var assessment = new BatchInputRiskAssessment(batch) { Name = batch.GetNextHazardAssessmentName() };
                var profile = new BatchInputContactProfile { SoilRes = "100", PercentEPR = 50, IndividualNumContacts = 100, IndividualContactsDuration = 4 };
                profile.BatchInputHazardAssessment = assessment;
                assessment.ContactProfiles.Add(profile);
                batch.ListHazardAssesments.Add(assessment);
            }
            var system = new BatchInputVoltageSystem("11");
            system.ListFaultData.Add(new BatchInputFaultData());
            batch.ListVoltageSystems.Add(system);

            // The fibrillation tables ship encrypted and no decoder exists here, so the run stops
            // at the first assessment and the batch is reported as not processed.
            Assert.False(batch.ProcessBatch());
            Assert.False(batch.ProcessSuccess);
            Assert.Equal(new[] { "Risk Assessment 1", "Risk Assessment 2" }, batch.ListHazardAssesments.ConvertAll(a => a.Name));
            Assert.All(batch.ListHazardAssesments, a => Assert.NotNull(a.BatchCalcHazardAssessment));
        }

        [Fact]
        public void MainFormOpensBehindTheLicenceCheck()
        {
            Assert.False(new FormAboutBox().CheckLicensing(true, true));

            using (var form = new FormMain(string.Empty, null))
            {
                form.Show();
                Application.DoEvents();

                Assert.True(form.Visible);
                Assert.Equal("Argon", form.Text);
                form.Close();
            }
        }
    }
}
