/*
 * Runs the batch risk for a whole assessment by building one BatchCalcHazardScenario per contact
 * profile and summing their fatality probabilities. When the population is larger than one, a
 * separate group calculator collects the scenarios' FN curve data: the X values come once from the
 * first successful scenario, and each scenario's Y values are added on. CalculateProbabilities
 * rebuilds the structures first whenever the input is marked dirty. It stops at the first failing
 * scenario and only prepares the group curve for post-processing when all succeed.
 * GetHighestRiskState combines the individual sum with the group result where there is one.
 */
using System.Collections.Generic;
using Argon.CalculatorDataStructures;
using Argon.Enumerations;
using Argon.Utilities;

namespace Argon.BatchProcessing
{
    public class BatchCalcHazardAssessment
    {
        List<BatchCalcHazardScenario> myHazardScenarioCalcs;
        /// <summary>
        /// Sum of the scenarios' fatality probabilities; reset to zero at the start of
        /// CalculateProbabilities and left partial if a scenario fails.
        /// </summary>
        double myProbabilityFatalitySum;
        BatchInputRiskAssessment myBatchInputHazardAssessment;
        BatchCalculator myBatchCalculator;
        /// <summary>
        /// Null unless PopulationSize is above one; its presence is what turns on group FN
        /// aggregation and the group risk state.
        /// </summary>
        ArgonCalculator myArgonCalculatorBatchGroup;

        #region Properties
        public double ProbabilityFatality
        {
            get { return myProbabilityFatalitySum; }
            set { myProbabilityFatalitySum = value; }
        }

        public ArgonCalculator ArgonCalculatorBatchGroup
        {
            get { return myArgonCalculatorBatchGroup; }
            set { myArgonCalculatorBatchGroup = value; }
        }

        public List<BatchCalcHazardScenario> ListInputs
        {
            get { return myHazardScenarioCalcs; }
        }

        public BatchInputRiskAssessment BatchInputHazardAssessment
        {
            get { return myBatchInputHazardAssessment; }
        }
        #endregion
        #region Constructors
        public BatchCalcHazardAssessment(BatchInputRiskAssessment inputHazardAssessment, BatchCalculator batchCalculator)
        {
            myBatchInputHazardAssessment = inputHazardAssessment;
            myBatchCalculator = batchCalculator;
            myHazardScenarioCalcs = null;
            myProbabilityFatalitySum = 0;
            myArgonCalculatorBatchGroup = null;
        }
        #endregion
        #region Methods
        /// <summary>
        /// Discards any previous scenarios and group calculator, then builds a fresh set; each
        /// contact profile is given a back reference to its scenario calculator before that
        /// scenario builds its own systems.
        /// </summary>
        public void BuildCalculatorStructures()
        {
            myArgonCalculatorBatchGroup = null;
            myHazardScenarioCalcs = new List<BatchCalcHazardScenario>();
            if(myBatchInputHazardAssessment.PopulationSize > 1)
            {
                myArgonCalculatorBatchGroup = new ArgonCalculator(myBatchCalculator.BatchProcessor.TimeBaseMode.TimeBaseModeEnum);
                myArgonCalculatorBatchGroup.CreateFNDataArraysBatch(myBatchInputHazardAssessment.PopulationSize);
            }

            foreach(BatchInputContactProfile batchInputContactProfile in myBatchInputHazardAssessment.ContactProfiles)
            {
                BatchCalcHazardScenario batchCalcHazardScenario = new BatchCalcHazardScenario(myBatchCalculator, batchInputContactProfile, myBatchCalculator.BatchProcessor.TimeBaseMode.TimeBaseModeEnum);
                batchInputContactProfile.BatchCalcHazardScenario = batchCalcHazardScenario;
                batchCalcHazardScenario.BuildCalculatorStructures();
                myHazardScenarioCalcs.Add(batchCalcHazardScenario);
            }
        }

        public bool CalculateProbabilities()
        {
            bool returnResult = true;

            myProbabilityFatalitySum = 0;
            // True until the first scenario succeeds, so the group X values are set from that
            // scenario alone.
            bool init = true;
            if (myBatchInputHazardAssessment.Dirty)
            {
                BuildCalculatorStructures();
                myBatchInputHazardAssessment.Dirty = false;
            }
            foreach (BatchCalcHazardScenario batchCalcHazardScenario in myHazardScenarioCalcs)
            {
                if (batchCalcHazardScenario.CalculateProbabilities())
                {
                    myProbabilityFatalitySum += batchCalcHazardScenario.ProbabilityFatalitySum;
                    if (myArgonCalculatorBatchGroup != null)
                    {
                        if (init)
                        {
                            myArgonCalculatorBatchGroup.SetFNDataArrayBatchX(batchCalcHazardScenario.ArgonCalculatorBatchGroup.FatalityGroupFnCurveDataX);
                            init = false;
                        }
                        myArgonCalculatorBatchGroup.AddToFNDataArrayBatchY(batchCalcHazardScenario.ArgonCalculatorBatchGroup.FatalityGroupFnCurveDataY);
                    }
                }
                else
                {
                    returnResult = false;
                    break;
                }
            }

            // Target points are generated only when every scenario succeeded, so a partial group
            // curve is not post-processed here.
            if (returnResult && myArgonCalculatorBatchGroup != null)
            {
                myArgonCalculatorBatchGroup.GenerateTargetPointsForPostBatchProcessing(1e-09);
            }

            return returnResult;
        }

        /// <summary>
        /// With no group calculator, the individual state from the summed probability is returned
        /// as it is; otherwise the result is the higher of that state and the group state.
        /// </summary>
        public RiskStateEnum GetHighestRiskState()
        {
            RiskStateEnum result = RiskStateEnum.NotAssigned;
            RiskStateEnum individualState = ArgonCalculator.DetermineRiskStateIndividual(ProbabilityFatality);

            if (ArgonCalculatorBatchGroup == null)
            {
                result = individualState;
            }
            else
            {
                RiskStateEnum groupState = ArgonCalculatorBatchGroup.DetermineGroupRiskStateBatch();

                result = RiskStateHelper.GetHighestState(individualState, groupState);
            }

            return result;
        }
        #endregion
    }
}
