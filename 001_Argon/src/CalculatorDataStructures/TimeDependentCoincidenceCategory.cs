/*
 * Represents one category of contact and fault conditions that applies for part of the year,
 * repeated a number of cycles. Frequencies counted within the category's hours are turned into
 * yearly rates and passed with a one-year exposure to ArgonCalculatorCoincidence. The result is
 * then scaled back by the category's share of the year and the cycle count, and can optionally be
 * cached on the object.
 */
using Argon.Utilities;
using System;

namespace Argon.CalculatorDataStructures
{
    public class TimeDependentCoincidenceCategory
    {
        // Input parameters
        Guid myCategoryID;
        double myContactFrequency; // per year
        double myContactDuration; // seconds
        double myFaultFrequency; // per year
        double myHoursInCategory; // hours
        int myNumberOfCycles;

        // Miscellaneous data
        System.String myDescription;

        // Calculated parameters
        double myCoincidenceProbabilityIndividual;

        bool myIndividualMode;

        public Guid CategoryID
        {
            get { return myCategoryID; }
            set { myCategoryID = value; }
        }

        public double ContactFrequency
        {
            get { return myContactFrequency; }
            set { myContactFrequency = value; }
        }

        public double ContactDuration
        {
            get { return myContactDuration; }
            set { myContactDuration = value; }
        }

        public double FaultFrequency
        {
            get { return myFaultFrequency; }
            set { myFaultFrequency = value; }
        }

        public double HoursInCategory
        {
            get { return myHoursInCategory; }
            set { myHoursInCategory = value; }
        }

        public int NumberOfCycles
        {
            get { return myNumberOfCycles; }
            set { myNumberOfCycles = value; }
        }

        public System.String Description
        {
            get { return myDescription; }
            set { myDescription = value; }
        }

        public double CoincidenceProbabilityIndividual
        {
            get { return myCoincidenceProbabilityIndividual; }
            set { myCoincidenceProbabilityIndividual = value; }
        }

        public bool IndividualMode
        {
            get { return myIndividualMode; }
            set { myIndividualMode = value; }
        }

        /// <summary>
        /// Every instance gets a fresh GUID. All inputs start at zero, so IsValid is false until
        /// the five inputs are set positive.
        /// </summary>
        public TimeDependentCoincidenceCategory(bool individualMode)
        {
            myIndividualMode = individualMode;
            myCategoryID = Guid.NewGuid();
            myContactFrequency = 0.0;
            myContactDuration = 0.0;
            myFaultFrequency = 0.0;
            myCoincidenceProbabilityIndividual = 0.0;
            myHoursInCategory = 0.0;
            myNumberOfCycles = 0;
            myDescription = null;
        }

        // For Xml Serialiser
        public TimeDependentCoincidenceCategory()
        {
            myCategoryID = Guid.NewGuid();
            myContactFrequency = 0.0;
            myContactDuration = 0.0;
            myFaultFrequency = 0.0;
            myCoincidenceProbabilityIndividual = 0.0;
            myHoursInCategory = 0.0;
            myNumberOfCycles = 0;
            myDescription = null;
            myIndividualMode = true;
        }

        /// <summary>
        /// All five inputs must be strictly greater than zero; zero, negative or NaN values fail.
        /// </summary>
        public bool IsValid()
        {
            bool result = false;

            if (myContactFrequency > 0.0 &&
                    myContactDuration > 0.0 &&
                    myFaultFrequency > 0.0 &&
                    myHoursInCategory > 0.0 &&
                    myNumberOfCycles > 0)
            {
                result = true;
            }
            return result;
        }

        public double CalculateIndividualCoincidence(double faultDurationSeconds, bool saveValueInClass)
        {
            // For example, 876.6 hours (a tenth of 8766) and a contact frequency of 10 give 10 ×
            // 8766 / 876.6 = 100 contacts per year and a factor of 0.1. Zero hours makes these
            // divisions infinite or NaN, but IsValid then fails and the result stays 0.
            double timeInCategorySettingFactor = myHoursInCategory / ArgonConstants.NumHoursPerYear;
            double faultFrequencyPerYear = myFaultFrequency * ArgonConstants.NumHoursPerYear / myHoursInCategory;
            double contactFrequencyPerYear = myContactFrequency * ArgonConstants.NumHoursPerYear / myHoursInCategory;

            double result = 0;
            if (IsValid())
            {                
                // Contact duration is passed unchanged in seconds, next to the fault duration,
                // with a fixed exposure of one year.
                result = ArgonCalculatorCoincidence.CalculateIndividualProbabilityValue(faultFrequencyPerYear,
                                                                                   faultDurationSeconds,
                                                                                   myContactDuration,
                                                                                   ArgonConstants.DurationOfExposureInYears,
                                                                                   contactFrequencyPerYear);
                // For example, a yearly value x with a factor of 0.1 and 2 cycles gives 0.2x.
                result = result * timeInCategorySettingFactor * myNumberOfCycles;
            }

            // When input is invalid and saving is requested, 0 overwrites any previously cached
            // value.
            if (saveValueInClass)
            {
                myCoincidenceProbabilityIndividual = result;
            }

            return result;
        }

    }
}
