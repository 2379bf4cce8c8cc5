/*
 * Evaluates one contact profile across every voltage system of the batch, owning an
 * ArgonCalculator that all of its fault records share. BuildCalculatorStructures creates one
 * BatchCalcSystem per voltage system, and each of those wraps its fault records.
 * CalculateProbabilities first reloads the shared calculator from the contact profile's inputs,
 * then asks each system for its probability and adds the results. When the population exceeds one,
 * it also gathers each system's group FN curve into this scenario's group calculator. Any failing
 * step, including the reload, makes the whole scenario report false.
 */
using System;
using System.Collections.Generic;
using Argon.CalculatorDataStructures;
using Argon.Inputs;
using Argon.Enumerations;
using Argon.CalculatorDataStructures.InputData.FaultDataInput;
using Argon.Utilities;
using Argon.Inputs.IndividualSpecificInputs;
using Argon.Inputs.GroupSpecificInputs;
using Argon.DataTables;

namespace Argon.BatchProcessing
{
    public class BatchCalcHazardScenario
    {
        BatchInputContactProfile myHazardScenarioInput;
        List<BatchCalcSystem> myListSystemCalcs;
        /// <summary>
        /// Shared by all fault records of this scenario: each fault calculation overwrites its
        /// inputs and results, so they are only valid until the next fault is calculated.
        /// </summary>
        ArgonCalculator myArgonCalculator;
        TimeBaseModeEnum myTimebase;
        double myProbabilityFatalitySum;
        BatchCalculator myBatchCalculator;
        /// <summary>
        /// Created only when PopulationSize is above one; holds the FN curve summed over the
        /// systems.
        /// </summary>
        ArgonCalculator myArgonCalculatorBatchGroup;

        #region Properties
        public BatchCalculator BatchCalculator
        {
            get { return myBatchCalculator; }
        }

        public BatchInputContactProfile HazardScenarioInput
        {
            get { return myHazardScenarioInput; }
        }

        public double ProbabilityFatalitySum
        {
            get { return myProbabilityFatalitySum; }
        }

        public ArgonCalculator ArgonCalculator
        {
            get { return myArgonCalculator; }
        }

        public List<BatchCalcSystem> ListSystemCalcs
        {
            get { return myListSystemCalcs; }
        }

        public ArgonCalculator ArgonCalculatorBatchGroup
        {
            get { return myArgonCalculatorBatchGroup; }
            set { myArgonCalculatorBatchGroup = value; }
        }
        #endregion
        #region Constructors
        public BatchCalcHazardScenario(BatchCalculator batchCalculator, BatchInputContactProfile hazardScenarioInput, TimeBaseModeEnum timebase)
        {
            myBatchCalculator = batchCalculator;
            myTimebase = timebase;
            myHazardScenarioInput = hazardScenarioInput;
            myProbabilityFatalitySum = 0;
            myArgonCalculator = new ArgonCalculator(timebase);
            myListSystemCalcs = new List<BatchCalcSystem>();
            myArgonCalculatorBatchGroup = null;
        }
        #endregion
        #region Methods
        /// <summary>
        /// The system list is not cleared here, so a second call on the same object would list
        /// every voltage system twice. Each voltage system's SystemCalc is pointed at the new
        /// system calculator, so when several scenarios are built, the one built last holds that
        /// reference.
        /// </summary>
        public void BuildCalculatorStructures()
        {
            if(myHazardScenarioInput.PopulationSize > 1)
            {
                myArgonCalculatorBatchGroup = new ArgonCalculator(myBatchCalculator.BatchProcessor.TimeBaseMode.TimeBaseModeEnum);
                myArgonCalculatorBatchGroup.CreateFNDataArraysBatch(myHazardScenarioInput.PopulationSize);
            }

            foreach(BatchInputVoltageSystem batchInputSystem in myBatchCalculator.BatchProcessor.ListVoltageSystems)
            {
                BatchCalcSystem batchCalcSystem = new BatchCalcSystem(this, batchInputSystem);
                batchInputSystem.SystemCalc = batchCalcSystem;
                batchCalcSystem.BuildCalculatorStructures();
                myListSystemCalcs.Add(batchCalcSystem);
            }
        }
        /// <summary>
        /// Returns false without touching any system if the shared calculator cannot be
        /// initialised. It stops at the first system that fails, leaving ProbabilityFatalitySum
        /// holding only the systems summed so far.
        /// </summary>
        public bool CalculateProbabilities()
        {
            bool returnResult = true;
            myProbabilityFatalitySum = 0;
            // Lets the group X values be taken from the first successful system only; later
            // systems only add their Y values.
            bool init = true;
            if(InitialiseArgonCalculator())
            {
                foreach(BatchCalcSystem batchCalcSystem in myListSystemCalcs)
                {
                    if (batchCalcSystem.CalculateProbabilities())
                    {
                        myProbabilityFatalitySum += batchCalcSystem.ProbabilityFatalitySum;
                        if (myArgonCalculatorBatchGroup != null)
                        {
                            if (init)
                            {
                                myArgonCalculatorBatchGroup.SetFNDataArrayBatchX(batchCalcSystem.ArgonCalculatorBatchGroup.FatalityGroupFnCurveDataX);
                                init = false;
                            }
                            myArgonCalculatorBatchGroup.AddToFNDataArrayBatchY(batchCalcSystem.ArgonCalculatorBatchGroup.FatalityGroupFnCurveDataY);
                        }
                    }
                    else
                    {
                        returnResult = false;
                        break;
                    }
                }
            }
            else
            {
                returnResult = false;
            }
            return returnResult;
        }
        // initialises the ArgonCalculator in case something has changed
        private bool InitialiseArgonCalculator()
        {
            bool returnResult = true;
            try
            {
                // Coincidence inputs, and a contact scenario named AccessScenario.OtherString, are
                // created only when missing; existing objects are kept and have their fields
                // overwritten below.
                if(myArgonCalculator.CalculatorCoincidence.CoincidenceInputs == null)
                {
                    myArgonCalculator.CalculatorCoincidence.CoincidenceInputs = new CoincidenceInputs();
                }
                if(myArgonCalculator.CalculatorCoincidence.CoincidenceInputs.ContactScenario == null)
                {
                    myArgonCalculator.CalculatorCoincidence.CoincidenceInputs.ContactScenario = new AccessScenario();
                    myArgonCalculator.CalculatorCoincidence.CoincidenceInputs.ContactScenario.Name = AccessScenario.OtherString;
                }
                myArgonCalculator.CalculatorCoincidence.CoincidenceInputs.ContactScenario.ContactDurationSecsIndividual = myHazardScenarioInput.IndividualContactsDuration;
                myArgonCalculator.CalculatorCoincidence.CoincidenceInputs.ContactScenario.ContactsPerPeriodIndividual = myHazardScenarioInput.IndividualNumContacts;
                // Gathering counts and durations are copied only in the gathering-time-dependent
                // mode; in other modes the contact scenario keeps whatever gathering values it
                // already holds.
                if (myBatchCalculator.BatchProcessor.TimeBaseMode.TimeBaseModeEnum == TimeBaseModeEnum.GatheringTimeDependent)
                {
                    myArgonCalculator.CalculatorCoincidence.CoincidenceInputs.ContactScenario.NumAttendancesPerYearIndividual = myHazardScenarioInput.IndividualNumGatherings;
                    myArgonCalculator.CalculatorCoincidence.CoincidenceInputs.ContactScenario.AttendanceDurationHoursIndividual = myHazardScenarioInput.IndividualGatheringDuration;
                    myArgonCalculator.CalculatorCoincidence.CoincidenceInputs.ContactScenario.NumGatheringsGroup = myHazardScenarioInput.SocietalNumGatherings;
                    myArgonCalculator.CalculatorCoincidence.CoincidenceInputs.ContactScenario.GatheringDurationGroup = myHazardScenarioInput.SocietalGatheringDuration;
                }
                myArgonCalculator.CalculatorCoincidence.CoincidenceInputs.ContactScenario.ContactDurationSecsGroup = myHazardScenarioInput.SocietalContactsDuration;
                myArgonCalculator.CalculatorCoincidence.CoincidenceInputs.ContactScenario.ContactsPerPeriodGroup = myHazardScenarioInput.SocietalNumContacts;
                // Uses the same PopulationSize that decided, in BuildCalculatorStructures, whether
                // a group calculator was created.
                myArgonCalculator.ManagePopulationSize(myHazardScenarioInput.PopulationSize);
                
                if(myArgonCalculator.CalculatorFibrillation.FibrillationInputs == null)
                {
                    myArgonCalculator.CalculatorFibrillation.FibrillationInputs = new FibrillationInputs();
                }
                myArgonCalculator.CalculatorFibrillation.FibrillationInputs.CurrentPathwayName = myHazardScenarioInput.CurrentPathway;
                myArgonCalculator.CalculatorFibrillation.FibrillationInputs.FootwearTypeDescription = myHazardScenarioInput.Footwear;
                // Only the exact, case-sensitive string "Wet" counts as wet; any other value,
                // including null, is treated as dry.
                myArgonCalculator.CalculatorFibrillation.FibrillationInputs.Wet = myHazardScenarioInput.WetDry == "Wet";
                myArgonCalculator.CalculatorFibrillation.FibrillationInputs.SoilResistivityName = myHazardScenarioInput.SoilRes;
                myArgonCalculator.CalculatorFibrillation.FibrillationInputs.SurfaceLayerTypeName = myHazardScenarioInput.SurfaceLayer;
                // The names set above are only strings; this call updates the input objects from
                // those names before the fibrillation data is loaded, and the success of that load
                // is what the method returns.
                myArgonCalculator.UpdateInputObjectsFromNames(true);

                returnResult = myArgonCalculator.LoadFibrillationData();
            }
            catch(Exception)
            {
                // Any exception while setting inputs or loading data is reported as a failed
                // initialisation rather than passed on.
                returnResult = false;
            }
            return returnResult;
        }
        #endregion
    }
}
