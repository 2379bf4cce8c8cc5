/*
 * Runs a batch of hazard assessment calculations over the assessments and voltage systems held by
 * a BatchProcessor. ProcessBatch first rebuilds one BatchCalcHazardAssessment per input
 * assessment, links each input to its calc, then has every calc compute probabilities in list
 * order. GetOverallRiskState folds the calcs' highest risk states into a single result. The
 * progress handler, abort flag and processed counter are public state, and each calc is given this
 * calculator when it is created.
 */
using System;
using System.Collections.Generic;

namespace Argon.BatchProcessing
{
    public class BatchCalculator
    {
        #region Private Members
        private List<BatchCalcHazardAssessment> myListHazardAssessmentCalcs;
        EventHandler myUpdateProgress;
        int myNumScenariosProcessed;
        int myNumTotalScenarios;
        BatchProcessor myBatchProcessor;
        bool myAbortBatch;
        #endregion
        #region Public Properties
        public int NumTotalScenarios { get { return myNumTotalScenarios; } }
        /// <summary>
        /// Settable from outside; ProcessBatch never resets it, so a second run keeps counting from
        /// the old value unless a caller resets it.
        /// </summary>
        public int NumScenariosProcessed { get { return myNumScenariosProcessed; } set { myNumScenariosProcessed = value; } }
        public EventHandler UpdateProgress { get { return myUpdateProgress; } set { myUpdateProgress = value; } }
        public bool AbortBatch { get { return myAbortBatch; } set { myAbortBatch = value; } }
        public List<BatchCalcHazardAssessment> ListHazardAssessmentCalcs { get { return myListHazardAssessmentCalcs; } }
        public BatchProcessor BatchProcessor { get { return myBatchProcessor; } } 
        #endregion
        #region Public Methods
        public BatchCalculator(BatchProcessor batchProcessor)
        {
            myBatchProcessor = batchProcessor;
            myAbortBatch = false;
            // Computed once here as hazard scenarios times fault data scenarios, for example 3 × 4
            // = 12, so later changes to the processor's counts are not reflected.
            myNumTotalScenarios = myBatchProcessor.NumTotalHazardScenarios * myBatchProcessor.NumFaultDataScenarios;
            
            myListHazardAssessmentCalcs = new List<BatchCalcHazardAssessment>();
        }

        /// <summary>
        /// Returns false as soon as any calc fails; the remaining calcs are skipped. With no
        /// assessments the loop does not run and the result is true.
        /// </summary>
        public bool ProcessBatch()
        {
            bool result = true;
            // Clears each fault data's system list, then rebuilds. The calculation list is also
            // cleared, so a second call replaces the old set with a fresh one.
            BuildCalculatorStructures();

            foreach (BatchCalcHazardAssessment calc in myListHazardAssessmentCalcs)
            {
                if (!calc.CalculateProbabilities())
                {
                    result = false;
                    break;
                }
            }

            return result;
        }

        private void BuildCalculatorStructures()
        {
            foreach (BatchInputVoltageSystem voltageSystem in myBatchProcessor.ListVoltageSystems)
            {
                foreach (BatchInputFaultData data in voltageSystem.ListFaultData)
                {
                    data.ListBatchCalcSystem.Clear();
                }
            }

            myListHazardAssessmentCalcs.Clear();
            foreach (BatchInputRiskAssessment assessment in myBatchProcessor.ListHazardAssesments)
            {
                BatchCalcHazardAssessment newCalc = new BatchCalcHazardAssessment(assessment, this);
                // The input assessment's link is replaced on every rebuild, so it always points at
                // the newest calc, and it is set before that calc builds its own structures.
                assessment.BatchCalcHazardAssessment = newCalc;
                newCalc.BuildCalculatorStructures();
                myListHazardAssessmentCalcs.Add(newCalc);
            }
        }
        #endregion
        #region Utility
        public Argon.Enumerations.RiskStateEnum GetOverallRiskState()
        {
            // Starting at NotAssigned means an empty calc list returns NotAssigned.
            Argon.Enumerations.RiskStateEnum state = Argon.Enumerations.RiskStateEnum.NotAssigned;
            if (ListHazardAssessmentCalcs != null)
            {
                // iterate through hazard assessments and determine highest risk state
                foreach (BatchCalcHazardAssessment calc in ListHazardAssessmentCalcs)
                {
                    // get the risk state of the calc            
                    state = Argon.Utilities.RiskStateHelper.GetHighestState(state, calc.GetHighestRiskState());
                }
            }
            return state;
        }

        #endregion
    }
}
