/*
 * Turns fixed tables of Dickey-Fuller critical values into a continuous distribution for one
 * sample size and test type. The constructor finds the two sample-size rows that bracket the
 * observation count and a blend fraction between them, and it picks one of three tables by test
 * type. Every table read then blends those two rows. InverseDistributionFunction maps a
 * probability to a critical value by interpolating across the probability columns.
 * DistributionFunction walks the same blended row to map a value back to a probability, and both
 * clamp to the 0.01 and 0.99 ends.
 */
using System;

using Extreme.Collections;
using Extreme.Statistics.TimeSeriesAnalysis;
using Extreme.Statistics.Distributions;

namespace Extreme
{
    class DFD : ContinuousDistribution
    {
        /// <summary>
        /// Critical values for the test without a constant: 48 values, eight per sample size in
        /// row_nm order, each eight following col_nm and increasing, which DistributionFunction
        /// relies on.
        /// </summary>
        static readonly double[] t_value1 = new double[] {
            -2.66,-2.26,-1.95,-1.60,
            0.92, 1.33, 1.70, 2.16,
            -2.62,-2.25,-1.95,-1.61,
            0.91, 1.31, 1.66, 2.08,
            -2.60,-2.24,-1.95,-1.61,
            0.90, 1.29, 1.64, 2.03,
            -2.58,-2.23,-1.95,-1.62,
            0.89, 1.29, 1.63, 2.01,
            -2.58,-2.23,-1.95,-1.62,
            0.89, 1.28, 1.62, 2.00,
            -2.58,-2.23,-1.95,-1.62,
            0.89, 1.28, 1.62, 2.00
        };

        /// <summary>
        /// Same layout, for the test with a constant.
        /// </summary>
        static readonly double[] t_value2 = new double[] {
            -3.75,-3.33,-3.00,-2.63,
            -0.37, 0.00, 0.34, 0.72,
            -3.58,-3.22,-2.93,-2.60,
            -0.40,-0.03, 0.29, 0.66,
            -3.51,-3.17,-2.89,-2.58,
            -0.42,-0.05, 0.26, 0.63,
            -3.46,-3.14,-2.88,-2.57,
            -0.42,-0.06, 0.24, 0.62,
            -3.44,-3.13,-2.87,-2.57,
            -0.43,-0.07, 0.24, 0.61,
            -3.43,-3.12,-2.86,-2.57,
            -0.44,-0.07, 0.23, 0.60
        };

        /// <summary>
        /// Same layout, for the test with a constant and a trend.
        /// </summary>
        static readonly double[] t_value3 = new double[] {
            -4.38,-3.95,-3.60,-3.24,
            -1.14,-0.80,-0.50,-0.15,
            -4.15,-3.80,-3.50,-3.18,
            -1.19,-0.87,-0.58,-0.24,
            -4.04,-3.73,-3.45,-3.15,
            -1.22,-0.90,-0.62,-0.28,
            -3.99,-3.69,-3.43,-3.13,
            -1.23,-0.92,-0.64,-0.31,
            -3.98,-3.68,-3.42,-3.13,
            -1.24,-0.93,-0.65,-0.32,
            -3.96,-3.66,-3.41,-3.12,
            -1.25,-0.94,-0.66,-0.33
        };

        static readonly double[] row_nm = new double[] { 25, 50, 100, 250, 500, 100000 };
        /// <summary>
        /// Ascending probabilities; any probability outside 0.01 to 0.99 is clamped to the end
        /// columns in both lookups.
        /// </summary>
        static readonly double[] col_nm = new double[] { .01, .025, .05, .1, .90, .95, .975, .99 };

        /// <summary>
        /// row and row2 bracket the sample size and fr weights row2, so every lookup is
        /// value[row]×(1-fr) + value[row2]×fr.
        /// </summary>
        int row;
        int row2;
        double fr;

        Array2D<double> pTable;

        public DFD(int obsno, DickeyFullerTestType testType)
        {
            row = Array.BinarySearch(row_nm, obsno);
            if (row >= 0)
            {
                this.row2 = row;
                this.fr = 0;
            }
            else
            {
                // row first held the search complement; it now becomes the index of the largest
                // entry below obsno, and row2 the next one. Example: obsno 75 gives row 1 (50),
                // row2 2 (100), fr 0.5.
                this.row = ~row - 1;
                this.row2 = row + 1;
                // Below 25 observations row2 is also 0, so the first row is used alone.
                if (this.row < 0)
                {
                    this.row = 0;
                    this.fr = 0.0;
                }
                else if (this.row2 >= row_nm.Length)
                {
                    // Above 100000 observations the last row is used alone.
                    this.row2 = row;
                    this.fr = 0.0;
                }
                else
                {
                    this.fr = (obsno - row_nm[this.row]) / (row_nm[this.row2] - row_nm[this.row]);
                }
            }

            switch (testType)
            {
                case DickeyFullerTestType.NoConstant:
                    pTable = new Array2D<double>(t_value1, 0, 8);
                    break;
                case DickeyFullerTestType.Constant:
                    pTable = new Array2D<double>(t_value2, 0, 8);
                    break;
                case DickeyFullerTestType.ConstandAndTrend:
                    pTable = new Array2D<double>(t_value3, 0, 8);
                    break;
            }
        }

        public override double InverseDistributionFunction(double probability)
        {
            int j = Array.BinarySearch(col_nm, probability);
            if (j >= 0)
            {
                return pTable[j, this.row] * (1 - this.fr) + pTable[j, this.row2] * this.fr;            
            }
            else
            {   // probability not a table entry
                // Column -1 or 7 means the probability lies outside the table, and the end column
                // is returned without extrapolation.
                j = ~j - 1;
                if (j < 0)
                {
                    return pTable[0, this.row] * (1 - this.fr) + pTable[0, this.row2] * this.fr;                
                }
                else if (j >= col_nm.Length - 1)
                {
                    return pTable[col_nm.Length - 1, this.row] * (1 - this.fr) + pTable[col_nm.Length - 1, this.row2] * this.fr;
                }
            }

            // inverse table with linear interpolation for intermediate values
            double y1 = (probability - col_nm[j]) / (col_nm[j + 1] - col_nm[j]);
            // Example: probability 0.5 lies between 0.1 (j 3) and 0.90, so y1 = 0.4/0.8 = 0.5 and
            // the result is the midpoint of those two blended critical values.
            double x1 = pTable[j, this.row] * (1 - this.fr) + pTable[j, this.row2] * this.fr;
            double x2 = pTable[j + 1, this.row] * (1 - this.fr) + pTable[j + 1, this.row2] * this.fr;

            // interpolate the result
            return x1 * (1 - y1) + x2 * y1;   
        }

        public override double DistributionFunction(double x)
        {
            int j = 0;            
            double x1 = pTable[j, this.row] * (1 - this.fr) + pTable[j, this.row2] * this.fr; 
            if (x < x1) 
            {   // outside the table  
                return col_nm[0];           
            }

            double x2;
            for (; j < col_nm.Length - 1; j++)
            // look in the table 
            {
                x2 = pTable[j + 1, this.row] * (1 - this.fr) + pTable[j + 1, this.row2] * this.fr; 

                if (x < x2)
                // got it ; interpolate     
                {
                    // Example: with the constant table at 25 observations the values are -3.75 and
                    // -3.33; x -3.54 gives f 0.5 and probability 0.0175.
                    double f = (x - x1) / (x2 - x1);
                    return col_nm[j] * (1 - f) + col_nm[j + 1] * f;
                }
                x1 = x2;
            }

            return col_nm[col_nm.Length - 1];
        }

        public override double ProbabilityDensityFunction(double x)
        {
            throw new NotSupportedException();
        }

        public override double Mean
        {
            // Mean and Variance are constants and do not depend on the sample size or the test
            // type.
            get { return -2.18; }
        }

        public override double Variance
        {
            get { return 1.0; }
        }

        public override string StatisticSymbol
        {
            get { return "Dickey-Fuller"; }
        }
    }
}
