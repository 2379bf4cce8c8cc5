using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Data;
using System.Globalization;
using System.Linq;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Statistics.Distributions;

namespace Extreme.Statistics
{
    /// <summary>Represents an ordered numerical variable.</summary>
    public sealed partial class NumericalVariable : Variable,
        IList<double>
    {
        //========================================================================================
        // Fields
        //========================================================================================

        // Flags showing what values have been calculated for the calculations property
        [Flags]
        enum CalculationFlags
        {
            None = 0,
            Sum = 0x1,
            SumOfSquares = 0x2,
            MinMax = 0x4,
            Skewness = 0x8,
            Kurtosis = 0x10,
            Mean = 0x20,
            Variance = 0x40,
            StandardDeviation = 0x80,
            CountValid = 0x100,
            CountMissing = 0x200,
            FirstPass = Sum | SumOfSquares | MinMax | Mean | Variance | StandardDeviation | CountValid | CountMissing,
            SkewKurtosis = Skewness | Kurtosis,
            Autocorrelation = 0x400,
            MovingAverage = 0x800,
            Median = 0x1000,
            MedianAbsoluteDeviation = 0x2000,
            Quartiles = 0x4000,
            MedianStatistics = Median | MedianAbsoluteDeviation | Quartiles,
            All = 0x7FFF,
        }

        // List of statistics calculations that have been performed on the current data set.
        private CalculationFlags calculations = CalculationFlags.None;

        // The values of the variable.
        internal ValueList<double> dataContainer;

        // Store the sum of the data.
        double sum = double.NaN;

        // Store the sum the squares of the data.
        double sumOfSquares = double.NaN;

        // Keep count of the sample size, to exclude missing values
        private int n;

        // Minimum and maximum
        double min = double.NaN;
        double max = double.NaN;

        // Store the mean of the data.
        double mean = double.NaN;

        // Store the population variance of the data.
        double variance = double.NaN;

        // Store the population skewness of the data.
        double skewness = double.NaN;

        // Store the population kurtosis of the data.
        double kurtosis = double.NaN;

        // Store the median of the data.
        double median = double.NaN;

        // Store the median absolute deviation from the median
        double medianAbsoluteDeviation = double.NaN;

        // The value that is interpreted as missing.
        internal double missingValue = double.NaN;

        // Percentiles used for the inter-quartile range and the quartiles.
        private static readonly int[] interQuartilePercentiles = new int[] { 25, 75 };
        /// <summary>
        /// The 0 and 100 entries clamp to the minimum and maximum in GetPercentiles, so
        /// GetQuartiles returns min, Q1, median, Q3, max.
        /// </summary>
        private static readonly int[] quartilePercentiles = new int[] { 0, 25, 50, 75, 100 };


        private NumericalVariable(NumericalVariable variable, ValueList<double> dataContainer) :
            base(variable.Name)
        {
            // Used to make views and clones. The container passed in becomes the new variable's
            // storage, and the name, missing value and aggregator are copied.
            this.dataContainer = dataContainer;
            this.missingValue = variable.missingValue;
            Aggregator = variable.Aggregator;
        }

        //========================================================================================
        // Constructors
        //========================================================================================

        internal NumericalVariable(string name, ValueList<double> dataContainer) :
            base(name)
        {
            this.dataContainer = dataContainer;
        }

        /// <summary>Creates a new numerical variable from the values in the specified column.</summary>
        /// <param name="name">The name of the variable.</param>
        /// <param name="column">The column to create the variable from.</param>
        /// <param name="provider">The format provider used to convert the values.</param>
        /// <remarks>
        /// This constructor supports only <see cref="DataColumn"/>s with <see cref="DataColumn.DataType"/> values
        /// of <see cref="bool"/>, <see cref="sbyte"/>, <see cref="short"/>, <see cref="int"/>, <see cref="long"/>,
        /// <see cref="decimal"/>, <see cref="float"/>, <see cref="double"/>, <see cref="String"/> and
        /// <see cref="DateTime"/>.
        /// </remarks>
        public NumericalVariable(string name, DataColumn column, IFormatProvider provider) :
            base(name)
        {
            if (ReferenceEquals(column, null))
                throw new ArgumentNullException("column");

            //Get the table that the datacolumn belongs to
            DataTable dataTable = column.Table;
            dataContainer = new ValueList<double>(dataTable.Rows.Count);
            int i = 0;

            foreach (DataRow row in dataTable.Rows)
            {
                // Database nulls become NaN, which counts as missing under the default missing
                // value.
                if (row.IsNull(column))
                {
                    dataContainer.Insert(double.NaN, i++);
                }
                else
                {
                    // Values convert with the given provider, so strings parse by its number
                    // format. DateTime and other types not convertible to double throw here.
                    dataContainer.Insert(Convert.ToDouble(row[column], provider), i++);
                }
            }
        }

        /// <summary>Creates a new numerical variable from the values in the specified column.</summary>
        /// <param name="name">The name of the variable.</param>
        /// <param name="column">The column to create the variable from.</param>
        /// <remarks>
        /// This constructor supports only <see cref="DataColumn"/>s with <see cref="DataColumn.DataType"/> values
        /// of <see cref="bool"/>, <see cref="sbyte"/>, <see cref="short"/>, <see cref="int"/>, <see cref="long"/>,
        /// <see cref="decimal"/>, <see cref="float"/>, <see cref="double"/>, <see cref="String"/> and
        /// <see cref="DateTime"/>.
        /// </remarks>
        public NumericalVariable(string name, DataColumn column) :
            this(name, column, CultureInfo.CurrentCulture)
        {
        }

      
        /// <summary>Creates a new numerical variable from an array.</summary>
        /// <param name="dataArray">An array of values.</param>
        public NumericalVariable(double[] dataArray) :
            this(null, Vector.Create(dataArray))
        {
        }


        /// <summary>Creates a new numerical variable from a vector.</summary>
        /// <param name="dataVector">The data vector.</param>
        public NumericalVariable(Vector dataVector) :
            this(null, dataVector)
        {
        }



        /// <summary>Creates a new numerical variable from an array.</summary>
        /// <param name="name">The name of the variable.</param>
        /// <param name="dataArray">An array of values.</param>
        public NumericalVariable(string name, double[] dataArray) :
            this(name, Vector.Create(dataArray))
        {
            if (ReferenceEquals(dataArray, null))
                throw new ArgumentNullException("dataArray");

            // Replaces the container the chained constructor built from the same array.
            dataContainer = new ValueList<double>(dataArray);
        }

        internal NumericalVariable(string s, double[] dataArray, bool pass) :
            this(s, Vector.Create(dataArray))
        {
            if (ReferenceEquals(dataArray, null))
                throw new ArgumentNullException("dataArray");

            dataContainer = new ValueList<double>(dataArray.Length, dataArray, pass);
        }


        /// <summary>Creates a new numerical variable from a vector.</summary>
        /// <param name="name">The name of the variable.</param>
        /// <param name="dataVector">The data vector.</param>
        public NumericalVariable(string name, Vector dataVector) :
            base(name)
        {
            if (ReferenceEquals(dataVector, null))
                throw new ArgumentNullException("dataVector");

            dataContainer = new ValueList<double>(dataVector.ToArray());
        }

        // Returns the non-missing values of the variable.
        private double[] GetValuesWithoutMissing()
        {
            // Filters out missing values and returns a fresh array, so callers may sort it in
            // place.
            return (double[])CreateView(Filters.NotMissing()).ToArray();
        }


        #region Descriptive Statistics

        #region Arithmetic mean

        /// <summary>
        /// Gets the arithmetic mean.
        /// </summary>
        /// <value>A <see cref="Double"/> value.</value>
        /// <include file='Statistics/NumVar.xml' path='numVarMemberRemarks/longDescriptionList[@name="SampleMean"]'/>
        /// <include file='Statistics/NumVar.xml' path='numVarMemberRemarks/seeAlso[@name="SampleMean"]'/>
        public double Mean
        {
            get
            {
                UpdateMeanVar();
                return mean;
            }
        }

        /// <summary>
        /// Returns the estimate of the mean together with an estimate of the error.
        /// </summary>
        public Parameter GetMeanEstimate()
        {
            string name = String.Format("mean({0})", Name);
            double parameter = Mean;
            // Standard error of the mean is s/sqrt(n). The t distribution has n-1 degrees of
            // freedom because s is estimated from the same data.
            double error = StandardDeviation / Math.Sqrt(CountValid);
            // The n field is current here because reading Mean and StandardDeviation above ran
            // UpdateMeanVar.
            ContinuousDistribution distribution = new StudentTDistribution(n - 1);
            Parameter estimate = new Parameter(name, this, parameter, error, distribution);
            return estimate;
        }

        #endregion

        #region Variance and standard deviation

        /// <summary>
        /// Gets the variance.
        /// </summary>
        /// <value>A <see cref="Double"/> value.</value>
        /// <include file='Statistics/NumVar.xml' path='numVarMemberRemarks/longDescriptionList[@name="SampleVariance"]'/>
        /// <include file='Statistics/NumVar.xml' path='numVarMemberRemarks/seeAlso[@name="SampleVariance"]'/>
        public double Variance
        {
            get
            {
                UpdateMeanVar();
                // Converts population variance to sample variance by the factor n/(n-1). For
                // example, population variance 2 with n = 5 gives 2.5. With n = 1 this divides by
                // zero.
                return variance * n / (n - 1);
            }
        }

        /// <summary>
        /// Gets the variance of the source population.
        /// </summary>
        /// <value>A Double value.</value>
        /// <include file='Statistics/NumVar.xml' path='numVarMemberRemarks/longDescriptionList[@name="PopVariance"]'/>
        /// <include file='Statistics/NumVar.xml' path='numVarMemberRemarks/seeAlso[@name="PopVariance"]'/>
        public double PopulationVariance
        {
            get
            {
                UpdateMeanVar();
                return variance;
            }
        }


        /// <summary>
        /// Gets the standard deviation.
        /// </summary>
        /// <value>A Double value.</value>
        /// <include file='Statistics/NumVar.xml' path='numVarMemberRemarks/longDescriptionList[@name="SampleSD"]'/>
        /// <include file='Statistics/NumVar.xml' path='numVarMemberRemarks/seeAlso[@name="SampleSD"]'/>
        public double StandardDeviation
        {
            get
            {
                UpdateMeanVar();
                // Sample standard deviation, the square root of variance*n/(n-1). For example,
                // population variance 8/3 over n = 3 gives sqrt(4) = 2.
                return Math.Sqrt(variance * n / (n - 1));
            }
        }

        /// <summary>
        /// Returns the estimate of the standard deviation together with an estimate of the error.
        /// </summary>
        public Parameter GetStandardDeviationEstimate()
        {
            string name = String.Format("stdev({0})", Name);
            double parameter = StandardDeviation;
            // Large-sample standard error of a standard deviation is approximately s/sqrt(2n). For
            // s = 4 and n = 8 this gives 1.
            double error = StandardDeviation / Math.Sqrt(2 * CountValid);
            ContinuousDistribution distribution = NormalDistribution.Standard;
            Parameter estimate = new Parameter(name, this, parameter, error, distribution);
            return estimate;
        }

        /// <summary>
        /// Gets the standard deviation of the source population.
        /// </summary>
        /// <value>A Double value.</value>
        /// <include file='Statistics/NumVar.xml' path='numVarMemberRemarks/longDescriptionList[@name="PopSD"]'/>
        /// <include file='Statistics/NumVar.xml' path='numVarMemberRemarks/seeAlso[@name="PopSD"]'/>
        public double PopulationStandardDeviation
        {
            get
            {
                UpdateMeanVar();
                return Math.Sqrt(variance);
            }
        }

        #endregion

        // Root mean square
        public double RootMeanSquare
        {
            get
            {
                UpdateMeanVar();
                // Length counts missing entries too, so this only catches an empty variable.
                // All-missing data gives n = 0 and a NaN result below.
                if (Length == 0)
                {
                    return 0;
                }

                // Uses only the n valid values. sumOfSquares excludes missing entries, so dividing
                // by Length would understate the result.
                return Math.Sqrt(sumOfSquares / n);
            }
        }


        /// <summary>Returns the average absolute deviation from the mean.</summary>
        public double GetAverageAbsoluteDeviation()
        {
            return GetAverageAbsoluteDeviation(Mean);
        }

        /// <summary>Returns the average absolute deviation from the specified mean.</summary>
        /// <param name="mean">The mean to calculate the deviation from.</param>
        public double GetAverageAbsoluteDeviation(double mean)
        {
            double deviationSum = 0;

            for (int i = 0; i < Length; i++)
            {
                double value = this[i];
                if (!this.IsMissing(value))
                {
                    deviationSum += Math.Abs(value - mean);
                }
            }

            // Divides by the cached count n, which is made current first.
            UpdateMeanVar();
            return deviationSum / n;
        }

        /// <summary>
        /// Returns the Inter-quartile range of the data.
        /// </summary>
        /// <remarks>
        /// The IQR is the difference between the 75th and 25th percentiles of
        /// the data. It corresponds to the range into which the middle 50 percent
        /// of the data falls.
        /// </remarks>
        public double GetInterQuartileRange()
        {
            // Requires at least three entries, counting missing ones. With fewer, the interpolated
            // quartiles would collapse onto the extremes.
            if (Length < 3)
                return double.NaN;

            // Get the values as an array and sort it
            double[] sortedArray = GetValuesWithoutMissing();
            Array.Sort(sortedArray);

            double[] percentiles = GetPercentiles(interQuartilePercentiles);

            // percentiles[1] is the 75th and percentiles[0] the 25th, following
            // interQuartilePercentiles.
            return percentiles[1] - percentiles[0];
        }

        /// <summary>
        /// Gets the skewness estimated from a sample.
        /// </summary>
        /// <value>A <see cref="Double"/> value.</value>
        /// <remarks>
        /// The skewness is a measure of the asymmetry of a distribution. Normal
        /// distributions and other symmetric distributions have a skewness of
        /// zero.
        /// </remarks>
        /// <include file='Statistics/NumVar.xml' path='numVarMemberRemarks/seeAlso[@name="SampleSkewness"]'/>
        public double Skewness
        {
            get
            {
                UpdateKurtSkew();
                // Adjusted sample skewness G1 = g1*sqrt(n(n-1))/(n-2). For example, n = 10 scales
                // the population skewness by about 1.186. It needs n > 2.
                return skewness * Math.Sqrt(n * (n - 1.0)) / (n - 2);
            }
        }

        /// <summary>
        /// Returns the estimate of the skeness together with an estimate of the error.
        /// </summary>
        public Parameter GetSkewnessEstimate()
        {
            string name = String.Format("G1({0})", Name);
            double parameter = Skewness;
            double countValid = CountValid;
            // Standard error of the sample skewness G1 for a normal population:
            // sqrt(6n(n-1)/((n-2)(n+1)(n+3))). For n = 10 this is about 0.687.
            double error = Math.Sqrt(6.0 * countValid *  (countValid - 1) /
                ((countValid - 2) * (countValid + 1) * (countValid + 3)));
            ContinuousDistribution distribution = NormalDistribution.Standard;
            Parameter estimate = new Parameter(name, this, parameter, error, distribution);
            return estimate;
        }

        /// <summary>
        /// Gets the population skewness.
        /// </summary>
        /// <value>A <see cref="Double"/> value.</value>
        /// <remarks>
        /// The skewness is a measure of the asymmetry of a distribution. Normal
        /// distributions and other symmetric distributions have a skewness of
        /// zero.
        /// </remarks>
        /// <include file='Statistics/NumVar.xml' path='numVarMemberRemarks/seeAlso[@name="PopSkewness"]'/>
        public double PopulationSkewness
        {
            get
            {
                UpdateKurtSkew();
                return skewness;
            }
        }

        /// <summary>
        /// Gets the kurtosis estimated from a sample.
        /// </summary>
        /// <value>A <see cref="Double"/> value.</value>
        /// <remarks>
        /// <para>
        /// The kurtosis provides a dimensionless measure of the "peakedness" of
        /// a probability distribution. For a normal, or Gaussian, distribution the
        /// kurtosis is zero.
        /// </para>
        /// <para>
        /// This property applies an unbiased correction for small samples.
        /// </para>
        /// </remarks>
        /// <include file='Statistics/NumVar.xml' path='numVarMemberRemarks/seeAlso[@name="SampleKurtosis"]'/>
        public double Kurtosis
        {
            get
            {
                UpdateKurtSkew();
                // Sample excess kurtosis G2 = (n-1)/((n-2)(n-3)) * ((n+1)g2 + 6). The g2 value
                // stored is already excess (minus 3). It needs n > 3.
                double c = (n - 1.0) / ((n - 2.0) * (n - 3));
                return c * ((n + 1) * kurtosis + 6);
            }
        }

        /// <summary>
        /// Returns the estimate of the kurtosis together with an estimate of the error.
        /// </summary>
        public Parameter GetKurtosisEstimate()
        {
            string name = String.Format("G2({0})", Name);
            double parameter = Kurtosis;
            double countValid = CountValid;
            // Standard error of the sample kurtosis G2: sqrt(24n(n-1)^2/((n-2)(n-3)(n+3)(n+5))).
            // For n = 10 this is about 1.334.
            double error = Math.Sqrt(24.0 * countValid * (countValid - 1) * (countValid - 1) /
                ((countValid - 2) * (countValid - 3) * (countValid + 3) * (countValid + 5)));
            ContinuousDistribution distribution = NormalDistribution.Standard;
            Parameter estimate = new Parameter(name, this, parameter, error, distribution);
            return estimate;
        }

        /// <summary>
        /// Gets the kurtosis of the source population.
        /// </summary>
        /// <value>A <see cref="Double"/> value.</value>
        /// <remarks>
        /// The kurtosis provides a dimensionless measure of the "peakedness" of
        /// a probability distribution. For a normal, or Gaussian, distribution
        /// the kurtosis is zero.
        /// </remarks>
        /// <include file='Statistics/NumVar.xml' path='numVarMemberRemarks/seeAlso[@name="PopKurtosis"]'/>
        /// <include file='Statistics/NumVar.xml' path='numVarMemberRemarks/seeAlso[@name="KurtosisFundamentals"]'/>
        public double PopulationKurtosis
        {
            get
            {
                UpdateKurtSkew();
                return kurtosis;
            }
        }

        /// <summary>
        /// Gets the coefficient of variation.
        /// </summary>
        /// <value>A <see cref="Double"/> value.</value>
        /// <remarks>
        /// The coefficient of variation is a dimensionless measure,
        /// calculated as the ratio between the standard deviation and the mean.
        /// </remarks>
        public double CoefficientOfVariation
        {
            get
            {
                UpdateMeanVar();
                // The coefficient is undefined for a zero mean, so NaN is returned instead of an
                // infinity.
                if (mean != 0)
                    return StandardDeviation / mean;

                return double.NaN;
            }
        }

        /// <summary>
        /// Gets the median value of the data.
        /// </summary>
        /// <value>A <see cref="Double"/> value.</value>
        public double Median
        {
            get
            {
                UpdateMedianVar();
                return median;
            }
        }

        /// <summary>
        /// Returns the estimate of the median together with an estimate of the error.
        /// </summary>
        public Parameter GetMedianEstimate()
        {
            string name = String.Format("median({0})", Name);
            double parameter = Median;
            // Standard error of the median for normal data is about s*sqrt(pi/(2n)). That is
            // roughly 1.2533 times the standard error of the mean.
            double error = StandardDeviation * Math.Sqrt(Math.PI / 2 / CountValid);
            NormalDistribution distribution = NormalDistribution.Standard;
            Parameter estimate = new Parameter(name, this, parameter, error, distribution);
            return estimate;
        }

        /// <summary>
        /// Gets the median absolute deviation from the median.
        /// </summary>
        /// <returns>The median absolute deviation from the median.</returns>
        /// <remarks>The median absolute deviation from the median is sometimes used as a
        /// measure of dispersion in situations where it is desirable to use a measure
        /// less sensitive than the standard deviation to data points far from the center.
        /// </remarks>
        public double GetMedianAbsoluteDeviation()
        {
            UpdateMedianVar();
            return medianAbsoluteDeviation;
        }

        /// <summary>
        /// Returns the weighted mean of the variable.
        /// </summary>
        /// <param name="weights">A vector containing the weight of each value.</param>
        public double GetWeightedMean(Vector weights)
        {
            if (weights == null)
            {
                throw new ArgumentNullException("weights");
            }
            if (weights.Length != Length)
            {
                throw new DimensionMismatchException(DimensionType.Length, "weights", DimensionType.Length);
            }
            if (Length == 0)
            {
                return double.NaN;
            }

            // The weights sum acts as normaliser. Missing values in the data propagate into the
            // result.
            return weights.DotProduct(ToVector()) / weights.Sum();
        }

        /// <summary>
        /// Returns the mean of the values that remain after the specified percentage
        /// of the smallest and largest values has been removed.
        /// </summary>
        /// <param name="percent">The total percentage of values to remove.</param>
        public double GetTrimmedMean(double percent)
        {
            // A zero or negative percent trims nothing, so the plain mean is returned. A percent
            // of 100 or more is treated as trimming everything except the centre.
            if (percent <= 0)
            {
                return Mean;
            }
            if (percent >= 100)
            {
                return Median;
            }

            UpdateMeanVar();
            // count is the number of central values kept. For example, n = 10 and percent 20 keeps
            // 8, dropping one from each end. The cast truncates, so the kept count rounds down.
            int count = (int)(n * (1 - percent / 100));
            if (count == 0)
            {
                return double.NaN;
            }

            double[] sortedArray = GetValuesWithoutMissing();
            Array.Sort(sortedArray);
            // Centres the kept block. When an odd number is dropped, the extra value comes off the
            // top.
            int start = (sortedArray.Length - count) / 2;
            double total = 0;
            for (int i = 0; i < count; i++)
            {
                total += sortedArray[start + i];
            }

            return total / count;
        }

        /// <summary>
        /// Returns the mid-mean of the variable.
        /// </summary>
        public double GetMidMean()
        {
            return GetTrimmedMean(50);
        }

        /// <summary>
        /// Returns the mean of the values after the specified percentage of the smallest
        /// and largest values has been replaced by the nearest remaining value.
        /// </summary>
        /// <param name="percent">The total percentage of values to replace.</param>
        public double GetWinsorizedMean(double percent)
        {
            if (percent <= 0)
            {
                return Mean;
            }
            if (percent >= 100)
            {
                return Median;
            }

            UpdateMeanVar();
            int count = (int)(n * (1 - percent / 100));
            if (count == 0)
            {
                return double.NaN;
            }

            double[] sortedArray = GetValuesWithoutMissing();
            Array.Sort(sortedArray);
            int start = (sortedArray.Length - count) / 2;
            // The lowest kept value stands in for itself and the start values below it. The
            // highest kept value stands in for itself and the values cut above it. For example, 10
            // sorted values at percent 20 give start 1 with weight 2 at each end.
            double total = (start + 1) * sortedArray[start]
                + (sortedArray.Length - count - start + 1) * sortedArray[start + count - 1];
            // The interior runs from 1 to count-2 because both end values are already included
            // with their weights above.
            for (int i = 1; i < count - 1; i++)
            {
                total += sortedArray[start + i];
            }

            // The Winsorized mean divides by all valid values, since the replaced values still
            // count.
            return total / sortedArray.Length;
        }

        /// <summary>
        /// Returns the geometric mean of the variable.
        /// </summary>
        public double GetGeometricMean()
        {
            // 2^40 and 2^-40, used to keep the running product within range.
            double scaleUp = 1.099511627776e+12;
            double scaleDown = 9.094947017729282e-13;
            double product = this[0];
            if (product < 0)
            {
                ThrowHelper.ThrowArgumentException(Strings.notAllPositiveOrZero);
            }
            // Any zero makes the product, and so the geometric mean, zero. It returns early
            // without scanning the rest.
            if (product == 0)
            {
                return 0;
            }
            int exponent = 0;
            for (int i = 1; i < dataContainer.Count; i++)
            {
                if (this[i] < 0)
                {
                    ThrowHelper.ThrowArgumentException(Strings.notAllPositiveOrZero);
                }
                if (this[i] == 0)
                {
                    return 0;
                }
                product *= this[i];
                while (product < scaleDown)
                {
                    product *= scaleUp;
                    exponent++;
                }
                while (product > scaleUp)
                {
                    product *= scaleDown;
                    exponent--;
                }
            }

            // The nth root of the scaled product. The scaling is undone below using exponent/count
            // in the exponent, so the huge factor 2^(40*exponent) is never formed.
            product = Math.Pow(product, 1.0 / dataContainer.Count);
            if (exponent != 0)
            {
                // Undo the scaling: each step is a factor 2^40, or exp(40 ln 2).
                product *= Math.Exp(-27.725887222397812 * exponent / dataContainer.Count);
            }

            return product;
        }

        /// <summary>
        /// Returns the harmonic mean of the variable.
        /// </summary>
        public double GetHarmonicMean()
        {
            // Any zero value makes one reciprocal infinite, and the harmonic mean becomes zero.
            double reciprocalSum = 0;
            for (int i = 0; i < dataContainer.Count; i++)
            {
                reciprocalSum += 1 / this[i];
            }

            return dataContainer.Count / reciprocalSum;
        }

        /// <summary>
        /// Returns a variable containing the standardized values of this variable.
        /// </summary>
        public NumericalVariable Normalize()
        {
            UpdateMeanVar();
            double standardDeviation = StandardDeviation;
            // Constant data has zero deviation. Dividing by 1 instead yields all zeros rather than
            // NaN.
            if (standardDeviation == 0)
            {
                standardDeviation = 1;
            }

            DenseVector normalized = Vector.Create(Length);
            for (int i = 0; i < Length; i++)
            {
                // Uses the sample standard deviation, so the result has sample variance 1 over the
                // valid values.
                normalized[i] = (this[i] - mean) / standardDeviation;
            }

            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture, "Norm({0})", Name), normalized);
        }

        /// <summary>
        /// Returns the autocorrelation of the variable at the specified lag.
        /// </summary>
        /// <param name="lag">The lag.</param>
        public double GetAutocorrelation(int lag)
        {
            if (lag == 0)
            {
                return 1;
            }

            // Lag is symmetric, so a negative lag gives the same value as its absolute value.
            lag = Math.Abs(lag);
            if (lag >= Length)
            {
                throw new InsufficientDataException(lag + 1, Length);
            }

            UpdateMeanVar();
            double total = 0;
            for (int i = lag; i < Length; i++)
            {
                total += (this[i] - mean) * (this[i - lag] - mean);
            }

            // Standard autocorrelation estimator: lagged cross-products over the full length times
            // the population variance. Both sides divide by the same Length, so the denominator is
            // the total sum of squared deviations.
            return total / PopulationVariance / Length;
        }

        /// <summary>
        /// Returns the autocorrelation of the variable at lag one.
        /// </summary>
        public double GetAutocorrelation()
        {
            return GetAutocorrelation(1);
        }

        /// <summary>
        /// Returns the covariance of this variable with another variable.
        /// </summary>
        /// <param name="variable">The other variable.</param>
        public double GetCovariance(NumericalVariable variable)
        {
            if (ReferenceEquals(variable, null))
            {
                throw new ArgumentNullException("variable");
            }
            if (Length != variable.Length)
            {
                throw new DimensionMismatchException(DimensionType.Length, "variable", DimensionType.Length);
            }

            // Only observations where both variables are non-NaN are paired. Both views use one
            // shared filter, so x[i] and y[i] come from the same row.
            Filter filter = Filters.NotNaN() & variable.Filters.NotNaN();
            NumericalVariable x = (NumericalVariable)CreateView(filter);
            NumericalVariable y = (NumericalVariable)variable.CreateView(filter);
            double meanX = x.Mean;
            double meanY = y.Mean;
            double total = 0;
            for (int i = 0; i < x.Length; i++)
            {
                total += (x[i] - meanX) * (y[i] - meanY);
            }

            // Divides by pairs minus one for the sample covariance. For example, pairs (1,2),
            // (2,4), (3,6) give 2.
            return total / (x.Length - 1);
        }

        /// <summary>
        /// Returns the covariance of two variables.
        /// </summary>
        /// <param name="variable1">The first variable.</param>
        /// <param name="variable2">The second variable.</param>
        public static double GetCovariance(NumericalVariable variable1, NumericalVariable variable2)
        {
            if (ReferenceEquals(variable1, null))
            {
                throw new ArgumentNullException("variable1");
            }
            if (ReferenceEquals(variable2, null))
            {
                throw new ArgumentNullException("variable2");
            }
            if (variable1.Length != variable2.Length)
            {
                throw new DimensionMismatchException(DimensionType.Length, "variable1", DimensionType.Length, "variable2");
            }

            return variable1.GetCovariance(variable2);
        }

        /// <summary>
        /// Returns the correlation of this variable with another variable.
        /// </summary>
        /// <param name="variable">The other variable.</param>
        public double GetCorrelation(NumericalVariable variable)
        {
            if (ReferenceEquals(variable, null))
            {
                throw new ArgumentNullException("variable");
            }
            if (Length != variable.Length)
            {
                throw new DimensionMismatchException(DimensionType.Length, "variable", DimensionType.Length);
            }

            Filter filter = Filters.NotNaN() & variable.Filters.NotNaN();
            NumericalVariable x = (NumericalVariable)CreateView(filter);
            NumericalVariable y = (NumericalVariable)variable.CreateView(filter);
            double meanX = x.Mean;
            double meanY = y.Mean;
            double total = 0;
            for (int i = 0; i < x.Length; i++)
            {
                total += (x[i] - meanX) * (y[i] - meanY);
            }

            // Dividing the cross-products by pairs times the population standard deviations gives
            // Pearson r. The n factors cancel, so this equals the sample form.
            return total / (x.Length * x.PopulationStandardDeviation * y.PopulationStandardDeviation);
        }

        /// <summary>
        /// Returns the correlation of two variables.
        /// </summary>
        /// <param name="variable1">The first variable.</param>
        /// <param name="variable2">The second variable.</param>
        public static double GetCorrelation(NumericalVariable variable1, NumericalVariable variable2)
        {
            if (ReferenceEquals(variable1, null))
            {
                throw new ArgumentNullException("variable1");
            }
            if (ReferenceEquals(variable2, null))
            {
                throw new ArgumentNullException("variable2");
            }
            if (variable1.Length != variable2.Length)
            {
                throw new DimensionMismatchException(DimensionType.Length, "variable1", DimensionType.Length, "variable2");
            }

            return variable1.GetCorrelation(variable2);
        }

        /// <summary>
        /// Returns the specified percentile of the variable.
        /// </summary>
        /// <param name="percent">The percentile, between 0 and 100.</param>
        public double GetPercentile(double percent)
        {
            if (percent < 0 || percent > 100)
            {
                throw new ArgumentOutOfRangeException("percent");
            }

            // Only valid values are ranked. An all-missing variable leaves an empty array, and
            // indexing s[0] then throws.
            double[] sortedArray = GetValuesWithoutMissing();
            Array.Sort(sortedArray);
            int count = sortedArray.Length;
            // Uses the (n+1)-based position with linear interpolation. For example, n = 4 and 25
            // percent gives position 1.25, that is s[0] + 0.25*(s[1]-s[0]). Positions below 1
            // clamp to the minimum and positions at or past n clamp to the maximum.
            double position = percent * (count + 1) / 100;
            int index = (int)position;
            position -= index;
            if (index == 0)
            {
                return sortedArray[0];
            }
            if (index >= count)
            {
                return sortedArray[count - 1];
            }

            return sortedArray[index - 1] + position * (sortedArray[index] - sortedArray[index - 1]);
        }

        /// <summary>
        /// Returns the minimum, the quartiles and the maximum of the variable.
        /// </summary>
        public double[] GetQuartiles()
        {
            return GetPercentiles(quartilePercentiles);
        }

        /// <summary>
        /// Returns the specified percentiles of the variable.
        /// </summary>
        /// <param name="percents">The percentiles, between 0 and 100.</param>
        public double[] GetPercentiles(params int[] percents)
        {
            if (ReferenceEquals(percents, null))
            {
                throw new ArgumentNullException("percents");
            }

            // All percents are checked before any work, so a bad entry throws without partial
            // output.
            for (int i = 0; i < percents.Length; i++)
            {
                int percent = percents[i];
                if (percent < 0 || percent > 100)
                {
                    throw ExceptionHelper.CreateArgumentOutOfRangeException("percents");
                }
            }

            double[] percentiles = new double[percents.Length];
            double[] sortedArray = GetValuesWithoutMissing();
            Array.Sort(sortedArray);
            int count = sortedArray.Length;
            for (int i = 0; i < percents.Length; i++)
            {
                int percent = percents[i];
                // Divides by 100.0 so that integer percent*(count+1) is not truncated. With
                // integer division, 25*5/100 would give 1 instead of 1.25.
                double position = percent * (count + 1) / 100.0;
                int index = (int)position;
                position -= index;
                if (index == 0)
                {
                    percentiles[i] = sortedArray[0];
                }
                else if (index >= count)
                {
                    percentiles[i] = sortedArray[count - 1];
                }
                else
                {
                    percentiles[i] = sortedArray[index - 1] + position * (sortedArray[index] - sortedArray[index - 1]);
                }
            }

            return percentiles;
        }

        /// <summary>
        /// Returns the ranks of the values in the variable.
        /// </summary>
        public int[] GetRanks()
        {
            // indexes are one-based so they can serve directly as ranks for already sorted data.
            int[] indexes = new int[Length];
            for (int i = 0; i < indexes.Length; i++)
            {
                indexes[i] = i + 1;
            }

            if (IsSorted)
            {
                return indexes;
            }

            double[] values = (double[])ToArray();
            // Sorts the values and carries the indexes along. indexes[i] is then the original
            // one-based position of the i-th smallest value.
            SortHelper.Sort(values, indexes);
            int[] ranks = new int[indexes.Length];
            for (int i = 0; i < indexes.Length; i++)
            {
                // Inverts the permutation: the original item at indexes[i] receives rank i+1. Ties
                // get distinct consecutive ranks in sort order.
                ranks[indexes[i] - 1] = i + 1;
            }

            return ranks;
        }

        /// <summary>
        /// Returns a variable containing the ranks of the values in the variable.
        /// </summary>
        /// <param name="tiebreaker">Specifies how ties are ranked.</param>
        /// <param name="tolerance">The largest difference for which two values are considered equal.</param>
        public NumericalVariable GetRanks(RankTiebreaker tiebreaker, double tolerance)
        {
            double[] ranks;
            if (Length == 0)
            {
                ranks = new double[0];
            }
            else if (Length == 1)
            {
                // A single value gets rank 1 unless it is NaN.
                ranks = new double[] { Double.IsNaN(this[0]) ? double.NaN : 1 };
            }
            else
            {
                int[] indexes = new int[Length];
                for (int i = 0; i < indexes.Length; i++)
                {
                    indexes[i] = i;
                }

                double[] values = dataContainer.ToArray(Filter);
                // After sorting, missing values come first. The loop below relies on that when the
                // missing value is NaN.
                SortHelper.Sort(values, indexes);
                ranks = new double[values.Length];

                int missingCount = 0;
                // Leading missing values get NaN ranks. missingCount shifts every later rank so
                // that valid values start at rank 1.
                while (missingCount < values.Length && IsMissing(values[missingCount]))
                {
                    ranks[indexes[missingCount++]] = double.NaN;
                }

                if (missingCount < values.Length)
                {
                    switch (tiebreaker)
                    {
                        // Consecutive ranks in sort order. Tied values get distinct ranks in
                        // whatever order the sort left them.
                        case RankTiebreaker.Random:
                            for (int i = missingCount; i < ranks.Length; i++)
                            {
                                ranks[indexes[i]] = i + 1 - missingCount;
                            }
                            break;

                        // Tied values within the tolerance share the rank of the first value in
                        // the group. For example, 10, 20, 20, 30 gives 1, 2, 2, 4.
                        case RankTiebreaker.Lowest:
                            {
                                double rank = 1;
                                double previous = values[missingCount];
                                ranks[indexes[missingCount]] = rank;
                                for (int i = missingCount + 1; i < ranks.Length; i++)
                                {
                                    double value = values[i];
                                    if (IsMissing(value))
                                    {
                                        ranks[indexes[i]] = double.NaN;
                                        missingCount++;
                                    }
                                    else
                                    {
                                        if (Math.Abs(value - previous) > tolerance)
                                        {
                                            rank = i + 1 - missingCount;
                                        }
                                        ranks[indexes[i]] = rank;
                                        // previous moves with every value, so a chain of small
                                        // steps each within the tolerance stays one tie group even
                                        // if its ends differ by more.
                                        previous = value;
                                    }
                                }
                            }
                            break;

                        // Walks backwards so each tie group takes the rank of its last member. For
                        // example, 10, 20, 20, 30 gives 1, 3, 3, 4.
                        case RankTiebreaker.Highest:
                            {
                                int last = values.Length - 1;
                                int end = values.Length;
                                double previous = values[last];
                                // Trailing missing values, if any sort last, are given NaN before
                                // the backward walk starts.
                                while (last >= missingCount && IsMissing(previous))
                                {
                                    ranks[indexes[last]] = double.NaN;
                                    previous = values[--last];
                                }
                                double rank = last + 1 - missingCount;
                                ranks[indexes[last]] = rank;
                                int innerMissing = missingCount;
                                for (int i = last; i >= missingCount; i--)
                                {
                                    double value = values[i];
                                    if (IsMissing(value))
                                    {
                                        if (innerMissing++ == 0)
                                        {
                                            end = i + 1;
                                        }
                                        ranks[indexes[i]] = double.NaN;
                                    }
                                    else
                                    {
                                        if (Math.Abs(value - previous) > tolerance)
                                        {
                                            rank = i + 1 - missingCount;
                                            previous = value;
                                        }
                                        ranks[indexes[i]] = rank;
                                    }
                                }
                                // Ranks after the first inner missing value were computed with too
                                // few missing values counted, and are lowered by the count found.
                                for (int i = end; i < values.Length; i++)
                                {
                                    ranks[indexes[i]] -= innerMissing;
                                }
                            }
                            break;

                        // A tie group spanning sorted positions start to i-1 gets the mean of
                        // those positions as its rank. For example, 10, 20, 20, 30 gives 1, 2.5,
                        // 2.5, 4.
                        case RankTiebreaker.Average:
                            {
                                int start = missingCount;
                                double rank = 0;
                                double previous = values[missingCount];
                                for (int i = missingCount + 1; i < ranks.Length; i++)
                                {
                                    double value = values[i];
                                    if (IsMissing(value))
                                    {
                                        ranks[indexes[i]] = double.NaN;
                                        missingCount++;
                                    }
                                    else if (Math.Abs(value - previous) > tolerance)
                                    {
                                        rank = 0.5 * (start + i - 1) + 1 - missingCount;
                                        for (int j = start; j < i; j++)
                                        {
                                            ranks[indexes[j]] = rank;
                                        }
                                        previous = value;
                                        start = i;
                                    }
                                }
                                // The last group is never closed inside the loop, because no later
                                // value differs from it, so it is ranked here.
                                rank = 0.5 * (start + ranks.Length - 1) + 1 - missingCount;
                                for (int j = start; j < ranks.Length; j++)
                                {
                                    ranks[indexes[j]] = rank;
                                }
                            }
                            break;

                        // Dense ranking: each new distinct value raises the rank by one, leaving
                        // no gaps. For example, 10, 20, 20, 30 gives 1, 2, 2, 3.
                        case RankTiebreaker.Compress:
                            {
                                double rank = 1;
                                double previous = values[missingCount];
                                ranks[indexes[missingCount]] = rank;
                                for (int i = 1; i < ranks.Length; i++)
                                {
                                    double value = values[i];
                                    if (IsMissing(value))
                                    {
                                        ranks[indexes[i]] = double.NaN;
                                        missingCount++;
                                    }
                                    else
                                    {
                                        if (Math.Abs(value - previous) > tolerance)
                                        {
                                            rank++;
                                            previous = value;
                                        }
                                        ranks[indexes[i]] = rank;
                                    }
                                }
                            }
                            break;
                    }
                }
            }

            return new NumericalVariable(String.Format("Ranks({0})", Name), ranks);
        }

        /// <summary>
        /// Returns the rank correlation of this variable with another variable.
        /// </summary>
        /// <param name="variable">The other variable.</param>
        public double GetRankCorrelation(NumericalVariable variable)
        {
            if (ReferenceEquals(variable, null))
            {
                throw new ArgumentNullException("variable");
            }
            if (Length != variable.Length)
            {
                throw new DimensionMismatchException(DimensionType.Length, "variable", DimensionType.Length);
            }

            // Drops rows where either value is missing before ranking, so the ranks of both
            // variables cover the same rows.
            Filter filter = Filters.NotMissing() & variable.Filters.NotMissing();
            NumericalVariable x = (NumericalVariable)CreateView(filter);
            NumericalVariable y = (NumericalVariable)variable.CreateView(filter);
            // Spearman correlation is Pearson correlation of average ranks. Zero tolerance means
            // only exact duplicates share a rank.
            return GetCorrelation(x.GetRanks(RankTiebreaker.Average, 0), y.GetRanks(RankTiebreaker.Average, 0));
        }

        /// <summary>
        /// Returns the rank correlation of two variables.
        /// </summary>
        /// <param name="variable1">The first variable.</param>
        /// <param name="variable2">The second variable.</param>
        public static double GetRankCorrelation(NumericalVariable variable1, NumericalVariable variable2)
        {
            if (ReferenceEquals(variable1, null))
            {
                throw new ArgumentNullException("variable1");
            }
            if (ReferenceEquals(variable2, null))
            {
                throw new ArgumentNullException("variable2");
            }
            if (variable1.Length != variable2.Length)
            {
                throw new DimensionMismatchException(DimensionType.Length, "variable1", DimensionType.Length, "variable2");
            }

            return variable1.GetRankCorrelation(variable2);
        }

        #endregion

        //========================================================================================

        #region Creation

        /// <summary>
        /// Creates a variable containing the integers from zero up to but not including the specified value.
        /// </summary>
        /// <param name="maxValue">The upper bound of the range.</param>
        public static NumericalVariable CreateRange(int maxValue)
        {
            if (maxValue < 0)
            {
                throw new ArgumentOutOfRangeException("maxValue");
            }

            DenseVector values = Vector.Create(maxValue);
            for (int i = 0; i < maxValue; i++)
            {
                values.SetValue((double)i, i);
            }

            return new NumericalVariable(values);
        }

        /// <summary>
        /// Creates a variable containing the integers from the lower bound up to but not including the upper bound.
        /// </summary>
        /// <param name="minValue">The first value of the range.</param>
        /// <param name="maxValue">The bound of the range.</param>
        public static NumericalVariable CreateRange(int minValue, int maxValue)
        {
            // The length is the distance between the bounds, so the range runs either upward or
            // downward. For example, (3, 0) gives 3, 2, 1.
            DenseVector values = Vector.Create(Math.Abs(maxValue - minValue));
            if (minValue < maxValue)
            {
                for (int i = minValue; i < maxValue; i++)
                {
                    values.SetValue((double)i, i - minValue);
                }
            }
            else
            {
                for (int i = minValue; i > maxValue; i--)
                {
                    values.SetValue((double)i, minValue - i);
                }
            }

            return new NumericalVariable(values);
        }

        /// <summary>
        /// Creates a variable containing equally spaced values.
        /// </summary>
        /// <param name="length">The number of values.</param>
        /// <param name="minValue">The first value.</param>
        /// <param name="maxValue">The last value.</param>
        public static NumericalVariable CreateRange(int length, double minValue, double maxValue)
        {
            if (length < 0)
            {
                throw new ArgumentOutOfRangeException("length");
            }

            double[] values = new double[length];
            if (length > 0)
            {
                values[0] = minValue;
            }
            if (length > 1)
            {
                // The first and last entries are set directly to the exact bounds. This stops
                // rounding in step*i from missing maxValue.
                double step = (maxValue - minValue) / (length - 1);
                for (int i = 1; i < length - 1; i++)
                {
                    values[i] = minValue + i * step;
                }
                values[length - 1] = maxValue;
            }

            return new NumericalVariable(values);
        }

        /// <summary>
        /// Creates a variable that is one where this variable equals the specified value and zero elsewhere.
        /// </summary>
        /// <param name="value">The value to indicate.</param>
        public NumericalVariable CreateIndicatorVariable(double value)
        {
            double[] indicators = new double[Length];
            for (int i = 0; i < Length; i++)
            {
                // Exact equality, so NaN never matches and NaN entries get 0.
                if (dataContainer[i] == value)
                {
                    indicators[i] = 1;
                }
            }

            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture, "{0}({1})", Name, value), indicators);
        }

        /// <summary>
        /// Creates a variable that is one where this variable equals the specified value,
        /// minus one where it equals the reference value, and zero elsewhere.
        /// </summary>
        /// <param name="value">The value to indicate.</param>
        /// <param name="referenceValue">The reference value.</param>
        public NumericalVariable CreateIndicatorVariable(double value, double referenceValue)
        {
            double[] indicators = new double[Length];
            for (int i = 0; i < Length; i++)
            {
                if (dataContainer[i] == value)
                {
                    indicators[i] = 1;
                }
                else if (dataContainer[i] == referenceValue)
                {
                    indicators[i] = -1;
                }
            }

            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture, "{0}({1})", Name, value), indicators);
        }

        /// <summary>
        /// Creates a variable containing logarithmically spaced values.
        /// </summary>
        /// <param name="length">The number of values.</param>
        /// <param name="minValue">The first value.</param>
        /// <param name="maxValue">The last value.</param>
        public static NumericalVariable CreateLogarithmicRange(int length, double minValue, double maxValue)
        {
            if (length < 0)
            {
                throw new ArgumentOutOfRangeException("length");
            }
            // A logarithmic range needs both bounds nonzero and of the same sign. The product is
            // then positive and the ratio's root is real.
            if (minValue * maxValue <= 0)
            {
                throw new ArgumentException(Strings.rangeSameSign);
            }

            DenseVector values = Vector.Create(length);
            // Index 0 is written even when length is zero.
            values.SetValue(minValue, 0);
            if (length > 1)
            {
                // The constant ratio between neighbours is (max/min)^(1/(length-1)). For example,
                // length 3 from 1 to 100 gives 1, 10, 100.
                double factor = Math.Pow(maxValue / minValue, 1.0 / (length - 1));
                for (int i = 1; i < length - 1; i++)
                {
                    minValue *= factor;
                    values.SetValue(minValue, i);
                }
                values.SetValue(maxValue, length - 1);
            }

            return new NumericalVariable(values);
        }

        #endregion

        //========================================================================================

        #region Arithmetic operators

        /// <summary>Returns a copy of the variable.</summary>
        public static NumericalVariable Plus(NumericalVariable variable)
        {
            return +variable;
        }

        /// <summary>Returns a copy of the variable.</summary>
        public static NumericalVariable operator +(NumericalVariable variable)
        {
            if (ReferenceEquals(variable, null))
            {
                throw new ArgumentNullException("variable");
            }

            // ToVector copies only values visible through the filter, so operators act on the
            // filtered values.
            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture, "+{0}", variable.Name), variable.ToVector());
        }

        /// <summary>Returns the negation of the variable.</summary>
        public static NumericalVariable Negate(NumericalVariable variable)
        {
            return -variable;
        }

        /// <summary>Returns the negation of the variable.</summary>
        public static NumericalVariable operator -(NumericalVariable variable)
        {
            if (ReferenceEquals(variable, null))
            {
                throw new ArgumentNullException("variable");
            }

            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture, "-{0}", variable.Name), -variable.ToVector());
        }

        /// <summary>Adds two variables.</summary>
        public static NumericalVariable Add(NumericalVariable variable1, NumericalVariable variable2)
        {
            return variable1 + variable2;
        }

        /// <summary>Adds two variables.</summary>
        public static NumericalVariable operator +(NumericalVariable variable1, NumericalVariable variable2)
        {
            if (ReferenceEquals(variable1, null))
            {
                throw new ArgumentNullException("variable1");
            }
            if (ReferenceEquals(variable2, null))
            {
                throw new ArgumentNullException("variable2");
            }

            return new NumericalVariable(
                String.Format(CultureInfo.CurrentCulture, "({0}+{1})", variable1.Name, variable2.Name),
                variable1.ToVector() + variable2.ToVector());
        }

        /// <summary>Adds a number to a variable.</summary>
        public static NumericalVariable Add(NumericalVariable variable, double number)
        {
            return variable + number;
        }

        /// <summary>Adds a number to a variable.</summary>
        public static NumericalVariable operator +(NumericalVariable variable, double number)
        {
            if (ReferenceEquals(variable, null))
            {
                throw new ArgumentNullException("variable");
            }

            return new NumericalVariable(
                String.Format(CultureInfo.CurrentCulture, "({0}+{1})", variable.Name, number),
                variable.ToVector() + new ConstantVector(variable.Length, number));
        }

        /// <summary>Adds a variable to a number.</summary>
        public static NumericalVariable Add(double number, NumericalVariable variable)
        {
            return number + variable;
        }

        /// <summary>Adds a variable to a number.</summary>
        public static NumericalVariable operator +(double number, NumericalVariable variable)
        {
            if (ReferenceEquals(variable, null))
            {
                throw new ArgumentNullException("variable");
            }

            return new NumericalVariable(
                String.Format(CultureInfo.CurrentCulture, "({0}+{1})", number, variable.Name),
                variable.ToVector() + new ConstantVector(variable.Length, number));
        }

        /// <summary>Subtracts two variables.</summary>
        public static NumericalVariable Subtract(NumericalVariable variable1, NumericalVariable variable2)
        {
            return variable1 - variable2;
        }

        /// <summary>Subtracts two variables.</summary>
        public static NumericalVariable operator -(NumericalVariable variable1, NumericalVariable variable2)
        {
            if (ReferenceEquals(variable1, null))
            {
                throw new ArgumentNullException("variable1");
            }
            if (ReferenceEquals(variable2, null))
            {
                throw new ArgumentNullException("variable2");
            }

            return new NumericalVariable(
                String.Format(CultureInfo.CurrentCulture, "{0}-{1}", variable1.Name, variable2.Name),
                variable1.ToVector() - variable2.ToVector());
        }

        /// <summary>Subtracts a variable from a number.</summary>
        public static NumericalVariable Subtract(double number, NumericalVariable variable)
        {
            return number - variable;
        }

        /// <summary>Subtracts a variable from a number.</summary>
        public static NumericalVariable operator -(double number, NumericalVariable variable)
        {
            if (ReferenceEquals(variable, null))
            {
                throw new ArgumentNullException("variable");
            }

            return new NumericalVariable(
                String.Format(CultureInfo.CurrentCulture, "({0}-{1})", number, variable.Name),
                new ConstantVector(variable.Length, number) - variable.ToVector());
        }

        /// <summary>Subtracts a number from a variable.</summary>
        public static NumericalVariable Subtract(NumericalVariable variable, double number)
        {
            return variable - number;
        }

        /// <summary>Subtracts a number from a variable.</summary>
        public static NumericalVariable operator -(NumericalVariable variable, double number)
        {
            if (ReferenceEquals(variable, null))
            {
                throw new ArgumentNullException("variable");
            }

            return new NumericalVariable(
                String.Format(CultureInfo.CurrentCulture, "({0}-{1})", variable.Name, number),
                variable.ToVector().SubtractInPlace(number));
        }

        /// <summary>Multiplies two variables element-wise.</summary>
        public static NumericalVariable Multiply(NumericalVariable variable1, NumericalVariable variable2)
        {
            return variable1 * variable2;
        }

        /// <summary>Multiplies two variables element-wise.</summary>
        public static NumericalVariable operator *(NumericalVariable variable1, NumericalVariable variable2)
        {
            if (ReferenceEquals(variable1, null))
            {
                throw new ArgumentNullException("variable1");
            }
            if (ReferenceEquals(variable2, null))
            {
                throw new ArgumentNullException("variable2");
            }

            return new NumericalVariable(
                String.Format(CultureInfo.CurrentCulture, "({0}*{1})", variable1.Name, variable2.Name),
                variable1.ToVector().ElementwiseMultiplyInPlace(variable2.ToVector()));
        }

        /// <summary>Multiplies a variable by a number.</summary>
        public static NumericalVariable Multiply(NumericalVariable variable, double factor)
        {
            return variable * factor;
        }

        /// <summary>Multiplies a variable by a number.</summary>
        public static NumericalVariable operator *(NumericalVariable variable, double factor)
        {
            if (ReferenceEquals(variable, null))
            {
                throw new ArgumentNullException("variable");
            }

            return new NumericalVariable(
                String.Format(CultureInfo.CurrentCulture, "({0}*{1})", variable.Name, factor),
                variable.ToVector().MultiplyInPlace(factor));
        }

        /// <summary>Multiplies a number by a variable.</summary>
        public static NumericalVariable Multiply(double factor, NumericalVariable variable)
        {
            return factor * variable;
        }

        /// <summary>Multiplies a number by a variable.</summary>
        public static NumericalVariable operator *(double factor, NumericalVariable variable)
        {
            if (ReferenceEquals(variable, null))
            {
                throw new ArgumentNullException("variable");
            }

            return new NumericalVariable(
                String.Format(CultureInfo.CurrentCulture, "({0}*{1})", factor, variable.Name),
                variable.ToVector().MultiplyInPlace(factor));
        }

        /// <summary>Divides two variables element-wise.</summary>
        public static NumericalVariable Divide(NumericalVariable variable1, NumericalVariable variable2)
        {
            return variable1 / variable2;
        }

        /// <summary>Divides two variables element-wise.</summary>
        public static NumericalVariable operator /(NumericalVariable variable1, NumericalVariable variable2)
        {
            if (ReferenceEquals(variable1, null))
            {
                throw new ArgumentNullException("variable1");
            }
            if (ReferenceEquals(variable2, null))
            {
                throw new ArgumentNullException("variable2");
            }

            return new NumericalVariable(
                String.Format(CultureInfo.CurrentCulture, "({0}/{1})", variable1.Name, variable2.Name),
                SetInfinity((DenseVector)variable1.ToVector().ElementwiseDivideInPlace(variable2.ToVector()), variable1.missingValue));
        }

        /// <summary>Divides a variable by a number.</summary>
        public static NumericalVariable Divide(NumericalVariable variable, double factor)
        {
            return variable / factor;
        }

        /// <summary>Divides a variable by a number.</summary>
        public static NumericalVariable operator /(NumericalVariable variable, double factor)
        {
            if (ReferenceEquals(variable, null))
            {
                throw new ArgumentNullException("variable");
            }

            return new NumericalVariable(
                String.Format(CultureInfo.CurrentCulture, "({0}/{1})", variable.Name, factor),
                variable.ToVector().MultiplyInPlace(1 / factor));
        }

        /// <summary>Divides a number by a variable.</summary>
        public static NumericalVariable Divide(double factor, NumericalVariable variable)
        {
            return factor / variable;
        }

        /// <summary>Divides a number by a variable.</summary>
        public static NumericalVariable operator /(double factor, NumericalVariable variable)
        {
            if (ReferenceEquals(variable, null))
            {
                throw new ArgumentNullException("variable");
            }

            return new NumericalVariable(
                String.Format(CultureInfo.CurrentCulture, "({0}/{1})", factor, variable.Name),
                Vector.ElementwiseDivide(new ConstantVector(variable.Length, factor), variable.ToVector()));
        }

        /// <summary>Raises the values of a variable to an integer power.</summary>
        public static NumericalVariable Power(NumericalVariable variable, int exponent)
        {
            if (ReferenceEquals(variable, null))
            {
                throw new ArgumentNullException("variable");
            }

            return new NumericalVariable(
                String.Format(CultureInfo.CurrentCulture, "({0}^{1})", variable.Name, exponent),
                Vector.Pow(variable.ToVector(), exponent));
        }

        /// <summary>Raises the values of a variable to a power.</summary>
        public static NumericalVariable Power(NumericalVariable variable, double exponent)
        {
            if (ReferenceEquals(variable, null))
            {
                throw new ArgumentNullException("variable");
            }

            return new NumericalVariable(
                String.Format(CultureInfo.CurrentCulture, "({0}^{1})", variable.Name, exponent),
                Vector.Pow(variable.ToVector(), exponent));
        }

        /// <summary>Applies a function to each value of a variable.</summary>
        public static NumericalVariable Apply(Func<double, double> function, NumericalVariable variable)
        {
            if (ReferenceEquals(function, null))
            {
                throw new ArgumentNullException("function");
            }
            if (ReferenceEquals(variable, null))
            {
                throw new ArgumentNullException("variable");
            }

            return new NumericalVariable(
                String.Format(CultureInfo.CurrentCulture, "{0}({1})", function.Method.Name, variable.Name),
                variable.ToVector().ApplyInPlace(function));
        }

        /// <summary>Returns whether two variables are the same instance.</summary>
        public static bool Equals(NumericalVariable variable1, NumericalVariable variable2)
        {
            return ReferenceEquals(variable1, variable2);
        }

        /// <summary>Returns the larger of each value of a variable and a number.</summary>
        public static NumericalVariable Max(NumericalVariable variable, double number)
        {
            if (ReferenceEquals(variable, null))
            {
                throw new ArgumentNullException("variable");
            }

            double[] values = new double[variable.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = Math.Max(variable[i], number);
            }

            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture, "max({0},{1})", variable.Name, number), values);
        }

        /// <summary>Returns the larger of each value of a variable and a number.</summary>
        public static NumericalVariable Max(double number, NumericalVariable variable)
        {
            return Max(variable, number);
        }

        /// <summary>Returns the element-wise maximum of two variables.</summary>
        public static NumericalVariable Max(NumericalVariable variable1, NumericalVariable variable2)
        {
            if (ReferenceEquals(variable1, null))
            {
                throw new ArgumentNullException("variable1");
            }
            if (ReferenceEquals(variable2, null))
            {
                throw new ArgumentNullException("variable2");
            }
            if (variable1.Length != variable2.Length)
            {
                throw new DimensionMismatchException(DimensionType.Length, "variable1", DimensionType.Length, "variable2");
            }

            double[] values = new double[variable1.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = Math.Max(variable1[i], variable2[i]);
            }

            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture, "max({0},{1})", variable1.Name, variable2.Name), values);
        }

        /// <summary>Returns the smaller of each value of a variable and a number.</summary>
        public static NumericalVariable Min(NumericalVariable variable, double number)
        {
            if (ReferenceEquals(variable, null))
            {
                throw new ArgumentNullException("variable");
            }

            double[] values = new double[variable.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = Math.Min(variable[i], number);
            }

            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture, "min({0},{1})", variable.Name, number), values);
        }

        /// <summary>Returns the smaller of each value of a variable and a number.</summary>
        public static NumericalVariable Min(double number, NumericalVariable variable)
        {
            return Min(variable, number);
        }

        /// <summary>Returns the element-wise minimum of two variables.</summary>
        public static NumericalVariable Min(NumericalVariable variable1, NumericalVariable variable2)
        {
            if (ReferenceEquals(variable1, null))
            {
                throw new ArgumentNullException("variable1");
            }
            if (ReferenceEquals(variable2, null))
            {
                throw new ArgumentNullException("variable2");
            }
            if (variable1.Length != variable2.Length)
            {
                throw new DimensionMismatchException(DimensionType.Length, "variable1", DimensionType.Length, "variable2");
            }

            double[] values = new double[variable1.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = Math.Min(variable1[i], variable2[i]);
            }

            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture, "min({0},{1})", variable1.Name, variable2.Name), values);
        }

        #endregion

        //========================================================================================

        #region Transforming functions

        /// <summary>Provides methods for computing transforms of this variable.</summary>
        public NumericalVariableTransforms Transforms
        {
            get
            {
                return new NumericalVariableTransforms(this);
            }
        }

        /// <summary>
        /// Provides a set of methods to transform a <see cref="NumericalVariable"/>.
        /// </summary>
        public struct NumericalVariableTransforms
        {
            NumericalVariable variable;

            internal NumericalVariableTransforms(NumericalVariable variable)
            {
                this.variable = variable;
            }

            #region Simple value-by-value functions

            /// <summary>
            /// Computes the square roots of all values in the variable.
            /// </summary>
            public NumericalVariable Sqrt()
            {
                double[] transformedData = new double[variable.Length];

                for (int i = 0; i < variable.Length; i++)
                {
                    transformedData[i] = Math.Sqrt(variable[i]);
                }

                NumericalVariable result = new NumericalVariable(String.Format(CultureInfo.CurrentCulture, "sqrt({0})", variable.Name), transformedData);

                return result;
            }

            /// <summary>
            /// Computes the exponential function (e^X) of each value in the variable.
            /// </summary>
            public NumericalVariable Exp()
            {
                double[] transformedData = new double[variable.Length];

                for (int i = 0; i < variable.Length; i++)
                {
                    transformedData[i] = Math.Exp(variable[i]);
                }

                NumericalVariable result = new NumericalVariable(String.Format(CultureInfo.CurrentCulture, "exp({0})", variable.Name), transformedData);

                return result;
            }

            /// <summary>
            /// Computes the natural logarithm (ln) of each value in the variable.
            /// </summary>
            public NumericalVariable Log()
            {
                double[] transformedData = new double[variable.Length];

                for (int i = 0; i < variable.Length; i++)
                {
                    transformedData[i] = Math.Log(variable[i]);
                }

                NumericalVariable result = new NumericalVariable(String.Format(CultureInfo.CurrentCulture, "log({0})", variable.Name), transformedData);

                return result;
            }

            /// <summary>
            /// Computes the absolute value of each value in the variable.
            /// </summary>
            public NumericalVariable Abs()
            {
                double[] transformedData = new double[variable.Length];

                for (int i = 0; i < variable.Length; i++)
                {
                    transformedData[i] = Math.Abs(variable[i]);
                }

                NumericalVariable result = new NumericalVariable(String.Format(CultureInfo.CurrentCulture, "abs({0})", variable.Name), transformedData);

                return result;
            }

            #endregion

            /// <summary>
            /// Gets the moving sum of this variable.
            /// </summary>
            /// <param name="length">The length of the period to sum.</param>
            public NumericalVariable GetMovingSum(int length)
            {
                if (length <= 0)
                {
                    throw new ArgumentOutOfRangeException("length");
                }
                if (length == 1)
                {
                    // Length 1 returns the same instance rather than a copy. Changes to the result
                    // affect the source.
                    return variable;
                }

                double[] transformedData = new double[variable.Length];
                // Window state starts as missing. The first valid value replaces it rather than
                // adding to a missing sentinel.
                double sum = variable.missingValue;
                int lastMissingValueIndex = -1;

                // First values
                for (int i = 0; i < Math.Min(length - 1, variable.Length); i++)
                {
                    transformedData[i] = variable.missingValue;
                    double value = variable[i];
                    if (variable.IsMissing(value))
                    {
                        // Set the column sums to NaN
                        sum = variable.missingValue;
                        lastMissingValueIndex = i;
                    }
                    else if (variable.IsMissing(sum))
                    {
                        sum = value;
                    }
                    else
                    {
                        sum += value;
                    }
                }

                // Loop through ahead of the moving sum length
                for (int i = length - 1; i < variable.Length; i++)
                {
                    // Get the updated value
                    double value = variable[i];
                    if (variable.IsMissing(value))
                    {
                        // Set the column sums to NaN
                        sum = variable.missingValue;
                        transformedData[i] = sum;
                        lastMissingValueIndex = i;
                    }
                    else
                    {
                        // Adjust the column sums
                        if (variable.IsMissing(sum))
                        {
                            sum = value;
                        }
                        else
                        {
                            sum += value;
                            // A value leaves the window only once the window lies wholly after the
                            // last missing value. Until then the sum holds only values since that
                            // gap.
                            if (i > lastMissingValueIndex + length)
                            {
                                sum -= variable[i - length];
                            }
                        }

                        // Check if moving sum is meaningful
                        if (i < lastMissingValueIndex + length)
                        {
                            transformedData[i] = variable.missingValue;
                        }
                        else
                        {
                            transformedData[i] = sum;
                        }
                    }
                }

                NumericalVariable result = new NumericalVariable(
                    String.Format(CultureInfo.CurrentCulture, "sum{1}({0})", variable.Name, length),
                    transformedData);

                return result;
            }

            /// <summary>
            /// Gets the moving standard deviation of this variable.
            /// </summary>
            /// <param name="length">The length of the period to summarize.</param>
            /// <param name="simpleMovingAverage">The simple moving average of the same length.</param>
            public NumericalVariable GetMovingStandardDeviation(int length, NumericalVariable simpleMovingAverage)
            {
                if (length <= 1)
                {
                    throw new ArgumentOutOfRangeException("length");
                }
                if (ReferenceEquals(simpleMovingAverage, null))
                {
                    throw new ArgumentNullException("simpleMovingAverage");
                }
                if (variable.Length != simpleMovingAverage.Length)
                {
                    throw new DimensionMismatchException(DimensionType.Length, "simpleMovingAverage", DimensionType.Length);
                }

                double[] transformedData = new double[variable.Length];
                // Same window scheme as the moving sum, tracking a running sum of squares.
                double sumSquares = variable.missingValue;

                int lastMissingValueIndex = -1;

                // First values
                for (int i = 0; i < Math.Min(length - 1, variable.Length); i++)
                {
                    transformedData[i] = variable.missingValue;

                    double value = variable[i];
                    if (variable.IsMissing(value))
                    {
                        // Set the column sums to NaN
                        sumSquares = variable.missingValue;
                        lastMissingValueIndex = i;
                    }
                    else
                    {
                        value *= value;
                        if (variable.IsMissing(sumSquares))
                        {
                            sumSquares = value;
                        }
                        else
                        {
                            sumSquares += value;
                        }
                    }
                }

                // Loop through ahead of the moving sum length
                for (int i = length - 1; i < variable.Length; i++)
                {
                    // Get the updated value
                    double value = variable[i];
                    if (variable.IsMissing(value))
                    {
                        // Set the column sums to NaN
                        sumSquares = variable.missingValue;
                        transformedData[i] = sumSquares;
                        lastMissingValueIndex = i;
                    }
                    else
                    {
                        // Adjust the column sums
                        if (variable.IsMissing(sumSquares))
                        {
                            sumSquares = value * value;
                        }
                        else
                        {
                            sumSquares += value * value;
                            if (i > lastMissingValueIndex + length)
                            {
                                value = variable[i - length];
                                sumSquares -= value * value;
                            }
                        }

                        // Check if moving sum is meaningful
                        if (i < lastMissingValueIndex + length - 1)
                        {
                            transformedData[i] = variable.missingValue;
                        }
                        else
                        {
                            double mean = simpleMovingAverage[i];
                            // Sample standard deviation from sums: (sum(x^2) - L*mean^2)/(L-1),
                            // using the supplied moving average as the mean. The mean must use the
                            // same length, or the result is meaningless.
                            transformedData[i] = Math.Sqrt((sumSquares - length * mean * mean) / (length - 1));
                        }
                    }
                }

                NumericalVariable result = new NumericalVariable(
                    String.Format(CultureInfo.CurrentCulture, "stdev{1}({0})", variable.Name, length),
                    transformedData);

                return result;
            }

            /// <summary>
            /// Gets the moving average of absolute deviations from the moving
            /// average of the variable.
            /// </summary>
            /// <param name="length">The length of the period to summarize.</param>
            /// <param name="mean">The moving average of the same length.</param>
            public NumericalVariable GetMovingAverageAbsoluteDeviation(int length, NumericalVariable mean)
            {
                if (length <= 0)
                {
                    throw new ArgumentOutOfRangeException("length");
                }
                if (ReferenceEquals(mean, null))
                {
                    throw new ArgumentNullException("mean");
                }
                if (mean.Length != variable.Length)
                {
                    throw new DimensionMismatchException(DimensionType.Length, "mean", DimensionType.Length);
                }

                double[] transformedData = new double[variable.Length];

                // Loop through ahead of the moving sum length
                if (variable.Length > 0)
                {
                    // The first length-1 outputs are left at zero, not at the missing value. Each
                    // later output rescans its own window of length values.
                    for (int i = length - 1; i < variable.Length; i++)
                    {
                        // Get the updated value
                        double value = mean[i];

                        // Compute the average of sums
                        double sum = 0;
                        for (int j = 0; j < length; j++)
                        {
                            sum += Math.Abs(variable[i - j] - value);
                        }
                        transformedData[i] = sum / length;
                    }
                }

                NumericalVariable result = new NumericalVariable(
                    String.Format(CultureInfo.CurrentCulture, "MAAD{1}({0})", variable.Name, length),
                    transformedData);

                return result;
            }

            /// <summary>
            /// Gets the moving maximum of this variable.
            /// </summary>
            /// <param name="length">The length of the period to summarize.</param>
            public NumericalVariable GetMovingMaximum(int length)
            {
                if (length <= 0)
                {
                    throw new ArgumentOutOfRangeException("length");
                }
                if (length == 1)
                {
                    return variable;
                }

                double[] transformedData = new double[variable.Length];

                // Loop through ahead of the moving sum length
                if (variable.Length > 0)
                {
                    // winMaxIndex is the first index at which the current maximum has left the
                    // window. It is stored as the index where the maximum was found plus length.
                    int winMaxIndex = 0;
                    double winMax = transformedData[0] = variable[0];

                    // The first outputs are prefix maxima over fewer than length values. They are
                    // not marked missing, unlike the moving sum.
                    for (int i = 1; i < Math.Min(length, variable.Length); i++)
                    {
                        var currValue = variable[i];
                        // Using >= moves the maximum to the newest equal value, so it stays in the
                        // window longest and rescans are fewer.
                        if (currValue >= winMax)
                        {
                            winMax = currValue;
                            winMaxIndex = i + length;
                        }
                        transformedData[i] = winMax;
                    }

                    for (int i = length; i < variable.Length; i++)
                    {
                        // Get the updated value
                        var currValue = variable[i];
                        if (currValue >= winMax)
                        {
                            winMax = currValue;
                            winMaxIndex = i + length;
                        }
                        else if (winMaxIndex <= i)
                        {
                            winMaxIndex = i;
                            winMax = variable[i];
                            for (int j = i - length + 1; j < i; j++)
                            {
                                currValue = variable[j];
                                if (currValue > winMax)
                                {
                                    winMax = currValue;
                                    winMaxIndex = j + length;
                                }
                            }
                        }

                        transformedData[i] = winMax;
                    }
                }

                NumericalVariable result = new NumericalVariable(
                    String.Format(CultureInfo.CurrentCulture, "max{1}({0})", variable.Name, length),
                    transformedData);

                return result;
            }

            /// <summary>
            /// Gets the moving minimum of the variable.
            /// </summary>
            /// <param name="length">The length of the period to summarize.</param>
            public NumericalVariable GetMovingMinimum(int length)
            {
                if (length <= 0)
                {
                    throw new ArgumentOutOfRangeException("length");
                }
                if (length == 1)
                {
                    return variable;
                }

                double[] transformedData = new double[variable.Length];

                // Loop through ahead of the moving sum length
                if (variable.Length > 0)
                {
                    // Mirror of the moving maximum: winMinIndex marks the index at which the
                    // current minimum leaves the window.
                    int winMinIndex = 0;
                    double winMin = transformedData[0] = variable[0];

                    for (int i = 1; i < Math.Min(length, variable.Length); i++)
                    {
                        var currValue = variable[i];
                        if (currValue <= winMin)
                        {
                            winMin = currValue;
                            winMinIndex = i + length;
                        }
                        transformedData[i] = winMin;
                    }

                    for (int i = length; i < variable.Length; i++)
                    {
                        // Get the updated value
                        var currValue = variable[i];
                        if (currValue <= winMin)
                        {
                            winMin = currValue;
                            winMinIndex = i + length;
                        }
                        else if (winMinIndex <= i)
                        {
                            winMinIndex = i;
                            winMin = variable[i];
                            for (int j = i - length + 1; j < i; j++)
                            {
                                currValue = variable[j];
                                if (currValue < winMin)
                                {
                                    winMin = currValue;
                                    winMinIndex = j + length;
                                }
                            }
                        }

                        transformedData[i] = winMin;
                    }
                }

                NumericalVariable result = new NumericalVariable(
                    String.Format(CultureInfo.CurrentCulture, "min{1}({0})", variable.Name, length),
                    transformedData);

                return result;
            }

            /// <summary>
            /// Gets the running sum of this variable.
            /// </summary>
            public NumericalVariable GetCumulativeSum()
            {
                double[] transformedData = new double[variable.Length];

                if (variable.Length > 0)
                {
                    transformedData[0] = variable[0];
                    for (int i = 1; i < transformedData.Length; i++)
                    {
                        // Missing values propagate: once a NaN enters, every later cumulative sum
                        // is NaN.
                        transformedData[i] = transformedData[i - 1] + variable[i];
                    }
                }

                NumericalVariable result = new NumericalVariable(
                    String.Format(CultureInfo.CurrentCulture, "cumsum({0})", variable.Name),
                    transformedData);

                return result;
            }

            /// <summary>
            /// Gets the cumulative product of this variable.
            /// </summary>
            public NumericalVariable GetCumulativeProduct()
            {
                double[] transformedData = new double[variable.Length];

                if (variable.Length > 0)
                {
                    transformedData[0] = variable[0];
                    for (int i = 1; i < transformedData.Length; i++)
                    {
                        transformedData[i] = transformedData[i - 1] * variable[i];
                    }
                }

                NumericalVariable result = new NumericalVariable(
                    String.Format(CultureInfo.CurrentCulture, "cumprod({0})", variable.Name),
                    transformedData);

                return result;
            }

            /// <summary>
            /// Returns a variable in which each value is the value of the original variable
            /// at the specified lag or lead.
            /// </summary>
            /// <param name="lag">Specifies how many observations lead (if negative)
            /// or lag (if positive) this and the original variable.</param>
            /// <param name="paddedValue">Value to use to pad the resulting variable where no
            /// data from the original variable is available.</param>
            /// <example>
            /// The following example creates a new, lagged variable from an existing variable.
            /// <code>
            /// NumericalVariable v1, v2;
            /// v2 = v1.Transforms.GetLag(2, -9999);
            /// </code>
            /// The first two values of the lagged variable are -9999.
            /// </example>
            public NumericalVariable GetLag(int lag, double paddedValue)
            {
                double[] transformedData = new double[variable.Length];

                // A positive lag shifts values later and pads the front. A negative lag shifts
                // them earlier and pads the end. For example, lag 2 on a, b, c, d gives pad, pad,
                // a, b.
                if (lag >= 0)
                {
                    // A lag greater than the length overruns the result array.
                    for (int i = 0; i < lag; i++)
                    {
                        transformedData[i] = paddedValue;
                    }
                    for (int i = lag; i < variable.Length; i++)
                    {
                        transformedData[i] = variable[i - lag];
                    }
                }
                else
                {
                    // Fills the last |lag| entries with the pad.
                    for (int i = lag; i < 0; i++)
                    {
                        transformedData[variable.Length + i] = paddedValue;
                    }
                    for (int i = -lag; i < variable.Length; i++)
                    {
                        transformedData[i + lag] = variable[i];
                    }
                }

                NumericalVariable result = new NumericalVariable(
                    String.Format(CultureInfo.CurrentCulture, "{2}{1}({0})", variable.Name, Math.Abs(lag), lag > 0 ? "lag" : "lead"),
                    transformedData);

                return result;
            }

            /// <summary>
            /// Returns a variable of the same length in which each value is the value
            /// of the original variable at the specified lag, padded with missing values.
            /// </summary>
            /// <param name="lag">Specifies how many observations lead (if negative)
            /// or lag (if positive) this and the original variable.</param>
            public NumericalVariable GetLag(int lag)
            {
                return GetLag(lag, variable.missingValue);
            }

            /// <summary>
            /// Returns a variable of the same length in which each value is the value
            /// of the original variable at one period earlier.
            /// </summary>
            public NumericalVariable GetLag()
            {
                return GetLag(1, variable.missingValue);
            }


            /// <summary>
            /// Returns a variable which, in each observation, shows the absolute change
            /// since period t - n, that is: v[i] - v[i-n].
            /// </summary>
            /// <param name="lag">This parameter specifies the period length between two values
            /// that are compared.</param>
            /// <remarks>
            /// <para>
            /// Notice that this variable has the same length at the original variable; no observations
            /// are dropped.
            /// </para>
            /// </remarks>
            public NumericalVariable GetChange(int lag)
            {
                if (lag <= 0)
                {
                    throw new ArgumentOutOfRangeException("lag");
                }

                double[] transformedData = new double[variable.Length];

                // The first lag outputs have no earlier value and are set to missing.
                for (int i = 0; i < lag; i++)
                {
                    transformedData[i] = variable.missingValue;
                }

                if (lag == 1)
                {
                    double last = variable[0];
                    for (int i = 1; i < transformedData.Length; i++)
                    {
                        double current = variable[i];
                        transformedData[i] = current - last;
                        last = current;
                    }
                }
                else
                {
                    for (int i = lag; i < transformedData.Length; i++)
                    {
                        double prevValue = variable[i - lag];
                        double value = variable[i];
                        transformedData[i] = value - prevValue;
                    }
                }

                NumericalVariable result = new NumericalVariable(
                    String.Format(CultureInfo.CurrentCulture, "change{1}({0})", variable.Name, lag),
                    transformedData);

                return result;
            }

            /// <summary>
            /// Returns a variable which, in each observation, shows the percent change
            /// since period t - n, that is: (v[i] - v[i-n]) / v[i-n] * 100%.
            /// </summary>
            /// <param name="lag">This parameter specifies the period length between two values
            /// that are compared.</param>
            /// <remarks>
            /// <para>
            /// Notice that this variable has the same length at the original variable; no observations
            /// are dropped.
            /// </para>
            /// </remarks>
            public NumericalVariable GetPercentChange(int lag)
            {
                if (lag <= 0)
                {
                    throw new ArgumentOutOfRangeException("lag");
                }

                double[] transformedData = new double[variable.Length];

                for (int i = 0; i < lag; i++)
                {
                    transformedData[i] = variable.missingValue;
                }

                if (lag == 1)
                {
                    double last = variable[0];
                    for (int i = 1; i < transformedData.Length; i++)
                    {
                        double current = variable[i];
                        // A zero base, or a change of sign, has no meaningful percent change and
                        // is set to missing. For example, 50 to 60 gives 20.
                        if (last == 0 || last * current < 0)
                        {
                            transformedData[i] = variable.missingValue;
                        }
                        else
                        {
                            transformedData[i] = 100 * (current - last) / last;
                        }
                        last = current;
                    }
                }
                else
                {
                    for (int i = lag; i < transformedData.Length; i++)
                    {
                        double prevValue = variable[i - lag];
                        double value = variable[i];
                        if (prevValue == 0 || prevValue * value < 0)
                        {
                            transformedData[i] = variable.missingValue;
                        }
                        else
                        {
                            transformedData[i] = 100 * (value - prevValue) / prevValue;
                        }
                    }
                }

                NumericalVariable result = new NumericalVariable(
                    String.Format(CultureInfo.CurrentCulture, "changePct{1}({0})", variable.Name, lag),
                    transformedData);

                return result;
            }

            /// <summary>
            /// Returns a variable which, in each observation, shows the growth rate since
            /// period t - n, estimated as the logarithm of the ratio of the last and first
            /// value.
            /// </summary>
            /// <param name="lag">This parameter specifies the period length between two values
            /// that are compared.</param>
            /// <remarks>
            /// <para>
            /// Notice that this variable has the same length at the original variable; no observations
            /// are dropped.
            /// </para>
            /// </remarks>
            public NumericalVariable GetGrowthRate(int lag)
            {
                if (lag <= 0)
                {
                    throw new ArgumentOutOfRangeException("lag");
                }

                double[] transformedData = new double[variable.Length];

                for (int i = 0; i < lag; i++)
                {
                    transformedData[i] = variable.missingValue;
                }

                if (lag == 1)
                {
                    double last = variable[0];
                    for (int i = 1; i < transformedData.Length; i++)
                    {
                        double current = variable[i];
                        if (last == 0 || last * current < 0)
                        {
                            transformedData[i] = variable.missingValue;
                        }
                        else
                        {
                            // Log growth times 100. For example, 100 to 110 gives about 9.53, and
                            // it is additive across periods, unlike percent change.
                            transformedData[i] = 100 * Math.Log(current / last);
                        }
                        last = current;
                    }
                }
                else
                {
                    for (int i = lag; i < transformedData.Length; i++)
                    {
                        double prevValue = variable[i - lag];
                        double value = variable[i];
                        if (prevValue == 0 || prevValue * value < 0)
                        {
                            transformedData[i] = variable.missingValue;
                        }
                        else
                        {
                            transformedData[i] = 100 * Math.Log(value / prevValue);
                        }
                    }
                }

                NumericalVariable result = new NumericalVariable(
                    String.Format(CultureInfo.CurrentCulture, "expGrowth{1}({0})", variable.Name, lag),
                    transformedData);

                return result;
            }



            /// <summary>
            /// Returns a variable containing the extrapolated change of this variable's values
            /// over the specified period.
            /// </summary>
            /// <param name="lag">Specifies the number of observations between the two values that
            /// are compred to calculate the change.</param>
            /// <param name="length">The length of the period to extrapolate to.</param>
            public NumericalVariable GetExtrapolatedChange(int lag, double length)
            {
                if (lag <= 0)
                {
                    throw new ArgumentOutOfRangeException("lag");
                }

                // Scales a change over lag periods up to length periods. For example, lag 1 and
                // length 12 multiplies a monthly change by 12.
                double coefficient = (double)length / lag;
                double[] transformedData = new double[variable.Length];
                for (int i = 0; i < lag; i++)
                {
                    transformedData[i] = variable.missingValue;
                }

                if (lag == 1)
                {
                    double last = variable[0];
                    for (int i = 1; i < transformedData.Length; i++)
                    {
                        double current = variable[i];
                        transformedData[i] = (current - last) * coefficient;
                        last = current;
                    }
                }
                else
                {
                    for (int i = lag; i < transformedData.Length; i++)
                    {
                        double prevValue = variable[i - lag];
                        double value = variable[i];
                        transformedData[i] = (value - prevValue) * coefficient;
                    }
                }

                NumericalVariable result = new NumericalVariable(
                    String.Format(CultureInfo.CurrentCulture, "extChange({0})", variable.Name),
                    transformedData);

                return result;

            }

            /// <summary>
            /// Returns a variable containing the extrapolated percent change of this variable's values
            /// over the specified period.
            /// </summary>
            /// <param name="lag">Specifies the number of observations between the two values that
            /// are compred to calculate the change.</param>
            /// <param name="length">The length of the period to extrapolate to.</param>
            public NumericalVariable GetExtrapolatedPercentChange(int lag, double length)
            {
                if (lag <= 0)
                {
                    throw new ArgumentOutOfRangeException("lag");
                }

                double coefficient = (double)length / lag;
                double[] transformedData = new double[variable.Length];
                for (int i = 0; i < lag; i++)
                {
                    transformedData[i] = variable.missingValue;
                }

                if (lag == 1)
                {
                    double last = variable[0];
                    for (int i = 1; i < transformedData.Length; i++)
                    {
                        double current = variable[i];
                        if (last == 0 || last * current < 0)
                        {
                            transformedData[i] = variable.missingValue;
                        }
                        else
                        {
                            // Compounded rather than linear: (v/prev)^(length/lag) - 1. For
                            // example, 1 percent per period over 12 gives about 12.68 percent.
                            transformedData[i] = 100 * (Math.Pow(current / last, coefficient) - 1);
                        }
                        last = current;
                    }
                }
                else
                {
                    for (int i = lag; i < transformedData.Length; i++)
                    {
                        double prevValue = variable[i - lag];
                        double value = variable[i];
                        if (prevValue == 0 || prevValue * value < 0)
                        {
                            transformedData[i] = variable.missingValue;
                        }
                        else
                        {
                            transformedData[i] = 100 * (Math.Pow(value / prevValue, coefficient) - 1);
                        }
                    }
                }

                NumericalVariable result = new NumericalVariable(
                    String.Format(CultureInfo.CurrentCulture, "extChangePct({0})", variable.Name),
                    transformedData);

                return result;
            }

            /// <summary>
            /// Returns a variable containing the extrapolated growth rate of this variable's values
            /// over the specified period.
            /// </summary>
            /// <param name="lag">Specifies the number of observations between the two values that
            /// are compred to calculate the growth rate.</param>
            /// <param name="length">The length of the period to extrapolate to.</param>
            /// <remarks>
            /// <para>The growth rate is computed from the logarithm of the ratio of the values.
            /// </para>
            /// </remarks>
            public NumericalVariable GetExtrapolatedGrowthRate(int lag, double length)
            {
                if (lag <= 0)
                {
                    throw new ArgumentOutOfRangeException("lag");
                }

                double coefficient = (double)length / lag;
                double[] transformedData = new double[variable.Length];
                for (int i = 0; i < lag; i++)
                {
                    transformedData[i] = variable.missingValue;
                }

                if (lag == 1)
                {
                    double last = variable[0];
                    for (int i = 1; i < transformedData.Length; i++)
                    {
                        double current = variable[i];

                        if (last == 0 || last * current < 0)
                        {
                            transformedData[i] = variable.missingValue;
                        }
                        else
                        {
                            // Log growth is additive, so extrapolation is a plain multiplication
                            // by length/lag.
                            transformedData[i] = 100 * Math.Log(current / last) * coefficient;
                        }
                        last = current;
                    }
                }
                else
                {
                    for (int i = lag; i < transformedData.Length; i++)
                    {
                        double prevValue = variable[i - lag];
                        double value = variable[i];

                        if (prevValue == 0 || prevValue * value < 0)
                        {
                            transformedData[i] = variable.missingValue;
                        }
                        else
                        {
                            transformedData[i] = 100 * Math.Log(value / prevValue) * coefficient;
                        }
                    }
                }

                NumericalVariable result = new NumericalVariable(
                    String.Format(CultureInfo.CurrentCulture, "extExpGrowth({0})", variable.Name),
                    transformedData);

                return result;
            }


            /// <summary>
            /// Computes the moving average.
            /// </summary>
            /// <param name="length">The number of values to include in the average.</param>
            /// <remarks>
            /// <para>
            /// This method calculates the simple moving average (SMA). This average is the arithmetic
            /// mean of the values for the specified period.
            /// </para>
            /// <para>
            /// Values that are not meaningful, because of insufficient preceding values to calculate
            /// their averages, are set to missing.
            /// </para>
            /// </remarks>
            /// <include file='Statistics/NumVar.xml' path='numVarMemberRemarks/longDescriptionList[@name="MovingAverage"]'/>
            public NumericalVariable GetMovingAverage(int length)
            {
                if (length <= 0)
                {
                    throw new ArgumentOutOfRangeException("length");
                }

                // 1 / length
                double scale = 1.0 / length;
                double[] transformedData = new double[variable.Length];
                double windowSum = variable.missingValue;
                int lastMissingIndex = -1;

                // Make sure all the values before the moving average are missing.
                for (int i = 0; i < Math.Min(length - 1, variable.Length); i++)
                {
                    transformedData[i] = variable.missingValue;
                    double value = variable[i];
                    if (variable.IsMissing(value))
                    {
                        // Set the column sums to NaN
                        windowSum = variable.missingValue;
                        lastMissingIndex = i;
                    }
                    else if (variable.IsMissing(windowSum))
                    {
                        windowSum = value;
                    }
                    else
                    {
                        windowSum += value;
                    }
                }

                // Loop through ahead of the moving sum length
                for (int i = length - 1; i < variable.Length; i++)
                {
                    // Get the updated value
                    double value = variable[i];
                    if (variable.IsMissing(value))
                    {
                        // Set the window sum to NaN
                        windowSum = variable.missingValue;
                        transformedData[i] = variable.missingValue;
                        lastMissingIndex = i;
                    }
                    else
                    {
                        // Adjust the window sum
                        if (variable.IsMissing(windowSum))
                        {
                            windowSum = value;
                        }
                        else
                        {
                            windowSum += value;
                            // As in the moving sum, the oldest value is removed only when the
                            // window does not reach back before the last missing value.
                            if (i > lastMissingIndex + length)
                            {
                                windowSum -= variable[i - length];
                            }
                        }

                        // Check if moving sum is meaningful
                        if (i < lastMissingIndex + length)
                        {
                            transformedData[i] = variable.missingValue;
                        }
                        else
                        {
                            // scale is 1/length, so this is the window mean. The window always
                            // holds exactly length valid values here.
                            transformedData[i] = scale * windowSum;
                        }
                    }
                }

                string s = String.Format(CultureInfo.CurrentCulture, "SMA{0}({1})", length, variable.Name);
                return new NumericalVariable(s, transformedData);
            }

            /// <summary>
            /// Computes the exponential moving average.
            /// </summary>
            /// <param name="smoothingConstant">This parameter specifies the contribution of the current observations
            /// to the new average.
            /// </param>
            public NumericalVariable GetExponentialMovingAverage(double smoothingConstant)
            {
                if (smoothingConstant <= 0 || smoothingConstant > 1)
                {
                    throw new ArgumentOutOfRangeException("smoothingConstant");
                }

                double[] transformedData = new double[variable.Length];

                int startIndex = 0;
                // Leading missing values are skipped and left at 0 in the result. The EMA seeds
                // from the first valid value. An all-missing variable reads past the end and
                // throws.
                while (variable.IsMissing(variable[startIndex]))
                {
                    startIndex++;
                }

                transformedData[startIndex] = variable[startIndex];
                int i = startIndex + 1;
                while (i < variable.Length)
                {
                    // EMA_i = EMA_(i-1) + a*(x_i - EMA_(i-1)). For example, a = 0.5, a previous
                    // average of 10 and x = 20 gives 15.
                    transformedData[i] = (variable[i] - transformedData[i - 1]) * smoothingConstant + transformedData[i - 1];
                    i++;
                }

                string s = String.Format(CultureInfo.CurrentCulture, "EMA({0})", variable.Name);
                return new NumericalVariable(s, transformedData);
            }

            /// <summary>
            /// Computes the exponential moving average.
            /// </summary>
            /// <param name="length">The length of the period to average.</param>
            /// <remarks>
            /// <para>
            /// The smoothing constant is 2 / (length + 1). The first value of the variable
            /// is used as the first value of the average.
            /// </para>
            /// </remarks>
            public NumericalVariable GetExponentialMovingAverage(int length)
            {
                return GetExponentialMovingAverage(length, 1);
            }

            /// <summary>
            /// Computes the exponential moving average.
            /// </summary>
            /// <param name="length">
            /// <para>Specifies the time period that the exponential moving average
            /// will refer to. As "length" increases the smoothed average will be less
            /// sensitive to recent changes in the time series. This corresponds to a
            /// smoothing constant of "2 / (length + 1)".</para>
            /// </param>
            /// <param name="startLength">Specifies the number of initial values whose
            /// average is used as the first value of the result.</param>
            public NumericalVariable GetExponentialMovingAverage(int length, int startLength)
            {
                if (length <= 0)
                {
                    throw new ArgumentOutOfRangeException("length");
                }
                if (startLength <= 0)
                {
                    throw new ArgumentOutOfRangeException("startLength");
                }

                // The result is shorter than the input by startLength-1. Its first entry is the
                // mean of the first startLength values.
                double[] transformedData = new double[variable.Length - startLength + 1];

                double average = 0;
                for (int i = 0; i < startLength; i++)
                {
                    average += variable[i];
                }
                transformedData[0] = average / startLength;

                // A span of length corresponds to a = 2/(length+1). For example, length 9 gives
                // 0.2.
                double smoothingConstant = 2.0/(1+length);
                for (int i = 1; i < transformedData.Length; i++)
                {
                    // Output index i consumes input index startLength+i-1, the value just after
                    // the seed window.
                    transformedData[i] = (variable[startLength + i - 1] - transformedData[i - 1]) * smoothingConstant
                        + transformedData[i - 1];
                }

                string s = String.Format(CultureInfo.CurrentCulture, "EMA({0})", variable.Name);
                return new NumericalVariable(s, transformedData);
            }

            /// <summary>
            /// Computes a weighted moving average.
            /// </summary>
            /// <param name="weights">The wights.</param>
            /// <param name="currentWeightIndex">Index of the weight that applies to the current value.</param>
            /// <remarks>
            /// <para>
            /// Values for which the average cannot be computed are set to missing.
            /// </para>
            /// </remarks>
            public NumericalVariable GetWeightedMovingAverage(double[] weights, int currentWeightIndex)
            {
                if (weights == null)
                {
                    throw new ArgumentNullException("weights");
                }
                if (currentWeightIndex < 0 || currentWeightIndex >= weights.Length)
                {
                    throw new ArgumentOutOfRangeException("currentWeightIndex");
                }

                // Find the period.
                int period = weights.Length;
                if (period == 0)
                {
                    throw new InsufficientDataException(0, period);
                }
                if (variable.Length < period)
                {
                    throw new InsufficientDataException(period, variable.Length);
                }

                // Start calculations
                double[] transformedData = new double[variable.Length];

                // 1 / sum of all weights
                double weightSum = weights[0];
                // Weights are normalised by their sum, so they need not add to 1. A zero sum gives
                // infinite or NaN results.
                for (int j = 1; j < period; j++)
                {
                    weightSum += weights[j];
                }
                double scale = 1 / weightSum;

                // Set the values prior to the moving average to missing
                for (int i = 0; i < period - 1 - currentWeightIndex; i++)
                {
                    transformedData[i] = variable.missingValue;
                }

                // Loop through the ensuing values and compute the average
                for (int i = period - 1 - currentWeightIndex; i < variable.Length - currentWeightIndex; i++)
                {
                    double average = 0;
                    for (int j = 0; j < period; j++)
                    {
                        // weights[j] multiplies the value j-currentWeightIndex steps back. Weights
                        // before currentWeightIndex apply to later values, giving a centred
                        // average. For example, weights 1, 2, 1 at index 1 average the previous,
                        // current and next values.
                        average += variable[i - (j - currentWeightIndex)] * weights[j];
                    }
                    transformedData[i] = average * scale;
                }

                // Set the values after the end to missing
                for (int i = variable.Length - currentWeightIndex; i < variable.Length; i++)
                {
                    transformedData[i] = variable.missingValue;
                }

                string s = String.Format(CultureInfo.CurrentCulture, "WMA{0}({1})", period, variable.Name);
                return new NumericalVariable(s, transformedData);
            }

            /// <summary>
            /// Computes a weighted moving average.
            /// </summary>
            /// <param name="weights">The wights.</param>
            /// <param name="currentWeightIndex">Index of the weight that applies to the current value.</param>
            public NumericalVariable GetWeightedMovingAverage(Vector weights, int currentWeightIndex)
            {
                if (ReferenceEquals(weights, null))
                {
                    throw new ArgumentNullException("weights");
                }
                if (currentWeightIndex < 0 || currentWeightIndex >= weights.Length)
                {
                    throw new ArgumentOutOfRangeException("currentWeightIndex");
                }

                // Find the period.
                int period = weights.Length;
                if (variable.Length < period)
                {
                    throw new InsufficientDataException(period, variable.Length);
                }

                // Start calculations
                double[] transformedData = new double[variable.Length];

                // 1 / sum of all weights
                double weightSum = weights[0];
                for (int j = 1; j < period; j++)
                {
                    weightSum += weights[j];
                }
                double scale = 1 / weightSum;

                for (int i = 0; i < period - 1 - currentWeightIndex; i++)
                {
                    transformedData[i] = variable.missingValue;
                }
                for (int i = period - 1 - currentWeightIndex; i < variable.Length - currentWeightIndex; i++)
                {
                    double average = 0;
                    for (int j = 0; j < period; j++)
                    {
                        average += variable[i - (j - currentWeightIndex)] * weights[j];
                    }
                    transformedData[i] = average * scale;
                }
                for (int i = variable.Length - currentWeightIndex; i < variable.Length; i++)
                {
                    transformedData[i] = variable.missingValue;
                }

                string s = String.Format(CultureInfo.CurrentCulture, "WMA{0}({1})", period, variable.Name);
                return new NumericalVariable(s, transformedData);
            }

            /// <summary>
            /// Computes a weighted moving average.
            /// </summary>
            /// <param name="weights">An array of weights.</param>
            public NumericalVariable GetWeightedMovingAverage(double[] weights)
            {
                return GetWeightedMovingAverage(weights, 0);
            }

            /// <summary>
            /// Computes a weighted moving average.
            /// </summary>
            /// <param name="weights">A <see cref="Vector"/> of weights.</param>
            public NumericalVariable GetWeightedMovingAverage(Vector weights)
            {
                return GetWeightedMovingAverage(weights, 0);
            }

            /// <summary>
            /// Computes a moving average of the specified length in which each value is weighted
            /// by the corresponding value of another variable.
            /// </summary>
            /// <param name="length">Length of the averaging period.</param>
            /// <param name="weights">The weights.</param>
            public NumericalVariable GetWeightedMovingAverage(int length, NumericalVariable weights)
            {
                // The upper bound requires at least one full window.
                if (length <= 0 || length >= variable.Length)
                {
                    throw new ArgumentOutOfRangeException("length");
                }
                if (ReferenceEquals(weights, null))
                {
                    throw new ArgumentNullException("weights");
                }
                if (variable.Length != weights.Length)
                {
                    throw new DimensionMismatchException(DimensionType.Length, "weights", DimensionType.Length);
                }

                var transformedData = new double[variable.Length];
                double windowSum = variable.missingValue;
                double weightSum = variable.missingValue;
                int lastMissingIndex = -1;

                // Make sure all the values before the moving average are missing.
                for (var i = 0; i < Math.Min(length - 1, variable.Length); ++i)
                {
                    transformedData[i] = variable.missingValue;
                    var value = variable[i];
                    var weight = weights[i];
                    // A missing value or a missing weight breaks the window, just as a missing
                    // value does in the simple moving average.
                    if (variable.IsMissing(value) || weights.IsMissing(weight))
                    {
                        // Set the column sums to NaN
                        windowSum = variable.missingValue;
                        lastMissingIndex = i;
                    }
                    else if (variable.IsMissing(windowSum))
                    {
                        windowSum = value * weight;
                        weightSum = weight;
                    }
                    else
                    {
                        windowSum += value * weight;
                        weightSum += weight;
                    }
                }

                // Loop through ahead of the moving sum length
                for (var i = length - 1; i < variable.Length; ++i)
                {
                    // Get the updated value
                    var value = variable[i];
                    var weight = weights[i];
                    if (variable.IsMissing(value) || weights.IsMissing(weight))
                    {
                        // Set the window sum to NaN
                        windowSum = variable.missingValue;
                        transformedData[i] = variable.missingValue;
                        lastMissingIndex = i;
                    }
                    else
                    { 
                        // Adjust the window sum
                        if (variable.IsMissing(windowSum))
                        {
                            windowSum = weight * value;
                            weightSum = weight;
                        }
                        else
                        {
                            windowSum += weight * value;
                            weightSum += weight;
                            if (i > lastMissingIndex + length)
                            {
                                windowSum -= variable[i - length] * weights[i - length];
                                weightSum -= weights[i - length];
                            }
                        }

                        // Check if moving sum is meaningful
                        if (i < lastMissingIndex + length)
                        {
                            transformedData[i] = variable.missingValue;
                        }
                        else
                        {
                            // Weighted mean over the window: sum(w*x)/sum(w). A window whose
                            // weights add to zero gives an infinite or NaN result.
                            transformedData[i] = windowSum / weightSum;
                        }
                    }
                }

                var transformedName = String.Format(CultureInfo.CurrentCulture, "SMA{0}({1})", length, variable.Name);
                return new NumericalVariable(transformedName, transformedData);
            }

            #region Period-to-date values

            /// <summary>
            /// Returns a variable in which each value is the cumulative sum of all the values of this
            /// variable from the start of the summary period up to and including that point.
            /// </summary>
            /// <param name="startOfPeriod">A <see cref="DateTimeVariable"/> that provides a
            /// value for each point in this variable the time period that this point belongs to.</param>
            /// <param name="startOfSummaryPeriod">A <see cref="DateTimeVariable"/> that contains the starts of
            /// periods we will sum.</param>
            /// <param name="startBehavior">Specifies how the periods at the beginning of the series
            /// should be treated.</param>
            /// <param name="endBehavior">Specifies how the periods at the end of the series should be
            /// treated.</param>
            /// <remarks>
            /// <para>
            /// The <paramref name="startOfSummaryPeriod"/> variables typically have the same values as the beginnings
            /// of year intervals, so that, for example, you can get the year-to-date values.
            /// </para>
            /// </remarks>
            public NumericalVariable GetPeriodToDateValues(
                DateTimeVariable startOfPeriod, DateTimeVariable startOfSummaryPeriod,
                BoundaryIntervalBehavior startBehavior, BoundaryIntervalBehavior endBehavior)
            {
                if (ReferenceEquals(startOfPeriod, null))
                {
                    throw new ArgumentNullException("startOfPeriod");
                }
                if (ReferenceEquals(startOfSummaryPeriod, null))
                {
                    throw new ArgumentNullException("startOfSummaryPeriod");
                }
                if (startOfPeriod.Length != variable.Length)
                {
                    throw new DimensionMismatchException(DimensionType.Length,
                        "startOfPeriod", DimensionType.Length);
                }

                double[] transformedData = new double[variable.Length];
                int i = 0;
                int j = 0;

                // With Omit, values before the first summary start are missing, and that start
                // only opens the first full period, hence j = 1.
                if (startBehavior == BoundaryIntervalBehavior.Omit)
                {
                    while (i < transformedData.Length && startOfPeriod[i] < startOfSummaryPeriod[0])
                    {
                        transformedData[i++] = variable.missingValue;
                    }
                    j = 1;
                }

                double sum;
                DateTime nextPeriodStart;

                // Loop through the starts of summary periods
                while (i < transformedData.Length && j < startOfSummaryPeriod.Length)
                {
                    // Get the value to summarize
                    sum = variable[i];
                    // Get the date to stop at.
                    nextPeriodStart = startOfSummaryPeriod[j];
                    // Store the current value of the variable in the result.
                    transformedData[i++] = sum;
                    // Add following values as long as the belong to the current 
                    // accumulation period.
                    while (i < transformedData.Length && startOfPeriod[i] < nextPeriodStart)
                    {
                        sum = sum + variable[i];
                        transformedData[i++] = sum;
                    }
                    j++;
                }

                // Values after the last summary start form a partial period. They are either made
                // missing or summed in a fresh running total.
                if (endBehavior == BoundaryIntervalBehavior.Omit)
                {
                    while (i < transformedData.Length)
                    {
                        transformedData[i++] = variable.missingValue;
                    }
                }
                else if (i < transformedData.Length)
                {
                    sum = 0;
                    while (i < transformedData.Length)
                    {
                        sum += variable[i];
                        transformedData[i++] = sum;
                    }
                }

                // Add the name transformation
                NumericalVariable result = new NumericalVariable(
                    String.Format(CultureInfo.CurrentCulture, "psum({0})", variable.Name),
                    transformedData);

                return result;
            }

            /// <summary>
            /// Returns a variable in which each value is the cumulative sum of all the values of this
            /// variable from the start of the period up to and including that point.
            /// </summary>
            /// <param name="bounds">An array of the indexes of series elements indicating the
            /// end of a period that should be summarized.</param>
            /// <param name="startBehavior">Specifies how the periods at the beginning of the series
            /// should be treated.</param>
            /// <param name="endBehavior">Specifies how the periods at the end of the series should be
            /// treated.</param>
            public NumericalVariable GetPeriodToDateValues(int[] bounds,
                BoundaryIntervalBehavior startBehavior, BoundaryIntervalBehavior endBehavior)
            {
                if (ReferenceEquals(bounds, null))
                {
                    throw new ArgumentNullException("bounds");
                }

                ExceptionHelper.ThrowIfIndexArrayOutOfRange(bounds, 0, variable.Length);

                double[] transformedData = new double[variable.Length];
                int i = 0;
                int j = 0;

                if (startBehavior == BoundaryIntervalBehavior.Omit)
                {
                    // bounds[j] is the exclusive end index of each period. Values before bounds[0]
                    // belong to a leading partial period.
                    int firstBound = Math.Min(transformedData.Length, bounds[0]);
                    while (i < firstBound)
                    {
                        transformedData[i++] = variable.missingValue;
                    }
                    j = 1;
                }

                double sum;
                while (i < transformedData.Length && j < bounds.Length)
                {
                    sum = variable[i];
                    transformedData[i++] = sum;
                    int bound = Math.Min(transformedData.Length, bounds[j]);
                    // Accumulate up to but not including the next bound. For example, bounds {3,
                    // 6} over 8 values with Include at both ends give running sums over 0..2,
                    // 3..5, then 6..7.
                    while (i < bound)
                    {
                        sum += variable[i];
                        transformedData[i++] = sum;
                    }
                    j++;
                }

                if (endBehavior == BoundaryIntervalBehavior.Omit)
                {
                    while (i < transformedData.Length)
                    {
                        transformedData[i++] = variable.missingValue;
                    }
                }
                else if (i < transformedData.Length)
                {
                    sum = 0;
                    while (i < transformedData.Length)
                    {
                        sum += variable[i];
                        transformedData[i++] = sum;
                    }
                }

                // Add the name transformation
                NumericalVariable result = new NumericalVariable(
                    String.Format(CultureInfo.CurrentCulture, "psum({0})", variable.Name),
                    transformedData);

                return result;
            }

            /// <summary>
            /// Returns a variable in which each value is the difference of the original value
            /// and the previous value within the same summary period.
            /// </summary>
            /// <param name="startOfPeriod">A <see cref="DateTimeVariable"/> that provides a
            /// value for each point in this variable the time period that this point belongs to.</param>
            /// <param name="startOfSummaryPeriod">A <see cref="DateTimeVariable"/> that contains the starts of
            /// the summary periods.</param>
            /// <param name="startBehavior">Specifies how the periods at the beginning of the series
            /// should be treated.</param>
            /// <param name="endBehavior">Specifies how the periods at the end of the series should be
            /// treated.</param>
            /// <remarks>
            /// <para>
            /// This function is essentially a generalization of <see cref="GetChange(int)"/>.
            /// </para>
            /// </remarks>
            public NumericalVariable GetPeriodToDateDifferences(
                DateTimeVariable startOfPeriod, DateTimeVariable startOfSummaryPeriod,
                BoundaryIntervalBehavior startBehavior, BoundaryIntervalBehavior endBehavior)
            {
                if (ReferenceEquals(startOfPeriod, null))
                {
                    throw new ArgumentNullException("startOfPeriod");
                }
                if (ReferenceEquals(startOfSummaryPeriod, null))
                {
                    throw new ArgumentNullException("startOfSummaryPeriod");
                }
                if (startOfPeriod.Length != variable.Length)
                {
                    throw new DimensionMismatchException(DimensionType.Length,
                        "startOfPeriod", DimensionType.Length);
                }

                double[] transformedData = new double[variable.Length];
                int i = 0;
                int j = 0;

                if (startBehavior == BoundaryIntervalBehavior.Omit)
                {
                    while (i < transformedData.Length && startOfPeriod[i] < startOfSummaryPeriod[0])
                    {
                        transformedData[i++] = variable.missingValue;
                    }
                    j = 1;
                }

                double currentValue;
                DateTime nextPeriodStart;

                // Loop through the starts of summary periods
                while (i < transformedData.Length && j < startOfSummaryPeriod.Length)
                {
                    // Get the value to summarize
                    currentValue = variable[i];
                    // Get the date to stop at.
                    nextPeriodStart = startOfSummaryPeriod[j];
                    // Store the current value of the variable in the result.
                    transformedData[i++] = currentValue;
                    // The first value of each period is stored unchanged, since it has no
                    // predecessor within the period. Later values become differences from the
                    // previous one.
                    double nextValue;

                    // Compute differences as long as the values belong to the current 
                    // period.
                    while (i < transformedData.Length && startOfPeriod[i] < nextPeriodStart)
                    {
                        nextValue = variable[i];
                        transformedData[i++] = nextValue - currentValue;
                        currentValue = nextValue;
                    }
                    j++;
                }

                double startValue, endValue;
                if (endBehavior == BoundaryIntervalBehavior.Omit)
                {
                    while (i < transformedData.Length)
                    {
                        transformedData[i++] = variable.missingValue;
                    }
                }
                else if (i < transformedData.Length)
                {
                    // The first value of the trailing partial period yields 0, because it is
                    // subtracted from itself.
                    startValue = variable[i];
                    while (i < transformedData.Length)
                    {
                        endValue = variable[i];
                        transformedData[i++] = endValue - startValue;
                        startValue = endValue;
                    }
                }

                // Add the name transformation
                NumericalVariable result = new NumericalVariable(
                    String.Format(CultureInfo.CurrentCulture, "pdiff({0})", variable.Name),
                    transformedData);

                return result;
            }

            /// <summary>
            /// Returns a variable in which each value is the difference of the original value
            /// and the previous value within the same period.
            /// </summary>
            /// <param name="bounds">An array of the indexes of series elements indicating the
            /// end of a period that should be summarized.</param>
            /// <param name="startBehavior">Specifies how the periods at the beginning of the series
            /// should be treated.</param>
            /// <param name="endBehavior">Specifies how the periods at the end of the series should be
            /// treated.</param>
            /// <remarks>
            /// <para>
            /// This function is essentially a generalization of <see cref="GetChange(int)"/>.
            /// </para>
            /// </remarks>
            public NumericalVariable GetPeriodToDateDifferences(int[] bounds,
                BoundaryIntervalBehavior startBehavior, BoundaryIntervalBehavior endBehavior)
            {
                if (ReferenceEquals(bounds, null))
                {
                    throw new ArgumentNullException("bounds");
                }

                ExceptionHelper.ThrowIfIndexArrayOutOfRange(bounds, 0, variable.Length);

                double[] transformedData = new double[variable.Length];
                int i = 0;
                int j = 0;

                if (startBehavior == BoundaryIntervalBehavior.Omit)
                {
                    int firstBound = Math.Min(transformedData.Length, bounds[0]);
                    while (i < firstBound)
                    {
                        transformedData[i++] = variable.missingValue;
                    }
                    j = 1;
                }

                double currentValue;
                while (i < transformedData.Length && j < bounds.Length)
                {
                    currentValue = variable[i];
                    transformedData[i++] = currentValue;
                    int bound = Math.Min(transformedData.Length, bounds[j]);
                    double nextValue;
                    while (i < bound)
                    {
                        nextValue = variable[i];
                        transformedData[i++] = nextValue - currentValue;
                        currentValue = nextValue;
                    }
                    j++;
                }

                double startValue, endValue;
                if (endBehavior == BoundaryIntervalBehavior.Omit)
                {
                    while (i < transformedData.Length)
                    {
                        transformedData[i++] = variable.missingValue;
                    }
                }
                else if (i < transformedData.Length)
                {
                    startValue = variable[i];
                    while (i < transformedData.Length)
                    {
                        endValue = variable[i];
                        transformedData[i++] = endValue - startValue;
                        startValue = endValue;
                    }
                }

                // Add the name transformation
                NumericalVariable result = new NumericalVariable(
                    String.Format(CultureInfo.CurrentCulture, "pdiff({0})", variable.Name),
                    transformedData);

                return result;
            }

            #endregion

            /// <summary>
            /// Calculates the ratio of the moving sum of values for which the reference variable
            /// is positive over the negated moving sum of values for which it is negative.
            /// </summary>
            /// <param name="length">The length of the sub-series to calculate the ratio over.
            /// </param>
            /// <param name="referenceVariable">A <see cref="NumericalVariable"/> whose sign
            /// determines to which sum each value of this variable is added.</param>
            public NumericalVariable GetPositiveToNegativeRatio(int length, NumericalVariable referenceVariable)
            {
                // A length of zero passes this check. The main loop then starts at index -1.
                if (length < 0)
                {
                    throw new ArgumentOutOfRangeException("length");
                }
                if (ReferenceEquals(referenceVariable, null))
                {
                    throw new ArgumentNullException("referenceVariable");
                }
                if (variable.Length != referenceVariable.Length)
                {
                    throw new DimensionMismatchException(
                        DimensionType.Length,
                        "referenceVariable",
                        DimensionType.Length);
                }

                double[] transformedData = new double[variable.Length];
                double upSum = variable.missingValue;
                double downSum = variable.missingValue;
                int lastMissingValueIndex = -1;

                // First values
                for (int i = 0; i < Math.Min(length - 1, variable.Length); i++)
                {
                    transformedData[i] = variable.missingValue;

                    double value = variable[i];
                    if (variable.IsMissing(value))
                    {
                        // Set the column sums to NaN
                        upSum = variable.missingValue;
                        downSum = variable.missingValue;
                        lastMissingValueIndex = i;
                    }
                    else if (variable.IsMissing(upSum))
                    {
                        // The first valid value sorts into the up or down sum by the reference
                        // sign. A zero reference adds it to neither.
                        upSum = downSum = 0;
                        if (referenceVariable[i] > 0)
                        {
                            upSum = value;
                            downSum = 0;
                        }
                        else if (referenceVariable[i] < 0)
                        {
                            upSum = 0;
                            downSum = -value;
                        }
                    }
                    else if (referenceVariable[i] > 0)
                    {
                        upSum += value;
                    }
                    else if (referenceVariable[i] < 0)
                    {
                        downSum -= value;
                    }
                }

                // Loop through ahead of the moving sum length
                for (int i = length - 1; i < variable.Length; i++)
                {
                    // Get the updated value
                    double value = variable[i];
                    if (variable.IsMissing(value))
                    {
                        // Set the column sums to NaN
                        upSum = variable.missingValue;
                        downSum = variable.missingValue;
                        transformedData[i] = upSum;
                        lastMissingValueIndex = i;
                    }
                    else
                    {
                        // Adjust the column sums
                        if (variable.IsMissing(upSum))
                        {
                            upSum = downSum = 0;
                            // On restart after a gap, this classifies by the reference sign, as
                            // the first pass does. A zero reference adds it to neither.
                            if (referenceVariable[i] > 0)
                            {
                                upSum = value;
                            }
                            else if (referenceVariable[i] < 0)
                            {
                                downSum = -value;
                            }
                        }
                        else
                        {
                            if (referenceVariable[i] > 0)
                            {
                                upSum += value;
                            }
                            else if (referenceVariable[i] < 0)
                            {
                                downSum -= value;
                            }
                            if (i > lastMissingValueIndex + length)
                            {
                                value = variable[i - length];
                                if (referenceVariable[i - length] > 0)
                                {
                                    upSum -= value;
                                }
                                else if (referenceVariable[i - length] < 0)
                                {
                                    downSum += value;
                                }
                            }
                        }

                        // Check if moving sum is meaningful
                        if (i < lastMissingValueIndex + length)
                        {
                            transformedData[i] = variable.missingValue;
                        }
                        else
                        {
                            // Ratio of the positive sum to the magnitude of the negative sum. A
                            // window with no negative contributions divides by zero.
                            transformedData[i] = upSum / downSum;
                        }
                    }
                }

                NumericalVariable result = new NumericalVariable(
                    String.Format(CultureInfo.CurrentCulture, "ratio{1}({0})", variable.Name, length),
                    transformedData);

                return result;
            }

            /// <summary>
            /// Calculates an index in the style of the Relative Strength Index
            /// from the moving sums of the values for which the reference variable is positive and negative.
            /// </summary>
            /// <param name="length">The length of the sub-series to calculate the index over.
            /// </param>
            /// <param name="referenceVariable">A <see cref="NumericalVariable"/> whose sign
            /// determines to which sum each value of this variable is added.</param>
            public NumericalVariable GetPositiveToNegativeIndex(int length, NumericalVariable referenceVariable)
            {
                if (length < 0)
                {
                    throw new ArgumentOutOfRangeException("length");
                }
                if (ReferenceEquals(referenceVariable, null))
                {
                    throw new ArgumentNullException("referenceVariable");
                }
                if (variable.Length != referenceVariable.Length)
                {
                    throw new DimensionMismatchException(DimensionType.Length, "referenceVariable", DimensionType.Length);
                }

                double[] transformedData = new double[variable.Length];
                double upSum = variable.missingValue;
                double downSum = variable.missingValue;
                int lastMissingValueIndex = -1;

                // First values
                for (int i = 0; i < Math.Min(length - 1, variable.Length); i++)
                {
                    transformedData[i] = variable.missingValue;

                    double value = variable[i];
                    if (variable.IsMissing(value))
                    {
                        // Set the column sums to NaN
                        upSum = variable.missingValue;
                        downSum = variable.missingValue;
                        lastMissingValueIndex = i;
                    }
                    else if (variable.IsMissing(upSum))
                    {
                        upSum = downSum = 0;
                        if (referenceVariable[i] > 0)
                        {
                            upSum = value;
                            downSum = 0;
                        }
                        else if (referenceVariable[i] < 0)
                        {
                            upSum = 0;
                            downSum = -value;
                        }
                    }
                    else if (referenceVariable[i] > 0)
                    {
                        upSum += value;
                    }
                    else if (referenceVariable[i] < 0)
                    {
                        downSum -= value;
                    }
                }

                // Loop through ahead of the moving sum length
                for (int i = length - 1; i < variable.Length; i++)
                {
                    // Get the updated value
                    double value = variable[i];
                    if (variable.IsMissing(value))
                    {
                        // Set the column sums to NaN
                        upSum = variable.missingValue;
                        downSum = variable.missingValue;
                        transformedData[i] = upSum;
                        lastMissingValueIndex = i;
                    }
                    else
                    {
                        // Adjust the column sums
                        if (variable.IsMissing(upSum))
                        {
                            upSum = downSum = 0;
                            if (referenceVariable[i] > 0)
                            {
                                upSum = value;
                            }
                            else if (referenceVariable[i] < 0)
                            {
                                downSum = -value;
                            }
                        }
                        else
                        {
                            if (referenceVariable[i] > 0)
                            {
                                upSum += value;
                            }
                            else if (referenceVariable[i] < 0)
                            {
                                downSum -= value;
                            }
                            if (i > lastMissingValueIndex + length)
                            {
                                value = variable[i - length];
                                if (referenceVariable[i - length] > 0)
                                {
                                    upSum -= value;
                                }
                                else if (referenceVariable[i - length] < 0)
                                {
                                    downSum += value;
                                }
                            }
                        }

                        // Check if moving sum is meaningful
                        if (i < lastMissingValueIndex + length)
                        {
                            transformedData[i] = variable.missingValue;
                        }
                        else
                        {
                            // 100 - 100/(1+RS), with RS the up/down ratio, maps it to the range 0
                            // to 100. For example, RS = 1 gives 50.
                            transformedData[i] = 100 - 100 / (1 + upSum / downSum);
                        }
                    }
                }

                NumericalVariable result = new NumericalVariable(
                    String.Format(CultureInfo.CurrentCulture, "index{1}({0})", variable.Name, length),
                    transformedData);

                return result;
            }

            /// <summary>
            /// This procedure is used to calculate the reference index, a time series of relative values
            /// to a base period.
            /// </summary>
            /// <param name="baseIndex">The index of the base period.</param>
            /// <param name="indexBaseValue">The value at the base period.</param>
            public NumericalVariable GetReferenceIndex(int baseIndex, double indexBaseValue)
            {
                if (baseIndex < 0 || baseIndex >= variable.Length)
                {
                    throw new ArgumentOutOfRangeException("baseIndex");
                }

                return GetReferenceIndex(baseIndex, baseIndex, indexBaseValue);
            }

            /// <summary>
            /// This procedure is used to calculate the reference index, a time series of relative values
            /// to a base period.
            /// </summary>
            /// <param name="baseStartIndex">The zero-based index of the first period in the base period.</param>
            /// <param name="baseEndIndex">The zero-based index of the last period in the base period.</param>
            /// <param name="indexBaseValue">The value of the sum of the index values over the base period.
            /// </param>
            public NumericalVariable GetReferenceIndex(int baseStartIndex, int baseEndIndex, double indexBaseValue)
            {
                if (baseStartIndex < 0 || baseStartIndex >= variable.Length)
                {
                    throw new ArgumentOutOfRangeException("baseStartIndex");
                }
                if (baseEndIndex < 0 || baseEndIndex >= variable.Length)
                {
                    throw new ArgumentOutOfRangeException("baseEndIndex");
                }
                if (baseStartIndex > baseEndIndex)
                {
                    throw new ArgumentException(Strings.upperLessThanLowerBound);
                }

                double sum = 0;
                for (int i = baseStartIndex; i <= baseEndIndex; i++)
                {
                    sum += variable[i];
                }

                // Scales every value so the base period sums to indexBaseValue. For example, a
                // base value of 50 with indexBaseValue 100 doubles the series.
                double factor = indexBaseValue / sum;
                return NumericalVariable.Multiply(factor, variable);
            }

            /// <summary>
            /// Computes the Box-Cox transform of the variable.
            /// </summary>
            /// <param name="lambda">The transformation parameter.</param>
            /// <returns>The transformed variable.</returns>
            public NumericalVariable GetBoxCoxTransform(double lambda)
            {
                double[] transformedData = new double[variable.Length];

                // Lambda 0 is the limit case of (x^lambda - 1)/lambda, which is ln x. Handling it
                // separately avoids 0/0.
                if (lambda == 0)
                {
                    for (int i = 0; i < variable.Length; i++)
                    {
                        transformedData[i] = Math.Log(variable[i]);
                    }
                }
                else
                {
                    for (int i = 0; i < variable.Length; i++)
                    {
                        transformedData[i] = (Math.Pow(variable[i], lambda) - 1) / lambda;
                    }
                }

                return new NumericalVariable(
                    String.Format(CultureInfo.CurrentCulture, "BoxCox({1})({0})", variable.Name, lambda),
                    transformedData);
            }

            /// <summary>
            /// Computes the Hodrick-Prescott filter of the variable.
            /// </summary>
            /// <param name="smoothingParameter">The smoothing parameter, or the penalty of
            /// acceleration.</param>
            public NumericalVariable ApplyHodrickPrescottFilter(double smoothingParameter)
            {
                int n = variable.Length;

                // Create the coefficient matrix of the linear problem
                BandMatrix a = Matrix.CreateSymmetricBanded(n, 2);
                // These entries form I + lambda*D'D, where D is the second-difference operator.
                // The interior diagonal 1+6*lambda and the bands -4*lambda and lambda come from
                // the stencil 1, -2, 1. The corner entries differ because fewer differences touch
                // the ends.
                a.GetDiagonal().SetValue(6 * smoothingParameter + 1);
                a[0, 0] = a[n - 1, n - 1] = smoothingParameter + 1;
                a[1, 1] = a[n - 2, n - 2] = 5 * smoothingParameter + 1;
                a.GetDiagonal(1).SetValue(-4 * smoothingParameter);
                a[0, 1] = a[n - 1, n - 2] = -2 * smoothingParameter;
                a.GetDiagonal(2).SetValue(smoothingParameter);

                // Solve the linear problem
                Vector result = a.Solve(variable.ToVector());

                // Return the filtered series
                return new NumericalVariable(String.Format("HP({0})", variable.Name), result);
            }
        }
        #endregion

        //========================================================================================
        // .NET Framework methods (overloading)
        //========================================================================================

        #region .NET Framework methods (overloading)

        /// <summary>
        /// Returns a Boolean value showing if the specified value should be interpreted
        /// as missing.
        /// </summary>
        /// <param name="index">The index of the value to check.</param>
        public override bool IsMissing(int index)
        {
            if (index < 0 || index > dataContainer.Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            double currentValue = this[index];

            // Check if both the current value and the missing value point to floating-point NaN
            if (Double.IsNaN(currentValue) && Double.IsNaN((double)MissingValue))
            {
                return true;
            }

            // Otherwise, we need to actually compare them
            return (double)MissingValue == currentValue;
        }


        internal bool IsMissing(double currentValue)
        {
            // Check if both the current value and the missing value point to floating-point NaN
            if (Double.IsNaN(currentValue) && Double.IsNaN((double)MissingValue))
            {
                return true;
            }

            // Otherwise, we need to actually compare them
            return (double)MissingValue == currentValue;
        }


        #endregion

        //========================================================================================
        // Value manipulation
        //========================================================================================

        #region Value manipulation

        /// <summary>
        /// Replaces values in the variable with another value.
        /// </summary>
        /// <param name="oldValue">The value to search for and remove.</param>
        /// <param name="newValue">The value to insert at the location where the original value
        /// was found.</param>
        /// <remarks>
        /// <para>
        /// If the old value is a floating-point NaN, it is considered equal to all other floating-point
        /// NaNs.
        /// </para>
        /// </remarks>
        public void ReplaceValues(double oldValue, double newValue)
        {
            // Equals treats NaN as equal to NaN, so replacing NaN with NaN returns early.
            if (oldValue.Equals(newValue))
            {
                return;
            }

            bool changed = false;

            if (Double.IsNaN(oldValue))
            {
                for (int i = 0; i < Length; i++)
                {
                    if (Double.IsNaN(this[i]))
                    {
                        // Reads and writes through the filtered indexer, so both use the same
                        // position.
                        this[i] = newValue;
                        changed = true;
                    }
                }
            }
            else
            {
                for (int i = 0; i < Length; i++)
                {
                    if (this[i] == oldValue)
                    {
                        this[i] = newValue;
                        changed = true;
                    }
                }
            }

            if (changed)
            {
                ResetCalculations();
            }
        }


        /// <summary>
        /// Processes missing values in the variable.
        /// </summary>
        /// <param name="action">A value that indicates what action should be taken when
        /// missing values are found.</param>
        [Obsolete("Use the ProcessMissingValues method instead.")]
        public void ReplaceMissingValues(MissingValueAction action)
        {
            ReplaceMissingValues(action, 0);
        }

        /// <summary>
        /// Processes missing values in the variable.
        /// </summary>
        /// <param name="action">A value that indicates what action should be taken when
        /// missing values are found.</param>
        /// <param name="replacementValue">The value used to replace missing values.</param>
        [Obsolete("Use the ProcessMissingValues method instead.")]
        public void ReplaceMissingValues(MissingValueAction action, double replacementValue)
        {
            ProcessMissingValues(action, replacementValue);
        }

        /// <summary>
        /// Processes missing values in the variable.
        /// </summary>
        /// <param name="action">A value that indicates what action should be taken when
        /// missing values are found.</param>
        /// <remarks>
        /// <para>
        /// A number of series analysis tools require that there are no missing values in the series.
        /// This method provides possibilities of processing missing values.
        /// </para>
        /// </remarks>
        public void ProcessMissingValues(MissingValueAction action)
        {
            ProcessMissingValues(action, 0);
        }

        /// <summary>
        /// Processes missing values in the variable.
        /// </summary>
        /// <param name="action">A value that indicates what action should be taken when
        /// missing values are found.</param>
        /// <param name="replacementValue">The value used to replace missing values.</param>
        public void ProcessMissingValues(MissingValueAction action, double replacementValue)
        {
            bool changed = false;

            switch (action)
            {
                case MissingValueAction.ReplaceWithValue:
                    for (int i = 0; i < dataContainer.Count; i++)
                    {
                        double missingValue = this[i];

                        if (IsMissing(missingValue))
                        {
                            dataContainer.Insert(replacementValue, i);
                            changed = true;
                        }
                    }
                    break;

                // Fail only checks. The data is never changed, so no reset is needed.
                case MissingValueAction.Fail:
                    for (int i = 0; i < dataContainer.Count; i++)
                    {
                        double missingValue = this[i];
                        if (IsMissing(missingValue))
                        {
                            throw new MissingValueException();
                        }
                    }
                    break;

                case MissingValueAction.ReplaceWithPrevious:
                    double lastValue = replacementValue;
                    for (int i = 0; i < dataContainer.Count; i++)
                    {
                        double currentValue = this[i];
                        // Forward fill. Leading missing values take replacementValue because no
                        // earlier valid value exists. For example, NaN, 3, NaN with replacement 0
                        // gives 0, 3, 3.
                        if (IsMissing(currentValue))
                        {
                            dataContainer.Insert(lastValue, i);
                            changed = true;
                        }
                        else
                        {
                            lastValue = currentValue;
                        }
                    }
                    break;

                case MissingValueAction.ReplaceWithNext:
                    double nextValue = replacementValue;
                    // Backward fill, walking from the end. Trailing missing values take
                    // replacementValue.
                    for (int i = dataContainer.Count - 1; i >= 0; i--)
                    {
                        double currentValue = this[i];
                        if (IsMissing(currentValue))
                        {
                            dataContainer.Insert(nextValue, i);
                            changed = true;
                        }
                        else
                        {
                            nextValue = currentValue;
                        }
                    }
                    break;

                case MissingValueAction.Default:
                    // Default removes missing values and compacts the container, so the length
                    // shrinks and earlier indexes no longer match.
                    double[] cleanData = new double[dataContainer.Count];
                    int m = 0;
                    for (int i = 0; i < dataContainer.Count; i++)
                    {
                        double value = this[i];
                        if (!IsMissing(value))
                        {
                            cleanData[m++] = value;
                        }
                        else
                        {
                            changed = true;
                        }
                    }
                    dataContainer = new ValueList<double>(m, cleanData);
                    break;

                case MissingValueAction.Ignore:
                    break;

                default:
                    throw new ArgumentOutOfRangeException("action");
            }

            if (changed)
            {
                ResetCalculations();
            }
        }


        /// <summary>
        /// Clones this variable, copying the values that are visible through its filter.
        /// </summary>
        /// <include file='Statistics/NumVar.xml' path='numVarMemberRemarks/longDescriptionList[@name="Cloning"]'/>
        public override Variable Clone()
        {
            // Only filtered values are copied into a new container, so the clone has no filter and
            // is independent of the source.
            return new NumericalVariable(this, new ValueList<double>(dataContainer.ToArray(Filter)));
        }

        /// <summary>
        /// Creates a view of the variable that shows only the values selected by the specified
        /// filter.
        /// </summary>
        /// <param name="filter">A filter that specifies which values in the created view
        /// are visible.</param>
        public override Variable CreateView(Filter filter)
        {
            if (ReferenceEquals(filter, null))
            {
                throw new ArgumentNullException("filter");
            }

            // A view of a view keeps both filters, so it sees only rows that pass both.
            if (!ReferenceEquals(this.Filter, null))
            {
                filter = Filter.Intersection(filter, this.Filter);
            }

            // The view shares the same container. Writes through either variable show in both, but
            // the cached statistics do not.
            NumericalVariable view = new NumericalVariable(this, dataContainer);
            view.Filter = filter;
            return view;
        }

        /// <summary>
        /// Copies the contents of this variable to the specified array.
        /// </summary>
        /// <param name="array">The array to copy to.</param>
        /// <param name="index">The index at which point to start copying.</param>
        public void CopyTo(double[] array, int index)
        {
            if (ReferenceEquals(array, null))
            {
                throw new ArgumentNullException("array");
            }
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            if (index + Length > array.Length)
            {
                throw new ArgumentException(Strings.cpyNoSpace);
            }

            for (int i = 0; i < Length; i++)
            {
                array[index + i] = this[i];
            }
        }

        /// <summary>
        /// Copies the contents of this variable to the specified vector.
        /// </summary>
        /// <param name="vector">The vector to copy to.</param>
        public void CopyTo(Vector vector)
        {
            if (ReferenceEquals(vector, null))
            {
                throw new ArgumentNullException("vector");
            }
            if (vector.Length < Length)
            {
                throw new DimensionMismatchException();
            }

            for (int i = 0; i < Length; i++)
            {
                vector[i] = this[i];
            }
        }

        /// <summary>
        /// Copies the contents of this variable to the specified array.
        /// </summary>
        /// <param name="destination">The array to copy to.</param>
        public void CopyTo(double[] destination)
        {
            if (ReferenceEquals(destination, null))
            {
                throw new ArgumentNullException("destination");
            }
            if (destination.Length < Length)
            {
                throw Vector.ArrayTooSmallException("destination");
            }

            for (int i = 0; i < Length; i++)
            {
                destination[i] = this[i];
            }
        }

        // Enumerates the values that are visible through the filter.
        private IEnumerator<double> GetFilteredEnumerator()
        {
            foreach (var index in Filter)
            {
                double dataValue = dataContainer[index];
                yield return dataValue;
            }
        }

        /// <summary>
        /// Returns an enumerator that iterates through the variable's values.
        /// </summary>
        public override IEnumerator GetEnumerator()
        {
            if (ReferenceEquals(Filter, null))
            {
                return dataContainer.GetEnumerator();
            }

            return GetFilteredEnumerator();
        }

        IEnumerator<double> IEnumerable<double>.GetEnumerator()
        {
            if (ReferenceEquals(Filter, null))
            {
                return dataContainer.GetEnumerator();
            }

            return GetFilteredEnumerator();
        }

        #endregion

        //========================================================================================
        // Conversions
        //========================================================================================

        #region Conversions

        /// <summary>
        /// Gets the value at the the specified index in this variable's data container,
        /// ignoring the filter.
        /// </summary>
        /// <param name="index">The index of the value to get.</param>
        /// <returns>The value at the specified index.</returns>
        public override object GetValueUnfiltered(int index)
        {
            return dataContainer[index];
        }


        /// <summary>
        /// Sets the value at the the specified index in this variable's data container,
        /// ignoring the filter.
        /// </summary>
        /// <param name="value">The new value.</param>
        /// <param name="index">The index of the value to set.</param>
        public override void SetValueUnfiltered(object value, int index)
        {
            dataContainer[index] = (double)value;
        }

        /// <summary>
        /// Converts the observations of this variable to a vector.
        /// </summary>
        public DenseVector ToVector()
        {
            // ToArray already returns a new array, so the vector can take it without copying
            // again.
            return Vector.Create((double[])ToArray(), true);
        }

        /// <summary>
        /// Returns the values of this variable as an array.
        /// </summary>
        public override Array ToArray()
        {
            if (ReferenceEquals(Filter, null))
            {
                return dataContainer.ToArray();
            }

            double[] data = new double[Length];
            for (int i = 0; i < Length; i++)
            {
                data[i] = dataContainer[Filter[i]];
            }

            return data;
        }

        /// <summary>
        /// Converts this variable to a <see cref="CategoricalVariable"/>.
        /// </summary>
        public override CategoricalVariable ToCategoricalVariable()
        {
            // Uses the whole container and ignores the filter.
            return new CategoricalVariable(Name, dataContainer.ToArray());
        }


        /// <summary>
        /// Converts this variable to a <see cref="CategoricalVariable"/>.
        /// </summary>
        /// <param name="scale">The scale that maps the values to categories.</param>
        public CategoricalVariable ToCategoricalVariable(NumericalScale scale)
        {
            if (ReferenceEquals(scale, null))
            {
                throw new ArgumentNullException("scale");
            }

            return new CategoricalVariable(scale, scale.Map(dataContainer));
        }


        #endregion

        /// <include file='Statistics/NumVar.xml' path='numVarMemberRemarks/longDescriptionList[@name="IComparable"]'/>
        public override int Compare(int x, int y)
        {
            // Compare uses unfiltered container positions. Missing values order before everything
            // else.
            double xvalue = dataContainer[x];
            double yvalue = dataContainer[y];

            if (IsMissing(xvalue))
            {
                // Two missing values compare equal.
                return IsMissing(yvalue) ? 0 : -1;
            }

            if (IsMissing(yvalue))
            {
                return 1;
            }

            if (xvalue < yvalue)
            {
                return (-1);
            }
            if (xvalue == yvalue)
            {
                return (0);
            }
            return (1);
        }


        /// <summary>
        /// Returns the number of missing values of this variable.
        /// </summary>
        public override int CountMissing
        {
            get
            {
                UpdateMeanVar();
                // Length includes missing entries and n counts only valid ones, so their
                // difference is the missing count.
                return Length - n;
            }
        }

        #region Descriptive properties

        /// <summary>
        /// Gets the number of non-missing values of this variable.
        /// </summary>
        public override int CountValid
        {
            get
            {
                UpdateMeanVar();
                return n;
            }
        }

        /// <summary>
        /// Returns a Boolean value showing if <see cref="Sort"/> can be called on this variable.
        /// </summary>
        public override bool IsSortable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the sum of the values in the variable.
        /// </summary>
        public double Sum
        {
            get
            {
                UpdateMeanVar();
                return sum;
            }
        }

        /// <summary>
        /// Returns the difference between the maximum and minimum.
        /// </summary>
        public double Range
        {
            get
            {
                UpdateMeanVar();
                return max - min;
            }
        }

        /// <summary>
        /// Returns the maximum of the values in the variable.
        /// </summary>
        public double Maximum
        {
            get
            {
                UpdateMeanVar();
                return max;
            }
        }

        /// <summary>
        /// Returns the minimum of the values in the variable.
        /// </summary>
        public double Minimum
        {
            get
            {
                UpdateMeanVar();
                return min;
            }
        }

        /// <summary>
        /// Gets the sum of squares of the values in the variable.
        /// </summary>
        public double SumOfSquares
        {
            get
            {
                UpdateMeanVar();
                return sumOfSquares;
            }
        }

        #endregion

        /// <summary>
        /// Gets or sets the value to be interpreted as missing. The default is floating-point NaN, denoted
        /// <see cref="double.NaN"/>.
        /// </summary>
        public override object MissingValue
        {
            get
            {
                return missingValue;
            }
            set
            {
                // Object.Equals compares the boxed value with its type. A value of another numeric
                // type resets the statistics even when numerically equal.
                if (!Object.Equals(missingValue, value))
                {
                    ResetCalculations();
                }
                missingValue = Convert.ToDouble(value, CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Gets the element at the specified index in the variable.
        /// </summary>
        /// <param name="index">The zero-based index of the element to get or set.</param>
        /// <returns>The element at the specified index.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="index"/> is less than zero, or larger than the number of values in the data set.
        /// </exception>
        public double this[int index]
        {
            get
            {
                if (index < 0 || index >= Length)
                {
                    throw new ArgumentOutOfRangeException("index");
                }

                if (!ReferenceEquals(Filter, null))
                {
                    // Callers index into the filtered view. The filter maps that position to the
                    // underlying container index.
                    index = Filter[index];
                }

                return dataContainer[index];
            }
            set
            {
                if (index < 0 || index >= Length)
                {
                    throw new ArgumentOutOfRangeException("index");
                }

                if (!ReferenceEquals(Filter, null))
                {
                    index = Filter[index];
                }
                
                // Writes through the filter into the shared container. Other views of the same
                // data are not reset.
                dataContainer.Insert(value, index);
                ResetCalculations();
            }
        }

        /// <summary>
        /// Gets the number of unfiltered values in this variable.
        /// </summary>
        public override int UnfilteredLength
        {
            get
            {
                return dataContainer.Count;
            }
        }

        /// <summary>
        /// Resets the internal variables used to store calculated properties.
        /// </summary>
        protected override void ResetCalculations()
        {
            base.ResetCalculations();

            calculations = CalculationFlags.None;
        }

        //========================================================================================

        #region PopulationUpdate helpers

        // Update the count, sum, sum of squares, range, mean and population variance of the variable.
        private void UpdateMeanVar()
        {
            // The FirstPass statistics are computed together in one pass, so one flag test covers
            // them all. Any change to the values must clear the flags through ResetCalculations,
            // or stale statistics are returned.
            if ((calculations & CalculationFlags.FirstPass) == CalculationFlags.FirstPass)
            {
                return;
            }

            // Start min and max at opposite infinities so the first valid value replaces both.
            // When n stays zero they are set back to NaN below.
            min = double.PositiveInfinity;
            max = double.NegativeInfinity;
            sum = 0;
            sumOfSquares = 0;
            n = 0;
            variance = double.NaN;
            mean = double.NaN;

            // previousMean holds the running mean before the current value is added. The
            // recurrence needs both the old and the new mean.
            double previousMean = 0;
            for (int i = 0; i < Length; i++)
            {
                double x = this[i];
                if (!IsMissing(x))
                {
                    n++;
                    if (x < min)
                    {
                        min = x;
                    }
                    if (x > max)
                    {
                        max = x;
                    }
                    sum += x;
                    double squared = x * x;
                    sumOfSquares += squared;

                    // This is a running (Welford-style) update of the mean and population
                    // variance. It avoids the cancellation of sumOfSquares/n - mean^2. For
                    // example, values 2, 4, 6 give means 2, 3, 4 and population variances 0, 1,
                    // 8/3.
                    switch (n)
                    {
                        case 1:
                            mean = x;
                            // With a single value the population variance is zero.
                            variance = 0;
                            break;
                        case 2:
                            mean = (x + previousMean) * 0.5;
                            // For two values, mean m = (a+b)/2 and variance 0.5*(b-a)*(b-m) =
                            // ((b-a)/2)^2, the population variance.
                            variance = 0.5 * (x - previousMean) * (x - mean);
                            break;
                        default:
                            // fact is 1/n. mean_n = x/n + (n-1)/n * mean_(n-1), and var_n =
                            // (x-mean_(n-1))(x-mean_n)/n + (n-1)/n * var_(n-1).
                            double fact = 1.0 / (double)n;
                            mean = fact * x + (1 - fact) * previousMean;
                            variance = fact * (x - previousMean) * (x - mean) + (1 - fact) * variance;
                            break;
                    }
                    previousMean = mean;
                }
            }
            if (n == 0)
            {
                min = double.NaN;
                max = double.NaN;
                mean = double.NaN;
                variance = double.NaN;
            }

            // Rounding in the recurrence can leave a tiny negative variance. Clamping to zero
            // keeps Math.Sqrt from returning NaN for constant data.
            variance = Math.Max(variance, 0);
            // Assignment rather than |= also drops the SkewKurtosis and MedianStatistics bits.
            // Those depend on the values just scanned and must be recomputed.
            calculations = CalculationFlags.FirstPass;
        }

        // Update the kurtosis and skewness.
        private void UpdateKurtSkew()
        {
            if ((calculations & CalculationFlags.SkewKurtosis) == CalculationFlags.SkewKurtosis)
            {
                return;
            }

            // Skewness and kurtosis need the mean and variance from the first pass. They are
            // central moments around that mean.
            if ((calculations & CalculationFlags.FirstPass) != CalculationFlags.FirstPass)
                UpdateMeanVar();

            double m4 = 0, m3 = 0, m2 = 0;

            for (int i = 0; i < Length; i++)
            {
                double intialValue = this[i];

                // Filter for missing values
                if (!IsMissing(intialValue))
                {
                    // Accumulate the central moments m2, m3 and m4 over valid values only. This is
                    // a second pass after the mean is known.
                    double adjustedValue = intialValue - mean;
                    double adjustedSquared = adjustedValue * adjustedValue;

                    m2 += adjustedSquared;
                    m3 += adjustedValue * adjustedSquared;
                    m4 += adjustedSquared * adjustedSquared;
                }
            }

            double localVariance = m2;
            // Population excess kurtosis: (m4/n)/variance^2 - 3. The variance here is the
            // population variance from UpdateMeanVar.
            kurtosis = m4 / (variance * variance) / n - 3;
            // Population skewness (m3/n)/(m2/n)^1.5, rearranged as m3/m2*sqrt(n/m2). Constant data
            // gives m2 = 0 and a NaN or infinite result.
            skewness = m3 / localVariance * Math.Sqrt(n / localVariance);

            calculations |= CalculationFlags.SkewKurtosis;
        }

        // Update the median and median absolute deviation from the median.
        void UpdateMedianVar()
        {
            if ((calculations & CalculationFlags.MedianStatistics) == CalculationFlags.MedianStatistics)
            {
                return;
            }

            // Median statistics work on the sorted valid values. Missing entries are removed
            // before sorting so they cannot land in the middle.
            double[] valuesWithoutMissing = GetValuesWithoutMissing();
            Array.Sort(valuesWithoutMissing);

            int minIdx = 0;
            int maxIdx = valuesWithoutMissing.Length - 1;
            // n2 is the index of the median for odd counts, and of the lower middle element for
            // even counts. For example, length 5 gives 2 and length 4 gives 1.
            int n2 = ((valuesWithoutMissing.Length) - 1) / 2;

            // Contains an odd number of elements
            if ((valuesWithoutMissing.Length & 1) == 1)
            {
                median = valuesWithoutMissing[n2];

                // Two pointers start at both ends and move inward n2 times. Each step drops
                // whichever end lies farther from the median. What remains bounds the n2+1 closest
                // deviations.
                for (int cnt = 0; cnt < n2; cnt++)
                {
                    // The sum (lo - median) + (hi - median) is negative exactly when the low end
                    // is farther from the median than the high end.
                    if (valuesWithoutMissing[minIdx] - median + (valuesWithoutMissing[maxIdx] - median) < 0)
                        minIdx++;
                    else
                        maxIdx--;
                }

                // After the walk, the farther of the two remaining ends gives the median absolute
                // deviation. For example, sorted 1, 2, 3, 4, 100 with median 3 gives MAD 1.
                if (valuesWithoutMissing[minIdx] -
                    median + (valuesWithoutMissing[maxIdx] - median) < 0)
                {
                    medianAbsoluteDeviation = median - valuesWithoutMissing[minIdx];
                }
                else
                {
                    medianAbsoluteDeviation = valuesWithoutMissing[maxIdx] - median;
                }
            }
            // Contains an even number of values
            else
            {
                // For an even count the median is the mean of the two middle values. For example,
                // 1, 2, 3, 4 gives 2.5.
                median = (valuesWithoutMissing[valuesWithoutMissing.Length / 2] + valuesWithoutMissing[(valuesWithoutMissing.Length / 2) - 1]) / 2;
                // A second pair of pointers grows outward from the middle while the outer pair
                // shrinks. Comparing the two pairs gives the average of the two middle absolute
                // deviations.
                int minIdx2 = n2;
                int maxIdx2 = n2 + 1;

                for (int cnt = 0; cnt < n2; cnt++)
                {
                    if (valuesWithoutMissing[minIdx] - median + (valuesWithoutMissing[maxIdx] - median) < 0)
                        minIdx++;
                    else
                        maxIdx--;

                    if (valuesWithoutMissing[minIdx2] - median + (valuesWithoutMissing[maxIdx2] - median) < 0)
                        maxIdx2++;
                    else
                        minIdx2--;
                }
                // The three cases handle whether the middle deviations both fall below the median,
                // both above, or one on each side. Each case averages the two deviations that
                // straddle the midpoint.
                if (minIdx < minIdx2)
                {
                    medianAbsoluteDeviation = median - 0.5 *
                        (valuesWithoutMissing[minIdx] + valuesWithoutMissing[minIdx2]);
                }
                else if (maxIdx2 < maxIdx)
                {
                    medianAbsoluteDeviation = 0.5 * (valuesWithoutMissing[maxIdx] +
                        valuesWithoutMissing[maxIdx2]) - median;
                }
                else
                {
                    medianAbsoluteDeviation = 0.5 * (valuesWithoutMissing[maxIdx] - valuesWithoutMissing[minIdx]);
                }
            }

            // Setting all three median bits marks the Median, MAD and Quartiles group as current.
            // Any ResetCalculations clears them.
            calculations |= CalculationFlags.MedianStatistics;
        }

        #endregion

        //========================================================================================
        // Utilities
        //========================================================================================

        #region Utilities

        static DenseVector SetInfinity(DenseVector vector, double value)
        {
            // Finite values and NaNs are left unchanged. Only plus or minus infinity is replaced.
            for (int i = 0; i < vector.Length; i++)
            {
                if (Double.IsInfinity(vector.GetValue(i)))
                    vector.SetValue(value, i);
            }
            return vector;
        }

        #endregion

        //========================================================================================
        // Filtering
        //========================================================================================

        #region Filtering

        /// <summary>
        /// Splits this variable into views according to the categories of the specified variable.
        /// </summary>
        /// <param name="groupingVariable">The variable whose categories define the groups.</param>
        /// <returns>An array containing a view of this variable for each category.</returns>
        public NumericalVariable[] GroupBy(CategoricalVariable groupingVariable)
        {
            if (ReferenceEquals(groupingVariable, null))
                throw new ArgumentNullException("groupingVariable");

            if (this.Length != groupingVariable.Length)
                throw new DimensionMismatchException(DimensionType.Length, "groupingVariable", DimensionType.Length);

            NumericalVariable[] retval = new NumericalVariable[groupingVariable.Scale.Count];

            for (int i = 0; i < retval.Length; i++)
            {
                // Each group is a filtered view over this variable's container, not a copy. Each
                // inherits this variable's filter.
                retval[i] = (NumericalVariable)this.CreateView(groupingVariable.Filters.EqualTo(groupingVariable.Scale[i]));
                retval[i].Name = String.Format("{0}({1}={2})", this.Name, groupingVariable.Name, groupingVariable.Scale[i]);
            }

            return retval;
        }

        #region Filtering functions

        /// <summary>Provides methods for retrieving filtered views of a numerical variable.</summary>
        public NumericalFilters Filters
        {
            get
            {
                return new NumericalFilters(this);
            }
        }

        /// <summary>
        /// Provides methods for calculating filtered views.
        /// </summary>
        public partial struct NumericalFilters
        {
            NumericalVariable variable;

            internal NumericalFilters(NumericalVariable variable)
            {
                this.variable = variable;
            }
        }

        #endregion

        #endregion

        #region IList & ICollection

        /// <summary>Retrieves the index of a specified value within the <see cref="IList{T}"/>.</summary>
        /// <param name="item">The <see cref="Double"/> value to locate in the <see cref="IList{T}"/>.</param>
        /// <returns>The index of <i>value</i> if found in the list; otherwise, -1.</returns>
        public int IndexOf(double item)
        {
            // Returns a position within the filtered view.
            return dataContainer.IndexOf(item, Filter);
        }

        /// <summary>
        /// Inserts a new double value in the <see cref="NumericalVariable"/>s list of double values at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which <i>item</i> should be inserted.</param>
        /// <param name="item">The value to insert.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <i>index</i> is not a valid index in the list.
        /// </exception>
        public void Insert(int index, double item)
        {
            if (!CanAddRemove)
            {
                throw AddRemoveException();
            }

            // Index equal to Count is allowed, which appends at the end.
            if (index < 0 || index > dataContainer.Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            // The (index, item) order calls the list insertion, not the value-overwriting (value,
            // index) overload used elsewhere.
            dataContainer.Insert(index, item);
            ResetCalculations();
        }

        /// <summary>
        /// Adds a double value to the end of this variable's list of double values.
        /// </summary>
        /// <param name="item">The value to be added to the end of the list.</param>
        /// <exception cref="NotSupportedException">
        /// This variable does not support dynamic addition and removal of values.
        /// </exception>
        public void Add(double item)
        {
            if (!CanAddRemove)
            {
                throw AddRemoveException();
            }

            dataContainer.Add(item);
            ResetCalculations();
        }

        /// <summary>
        /// Determines whether this variable contains a specific numerical value
        /// </summary>
        /// <param name="item">The <see cref="Double"/> value to locate in the 
        /// <see cref="IList{T}"/>.</param>
        public bool Contains(double item)
        {
            // Searches the whole container, including values hidden by the filter.
            return dataContainer.Contains(item);
        }

        int ICollection<double>.Count
        {
            get { return Length; }
        }

        bool ICollection<double>.IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Removes the first occurrence of a specific value from this variable's list of
        /// numerical values.
        /// </summary>
        /// <param name="item">The <see cref="Double"/> value to remove.</param>
        public bool Remove(double item)
        {
            if (!CanAddRemove)
            {
                throw AddRemoveException();
            }
            bool result = dataContainer.Remove(item);
            if (result)
            {
                ResetCalculations();
            }
            return result;
        }

        /// <summary>
        /// Removes all occurrences of the specified floating-point value
        /// from the variable
        /// </summary>
        /// <param name="value">The value to look for and remove.</param>
        public int RemoveAll(double value)
        {
            if (!CanAddRemove)
            {
                throw AddRemoveException();
            }
            int result = dataContainer.RemoveAll(value);
            if (result > 0)
            {
                ResetCalculations();
            }
            return result;
        }

        #endregion

        #region IList<double> Members

        /// <summary>
        /// Removes the value at the specified index from this variable's list of values.
        /// </summary>
        /// <param name="index">The zero-based index of the floating-point value to remove.</param>
        /// <exception cref="NotSupportedException">
        /// This variable does not support dynamic addition and removal of values.
        /// </exception>
        public override void RemoveAt(int index)
        {
            if (!CanAddRemove)
            {
                throw AddRemoveException();
            }
            if (index < 0 || index >= dataContainer.Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            dataContainer.RemoveAt(index);
            ResetCalculations();
        }

        /// <summary>
        /// Removes all values from this variable's list of values.
        /// </summary>
        /// <exception cref="NotSupportedException">
        /// This variable does not support dynamic addition and removal of values.
        /// </exception>
        public override void Clear()
        {
            if (!CanAddRemove)
            {
                throw AddRemoveException();
            }
            dataContainer.Clear();
            ResetCalculations();
        }

        /// <summary>
        /// Inserts a value into the variable.
        /// </summary>
        /// <param name="index">Index of where to add the value in the variable.</param>
        /// <param name="value">The value to insert.</param>
        /// <remarks>
        /// The value is attempted parsed. If parsing is not successful, a missing value
        /// is inserted.
        /// </remarks>
        public override void Insert(int index, object value)
        {
            double doubleValue;
            string strValue = value as string;

            if (strValue != null)
            {
                // Parses with the current culture. Unparseable text becomes NaN, which counts as
                // missing under the default missing value.
                if (!double.TryParse(strValue, out doubleValue))
                {
                    doubleValue = double.NaN;
                }
            }
            else
            {
                // Non-string values go through Convert, which throws for types that cannot convert
                // to double.
                doubleValue = Convert.ToDouble(value, CultureInfo.CurrentCulture);
            }

            Insert(index, doubleValue);
        }

        #endregion
    }
}
