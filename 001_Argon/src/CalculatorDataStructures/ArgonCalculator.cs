using System;
using System.IO;
using System.Collections.Generic;
using Argon.Inputs;
using Argon.Enumerations;

namespace Argon.CalculatorDataStructures
{
    public class ArgonCalculator
    {
		#region Constants
        /// <summary>
        /// The individual risk bands in probability of death: at or below 1e-6 is negligible and at
        /// or above 1e-4 is intolerable.
        /// </summary>
        public const double AlarpRangeMin = 1E-6;
        public const double AlarpRangeMax = 1E-4;
        private static readonly String ManufacturerNameCurrent = "Contoso Grounding";
            
        private static readonly String CalculationDirectoryName = "CalculationData";
        public static String AppDataDirectory
        {
            get
        	{
				// The folder is shared by all users of the machine and is made from the
				// manufacturer name and the application folder.
				return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\" + ManufacturerNameCurrent + @"\Argon";
            }
        }
        public static String CalculationDataDirectory
        {
            get
            {
                return AppDataDirectory + @"\" + CalculationDirectoryName;
            }
        }
		#endregion

        #region Private variables
		TimeBaseModeEnum myTimeBaseMode;
		ArgonCalculatorCoincidence myCalculatorCoincidence;
		ArgonCalculatorFibrillation myCalculatorFibrillation; 
		double myFatalityProbabilityIndividual;
		RiskStateEnum myRiskStateEnumFatalityGroup;
		RiskStateEnum myRiskStateEnumFatalityGroupBatch;
		Double[] myFatalityGroupFnCurveDataX;
		Double[] myFatalityGroupFnCurveDataY;
		Double[] myFatalityGroupFnCurveTargetLow;
		Double[] myFatalityGroupFnCurveTargetHigh;
        #endregion

        #region Members access
        public double ProbabilityCoincidenceIndividual { get { return myCalculatorCoincidence.ProbabilityCoincidenceIndividualFinal; } }
        public Double[] ProbabilityCoincidenceGroup { get { return myCalculatorCoincidence.ProbabilityCoincidenceGroupFinal; } }
		public double ProbabilityFibrillation { get { return myCalculatorFibrillation.ProbabilityFibrillation; } }
		public RiskStateEnum FatalityGroupRiskStateEnum { get { return myRiskStateEnumFatalityGroup; } }
		public Double[] FatalityGroupFnCurveDataX { get { return myFatalityGroupFnCurveDataX; } }
		public Double[] FatalityGroupFnCurveDataY { get { return myFatalityGroupFnCurveDataY; } }
        public Double[] FatalityGroupFnCurveTargetLow { get { return myFatalityGroupFnCurveTargetLow; } }
        public Double[] FatalityGroupFnCurveTargetHigh { get { return myFatalityGroupFnCurveTargetHigh; } }
        public double ProbabilityFatalityIndividual { get { return myFatalityProbabilityIndividual; } }
		public bool CoincidenceInputsValidIndividual { get { return myCalculatorCoincidence.ValidInputsIndividual; } }
		public bool CoincidenceInputsValidGroup { get { return myCalculatorCoincidence.ValidInputsGroup; } }
        public int NumTotalClearingTimes { get { return myCalculatorFibrillation.GetTotalNumClearingTimes(); } }
        public double MinVoltage { get { return myCalculatorFibrillation.CalculationSettings.limits.VoltageMin; } }
        public double MaxVoltage { get { return myCalculatorFibrillation.CalculationSettings.limits.VoltageMax; } }
        public double MinClearingTIme { get { return myCalculatorFibrillation.CalculationSettingsT0.limits.ClearingTimeMin; } }
        public double MaxClearingTime { get { return myCalculatorFibrillation.CalculationSettings.limits.ClearingTimeMax; } }
        public ArgonCalculatorCoincidence CalculatorCoincidence
        {
            get { return myCalculatorCoincidence; }
            set { myCalculatorCoincidence = value; }
        }
        public ArgonCalculatorFibrillation CalculatorFibrillation
        {
            get { return myCalculatorFibrillation; }
            set { myCalculatorFibrillation = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initialisation with fibrillation and coincidence inputs
        /// </summary>
        /// <param name="coincidenceInputs"></param>
        /// <param name="fibrillationInputs"></param>
        /// <param name="timeBaseMode"></param>
        public ArgonCalculator(CoincidenceInputs coincidenceInputs, FibrillationInputs fibrillationInputs, TimeBaseModeEnum timeBaseMode)
        {
            myTimeBaseMode = timeBaseMode;
            myCalculatorCoincidence = new ArgonCalculatorCoincidence(coincidenceInputs, timeBaseMode);
            // Fibrillation tables are read from the shared application data folder and are loaded
            // during construction.
            myCalculatorFibrillation = new ArgonCalculatorFibrillation(CalculationDataDirectory, fibrillationInputs);
            myCalculatorFibrillation.Initialise();
            myFatalityProbabilityIndividual = 0;
            myRiskStateEnumFatalityGroup = RiskStateEnum.NotAssigned;
            myRiskStateEnumFatalityGroupBatch = RiskStateEnum.NotAssigned;
            myFatalityGroupFnCurveDataX = null;
            myFatalityGroupFnCurveDataY = null;
            myFatalityGroupFnCurveTargetLow = null;
            myFatalityGroupFnCurveTargetHigh = null;
        }
        /// <summary>
        /// Initialisation with time base mode only
        /// </summary>
        /// <param name="timeBaseMode"></param>
        public ArgonCalculator(TimeBaseModeEnum timeBaseMode)
        {
            // This constructor does not reset the batch risk state, which remains at the enum's
            // default value.
            myTimeBaseMode = timeBaseMode;
            myCalculatorCoincidence = new ArgonCalculatorCoincidence(timeBaseMode);
            myCalculatorFibrillation = new ArgonCalculatorFibrillation(CalculationDataDirectory);
            myCalculatorFibrillation.Initialise();
            myFatalityProbabilityIndividual = 0;
            myRiskStateEnumFatalityGroup = RiskStateEnum.NotAssigned;
            myFatalityGroupFnCurveDataX = null;
            myFatalityGroupFnCurveDataY = null;
            myFatalityGroupFnCurveTargetLow = null;
            myFatalityGroupFnCurveTargetHigh = null;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Calculate Coincidence Probability for Individual via Leave One Out method
        /// </summary>
        /// <returns>true if calcs ok</returns>
        public bool CalculateCoincidenceProbabilityIndividual()
        {
            return myCalculatorCoincidence.CalculateCoincidenceProbabilityIndividual();
        }
        /// <summary>
        /// Calculate Coincidence Probability for Group
        /// </summary>
        /// <returns>true if calcs ok</returns>
        public bool CalculateCoincidenceProbabilityGroup()
        {
            return myCalculatorCoincidence.CalculateCoincidenceProbabilityGroup();
        }
        /// <summary>
        /// Manage the population size for long to short fault duration conversions
        /// </summary>
        public void ManagePopulationSize(int numPeople)
        {
            myCalculatorCoincidence.ManagePopulationSize(numPeople);
        }
        /// <summary>
        /// Set a supplied coincidence value for the individual coincidence calculation
        /// </summary>
        /// <param name="coincidenceProbability"></param>
        public void OverrideCoincidenceProbabilityIndividual(double coincidenceProbability, bool ignoreCoincidenceReduction)
        {
            myCalculatorCoincidence.OverrideCoincidenceProbabilityIndividual(coincidenceProbability, ignoreCoincidenceReduction);
        }
        public bool LoadFibrillationData()
        {
            bool retVal = false;
            if (myCalculatorFibrillation != null)
            {
                retVal = myCalculatorFibrillation.LoadFibrilationData();
            }
            return retVal;
        }
        /// <summary>
        /// Calculate the probability of ventricular fibrillation with regard to current mag, current duration
        /// </summary>
        /// <param name="clearingTime"></param>
        /// <param name="appliedVoltage"></param>
        /// <param name="clearingTimeUsed"></param>
        public bool CalculateProbabilityFibrillation(double clearingTime, double appliedVoltage, out double clearingTimeUsed)
        {
            bool retVal = true;
            clearingTimeUsed = 0;
            if (myCalculatorFibrillation != null)
            {
                retVal = myCalculatorFibrillation.CalculateFibrillationProbability(clearingTime, appliedVoltage, out clearingTimeUsed);
            }
            return retVal;
        }
        /// <summary>
        /// Calculate the individual fatality probability
        /// </summary>
        private void CalculateProbabilityFatalityIndividual()
        {
            myFatalityProbabilityIndividual = 0;
            if ((myCalculatorCoincidence != null) && (myCalculatorFibrillation != null))
            {
                // Individual fatality is coincidence times fibrillation, so the fibrillation
                // probability must be calculated first or an older value is used.
                myFatalityProbabilityIndividual = myCalculatorCoincidence.ProbabilityCoincidenceIndividualFinal * myCalculatorFibrillation.ProbabilityFibrillation;
            }
        }
        /// <summary>
        /// Calculate the group fatality probability
        /// </summary>
        private void CalculateProbabilityFatalityGroup()
        {
            // Fills the FN curve and target arrays for display as well as the overall group state.
            myRiskStateEnumFatalityGroup = DetermineGroupRiskState(myCalculatorFibrillation.ProbabilityFibrillation, out myFatalityGroupFnCurveDataX, out myFatalityGroupFnCurveDataY, true, out myFatalityGroupFnCurveTargetLow, out myFatalityGroupFnCurveTargetHigh);
        }
        /// <summary>
        /// Calculate both individual and group, or one or the other fatality probabilities
        /// </summary>
        /// <param name="calculateIndividual"></param>
        /// <param name="calculateGroup"></param>
        public void CalculateProbabilityFatality(bool calculateIndividual, bool calculateGroup)
        {
            if (calculateIndividual)
            {
                CalculateProbabilityFatalityIndividual();
            }
            if (calculateGroup)
            {
                CalculateProbabilityFatalityGroup();
            }
        }
        /// <summary>
        /// Determine the group risk state for all N (number of people fatalities) to create a FN curve
        /// Also if reference values are required (for a graph or report) return these as well
        /// </summary>
        /// <param name="probabilityFibrillation"></param>
        /// <param name="xAxisPoints"></param>
        /// <param name="yAxisPoints"></param>
        /// <param name="referenceDataPoints"></param>
        /// <returns></returns>
        private RiskStateEnum DetermineGroupRiskState(double probabilityFibrillation, out double[] xAxisPoints,
                                                                                    out double[] yAxisPoints,
                                                                                    bool referenceDataPoints,
                                                                                    out Double[] targetLowPoints,
                                                                                    out Double[] targetHighPoints)
        {
            RiskStateEnum currentRiskState = RiskStateEnum.NotAssigned;
            xAxisPoints = null;
            yAxisPoints = null;
            targetLowPoints = null;
            targetHighPoints = null;

            // A null coincidence array gives NotAssigned and null output arrays; otherwise the
            // state starts at Negligible and can only rise.
            if (myCalculatorCoincidence.ProbabilityCoincidenceGroupFinal != null)
            {
                currentRiskState = RiskStateEnum.Negligible; // Start at the bottom

                if (referenceDataPoints)
                {
                    xAxisPoints = new double[myCalculatorCoincidence.ProbabilityCoincidenceGroupFinal.Length - 1];
                    yAxisPoints = new double[myCalculatorCoincidence.ProbabilityCoincidenceGroupFinal.Length - 1];
                    targetLowPoints = new double[myCalculatorCoincidence.ProbabilityCoincidenceGroupFinal.Length - 1];
                    targetHighPoints = new double[myCalculatorCoincidence.ProbabilityCoincidenceGroupFinal.Length - 1];
                }
                for (int i = 1; i < myCalculatorCoincidence.ProbabilityCoincidenceGroupFinal.Length; i++)
                {
                    // Element i - 1 of the coincidence array is paired with N = i; the last array
                    // element is never used, which is why the output arrays are one shorter.
                    double nValue = myCalculatorCoincidence.ProbabilityCoincidenceGroupFinal[i - 1] * probabilityFibrillation;
                    if (referenceDataPoints)
                    {
                        xAxisPoints[i - 1] = i;
                        yAxisPoints[i - 1] = nValue;
                    }
                    double negigibleValue, intolerableValue;
                    currentRiskState = DetermineRiskStateForI(currentRiskState, i, nValue, out negigibleValue, out intolerableValue);
                    if (referenceDataPoints)
                    {
                        targetLowPoints[i - 1] = negigibleValue;
                        targetHighPoints[i - 1] = intolerableValue;
                    }
                }
            }
            return currentRiskState;
        }
        /// <summary>
        /// Determine the risk state for a specific N, passing back the negligble and intolerable values for graphing puposes
        /// </summary>
        /// <param name="currentRiskState"></param>
        /// <param name="i"></param>
        /// <param name="yAxisValue"></param>
        /// <param name="negigibleValue"></param>
        /// <param name="intolerableValue"></param>
        /// <returns></returns>
        private static RiskStateEnum DetermineRiskStateForI(RiskStateEnum currentRiskState, int i, double yAxisValue, out double negigibleValue, out double intolerableValue)
        {
            negigibleValue = 0;
            intolerableValue = 0;

            // Non positive values leave the state unchanged and report zero band targets for that
            // N.
            if (yAxisValue > 0)
            {
                negigibleValue = SocietalRisk.GetNegligibleValueForN(i);
                intolerableValue = SocietalRisk.GetIntolerableValueForN(i);

                // The state is escalate only: Negligible can rise to ALARP or Intolerable, ALARP
                // only to Intolerable, and NotAssigned and Intolerable are never changed here.
                switch (currentRiskState)
                {
                    case RiskStateEnum.NotAssigned:
                        break;
                    case RiskStateEnum.Negligible:
                        if (yAxisValue >= intolerableValue)
                        {
                            currentRiskState = RiskStateEnum.Intolerable;
                        }
                        else if (yAxisValue >= negigibleValue)
                        {
                            currentRiskState = RiskStateEnum.ALARP;
                        }
                        break;
                    case RiskStateEnum.ALARP:
                        if (yAxisValue >= intolerableValue)
                        {
                            currentRiskState = RiskStateEnum.Intolerable;
                        }
                        break;
                    case RiskStateEnum.Intolerable:
                        break;
                    default:
                        break;
                }
            }
            return currentRiskState;
        }
        /// <summary>
        /// Gets the filename of the depedant CSV file based on the filename in the layout file
        /// </summary>
        /// <returns></returns>
        public String GetCurrentlyLoadedDataFilename()
        {
            String retVal = null;
            if (myCalculatorFibrillation != null)
            {
                retVal = myCalculatorFibrillation.DerivedFilename;
            }
            return retVal;
        }
        /// <summary>
        /// Determine the maximum voltage in the negligble region for a given clearing time
        /// </summary>
        /// <param name="groupMode"></param>
        /// <param name="clearingTime"></param>
        /// <returns></returns>
        public int GetMaxAppliedVoltsForNeglibleRegion(bool groupMode, double clearingTime)
        {
            int retVal = 0;
            double coincidenceProbability = 0;
            // In group mode the coincidence probability stays 0, so valueForComparison is used
            // only in individual mode.
            if (!groupMode)
            {
                coincidenceProbability = myCalculatorCoincidence.ProbabilityCoincidenceIndividualFinal;
            }
            // The search runs from the minimum voltage setting up to a fixed 200000; if the top is
            // already negligible, 200000 is returned without any search.
            int leftIndex = (int)myCalculatorFibrillation.MinVoltageSettings;
            int rightIndex = 200000;

            // The bisection over 200000 values needs about log2(200000) ≈ 17 steps; loopMax allows
            // 17 + 5 = 22.
            const int maxIterations = 5; // A few iterations above the logarithm to base '2' of the maximum voltage
            int loopMax = (int)(Math.Log(rightIndex, 2)) + maxIterations;

            double dummy;
            double probabilityOfFibrillation = myCalculatorFibrillation.DeriveProbabilityOfFibrillation(clearingTime, rightIndex, out dummy);

            // The value to compare against the 'AlarpMinRange' is it the probability of fatality for an individual,
            // For a group modes we need to evaluate the possible max voltage at which the corresponding N value will be negligble
            double valueForComparison = coincidenceProbability * probabilityOfFibrillation;

            if (groupMode)
            {
                Double[] tempArray1, tempArray2, tempArray3, tempArray4;

                // Group mode calls the shared group risk routine with output arrays turned off, so
                // the FN arrays kept for display are not overwritten.
                if (DetermineGroupRiskState(probabilityOfFibrillation, out tempArray1, out tempArray2, false, out tempArray3, out tempArray4) == RiskStateEnum.Negligible)
                {
                    retVal = rightIndex;
                }
                else
                {
                    // Just a normal binary search or logaritmic search for the max voltage
                    int currentRange = rightIndex - leftIndex; // Range of possible values
                    int loopCount = 0;
                    while ((currentRange > 1) && (loopCount != loopMax)) // Loop max is just a safety
                    {
                        loopCount++;
                        int midIndex = ((leftIndex + rightIndex) / 2);
                        // Get the probability of fibrillation for this mag, but time just set the same
                        probabilityOfFibrillation = myCalculatorFibrillation.DeriveProbabilityOfFibrillation(clearingTime, midIndex, out dummy);

                        // Determine if the group range risk state for for this value is negligble, if so it belongs in the 'LHS' range
                        // Note: Do not pass back the FN points and target points
                        if (DetermineGroupRiskState(probabilityOfFibrillation, out tempArray1, out tempArray2, false, out tempArray3, out tempArray4) == RiskStateEnum.Negligible)
                        {
                            leftIndex = midIndex;
                        }
                        else
                        {
                            rightIndex = midIndex;
                        }
                        currentRange = rightIndex - leftIndex;
                    }
                    retVal = rightIndex;
                    // As a final test, if the result is not negligble revert back to the left value
                    double sameTimeButMinPrabOfFib = myCalculatorFibrillation.DeriveProbabilityOfFibrillation(clearingTime, rightIndex, out dummy);
                    // The bisection keeps the upper end, which may lie past the band boundary; the
                    // left end is then used if the upper one is not negligible.
                    if (DetermineGroupRiskState(sameTimeButMinPrabOfFib, out tempArray1, out tempArray2, false, out tempArray3, out tempArray4) != RiskStateEnum.Negligible)
                    {
                        retVal = leftIndex;
                    }
                }
            }
            else
            {
                if (valueForComparison < AlarpRangeMin)
                {
                    retVal = rightIndex;
                }
                else
                {
                    // Just a normal binary search or logaritmic search for the max voltage
                    int currentRange = rightIndex - leftIndex; // Range of possible values
                    int loopCount = 0;
                    while ((currentRange > 1) && (loopCount != loopMax)) // Loop max is just a safety
                    {
                        loopCount++;
                        int midIndex = ((leftIndex + rightIndex) / 2);
                        // Get the probability of fibrillation for this mag, but time just set the same
                        double prob = myCalculatorFibrillation.DeriveProbabilityOfFibrillation(clearingTime, midIndex, out dummy) * coincidenceProbability;
                        if (prob < AlarpRangeMin)
                        {
                            leftIndex = midIndex;
                        }
                        else
                        {
                            rightIndex = midIndex;
                        }
                        currentRange = rightIndex - leftIndex;
                    }
                    retVal = rightIndex;
                    // As a final test, if the result is not negligble revert back to the left value
                    if (myCalculatorFibrillation.DeriveProbabilityOfFibrillation(clearingTime, rightIndex, out dummy) * coincidenceProbability > AlarpRangeMin)
                    {
                        retVal = leftIndex;
                    }
                }
            }
            return retVal;
        }
        /// <summary>
        /// Get the Design Curve and Max Test Voltage Data
        /// </summary>
        /// <param name="targetPDeath"></param>
        /// <param name="probCoincGeneralisedIndividualArray"></param>
        /// <param name="voltage"></param>
        /// <param name="clearingTime"></param>
        /// <returns></returns>
        public int GetCurrentDesignCurveData(double targetPDeath, double[] probCoincGeneralisedIndividualArray, out double[] voltage, out double[] clearingTime)
        {
            // The return value is the clearing time count from the fibrillation data, not the
            // length of the output arrays.
            int retVal = myCalculatorFibrillation.GetTotalNumClearingTimes();
            double tempCoincidenceReductionFactor = myCalculatorCoincidence.CoincidenceReductionFactor;
            // The settings are copied so the design curve calculation cannot change the live
            // settings.
            CalculationSettings tempCalculationSettings = new CalculationSettings(myCalculatorFibrillation.CalculationSettings);
            CalculationSettings tempCalculationSettingsT0 = new CalculationSettings(myCalculatorFibrillation.CalculationSettingsT0);

            GetDesignCurveData(targetPDeath,
                               tempCoincidenceReductionFactor,
                               myTimeBaseMode,
                               myCalculatorCoincidence.CoincidenceInputs,
                               tempCalculationSettings, 
                               tempCalculationSettingsT0, 
                               probCoincGeneralisedIndividualArray, 
                               myCalculatorFibrillation.FibrillationData, 
                               myCalculatorFibrillation.FibrillationDataT0, 
                               out voltage, 
                               out clearingTime);

            return retVal;
        }
        /// <summary>
        /// Get clearing time data array for graphing
        /// </summary>
        /// <param name="clearingTime"></param>
        /// <returns></returns>
        public int GetClearingTimeData(out double[] clearingTime)
        {
            double remainder = 0;
            CalculationSettings settings = myCalculatorFibrillation.CalculationSettings;
            CalculationSettings settingsT0 = myCalculatorFibrillation.CalculationSettingsT0;

            // The long range counts both end points and the short range leaves out its end, since
            // that value begins the long range; e.g. 0.1 to 5 s at 0.1 s steps gives 50 points.
            int currentTimes = (int)((settings.limits.ClearingTimeMax - settings.limits.ClearingTimeMin) / settings.limits.ClearingTimeResolution) + 1;
            int t0PointsTimeCount = (int)((settingsT0.limits.ClearingTimeMax - settingsT0.limits.ClearingTimeMin) / settingsT0.limits.ClearingTimeResolution);

            // Make one continuous array of data ranging between 0 and 0.1 s and 0.1 s to 5 s
            int totalCount = currentTimes + t0PointsTimeCount;
            clearingTime = new double[totalCount];

            double clearingTimeTemp;
            for (int i = 0; i < totalCount; i++)
            {
                if (i < t0PointsTimeCount)
                {
                    // Get Clearing time value from time base
                    remainder = settingsT0.limits.ClearingTimeMin + (i * settingsT0.limits.ClearingTimeResolution);
                }
                else
                {
                    // Get Clearing time value from time base
                    remainder = settings.limits.ClearingTimeMin + ((i - t0PointsTimeCount) * settings.limits.ClearingTimeResolution);
                }

                clearingTimeTemp = remainder;
                clearingTime[i] = clearingTimeTemp;
            }
            return totalCount;	
        }
        /// <summary>
        /// Get societal design curve data, and if required, then vonverted to an x, y set for graphing
        /// </summary>
        /// <param name="voltage"></param>
        /// <param name="clearingTime"></param>
        /// <param name="gatheringPercentage"></param>
        public void GetCurrentSocietalDesignCurveData(ref double[] voltage, out double[] clearingTime, double gatheringPercentage)
        {
            GetSocietalDesignCurveData(ref voltage, out clearingTime, gatheringPercentage);
        }
        /// <summary>
        /// Manage the setting of the time base
        /// </summary>
        /// <param name="newTimeBaseMode"></param>
        public void ManageTimeBaseMode(TimeBaseModeEnum newTimeBaseMode)
        {
            if (newTimeBaseMode != myTimeBaseMode)
            {
                // Recreate the calculator with the new time based mode
                myCalculatorCoincidence.InitialiseCoincidenceCalculator(myCalculatorCoincidence.CoincidenceInputs, newTimeBaseMode);
                myTimeBaseMode = newTimeBaseMode;
            }
        }
        /// <summary>
        /// Update all the Input objects from the name (description) values: This is useful for older serailised objects where the enums
        /// have changed
        /// </summary>
        /// <param name="useShortVersions"></param>
        public void UpdateInputObjectsFromNames(bool useShortVersions)
        {
            if (myCalculatorCoincidence != null && myCalculatorCoincidence.CoincidenceInputs != null)
            {
                myCalculatorCoincidence.CoincidenceInputs.UpdateObjectFieldsFromNames();
            }
            if (myCalculatorFibrillation != null && myCalculatorFibrillation.FibrillationInputs != null)
            {
                myCalculatorFibrillation.FibrillationInputs.UpdateObjectFieldsFromNames(useShortVersions);
            }
        }
        /// <summary>
        /// Wrapper for removing data files. Currently will be an issue for the time modified data as there are 14 of them, 
        /// but only two reference them: the configured and comparison data
        /// </summary>
        /// <param name="folderToBeCleared"></param>
        public static void DeleteAllDataFilesInNominatedFolder(String folderToBeCleared)
        {
            DirectoryInfo di = new DirectoryInfo(folderToBeCleared);

            foreach (FileInfo file in di.GetFiles())
            {
                try
                {
                    // Failures to delete a file are ignored so the rest of the folder is still
                    // cleared; the folder must already exist.
                    File.Delete(file.FullName);
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Common function: Determine the risk state from the three bounds: Namely negligible, mid/alarp and the rest unacceptable for individual data
        /// </summary>
        /// <param name="probabilityFatality"></param>
        /// <returns></returns>
        public static RiskStateEnum DetermineRiskStateIndividual(double probabilityFatality)
        {
            RiskStateEnum tempEnum = RiskStateEnum.NotAssigned;
            // Both bounds are inclusive on the outer side: exactly 1e-6 is Negligible and exactly
            // 1e-4 is Intolerable.
            if (probabilityFatality <= AlarpRangeMin)
            {
                tempEnum = RiskStateEnum.Negligible;
            }
            else if (probabilityFatality >= AlarpRangeMax)
            {
                tempEnum = RiskStateEnum.Intolerable;
            }
            else
            {
                tempEnum = RiskStateEnum.ALARP;
            }
            return tempEnum;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Do a partial calcuation before returing fully set out societalDesignCurveData and myTimeArray
        /// </summary>
        /// <param name="societalDesignCurveData"></param>
        /// <param name="myTimeArray"></param>
        /// <param name="gatheringPercentage"></param>
        private void GetSocietalDesignCurveData(ref double[] societalDesignCurveData, out double[] myTimeArray, double gatheringPercentage)
        {
            // One fewer than the sum of both tables' time counts, because the boundary time
            // appears in both tables and is used only once.
            int totalCount = myCalculatorFibrillation.FibrillationData.NumClearingTimes + myCalculatorFibrillation.FibrillationDataT0.NumClearingTimes - 1;

            //Array to store times in
            myTimeArray = new double[totalCount];

            //Array to store maximum permitted voltages in
            if (societalDesignCurveData == null)
            {
                societalDesignCurveData = new double[totalCount];
            }

            // Loop through both CalculationSettings and FibData
            for (int count = 0; count < totalCount; count++)
            {
                int myTimeIndex = count;
                CalculationSettings tempCalcSettings = myCalculatorFibrillation.CalculationSettingsT0;
                FibrillationProbabiltyResults tempFibrillationData = myCalculatorFibrillation.FibrillationDataT0;

                // The short time table shares its last time point with the start of the long
                // table, so that point is counted once; this is why totalCount subtracts one.
                if (count >= (myCalculatorFibrillation.FibrillationDataT0.NumClearingTimes - 1))
                {
                    myTimeIndex = count - (myCalculatorFibrillation.FibrillationDataT0.NumClearingTimes - 1);
                    tempCalcSettings = myCalculatorFibrillation.CalculationSettings;
                    tempFibrillationData = myCalculatorFibrillation.FibrillationData;
                }


                int bound0 = 0;
                int bound1 = tempFibrillationData.NumVoltagePoints - 1;


                int difference = bound1 - bound0;

                //Determine t as t time in seconds -> remember there are two tables of calcs, a High resolution one for t0 -> 0.1 second and one other
                //for 0.1 second to 5 seconds.
                double s = tempCalcSettings.limits.ClearingTimeMin + (myTimeIndex * tempCalcSettings.limits.ClearingTimeResolution);
                //Store this in an array for La Table display purposes.
                myTimeArray[count] = s;


                double[] modifiedFatalityProbCoincInd; // New array includes gathering factor
                // The contact duration scaling is passed as 1.0 and the gathering percentage from
                // the caller, giving a per N coincidence array for this clearing time.
                modifiedFatalityProbCoincInd = ArgonCalculatorCoincidence.CalculateGroupProbabilityValue(myTimeBaseMode, (int)myCalculatorCoincidence.CoincidenceInputs.PopulationSize,
                                                                                                         myCalculatorCoincidence.CoincidenceInputs.FaultFrequency,
                                                                                                         s,
                                                                                                         myCalculatorCoincidence.CoincidenceInputs.ContactScenario.ContactDurationSecsGroup,
                                                                                                         1.0,
                                                                                                         myCalculatorCoincidence.CoincidenceInputs.ContactScenario.ContactsPerPeriodGroup,
                                                                                                         gatheringPercentage,
                                                                                                         myCalculatorCoincidence.CoincidenceInputs.CoincidenceReduction.ReductionFactor);

                bool isNeglibleBoundZero = RiskStateIsNeglible(modifiedFatalityProbCoincInd, tempFibrillationData[bound0, myTimeIndex]);
                bool isNeglibleBoundOne = RiskStateIsNeglible(modifiedFatalityProbCoincInd, tempFibrillationData[bound1, myTimeIndex]);

                // Bisects only while the two ends disagree on negligibility; if both ends are
                // negligible, or both are not, the loop is skipped and the index falls straight to
                // one end.
                while (difference != 1 && isNeglibleBoundZero != isNeglibleBoundOne)
                {
                    int m = (bound0 + bound1) / 2;
                    if (RiskStateIsNeglible(modifiedFatalityProbCoincInd, tempFibrillationData[m, myTimeIndex]) != isNeglibleBoundZero)
                    {
                        bound1 = m;
                    }
                    else
                    {
                        bound0 = m;
                    }
                    difference = bound1 - bound0;
                }
                int index = bound0;
                // When the top end is negligible the search either never ran or ended with both
                // ends negligible, so the highest voltage point is taken; otherwise bound0 is the
                // last point found to be negligible.
                if (isNeglibleBoundOne)
                {
                    index = bound1;
                }

                //Top voltage is pow (10.0, (CalcSettings.voltageMinPowerIndex+(tVoltMaxIndex+1)/CalcSettings.voltageNumPointPerDecade);
                double s2 = Math.Pow(10.0, tempCalcSettings.limits.VoltageMinPowerIndex + (index + 1) / tempCalcSettings.limits.VoltageNumPointsPerDecade);
                //Add this to the taargets array.
                societalDesignCurveData[count] = s2;
            }
        }

        /// <summary>
        /// Determine whether the societal risk is negligible for every N
        /// </summary>
        /// <param name="probArray"></param>
        /// <param name="probabilityFibrilation"></param>
        /// <returns></returns>
        private bool RiskStateIsNeglible(double[] probArray, double probabilityFibrilation)
        {
            bool retVal = true;
            for (int j = 1; j < probArray.Length; j++)
            {
                if (probArray[j - 1] == 0.0)
                {
                    break;
                }
                double nPrime = probArray[j - 1] * probabilityFibrilation;
                if (nPrime > 0.0)
                {
                    double rLower = SocietalRisk.GetNegligibleValueForN(j);
                    if (nPrime > rLower)
                    {
                        retVal = false;
                        break;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Search for the voltage giving the required fibrillation probability at the given clearing time
        /// </summary>
        /// <param name="requiredProbability"></param>
        /// <param name="clearingTime"></param>
        /// <param name="minVolts"></param>
        /// <param name="maxVolts"></param>
        /// <param name="calcSettings"></param>
        /// <param name="calcSettingsT0"></param>
        /// <param name="fibData"></param>
        /// <param name="fibDataT0"></param>
        /// <returns></returns>
        private static double CalculateVoltageForFixedFatalityProbability(double requiredProbability,
                                                                         double clearingTime,
                                                                         double minVolts,
                                                                         double maxVolts,
                                                                         CalculationSettings calcSettings,
                                                                         CalculationSettings calcSettingsT0,
                                                                         FibrillationProbabiltyResults fibData,
                                                                         FibrillationProbabiltyResults fibDataT0)             {
            double error = 1;
            double midVoltTryInit = 1;
            double midVoltTry, fibrTry;
            double fibP = 0;
            do
            {
                midVoltTry = (maxVolts + minVolts) / 2.0;

                //Step 2. Calculate the fibrilation probability for this midVolt.
                //Get the voltage index. Note that this returns an index where the range is between a non-Neglible fibrilation probs.
                //That is to say if the Fib prob is measured to be negligble, this index returns -1.
                int vCurrentVoltIndex = (int)((Math.Log10(midVoltTry) - calcSettings.limits.VoltageMinPowerIndex) * 100.0) - 1;


                double referenceOne, referenceTwo;

                // Rounds to whichever neighbouring table voltage is closer; indexes beyond the
                // table are clamped to the last voltage row.
                if ((vCurrentVoltIndex + 1) <= fibData.Results.GetLongLength(0))
                {
                    referenceOne = Math.Pow(10.0, (calcSettings.limits.VoltageMinPowerIndex + (double)(vCurrentVoltIndex + 2) / calcSettings.limits.VoltageNumPointsPerDecade));
                    referenceTwo = Math.Pow(10.0, (calcSettings.limits.VoltageMinPowerIndex + (double)(vCurrentVoltIndex + 1) / calcSettings.limits.VoltageNumPointsPerDecade));
                    if ((referenceOne - midVoltTry) < (midVoltTry - referenceTwo))
                    {
                        vCurrentVoltIndex++;
                    }
                }
                else
                {
                    vCurrentVoltIndex = (fibData.Results.GetLength(0) - 1);
                }

                //Step 3 Now it is possible to determine the tVariable index value
                //Get the tCurrent index. Treat this differently if we are less than 0.1
                double c = clearingTime;
                int tCurrentTimeIndex;

                //Get the result prob of this fault....
                if (c < 0.1)
                {
                    tCurrentTimeIndex = (int)((c - calcSettingsT0.limits.ClearingTimeMin) / calcSettingsT0.limits.ClearingTimeResolution);

                    referenceOne = calcSettingsT0.limits.ClearingTimeMin + ((tCurrentTimeIndex + 1) * calcSettingsT0.limits.ClearingTimeResolution);
                    referenceTwo = calcSettingsT0.limits.ClearingTimeMin + (tCurrentTimeIndex * calcSettingsT0.limits.ClearingTimeResolution);
                    if ((referenceOne - clearingTime) < (clearingTime - referenceTwo))
                    {
                        tCurrentTimeIndex++;
                    }
                    fibrTry = fibDataT0[vCurrentVoltIndex, tCurrentTimeIndex];
                }
                else
                {
                    tCurrentTimeIndex = (int)((c - calcSettings.limits.ClearingTimeMin) / calcSettings.limits.ClearingTimeResolution);

                    referenceOne = calcSettings.limits.ClearingTimeMin + ((tCurrentTimeIndex + 1) * calcSettings.limits.ClearingTimeResolution);
                    referenceTwo = calcSettings.limits.ClearingTimeMin + (tCurrentTimeIndex * calcSettings.limits.ClearingTimeResolution);
                    if ((referenceOne - clearingTime) < (clearingTime - referenceTwo))
                    {
                        tCurrentTimeIndex++;
                    }

                    fibrTry = fibData[vCurrentVoltIndex, tCurrentTimeIndex];
                }

                // Probabilities that are effectively 1 are pushed above 1, so a required
                // probability of exactly 1.0 still counts as exceeded and the search moves down.
                if (fibrTry > 0.999999)
                {
                    fibrTry = 1.01;
                }

                if (fibrTry > requiredProbability)
                {
                    maxVolts = midVoltTry;
                }
                else
                {
                    minVolts = midVoltTry;
                }
                error = Math.Abs((fibrTry - requiredProbability) / requiredProbability);
            } while ((error > 0.0000001) && ((maxVolts - minVolts) > 0.5));
            // A result equal to 1 V or to 0 is nudged up by a factor of 1.00001, so it differs
            // from those exact values.
            if ((Math.Abs(midVoltTry - midVoltTryInit) < 0.0000001) || (Math.Abs(midVoltTry - fibP) < 0.0000001))
            {
                midVoltTry *= 1.00001;
            }
            return midVoltTry;
        }

        /// <summary>
        /// Build the design curve of maximum voltage against clearing time for the target probability of death
        /// </summary>
        /// <param name="targetPDeath"></param>
        /// <param name="coincidenceReductionFactor"></param>
        /// <param name="timeBaseMode"></param>
        /// <param name="coincInputs"></param>
        /// <param name="calculationSettings"></param>
        /// <param name="calculationSettingsT0"></param>
        /// <param name="probCoincGeneralisedIndividualArray"></param>
        /// <param name="fibData"></param>
        /// <param name="fibDataT0"></param>
        /// <param name="voltage"></param>
        /// <param name="clearingTime"></param>
        private static void GetDesignCurveData(double targetPDeath,
                                               double coincidenceReductionFactor,
                                               TimeBaseModeEnum timeBaseMode,
                                               CoincidenceInputs coincInputs,
                                               CalculationSettings calculationSettings,
                                               CalculationSettings calculationSettingsT0,
                                               double[] probCoincGeneralisedIndividualArray,
                                               FibrillationProbabiltyResults fibData,
                                               FibrillationProbabiltyResults fibDataT0,
                                               out double[] voltage,
                                               out double[] clearingTime)
        {
            int i;
            double maximumVolts, minimumVolts, localTime;
            double requiredFatalityRisk = 0;
            bool dataIsGeneralised = false;

            CoincidenceInputs inputs = new CoincidenceInputs(coincInputs);
            ArgonCalculatorCoincidence myCoincCalc = new ArgonCalculatorCoincidence(inputs, timeBaseMode);

            // The long table includes both its end points (+1); the short table leaves out its
            // last point, because that time is the first point of the long table.
            int currentTimes = (int)((calculationSettings.limits.ClearingTimeMax - calculationSettings.limits.ClearingTimeMin) / calculationSettings.limits.ClearingTimeResolution) + 1;
            int t0PointsTimeCount = (int)((calculationSettingsT0.limits.ClearingTimeMax - calculationSettingsT0.limits.ClearingTimeMin) / calculationSettingsT0.limits.ClearingTimeResolution);


            if (timeBaseMode == TimeBaseModeEnum.GeneralisedTimeDependent)
            {
                dataIsGeneralised = true;
            }

            //Make three continuous arrays of data ranging between 0 and 0.1 s and 0.1 s to 5 s
            int totalCount = currentTimes + t0PointsTimeCount;
            //Array to store times in
            voltage = new double[totalCount];
            clearingTime = new double[totalCount];

            i = 0;
            for (int count = 0; count < totalCount; count++)
            {
                if (count < t0PointsTimeCount)
                {
                    localTime = calculationSettingsT0.limits.ClearingTimeMin + (count * calculationSettingsT0.limits.ClearingTimeResolution);
                    maximumVolts = calculationSettingsT0.limits.VoltageMax;
                    minimumVolts = calculationSettingsT0.limits.VoltageMin;
                }
                else
                {
                    localTime = calculationSettings.limits.ClearingTimeMin + ((count - t0PointsTimeCount) * calculationSettings.limits.ClearingTimeResolution);
                    maximumVolts = calculationSettings.limits.VoltageMax;
                    minimumVolts = calculationSettings.limits.VoltageMin;
                }

                clearingTime[i] = localTime;

                double skSingleCoincidenceProb = 0;

                if (!dataIsGeneralised)
                {
                    // In non generalised mode the coincidence is recalculated for each time point
                    // by setting the fault duration on a copied inputs object, so the caller's
                    // inputs are left unchanged.
                    inputs.FaultDuration = clearingTime[i];
                    myCoincCalc.CalculateCoincidenceProbabilityIndividual();
                    skSingleCoincidenceProb = myCoincCalc.ProbabilityCoincidenceIndividualFinal;
                }
                else
                {
                    // Generalised mode reads the caller's array by the same index as the time
                    // loop, so that array must hold at least totalCount entries.
                    skSingleCoincidenceProb = probCoincGeneralisedIndividualArray[count] * coincidenceReductionFactor;
                }

                // A zero coincidence probability leaves requiredFatalityRisk at the value from the
                // previous time point, or 0 for the first point.
                if (skSingleCoincidenceProb != 0)
                {
                    requiredFatalityRisk = targetPDeath / skSingleCoincidenceProb;
                }
                // A target above the coincidence probability would need a fibrillation probability
                // over 1, so it is capped at 1.0; e.g. target 1e-6 and coincidence 5e-7 gives 2,
                // capped to 1.
                if (requiredFatalityRisk > 1.0)
                {
                    requiredFatalityRisk = 1.0;
                }

                voltage[i] = CalculateVoltageForFixedFatalityProbability(requiredFatalityRisk,
                                                                clearingTime[i],
                                                                minimumVolts,
                                                                maximumVolts,
                                                                calculationSettings,
                                                                calculationSettingsT0,
                                                                fibData,
                                                                fibDataT0);
                i++;
            }
        }
		#endregion

        #region Batch functions
        public RiskStateEnum DetermineGroupRiskStateBatch()
    	{
    		if ((myRiskStateEnumFatalityGroupBatch == RiskStateEnum.NotAssigned) &&
    			(myFatalityGroupFnCurveDataX != null))
    		{
    			myRiskStateEnumFatalityGroupBatch = RiskStateEnum.Negligible;
    			// Computed once per batch; the cached state is kept until CreateFNDataArraysBatch
    			// resets it to NotAssigned.
    			for (int i = 1; i <= myFatalityGroupFnCurveDataX.Length; i++)
    			{
    				double dummy1;
					double dummy2;
					myRiskStateEnumFatalityGroupBatch = DetermineRiskStateForI(myRiskStateEnumFatalityGroupBatch, (int)myFatalityGroupFnCurveDataX[i-1],
																				myFatalityGroupFnCurveDataY[i-1], out dummy1, out dummy2);
    			}
    		}
    		return myRiskStateEnumFatalityGroupBatch;
    	}

    	public bool CreateFNDataArraysBatch(int popuationSize)
    	{
    		bool retVal = false;
    		// A population of 1 or less leaves the arrays unchanged; the method always returns
    		// false.
    		if (popuationSize > 1)
    		{
    			// N runs from 1 to popuationSize - 1, so index k holds N = k + 1.
    			myFatalityGroupFnCurveDataX = new double[popuationSize - 1]; // N = 0 not included
    			myFatalityGroupFnCurveDataY = new double[popuationSize - 1];
    			myRiskStateEnumFatalityGroupBatch = RiskStateEnum.NotAssigned;
    		}
    		return retVal;
    	}

        /// <summary>
		/// Add to a Y (Frequency of N fatalites) array in Batch calculions
		/// </summary>
		/// <param name="yArray"></param>
		public bool AddToFNDataArrayBatchY(double[] yArray)
    	{
			bool retVal = false;
			if (myFatalityGroupFnCurveDataY != null &&
		 		yArray != null &&
		 		myFatalityGroupFnCurveDataY.Length == yArray.Length)
			{
				for (int i = 0; i < myFatalityGroupFnCurveDataY.Length; i++)
				{
			 		// Y values add up over batch runs; arrays of unequal length are ignored
			 		// without error, and the method always returns false.
			 		myFatalityGroupFnCurveDataY[i] += yArray[i];
				}
			}
			return retVal;
    	}

		public bool SetFNDataArrayBatchX(double[] xArray)
		{
			bool retVal = false;
			if (myFatalityGroupFnCurveDataX != null &&
				xArray != null &&
				myFatalityGroupFnCurveDataX.Length == xArray.Length)
			{
				for (int i = 0; i < myFatalityGroupFnCurveDataX.Length; i++)
				{
					myFatalityGroupFnCurveDataX[i] = xArray[i];
				}
			}
			return retVal;
		}
    	#endregion
        #region post-processing Input/Outputs to a prescribed format (i.e. GUI for graphing)
        /// <summary>
		/// Generate the lower and upper tolerable/negligble target points for the y,N arrays which are generated in Batch Processing mode. Note not all 
        /// points are generated for optimization reasons i.e. these are only gererated when number of frequency NOT N > zero number of people to avoid having
        /// the ugly flat bottom at zero at the beginning of the graphed data.
        /// </summary>
        /// <param name="minAcknowledgedValue"></param>
		public void GenerateTargetPointsForPostBatchProcessing(double minAcknowledgedValue)
		{
			if (myFatalityGroupFnCurveDataX != null &&
				myFatalityGroupFnCurveDataY != null)
			{
				if (myFatalityGroupFnCurveTargetLow == null)
				{
                    myFatalityGroupFnCurveTargetLow = new Double[myFatalityGroupFnCurveDataX.Length];
				}
				if (myFatalityGroupFnCurveTargetHigh == null)
				{
                    myFatalityGroupFnCurveTargetHigh = new Double[myFatalityGroupFnCurveDataX.Length];
				}

				for (int i = 0; i < myFatalityGroupFnCurveDataX.Length; i++)
				{
                    // Targets are set only for points at or above the threshold; the rest keep
                    // their old value, or zero in a new array.
                    if (myFatalityGroupFnCurveDataY[i] >= minAcknowledgedValue)
                    {
                        myFatalityGroupFnCurveTargetLow[i] = (double)SocietalRisk.GetNegligibleValueForN(myFatalityGroupFnCurveDataX[i]);
                        myFatalityGroupFnCurveTargetHigh[i] = (double)SocietalRisk.GetIntolerableValueForN(myFatalityGroupFnCurveDataX[i]);
                    }
				}
			}
		}

        /// <summary>
		/// Generate data for outputting to excel spread sheet for FN analysis. Exception is value N = 0 which is not outputted. Note that N + 1 values can be generated
        /// which does not take into consideration the frequencyOfNOrMoreMinValue parameter, but does take into the account that certain issues can appear in the structures
        /// being passed back i.e. Fr(N) Y values having zero and not being nulled etc
        /// </summary>
        /// <param name="frequencyOfNOrMoreMinValue"></param>
        /// <returns></returns>
        public List<SocietalAnalysisDataPoint> GetSocietalAnalysisDataPoints(double frequencyOfNOrMoreMinValue)
        {
            List<SocietalAnalysisDataPoint> retVal = new List<SocietalAnalysisDataPoint>();

            // The X and Y arrays are read unchecked, so they must exist whenever the target arrays
            // do.
            if (myFatalityGroupFnCurveTargetLow != null && myFatalityGroupFnCurveTargetHigh != null)
            {
                for (int i = 0; i < myFatalityGroupFnCurveDataX.Length; i++)
                {
                    // Test for 'Frequency of N or more' minimum valid value
                    if (myFatalityGroupFnCurveDataY[i] >= frequencyOfNOrMoreMinValue)
                    {
                        SocietalAnalysisDataPoint point = new SocietalAnalysisDataPoint();
                        point.NumberOfFatalities = (int)myFatalityGroupFnCurveDataX[i];
                        point.FrequencyOfNOrMoreFatalities = (double)myFatalityGroupFnCurveDataY[i];
                        point.TargetNegligible = (double)myFatalityGroupFnCurveTargetLow[i];
                        point.TargetIntolerable = (double)myFatalityGroupFnCurveTargetHigh[i];
                        retVal.Add(point);
                    }
                    else
                    {
                        break;
                    }
                }
            }
            return retVal;
        }
		#endregion
    }
}
