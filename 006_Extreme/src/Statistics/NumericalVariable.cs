using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Data;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Statistics
{
    /// <summary>
    /// Represents a numerical variable (dependent variable) in
    /// a statistical model and serves as its data container.
    /// </summary>
    /// <remarks>
    /// The NumericalVariable class is used to represent
    /// any type of numerical variable, such as heights,
    /// weights, prices, sales, test results, skewness, kurtosis,
    /// and elasticity, for example. It stores its observations (sample values)
    /// in a double-precision floating point vector, and provides a
    /// number of methods for modifying and processing the data,
    /// and for calculating descriptive statistics.
    /// </remarks>
    public sealed class NumericalVariable : Variable, IList<double>
    {
        /// <summary>
        /// Number of non-missing observations, set by CalculateBasicStatistics. It is valid only
        /// while the BasicStatistics flags are set.
        /// </summary>
        private int count;

        /// <summary>
        /// The cached statistics below are valid only for the flags set in availableStatistics. NaN
        /// is just their starting value; the flags decide whether they are current.
        /// </summary>
        private double sum = double.NaN;
        private double sumOfSquares = double.NaN;

        private double mean = double.NaN;
        private double populationVariance = double.NaN;

        private double minimum = double.NaN;
        private double maximum = double.NaN;

        private double populationSkewness = double.NaN;
        private double populationKurtosis = double.NaN;

        private double median = double.NaN;
        private double medianAbsoluteDeviation = double.NaN;


        /// <summary>
        /// Each statistic is cached after it has been calculated the first time.
        /// </summary>
        /// <remarks>
        /// We keep track of which statistics has been calculated by
        /// means of the following enum.
        /// </remarks>
        [Flags]
        private enum AvailableStatistics
        {
            None = 0,
            Mean = 1,
            Variance = 2,
            StandardDeviation = 4,
            Skewness = 8,
            Kurtosis = 16,
            Minimum = 32,
            Maximum = 64,
            Range = 128, // Range = Maximum - Minimum
            CoefficientOfVariation = 256,
            NumberOfObservations = 512,
            BasicStatistics = NumberOfObservations | Variance | Mean | Minimum | Maximum | Range | StandardDeviation | CoefficientOfVariation,
            HigherOrderStatistics = Skewness | Kurtosis,
            MeanConfidenceInterval = 1024,
            VarianceConfidenceInterval = 2048,
            Median = 4096,
            MedianOfDeviationFromMedian = 8192,
            ScaleEstimate = 16384,
            MedianStatistics = Median | MedianOfDeviationFromMedian | ScaleEstimate,
            All = BasicStatistics | HigherOrderStatistics | MeanConfidenceInterval | VarianceConfidenceInterval | Median | MedianOfDeviationFromMedian | ScaleEstimate
        }

        private AvailableStatistics availableStatistics;

        /// <summary>
        /// Any value equal to this counts as missing. When it is NaN, every NaN counts as missing,
        /// because NaN never compares equal to itself.
        /// </summary>
        internal double missingValue = double.NaN;
        internal DataVector<double> data;

        /* Constructors
         * ------------  */

        private NumericalVariable(NumericalVariable variable, DataVector<double> data)
            : base(variable.Name)
        {
            this.data = data;
            this.missingValue = variable.missingValue;
            this.Aggregator = variable.Aggregator;
        }

        internal NumericalVariable(string name, DataVector<double> data)
            : base(name)
        {
            this.data = data;
        }

        /// <summary>
        /// Creates a new numerical variable with data from a
        /// data column and a specified name.
        /// </summary>
        /// <param name="name">A string that represents the name of the variable.</param>
        /// <param name="column">The data column.</param>
        /// <param name="provider">An <see cref="System.IFormatProvider"/> that supplies culture-specific formatting information about the column data.</param>
        /// <remarks>
        /// The constructor attempts to convert the data in the column
        /// to double precision values. The default missing value is NaN.
        /// </remarks>
        public NumericalVariable(string name, DataColumn column, IFormatProvider provider)
            : base(name)
        {
            if (column == null) ThrowException.ArgumentNull("column");

            // One slot per table row. Null cells become NaN, so they are treated as missing only
            // while MissingValue is NaN.
            var table = column.Table;
            data = new DataVector<double>(table.Rows.Count);

            int count = 0;
            foreach (DataRow row in table.Rows)
            {
                if (row.IsNull(column))
                    data.SetValue(double.NaN, count++);
                else data.SetValue(Convert.ToDouble(row[column], provider), count++);
            }
        }

        /// <summary>
        /// Creates a new numerical variable with data from a
        /// data column and a specified name.
        /// </summary>
        /// <param name="name">A string that represents the name of the variable.</param>
        /// <param name="column">The data column.</param>
        /// <remarks>
        /// The constructor attempts to convert the data in the column
        /// to double precision values. The default missing value is NaN.
        /// </remarks>
        public NumericalVariable(string name, DataColumn column)
            : this(name, column, CultureInfo.CurrentCulture) { }

        /// <summary>
        /// Creates a numerical variable with the data from a specified
        /// data column.
        /// </summary>
        /// <param name="column">A column of a data table.</param>
        /// <remarks>
        /// The constructor attempts to convert the data in the column
        /// to double precision values. The default missing value is NaN.
        /// </remarks>
        public NumericalVariable(DataColumn column)
            : this(column == null ? null : column.Caption, column, CultureInfo.CurrentCulture) { }

        /// <summary>
        /// Creates an unnamed variable with the values from 
        /// the specified list.
        /// </summary>
        /// <param name="dataArray">A vector with the observed data values.</param>
        public NumericalVariable(double[] dataArray)
            : this(null, new GeneralVector(dataArray)) { }

        /// <summary>
        /// Creates an unnamed variable with the values from the
        /// specified vector.
        /// </summary>
        /// <param name="dataVector">A vector with the observed data values.</param>
        public NumericalVariable(Vector dataVector)
            : this(null, dataVector) { }

        /// <summary>
        /// Creates a variable with the values from the specified list.
        /// </summary>
        /// <param name="name">The name of the variable.</param>
        /// <param name="dataArray">A vector with the observed data values.</param>
        public NumericalVariable(string name, double[] dataArray)
            : this(name, new GeneralVector(dataArray))
        {
            if (dataArray == null) ThrowException.ArgumentNull("dataArray");
            this.data = new DataVector<double>(dataArray);
        }

        /// <summary>
        /// Creates a variable with the values from the specified vector.
        /// </summary>
        /// <param name="name">The name of the variable.</param>
        /// <param name="dataVector">A vector with the observed data values.</param>
        public NumericalVariable(string name, Vector dataVector)
            : base(name)
        {
            if (dataVector == null) ThrowException.ArgumentNull("dataVector");
            // Copies the components, so later changes to the vector do not reach this variable.
            this.data = new DataVector<double>(dataVector.GetComponents());
        }

        /* Properties
         * ---------- */

        /// <summary>
        /// Gets or sets the value interpreted as missing data.
        /// </summary>
        /// <value>The value interpreted as a missing value. The default is NaN.</value>
        /// <remarks>
        /// The value interpreted as missing data can be any value that can be
        /// compared to values stored in the variable.
        /// </remarks>
        public override object MissingValue
        {
            get
            {
                return missingValue;
            }
            set
            {
                // Cached statistics depend on which values count as missing, so a change of
                // missing value drops them. The comparison boxes the double, so a NaN compared
                // with a NaN counts as unchanged.
                if (!Object.Equals(this.missingValue, value))
                    ResetCalculations();

                missingValue = Convert.ToDouble(value,
                    CultureInfo.CurrentCulture);
            }
        }

        protected override int UnfilteredLength
        {
            get { return data.Length; }
        }


        /* Overridden methods (for internal use)
         * -------------------------------------  */

        private double[] GetNonMissingValues()
        {
            // Sorted copies for medians and percentiles start from this array, which holds only
            // non-missing values, in filtered order.
            return (double[])CreateView(Filters.NotMissing()).ToArray();
        }

        /// <summary>
        /// Must be called after every change to the values or to the missing value, otherwise the
        /// cached statistics come from stale data.
        /// </summary>
        protected override void ResetCalculations()
        {
            base.ResetCalculations();

            availableStatistics = AvailableStatistics.None;
        }

        /// <summary>
        /// One pass computes count, sum, sum of squares, extremes, mean and population variance.
        /// The mean and variance are updated incrementally instead of from sumOfSquares - sum^2/n,
        /// which loses precision when the mean is large.
        /// </summary>
        private void CalculateBasicStatistics()
        {
            if ((availableStatistics & AvailableStatistics.BasicStatistics) ==
                AvailableStatistics.BasicStatistics)
                return;

            // Start at the infinities so the first valid value replaces both. With no valid
            // values, Minimum stays +Infinity and Maximum stays -Infinity.
            minimum = double.PositiveInfinity;
            maximum = double.NegativeInfinity;

            sum = 0;
            sumOfSquares = 0;
            count = 0;

            populationVariance = double.NaN;
            this.mean = double.NaN;
            // The local holds the mean before the current value; this.mean becomes the mean after
            // it. The variance update needs both.
            double mean = 0;

            for (int i = 0; i < this.Length; i++)
            {
                double value = this[i];
                if (!IsMissingValue(value))
                {
                    count++;

                    if (value < minimum)
                        minimum = value;

                    if (value > maximum)
                        maximum = value;

                    sum += value;
                    double square = value * value;
                    sumOfSquares += square;

                    switch (count)
                    {
                        // With a single value, the population variance is zero.
                        case 1:
                            this.mean = value;
                            this.populationVariance = 0;
                            break;
                        // Example: values 2 and then 4. The mean becomes 3 and the variance
                        // 0.5*(4-2)*(4-3) = 1, which is the population variance of {2, 4}.
                        case 2:
                            this.mean = 0.5 * (value + mean);
                            this.populationVariance = 0.5 * (value - mean) *
                                (value - this.mean);
                            break;
                        // General step with f = 1/n: mean_n = f*x + (1-f)*mean_{n-1}, and var_n =
                        // f*(x-mean_{n-1})*(x-mean_n) + (1-f)*var_{n-1}.
                        default:
                            double fraction = 1.0 / count;
                            this.mean = value * fraction + mean * (1.0 - fraction);
                            this.populationVariance = fraction * (value - mean) *
                                (value - this.mean) + (1.0 - fraction) * this.populationVariance;
                            break;
                    }

                    mean = this.mean;
                }
            }
            // Rounding can push the running variance slightly below zero. Clamping keeps square
            // roots defined.
            this.populationVariance = Math.Max(this.populationVariance, 0.0);

            // Assignment, not |=. This also clears the higher-order and median flags. They rely on
            // the same data, and this method runs again only after a reset.
            availableStatistics = AvailableStatistics.BasicStatistics;
        }

        /// <summary>
        /// Central moments about the cached mean. With m_k = (1/n)Σ(x-mean)^k, kurtosis = m4/m2² -
        /// 3 and skewness = m3/m2^1.5.
        /// </summary>
        private void CalculateHigherOrderStatistics()
        {
            if ((availableStatistics & AvailableStatistics.HigherOrderStatistics) ==
                AvailableStatistics.HigherOrderStatistics)
                return;

            // The mean and count must be current before deviations are taken.
            if ((availableStatistics & AvailableStatistics.BasicStatistics) !=
                AvailableStatistics.BasicStatistics)
                CalculateBasicStatistics();


            double sum = 0;
            double sumOfPower3 = 0;
            double sumOfPower4 = 0;

            int i;
            double x;
            double squared;
            for (i = 0; i < this.Length; i++)
            {
                x = this[i];
                if (!IsMissingValue((x)))
                {
                    x = x - mean;
                    squared = x * x;
                    sum += squared;
                    sumOfPower3 += x * squared;
                    sumOfPower4 += squared * squared;
                }
            }

            // Here var is n*m2, not a variance. So n*Σd^4/var² = m4/m2², and Σd³/var*sqrt(n/var) =
            // m3/m2^1.5.
            double var = sum;
            this.populationKurtosis = this.count * sumOfPower4 / (var * var) - 3;
            this.populationSkewness = sumOfPower3 / var * Math.Sqrt(this.count / var);

            availableStatistics |= AvailableStatistics.HigherOrderStatistics;
        }

        /// <summary>
        /// Sorts the non-missing values once. From them it gets the median and the median absolute
        /// deviation by walking two pointers inward.
        /// </summary>
        private void CalculateMedian()
        {
            if ((availableStatistics & AvailableStatistics.MedianStatistics) ==
                AvailableStatistics.MedianStatistics)
                return;

            var vector = GetNonMissingValues();
            Array.Sort(vector);

            int lowerIndex = 0;
            int upperIndex = vector.Length - 1;
            int halfLength = (vector.Length - 1) / 2;

            // Odd count: the median is an element itself. The loop discards from whichever end
            // lies farther from the median, so the last element left defines the MAD.
            if ((vector.Length & 1) == 1)
            {
                // The number of observations is odd.

                // The median is the middle value.
                this.median = vector[(vector.Length - 1)/2];

                // Find the maximum of the medians of the lower and
                // upper parts of the vector.
                for (int i = 0; i < halfLength; i++)
                    if ((vector[lowerIndex] - this.median) +
                        (vector[upperIndex] - this.median) < 0)
                    {
                        lowerIndex++;
                    }
                    else
                    {
                        upperIndex--;
                    }

                // Now get the MAD = min((median - low), (high - median)).
                if ((vector[lowerIndex] - this.median) +
                    (vector[upperIndex] - this.median) < 0)
                    medianAbsoluteDeviation = this.median - vector[lowerIndex];
                else
                    medianAbsoluteDeviation = vector[upperIndex] - this.median;
            }
            else
            {
                // The number of observations is even.

                // The median is the average of the two middle values.
                this.median = (vector[vector.Length / 2] +
                               vector[vector.Length / 2 - 1]) / 2;

                // The extra indexes needed later.
                int lowerHighIndex = halfLength;
                // Starts just above the upper middle element. Together with lowerHighIndex, this
                // pair moves outward from the centre.
                int upperLowIndex = halfLength + 1;

                for (int i = 0; i < halfLength; i++)
                {
                    if ((vector[lowerIndex] - this.median) +
                        (vector[upperIndex] - this.median) < 0)
                    {
                        lowerIndex++;
                    }
                    else
                    {
                        upperIndex--;
                    }

                    if ((vector[lowerHighIndex] - this.median) +
                        (vector[upperLowIndex] - this.median) < 0)
                    {
                        upperLowIndex++;
                    }
                    else
                    {
                        lowerHighIndex--;
                    }
                }

                // The MAD is averaged from two deviations. Which pair of elements is used depends
                // on where the inward and outward pointers met.
                if (lowerIndex < lowerHighIndex)
                    medianAbsoluteDeviation = this.median -
                        0.5 * (vector[lowerIndex] + vector[lowerHighIndex]);
                else if (upperLowIndex < upperIndex)
                    medianAbsoluteDeviation =
                        0.5 * (vector[upperIndex] + vector[upperLowIndex]) -
                        this.median;
                else
                    medianAbsoluteDeviation =
                        0.5 * (vector[upperIndex] - vector[lowerIndex]);
            }

            availableStatistics |= AvailableStatistics.MedianStatistics;
        }


        /// <summary>
        /// Changes the vector in place. Infinite quotients, such as a division by zero, become the
        /// given missing value.
        /// </summary>
        private static GeneralVector ReplaceInfinityWithNaN(
            GeneralVector vector, double missingValue)
        {
            for (int i = 0; i < vector.Length; i++)
                if (Double.IsInfinity(vector.GetValue(i)))
                    vector.SetValue(missingValue, i);

            return vector;
        }


        /* Operations on this object
         * ------------------------- */


        /// <summary>
        /// Returns the Euclidean distance of this variable from
        /// the origin, as a measure of its size.
        /// </summary>
        /// <returns>A non-negative real number.</returns>
        public double GetNorm()
        {
            return ToVector().GetNorm();
        }


        /* Cloning
         * ------- */


        public override Variable Clone()
        {
            // The clone copies only the values selected by the current filter, so it is
            // independent of this variable's storage.
            return new NumericalVariable(this,
                new DataVector<double>(data.GetComponents(this.Filter)));
        }

        /// <summary>
        /// A view shares storage with this variable, so writes through the view change this
        /// variable's data. The new filter is intersected with any existing one so that both
        /// selections apply.
        /// </summary>
        public override Variable CreateView(Filter filter)
        {
            if (filter == null) ThrowException.ArgumentNull("filter");

            if (this.Filter != null)
                filter = Filter.Intersection(filter, this.Filter);

            NumericalVariable result = new NumericalVariable(this, data);
            result.Filter = filter;

            return result;
        }


        /* Indexing
         * -------- */


        public void CopyTo(double[] array, int arrayIndex)
        {
            if (array == null) ThrowException.ArgumentNull("array");
            if (arrayIndex < 0) ThrowException.ArgumentOutOfRange("arrayIndex");
            // The filtered length is what gets copied, so the destination must hold Length
            // elements from arrayIndex onward.
            if (arrayIndex + this.Length > array.Length)
                throw new ArgumentException(Resources.GetString("cpyNoSpace"));

            for (int i = 0; i < this.Length; i++)
                array[arrayIndex + i] = this[i];
        }


        /* Enumeration
         * ----------- */


        public override IEnumerator GetEnumerator()
        {
            if (this.Filter == null)
                return this.data.GetEnumerator();
            else
                return ToArray().GetEnumerator();
        }


        public override object GetValueUnfiltered(int index)
        {
            return data[index];
        }

        public override void SetValueUnfiltered(object value, int index)
        {
            data[index] = (double)value;
        }


        /* Conversions to other types
         * -------------------------- */


        public GeneralVector ToVector()
        {               
            return new GeneralVector((double[])ToArray(), true);
        }

        /// <summary>
        /// Without a filter, the components are returned straight from storage. With a filter, only
        /// the selected positions are copied in filter order.
        /// </summary>
        public override Array ToArray()
        {
            if (this.Filter == null)
                return data.GetComponents();
            else
            {
                var result = new double[this.Length];
                for (int i = 0; i < this.Length; i++)
                {
                    result[i] = this.data[this.Filter[i]];
                }
                return result;
            }
        }

        public override CategoricalVariable ToCategoricalVariable()
        {
            // Uses the unfiltered components, so every stored value is included, whether or not a
            // filter is active.
            return new CategoricalVariable(data.GetComponents());
        }


        /// <summary>
        /// Creates a new categorical variable with categories defined
        /// by the specified scale, and to which this variable's
        /// observations are assigned.
        /// </summary>
        /// <remarks>
        /// This method can be used to categorize a numerical variable.
        /// For example, you may have a set of number representing people's
        /// annual income, and you may want to assign each person to a
        /// category that signifies the income class the person belongs to:
        /// low income, middle class, high income, etc.
        /// </remarks>
        public CategoricalVariable ToCategoricalVariable(NumericalScale scale)
        {
            if (scale == null) ThrowException.ArgumentNull("scale");
            // Maps the raw storage, so any filter on this variable is not applied.
            return new CategoricalVariable(scale, scale.Map(data));
        }

        /* Ordering and sorting
         * -------------------- */


        public override int Compare(int x, int y)
        {
            double valueX = data[x];
            double valueY = data[y];

            if (IsMissingValue(valueX)) return IsMissingValue(valueY) ? 0 : -1;
            if (IsMissingValue(valueY)) return 1;

            if (valueX < valueY) return -1;
            if (valueX == valueY) return 0;
            return 1;
        }

        public override int CountMissing
        {
            get
            {
                CalculateBasicStatistics();
                // Missing count = filtered length - valid count.
                return this.Length - count;
            }
        }

        public override int CountValid
        {
            get
            {
                CalculateBasicStatistics();
                return this.count;
            }
        }

        public override bool IsSortable
        {
            get { return true; }
        }


        /* Summary Statistics
         * ------------------ */




        /// <summary>
        /// Gets the sum of the values of all observations.
        /// </summary>
        public double Sum
        {
            get
            {
                CalculateBasicStatistics();
                return sum;
            }
        }

        /// <summary>
        /// Gets the sum of the squares of all the values.
        /// </summary>
        public double SumOfSquares
        {
            get
            {
                CalculateBasicStatistics();
                return sumOfSquares;
            }
        }


        /// <summary>
        /// Gets or sets the value of the variable for a given observation (case).
        /// </summary>
        /// <param name="index">The index of the observation.</param>
        /// <remarks>
        /// The index of an observation is its position it in the data set.
        /// For example, if Windspeed = 12.4, 14.3, 8.2 and 22.9, then
        /// Windspeed[0] = 12.4, Windspeed[1] = 14.3, Windspeed[2] = 8.2 and
        /// Windspeed[3] = 22.9.
        /// </remarks>
        public double this[int index]
        {
            get
            {
                if (index < 0 || index >= Length)
                    ThrowException.ArgumentOutOfRange("index");

                if (this.Filter != null)
                    index = this.Filter[index];

                return data[index];
            }
            set
            {
                if (index < 0 || index >= Length)
                    ThrowException.ArgumentOutOfRange("index");

                if (this.Filter != null)
                    index = this.Filter[index];

                data.SetValue(value, index);
                // Every write invalidates the cached statistics.
                ResetCalculations();
            }
        }

        /// <summary>
        /// Gets the range of all the (non-missing) values of the variable,
        /// that is, the difference between the maximum and the minimum values.
        /// </summary>
        public double Range
        {
            get
            {
                CalculateBasicStatistics();
                return maximum - minimum;
            }
        }
        
        /// <summary>
        /// Gets the maximum value of the variable.
        /// </summary>
        /// <remarks>
        /// This is the largest value of the non-missing values of the variable.
        /// If all values are missing, it is NaN.
        /// </remarks>
        public double Maximum
        {
            get
            {
                CalculateBasicStatistics();
                return this.maximum;
            }
        }

        /// <summary>
        /// Gets the minimum value of the variable.
        /// </summary>
        /// <remarks>
        /// This is the smallest value of the non-missing values of the variable.
        /// If all values are missing, it is NaN.
        /// </remarks>
        public double Minimum
        {
            get
            {
                CalculateBasicStatistics();
                return this.minimum;
            }
        }


        /// <summary>
        /// Gets the arithmetic mean of the variable's values.
        /// </summary>
        public double Mean
        {
            get
            {
                CalculateBasicStatistics();
                return this.mean;
            }
        }

        /// <summary>
        /// Gets the sample variance, which is an unbiased estimator of variance, because it is 
        /// calculated with n-1 in the denominator, rather than just n.
        /// </summary>
        /// <remarks>
        /// The sample variance is given by the formula
        /// (x[1]^2 + x[2]^2 + ... + x[n]^2 - S^2 / n)/(n-1),
        /// where x[1], x[2], ..., x[n] are the observations of the random variable x, S = x[1] + x[2] + ... + x[n] = X and
        /// n is the number of observations.
        /// </remarks>
        public double Variance
        {
            get
            {
                CalculateBasicStatistics();
                // Bessel correction: n/(n-1) times the population variance. With n = 1 this is
                // zero over zero, NaN.
                return this.populationVariance * count / (count - 1);
            }
        }

        /// <summary>
        /// Gets the population variance, which is a biased estimator of variance, because it is 
        /// calculated with n in the denominator with just n - 1.
        /// </summary>
        /// <remarks>
        /// The population variance is given by the formula
        /// (x[1]^2 + x[2]^2 + ... + x[n]^2)/n - X^2/n^2,
        /// where x[1], x[2], ..., x[n] stands for x[1] through x[n], and X = x[1] + x[2] + ... + x[n]. n is the
        /// number of observations.
        /// </remarks>
        public double PopulationVariance
        {
            get
            {
                CalculateBasicStatistics();
                return this.populationVariance;
            }
        }

        /// <summary>
        /// Gets the sample standard deviation.
        /// </summary>
        /// <remarks>
        /// The standard deviation is the square root of the sample variance, which is 
        /// given by the formula (x[1]^2 + x[2]^2 + ... + x[n]^2
        /// - S^2 / n)/(n-1), where x[1], x[2], ..., x[n] are the observations of
        /// the random variable x, S = x[1] + x[2] + ... + x[n] = X and
        /// n is the number of observations. The sample standard deviation differs from the population standard
        /// deviation because it has n-1 in the denominator instead of just n.
        /// </remarks>
        public double StandardDeviation
        {
            get
            {
                CalculateBasicStatistics();
                return Math.Sqrt(this.populationVariance * count / (count - 1));
            }
        }

        /// <summary>
        /// Gets the population standard deviation.
        /// </summary>
        /// <remarks>
        /// The population standard deviation is the square root of the population variance, which is 
        /// given by the formula (x[1]^2 + x[2]^2 + ... + x[n]^2 - S^2 / n)/n,
        /// where x[1], x[2], ..., x[n] are the observations of
        /// the random variable x, S = x[1] + x[2] + ... + x[n] = X and
        /// n is the number of observations.
        /// </remarks>
        public double PopulationStandardDeviation
        {
            get
            {
                CalculateBasicStatistics();
                return Math.Sqrt(this.populationVariance);
            }
        }

        /// <summary>
        /// Gets the root mean square of the variable's values.
        /// </summary>
        public double RootMeanSquare
        {
            get
            {
                CalculateBasicStatistics();
                // Tests Length, not count. With values present but all of them missing, this
                // returns sqrt(0/0).
                if (Length == 0)
                    return 0;
                else
                    return Math.Sqrt(this.sumOfSquares/count);
            }
        }

        /// <summary>
        /// Returns the average absolute deviation of the values from the mean.
        /// </summary>
        public double GetAverageAbsoluteDeviation()
        {
            return GetAverageAbsoluteDeviation(Mean);
        }

        /// <summary>
        /// Returns the average absolute deviation of the values from the specified mean.
        /// </summary>
        /// <param name="mean">The location to start calculating from.</param>
        public double GetAverageAbsoluteDeviation(double mean)
        {
            double sum = 0;
            for (int i = 0; i < this.Length; i++)
            {
                double value = this[i];
                if (!this.IsMissingValue(value))
                {
                    sum += Math.Abs(value - mean);
                }
            }
            // Divides by the cached count, which is made current first.
            CalculateBasicStatistics();
            return sum / count;
        }


        /// <summary>
        /// Returns the inter-quartile range for the variable.
        /// </summary>
        public double GetInterQuartileRange()
        {
            // Tests Length before missing values are removed. The sorted array is not used;
            // GetPercentiles sorts its own copy.
            if (Length < 3)
                return Double.NaN;

            var vector = GetNonMissingValues();
            Array.Sort(vector);

            var quartiles = GetPercentiles(new int[] { 25, 75 });
            return quartiles[1] - quartiles[0];
        }


        /// <summary>
        /// Gets the sample skewness which are estimate of the population skewness, that is, 
        /// The sample skewness (or third standardized moment) is a measure of the 
        /// skewness of the distribution of a random variable. The skewness is defined as 
        /// m[3] / s^3 where m[3] is the third moment with respect to the mean and s is the 
        /// sample standard deviation from the square root of the population variance times 
        /// n/(n-1), where n is the number of observations. The skewness of a symetric distribution 
        /// such as the normal distribution is 0.
        /// </summary>
        public double Skewness
        {
            get
            {
                CalculateHigherOrderStatistics();
                // Adjusted sample skewness: g1*sqrt(n(n-1))/(n-2). Needs n > 2 to be finite.
                return this.populationSkewness * Math.Sqrt(
                    count * (count - 1.0)) / (count - 2);
            }
        }

        /// <summary>
        /// Gets the population skewness, that is, 
        /// The population skewness (or third standardized moment) is a measure of the 
        /// skewness of the distribution of a random variable. The skewness is defined as 
        /// m[3] / s^3 where m[3] is the third moment with respect to the mean and s = sqrt(m[2]), 
        /// m[2] being the second moment with respect to the mean. m[2] and m[3] can be expressed in terms of
        /// x[1], x[2], ..., x[n], their mean and the number of observations.
        /// </summary>
        public double PopulationSkewness
        {
            get
            {
                CalculateHigherOrderStatistics();
                return this.populationSkewness;
            }
        }


        /// <summary>
        /// Gets the sample kurtosis, which is a measure of whether the data are peaked or 
        /// flat relative to a normal distribution. Positive kurtosis indicate a relatively 
        /// peaked distribution. Negative kurtosis indicate a relatively flat distribution. 
        /// The population kurtosis (or fourth standardized moment) is a measure of the 
        /// kurtosis of the distribution of a random variable. The kurtosis is defined as 
        /// m[4] / s^4 where m[4] is the fourth moment with respect to the mean and s is the 
        /// standard deviation calculated from the square root of the population variance times 
        /// n/(n-1), where n is the number of observations.
        /// </summary>
        public double Kurtosis
        {
            get
            {
                CalculateHigherOrderStatistics();
                // Adjusted sample excess kurtosis: (n-1)/((n-2)(n-3)) * ((n+1)*g2 + 6). Needs n >
                // 3.
                double
                    c = (this.count - 1.0) / ((count - 2.0) * (count - 3));

                return c * ((count + 1) * this.populationKurtosis + 6.0);
            }
        }

        /// <summary>
        /// Gets the population kurtosis, which is a measure of whether the data are peaked or 
        /// flat relative to a normal distribution. Positive kurtosis indicate a relatively 
        /// peaked distribution. Negative kurtosis indicate a relatively flat distribution. 
        /// The population kurtosis (or fourth standardized moment) is a measure of the 
        /// kurtosis of the distribution of a random variable. The excess kurtosis is defined as 
        /// m[4] / m[2]^2 - 3 where m[4] is the fourth moment and m[2] the second moment
        /// with respect to the mean. m[2] and m[4] can be expressed in terms of
        /// x[1], x[2], ..., x[n], their mean and the number of observations.
        /// </summary>
        public double PopulationKurtosis
        {
            get
            {
                CalculateHigherOrderStatistics();
                return this.populationKurtosis;
            }
        }


        /// <summary>
        /// Gets the coefficient of variation, which is a dimension-less measure of the 
        /// sample standard deviation of the variable. It is calculated s as the standard 
        /// deviation s divided by the mean.
        /// </summary>
        public double CoefficientOfVariation
        {
            get
            {
                CalculateBasicStatistics();
                // A zero mean would divide by zero, so NaN is returned instead.
                if (this.mean != 0)
                    return StandardDeviation / this.mean;
                return double.NaN;
            }
        }


        /// <summary>
        /// Gets the median. The middle value in a distribution 
        /// of observations that have been sorted by magnitude 
        /// in an increasing order. If the number of observations is 
        /// even, the median is the average of the two observations 
        /// in the middle of the sorted distribution.
        /// </summary>
        public double Median
        {
            get
            {
                CalculateMedian();
                return this.median;
            }
        }

        public double GetMedianAbsoluteDeviation()
        {
            CalculateMedian();
            return medianAbsoluteDeviation;
        }




        #region Transforms



        /// <summary>
        /// Returns the set of transformations that can be applied to
        /// numerical variables.
        /// </summary>
        public NumericalVariableTransforms Transforms
        {
            get
            {
                return new NumericalVariableTransforms(this);
            }
        }

        /// <summary>
        /// A lightweight wrapper. Each method builds a new variable from the wrapped one, which is
        /// left unchanged. Results have the wrapped variable's filtered length.
        /// </summary>
        public struct NumericalVariableTransforms
        {
            NumericalVariable variable;

            internal NumericalVariableTransforms(NumericalVariable variable)
            {
                this.variable = variable;
            }

            /* Univariate transforms
             * --------------------- */

            /// <summary>
            /// Returns a variable whose values are the square roots of
            /// this variable's values.
            /// </summary>
            public NumericalVariable Sqrt()
            {
                double[] result = new double[variable.Length];
                // The loop bound is the filtered length, which the indexer checks against.
                for (int i = 0; i < variable.Length; i++)
                {
                    result[i] = Math.Sqrt(variable[i]);
                }
                return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                    "sqrt({0})", variable.Name), result);
            }
            /// <summary>
            /// Returns a variable whose values is the number e raised to 
            /// the values of this variable.
            /// </summary>
            public NumericalVariable Exp()
            {
                double[] result = new double[variable.Length];
                for (int i = 0; i < variable.Length; i++)
                {
                    result[i] = Math.Exp(variable[i]);
                }
                return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                    "exp({0})", variable.Name), result);
            }

            /// <summary>
            /// Returns a variable whose values are the natural 
            /// logarithms of this variable's values.
            /// </summary>
            public NumericalVariable Log()
            {
                double[] result = new double[variable.Length];
                for (int i = 0; i < variable.Length; i++)
                {
                    result[i] = Math.Log(variable[i]);
                }
                return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                    "log({0})", variable.Name), result);
            }

            /// <summary>
            /// Returns a variable whose values are the absolute value
            /// of this variable's values.
            /// </summary>
            public NumericalVariable Abs()
            {
                double[] result = new double[variable.Length];
                for (int i = 0; i < variable.Length; i++)
                {
                    result[i] = Math.Abs(variable[i]);
                }
                return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                    "abs({0})", variable.Name), result);
            }

            /// <summary>
            /// Returns a variable whose values are moving sums of
            /// this variable's values.
            /// </summary>
            /// <param name="length">The number of time units over which to calculate the sum.</param>
            /// <returns>
            /// The <c>index</c>-th element of the result is the sum of
            /// values from <c>index - length + 1</c> through <c>index</c>.
            /// The result begins to return values with index <c>length - 1</c>,
            /// because for smaller indexes the range would be outside
            /// the index range of the variable.
            /// </returns>
            public NumericalVariable GetMovingSum(int length)
            {
                // For this method and the other moving-window methods, positions before the first
                // full window, and positions whose window contains a missing value, get the
                // missing value.
                if (length <= 0) ThrowException.ArgumentOutOfRange("length");

                // A window of one is the variable itself. No copy is made, so the result shares
                // storage with the source.
                if (length == 1) return variable;

                double[] result = new double[variable.Length];

                double movingSum = variable.missingValue;
                int lastMissing = -1;

                // Warm-up: accumulate the first length-1 values without producing output. A
                // missing value resets the sum and records where the gap was.
                for (int i = 0; i < Math.Min(length - 1, variable.Length); i++)
                {
                    result[i] = variable.missingValue;

                    double value = variable[i];

                    if (variable.IsMissingValue(value))
                    {
                        movingSum = variable.missingValue;
                        lastMissing = i;
                    }
                    else if (variable.IsMissingValue(movingSum))
                    {
                        movingSum = value;
                    }
                    else movingSum += value;
                }

                for (int i = length - 1; i < variable.Length; i++)
                {
                    double value = variable[i];
                    if (variable.IsMissingValue(value))
                    {
                        movingSum = variable.missingValue;
                        result[i] = movingSum;
                        lastMissing = i;
                    }
                    else
                    {

                        if (variable.IsMissingValue(movingSum))
                        {
                            // Moving sum is reset if missing value encountered
                            movingSum = value;
                        }
                        else
                        {
                            movingSum += value;

                            // The oldest value is subtracted only when the window started after
                            // the last gap. Right after a reset, the sum holds fewer than length
                            // terms and nothing is subtracted yet.
                            if (i > lastMissing + length)
                            {
                                // Forget values outside of the range
                                movingSum -= variable[i - length];
                            }
                        }

                        // Output needs length valid values after the gap. Example: with length 3
                        // and a gap at 5, the first output is at index 8.
                        if (i < lastMissing + length)
                            result[i] = variable.missingValue;
                        else result[i] = movingSum;

                    }
                }
                return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                    "sum{1}({0})", variable.Name, length), result);
            }

            /// <summary>
            /// Uses sum(x²) - n*mean² over the window, divided by n-1. The moving averages must be
            /// supplied and aligned index for index with this variable.
            /// </summary>
            public NumericalVariable GetMovingStandardDeviation(int length,
                NumericalVariable simpleMovingAverage)
            {
                if (length <= 1) ThrowException.ArgumentOutOfRange("length");

                if (simpleMovingAverage == null)
                    ThrowException.ArgumentNull("simpleMovingAverage");

                if (variable.Length != simpleMovingAverage.Length)
                    throw new DimensionMismatchException(DimensionType.Length, "simpleMovingAverage",
                        DimensionType.Length);

                double[] result = new double[variable.Length];

                double movingSum = variable.missingValue;
                int lastMissing = -1;

                for (int i = 0; i < Math.Min(length - 1, variable.Length); i++)
                {
                    result[i] = variable.missingValue;

                    double value = variable[i];

                    if (variable.IsMissingValue(value))
                    {
                        movingSum = variable.missingValue;
                        lastMissing = i;
                    }
                    else
                    {
                        value *= value;
                        if (variable.IsMissingValue(movingSum))
                        {
                            movingSum = value;
                        }
                        else movingSum += value;
                    }
                }

                for (int i = length - 1; i < variable.Length; i++)
                {
                    double value = variable[i];
                    if (variable.IsMissingValue(value))
                    {
                        movingSum = variable.missingValue;
                        result[i] = movingSum;
                        lastMissing = i;
                    }
                    else
                    {

                        if (variable.IsMissingValue(movingSum))
                        {
                            // Moving sum is reset if missing value encountered
                            movingSum = value * value;
                        }
                        else
                        {
                            movingSum += value * value;

                            if (i > lastMissing + length)
                            {
                                // Forget values outside of the range
                                value = variable[i - length];
                                movingSum -= value * value;
                            }
                        }

                        // This threshold is one less than the one in GetMovingSum, so output
                        // starts one position earlier after a gap.
                        if (i < lastMissing + length - 1)
                            result[i] = variable.missingValue;
                        else
                        {
                            // Numerically stable version of standard deviation formula
                            double sma = simpleMovingAverage[i];
                            result[i] = Math.Sqrt(
                                (movingSum - length * sma * sma) / (length - 1));
                        }

                    }
                }
                return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                    "stdev{1}({0})", variable.Name, length), result);
            }



            /// <summary>
            /// Plain recomputation of each window, O(n*length). Missing values are not treated
            /// specially; positions before length-1 keep 0.
            /// </summary>
            public NumericalVariable GetMovingAverageAbsoluteDeviation(int length, NumericalVariable mean)
            {
                if (length <= 0) ThrowException.ArgumentOutOfRange("length");
                if (mean == null) ThrowException.ArgumentNull("mean");


                if (mean.Length != variable.Length)
                    throw new DimensionMismatchException(DimensionType.Length, "mean",
                        DimensionType.Length);

                double[] result = new double[variable.Length];

                if (variable.Length > 0)
                {
                    for (int i = length - 1; i < variable.Length; i++)
                    {
                        double movingMean = mean[i];
                        double movingSum = 0;

                        for (int j = 0; j < length; j++)
                        {
                            movingSum += Math.Abs(variable[i - j] - movingMean);
                        }
                        result[i] = movingSum / length;
                    }
                }
                return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                    "MAAD{1}({0})", variable.Name, length), result);
            }

            /// <summary>
            /// Keeps the current maximum together with its expiry index (position + length). A full
            /// rescan happens only when the maximum leaves the window.
            /// </summary>
            public NumericalVariable GetMovingMaximum(int length)
            {
                if (length <= 0) ThrowException.ArgumentOutOfRange("length");

                if (length == 1) return variable;

                double[] result = new double[variable.Length];

                if (variable.Length > 0)
                {

                    int maxIndex = 0;
                    double maxValue = result[0] = variable[0];

                    // During warm-up, result[i] is the maximum of the values so far, not of a full
                    // window.
                    for (int i = 1; i < Math.Min(length, variable.Length); i++)
                    {
                        double value = variable[i];

                        // >= makes a tie take the later position, which pushes the expiry further
                        // out and delays a rescan.
                        if (value >= maxValue)
                        {
                            maxValue = value;
                            maxIndex = i + length;
                        }
                        result[i] = maxValue;
                    }

                    for (int i = length; i < variable.Length; i++)
                    {
                        double value = variable[i];

                        if (value >= maxValue)
                        {
                            maxValue = value;
                            maxIndex = i + length;
                        }

                        // Is maximum out of range? If so, need to do a full search.
                        else if (maxIndex <= i)
                        {
                            maxIndex = i;
                            maxValue = variable[i];

                            for (int j = i - length + 1; j < i; j++)
                            {
                                value = variable[j];

                                if (value > maxValue)
                                {
                                    maxValue = value;
                                    maxIndex = j + length;
                                }
                            }
                        }

                        result[i] = maxValue;
                    }
                }

                return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                    "max{1}({0})", variable.Name, length), result);
            }

            /// <summary>
            /// Mirror image of GetMovingMaximum: a cached minimum with its expiry index, and a
            /// rescan only when it expires.
            /// </summary>
            public NumericalVariable GetMovingMinimum(int length)
            {
                if (length <= 0) ThrowException.ArgumentOutOfRange("length");

                if (length == 1) return variable;

                // This is an efficient algorithm for calculating the moving minimum,
                // which runs normally run in O(1), but only in O(length) for some 
                // special cases. For random variables, these exceptions rarely occur.
                double[] result = new double[variable.Length];

                if (variable.Length > 0)
                {

                    int minIndex = 0;
                    double minValue = result[0] = variable[0];

                    for (int i = 1; i < Math.Min(length, variable.Length); i++)
                    {
                        double value = variable[i];

                        if (value <= minValue)
                        {
                            minValue = value;
                            minIndex = i + length;
                        }
                        result[i] = minValue;
                    }

                    for (int i = length; i < variable.Length; i++)
                    {
                        double value = variable[i];

                        if (value <= minValue)
                        {
                            minValue = value;
                            minIndex = i + length;
                        }

                        // Is minimum out of range? If so, need to do a full search.
                        else if (minIndex <= i)
                        {
                            minIndex = i;
                            minValue = variable[i];

                            for (int j = i - length + 1; j < i; j++)
                            {
                                value = variable[j];

                                if (value < minValue)
                                {
                                    minValue = value;
                                    minIndex = j + length;
                                }
                            }
                        }

                        result[i] = minValue;
                    }
                }

                return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                    "min{1}({0})", variable.Name, length), result);
            }

            /// <summary>
            /// Returns a variable whose values are the cumulative sum
            /// of the current variable.
            /// </summary>
            public NumericalVariable GetCumulativeSum()
            {
                double[] result = new double[variable.Length];
                if (variable.Length > 0)
                {
                    // Missing values are not skipped. A NaN carries through every later cumulative
                    // value.
                    result[0] = variable[0];
                    for (int i = 1; i < result.Length; i++)
                    {
                        result[i] = result[i - 1] + variable[i];
                    }
                }
                return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                    "cumsum({0})", variable.Name), result);
            }

            /// <summary>
            /// Returns a variable whose values are the cumulative product
            /// of the current variable.
            /// </summary>
            public NumericalVariable GetCumulativeProduct()
            {
                double[] result = new double[variable.Length];
                if (variable.Length > 0)
                {
                    result[0] = variable[0];
                    for (int i = 1; i < result.Length; i++)
                    {
                        result[i] = result[i - 1] * variable[i];
                    }
                }
                return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                    "cumprod({0})", variable.Name), result);
            }

            /// <summary>
            /// Returns a variable whose values are lags or leads
            /// of the original variable
            /// </summary>
            /// <param name="lag">
            /// The number of time units to lag or lead by. Positive numbers
            /// create a lag, and negative numbers create a lead.
            /// </param>
            /// <param name="paddedValue">
            /// The value used to fill in for lost values.
            /// </param>
            /// <returns>
            /// A numerical variable with the same number of observations as
            /// this variable. The <c>index</c>-th element of the result is the value
            /// that this variable had <paramref name="lag"/> time units before (or after) 
            /// time <c>index</c>.
            /// </returns>
            public NumericalVariable GetLag(int lag, double paddedValue)
            {
                double[] result = new double[variable.Length];

                // Positive lag shifts values later and pads the front. Example: lag 2 on [a,b,c,d]
                // gives [p,p,a,b].
                if (lag >= 0)
                {
                    for (int i = 0; i < lag; i++)
                    {
                        result[i] = paddedValue;
                    }
                    for (int i = lag; i < variable.Length; i++)
                    {
                        result[i] = variable[i - lag];
                    }
                }
                else
                {
                    // Negative lag, a lead: pads the last |lag| slots. Example: lag -1 on [a,b,c]
                    // gives [b,c,p].
                    for (int i = lag; i < 0; i++)
                    {
                        result[variable.Length + i] = paddedValue;
                    }
                    for (int i = -lag; i < variable.Length; i++)
                    {
                        result[i + lag] = variable[i];
                    }
                }
                return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                    "{2}{1}({0})", variable.Name, Math.Abs(lag), lag > 0 ? "lag" : "lead"),
                    result);
            }

            public NumericalVariable GetLag(int lag)
            {
                return GetLag(lag, variable.missingValue);
            }

            public NumericalVariable GetLag()
            {
                return GetLag(1, variable.missingValue);
            }


            /* Selected operators of time series analysis
             * ------------------------------------------ */


            /// <summary>
            /// Creates a variable whose values are the difference from
            /// its values <c>lag</c> time spans ago.
            /// </summary>
            public NumericalVariable GetChange(int lag)
            {
                // The first lag positions have no earlier value, so they get the missing value.
                if (lag <= 0) ThrowException.ArgumentOutOfRange("lag");

                double[] result = new double[variable.Length];

                for (int i = 0; i < lag; i++)
                {
                    result[i] = variable.missingValue;
                }

                if (lag == 1)
                {
                    // For lag 1, don't access previous values all the time
                    double previous = variable[0];

                    for (int i = 1; i < result.Length; i++)
                    {
                        double current = variable[i];
                        result[i] = current - previous;

                        previous = current;
                    }
                }
                else
                {
                    // For larger lags, need to access values multiple times
                    for (int i = lag; i < result.Length; i++)
                    {
                        double previous = variable[i - lag];
                        double current = variable[i];

                        result[i] = current - previous;
                    }
                }

                return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                    "change{1}({0})", variable.Name, lag), result);
            }

            /// <summary>
            /// Creates a variable whose values are the percent difference from
            /// its values <c>lag</c> time spans ago.
            /// </summary>
            public NumericalVariable GetPercentChange(int lag)
            {
                if (lag <= 0) ThrowException.ArgumentOutOfRange("lag");

                double[] result = new double[variable.Length];

                for (int i = 0; i < lag; i++)
                {
                    result[i] = variable.missingValue;
                }

                if (lag == 1)
                {
                    // For lag 1, don't access previous values all the time
                    double previous = variable[0];

                    for (int i = 1; i < result.Length; i++)
                    {
                        double current = variable[i];

                        // A zero or sign-changing base gives no meaningful percentage, so those
                        // positions become missing. Example: 50 to 60 gives 20.
                        if (previous == 0 || previous * current < 0)
                            result[i] = variable.missingValue;
                        else
                            result[i] = 100 * (current - previous) / previous;

                        previous = current;
                    }
                }
                else
                {
                    // For larger lags, need to access values multiple times
                    for (int i = lag; i < result.Length; i++)
                    {
                        double previous = variable[i - lag];
                        double current = variable[i];

                        if (previous == 0 || previous * current < 0)
                            result[i] = variable.missingValue;
                        else
                            result[i] = 100 * (current - previous) / previous;
                    }
                }

                return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                    "changePct{1}({0})", variable.Name, lag), result);
            }

            /// <summary>
            /// Creates a variable whose values are the logarithmic difference from
            /// its values <c>lag</c> time spans ago.
            /// </summary>
            public NumericalVariable GetGrowthRate(int lag)
            {
                if (lag <= 0) ThrowException.ArgumentOutOfRange("lag");

                double[] result = new double[variable.Length];

                for (int i = 0; i < lag; i++)
                {
                    result[i] = variable.missingValue;
                }

                if (lag == 1)
                {
                    // For lag 1, don't access previous values all the time
                    double previous = variable[0];

                    for (int i = 1; i < result.Length; i++)
                    {
                        double current = variable[i];

                        // Log growth in percent: 100*ln(current/previous). Example: 100 to 110
                        // gives about 9.53.
                        if (previous == 0 || previous * current < 0)
                            result[i] = variable.missingValue;
                        else
                            result[i] = 100 * Math.Log(current / previous);

                        previous = current;
                    }
                }
                else
                {
                    // For larger lags, need to access values multiple times
                    for (int i = lag; i < result.Length; i++)
                    {
                        double previous = variable[i - lag];
                        double current = variable[i];

                        if (previous == 0 || previous * current < 0)
                            result[i] = variable.missingValue;
                        else
                            result[i] = 100 * Math.Log(current / previous);
                    }
                }

                return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                    "expGrowth{1}({0})", variable.Name, lag), result);
            }

            public NumericalVariable GetExtrapolatedChange(int lag, double length)
            {
                if (lag <= 0) ThrowException.ArgumentOutOfRange("lag");

                // Rescales a change over lag periods to one over length periods. Example: lag 3
                // and length 12 give a factor of 4.
                double extrapolationFactor = (double)length / lag;

                double[] result = new double[variable.Length];

                for (int i = 0; i < lag; i++)
                {
                    result[i] = variable.missingValue;
                }

                if (lag == 1)
                {
                    // For lag 1, don't access previous values all the time
                    double previous = variable[0];

                    for (int i = 1; i < result.Length; i++)
                    {
                        double current = variable[i];

                        result[i] = (current - previous) * extrapolationFactor;

                        previous = current;
                    }
                }
                else
                {
                    // For larger lags, need to access values multiple times
                    for (int i = lag; i < result.Length; i++)
                    {
                        double previous = variable[i - lag];
                        double current = variable[i];

                        result[i] = (current - previous) * extrapolationFactor;
                    }
                }

                return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                    "extChange({0})", variable.Name), result);
            }

            public NumericalVariable GetExtrapolatedPercentChange(int lag, double length)
            {
                if (lag <= 0) ThrowException.ArgumentOutOfRange("lag");

                double extrapolationFactor = (double)length / lag;

                double[] result = new double[variable.Length];

                for (int i = 0; i < lag; i++)
                {
                    result[i] = variable.missingValue;
                }

                if (lag == 1)
                {
                    // For lag 1, don't access previous values all the time
                    double previous = variable[0];

                    for (int i = 1; i < result.Length; i++)
                    {
                        double current = variable[i];

                        if (previous == 0 || previous * current < 0)
                            result[i] = variable.missingValue;
                        else
                            result[i] = 100 * (Math.Pow(current / previous, extrapolationFactor) - 1);

                        previous = current;
                    }
                }
                else
                {
                    // For larger lags, need to access values multiple times
                    for (int i = lag; i < result.Length; i++)
                    {
                        double previous = variable[i - lag];
                        double current = variable[i];

                        if (previous == 0 || previous * current < 0)
                            result[i] = variable.missingValue;
                        else
                            result[i] = 100 * (Math.Pow(current / previous, extrapolationFactor) - 1);
                    }
                }


                return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                    "extChangePct({0})", variable.Name), result);
            }

            /// <summary>
            /// Creates a variable whose values are the difference from the 
            /// logarithms of the current values extrapolated to full length,
            /// as though the difference was over <c>length</c> time spans..
            /// </summary>
            public NumericalVariable GetExtrapolatedGrowthRate(int lag, double length)
            {
                if (lag <= 0) ThrowException.ArgumentOutOfRange("lag");

                double extrapolationFactor = (double)length / lag;

                double[] result = new double[variable.Length];

                for (int i = 0; i < lag; i++)
                {
                    result[i] = variable.missingValue;
                }

                if (lag == 1)
                {
                    // For lag 1, don't access previous values all the time
                    double previous = variable[0];

                    for (int i = 1; i < result.Length; i++)
                    {
                        double current = variable[i];

                        if (previous == 0 || previous * current < 0)
                            result[i] = variable.missingValue;
                        else
                            result[i] = 100 * Math.Log(current / previous) * extrapolationFactor;

                        previous = current;
                    }
                }
                else
                {
                    // For larger lags, need to access values multiple times
                    for (int i = lag; i < result.Length; i++)
                    {
                        double previous = variable[i - lag];
                        double current = variable[i];

                        if (previous == 0 || previous * current < 0)
                            result[i] = variable.missingValue;
                        else
                            result[i] = 100 * Math.Log(current / previous) *
                                extrapolationFactor;
                    }
                }

                return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                    "extExpGrowth({0})", variable.Name), result);
            }

            /* Simple and weighted moving averages
             * ----------------------------------- */




            /// <summary>
            /// Returns a variable whose values are the simple moving average, over
            /// a specified number of observations, of the observations
            /// of the current variable.
            /// </summary>
            /// <param name="length">The number of observations to include in the average calculation.</param>
            /// <returns>
            /// Returns a numerical variable of the same length as the current variable.
            /// The <c>index</c>-th element of the result is the average of the
            /// current variable's values for observations from <c>index - length + 1</c>
            /// through <c>index</c>.
            /// </returns>
            /// <remarks>
            /// The simple moving average SMA_n(x) of a numerical variable x is calculated
            /// as
            /// 
            ///     SMA_n(x)[i] = (x[i] + x[i + 1] + ... + x[i - n + 1]) / n,
            ///     
            /// where i = n - 1, n, ..., N - n, and:
            /// 
            /// 	x = an N-dimensional numerical variable
            /// 	i = an index of x and SMA_n(x) (from 0 to N)
            /// 	n = the number of values to average in each calculation
            /// </remarks>
            public NumericalVariable GetMovingAverage(int length)
            {
                if (length <= 0) ThrowException.ArgumentOutOfRange("length");

                // Same windowing as GetMovingSum, scaled by 1/length. Example: length 3 on
                // [1,2,3,4] gives [m,m,2,3].
                double weight = 1.0 / length;
                double[] result = new double[variable.Length];
                double movingSum = variable.missingValue;
                int lastMissing = -1;

                for (int i = 0; i < Math.Min(length - 1, variable.Length); i++)
                {
                    result[i] = variable.missingValue;

                    double value = variable[i];

                    if (variable.IsMissingValue(value))
                    {
                        movingSum = variable.missingValue;
                        lastMissing = i;
                    }
                    else if (variable.IsMissingValue(movingSum))
                    {
                        movingSum = value;
                    }
                    else movingSum += value;
                }

                for (int i = length - 1; i < variable.Length; i++)
                {
                    double value = variable[i];
                    if (variable.IsMissingValue(value))
                    {
                        movingSum = variable.missingValue;
                        result[i] = variable.missingValue;
                        lastMissing = i;
                    }
                    else
                    {

                        if (variable.IsMissingValue(movingSum))
                        {
                            // Moving sum is reset if missing value encountered
                            movingSum = value;
                        }
                        else
                        {
                            movingSum += value;

                            if (i > lastMissing + length)
                            {
                                // Forget values outside of the range
                                movingSum -= variable[i - length];
                            }
                        }

                        if (i < lastMissing + length)
                            result[i] = variable.missingValue;
                        else result[i] = weight * movingSum;
                    }
                }

                string name = String.Format(
                    CultureInfo.CurrentCulture, "SMA{0}({1})", length,
                    variable.Name);

                return new NumericalVariable(name, result);
            }


            /// <summary>
            /// Returns a variable whose values are the exponentially weighted moving average
            /// calculated from the current variable using a specified smoothing constant.
            /// </summary>
            /// <param name="smoothingConstant">The smoothing constant. Must be positive and at most one.</param>
            /// <remarks>
            /// The smoothing constant is sometimes calculated from the number
            /// n of observations (or "days") to weigh, as C = 2 / (1 + n).
            /// </remarks>
            public NumericalVariable GetExponentialMovingAverage(
                double smoothingConstant)
            {
                if (smoothingConstant <= 0 || smoothingConstant > 1)
                    ThrowException.ArgumentOutOfRange("smoothingConstant");

                double[] result = new double[variable.Length];

                int i = 0;
                
                // Find the first observed value
                while (variable.IsMissingValue(variable[i])) i++;

                result[i] = variable[i];

                for (int j = i + 1; j < variable.Length; j++)
                {
                    // EMA[j] = EMA[j-1] + C*(x[j] - EMA[j-1]). Example: C = 0.5, previous 10, x =
                    // 14 gives 12.
                    result[j] = (variable[j] - result[j - 1]) *
                        smoothingConstant + result[j - 1];
                }

                string name = String.Format(
                    CultureInfo.CurrentCulture, "EMA({0})",
                    variable.Name);

                return new NumericalVariable(name, result);
            }

            /// <summary>
            /// Returns a variable whose values are the exponentially weighted moving average
            /// calculated from the current variable using the specified number of observations (or days).
            /// </summary>
            /// <param name="length">The number of observations (or days) to weigh when calculating the average.</param>
            /// <remarks>
            /// The smoothing constant used in the moving average calculation
            /// is calculated as 2.0 / (length + 1).
            /// </remarks>
            public NumericalVariable GetExponentialMovingAverage(
                int length)
            {
                if (length <= 0) ThrowException.ArgumentOutOfRange("length");

                // Example: length 9 gives a smoothing constant of 2/10 = 0.2.
                var result = GetExponentialMovingAverage(2.0 / (1 + length));
                result.Name = String.Format(
                    CultureInfo.CurrentCulture,
                    "EMA{0}({1})", length, variable.Name);


                return result;
            }


            /// <summary>
            /// Returns a variable whose values are the weighted moving average, over
            /// a specified number of observations, of the observations
            /// of the current variable.
            /// </summary>
            /// <param name="weights">An ordered list of weights applied to the current variable's values.</param>
            /// <param name="currentWeightIndex">The index in the weights list that corresponds to today's value.</param>
            /// <remarks>
            /// The weights vector [w[0], w[1], ..., w[n]] defines the influence on
            /// the moving average of the n + 1 most recent values, ordered by date.
            /// currentWeightIndex specifies where in the list today's weight is found.
            /// 
            /// The weighted moving average WMA[n] is defined as:
            ///     WMA_n(x)[i] = (w[0] x[i-n] + w[1] x[i-n+1] + ... + w[n] x[i]) / (w[0] + ... + w[n]),
            /// where i = 0 to N the number of observations, x is a variable and w is a weight vector with n + 1 components.
            /// </remarks>
            public NumericalVariable GetWeightedMovingAverage(
                double[] weights, int currentWeightIndex)
            {
                if (weights == null) ThrowException.ArgumentNull("weights");
                if (currentWeightIndex < 0 || currentWeightIndex >= weights.Length) ThrowException.ArgumentOutOfRange("currentWeightIndex");

                int length = weights.Length;
                if (length == 0) throw new InsufficientDataException(0, length);
                if (variable.Length < length) throw new InsufficientDataException(length, variable.Length);

                double[] result = new double[variable.Length];

                double weightSum = weights[0];
                for (int i = 1; i < length; i++)
                    weightSum += weights[i];
                // Normalising by the weight sum keeps a constant series unchanged. Weights that
                // sum to zero give infinite results.
                double scaleFactor = 1 / weightSum;

                // weights[currentWeightIndex] applies to x[i]. weights[j] applies to x[i - j +
                // currentWeightIndex], so lower j reaches further ahead. Positions whose window
                // would leave the data get the missing value.
                for (int i = 0; i < length - 1 - currentWeightIndex; i++)
                    result[i] = variable.missingValue;

                for (int i = length - 1 - currentWeightIndex;
                    i < variable.Length - currentWeightIndex; i++)
                {
                    double currentMovingSum = 0;
                    for (int j = 0; j < length; j++)
                    {
                        currentMovingSum += variable[i - (j - currentWeightIndex)] *
                            weights[j];
                    }
                    result[i] = currentMovingSum * scaleFactor;
                }

                for (int i = variable.Length - currentWeightIndex;
                    i < variable.Length; i++)
                    result[i] = variable.missingValue;


                string name = String.Format(
                    CultureInfo.CurrentCulture, "WMA{0}({1})", length,
                    variable.Name);

                return new NumericalVariable(name, result);
            }

            public NumericalVariable GetWeightedMovingAverage(
                Vector weights, int currentWeightIndex)
            {
                if (weights == null) ThrowException.ArgumentNull("weights");
                if (currentWeightIndex < 0 || currentWeightIndex >= weights.Length) ThrowException.ArgumentOutOfRange("currentWeightIndex");

                int length = weights.Length;
                if (variable.Length < length) throw new InsufficientDataException(length, variable.Length);

                double[] result = new double[variable.Length];

                double weightSum = weights[0];
                for (int i = 1; i < length; i++)
                    weightSum += weights[i];
                double scaleFactor = 1 / weightSum;

                for (int i = 0; i < length - 1 - currentWeightIndex; i++)
                    result[i] = variable.missingValue;

                for (int i = length - 1 - currentWeightIndex;
                    i < variable.Length - currentWeightIndex; i++)
                {
                    double currentMovingSum = 0;
                    for (int j = 0; j < length; j++)
                    {
                        currentMovingSum += variable[i - (j - currentWeightIndex)] *
                            weights[j];
                    }
                    result[i] = currentMovingSum * scaleFactor;

                }

                for (int i = variable.Length - currentWeightIndex;
                    i < variable.Length; i++)
                    result[i] = variable.missingValue;


                string name = String.Format(
                    CultureInfo.CurrentCulture, "WMA{0}({1})", length,
                    variable.Name);

                return new NumericalVariable(name, result);
            }


            /// <summary>
            /// Returns a variable whose values are the weighted moving average, over
            /// a specified number of observations, of the observations
            /// of the current variable.
            /// </summary>
            /// <param name="weights">An ordered list of weights applied to the current variable's values.</param>
            public NumericalVariable GetWeightedMovingAverage(
                double[] weights)
            {
                return GetWeightedMovingAverage(weights, 0);
            }


            public NumericalVariable GetWeightedMovingAverage(
                Vector weights)
            {
                return GetWeightedMovingAverage(weights, 0);
            }

            /// <summary>
            /// Returns a variable whose values are the moving average, over
            /// a specified number of observations, of the observations
            /// of the current variable.
            /// </summary>
            /// <param name="length">The number of observations to include in the calculation of each average value.</param>
            /// <param name="weights">A list of weights applied to the current variable's observations.</param>
            /// <remarks>
            /// This method calculates a weighted moving average of the current variable's
            /// values. A weighted moving average is calculates as
            /// 
            ///     WMA_n(x)[j] = sum of (w[i] x[j + i]; i = 0, 1, ..., n - 1) / weight of n most recent observations,
            ///     
            /// where n is the specified number of days.
            /// </remarks>
            public NumericalVariable GetWeightedMovingAverage(int length,
                NumericalVariable weights)
            {
                // The weights are a second variable, aligned with this one by index. Each window
                // value is the weighted mean Σw·x/Σw over that window.
                if (length <= 0 || length >= variable.Length)
                    ThrowException.ArgumentOutOfRange("length");

                if (weights == null) ThrowException.ArgumentNull("weights");

                if (variable.Length != weights.Length)
                    throw new DimensionMismatchException(DimensionType.Length, "weights",
                        DimensionType.Length);

                double[] result = new double[variable.Length];

                double movingSum = variable.missingValue;
                double totalWeight = variable.missingValue;

                int lastMissing = -1;

                for (int i = 0; i < Math.Min(length - 1, variable.Length); i++)
                {
                    result[i] = variable.missingValue;

                    double value = variable[i];
                    double weight = weights[i];

                    if (variable.IsMissingValue(value) ||
                        weights.IsMissingValue(weight))
                    {
                        movingSum = variable.missingValue;
                        lastMissing = i;
                    }
                    else if (variable.IsMissingValue(movingSum))
                    {
                        movingSum = value * weight;
                        totalWeight = weight;
                    }
                    else
                    {
                        movingSum += value * weight;
                        totalWeight += weight;
                    }
                }

                for (int i = length - 1; i < variable.Length; i++)
                {
                    double value = variable[i];
                    double weight = weights[i];

                    if (variable.IsMissingValue(value) ||
                        weights.IsMissingValue(weight))
                    {
                        // If the value is missing, we can't put out anything
                        movingSum = variable.missingValue;
                        result[i] = variable.missingValue;
                        lastMissing = i;
                    }
                    else
                    {

                        if (variable.IsMissingValue(movingSum))
                        {
                            // Moving sum is reset if missing value encountered
                            movingSum = weight * value;
                            totalWeight = weight;
                        }
                        else
                        {
                            movingSum += weight * value;
                            totalWeight += weight;

                            if (i > lastMissing + length)
                            {
                                // Forget values outside of the range
                                movingSum -= variable[i - length] * weights[i - length];
                                totalWeight -= weights[i - length];
                            }
                        }

                        if (i < lastMissing + length)
                            result[i] = variable.missingValue;
                        else result[i] = movingSum / totalWeight;

                    }
                }

                string name = String.Format(
                    CultureInfo.CurrentCulture, "SMA{0}({1})", length,
                    variable.Name);

                return new NumericalVariable(name, result);



            }

            /* Summation within periods
             * ------------------------ */


            public NumericalVariable GetPeriodToDateValues(
                DateTimeVariable startOfPeriod,
                DateTimeVariable startOfSummaryPeriod,
                BoundaryIntervalBehavior startBehavior,
                BoundaryIntervalBehavior endBehavior)
            {
                if (startOfPeriod == null)
                    ThrowException.ArgumentNull("startOfPeriod");
                if (startOfSummaryPeriod == null)
                    ThrowException.ArgumentNull("startOfSummaryPeriod");

                if (startOfPeriod.Length != variable.Length)
                    throw new DimensionMismatchException(DimensionType.Length,
                        "startOfPeriod", DimensionType.Length);


                double[] result = new double[variable.Length];

                int i = 0;
                int j = 0;

                // Exclude: observations before the first boundary date are blanked, and that
                // boundary only starts the first period.
                if (startBehavior == BoundaryIntervalBehavior.Exclude)
                {
                    // Find the first value inside the summary period
                    while (i < result.Length)
                    {
                        if (startOfPeriod[i] >= startOfSummaryPeriod[0])
                            break;

                        result[i++] = variable.missingValue;
                    }

                    j = 1;
                }

                // Each period restarts the running sum at its first observation. The period ends
                // before the next boundary date.
                while (i < result.Length && j < startOfSummaryPeriod.Length)
                {
                    double periodSum = variable[i];
                    DateTime endDate = startOfSummaryPeriod[j];

                    result[i++] = periodSum;

                    while (i < result.Length && startOfPeriod[i] < endDate)
                    {
                        periodSum += variable[i];
                        result[i++] = periodSum;
                    }

                    // The period ends; move to the next period
                    j++;
                }

                if (endBehavior == BoundaryIntervalBehavior.Exclude)
                {
                    while (i < result.Length)
                    {
                        result[i++] = variable.missingValue;
                    }
                }
                else if (i < result.Length)
                {
                    // The last period is not complete, so we use the information
                    // we have as soon as it begins.

                    double periodSum = 0;

                    while (i < result.Length)
                    {
                        periodSum += variable[i];
                        result[i++] = periodSum;
                    }
                }

                return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                    "psum({0})", variable.Name), result);
            }



            public NumericalVariable GetPeriodToDateValues(
                int[] bounds,
                BoundaryIntervalBehavior startBehavior,
                BoundaryIntervalBehavior endBehavior)
            {
                if (bounds == null)
                    ThrowException.ArgumentNull("bounds");

                // Bounds are positions of period starts, checked against the variable length. They
                // are expected in ascending order.
                Messages.VerifyIndexesAreInRange(bounds, 0, variable.Length);

                double[] result = new double[variable.Length];

                int i = 0;
                int j = 0;

                if (startBehavior == BoundaryIntervalBehavior.Exclude)
                {
                    // Find the first value inside the summary period
                    int end = Math.Min(result.Length, bounds[0]);
                    while (i < end)
                    {
                        result[i++] = variable.missingValue;
                    }

                    j = 1;
                }

                while (i < result.Length && j < bounds.Length)
                {
                    double periodSum = variable[i];

                    // Store the value from the place we just got it
                    result[i++] = periodSum;

                    // Find the end of the period
                    int end = Math.Min(result.Length, bounds[j]);
                    while (i < end)
                    {
                        periodSum += variable[i];
                        result[i++] = periodSum;
                    }

                    // The period ends; move to the next period
                    j++;
                }

                if (endBehavior == BoundaryIntervalBehavior.Exclude)
                {
                    while (i < result.Length)
                    {
                        result[i++] = variable.missingValue;
                    }
                }
                else if (i < result.Length)
                {
                    // The last period is not complete, so we use the information
                    // we have as soon as it begins.

                    double periodSum = 0;

                    while (i < result.Length)
                    {
                        periodSum += variable[i];
                        result[i++] = periodSum;
                    }
                }

                return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                    "psum({0})", variable.Name), result);
            }

            /// <summary>
            /// Returns a variable whose values are the differences between
            /// consecutive values within every period.
            /// </summary>
            public NumericalVariable GetPeriodToDateDifferences(
                DateTimeVariable startOfPeriod,
                DateTimeVariable startOfSummaryPeriod,
                BoundaryIntervalBehavior startBehavior,
                BoundaryIntervalBehavior endBehavior)
            {
                if (startOfPeriod == null)
                    ThrowException.ArgumentNull("startOfPeriod");
                if (startOfSummaryPeriod == null)
                    ThrowException.ArgumentNull("startOfSummaryPeriod");

                if (startOfPeriod.Length != variable.Length)
                    throw new DimensionMismatchException(DimensionType.Length,
                        "startOfPeriod", DimensionType.Length);


                double[] result = new double[variable.Length];

                int i = 0;
                int j = 0;

                if (startBehavior == BoundaryIntervalBehavior.Exclude)
                {
                    // Find the first value inside the summary period
                    while (i < result.Length)
                    {
                        if (startOfPeriod[i] >= startOfSummaryPeriod[0])
                            break;

                        result[i++] = variable.missingValue;
                    }

                    j = 1;
                }

                // The first observation of a period is output as is. Later ones give the change
                // from the previous observation.
                while (i < result.Length && j < startOfSummaryPeriod.Length)
                {
                    double periodStart = variable[i];
                    DateTime endDate = startOfSummaryPeriod[j];

                    result[i++] = periodStart;

                    while (i < result.Length && startOfPeriod[i] < endDate)
                    {
                        double latest = variable[i];
                        result[i++] = latest - periodStart;

                        periodStart = latest;
                    }

                    // The period ends; move to the next period
                    j++;
                }

                if (endBehavior == BoundaryIntervalBehavior.Exclude)
                {
                    while (i < result.Length)
                    {
                        result[i++] = variable.missingValue;
                    }
                }
                else if (i < result.Length)
                {
                    // The last period is not complete, so we use the information
                    // we have as soon as it begins.

                    double periodStart = variable[i];

                    while (i < result.Length)
                    {
                        double latest = variable[i];
                        result[i++] = latest - periodStart;

                        periodStart = latest;
                    }
                }

                return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                    "pdiff({0})", variable.Name), result);
            }



            public NumericalVariable GetPeriodToDateDifferences(
                int[] bounds,
                BoundaryIntervalBehavior startBehavior,
                BoundaryIntervalBehavior endBehavior)
            {
                if (bounds == null)
                    ThrowException.ArgumentNull("bounds");

                Messages.VerifyIndexesAreInRange(bounds, 0, variable.Length);

                double[] result = new double[variable.Length];

                int i = 0;
                int j = 0;

                if (startBehavior == BoundaryIntervalBehavior.Exclude)
                {
                    // Find the first value inside the summary period
                    int end = Math.Min(result.Length, bounds[0]);
                    while (i < end)
                    {
                        result[i++] = variable.missingValue;
                    }

                    j = 1;
                }

                while (i < result.Length && j < bounds.Length)
                {
                    double periodStart = variable[i];
                    
                    result[i++] = periodStart;

                    // Find the end of the period
                    int end = Math.Min(result.Length, bounds[j]);
                    while (i < end)
                    {
                        double latest = variable[i];
                        result[i++] = latest - periodStart;

                        periodStart = latest;
                    }

                    // The period ends; move to the next period
                    j++;
                }

                if (endBehavior == BoundaryIntervalBehavior.Exclude)
                {
                    while (i < result.Length)
                    {
                        result[i++] = variable.missingValue;
                    }
                }
                else if (i < result.Length)
                {
                    // The last period is not complete, so we use the information
                    // we have as soon as it begins.

                    double periodStart = variable[i];

                    while (i < result.Length)
                    {
                        double latest = variable[i];
                        result[i++] = latest - periodStart;

                        periodStart = latest;
                    }

                }

                return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                    "pdiff({0})", variable.Name), result);
            }

            /// <summary>
            /// Sums value magnitudes on days when the reference is positive and when it is
            /// negative, then returns their ratio over the window.
            /// </summary>
            public NumericalVariable GetPositiveToNegativeRatio(int length, NumericalVariable referenceVariable)
            {
                if (length < 0) ThrowException.ArgumentOutOfRange("length");
                if (referenceVariable == null) ThrowException.ArgumentNull("referenceVariable");

                if (variable.Length != referenceVariable.Length)
                    throw new DimensionMismatchException(DimensionType.Length, "referenceVariable",
                        DimensionType.Length);

                double[] result = new double[variable.Length];

                // Variables for the moving sums of the positive numbers and
                // the negative numbers (outside the moving window)
                double positiveSum = variable.missingValue;
                double negativeSum = variable.missingValue;

                int lastMissing = -1;

                // For the first days of the series, we don't have enough
                // information to form the moving sum
                for (int i = 0; i < Math.Min(length - 1, variable.Length); i++)
                {
                    result[i] = variable.missingValue;

                    double value = variable[i];

                    if (variable.IsMissingValue(value))
                    {
                        positiveSum = variable.missingValue;
                        negativeSum = variable.missingValue;
                        lastMissing = i;
                    }
                    else if (variable.IsMissingValue(positiveSum))
                    {
                        // When the sums restart, the sign of the reference decides which sum gets
                        // the value. A zero reference leaves both sums at 0.
                        positiveSum = negativeSum = 0;

                        if (referenceVariable[i] > 0)
                        {
                            positiveSum = value;
                            negativeSum = 0;
                        }
                        else if (referenceVariable[i] < 0)
                        {
                            positiveSum = 0;
                            negativeSum = -value;
                        }
                    }
                    else if (referenceVariable[i] > 0)
                        positiveSum += value;
                    else if (referenceVariable[i] < 0)
                        negativeSum -= value;
                }

                // Moving sums go in the period start - 1 + length element
                // of the result.
                for (int i = length - 1; i < variable.Length; i++)
                {
                    double value = variable[i];
                    if (variable.IsMissingValue(value))
                    {
                        positiveSum = negativeSum = variable.missingValue;
                        result[i] = positiveSum;
                        lastMissing = i;
                    }
                    else
                    {

                        if (variable.IsMissingValue(positiveSum))
                        {
                            // Moving sum is reset if missing value encountered
                            positiveSum = negativeSum = 0;
                            if (referenceVariable[i] > 0)
                                positiveSum = value;
                            else if (referenceVariable[i] < 0)
                                negativeSum = -value;
                        }
                        else
                        {
                            // Add in the latest day
                            if (referenceVariable[i] > 0)
                            {
                                positiveSum += value;
                            }
                            else if (referenceVariable[i] < 0)
                                negativeSum -= value;

                            if (i > lastMissing + length)
                            {
                                // Forget values outside of the range
                                value = variable[i - length];
                                if (referenceVariable[i - length] > 0)
                                {
                                    positiveSum -= value;
                                }
                                else if (referenceVariable[i - length] < 0)
                                    negativeSum += value;
                            }
                        }

                        if (i < lastMissing + length)
                            result[i] = variable.missingValue;
                        else result[i] = positiveSum / negativeSum;
                    }
                }
                return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                    "ratio{1}({0})", variable.Name, length), result);
            }

            public NumericalVariable GetPositiveToNegativeIndex(int length, NumericalVariable referenceVariable)
            {
                if (length < 0) ThrowException.ArgumentOutOfRange("length");
                if (referenceVariable == null) ThrowException.ArgumentNull("referenceVariable");

                if (variable.Length != referenceVariable.Length)
                    throw new DimensionMismatchException(DimensionType.Length, "referenceVariable",
                        DimensionType.Length);

                double[] result = new double[variable.Length];

                // Variables for the moving sums of the positive numbers and
                // the negative numbers (outside the moving window)
                double positiveSum = variable.missingValue;
                double negativeSum = variable.missingValue;

                int lastMissing = -1;

                // For the first days of the series, we don't have enough
                // information to form the moving sum
                for (int i = 0; i < Math.Min(length - 1, variable.Length); i++)
                {
                    result[i] = variable.missingValue;

                    double value = variable[i];

                    if (variable.IsMissingValue(value))
                    {
                        positiveSum = variable.missingValue;
                        negativeSum = variable.missingValue;
                        lastMissing = i;
                    }
                    else if (variable.IsMissingValue(positiveSum))
                    {
                        positiveSum = negativeSum = 0;

                        if (referenceVariable[i] > 0)
                        {
                            positiveSum = value;
                            negativeSum = 0;
                        }
                        else if (referenceVariable[i] < 0)
                        {
                            positiveSum = 0;
                            negativeSum = -value;
                        }
                    }
                    else if (referenceVariable[i] > 0)
                        positiveSum += value;
                    else if (referenceVariable[i] < 0)
                        negativeSum -= value;
                }

                // Moving sums go in the period start - 1 + length element
                // of the result.
                for (int i = length - 1; i < variable.Length; i++)
                {
                    double value = variable[i];
                    if (variable.IsMissingValue(value))
                    {
                        positiveSum = negativeSum = variable.missingValue;
                        result[i] = positiveSum;
                        lastMissing = i;
                    }
                    else
                    {

                        if (variable.IsMissingValue(positiveSum))
                        {
                            // Moving sum is reset if missing value encountered
                            positiveSum = negativeSum = 0;
                            if (referenceVariable[i] > 0)
                                positiveSum = value;
                            else if (referenceVariable[i] < 0)
                                negativeSum = -value;
                        }
                        else
                        {
                            // Add in the latest day
                            if (referenceVariable[i] > 0)
                                positiveSum += value;
                            else if (referenceVariable[i] < 0)
                                negativeSum -= value;

                            if (i > lastMissing + length)
                            {
                                // Forget values outside of the range
                                value = variable[i - length];
                                if (referenceVariable[i - length] > 0)
                                    positiveSum -= value;
                                else if (referenceVariable[i - length] < 0)
                                    negativeSum += value;
                            }
                        }

                        if (i < lastMissing + length)
                            result[i] = variable.missingValue;
                        else result[i] = 100.0 - 100 / (1 + positiveSum / negativeSum);

                    }
                }
                return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                    "index{1}({0})", variable.Name, length), result);
            }



            public NumericalVariable GetReferenceIndex(
                int baseIndex, double indexBaseValue)
            {
                if (baseIndex < 0 || baseIndex >= variable.Length)
                    ThrowException.ArgumentOutOfRange("baseIndex");

                return GetReferenceIndex(baseIndex, baseIndex, indexBaseValue);
            }

            public NumericalVariable GetReferenceIndex(
                int baseStartIndex, int baseEndIndex, double indexBaseValue)
            {

                if (baseStartIndex < 0 || baseStartIndex >= variable.Length)
                    ThrowException.ArgumentOutOfRange("baseStartIndex");
                if (baseEndIndex < 0 || baseEndIndex >= variable.Length)
                    ThrowException.ArgumentOutOfRange("baseEndIndex");

                if (baseStartIndex > baseEndIndex)
                    throw new ArgumentException(Resources.GetString(
                        "upperLessThanLowerBound"));

                double total = 0;
                for (int i = baseStartIndex; i <= baseEndIndex; i++)
                {
                    total += variable[i];


                }

                // Scales so that the base observations sum to indexBaseValue. Example: a base
                // total of 50 with value 100 doubles every value.
                double target = indexBaseValue / total;

                return NumericalVariable.Multiply(target, variable);
            }





            /* Normalization
             * ------------- */

            public NumericalVariable GetBoxCoxTransform(double lambda)
            {
                double[] result = new double[variable.Length];
                // Lambda 0 is the log limit of (x^λ - 1)/λ.
                if (lambda == 0)
                {
                    for (int i = 0; i < variable.Length; i++)
                    {
                        result[i] = Math.Log(variable[i]);
                    }
                }
                else
                {
                    for (int i = 0; i < variable.Length; i++)
                    {
                        result[i] = (Math.Pow(variable[i], lambda) - 1) / lambda;
                    }
                }
                return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                    "BoxCox({1})({0})", variable.Name, lambda), result);
            }

        }

        #endregion // Transforms


        #region Filters

        /// <summary>
        /// Returns the set of filters that can be applied to numerical variables.
        /// </summary>
        public NumericalFilters Filters
        {
            get
            {
                return new NumericalFilters(this);
            }
        }

        /// <summary>
        /// These filters work on unfiltered storage, so the resulting Filter refers to storage
        /// positions and to the full length.
        /// </summary>
        public struct NumericalFilters
        {
            NumericalVariable variable;

            internal NumericalFilters(NumericalVariable variable)
            {
                this.variable = variable;
            }


            /* Filters that select based on the value of the variable
             * ------------------------------------------------------ */

            public Filter LessThan(double value)
            {
                DataVector<double> d = variable.data;
                int[] indexes = new int[d.length];

                int count = 0;

                for (int i = 0; i < d.length; i++)
                {
                    double x = d[i];

                    if (!variable.IsMissingValue(x) && x < value)
                        indexes[count++] = i;
                }

                return new Filter(d.length, count, indexes, true);
            }

            public Filter LessThanOrEqualTo(double value)
            {
                DataVector<double> d = variable.data;
                int[] indexes = new int[d.length];

                int count = 0;

                for (int i = 0; i < d.length; i++)
                {
                    double x = d[i];

                    if (!variable.IsMissingValue(x) && x <= value)
                        indexes[count++] = i;
                }

                return new Filter(d.length, count, indexes, true);
            }

            public Filter GreaterThan(double value)
            {
                DataVector<double> d = variable.data;
                int[] indexes = new int[d.length];

                int count = 0;

                for (int i = 0; i < d.length; i++)
                {
                    double x = d[i];

                    if (!variable.IsMissingValue(x) && x > value)
                        indexes[count++] = i;
                }

                return new Filter(d.length, count, indexes, true);
            }

            public Filter GreaterThanOrEqualTo(double value)
            {
                DataVector<double> d = variable.data;
                int[] indexes = new int[d.length];

                int count = 0;

                for (int i = 0; i < d.length; i++)
                {
                    double x = d[i];

                    if (!variable.IsMissingValue(x) && x >= value)
                        indexes[count++] = i;
                }

                return new Filter(d.length, count, indexes, true);
            }

            public Filter Between(double lowerBound, double upperBound)
            {
                DataVector<double> d = variable.data;
                int[] indexes = new int[d.length];

                int count = 0;

                for (int i = 0; i < d.length; i++)
                {
                    double x = d[i];

                    // No missing value check. A NaN fails both comparisons and is left out, but a
                    // non-NaN missing value inside the range is selected.
                    if (lowerBound <= x && x <= upperBound)
                        indexes[count++] = i;
                }

                return new Filter(d.length, count, indexes, true);
            }

            public Filter NotBetween(double lowerBound, double upperBound)
            {
                DataVector<double> d = variable.data;
                int[] indexes = new int[d.length];

                int count = 0;

                for (int i = 0; i < d.length; i++)
                {
                    double x = d[i];

                    // A NaN fails both comparisons, so it is not selected. A non-NaN missing value
                    // outside the range is selected.
                    if (lowerBound > x || x > upperBound)
                        indexes[count++] = i;
                }

                return new Filter(d.length, count, indexes, true);
            }


            public Filter EqualTo(double value)
            {
                DataVector<double> d = variable.data;
                int[] indexes = new int[d.length];

                int count = 0;

                for (int i = 0; i < d.length; i++)
                {
                    double x = d[i];

                    if (!variable.IsMissingValue(x) && x == value)
                        indexes[count++] = i;
                }

                return new Filter(d.length, count, indexes, true);
            }

            /// <summary>
            /// Selects observations (cases) whose value is roughly the
            /// same as the specified value.
            /// </summary>
            /// <param name="value">The value to compare to.</param>
            /// <param name="tolerance">The tolerance by which the two values can differ.</param>
            public Filter EqualTo(double value, double tolerance)
            {
                if (tolerance < 0)
                    ThrowException.ArgumentOutOfRange("tolerance");

                DataVector<double> d = variable.data;
                int[] indexes = new int[d.length];

                int count = 0;

                for (int i = 0; i < d.length; i++)
                {
                    if (Math.Abs(d[i] - value) <= tolerance)
                        indexes[count++] = i;
                }

                return new Filter(d.length, count, indexes, true);
            }


            /// <summary>
            /// Selects observations (cases) whose value is different from the 
            /// specified value.
            /// </summary>
            /// <param name="value">The value to compare to.</param>
            /// <returns>
            /// A filter that selects all observations (cases) except those whose value
            /// is the specified value.
            /// </returns>
            /// <example>
            /// This example selects all values that are not 12:
            /// <code language="C#">
            /// Filter filter = myVariable.Filters.NotEqualTo(12);
            /// </code>
            /// </example>
            public Filter NotEqualTo(double value)
            {
                DataVector<double> d = variable.data;
                int[] indexes = new int[d.length];

                int count = 0;

                for (int i = 0; i < d.length; i++)
                {
                    double x = d[i];

                    if (!variable.IsMissingValue(x) && x != value)
                        indexes[count++] = i;
                }

                return new Filter(d.length, count, indexes, true);
            }

            /// <summary>
            /// Selects observations (cases) whose value is different from the 
            /// specified value by more than <c>tolerance</c> in either direction.
            /// </summary>
            /// <param name="value">The value to compare to.</param>
            /// <param name="tolerance">The tolerance by which the two values may differ.</param>
            public Filter NotEqualTo(double value, double tolerance)
            {
                if (tolerance < 0)
                    ThrowException.ArgumentOutOfRange("tolerance");

                DataVector<double> d = variable.data;
                int[] indexes = new int[d.length];

                int count = 0;

                for (int i = 0; i < d.length; i++)
                {
                    if (Math.Abs(d[i] - value) > tolerance)
                        indexes[count++] = i;
                }

                return new Filter(d.length, count, indexes, true);
            }


            public Filter Outliers(double minimumDeviation)
            {
                DataVector<double> d = variable.data;

                double mean = variable.Mean;
                // The threshold is |k|·s from the mean, with the sample standard deviation of the
                // filtered values.
                double minimumAbsoluteDeviation =
                    Math.Abs(minimumDeviation * variable.StandardDeviation);

                int[] indexes = new int[d.length];

                int count = 0;

                for (int i = 0; i < d.length; i++)
                {
                    double x = d[i];

                    if (!variable.IsMissingValue(x) &&
                        Math.Abs(x - mean) > minimumAbsoluteDeviation)
                        indexes[count++] = i;
                }

                return new Filter(d.length, count, indexes, true);
            }

            public Filter ExcludeOutliers(double maximumDeviation)
            {
                DataVector<double> d = variable.data;

                double mean = variable.Mean;
                double maximumAbsoluteDeviation =
                    Math.Abs(maximumDeviation * variable.StandardDeviation);

                int[] indexes = new int[d.length];

                int count = 0;

                for (int i = 0; i < d.length; i++)
                {
                    double x = d[i];

                    if (!variable.IsMissingValue(x) &&
                        Math.Abs(x - mean) <= maximumAbsoluteDeviation)
                        indexes[count++] = i;
                }

                return new Filter(d.length, count, indexes, true);
            }


            /// <summary>
            /// Creates a filter that selects observations (cases) where the values of this
            /// variable are less than the values of the other variable.
            /// </summary>
            /// <param name="variable">The variable to compare to.</param>
            /// <remarks>
            /// <para>
            /// The result creates a filter which selects those observations where the value
            /// of the current variable is less than the corresponding value
            /// of the specified variable. For example, if the current variable's values 
            /// are [0, 1, 2, 3] and those of the specified variable are [1, 1, 1, 1], then
            /// the filter selects the first element.
            /// </para>
            /// </remarks>
            public Filter LessThan(NumericalVariable variable)
            {
                DataVector<double> d = this.variable.data;

                if (variable == null) ThrowException.ArgumentNull("variable");

                if (variable.Length != d.length)
                    throw new DimensionMismatchException(DimensionType.Length, "variable",
                        DimensionType.Length);

                int[] indexes = new int[d.length];

                int count = 0;

                for (int i = 0; i < d.length; i++)
                {
                    double x = d[i];

                    if (!this.variable.IsMissingValue(x))
                    {
                        double y = variable[i];

                        if (!variable.IsMissingValue(y) && x < y)
                            indexes[count++] = i;
                    }
                }

                return new Filter(d.length, count, indexes, true);
            }


            /// <summary>
            /// Creates a filter that selects observations (cases) where the values of this
            /// variable are less than or equal to the values of the other variable.
            /// </summary>
            /// <param name="variable">The variable to compare to.</param>
            /// <remarks>
            /// <para>
            /// The result creates a filter which selects those observations where the value
            /// of the current variable are less than or equal to the corresponding value
            /// of the specified variable. For example, if the current variable's values 
            /// are [0, 1, 2, 3] and those of the specified variable are [1, 1, 1, 1], then
            /// the filter selects the first two elements.
            /// </para>
            /// </remarks>
            public Filter LessThanOrEqualTo(NumericalVariable
                variable)
            {
                DataVector<double> d = this.variable.data;

                if (variable == null) ThrowException.ArgumentNull("variable");

                if (variable.Length != d.length)
                    throw new DimensionMismatchException(DimensionType.Length, "variable",
                        DimensionType.Length);

                int[] indexes = new int[d.length];

                int count = 0;

                for (int i = 0; i < d.length; i++)
                {
                    double x = d[i];

                    if (!this.variable.IsMissingValue(x))
                    {
                        double y = variable[i];

                        if (!variable.IsMissingValue(y) && x <= y)
                            indexes[count++] = i;
                    }
                }

                return new Filter(d.length, count, indexes, true);
            }



            /// <summary>
            /// Creates a filter that selects observations (cases) where the values of this
            /// variable are greater than the values of the other variable.
            /// </summary>
            /// <param name="variable">The variable to compare to.</param>
            /// <remarks>
            /// <para>
            /// The result creates a filter which selects those observations where the value
            /// of the current variable is greater than the corresponding value
            /// of the specified variable. For example, if the current variable's values 
            /// are [0, 1, 2, 3] and those of the specified variable are [1, 1, 1, 1], then
            /// the filter selects the last two elements.
            /// </para>
            /// </remarks>
            public Filter GreaterThan(NumericalVariable variable)
            {
                DataVector<double> d = this.variable.data;

                if (variable == null) ThrowException.ArgumentNull("variable");

                if (variable.Length != d.length)
                    throw new DimensionMismatchException(DimensionType.Length, "variable",
                        DimensionType.Length);

                int[] indexes = new int[d.length];

                int count = 0;

                for (int i = 0; i < d.length; i++)
                {
                    double x = d[i];

                    if (!this.variable.IsMissingValue(x))
                    {
                        double y = variable[i];

                        if (!variable.IsMissingValue(y) && x > y)
                            indexes[count++] = i;
                    }
                }

                return new Filter(d.length, count, indexes, true);
            }



            /// <summary>
            /// Creates a filter that selects observations (cases) where the values of this
            /// variable are greater than or equal to the values of the other variable.
            /// </summary>
            /// <param name="variable">The variable to compare to.</param>
            /// <remarks>
            /// <para>
            /// The result creates a filter which selects those observations where the value
            /// of the current variable is greater than or equal to the corresponding value
            /// of the specified variable. For example, if the current variable's values 
            /// are [0, 1, 2, 3] and those of the specified variable are [1, 1, 1, 1], then
            /// the filter selects the last three elements.
            /// </para>
            /// </remarks>
            public Filter GreaterThanOrEqualTo(NumericalVariable variable)
            {
                DataVector<double> d = this.variable.data;

                if (variable == null) ThrowException.ArgumentNull("variable");

                if (variable.Length != d.length)
                    throw new DimensionMismatchException(DimensionType.Length, "variable",
                        DimensionType.Length);

                int[] indexes = new int[d.length];

                int count = 0;

                for (int i = 0; i < d.length; i++)
                {
                    double x = d[i];

                    if (!this.variable.IsMissingValue(x))
                    {
                        double y = variable[i];

                        if (!variable.IsMissingValue(y) && x >= y)
                            indexes[count++] = i;
                    }
                }

                return new Filter(d.length, count, indexes, true);
            }

            /// <summary>
            /// Creates a filter that selects observations (cases) where the value of this
            /// variable is between the values of the specified variables.
            /// </summary>
            /// <param name="lowerBound">The variable that defines the lower bound of the range.</param>
            /// <param name="upperBound">The variable that defines the upper bound of the range.</param>
            public Filter Between(NumericalVariable lowerBound,
                NumericalVariable upperBound)
            {
                DataVector<double> d = variable.data;

                if (lowerBound == null) ThrowException.ArgumentNull("lowerBound");
                if (upperBound == null) ThrowException.ArgumentNull("upperBound");

                if (lowerBound.Length != d.length)
                    throw new DimensionMismatchException(DimensionType.Length, "lowerBound",
                        DimensionType.Length);

                if (upperBound.Length != d.length)
                    throw new DimensionMismatchException(DimensionType.Length, "upperBound",
                        DimensionType.Length);

                int[] indexes = new int[d.length];

                int count = 0;

                for (int i = 0; i < d.length; i++)
                {
                    double x = d[i];

                    if (!variable.IsMissingValue(x))
                    {
                        double y = lowerBound[i];
                        if (!lowerBound.IsMissingValue(y))
                        {
                            double z = upperBound[i];

                            if (!upperBound.IsMissingValue(z) && y <= x && x <= z)
                                indexes[count++] = i;
                        }
                    }
                }

                return new Filter(d.length, count, indexes, true);
            }


            /// <summary>
            /// Creates a filter that selects observations (cases) where the value of this
            /// variable is not between the values of the specified variables.
            /// </summary>
            /// <param name="lowerBound">The variable that defines the lower bound of the range.</param>
            /// <param name="upperBound">The variable that defines the upper bound of the range.</param>
            public Filter NotBetween(NumericalVariable lowerBound,
                NumericalVariable upperBound)
            {
                DataVector<double> d = variable.data;

                if (lowerBound == null) ThrowException.ArgumentNull("lowerBound");
                if (upperBound == null) ThrowException.ArgumentNull("upperBound");

                if (lowerBound.Length != d.length)
                    throw new DimensionMismatchException(DimensionType.Length, "lowerBound",
                        DimensionType.Length);

                if (upperBound.Length != d.length)
                    throw new DimensionMismatchException(DimensionType.Length, "upperBound",
                        DimensionType.Length);

                int[] indexes = new int[d.length];

                int count = 0;

                for (int i = 0; i < d.length; i++)
                {
                    double x = d[i];

                    if (!variable.IsMissingValue(x))
                    {
                        double y = lowerBound[i];

                        if (!lowerBound.IsMissingValue(y))
                        {
                            double z = upperBound[i];

                            if (!upperBound.IsMissingValue(z))
                            {
                                if (y > x || x > z)
                                    indexes[count++] = i;
                            }
                        }
                    }
                }

                return new Filter(d.length, count, indexes, true);
            }



            /// <summary>
            /// Creates a filter that selects observations (cases) where the values of this
            /// variable are equal to the values of the specified variable.
            /// </summary>
            /// <param name="variable">The variable to compare to.</param>
            public Filter EqualTo(NumericalVariable variable)
            {
                DataVector<double> d = this.variable.data;

                if (variable == null) ThrowException.ArgumentNull("variable");

                if (variable.Length != d.length)
                    throw new DimensionMismatchException(DimensionType.Length, "variable",
                        DimensionType.Length);

                int[] indexes = new int[d.length];

                int count = 0;

                for (int i = 0; i < d.length; i++)
                {
                    double x = d[i];

                    if (!this.variable.IsMissingValue(x))
                    {
                        double y = variable[i];

                        if (!variable.IsMissingValue(y) && x == y)
                            indexes[count++] = i;
                    }
                }

                return new Filter(d.length, count, indexes, true);
            }

            /// <summary>
            /// Creates a filter that selects observations (cases) where the values of this
            /// variable are equal to the values of the specified variable,
            /// within the specified tolerance level.
            /// </summary>
            /// <param name="variable">The variable to compare to.</param>
            /// <param name="tolerance">The tolerance used when comparing the values of the two variables.</param>
            public Filter EqualTo(NumericalVariable variable, double tolerance)
            {
                DataVector<double> d = this.variable.data;

                if (variable == null) ThrowException.ArgumentNull("variable");

                if (variable.Length != d.length)
                    throw new DimensionMismatchException(DimensionType.Length, "variable",
                        DimensionType.Length);

                if (tolerance < 0)
                    ThrowException.ArgumentOutOfRange("tolerance");

                int[] indexes = new int[d.length];

                int count = 0;

                for (int i = 0; i < d.length; i++)
                {
                    double x = d[i];

                    if (!this.variable.IsMissingValue(x))
                    {
                        double y = variable[i];

                        if (!variable.IsMissingValue(y) && Math.Abs(x - y) <= tolerance)
                            indexes[count++] = i;
                    }
                }

                return new Filter(d.length, count, indexes, true);
            }

            /// <summary>
            /// Creates a filter that selects observations (cases) where the values of this
            /// variable are not equal to the values of the specified variable.
            /// </summary>
            /// <param name="variable">The variable to compare to.</param>
            public Filter NotEqualTo(NumericalVariable variable)
            {
                DataVector<double> d = this.variable.data;

                if (variable == null) ThrowException.ArgumentNull("variable");

                if (variable.Length != d.length)
                    throw new DimensionMismatchException(DimensionType.Length, "variable",
                        DimensionType.Length);

                int[] indexes = new int[d.length];

                int count = 0;

                for (int i = 0; i < d.length; i++)
                {
                    double x = d[i];

                    if (!this.variable.IsMissingValue(x))
                    {
                        double y = variable[i];

                        if (!variable.IsMissingValue(y) && x != y)
                            indexes[count++] = i;
                    }
                }

                return new Filter(d.length, count, indexes, true);
            }

            /// <summary>
            /// Creates a filter that selects observations (cases) where the values of this
            /// variable are not equal to the values of the specified variable, within the specified
            /// tolerance level.
            /// </summary>
            /// <param name="variable">The variable to compare to.</param>
            /// <param name="tolerance">The tolerance used when comparing the values of the two variables.</param>
            public Filter NotEqualTo(NumericalVariable variable, double tolerance)
            {
                DataVector<double> d = this.variable.data;

                if (variable == null) ThrowException.ArgumentNull("variable");

                if (variable.Length != d.length)
                    throw new DimensionMismatchException(DimensionType.Length, "variable",
                        DimensionType.Length);

                if (tolerance < 0)
                    ThrowException.ArgumentOutOfRange("tolerance");

                int[] indexes = new int[d.length];

                int count = 0;

                for (int i = 0; i < d.length; i++)
                {
                    double x = d[i];

                    if (!this.variable.IsMissingValue(x))
                    {
                        double y = variable[i];

                        if (!variable.IsMissingValue(y) && Math.Abs(x - y) > tolerance)
                            indexes[count++] = i;
                    }
                }

                return new Filter(d.length, count, indexes, true);
            }

            /// <summary>
            /// Creates a filter that selects observations (cases) where the values of this
            /// variable are not missing.
            /// </summary>
            public Filter NotMissing()
            {
                DataVector<double> d = variable.data;

                int[] indexes = new int[d.length];

                int count = 0;

                for (int i = 0; i < d.length; i++)
                {
                    if (!variable.IsMissingValue(d[i]))
                    {
                        indexes[count++] = i;
                    }
                }

                return new Filter(d.length, count, indexes, true);
            }

            /// <summary>
            /// Creates a filter that excludes the observation (case) at the specified
            /// position.
            /// </summary>
            public Filter Exclude(int index)
            {
                DataVector<double> d = variable.data;

                // An out-of-range index excludes nothing. The fast paths give contiguous filters
                // without index arrays.
                if (index < 0 || index >= d.Length)
                    return new Filter(d.Length, 0, d.Length);
                else if (index == 0)
                    return new Filter(d.Length, 1, d.Length);
                else if (index == d.Length - 1)
                    return new Filter(d.Length, 0, d.Length - 1);

                int[] indexes = new int[d.length - 1];

                for (int i = 0; i < index; i++)
                {
                    indexes[i] = i;
                }

                for (int i = index; i < indexes.Length; i++)
                {
                    indexes[i] = i + 1;
                }

                return new Filter(d.length, indexes.Length, indexes, true);
            }

            /// <summary>
            /// Creates a filter that excludes the observations (cases) at the specified
            /// positions.
            /// </summary>
            public Filter Exclude(int[] indexes)
            {
                DataVector<double> d = variable.data;

                // Positions outside the storage are dropped before the complement is taken.
                int outside = 0;
                for (int i = 0; i < indexes.Length; i++)
                {
                    if (indexes[i] < 0 || indexes[i] >= d.length)
                        outside++;
                }

                if (outside > 0)
                {
                    int count = 0;
                    int[] newIndexes = new int[indexes.Length - outside];
                    for (int i = 0; i < indexes.Length; i++)
                    {
                        if (indexes[i] >= 0 && indexes[i] < d.length)
                            newIndexes[count++] = indexes[i];
                    }
                    indexes = newIndexes;
                }

                return Filter.Complement(new Filter(d.length, indexes.Length,
                    indexes, true));
            }

            public Filter NotNaN()
            {
                DataVector<double> d = variable.data;

                int[] indexes = new int[d.length];

                int count = 0;

                for (int i = 0; i < d.length; i++)
                {
                    if (!double.IsNaN(d[i]))
                    {
                        indexes[count++] = i;
                    }
                }

                // If nothing is NaN, a filter covering the full range is returned.
                if (count == d.length)
                    return new Filter(count, 0, count);
                else return new Filter(d.length, count, indexes, true);
            }


            /* Generic filters
             * --------------- */


            /// <summary>
            /// Creates a filter that selects all observations (cases) that match
            /// the specified predicate.
            /// </summary>
            /// <param name="predicate">The predicate to match.</param>
            public Filter Find(Predicate<double> predicate)
            {
                if (predicate == null) ThrowException.ArgumentNull("predicate");

                DataVector<double> d = variable.data;

                int[] indexes = new int[d.length];

                int count = 0;

                for (int i = 0; i < d.length; i++)
                {
                    if (predicate(d[i]))
                    {
                        indexes[count++] = i;
                    }
                }
                return new Filter(d.length, count, indexes, true);
            }
        }
        #endregion


        internal bool IsMissingValue(double x)
        {
            // NaN needs separate handling because NaN == NaN is false.
            return double.IsNaN(x) && double.IsNaN(this.missingValue) ||
                this.missingValue == x;
        }

        public override bool IsMissing(int index)
        {
            if (index < 0 || index > data.Length)
                ThrowException.ArgumentOutOfRange("index");

            double x = this[index];
            return double.IsNaN(x) && double.IsNaN(this.missingValue) ||
                this.missingValue == x;
        }



        /// <summary>
        /// Replaces a specified value with another specified value.
        /// </summary>
        public void ReplaceValues(double oldValue, double newValue)
        {
            if (oldValue.Equals(newValue)) return;

            if (double.IsNaN(oldValue))
            {
                for (int i = 0; i < this.Length; i++)
                {
                    // Reads and writes through the filtered indexer, so both use the same position.
                    // The indexer's setter resets the cached statistics.
                    if (double.IsNaN(this[i]))
                    {
                        this[i] = newValue;
                    }
                }
            }
            else
            {
                for (int i = 0; i < this.Length; i++)
                {
                    if (this[i] == oldValue)
                    {
                        this[i] = newValue;
                    }
                }

            }
        }

        /// <summary>
        /// Replaces the missing values of this variable with values determined
        /// according to the specified missing value action.
        /// </summary>
        /// <param name="action">The task to perform on the missing values.</param>
        [Obsolete("Use the ProcessMissingValues method instead.")]
        public void ReplaceMissingValues(MissingValueAction action)
        {
            ReplaceMissingValues(action, 0);
        }

        /// <summary>
        /// Replaces the missing values of this variable with values determined
        /// according to the specified missing value action.
        /// </summary>
        /// <param name="action">The task to perform on the missing values.</param>
        /// <param name="replacementValue">The value used for replacement if an action involving
        /// replacement values is used.</param>
        [Obsolete("Use the ProcessMissingValues method instead.")]
        public void ReplaceMissingValues(MissingValueAction action, double replacementValue)
        {
            ProcessMissingValues(action, replacementValue);
        }



        public void ProcessMissingValues(MissingValueAction action)
        {
            ProcessMissingValues(action, 0);
        }

        public void ProcessMissingValues(MissingValueAction action,
            double replacementValue)
        {
            bool isValuesChanged = false;

            switch (action)
            {
                // The simpler cases - one pass
                case MissingValueAction.ReplaceWithValue:
                    for (int i = 0; i < data.Length; i++)
                    {
                        double x = this[i];

                        if (IsMissingValue(x))
                        {
                            data.SetValue(replacementValue, i);
                            isValuesChanged = true;
                        }
                    }
                    break;

                case MissingValueAction.Fail:
                    for (int i = 0; i < data.Length; i++)
                    {
                        double x = this[i];

                        if (IsMissingValue(x))
                            throw new MissingValueException();
                    }
                    break;

                // The two "replace with ..." cases
                case MissingValueAction.ReplaceWithPrevious:
                    {
                        // Leading missing values before any valid one get replacementValue.
                        double lastValue = replacementValue;

                        for (int i = 0; i < data.Length; i++)
                        {
                            double x = this[i];

                            if (IsMissingValue(x))
                            {
                                data.SetValue(lastValue, i);
                                isValuesChanged = true;
                            }
                            else lastValue = x;
                        }
                    }
                    break;

                case MissingValueAction.ReplaceWithNext:
                    {
                        // Scans backward, so trailing missing values get replacementValue.
                        double lastValue = replacementValue;

                        for (int i = data.Length - 1; i >= 0; i--)
                        {
                            double x = this[i];

                            if (IsMissingValue(x))
                            {
                                data.SetValue(lastValue, i);
                                isValuesChanged = true;
                            }
                            else lastValue = x;
                        }
                    }
                    break;

                // The other "real" action - create a new vector without any
                // missing values.
                case MissingValueAction.Default:
                    {
                        double[] result = new double[data.Length];
                        int count = 0;

                        for (int i = 0; i < data.Length; i++)
                        {
                            double x = this[i];

                            if (!IsMissingValue(x))
                            {
                                result[count++] = x;
                            }
                            else isValuesChanged = true;
                        }

                        // Replaces the storage with only the valid values, shrinking the variable.
                        this.data = new DataVector<double>(count, result);
                    }
                    break;

                case MissingValueAction.Ignore:
                    // No action necessary
                    break;

                default:
                    ThrowException.ArgumentOutOfRange("action");
                    break;
            }

            if (isValuesChanged)
                ResetCalculations();
        }



        #region IList and IEnumerable members 

        
        public override void Insert(int index, object value)
        {
            Insert(index, Convert.ToDouble(value, CultureInfo.CurrentCulture));
        }

        public override void RemoveAt(int index)
        {
            if (!CanAddRemove)
                throw Variable.NotWhenInCollectionException();
            else if (index < 0 || index >= data.Length)
            {
                ThrowException.ArgumentOutOfRange("index");
            }
            data.RemoveAt(index);
            ResetCalculations();
        }


        public override void Clear()
        {
            if (!CanAddRemove)
                throw Variable.NotWhenInCollectionException();

            data.Clear();
            ResetCalculations();
        }


        public int IndexOf(double item)
        {
            return data.IndexOf(item, this.Filter);
        }

        public void Insert(int index, double item)
        {
            if (!CanAddRemove)
                throw Variable.NotWhenInCollectionException();

            else if (index < 0 || index > data.Length)
                ThrowException.ArgumentOutOfRange("index");
            data.Insert(index, item);
            ResetCalculations();
        }

        public void Add(double item)
        {
            if (!CanAddRemove)
                throw Variable.NotWhenInCollectionException();

            data.Add(item);
            ResetCalculations();
        }

        /// <summary>
        /// Determines whether the variable contains an observation equal to the
        /// specified value.
        /// </summary>
        /// <param name="item">The value to match.</param>
        public bool Contains(double item)
        {
            return data.Contains(item);
        }

        int ICollection<double>.Count
        {
            get { return this.Length; }
        }

        bool ICollection<double>.IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(double item)
        {
            if (!CanAddRemove)
                throw Variable.NotWhenInCollectionException();

            bool retVal = data.Remove(item);

            if (retVal) ResetCalculations();
            return retVal;
        }

        /// <summary>
        /// Removes all observations equal to the specified value
        /// from the variable.
        /// </summary>
        /// <param name="value">The value to match.</param>
        /// <returns>The number of observations (cases) removed from the variable.</returns>
        public int RemoveAll(double value)
        {
            if (!CanAddRemove)
                throw Variable.NotWhenInCollectionException();

            int retVal = this.data.RemoveAll(value);

            if (retVal > 0) ResetCalculations();
            return retVal;
        }




        IEnumerator<double> IEnumerable<double>.GetEnumerator()
        {
            return data.GetEnumerator();
        }

        #endregion

        #region Methods that don't modify the object


        public void CopyTo(GeneralVector vector)
        {
            if (vector == null) ThrowException.ArgumentNull("vector");

            if (vector.Length < Length)
                throw new DimensionMismatchException();

            for (int i = 0; i < Length; i++)
            {
                vector[i] = this[i];
            }
        }

        public void CopyTo(double[] destination)
        {
            if (destination == null) ThrowException.ArgumentNull("destination");
            if (destination.Length < Length)
                throw Vector.NotLongEnough("destination");

            for (int i = 0; i < Length; i++)
            {
                destination[i] = this[i];
            }
        }
        #endregion

        #region Other calculations

        /// <summary>
        /// Calculates the trimmed mean of the variable values.
        /// </summary>
        /// <param name="percent">Percentage of the biggest and smallest values to left out when calculating the trimmed mean.</param>
        /// <remarks>
        /// Calculates the trimmed mean of the variable values. The trimmed mean 
        /// is a robust alternative to the ordinary (sample) mean, in cases
        /// where the measurements are scattered with a very wide range. Calculating
        /// the trimmed mean is sometimes called "trimming", or "the method of trimmings".
        /// </remarks>
        public double GetTrimmedMean(double percent)
        {
            if (percent <= 0) return Mean;
            if (percent >= 100) return Median;

            CalculateBasicStatistics();
            // trim is the number of values kept, not the number removed. Example: 10 values at 20%
            // keeps 8 and starts at index 1.
            int trim = (int)(count * (1.0 - percent / 100.0));

            if (trim == 0) return Double.NaN;

            var values = GetNonMissingValues();
            Array.Sort(values);
            int start = (values.Length - trim) / 2;

            double total = 0;
            for (int i = 0; i < trim; i++)
            {
                total += values[start + i];
            }

            return total / trim;
        }

        public double GetMidMean()
        {
            return GetTrimmedMean(50);
        }


        /// <summary>
        /// Calculates the winsorized mean of the variable values.
        /// </summary>
        /// <param name="percent">Percentage of the biggest and smallest values to left out when calculating the winsorized mean.</param>
        /// <remarks>
        /// Calculates the winsorized mean of the variable values. The winsorized mean 
        /// is a robust alternative to the ordinary (or sample) mean in cases
        /// where the measurements are scattered with a very wide range.
        /// It gives some robustness against a few outliers or measurement errors, 
        /// but still captures the general trend of the bulk of the data.
        /// </remarks>
        public double GetWinsorizedMean(double percent)
        {
            if (percent <= 0) return Mean;
            if (percent >= 100) return Median;

            CalculateBasicStatistics();
            int trim = (int)(count * (1.0 - percent / 100.0));

            if (trim == 0) return Double.NaN;

            var values = GetNonMissingValues();
            Array.Sort(values);
            int start = (values.Length - trim) / 2;

            // The kept edge values stand in for the trimmed tail at each end, and the total is
            // divided by the full count.
            double total = (start + 1) * values[start] +
                (values.Length - trim - start + 1) * values[start + trim - 1];

            for (int i = 1; i < trim - 1; i++)
            {
                total += values[start + i];
            }

            return total / values.Length;
        }

        /// <summary>
        /// Calculates the geometric mean of the variable values.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">At least one of the observations has a negative value.</exception>
        public double GetGeometricMean()
        {
            // These two values are chosen so as to be as dynamic and wide
            // as possible without loss of precision.
            const double Upper = 1099511627776.0; // 2^40
            const double Lower = 0.0000000000009094947017729282; // 2^(-40)

            // Starts from this[0], which is not checked for sign or zero; the loop checks from
            // index 1.
            double productMantissa = this[0];
            int powerOf2 = 0;
            for (int i = 1; i < data.length; i++)
            {
                if (this[i] < 0) ThrowException.InvalidOperation();
                if (this[i] == 0) return 0;
                productMantissa *= this[i]; ;

                while (productMantissa < Lower)
                {
                    productMantissa *= Upper;
                    powerOf2++;
                }
                while (productMantissa > Upper)
                {
                    productMantissa *= Lower;
                    powerOf2--;
                }
            }
            productMantissa = Math.Pow(productMantissa, 1.0 / data.length);

            // Adjust with b^(log x), where x is a little power of two and b is two to the power n
            if (powerOf2 != 0)
                productMantissa *= Math.Exp(-27.725887222397812 * powerOf2 / data.length);

            return productMantissa;
        }



        #endregion

        #region Methods that create new variables


        public double GetHarmonicMean()
        {
            double sum = 0;
            for (int i = 0; i < data.length; i++)
            {
                sum += 1.0 / this[i];
            }
            return data.length / sum;
        }

        public NumericalVariable Normalize()
        {
            CalculateBasicStatistics();

            double standardDeviation = this.StandardDeviation;

            // A constant variable is only centred, not scaled, so no division by zero occurs.
            if (standardDeviation == 0)
                standardDeviation = 1;

            GeneralVector result = new GeneralVector(this.Length);
            int i;

            for (i = 0; i < this.Length; i++)
            {
                result[i] = (this[i] - this.mean) / standardDeviation;
            }

            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                "Norm({0})", Name), result);
        }

        /// <summary>
        /// Returns the first-order autocorrelation in the data.
        /// </summary>
        /// <remarks>
        /// First-order autocorrelation in the variable is a correlation in the variable
        /// values over time intervals. For example, the first-order autocorrelation in a
        /// time series of daily stock prices would test whether the change in the
        /// stock price from today to tomorrow is correlated with the change in the
        /// stock price from yesterday to today.
        /// </remarks>
        public double GetAutocorrelation()
        {
            return GetAutocorrelation(1);
        }

        /// <summary>
        /// Returns the autocorrelation in the data over a lag.
        /// </summary>
        /// <remarks>
        /// First-order autocorrelation in the variable is a correlation in the variable
        /// values over time intervals. For example, the first-order autocorrelation in a
        /// time series of daily stock prices would test whether the change in the
        /// stock price from today to tomorrow is correlated with the change in the
        /// stock price from yesterday to today.
        /// </remarks>
        public double GetAutocorrelation(int lag)
        {
            if (lag == 0) return 1;
            lag = Math.Abs(lag);

            if (lag >= Length)
                throw new InsufficientDataException(lag + 1, Length);

            CalculateBasicStatistics();

            double total = 0;

            for (int i = lag; i < Length; i++)
                total += (this[i] - mean) * (this[i - lag] - mean);

            // Divides by n·population variance, so lag 0 returns exactly 1.
            return total / PopulationVariance / Length;
        }

        /// <summary>
        /// Calculates the covariance between the current numerical variable
        /// and the specified numerical variable.
        /// </summary>
        /// <param name="variable">The variable to include in the calculation of covariance.</param>
        public double GetCovariance(NumericalVariable variable)
        {
            if (variable == null) ThrowException.ArgumentNull("variable");

            if (Length != variable.Length)
                throw new DimensionMismatchException(
                    DimensionType.Length, "variable",
                    DimensionType.Length);

            // Only positions where both values are non-NaN are used. The two views must stay
            // aligned index for index.
            var filter = Filters.NotNaN() & variable.Filters.NotNaN();
            var x = (NumericalVariable)CreateView(filter);
            var y = (NumericalVariable)variable.CreateView(filter);

            double xMean = x.Mean;
            double yMean = y.Mean;

            double covariance = 0;
            for (int i = 0; i < x.Length; i++)
            {
                covariance += (x[i] - xMean) * (y[i] - yMean);
            }

            return covariance / (x.Length - 1);
        }

        /// <summary>
        /// Calculates the covariance of two variables.
        /// </summary>
        /// <param name="variable1">A numerical variable.</param>
        /// <param name="variable2">Another numerical variable.</param>
        public static double GetCovariance(NumericalVariable variable1, NumericalVariable variable2)
        {
            if (variable1 == null) ThrowException.ArgumentNull("variable1");
            if (variable2 == null) ThrowException.ArgumentNull("variable2");

            if (variable1.Length != variable2.Length)
                throw new DimensionMismatchException(
                    DimensionType.Length, "variable1",
                    DimensionType.Length, "variable2");

            return variable1.GetCovariance(variable2);
        }


        /// <summary>
        /// Calculates the correlation coefficient between the current numerical variable
        /// and the specified numerical variable.
        /// </summary>
        /// <param name="variable">The variable to include in the calculation of correlation coefficient.</param>
        public double GetCorrelation(NumericalVariable variable)
        {
            if (variable == null) ThrowException.ArgumentNull("variable");

            if (Length != variable.Length)
                throw new DimensionMismatchException(
                    DimensionType.Length, "variable",
                    DimensionType.Length);

            var filter = Filters.NotNaN() & variable.Filters.NotNaN();
            var x = (NumericalVariable)CreateView(filter);
            var y = (NumericalVariable)variable.CreateView(filter);

            double xMean = x.Mean;
            double yMean = y.Mean;

            double sumSquares = 0;
            for (int i = 0; i < x.Length; i++)
            {
                sumSquares += (x[i] - xMean) * (y[i] - yMean);
            }

            // Σ(dx·dy)/(n·σx·σy), with population deviations on both sides so the n's cancel.
            return sumSquares / (x.Length * x.PopulationStandardDeviation *
                y.PopulationStandardDeviation);
        }

        /// <summary>
        /// Calculates the correlation coefficient of two variables.
        /// </summary>
        /// <param name="variable1">A numerical variable.</param>
        /// <param name="variable2">Another numerical variable .</param>
        /// <remarks>
        /// The static GetCorrelation method calculates the Pearson product-moment correlation coefficient, 
        /// which is normally referred to the correlation coefficient. The correlation coefficient 
        /// indicates whether a linear relationship exists between them. The closer the 
        /// correlation coefficient  is to +1, the more closely the two numerical variables 
        /// are linearly related in a positive direction. The closer the correlation coefficient 
        /// is to -1, the more closely the two numerical variables are linearly related 
        /// in a negative direction. A correlation coefficient of 0 indicates no linear 
        /// relationship between x and y. Nonlinear relationships may still exist.
        /// </remarks>
        public static double GetCorrelation(NumericalVariable variable1,
            NumericalVariable variable2)
        {
            if (variable1 == null) ThrowException.ArgumentNull("variable1");
            if (variable2 == null) ThrowException.ArgumentNull("variable2");

            if (variable1.Length != variable2.Length)
                throw new DimensionMismatchException(
                    DimensionType.Length, "variable1",
                    DimensionType.Length, "variable2");

            return variable1.GetCorrelation(variable2);
        }


        /// <summary>
        /// Returns the p'th percentile of the variable values.
        /// </summary>
        /// <param name="percent">The desired percentage for which to return the percentile. This must be an integer in the range [0, 100].</param>
        /// <exception cref="System.ArgumentException">The value of <paramref name="percent"/> is not between 0 and 100.</exception>
        /// <remarks>
        /// <para>
        /// The p'th percentile is defined to be the value that is greater than
        /// or equal to p percent of the observations and smaller than or equal to
        /// the remaining observations. Percentiles 0, 25, 50, 75 and 100, are sometimes
        /// referred to as quartiles. p in the range of [0, 100].
        /// </para>
        /// </remarks>
        public double GetPercentile(int percent)
        {
            if (percent < 0 || percent > 100) ThrowException.ArgumentOutOfRange("percent");

            var vector = GetNonMissingValues();
            Array.Sort(vector);

            int dataLength = vector.Length;

            // The position is p(n+1)/100, with linear interpolation. Example: n = 4 and p = 25
            // give 1.25, so v[0] + 0.25·(v[1] - v[0]).
            double fraction = percent * (dataLength + 1) / 100.0;
            int s = (int)fraction;
            fraction -= s;

            if (s == 0)
                return vector[0];
            if (s >= dataLength)
                return vector[dataLength - 1];

            return vector[s - 1] + fraction * (vector[s] - vector[s - 1]);
        }

        /// <summary>
        /// Returns the specified percentiles of the variable values.
        /// </summary>
        /// <param name="percents">The desired percentages for which to return the percentiles. These integers in the range [0, 100].</param>
        /// <exception cref="System.ArgumentException">One of the specified percentages is not in the range [0, 100].</exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="percents"/> is a null reference.</exception>
        /// <remarks>
        /// <para>
        /// The p'th percentile is defined to be the value that is greater than
        /// or equal to p percent of the observations and smaller than or equal to
        /// the remaining observations. Percentiles 0, 25, 50, 75 and 100, are sometimes
        /// referred to as quartiles. p in the range of [0, 100].
        /// </para>
        /// </remarks>
        public double[] GetPercentiles(int[] percents)
        {
            if (percents == null) ThrowException.ArgumentNull("percents");

            int length;

            for (int j = 0; j < percents.Length; j++)
            {
                length = percents[j];
                if (length < 0 || length > 100)
                    throw Messages.ElementOutOfRangeException("percents");
            }

            double[] results = new double[percents.Length];

            double[] values = GetNonMissingValues();
            Array.Sort(values);
            int dataLength = values.Length;

            for (int i = 0; i < percents.Length; i++)
            {
                int percent = percents[i];
                double fraction = percent * (dataLength + 1) / 100.0;
                int s = (int)fraction;
                fraction -= s;

                if (s == 0)
                    results[i] = values[0];
                else if (s >= dataLength)
                    results[i] = values[dataLength - 1];
                else
                    results[i] = values[s - 1] + fraction * (values[s] - values[s - 1]);
            }
            return results;
        }

        /// <summary>
        /// Returns an array with the ranks of the variable values.
        /// </summary>
        /// <returns>
        /// The <c>i</c>-th element of the result is the rank of the
        /// <c>i</c>-th element of this variable after sorting, with
        /// the smallest value having rank 1.
        /// </returns>
        /// <remarks>
        /// Ranks are often used in nonparametric statistical methods because these tests
        /// are based on the order of observations, not their values.
        /// </remarks>
        public int[] GetRanks()
        {
            // Calculate the indexes: 1 through Length
            int[] result = new int[Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = i + 1;
            }

            // If the variable is sorted, the indexes are the ranks
            if (IsSorted)
                return result;

            // Otherwise, we must calculate the ranks.
            double[] values = (double[])ToArray();
            // Sorting the values carries the original 1-based positions along, then inverts that
            // permutation into ranks. Ties are ranked by sort order.
            Array.Sort(values, result);

            int[] ranks = new int[result.Length];

            for (int i = 0; i < result.Length; i++)
            {
                ranks[result[i] - 1] = i + 1;
            }
            return ranks;
        }

        public NumericalVariable GetRanks(RankTiebreaker tiebreaker, double tolerance)
        {
            double[] result;

            if (Length == 0)
            {
                result = new double[0];
            }
            else if (Length == 1)
            {
                result = new double[1] { Double.IsNaN(this[0]) ? Double.NaN : 1 };
            }
            else
            {
                // Sort the values and get the indexes into the list of non-missing
                // values at the time of sorting
                int[] indexes = new int[Length];
                for (int i = 0; i < indexes.Length; i++)
                    indexes[i] = i;

                double[] vector = data.GetComponents(this.Filter);
                Array.Sort(vector, indexes);

                result = new double[vector.Length];

                int firstNonMissing = 0; // Needed for returning missing values in right order
                // Missing values sort first and get NaN ranks. Ranks then count from the first
                // valid value.
                while (firstNonMissing < vector.Length && IsMissingValue(vector[firstNonMissing]))
                    result[indexes[firstNonMissing++]] = Double.NaN;

                if (firstNonMissing < vector.Length)
                {
                    switch (tiebreaker)
                    {
                        case RankTiebreaker.Random:
                            for (int i = firstNonMissing; i < result.Length; i++)
                            {
                                result[indexes[i]] = i + 1 - firstNonMissing;
                            }
                            break;

                        case RankTiebreaker.Lowest:
                            // The first non-missing value gets rank 1.
                            double rank = 1;
                            double previous = vector[firstNonMissing];

                            result[indexes[firstNonMissing]] = rank;

                            for (int i = firstNonMissing + 1; i < result.Length; i++)
                            {
                                double value = vector[i];

                                if (IsMissingValue(value))
                                    result[indexes[firstNonMissing++]] = Double.NaN;
                                else
                                {
                                    if (Math.Abs(value - previous) > tolerance)
                                        rank = i + 1 - firstNonMissing;

                                    result[indexes[i]] = rank;

                                    previous = value;
                                }
                            }
                            break;

                        case RankTiebreaker.Highest:
                            // The top non-missing value gets the rank N - (number of missing values)
                            int lastVector = vector.Length - 1;
                            int end = vector.Length;
                            double current = vector[lastVector];

                            while (lastVector >= firstNonMissing && IsMissingValue(current))
                            {
                                result[indexes[lastVector]] = Double.NaN;
                                current = vector[--lastVector];
                            }

                            rank = lastVector + 1 - firstNonMissing;
                            result[indexes[lastVector]] = rank;
                            int missing = firstNonMissing;

                            // The next value gets either the same rank or
                            // (number of larger observations) + 1, depending on whether it's the same.
                            for (int i = lastVector; i >= firstNonMissing; i--)
                            {
                                double next = vector[i];

                                if (IsMissingValue(next))
                                {
                                    if (missing++ == 0) // Mark beginning of missing value range
                                        end = i + 1;
                                    result[indexes[i]] = Double.NaN;
                                }
                                else
                                {
                                    if (Math.Abs(next - current) > tolerance)
                                    {
                                        rank = i + 1 - firstNonMissing;
                                        current = next;
                                    }
                                    result[indexes[i]] = rank;
                                }
                            }

                            // Subtract the missing values from all the ranks corresponding to lesser values
                            for (int i = end; i < vector.Length; i++)
                                result[indexes[i]] -= missing;

                            break;

                        case RankTiebreaker.Average:
                            // The average way; this is a bit more complicated

                            int groupStart = firstNonMissing;
                            double average = 0;
                            double firstInGroup = vector[firstNonMissing];

                            for (int i = firstNonMissing + 1; i < result.Length; i++)
                            {
                                double next = vector[i];

                                if (IsMissingValue(next))
                                {
                                    result[indexes[i]] = Double.NaN;
                                    firstNonMissing++;
                                }
                                else if (Math.Abs(next - firstInGroup) > tolerance)
                                {
                                    // We've reached the end of the group.
                                    // In the same statement, we calculate the
                                    // average rank of the group
                                    average = 0.5 * (groupStart + i - 1) + 1 - firstNonMissing;

                                    // Assign the average rank to all the observations in the group
                                    for (int j = groupStart; j < i; j++)
                                        result[indexes[j]] = average;

                                    // Start over
                                    firstInGroup = next;
                                    groupStart = i;
                                }
                            }

                            // The last group gets an average rank as well
                            average = 0.5 * (groupStart + result.Length - 1) + 1 - firstNonMissing;
                            for (int j = groupStart; j < result.Length; j++)
                                result[indexes[j]] = average;

                            break;

                        case RankTiebreaker.Compress:
                            double nextRank = 1;
                            double prevValue = vector[firstNonMissing];

                            result[indexes[firstNonMissing]] = nextRank;

                            for (int i = 1; i < result.Length; i++)
                            {
                                double target = vector[i];

                                if (IsMissingValue(target))
                                {
                                    result[indexes[i]] = Double.NaN;
                                    firstNonMissing++;
                                }
                                else
                                {
                                    if (Math.Abs(target - prevValue) > tolerance)
                                    {
                                        // This gives the same rank to the same
                                        // values and gives the next rank to a different
                                        // value after a tied value - just compress
                                        // the ranks.
                                        nextRank++;
                                        prevValue = target;
                                    }
                                    result[indexes[i]] = nextRank;
                                }

                            }

                            break;
                    }
                }
            }

            return new NumericalVariable(String.Format("Ranks({0})", Name), result);
        }

        /// <summary>
        /// Returns the rank correlation between two numerical variables.
        /// </summary>
        /// <param name="variable1">A numerical variable.</param>
        /// <param name="variable2">Another numerical variable.</param>
        public static double GetRankCorrelation(NumericalVariable
            variable1, NumericalVariable variable2)
        {
            if (variable1 == null) ThrowException.ArgumentNull("variable1");
            if (variable2 == null) ThrowException.ArgumentNull("variable2");

            if (variable1.Length != variable2.Length)
                throw new DimensionMismatchException(
                    DimensionType.Length, "variable1",
                    DimensionType.Length, "variable2");

            return variable1.GetRankCorrelation(variable2);
        }

        /// <summary>
        /// Returns the rank correlation between this variable and the
        /// specified variable.
        /// </summary>
        /// <param name="variable">Another numerical variable.</param>
        public double GetRankCorrelation(NumericalVariable variable)
        {
            if (variable == null) ThrowException.ArgumentNull("variable");

            if (Length != variable.Length)
                throw new DimensionMismatchException(
                    DimensionType.Length, "variable",
                    DimensionType.Length);

            // Select only values where all the involved variables have observed values
            var filter = this.Filters.NotMissing() & variable.Filters.NotMissing();
            var x = (NumericalVariable)this.CreateView(filter);
            var y = (NumericalVariable)variable.CreateView(filter);

            return x.GetRanks(RankTiebreaker.Average, 0).GetCorrelation(
                y.GetRanks(RankTiebreaker.Average, 0));
        }



        /* Construction of special variables
         * --------------------------------- */


        public static NumericalVariable CreateRange(int maxValue)
        {
            if (maxValue < 0)
                ThrowException.ArgumentOutOfRange("maxValue");

            GeneralVector result = new GeneralVector(maxValue);

            for (int i = 0; i < maxValue; i++)
            {
                result.SetValue(i, i);
            }
            return new NumericalVariable(result);
        }

        public static NumericalVariable CreateRange(int minValue, int maxValue)
        {
            // The end is exclusive in either direction. Example: (5, 2) gives [5, 4, 3].
            GeneralVector result = new GeneralVector(Math.Abs(maxValue - minValue));

            if (minValue < maxValue)
            {
                for (int i = minValue; i < maxValue; i++)
                {
                    result.SetValue(i, i - minValue);
                }
            }
            else
            {
                for (int i = minValue; i > maxValue; i--)
                {
                    result.SetValue(i, minValue - i);
                }
            }
            return new NumericalVariable(result);
        }

        public static NumericalVariable CreateRange(int length, double minValue,
            double maxValue)
        {
            if (length < 0)
                ThrowException.ArgumentOutOfRange("length");

            double[] result = new double[length];

            if (length > 0)
                result[0] = minValue;

            if (length > 1)
            {
                double step = (maxValue - minValue) / (length - 1);

                for (int i = 1; i < length - 1; i++)
                {
                    result[i] = minValue + i * step;
                }

                // The last value is set exactly, avoiding rounding drift from repeated steps.
                result[length - 1] = maxValue;
            }
            return new NumericalVariable(result);
        }


        public NumericalVariable CreateIndicatorVariable(double value)
        {
            var result = new double[this.Length];

            for (int i = 0; i < this.Length; i++)
            {
                if (data[i] == value)
                {
                    result[i] = 1;
                }
            }

            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                "{0}({1})", Name, value), result);
        }

        public NumericalVariable CreateIndicatorVariable(double value,
            double referenceValue)
        {
            var result = new double[this.Length];

            for (int i = 0; i < this.Length; i++)
            {
                if (data[i] == value)
                {
                    result[i] = 1;
                }
                else if (data[i] == referenceValue)
                {
                    result[i] = -1;
                }
            }

            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                "{0}({1})", Name, value), result);
        }


        /// <summary>
        /// Creates a vector with the specified range, logarithmically spaced.
        /// </summary>
        /// <param name="length">The length of the vector to create.</param>
        /// <param name="minValue">The lower bound of the range. Must have the same sign as <c>maxValue</c>.</param>
        /// <param name="maxValue">The upper bound of the range. Must have the same sign as <c>minValue</c>.</param>
        public static NumericalVariable CreateLogarithmicRange(
            int length, double minValue, double maxValue)
        {
            if (length < 0)
                ThrowException.ArgumentOutOfRange("length");

            // A geometric sequence cannot cross or touch zero, so both bounds need the same sign.
            if (minValue * maxValue <= 0)
                throw new ArgumentException(Resources.GetString("rangeSameSign"));

            GeneralVector result = new GeneralVector(length);

            result.SetValue(minValue, 0);

            if (length > 1)
            {
                // Common ratio (max/min)^(1/(length-1)). Example: 1 to 100 with 3 points gives 10.
                double step = Math.Pow(maxValue / minValue, 1.0 / (length - 1));

                for (int i = 1; i < length - 1; i++)
                {
                    minValue *= step;
                    result.SetValue(minValue, i);
                }

                result.SetValue(maxValue, length - 1);
            }
            return new NumericalVariable(result);
        }


        #endregion

        /* Operators
         * --------- */
        #region Operators

        // Unary plus

        public static NumericalVariable Plus(NumericalVariable variable)
        {
            return +variable;
        }

        public static NumericalVariable operator +(NumericalVariable variable)
        {
            if (variable == null) ThrowException.ArgumentNull("variable");

            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                "+{0}", variable.Name), variable.ToVector());
        }



        // Unary minus

        public static NumericalVariable Negate(NumericalVariable variable)
        {
            return -variable;
        }

        public static NumericalVariable operator -(NumericalVariable variable)
        {
            if (variable == null) ThrowException.ArgumentNull("variable");

            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                "-{0}", variable.Name), -variable.ToVector());
        }


        // Addition

        public static NumericalVariable Add(NumericalVariable
            variable1, NumericalVariable variable2)
        {
            return variable1 + variable2;
        }


        public static NumericalVariable operator +(NumericalVariable
            variable1, NumericalVariable variable2)
        {
            if (variable1 == null) ThrowException.ArgumentNull("variable1");
            if (variable2 == null) ThrowException.ArgumentNull("variable2");

            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                "({0}+{1})", variable1.Name, variable2.Name),
                variable1.ToVector() + variable2.ToVector());
        }


        public static NumericalVariable Add(NumericalVariable variable, double number)
        {
            return variable + number;
        }

        public static NumericalVariable operator +(NumericalVariable variable, double number)
        {
            if (variable == null) ThrowException.ArgumentNull("variable");

            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                "({0}+{1})", variable.Name, number), variable.ToVector() +
                new ConstantVector(variable.Length, number));
        }


        public static NumericalVariable Add(double number, NumericalVariable variable)
        {
            return number + variable;
        }

        public static NumericalVariable operator +(double number, NumericalVariable variable)
        {
            if (variable == null) ThrowException.ArgumentNull("variable");

            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                "({0}+{1})", number, variable.Name), variable.ToVector() +
                new ConstantVector(variable.Length, number));
        }


        // Subtraction

        public static NumericalVariable Subtract(NumericalVariable
            variable1, NumericalVariable variable2)
        {
            return variable1 - variable2;
        }


        public static NumericalVariable operator -(NumericalVariable
            variable1, NumericalVariable variable2)
        {
            if (variable1 == null) ThrowException.ArgumentNull("variable1");
            if (variable2 == null) ThrowException.ArgumentNull("variable2");

            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                "{0}-{1}", variable1.Name, variable2.Name),
                variable1.ToVector() - variable2.ToVector());
        }


        public static NumericalVariable Subtract(double number, NumericalVariable variable)
        {
            return number - variable;
        }

        public static NumericalVariable operator -(double number, NumericalVariable variable)
        {
            if (variable == null) ThrowException.ArgumentNull("variable");

            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                "({0}-{1})", number, variable.Name), new ConstantVector(variable.Length,
                number) - variable.ToVector());
        }


        public static NumericalVariable Subtract(NumericalVariable variable, double number)
        {
            return variable - number;
        }

        public static NumericalVariable operator -(NumericalVariable variable, double number)
        {
            if (variable == null) ThrowException.ArgumentNull("variable");

            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                "({0}-{1})", variable.Name, number),
                variable.ToVector() - new ConstantVector(variable.Length, number));
        }


        // Multiplication (dot product)

        public static NumericalVariable Multiply(NumericalVariable
            variable1, NumericalVariable variable2)
        {
            return variable1 * variable2;
        }

        public static NumericalVariable operator *(NumericalVariable
            variable1, NumericalVariable variable2)
        {
            if (variable1 == null) ThrowException.ArgumentNull("variable1");
            if (variable2 == null) ThrowException.ArgumentNull("variable2");

            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                "({0}*{1})", variable1.Name, variable2.Name),
                variable1.ToVector().ComponentwiseMultiply(variable2.ToVector()));
        }


        public static NumericalVariable Multiply(NumericalVariable variable, double factor)
        {
            return variable * factor;
        }

        public static NumericalVariable operator *(NumericalVariable variable,
            double factor)
        {
            if (variable == null) ThrowException.ArgumentNull("variable");

            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                "({0}*{1})", variable.Name, factor),
                variable.ToVector().Multiply(factor));
        }


        public static NumericalVariable Multiply(double factor, NumericalVariable variable)
        {
            return factor * variable;
        }

        public static NumericalVariable operator *(double factor, NumericalVariable variable)
        {
            if (variable == null) ThrowException.ArgumentNull("variable");

            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                "({0}*{1})", factor, variable.Name), variable.ToVector().Multiply(factor));
        }


        // Division

        public static NumericalVariable Divide(NumericalVariable
            variable1, NumericalVariable variable2)
        {
            return variable1 / variable2;
        }

        public static NumericalVariable operator /(NumericalVariable variable1,
            NumericalVariable variable2)
        {
            if (variable1 == null) ThrowException.ArgumentNull("variable1");
            if (variable2 == null) ThrowException.ArgumentNull("variable2");

            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                "({0}/{1})", variable1.Name, variable2.Name),
                ReplaceInfinityWithNaN(
                    (GeneralVector)variable1.ToVector().ComponentwiseDivide(variable2.ToVector()),
                    variable1.missingValue));
        }


        public static NumericalVariable Divide(NumericalVariable variable, double factor)
        {
            return variable / factor;
        }

        public static NumericalVariable operator /(NumericalVariable variable, double factor)
        {
            if (variable == null) ThrowException.ArgumentNull("variable");

            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                "({0}/{1})", variable.Name, factor),
                variable.ToVector().Multiply(1.0 / factor));
        }


        public static NumericalVariable Divide(double factor, NumericalVariable variable)
        {
            return factor / variable;
        }

        public static NumericalVariable operator /(double factor, NumericalVariable variable)
        {
            if (variable == null) ThrowException.ArgumentNull("variable");

            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                "({0}/{1})", factor, variable.Name),
                Vector.ComponentwiseDivide(
                new ConstantVector(variable.Length, factor), variable.ToVector()));
        }

        /// <summary>
        /// Returns a variable with all values raised to an integer power.
        /// </summary>
        /// <param name="variable">A numerical variable.</param>
        /// <param name="exponent">An integer.</param>
        public static NumericalVariable Power(NumericalVariable variable, int exponent)
        {
            if (variable == null) ThrowException.ArgumentNull("variable");

            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                "({0}^{1})", variable.Name, exponent),
                Vector.Pow(variable.ToVector(), exponent));
        }


        /// <summary>
        /// Returns a variable with all values raised to a floating point power.
        /// </summary>
        /// <param name="variable">A numerical variable.</param>
        /// <param name="exponent">A floating point value.</param>
        /// <remarks>
        /// The Power method returns a numerical variable whose values are the corresponding values
        /// in the specified variable, raised to the power specified by the double parameter.
        /// Thus, if d is specified, the result equals the numerical variable specified by the
        /// statement return d ^ m. 
        /// </remarks>
        public static NumericalVariable Power(NumericalVariable variable, double exponent)
        {
            if (variable == null) ThrowException.ArgumentNull("variable");

            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                "({0}^{1})", variable.Name, exponent),
                Vector.Pow(variable.ToVector(), exponent));
        }




        /// <summary>
        /// Applies a function to each value of a variable, and returns
        /// a variable with the results.
        /// </summary>
        /// <param name="function">A real function that takes a real argument.</param>
        /// <param name="variable">The variable whose values will be processed by the function.</param>
        /// <returns>
        /// A variable of the same length as the specified variable. The <c>i</c>-th element
        /// of the returned variable equals the real number that the function returns
        /// when called with the <c>i</c>-th element of the specified variable
        /// as an argument.
        /// </returns>
        public static NumericalVariable Apply(RealFunction function,
            NumericalVariable variable)
        {
            if (function == null) ThrowException.ArgumentNull("function");
            if (variable == null) ThrowException.ArgumentNull("variable");

            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                "{0}({1})", function.Method.Name, variable.Name),
                variable.ToVector().Apply(function));
        }


        #endregion

        #region Relational and logical methods


        /// <summary>
        /// Determines whether two numerical variables are equal.
        /// </summary>
        public static bool Equals(NumericalVariable
            variable1, NumericalVariable variable2)
        {
            return variable1 == variable2;
        }

        /// <summary>
        /// Returns a variable whose values are the larger of this variable's values and a specified number
        /// </summary>
        public static NumericalVariable Max(NumericalVariable variable, double number)
        {
            if (variable == null) ThrowException.ArgumentNull("variable");

            double[] results = new double[variable.Length];

            for (int i = 0; i < results.Length; i++)
            {
                results[i] = Math.Max(variable[i], number);
            }

            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                "max({0},{1})", variable.Name, number), results);
        }

        public static NumericalVariable Max(double number, NumericalVariable variable)
        {
            return Max(variable, number);
        }

        /// <summary>
        /// Returns a variable whose values are the larger of this variable's values and another's.
        /// </summary>
        public static NumericalVariable Max(
            NumericalVariable variable1, NumericalVariable variable2)
        {
            if (variable1 == null) ThrowException.ArgumentNull("variable1");
            if (variable2 == null) ThrowException.ArgumentNull("variable2");

            if (variable1.Length != variable2.Length)
                throw new DimensionMismatchException(DimensionType.Length, "variable1",
                    DimensionType.Length, "variable2");

            double[] results = new double[variable1.Length];

            for (int i = 0; i < results.Length; i++)
            {
                results[i] = Math.Max(variable1[i], variable2[i]);
            }

            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                "max({0},{1})", variable1.Name, variable2.Name), results);
        }

        /// <summary>
        /// Returns a variable whose values are the smaller of this variable's values and a specified number.
        /// </summary>
        public static NumericalVariable Min(
            NumericalVariable variable, double number)
        {
            if (variable == null) ThrowException.ArgumentNull("variable");

            double[] results = new double[variable.Length];

            for (int i = 0; i < results.Length; i++)
            {
                results[i] = Math.Min(variable[i], number);
            }

            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                "min({0},{1})", variable.Name, number), results);
        }

        public static NumericalVariable Min(double number, NumericalVariable variable)
        {
            return Min(variable, number);
        }

        /// <summary>
        /// Returns a variable whose values are the smaller of this variable's values and another's.
        /// </summary>
        public static NumericalVariable Min(
            NumericalVariable variable1, NumericalVariable variable2)
        {
            if (variable1 == null) ThrowException.ArgumentNull("variable1");
            if (variable2 == null) ThrowException.ArgumentNull("variable2");

            if (variable1.Length != variable2.Length)
                throw new DimensionMismatchException(DimensionType.Length, "variable1",
                    DimensionType.Length, "variable2");

            double[] results = new double[variable1.Length];

            for (int i = 0; i < results.Length; i++)
            {
                results[i] = Math.Min(variable1[i], variable2[i]);
            }

            return new NumericalVariable(String.Format(CultureInfo.CurrentCulture,
                "min({0},{1})", variable1.Name, variable2.Name), results);
        }

        #endregion
    }
}
