/*
 * Sums the fatality probabilities of one voltage system's fault records within one hazard
 * scenario. Fault records are calculated one after another on the scenario's shared
 * ArgonCalculator. After each one, this class copies the calculator's group FN curve into its own
 * group calculator before the next fault overwrites it. The batch's abort flag is checked before
 * every fault record, and the first abort or failure ends the loop with false.
 */
using System.Collections.Generic;
using Argon.CalculatorDataStructures;
using Argon.Enumerations;
using Argon.Inputs.GroupSpecificInputs;
using Argon.Inputs.IndividualSpecificInputs;

namespace Argon.BatchProcessing
{
    public class BatchCalcSystem
    {
        double myProbabilityFatalitySum;
        BatchInputVoltageSystem mySystemInput;
        List<BatchCalcFaultData> myListFaultDataCalcs;
        BatchCalcHazardScenario myHazardScenarioCalcs;
        /// <summary>
        /// Exists only when the scenario population is above one; its presence also decides whether
        /// fault records run the societal calculation.
        /// </summary>
        ArgonCalculator myArgonCalculatorBatchGroup;

        #region Properties
        public double ProbabilityFatalitySum
        {
            get { return myProbabilityFatalitySum; }
            set { myProbabilityFatalitySum = value; }
        }

        public BatchInputVoltageSystem VoltageSystem
        {
            get { return mySystemInput; }
        }

        public List<BatchCalcFaultData> ListFaultDataCalcs
        {
            get { return myListFaultDataCalcs; }
        }

        public ArgonCalculator ArgonCalculatorBatchGroup
        {
            get { return myArgonCalculatorBatchGroup; }
            set { myArgonCalculatorBatchGroup = value; }
        }
        #endregion
        #region Constructors
        public BatchCalcSystem(BatchCalcHazardScenario hazardScenarioCalc, BatchInputVoltageSystem inputSystem)
        {
            myHazardScenarioCalcs = hazardScenarioCalc;
            mySystemInput = inputSystem;
            myProbabilityFatalitySum = 0;
            myListFaultDataCalcs = new List<BatchCalcFaultData>();
            myArgonCalculatorBatchGroup = null;
        }
        #endregion
        #region Methods
        /// <summary>
        /// Each fault record input also gets this system calculator added to its
        /// ListBatchCalcSystem. Because every scenario builds its own system for each voltage
        /// system, a fault record ends up with one entry per scenario built.
        /// </summary>
        public void BuildCalculatorStructures()
        {
            //if group fatality needed then need to set this up too
            if(myHazardScenarioCalcs.HazardScenarioInput.PopulationSize > 1)
            {
                myArgonCalculatorBatchGroup = new ArgonCalculator(myHazardScenarioCalcs.BatchCalculator.BatchProcessor.TimeBaseMode.TimeBaseModeEnum);
                myArgonCalculatorBatchGroup.CreateFNDataArraysBatch(myHazardScenarioCalcs.HazardScenarioInput.PopulationSize);
            }

            foreach(BatchInputFaultData batchInputFaultData in mySystemInput.ListFaultData)
            {
                BatchCalcFaultData batchCalcFaultData = new BatchCalcFaultData(batchInputFaultData, myHazardScenarioCalcs);
                batchInputFaultData.ListBatchCalcSystem.Add(this);
                myListFaultDataCalcs.Add(batchCalcFaultData);
            }
        }

        public bool CalculateProbabilities()
        {
            bool returnResult = true;

            myProbabilityFatalitySum = 0;
            bool init = true;
            foreach (BatchCalcFaultData batchCalcFaultData in myListFaultDataCalcs)
            {
                // Checked before each fault record, so an abort takes effect between faults and
                // leaves the sum holding only those already processed.
                if (myHazardScenarioCalcs.BatchCalculator.AbortBatch)
                {
                    returnResult = false;
                    break;
                }

                if (batchCalcFaultData.CalculateProbabilities(myArgonCalculatorBatchGroup != null))
                {
                    myProbabilityFatalitySum += batchCalcFaultData.ProbabilityFatality;
                    if (myArgonCalculatorBatchGroup != null)
                    {
                        if (init)
                        {
                            // Read from the scenario's shared calculator, not from the fault
                            // object, straight after that fault's calculation.
                            myArgonCalculatorBatchGroup.SetFNDataArrayBatchX(myHazardScenarioCalcs.ArgonCalculator.FatalityGroupFnCurveDataX);
                            init = false;
                        }
                        myArgonCalculatorBatchGroup.AddToFNDataArrayBatchY(myHazardScenarioCalcs.ArgonCalculator.FatalityGroupFnCurveDataY);
                    }
                }
                else
                {
                    returnResult = false;
                    break;
                }
            }
            return returnResult;
        }
        #endregion
    }
}
