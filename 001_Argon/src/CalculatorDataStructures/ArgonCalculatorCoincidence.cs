/*
 * Computes the chance that a fault coincides with a person's contact, as a single value for one
 * person and as an array for groups of 1 to N people, and stores both raw and reduced results for
 * the properties to read. Callers construct or initialise the calculator with inputs and a
 * time-base mode. For groups they must call ManagePopulationSize with more than one person before
 * CalculateCoincidenceProbabilityGroup, or the group method returns false. Both calculate methods
 * clamp the reduction factor to 0–1, and in gathering mode they also scale by the share of the
 * year spent at gatherings. The static helpers offer the same formulas without instance state.
 */
using System;

namespace Argon.CalculatorDataStructures
{
    // ------------------------------------------------------------------------
    // This class calculates the probability of coincidence between a fault
    // and a contact, for an individual and for a group of people.
    // ------------------------------------------------------------------------
    public class ArgonCalculatorCoincidence
    {
        #region Private Config Variables
        /// <summary>
        /// Hours in a 365.25-day year; converts per-hour contact counts to yearly counts and
        /// gathering hours to a fraction of the year.
        /// </summary>
        private const double HoursPerYear = 8766.0;
        #endregion

        #region Private Variables
        private Argon.Inputs.CoincidenceInputs myCoincidenceInputs;
        private Argon.Enumerations.TimeBaseModeEnum myTimeBaseMode;
        /// <summary>
        /// Group results indexed by population size minus one; both arrays are created or dropped
        /// together by ManagePopulationSize and are null until it is called with more than one
        /// person.
        /// </summary>
        private double[] myProbabilityCoincidenceGroupRaw;
        private double[] myProbabilityCoincidenceGroupFinal;
        /// <summary>
        /// Final is Raw times the reduction factor, and in gathering mode also times the gathering
        /// share of the year.
        /// </summary>
        private double myProbabilityCoincidenceIndividualFinal;
        private double myProbabilityCoincidenceIndividualRaw;
        #endregion

        #region Public Properties

        public double[] ProbabilityCoincidenceGroupFinal
        {
            get { return myProbabilityCoincidenceGroupFinal; }
        }

        public double ProbabilityCoincidenceIndividualFinal
        {
            get { return myProbabilityCoincidenceIndividualFinal; }
        }
        /// <summary>
        /// Returns the reduction factor exactly as stored, without the 0–1 clamping the calculate
        /// methods apply, and 1 when there are no inputs or no reduction.
        /// </summary>
        public double CoincidenceReductionFactor
        {
            get
            {
                double red = 1;

                if (myCoincidenceInputs != null && myCoincidenceInputs.CoincidenceReduction != null)
                {
                    red = myCoincidenceInputs.CoincidenceReduction.ReductionFactor;
                }

                return red;
            }
        }

        public Argon.Inputs.CoincidenceInputs CoincidenceInputs
        {
            get { return myCoincidenceInputs; }
            set { myCoincidenceInputs = value; }
        }

        public bool ValidInputsIndividual
        {
            get { return CommonInputsValid(); }
        }

        /// <summary>
        /// Generalised time-dependent mode needs no contact scenario because its raw individual
        /// probability comes from OverrideCoincidenceProbabilityIndividual, so it is always valid
        /// here.
        /// </summary>
        private bool CommonInputsValid()
        {
            bool valid = true;

            if (myTimeBaseMode != Argon.Enumerations.TimeBaseModeEnum.GeneralisedTimeDependent)
            {
                if (myCoincidenceInputs == null || myCoincidenceInputs.ContactScenario == null)
                    valid = false;
            }

            return valid;
        }

        public bool ValidInputsGroup
        {
            get
            {
                bool valid = CommonInputsValid();

                // A population of exactly one makes the group result meaningless, so only the
                // individual result can be valid then.
                if (myCoincidenceInputs == null || myCoincidenceInputs.PopulationSize == 1)
                    valid = false;

                return valid;
            }
        }

        #endregion
        #region Constructor and Initialisers

        public ArgonCalculatorCoincidence(Argon.Inputs.CoincidenceInputs coincidenceInputs, 
            Argon.Enumerations.TimeBaseModeEnum timeBaseMode)
        {
            InitialiseCoincidenceCalculator(coincidenceInputs, timeBaseMode);
        }

        /// <summary>
        /// Starts from empty default inputs so the calculator can be created before real inputs are
        /// assigned through the CoincidenceInputs property.
        /// </summary>
        public ArgonCalculatorCoincidence(Argon.Enumerations.TimeBaseModeEnum timeBaseMode)
        {
            Argon.Inputs.CoincidenceInputs coincidenceInputs = new Argon.Inputs.CoincidenceInputs();
            InitialiseCoincidenceCalculator(coincidenceInputs, timeBaseMode);
        }

        /// <summary>
        /// Clears the individual results and the final group array reference, but not the raw group
        /// array, so ManagePopulationSize must be called again before any group calculation.
        /// </summary>
        public void InitialiseCoincidenceCalculator(Argon.Inputs.CoincidenceInputs coincidenceInputs, 
            Argon.Enumerations.TimeBaseModeEnum timeBaseMode)
        {
            myCoincidenceInputs = coincidenceInputs;
            myTimeBaseMode = timeBaseMode;
            myProbabilityCoincidenceGroupFinal = null;
            myProbabilityCoincidenceIndividualFinal = 0;
            myProbabilityCoincidenceIndividualRaw = 0;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Fills both group arrays for every population size from 1 up to the array length and
        /// returns false, leaving the arrays untouched, when inputs are missing, any key value is
        /// zero or the arrays have not been sized.
        /// </summary>
        public bool CalculateCoincidenceProbabilityGroup()
        {
            // 1. First check/ensure inputs are available to calculate the output.
            bool success = true;

            if (myCoincidenceInputs == null || myCoincidenceInputs.ContactScenario == null)
            {
                success = false;
            }


            // 1.5
            double faultFrequency = 0;
            double faultDuration = 0;
            double numContactsPerPeriod = 0;
            double contactDuration = 0;
            // Group exposure is fixed at one time unit here, which matches the exposure the
            // individual calculation passes to the formula.
            double exposureDurationHours = 1;
            double numGathersPerYear = 0;
            double gatherPercent = 0;
            double gatherDurationMultiplier = 0;

            if (success)
            {
                faultFrequency = myCoincidenceInputs.FaultFrequency;
                faultDuration = myCoincidenceInputs.FaultDuration;
                numContactsPerPeriod = myCoincidenceInputs.ContactScenario.ContactsPerPeriodGroup;
                contactDuration = myCoincidenceInputs.ContactScenario.ContactDurationSecsGroup;
            }

            // 2. Configure conditions if no exposure, contacts or frequencies are specified, no need
            //    to continue with further calculations
            if (faultFrequency == 0 || numContactsPerPeriod == 0 || contactDuration == 0)
            {
                success = false;
            }

            // The arrays exist only after ManagePopulationSize(n) with n greater than 1, so a
            // population of one always fails this check.
            if (myProbabilityCoincidenceGroupRaw == null || myProbabilityCoincidenceGroupFinal == null)
            {
                success = false;
            }

            // 3.3
            double coincidenceReductionFactor = 0;

            // A factor above 1 is cut to 1 and a negative factor becomes 0, so the final values
            // can never exceed the raw values.
            if (success)
            {
                if (myCoincidenceInputs.CoincidenceReduction == null)
                {
                    coincidenceReductionFactor = 1.0;
                }
                else if (myCoincidenceInputs.CoincidenceReduction.ReductionFactor > 1.0)
                {
                    coincidenceReductionFactor = 1.0;
                }
                else if (myCoincidenceInputs.CoincidenceReduction.ReductionFactor < 0.0)
                {
                    coincidenceReductionFactor = 0.0;
                }
                else
                {
                    coincidenceReductionFactor = myCoincidenceInputs.CoincidenceReduction.ReductionFactor;
                }
            }

            // 4
            if (success && myTimeBaseMode == Argon.Enumerations.TimeBaseModeEnum.GatheringTimeDependent)
            {
                gatherDurationMultiplier = myCoincidenceInputs.ContactScenario.GatheringDurationGroup;
                numGathersPerYear = myCoincidenceInputs.ContactScenario.NumGatheringsGroup;
                // For example, 2 hours per gathering times 50 gatherings gives 100 / 8766, about
                // 0.0114, of the year; shares over a whole year are capped at 1. Outside gathering
                // mode this stays 0 and is not applied.
                gatherPercent = gatherDurationMultiplier * numGathersPerYear / HoursPerYear;
                if (gatherPercent > 1.0)
                    gatherPercent = 1.0;
            }

            // 5. Evaluate the probability of coincidence and store in data array
            if (success)
            {
                // The number of clearing times passed to the societal model equals the population
                // size chosen in ManagePopulationSize.
                int numberClearingTimes = myProbabilityCoincidenceGroupRaw.Length;

                if (myTimeBaseMode == Argon.Enumerations.TimeBaseModeEnum.GatheringTimeDependent)
                {
                    // In gathering mode the contact count is treated as per hour and scaled to a
                    // yearly count, for example 0.5 per hour becomes 4383 per year.
                    double numYearly = numContactsPerPeriod * HoursPerYear;
                    SocietalCoincidence societalCoincidence = new SocietalCoincidence(faultDuration, contactDuration, exposureDurationHours,
                        numberClearingTimes, numYearly, faultFrequency);

                    societalCoincidence.Initialise();  // Statistics program loops only once this way
                    // The model is queried with one-based group sizes, while the arrays are
                    // zero-based, hence the j - 1 index.
                    for (int j = 1; j <= numberClearingTimes; j++)
                    {
                        myProbabilityCoincidenceGroupRaw[j - 1] = societalCoincidence.CalculateProbability(j);
                        myProbabilityCoincidenceGroupFinal[j - 1] = myProbabilityCoincidenceGroupRaw[j - 1] * coincidenceReductionFactor * gatherPercent;
                    }

                    societalCoincidence = null;
                }
                else
                {
                    SocietalCoincidence societalCoincidence = new SocietalCoincidence(faultDuration, contactDuration, exposureDurationHours,
                        numberClearingTimes, numContactsPerPeriod, faultFrequency);

                    societalCoincidence.Initialise();  // Statistics program loops only once this way
                    for (int j = 1; j <= numberClearingTimes; j++)
                    {
                        myProbabilityCoincidenceGroupRaw[j - 1] = societalCoincidence.CalculateProbability(j);
                        myProbabilityCoincidenceGroupFinal[j - 1] = myProbabilityCoincidenceGroupRaw[j - 1] * coincidenceReductionFactor;
                    }

                    societalCoincidence = null;
                }
            }

            return success;
        }

        /// <summary>
        /// Any count of 1 or less drops the group arrays, which makes later group calculations
        /// return false until a larger population is set.
        /// </summary>
        public void ManagePopulationSize(int numPeople)
        {
            if (numPeople > 1)
            {
                myProbabilityCoincidenceGroupRaw = null;
                myProbabilityCoincidenceGroupFinal = null;

                System.GC.Collect();

                myProbabilityCoincidenceGroupRaw = new double[numPeople];
                myProbabilityCoincidenceGroupFinal = new double[numPeople];

                for (int i = 0; i < numPeople; i++)
                {
                    myProbabilityCoincidenceGroupRaw[i] = 0;
                    myProbabilityCoincidenceGroupRaw[i] = 0;
                }
            }
            else
            {
                myProbabilityCoincidenceGroupRaw = null;
                myProbabilityCoincidenceGroupFinal = null;
            }
        }


        /// <summary>
        /// Supplies the individual probability from outside, for example for generalised
        /// time-dependent mode. With ignoreCoincidenceReduction set, only the final value changes
        /// and the raw value is kept. Otherwise the value becomes the raw value and is multiplied
        /// by the stored factor as given, or by 1 when there is no reduction.
        /// </summary>
        public void OverrideCoincidenceProbabilityIndividual(double probabilityCoincidence, bool ignoreCoincidenceReduction)
        {
            if( ignoreCoincidenceReduction )
            {
                myProbabilityCoincidenceIndividualFinal = probabilityCoincidence;
            }
            else
            {
                myProbabilityCoincidenceIndividualRaw = probabilityCoincidence;

                double coincidenceReductionFactor = 1.0;
                if (myCoincidenceInputs.CoincidenceReduction != null)
                {
                    coincidenceReductionFactor = myCoincidenceInputs.CoincidenceReduction.ReductionFactor;
                }

                myProbabilityCoincidenceIndividualFinal = myProbabilityCoincidenceIndividualRaw * coincidenceReductionFactor;
            }
        }

        /// <summary>
        /// Returns false when inputs are missing or when any of contact count, fault frequency or
        /// contact duration is zero; in the zero case both individual values are reset to 0.
        /// </summary>
        public bool CalculateCoincidenceProbabilityIndividual()
        {
            // 1. First check/ensure inputs are available to calculate the output.
            bool success = true;

            // Outside generalised mode the raw value is cleared first so an earlier result cannot
            // leak into this run; generalised mode keeps the raw value set by
            // OverrideCoincidenceProbabilityIndividual.
            if (myTimeBaseMode != Argon.Enumerations.TimeBaseModeEnum.GeneralisedTimeDependent)
            {
                myProbabilityCoincidenceIndividualRaw = 0;
                if (myCoincidenceInputs == null || myCoincidenceInputs.ContactScenario == null)
                {
                    success = false;
                }
            }

            if (success)
            {
                double faultFrequency = 0;
                double faultDuration = 0;
                double numContactsPerPeriod = 0;
                double contactDuration = 0;
                double numGathersPerYear = 0;
                double gatherPercent = 0;
                double gatherDurationMultiplier = 0;
                if (myTimeBaseMode != Argon.Enumerations.TimeBaseModeEnum.GeneralisedTimeDependent)
                {
                    faultFrequency = myCoincidenceInputs.FaultFrequency;
                    faultDuration = myCoincidenceInputs.FaultDuration;
                    numContactsPerPeriod = myCoincidenceInputs.ContactScenario.ContactsPerPeriodIndividual;
                    contactDuration = myCoincidenceInputs.ContactScenario.ContactDurationSecsIndividual;
                    if (numContactsPerPeriod == 0 || faultFrequency == 0 || contactDuration == 0)
                    {
                        success = false;
                    }
                }

                double coincidenceReductionFactor = 0;

                if (success)
                {
                    // The null check on inputs matters only in generalised mode, where the earlier
                    // input checks are skipped; missing inputs then mean no reduction.
                    if (myCoincidenceInputs == null || myCoincidenceInputs.CoincidenceReduction == null)
                    {
                        coincidenceReductionFactor = 1.0;
                    }
                    else if (myCoincidenceInputs.CoincidenceReduction.ReductionFactor > 1.0)
                    {
                        coincidenceReductionFactor = 1.0;
                    }
                    else if (myCoincidenceInputs.CoincidenceReduction.ReductionFactor < 0.0)
                    {
                        coincidenceReductionFactor = 0.0;
                    }
                    else
                    {
                        coincidenceReductionFactor = myCoincidenceInputs.CoincidenceReduction.ReductionFactor;
                    }
                }

                if (success && myTimeBaseMode == Argon.Enumerations.TimeBaseModeEnum.GatheringTimeDependent)
                {
                    gatherDurationMultiplier = myCoincidenceInputs.ContactScenario.AttendanceDurationHoursIndividual;
                    numGathersPerYear = myCoincidenceInputs.ContactScenario.NumAttendancesPerYearIndividual;
                    // Same gathering share as the group path but from attendance hours and
                    // attendances per year, for example 3 hours times 20 attendances gives 60 /
                    // 8766, about 0.0068.
                    gatherPercent = gatherDurationMultiplier * numGathersPerYear / HoursPerYear;
                    if (gatherPercent > 1.0)
                        gatherPercent = 1.0;
                }

                if (success)
                {
                    if (myTimeBaseMode == Argon.Enumerations.TimeBaseModeEnum.GatheringTimeDependent)
                    {
                        double numContactsPerYear = numContactsPerPeriod * HoursPerYear;
                        myProbabilityCoincidenceIndividualRaw = this.CalculateIndividualProbabilityValue(numContactsPerYear);

                        // The probability is capped at 1 before the factors are applied, so the
                        // final value stays within 0 to 1 after the clamped reduction and
                        // gathering factors.
                        if (myProbabilityCoincidenceIndividualRaw > 1)
                        {
                            myProbabilityCoincidenceIndividualRaw = 1;
                        }
                        myProbabilityCoincidenceIndividualFinal = myProbabilityCoincidenceIndividualRaw * coincidenceReductionFactor * gatherPercent;
                    }
                    else if (myTimeBaseMode == Argon.Enumerations.TimeBaseModeEnum.GeneralisedTimeDependent)
                    {
                        // Generalised mode does no calculation of its own and only applies the
                        // clamped reduction to the raw value supplied earlier.
                        myProbabilityCoincidenceIndividualFinal = myProbabilityCoincidenceIndividualRaw * coincidenceReductionFactor;
                    }
                    else
                    {
                        myProbabilityCoincidenceIndividualRaw = this.CalculateIndividualProbabilityValue(numContactsPerPeriod);
                        if (myProbabilityCoincidenceIndividualRaw > 1)
                        {
                            myProbabilityCoincidenceIndividualRaw = 1;
                        }
                        myProbabilityCoincidenceIndividualFinal = myProbabilityCoincidenceIndividualRaw * coincidenceReductionFactor;
                    }
                }
                else
                {
                    myProbabilityCoincidenceIndividualRaw = 0;
                    myProbabilityCoincidenceIndividualFinal = 0;
                }
            }

            return success;
        }

        /// <summary>
        /// Reads fault frequency, fault duration and the individual contact duration from the
        /// current inputs and uses an exposure of 1, so the caller only chooses the contact count,
        /// either per period or scaled to a year.
        /// </summary>
        private double CalculateIndividualProbabilityValue(double numContactsPerPeriod)
        {
            double faultFrequency = myCoincidenceInputs.FaultFrequency;
            double faultDuration = myCoincidenceInputs.FaultDuration;
            double contactDuration = myCoincidenceInputs.ContactScenario.ContactDurationSecsIndividual;

            return CalculateIndividualProbabilityValue(faultFrequency, faultDuration, contactDuration, 1, numContactsPerPeriod);
        }

        public static double CalculateIndividualProbabilityValue(double faultFrequency, double faultDuration, double contactsDuration, double exposureDuration, double numContactsPerPeriod)
        {
            double ans = 0.0;

                ans = calculateProbabilityOfCoincidenceMultiYearOption(faultFrequency,
                                                                       faultDuration,
                                                                       contactsDuration,
                                                                       exposureDuration,
                                                                       numContactsPerPeriod);

            return ans;
        }

        /// <summary>
        /// Converts both durations from seconds to years and combines them with the contact count
        /// and fault rate in a closed-form expression; a zero exposure yields 0 to avoid dividing
        /// by zero.
        /// </summary>
        private static double calculateProbabilityOfCoincidenceMultiYearOption(double faultFrequency,
                                                                              double faultDuration, double contactsDuration,
                                                                              double exposureDuration, double numContactsPerPeriod)
        {
            // Seconds in a 365.25-day year, consistent with HoursPerYear times 3600.
            double ANNUALSECONDS = 3.15576e7;
            double Nc = numContactsPerPeriod;
            double Td = contactsDuration / ANNUALSECONDS;
            double Fr = faultFrequency;
            double Fd = faultDuration / ANNUALSECONDS;
            double Prob = 0;
            double te = exposureDuration;
            if (te == 0)
            {
                Prob = 0.0;
            }
            else
            {
                // Probability = 1 - (1 - (Fd + Td)/te + (Fd² + Td²)/(2te²))^(Nc·te²·Fr). For
                // example, a 1 s fault and a 1 s contact give Fd = Td ≈ 3.17e-8. With te = 1, Nc =
                // 1000 and Fr = 1 the base is about 1 - 6.34e-8, and the result is about 6.34e-5.
                Prob = 1.0 - Math.Pow(1.0 - (Fd + Td) / te + (Math.Pow(Fd, 2.0) + Math.Pow(Td, 2.0)) / (2 * te * te), Nc * te * te * Fr);
            }

            return Prob;
        }

        /// <summary>
        /// Stateless form of the group calculation returning an array sized to the population. The
        /// reduction and gathering share are used as given, with no clamping. In gathering mode the
        /// contact count is scaled by HoursPerYear and the gathering percentage is folded into the
        /// reduction factor; in other modes the gathering percentage is ignored.
        /// </summary>
        public static double[] CalculateGroupProbabilityValue(Argon.Enumerations.TimeBaseModeEnum timeBaseMode,
            int populationSize, double faultFrequency, double faultDuration, double contactsDuration,
            double exposureDuration, double numContactsPerPeriod, double gatheringPercentage, double coincidenceReduction)
        {
            double[] prob = new double[populationSize];

            double numYearly = numContactsPerPeriod;
            double CoincidenceReductionFactor = coincidenceReduction;

            if (timeBaseMode == Argon.Enumerations.TimeBaseModeEnum.GatheringTimeDependent)
            {
                numYearly = numContactsPerPeriod * HoursPerYear;

                CoincidenceReductionFactor = coincidenceReduction * gatheringPercentage;
            }

            int numberClearingTimes = populationSize;
            SocietalCoincidence societalCoincidence = new SocietalCoincidence(faultDuration, contactsDuration, exposureDuration, numberClearingTimes,
                numYearly, faultFrequency);

            societalCoincidence.Initialise();  // Statistics program loops only once this way
            for (int j = 1; j <= numberClearingTimes; j++)
            {
                // Element j - 1 holds the result for a group of j people, matching the layout of
                // the instance group arrays.
                prob[j - 1] = societalCoincidence.CalculateProbability(j) * CoincidenceReductionFactor;
            }

            return prob;
        }

        #endregion
    }
}
