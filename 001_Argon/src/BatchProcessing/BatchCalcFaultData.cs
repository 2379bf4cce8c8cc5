/*
 * Computes the individual fatality probability for one fault record within a hazard scenario,
 * using the scenario's shared ArgonCalculator. It scales the fault's EPR by the scenario's
 * percentage and runs the fibrillation calculation. It then feeds the fault frequency and the
 * clearing time actually used into the coincidence inputs before computing coincidence and
 * fatality. Because every fault record of the scenario shares that calculator, its results
 * describe only the most recent call, so callers read them straight after CalculateProbabilities
 * returns. Each success also advances the batch's processed count and raises its progress
 * callback.
 */
using System;
using Argon.CalculatorDataStructures;
using Argon.Inputs.IndividualSpecificInputs;
using Argon.Inputs.GroupSpecificInputs;
using Argon.CalculatorDataStructures.InputData.FaultDataInput;
using Argon.Utilities;
using Argon.Integration;
using Argon.Enumerations;

namespace Argon.BatchProcessing
{
    public class BatchCalcFaultData
    {
        /// <summary>
        /// Individual fatality probability from the last successful CalculateProbabilities; a
        /// failing call leaves it unchanged.
        /// </summary>
        double myProbabilityFatality;
        BatchCalcHazardScenario myHazardScenarioCalc;
        BatchInputFaultData myInputFaultData;

        #region Properties
        public double ProbabilityFatality
        {
            get { return myProbabilityFatality; }
        }

        public BatchCalcHazardScenario HazardScenarioCalc
        {
            get { return myHazardScenarioCalc; }
            set { myHazardScenarioCalc = value; }
        }

        public BatchInputFaultData InputFaultData
        {
            get { return myInputFaultData; }
            set { myInputFaultData = value; }
        }
        #endregion
        #region Constructors
        public BatchCalcFaultData(BatchInputFaultData inputFaultData, BatchCalcHazardScenario eg0Calcs)
        {
            myInputFaultData = inputFaultData;
            myHazardScenarioCalc = eg0Calcs;
        }
        #endregion
        #region Methods
        /// <summary>
        /// Returns false, with no count or progress update, when the scenario has no PercentEPR,
        /// when the fibrillation calculation fails or when any exception is thrown. calcSocietal
        /// adds the group coincidence calculation and is also passed on to the fatality step.
        /// </summary>
        public bool CalculateProbabilities(bool calcSocietal)
        {
            bool returnResult = true;

            try
            {
                double clearingTimeUsed;

                if (myHazardScenarioCalc.HazardScenarioInput.PercentEPR.HasValue)
                {

                    // The EPR is scaled by the scenario percentage, so EPR 2000 with PercentEPR 25
                    // passes 2000 * 25 / 100 = 500.
                    if (myHazardScenarioCalc.ArgonCalculator.CalculateProbabilityFibrillation(myInputFaultData.ClearingTime,
                        myInputFaultData.EPR * myHazardScenarioCalc.HazardScenarioInput.PercentEPR.Value / 100.0,
                        out clearingTimeUsed))
                    {
                        myInputFaultData.ClearingTimeUsed = clearingTimeUsed;

                        myHazardScenarioCalc.ArgonCalculator.CalculatorCoincidence.CoincidenceInputs.FaultFrequency = myInputFaultData.FaultFrequency;
                        // Setting of FaultDuration in coincidence data object to use adjusted clear time
                        myHazardScenarioCalc.ArgonCalculator.CalculatorCoincidence.CoincidenceInputs.FaultDuration = myInputFaultData.ClearingTimeUsed;

                        myHazardScenarioCalc.ArgonCalculator.CalculateCoincidenceProbabilityIndividual();
                        if (calcSocietal)
                        {
                            myHazardScenarioCalc.ArgonCalculator.CalculateCoincidenceProbabilityGroup();
                        }
                        myHazardScenarioCalc.ArgonCalculator.CalculateProbabilityFatality(true, calcSocietal);
                        myProbabilityFatality = myHazardScenarioCalc.ArgonCalculator.ProbabilityFatalityIndividual;

                        // Counted once per fault record that succeeds, and the progress handler
                        // receives the BatchCalculator as its sender.
                        myHazardScenarioCalc.BatchCalculator.NumScenariosProcessed++;
                        if (myHazardScenarioCalc.BatchCalculator.UpdateProgress != null)
                            myHazardScenarioCalc.BatchCalculator.UpdateProgress( myHazardScenarioCalc.BatchCalculator, new System.EventArgs());
                    }
                    else
                    {
                        returnResult = false;
                        return returnResult;
                    }
                }
                else
                {
                    returnResult = false;
                }
             }
            catch (Exception)
            {
                returnResult = false;
                return returnResult;
            }
            return returnResult;
        }
        #endregion
    }
}
