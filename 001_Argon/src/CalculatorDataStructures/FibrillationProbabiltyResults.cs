/*
 * Holds a grid of probability values with one row per voltage point and one column per clearing
 * time. The grid's size is fixed at construction from the settings' clearing-time range and step.
 */
using System;
using System.Windows.Forms;

namespace Argon.CalculatorDataStructures
{
    public class FibrillationProbabiltyResults
    {
        CalculationSettings hazardLimits;

        // Probability Results        
        int myNumVoltagePointsTotal;
        int myNumClearingTimes;
        /// <summary>
        /// Rows are voltage points and columns are clearing times, so the first index runs to
        /// NumVoltagePoints and the second to NumClearingTimes.
        /// </summary>
        double[,] myResults;

        public double this[int x, int y]
        {
            get { return myResults[x, y]; }
            set { myResults[x, y] = value; }
        }

        public double[,] Results
        {
            get { return myResults; }
            set { myResults = value; }
        }

        public int NumVoltagePoints
        {
            get { return myNumVoltagePointsTotal; }
        }

        public int NumClearingTimes
        {
            get { return myNumClearingTimes; }
        }

        public FibrillationProbabiltyResults(CalculationSettings calculationSettings, int numVoltages)
        {
            myNumVoltagePointsTotal = numVoltages;
            // Adding 0.5 before truncating rounds the step count to the nearest whole number, so
            // floating-point error such as 3.9999 still gives 4. For example, min 0.2, max 1.0 and
            // step 0.2 gives (0.8 / 0.2 + 0.5) truncated to 4, plus 1, which is 5 clearing times.
            myNumClearingTimes = (int)(Decimal.Truncate((decimal) ((calculationSettings.limits.ClearingTimeMax - calculationSettings.limits.ClearingTimeMin) / calculationSettings.limits.ClearingTimeResolution + 0.5)) + 1); 
            myResults = new double[NumVoltagePoints, NumClearingTimes];
            hazardLimits = calculationSettings;
        }
    }
}
