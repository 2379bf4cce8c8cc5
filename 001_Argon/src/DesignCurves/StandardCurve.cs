/*
 * Holds one named series of clearing time and voltage pairs. The series is filled either pair by
 * pair while a definition file is parsed, or all at once by running ArgonCalculator over an .rba
 * data file. The two lists are kept in step, so equal indexes form one pair.
 * GetStandardCurveFromRbaFile is the entry point for .rba files; it returns null when a file
 * yields no curve, and the CurveGroup folder readers skip such files.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using Microsoft.VisualBasic.FileIO;
using System.IO;
using Argon.XmlCollections;
using Argon.CalculatorDataStructures;
using Argon.Enumerations;

namespace Argon.DesignCurves
{
    public class StandardCurve
    {
        #region Internal Fields

        private string myName;
        private string myDataFilename;
        private string myGroupDescription;

        /// <summary>
        /// Both lists start null. They are created on the first added pair, or replaced whole when
        /// an .rba file loads.
        /// </summary>
        private List<double> myClearingTimes;
        private List<double> myVoltages;

        #endregion Internal Fields

        #region Public Properties

        public string Name
        {
            get { return myName; }
            set { myName = value; }
        }
        public string GroupDescription
        {
            get { return myGroupDescription; }
            set { myGroupDescription = value; }
        }
        public double[] ClearingTimes
        {
            // Returns a new array on each read, so changes to it do not reach the stored list.
            get { return myClearingTimes.ToArray(); }
        }
        public double[] Voltages
        {
            get { return myVoltages.ToArray(); }
        }
        public string DataFilename
        {
            get { return myDataFilename; }
            set { myDataFilename = value; }
        }

        #endregion Public Properties

        #region Constructors

        public StandardCurve(string name)
        {
            myName = name;
            myDataFilename = null;
            myGroupDescription = null;
            myClearingTimes = null;
            myVoltages = null;
        }

        public StandardCurve(string name, string dataFilename)
        {
            myName = name;
            myDataFilename = dataFilename;
            myGroupDescription = null;
            myClearingTimes = null;
            myVoltages = null;
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Creates whichever list is missing, then appends to both, keeping them the same length.
        /// </summary>
        public void AddNewTimeVoltagePair(double clearingTime, double voltage)
        {
            if (myClearingTimes == null)
            {
                myClearingTimes = new List<double>();
            }
            if (myVoltages == null)
            {
                myVoltages = new List<double>();
            }
            myClearingTimes.Add(clearingTime);
            myVoltages.Add(voltage);
        }

        #endregion Public Methods

        #region Static Methods

        /// <summary>
        /// Succeeds only when the file opens, has coincidence inputs without OverrideCoincidence,
        /// and the calculator loads its fibrillation data; success is set before the curve arrays
        /// are built. A population size above 1 takes the group path, and any other size takes the
        /// individual path. Each path runs the coincidence, fibrillation and fatality calculations
        /// in that sequence before asking for design curve data.
        /// </summary>
        private bool GetDataFromRbaFile(string filePath)
        {
            bool success = false;
            ArgonFileData fileData = new ArgonFileData();
            if (fileData.OpenFile(filePath) && (fileData.CoincidenceInputs != null) && !fileData.CoincidenceInputs.OverrideCoincidence )
            {
                ArgonCalculator calculator = new ArgonCalculator(fileData.CoincidenceInputs, fileData.FibrillationInputs, fileData.DataCollection.CurrentScenario.CurrentTimeBaseMode);
                calculator.UpdateInputObjectsFromNames(false);
                if (calculator.LoadFibrillationData())
                {
                    success = true;

                    double[] axisDataYVoltages = new double[1];
                    double[] axisDataXClearingTimesmA = null;
                    double[] axisDataXClearingTimesIndmA = null;

                    double popFaultToPercentageExposureHours;
                    if (fileData.CoincidenceInputs.PopulationSize > 1)
                    {
                        double exposureHoursPerYear = 0;
                        // Exposure hours stay 0 unless the scenario is gathering-time dependent.
                        // In that mode, duration times gathering count is divided by 8766, so 2
                        // and 4383 give 1.0.
                        if (fileData.DataCollection.CurrentScenario.CurrentTimeBaseMode == TimeBaseModeEnum.GatheringTimeDependent)
                        {
                            exposureHoursPerYear = fileData.CoincidenceInputs.ContactScenario.GatheringDurationGroup *
                                                   fileData.CoincidenceInputs.ContactScenario.NumGatheringsGroup / 8766.0;
                        }
                        calculator.CalculateCoincidenceProbabilityGroup();
                        calculator.CalculateProbabilityFibrillation(fileData.CoincidenceInputs.FaultDuration, fileData.FibrillationInputs.AppliedVoltage, out popFaultToPercentageExposureHours);
                        calculator.CalculateProbabilityFatality(false, true);

                        calculator.GetCurrentSocietalDesignCurveData(ref axisDataXClearingTimesIndmA, out axisDataXClearingTimesmA, exposureHoursPerYear);
                    }
                    else
                    {
                        calculator.CalculateCoincidenceProbabilityIndividual();
                        calculator.CalculateProbabilityFibrillation(fileData.CoincidenceInputs.FaultDuration, fileData.FibrillationInputs.AppliedVoltage, out popFaultToPercentageExposureHours);
                        calculator.CalculateProbabilityFatality(true, false);

                        double targetIndividualProbability = calculator.ProbabilityFatalityIndividual;
                        // Floors the target at 1e-06, so a computed 3e-07 becomes 1e-06 before the
                        // curve data is requested.
                        if (targetIndividualProbability < 1e-06)
                            targetIndividualProbability = 1e-06;

                        calculator.GetCurrentDesignCurveData(targetIndividualProbability, axisDataYVoltages, out axisDataXClearingTimesIndmA, out axisDataXClearingTimesmA);
                    }

                    // Clearing times come from the axisDataXClearingTimesmA array and voltages
                    // from axisDataXClearingTimesIndmA, each copied into a new list that replaces
                    // any earlier one.
                    myClearingTimes = Enumerable.ToList(Enumerable.Cast<double>(axisDataXClearingTimesmA));
                    myVoltages = Enumerable.ToList(Enumerable.Cast<double>(axisDataXClearingTimesIndmA));

                }//if
            }//if
            return success;
        }//GetDataFromRbaFile

        /// <summary>
        /// The curve name is the file name with ".rba" removed, and DataFilename keeps the full
        /// file name, so "Site1.rba" gives the name "Site1". Returns null when loading fails.
        /// </summary>
        public static StandardCurve GetStandardCurveFromRbaFile(FileInfo fileinfo)
        {
            StandardCurve standardCurve = new StandardCurve(fileinfo.Name.Replace(".rba", string.Empty), fileinfo.Name);
            if (!standardCurve.GetDataFromRbaFile(fileinfo.FullName))
            {
                //If it fails to open or is in the wrong format, ignore it.
                standardCurve = null;
            }
            return standardCurve;
        }//GetStandardCurveFromRbaFile

        #endregion Static Methods
    }//StandardCurve
}//Argon.DesignCurves
