using Extreme.Collections;
using Extreme.DataAnalysis;
using Extreme.Mathematics;
using Extreme.Mathematics.Curves;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Statistics.Distributions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Extreme.Statistics
{
    /// <summary>
    /// Contains static methods for computing descriptive statistics.
    /// </summary>
    public static partial class Stats
    {
        /// <summary>
        /// These are the quartile percentiles shared by the interquartile range overloads. The
        /// array is read but never written.
        /// </summary>
        private static int[] defaultPercentiles = new int[] { 25, 75 };

        // Used for calculating population statistics from sample statistics
        private static double GetPopulationCorrectionFactor(double n)
        {
            return (n - 1) / n;
        }
        /// <summary>
        /// This is (n - 1)(n - 2) / n². For n = 4 it gives 3 * 2 / 16 = 0.375.
        /// </summary>
        private static double GetPopulationVarianceAdjustment(double n)
        {
            return (n - 1) * (n - 2) / (n * n);
        }
        /// <summary>
        /// This is (n - 2)(n - 3) / (n² - 1). For n = 4 it gives 2 * 1 / 15.
        /// </summary>
        private static double GetSkewnessAdjustment(double n)
        {
            return (n - 2) * (n - 3) / ((n * n - 1));
        }

        #region Sum
        /// <summary>
        /// Returns the sum of the values.
        /// </summary>
        /// <param name="values">The values to analyze.</param>
        /// <returns>The sum of the values.</returns>
        public static double Sum(IEnumerable<double> values)
        {
            Arguments.CheckNotNull(values, "values");

            double sum = 0;
            foreach (double v in values)
            {
                sum += v;
            }
            return sum;
        }

        /// <summary>
        /// Returns the sum of the values.
        /// </summary>
        /// <param name="values">The values to analyze.</param>
        /// <returns>The sum of the values.</returns>
        public static double Sum(double[] values)
        {
            Arguments.CheckNotNull(values, "values");

            double sum = 0;

            for (int i = 0; i < values.Length; i++)
                sum += values[i];

            return sum;
        }

        /// <summary>
        /// Returns the sum of the values.
        /// </summary>
        /// <param name="values">The values to analyze.</param>
        /// <returns>The sum of the values.</returns>
        public static long Sum(int[] values)
        {
            Arguments.CheckNotNull(values, "values");

            // A long accumulator holds int totals beyond int.MaxValue.
            long sum = 0;

            for (int i = 0; i < values.Length; i++)
                sum += values[i];

            return sum;
        }

        /// <summary>
        /// Returns the sum of the values.
        /// </summary>
        /// <typeparam name="T">The type of values.</typeparam>
        /// <param name="values">The values to analyze.</param>
        /// <returns>The sum of the values.</returns>
        public static T Sum<T>(Vector<T> values)
        {
            Arguments.CheckNotNull(values, "values");

            return values.Sum();
        }
        #endregion

        #region Mean

        /// <summary>
        /// Calculates the arithmetic mean of values. The values can be given more than once, which
        /// in effect allows these values to be weighted.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The arithmetic mean of the values.</returns>
        public static double Mean(IEnumerable<double> values)
        {
            Arguments.CheckNotNull(values, "values");

            double sum = 0;
            int numberOfValues = 0;
            foreach (double v in values)
            {
                sum += v;
                numberOfValues++;
            }
            // An empty sequence gives 0 / 0, which is NaN.
            return sum / numberOfValues;
        }

        /// <summary>
        /// Calculates the arithmetic mean of the values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The arithmetic mean of the values.</returns>
        public static double Mean(double[] values)
        {
            Arguments.CheckNotNull(values, "values");

            // An empty array returns NaN before any division.
            if (values.Length == 0)
                return double.NaN;

            return Sum(values) / values.Length;
        }

        /// <summary>
        /// Calculates the arithmetic mean of the values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The arithmetic mean of the values.</returns>
        public static double Mean(int[] values)
        {
            Arguments.CheckNotNull(values, "values");

            if (values.Length == 0)
                return double.NaN;

            // Summing into a long keeps large int arrays from overflowing before the division.
            return (double)Sum(values) / values.Length;
        }

        /// <summary>
        /// Calculates the arithmetic mean of the values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The arithmetic mean of the values.</returns>
        public static DateTime Mean(DateTime[] values)
        {
            Arguments.CheckNotNull(values, "values");

            // An empty array gives DateTime.MinValue instead of throwing.
            if (values.Length == 0)
                return DateTime.MinValue;

            double sum = 0;
            for (int i = 0; i < values.Length; i++)
                sum += values[i].Ticks;

            // Ticks are averaged in double. The mean is then truncated back to a whole number of
            // ticks.
            return new DateTime((long)(sum / values.Length));
        }

		/// <summary>
		/// Gets a Parameter object that represents the best estimate of the mean of the
		/// population of which the specified values are a sample.
		/// </summary>
		/// <param name="values">The values.</param>
		/// <returns>A Parameter object representing the estimate.</returns>
		public static Parameter GetMeanEstimate(this Vector<double> values)
		{
			string name = string.Format("mean({0})", values.Name);
			double value = Mean(values);
			// The standard error of the mean is s / sqrt(n). Its distribution is Student t with n
			// - 1 degrees of freedom.
			double standardError = StandardDeviation(values) / Math.Sqrt(values.Count);
			ContinuousDistribution distribution = new StudentTDistribution(values.Count - 1);

			Parameter mean = new Parameter(name, values, value, standardError, distribution);

			return mean;
		}


		/// <summary>
		/// Gets a Parameter object that represents the best estimate of the standard deviation of the
		/// population of which the specified values are a sample.
		/// </summary>
		/// <param name="variable">The values.</param>
		/// <returns>A Parameter object representing the estimate.</returns>
		public static Parameter GetStandardDeviationEstimate(this Vector<double> variable)
		{
			string name = string.Format("stdev({0})", variable.Name);
			double value = StandardDeviation(variable);
			// The large-sample standard error of a standard deviation is s / sqrt(2n), with a
			// normal reference distribution.
			double standardError = value / Math.Sqrt(2 * variable.Count);
			ContinuousDistribution distribution = NormalDistribution.Standard;

			Parameter sd = new Parameter(name, variable, value, standardError, distribution);

			return sd;
		}

		/// <summary>
		/// Gets a Parameter object that represents the best estimate of the skewness of the
		/// population of which the specified values are a sample.
		/// </summary>
		/// <param name="variable">The values.</param>
		/// <returns>A Parameter object representing the estimate.</returns>
		public static Parameter GetSkewnessEstimate(this Vector<double> variable)
		{
			string name = string.Format("G1({0})", variable.Name);
			double value = Skewness(variable);
			double n = variable.Count;
			// This is the standard error of sample skewness, sqrt(6n(n - 1) / ((n - 2)(n + 1)(n +
			// 3))). For n = 10 it gives sqrt(540/1144), about 0.687.
			double standardError = Math.Sqrt((6 * n * (n - 1)) / ((n - 2) * (n + 1) * (n + 3)));
			ContinuousDistribution distribution = NormalDistribution.Standard;

			return new Parameter(name, variable, value, standardError, distribution);
		}

		/// <summary>
		/// Gets a Parameter object that represents the best estimate of the kurtosis of the
		/// population of which the specified values are a sample.
		/// </summary>
		/// <param name="variable">The values.</param>
		/// <returns>A Parameter object representing the estimate.</returns>
		public static Parameter GetKurtosisEstimate(this Vector<double> variable)
		{
			string name = string.Format("G2({0})", variable.Name);
			double value = Kurtosis(variable);
			double n = variable.Count;
			// This is the standard error of sample kurtosis. It needs n > 3, since the factors n -
			// 2 and n - 3 are in the denominator.
			double standardError =
					Math.Sqrt((24 * n * (n - 1) * (n - 1)) / ((n - 2) * (n - 3) * (n + 3) * (n + 5)));
			ContinuousDistribution distribution = NormalDistribution.Standard;

			return new Parameter(name, variable, value, standardError, distribution);
		}


        /// <summary>
        /// Calculates the arithmetic mean of the values.
        /// </summary>
        /// <typeparam name="T">The type of the values.</typeparam>
        /// <param name="values">The values.</param>
        /// <returns>The arithmetic mean of the values.</returns>
        public static double Mean<T>(this Vector<T> values)
        {
            Arguments.CheckNotNull(values, "values");
            return Aggregators.Mean.Aggregate(values);
        }

        /// <summary>
        /// Calculates the geometric mean of the values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The geometric mean of the values.</returns>
        public static double GeometricMean(double[] values)
        {
            Arguments.CheckNotNull(values, "values");

            // An empty array returns 1, the empty product.
            if (values.Length == 0)
                return 1;

            // bigf and littlef are exact powers of two, so rescaling the running product by them
            // only shifts the binary exponent and adds no rounding error.
            const double bigf = 1099511627776.0;   // 2^40
            const double littlef = 1.0 / 1099511627776.0;

            // Every element, the first included, is checked for sign and zero before it enters
            // the product.
            double nthRoot = 1;
            int expo = 0;
            for (int i = 0; i < values.Length; i++)
            {
                double newVal = values[i];

                // A negative value stops the computation, because the root of a negative product
                // is not real.
                if (newVal < 0)
                    throw new InvalidOperationException(Strings.notAllPositiveOrZero);

                // A zero makes the whole product zero, so the loop returns early.
                if (newVal == 0)
                    return 0;

                nthRoot *= newVal;
                // The running product is kept between 2^-40 and 2^40 so a long list of small or
                // large values never underflows to zero or overflows to infinity. Each rescale is
                // counted in expo so it can be undone at the end.
                while (nthRoot < littlef)
                {
                    nthRoot *= bigf;
                    expo++;
                }
                while (nthRoot > bigf)
                {
                    nthRoot *= littlef;
                    expo--;
                }
            }

            // The n-th root is split into two parts: the root of the rescaled product, and a
            // correction exp(-ln(2^40) * expo / n). 27.7258... is 40 * ln 2, the natural log of
            // bigf. For example, with n = 2 and expo = 1 the correction is 2^-20.
            nthRoot = Math.Pow(nthRoot, 1.0 / values.Length);
            if (expo != 0)
                nthRoot *= Math.Exp(-27.72588722239781273 * expo / values.Length);

            return nthRoot;
        }

        /// <summary>
        /// Calculates the geometric mean of the values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The geometric mean of the values.</returns>
        public static double GeometricMean(int[] values)
        {
            Arguments.CheckNotNull(values, "values");

            if (values.Length == 0)
                return 1;

            // bigf and littlef are exact powers of two, so rescaling the running product only
            // moves the exponent and adds no rounding error.
            const double bigf = 1099511627776.0;   // 2^40
            const double littlef = 1.0 / 1099511627776.0;

            double nthRoot = 1;
            int expo = 0;
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i] < 0)
                    throw new InvalidOperationException(Strings.notAllPositiveOrZero);

                if (values[i] == 0)
                    return 0;

                nthRoot *= values[i];
                // The product is held within [2^-40, 2^40] to avoid overflow or underflow on long
                // inputs. expo records how many rescales happened so they can be reversed.
                while (nthRoot < littlef)
                {
                    nthRoot *= bigf;
                    expo++;
                }
                while (nthRoot > bigf)
                {
                    nthRoot *= littlef;
                    expo--;
                }
            }

            // The final root combines the root of the scaled product with exp(-40 ln2 * expo / n),
            // which puts the 2^40 factors back.
            nthRoot = Math.Pow(nthRoot, 1.0 / values.Length);
            if (expo != 0)
                nthRoot *= Math.Exp(-27.72588722239781273 * expo / values.Length);

            return nthRoot;
        }

        /// <summary>
        /// Calculates the geometric mean of the values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The geometric mean of the values.</returns>
        public static double GeometricMean(this Vector<double> values)
        {
            Arguments.CheckNotNull(values, "values");

            if (values.Length == 0)
                return 1;

            // bigf and littlef are exact powers of two, so each rescale only shifts the exponent
            // of the running product.
            const double bigf = 1099511627776.0;   // 2^40
            const double littlef = 1.0 / 1099511627776.0;

            double nthRoot = 1;
            int expo = 0;
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i] < 0)
                    throw new InvalidOperationException(Strings.notAllPositiveOrZero);

                if (values[i] == 0)
                    return 0;

                nthRoot *= values[i];
                // The product is kept inside [2^-40, 2^40] so it cannot underflow or overflow.
                // expo counts the net number of rescales.
                while (nthRoot < littlef)
                {
                    nthRoot *= bigf;
                    expo++;
                }
                while (nthRoot > bigf)
                {
                    nthRoot *= littlef;
                    expo--;
                }
            }

            // 27.7258... is ln(2^40). The factor exp(-ln(2^40) * expo / n) takes the n-th root of
            // the rescaling, so rescaling and root can be done in either order.
            nthRoot = Math.Pow(nthRoot, 1.0 / values.Length);
            if (expo != 0)
                nthRoot *= Math.Exp(-27.72588722239781273 * expo / values.Length);

            return nthRoot;
        }

        /// <summary>
        /// Calculates the geometric mean of the values.
        /// </summary>
        /// <typeparam name="T">The type of the values.</typeparam>
        /// <param name="values">The values.</param>
        /// <returns>The geometric mean of the values.</returns>
        public static double GeometricMean<T>(Vector<T> values)
        {
            Arguments.CheckNotNull(values, "values");

            if (values.Length == 0)
                return 1;

            return GeometricMean(values.Cast<double>());
        }


		/// <summary>
        /// Calculates the harmonic mean of the values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The harmonic mean of the values.</returns>
        public static double HarmonicMean(double[] values)
        {
            Arguments.CheckNotNull(values, "values");

            // An empty array returns 1, as the geometric mean does.
            if (values.Length == 0)
                return 1;

            double sum = 0;
            for(int i = 0; i < values.Length; i++)
                sum += 1 / values[i];
            // This is n / Σ(1/x). A zero value makes its reciprocal infinite, so the result is 0.
            return values.Length / sum;
        }

        /// <summary>
        /// Calculates the harmonic mean of the values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The harmonic mean of the values.</returns>
        public static double HarmonicMean(int[] values)
        {
            Arguments.CheckNotNull(values, "values");

            if (values.Length == 0)
                return 1;

            double sum = 0;
            for (int i = 0; i < values.Length; i++)
                sum += 1.0 / values[i];
            return values.Length / sum;
        }

        /// <summary>
        /// Calculates the harmonic mean of the values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The harmonic mean of the values.</returns>
        public static double HarmonicMean(this Vector<double> values)
        {
            Arguments.CheckNotNull(values, "values");

            if (values.Length == 0)
                return 1;

            double sum = 0;
            for (int i = 0; i < values.Length; i++)
                sum += 1 / values[i];
            return values.Length / sum;
        }

        /// <summary>
        /// Calculates the harmonic mean of the values.
        /// </summary>
        /// <typeparam name="T">The type of the values.</typeparam>
        /// <param name="values">The values.</param>
        /// <returns>The harmonic mean of the values.</returns>
        public static double HarmonicMean<T>(Vector<T> values)
        {
            Arguments.CheckNotNull(values, "values");

            if (values.Length == 0)
                return 1;

            return HarmonicMean(values.Cast<double>());
        }
        #endregion

        #region TrimmedMean
        /// <summary>
        /// Calculates the trimmed arithmetic mean of the values. To obtain the trimmed mean,
        /// the smallest and largest values are discarded, and the mean is calculated from the
        /// remaining values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="percent">The percent of values to trim off at each end of the distribution.</param>
        /// <returns>The trimmed arithmetic mean of the values.</returns>
        public static double TrimmedMean(this double[] values, double percent)
        {
            Arguments.CheckNotNull(values, "values");

            // Percent at or below 0 falls back to the plain mean. Percent of 100 or more falls
            // back to the median.
            if (percent <= 0)
                return Mean(values);

            if (percent >= 100)
                return Median(values);

            // nTrim is the count of values kept, not removed. For example, 10 values with percent
            // 20 keeps 8.
            int nTrim = (int)(values.Length * (1 - percent / 100));

            // When nothing would remain, the result is NaN rather than a division by zero.
            if (nTrim == 0)
                return double.NaN;

            // The sort works on a copy so the caller's array keeps its order.
            double[] vals = (double[])values.Clone();
            Array.Sort(vals);

            // The kept block is centred in the sorted copy. With 10 values keeping 8, start = 1,
            // so indexes 1 to 8 are summed.
            int start = (vals.Length - nTrim) / 2;
            double sum = 0;
            for (int i = 0; i < nTrim; i++)
                sum += vals[start + i];

            return sum / nTrim;
        }

        /// <summary>
        /// Calculates the trimmed arithmetic mean of the values. To obtain the trimmed mean,
        /// the smallest and largest values are discarded, and the mean is calculated from the
        /// remaining values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="percent">The percent of values to trim off at each end of the distribution.</param>
        /// <returns>The trimmed arithmetic mean of the values.</returns>
        public static double TrimmedMean(this Vector<double> values, double percent)
        {
            Arguments.CheckNotNull(values, "values");

            if (values.Length == 0)
                return double.NaN;

            if (percent <= 0)
                return Mean(values);

            if (percent >= 100)
                return Median(values);

            // nTrim is the number of values kept. For example, 8 values with percent 25 keeps 6.
            int nTrim = (int)(values.Length * (1 - percent / 100));

            if(nTrim == 0)
                return double.NaN;

            double[] vals = values.ToArray();
            Array.Sort(vals);

            // The kept values are centred in the sorted array, leaving equal counts cut at each
            // end, or one extra at the top when the count is odd.
            int start = (vals.Length - nTrim) / 2;
            double sum = 0;
            for(int i = 0; i < nTrim; i++)
                sum += vals[start + i];

            return sum / nTrim;
        }

        /// <summary>
        /// Calculates the trimmed arithmetic mean of the values. To obtain the trimmed mean,
        /// the smallest and largest values are discarded, and the mean is calculated from the
        /// remaining values.
        /// </summary>
        /// <typeparam name="T">The type of the values.</typeparam>
        /// <param name="values">The values.</param>
        /// <param name="percent">The percent of values to trim off at each end of the distribution.</param>
        /// <returns>The trimmed arithmetic mean of the values.</returns>
        public static double TrimmedMean<T>(this Vector<T> values, double percent)
        {
            Arguments.CheckNotNull(values, "values");
            return TrimmedMean(values.Cast<double>(), percent);
        }

        /// <summary>
        /// Calculates the trimmed arithmetic mean of the values. To obtain the trimmed mean,
        /// the smallest and largest values are discarded, and the mean is calculated from the
        /// remaining values.
        /// </summary>
        /// <typeparam name="T">The type of the values.</typeparam>
        /// <param name="values">The values.</param>
        /// <param name="percent">The percent of values to trim off at each end of the distribution.</param>
        /// <returns>The trimmed arithmetic mean of the values.</returns>
        public static double TrimmedMean<T>(this T[] values, double percent)
        {
            Arguments.CheckNotNull(values, "values");
            return TrimmedMean(ArrayMath.ToVector(values, ArrayMutability.MutableStructure).Cast<double>(), percent);
        }
        #endregion

        #region MidMean
        /// <summary>
        /// Calculates the Midmean of the values, i.e the mean calculated from values in
        /// the 2nd and 3rd quartile.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The Midmean of the values.</returns>
        /// <remarks>Equivalent to the trimmed mean with 50% of data excluded.</remarks>
        public static double MidMean(Vector<double> values)
        {
            return TrimmedMean(values, 50);
        }
        #endregion

        #region WinsorizedMean
        /// <summary>
        /// Calculates the winsorized arithmetic mean of the values. To obtain the trimmed mean,
        /// the smallest and largest values are replaced with the most extreme non-trimmed values,
        /// and the mean is calculated from all values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="percent">The percent of values to trim off at each end of the distribution.</param>
        /// <returns>The winsorized arithmetic mean of the values.</returns>
        public static double WinsorizedMean(Vector<double> values, double percent)
        {
            if (percent <= 0)
                return Mean(values);

            if (percent >= 100)
                return Median(values);

            // nTrim is computed from Count and start is computed from the processed vector's
            // Length.
            int nTrim = (int)(values.Count * (1 - percent / 100));

            if (nTrim == 0)
                return double.NaN;

            // Missing values are dropped before sorting.
            Vector<double> vals = ProcessMissingValues(values, MissingValueAction.Default);
            vals.SortInPlace();

            int start = (vals.Length - nTrim) / 2;
            // The boundary values stand in for the trimmed values at each end, so their weights
            // include the trimmed counts.
            double sum = (start + 1) * vals[start] + (vals.Length - nTrim - start + 1) * vals[start + nTrim - 1];
            for (int i = 1; i < nTrim - 1; i++)
                sum += vals[start + i];

            // The divisor is all values, because winsorizing replaces values rather than removing
            // them.
            return sum / vals.Length;
        }
        #endregion

        #region WeightedMean
        /// <summary>
        /// Calculates the weighted arithmetic mean of the values. If the weights are equal, the weighted mean
        /// is the same as the arithmetic mean.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="weights">The weights.</param>
        /// <returns>The weighted arithmetic mean of the values.</returns>
        public static double WeightedMean(this Vector<double> values, Vector<double> weights)
        {
            // A null weight vector means unweighted and is checked before values is validated.
            if (weights == null)
                return Mean(values);

            Arguments.CheckNotNull(values, "values");
            Arguments.CheckSameLengthAndStructure(values, "values", weights, "weights");

            if (values.Length == 0)
                return double.NaN;

            // Constant weights cancel, so the plain mean is used and the dot product is skipped.
            if (weights is ConstantVector<double>)
                return Mean(values);

            // This is Σwᵢxᵢ / Σwᵢ. With values 1 and 3 and weights 1 and 3, the result is 10 / 4 =
            // 2.5.
            return weights.DotProduct(values) / weights.Sum();
        }

        #endregion

        #region Median
        /// <summary>
        /// Calculates the median value of the values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The median of the values.</returns>
        public static double Median(double[] values)
        {
            Arguments.CheckNotNull(values, "values");

            if (values.Length == 0)
                return double.NaN;

            // Sorting a clone keeps the caller's array order.
            double[] newValues = (double[])values.Clone();
            Array.Sort(newValues);
            int middle = values.Length / 2;
            // An even count averages the two middle values. For example, {1, 2, 3, 4} gives 2.5.
            if ((values.Length & 1) == 0)
                return (newValues[middle - 1] + newValues[middle]) / 2;
            else return newValues[middle];
        }

        /// <summary>
        /// Calculates the median value of the values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The median of the values.</returns>
        public static double Median(int[] values)
        {
            Arguments.CheckNotNull(values, "values");

            // The empty int case returns 0, unlike the double overloads, which return NaN.
            if (values.Length == 0)
                return 0;

            int[] newValues = (int[])values.Clone();
            Array.Sort(newValues);
            int middle = values.Length / 2;
            if ((values.Length & 1) == 0)
                return 0.5* (newValues[middle - 1] + newValues[middle]);
            else return newValues[middle];
        }

        /// <summary>
        /// Calculates the median value of the values.
        /// </summary>
        /// <typeparam name="T">The type of the values.</typeparam>
        /// <param name="values">The values.</param>
        /// <returns>The median of the values.</returns>
        public static T Median<T>(IList<T> values) where T : IComparable<T>
        {
            // The generic median takes the upper middle element for even counts, since T may not
            // support averaging.
            Arguments.CheckNotNull(values, "values");

            // An empty list returns the element type's missing value marker.
            if (values.Count == 0)
                return ElementType<T>.MissingValue;

            T[] newValues = values.ToArray();
            Array.Sort(newValues);
            int middle = newValues.Length / 2;
            return newValues[middle];
        }

        /// <summary>
        /// Calculates the median value of the values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The median of the values.</returns>
        public static double Median(this Vector<double> values)
        {
            Arguments.CheckNotNull(values, "values");

            if (values.Length == 0)
                return double.NaN;

            double[] newValues = values.ToArray();
            Array.Sort(newValues);
            int middle = values.Length / 2;
            if ((values.Length & 1) == 0)
                return (newValues[middle - 1] + newValues[middle]) / 2;
            else return newValues[middle];
        }
        #endregion

        #region Mean, Median Absolute Deviation
        /// <summary>
        /// Calculates the median absolute deviation of the values, i.e. the median
        /// of the distance between the values and the median.
        /// </summary>
        /// <param name="values">The variable.</param>
        /// <returns>The median absolute deviation.</returns>
        /// <remarks>See http://en.wikipedia.org/wiki/Median_absolute_deviation.</remarks>
        public static double MedianAbsoluteDeviation(this Vector<double> values)
        {
            // The median is taken first. The absolute deviations then go into a new vector, so the
            // input keeps its values.
            double median = Median(values);
            values = (values - median).AbsInPlace();
            return Median(values);
        }

        /// <summary>
        /// Calculates the average absolute deviation of the values, i.e. the mean
        /// of the distance between the values and the mean.
        /// </summary>
        /// <param name="values">The variable.</param>
        /// <returns>The average absolute deviation.</returns>
        /// <remarks>See http://en.wikipedia.org/wiki/Average_absolute_deviation.</remarks>
        public static double AverageAbsoluteDeviation(this Vector<double> values)
        {
            // The mean absolute deviation is computed the same way with the mean.
            double mean = Mean(values);
            values = (values - mean).AbsInPlace();
            return Mean(values);
        }
        #endregion

        #region SumOfSquares
        /// <summary>
        /// Returns the sum of squared values.
        /// </summary>
        /// <param name="values">The values to analyze.</param>
        /// <returns>The sum of squared values.</returns>
        public static double SumOfSquares(IEnumerable<double> values)
        {
            Arguments.CheckNotNull(values, "values");

            double sum = 0;
            foreach (double v in values)
            {
                sum += v * v;
            }
            return sum;
        }

        /// <summary>
        /// Returns the sum of squared values.
        /// </summary>
        /// <param name="values">The values to analyze.</param>
        /// <returns>The sum of squared values.</returns>
        public static double SumOfSquares(double[] values)
        {
            Arguments.CheckNotNull(values, "values");

            double sum = 0;

            for (int i = 0; i < values.Length; i++)
                sum += values[i] * values[i];

            return sum;
        }

        /// <summary>
        /// Returns the sum of squared values.
        /// </summary>
        /// <param name="values">The values to analyze.</param>
        /// <returns>The sum of squared values.</returns>
        public static double SumOfSquares(int[] values)
        {
            Arguments.CheckNotNull(values, "values");

            long sum = 0;

            // Each square is widened to long before multiplying, so 46341² does not overflow int.
            for (int i = 0; i < values.Length; i++)
                sum += (long)values[i] * values[i];

            return sum;
        }

        /// <summary>
        /// Returns the sum of squared values.
        /// </summary>
        /// <typeparam name="T">The type of values.</typeparam>
        /// <param name="values">The values to analyze.</param>
        /// <returns>The sum of squared values.</returns>
        public static T SumOfSquares<T>(Vector<T> values)
        {
            Arguments.CheckNotNull(values, "values");

            return values.NormSquared();
        }
        #endregion

        #region Variance
        /// <summary>
        /// Calculates the population variance of the values. The values can be given more than
        /// once, which in effect allows these values to be weighted.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The population variance of the values.</returns>
        public static double PopulationVariance<T>(IEnumerable<T> values)
        {
            Arguments.CheckNotNull(values, "values");

            int n = values.Count();
            // A single value returns +Infinity before the correction is applied.
            if (n == 1)
                return double.PositiveInfinity;

            // The sample variance times (n - 1) / n gives the population variance. Count()
            // enumerates the sequence once on its own, and Variance enumerates it again.
            return Variance(values) * GetPopulationCorrectionFactor(n);
        }

        /// <summary>
        /// Calculates the population variance of the values.
        /// </summary>
        /// <param name="values">The data.</param>
        /// <returns>The population variance of the values.</returns>
        public static double PopulationVariance<T>(T[] values)
        {
            Arguments.CheckNotNull(values, "values");

            if (values.Length == 1)
                return double.PositiveInfinity;

            // This scales the sample variance by (n - 1) / n. For example, a sample variance of 2
            // with 5 values gives a population variance of 1.6.
            return Variance(values) * GetPopulationCorrectionFactor(values.Length);
        }

        /// <summary>
        /// Calculates the population variance of the values.
        /// </summary>
        /// <typeparam name="T">The type of the values.</typeparam>
        /// <param name="values">The values.</param>
        /// <returns>The population variance of the values.</returns>
        public static double PopulationVariance<T>(this Vector<T> values)
        {
            Arguments.CheckNotNull(values, "values");

            if (values.Length == 1)
                return double.PositiveInfinity;

            return Variance(values) * GetPopulationCorrectionFactor(values.Length);
        }

        /// <summary>
        /// Calculates the population standard deviation of the values. The values can be given more than
        /// once, which in effect allows these values to be weighted.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The population standard deviation of the values.</returns>
        public static double PopulationStandardDeviation<T>(IEnumerable<T> values)
        {
            Arguments.CheckNotNull(values, "values");
            return Math.Sqrt(PopulationVariance(values));
        }

        /// <summary>
        /// Calculates the population standard deviation of the values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The population standard deviation of the values.</returns>
        public static double PopulationStandardDeviation<T>(T[] values)
        {
            Arguments.CheckNotNull(values, "values");
            return Math.Sqrt(PopulationVariance(values));
        }

        /// <summary>
        /// Calculates the standard deviation of the values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The standard deviation of the values.</returns>
        public static TimeSpan PopulationStandardDeviation(DateTime[] values)
        {
            Arguments.CheckNotNull(values, "values");

            double sum = 0;
            double sqSum = 0;
            for (int i = 0; i < values.Length; i++)
            {
                double val = values[i].Ticks;
                sum += val;
                sqSum += val * val;
            }
            // This is the single-pass formula (Σx² - (Σx)²/n) / n on ticks. Tick values are large,
            // so squaring them in double loses precision for close dates.
            return new TimeSpan((long)Math.Sqrt((sqSum - sum * sum / values.Length) / values.Length));
        }

        /// <summary>
        /// Calculates the population standard deviation of the values.
        /// </summary>
        /// <typeparam name="T">The type of the values.</typeparam>
        /// <param name="values">The values.</param>
        /// <returns>The population standard deviation of the values.</returns>
        public static double PopulationStandardDeviation<T>(this Vector<T> values)
        {
            Arguments.CheckNotNull(values, "values");
            return Math.Sqrt(PopulationVariance(values));
        }

        /// <summary>
        /// Calculates the standard deviation of the values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The standard deviation of the values.</returns>
        public static TimeSpan PopulationStandardDeviation(Vector<DateTime> values)
        {
            Arguments.CheckNotNull(values, "values");
            return new TimeSpan((long)PopulationStandardDeviation(Vector.Map<DateTime, double>(d => d.Ticks, values)));
        }

        /// <summary>
        /// Calculates the variance of the values. The values can be given more than once, which
        /// in effect allows these values to be weighted.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The variance of the values.</returns>
        public static double Variance<T>(IEnumerable<T> values)
        {
            Arguments.CheckNotNull(values, "values");
            double variance;
            Aggregators.Variance.TryAggregate(values, true, out variance);
            return variance;
        }

		/// <summary>
		/// Calculates the sample variance of the values.
		/// </summary>
		/// <param name="values">The values.</param>
		/// <returns>The sample variance of the values.</returns>
		public static double Variance<T>(this T[] values)
		{
			Arguments.CheckNotNull(values, "values");
			return Aggregators.Variance.Aggregate(Vector.Create(values));
		}

        /// <summary>
        /// Calculates the sample variance of the values.
        /// </summary>
        /// <typeparam name="T">The type of values.</typeparam>
        /// <param name="values">The values.</param>
        /// <returns>The sample variance of the values.</returns>
        public static double Variance<T>(this Vector<T> values)
        {
            Arguments.CheckNotNull(values, "values");
            return Aggregators.Variance.Aggregate(values);
        }

        /// <summary>
        /// Calculates the variances of the rows of the values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The variances of the rows of the values.</returns>
        public static Vector<double> RowVariances(this Matrix<double> values)
        {
            Arguments.CheckNotNull(values, "values");
            return values.AggregateRows(Aggregators.Variance);
        }

        /// <summary>
        /// Calculates the variances of the columns of the values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The variances of the columns of the values.</returns>
        public static Vector<double> ColumnVariances(this Matrix<double> values)
        {
            Arguments.CheckNotNull(values, "values");
            return values.AggregateColumns(Aggregators.Variance);
        }
        #endregion

		#region StandardDeviation
		/// <summary>
		/// Calculates the sample standard deviation of the values.
		/// </summary>
		/// <param name="values">The values.</param>
		/// <returns>The sample standard deviation.</returns>
		public static double StandardDeviation(IEnumerable<double> values)
        {
            Arguments.CheckNotNull(values, "values");
            return Math.Sqrt(Variance(values));
        }

        /// <summary>
		/// Calculates the sample standard deviation of the values.
		/// </summary>
		/// <param name="values">The values.</param>
		/// <returns>The sample standard deviation.</returns>
		public static double StandardDeviation(double[] values)
        {
            Arguments.CheckNotNull(values, "values");
            return Math.Sqrt(Variance(values));
        }

        /// <summary>
		/// Calculates the standard deviation of the values.
		/// </summary>
		/// <param name="values">The values.</param>
		/// <returns>The standard deviation.</returns>
		public static double StandardDeviation(int[] values)
        {
            Arguments.CheckNotNull(values, "values");
            return Math.Sqrt(Variance(values));
        }

        /// <summary>
		/// Calculates the standard deviation of the values.
		/// </summary>
		/// <param name="values">The values.</param>
		/// <returns>The standard deviation.</returns>
		public static TimeSpan StandardDeviation(DateTime[] values)
        {
            Arguments.CheckNotNull(values, "values");

            double sum = 0;
            double sqSum = 0;
            for (int i = 0; i < values.Length; i++)
            {
                double val = values[i].Ticks;
                sum += val;
                sqSum += val * val;
            }
            // This is the same one-pass formula divided by n - 1 for the sample form. One value
            // divides by zero.
            return new TimeSpan((long)Math.Sqrt((sqSum - sum * sum / values.Length) / (values.Length - 1)));
        }

        /// <summary>
		/// Calculates the sample standard deviation of the values.
		/// </summary>
		/// <param name="values">The values.</param>
		/// <returns>The sample standard deviation.</returns>
		public static double StandardDeviation(this Vector<double> values)
        {
            Arguments.CheckNotNull(values, "values");
            return Math.Sqrt(Variance(values));
        }

        /// <summary>
		/// Calculates the standard deviation of the values.
		/// </summary>
		/// <param name="values">The values.</param>
		/// <returns>The standard deviation.</returns>
		public static TimeSpan StandardDeviation(this Vector<DateTime> values)
        {
            Arguments.CheckNotNull(values, "values");
            return new TimeSpan((long)(StandardDeviation(Vector.Map<DateTime, double>(d => d.Ticks, values))));
        }


        /// <summary>
        /// Returns the weighted standard deviation of the values.
        /// </summary>
        /// <param name="values">The values to analyze.</param>
        /// <param name="weights">The weights associated with the values.</param>
        /// <returns>The weighted standard deviation.</returns>
        public static double WeightedStandardDeviation(this Vector<double> values, Vector<double> weights)
        {
            // Null or constant weights reduce to the unweighted standard deviation.
            if (weights == null || weights is ConstantVector<double>)
                return StandardDeviation(values);

            Arguments.CheckNotNull(values, "values");
            Arguments.CheckSameLengthAndStructure(values, "values", weights, "weights");

            if (values.Length == 0)
                return double.NaN;

            if (weights is ConstantVector<double>)
                return Mean(values);

            // Weighted spread is delegated to the aggregator, once lengths and structure are known
            // to match.
            return Aggregators.WeightedStandardDeviation.Aggregate(values, weights);
        }

        /// <summary>
        /// Calculates the standard deviations of the rows of the values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The standard deviations of the rows of the values.</returns>
        public static Vector<double> RowStandardDeviations(this Matrix<double> values)
        {
            Arguments.CheckNotNull(values, "values");
            return values.AggregateRows(Aggregators.StandardDeviation);
        }

        /// <summary>
        /// Calculates the standard deviations of the columns of the values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The standard deviations of the columns of the values.</returns>
        public static Vector<double> ColumnStandardDeviations(this Matrix<double> values)
        {
            Arguments.CheckNotNull(values, "values");
            return values.AggregateColumns(Aggregators.StandardDeviation);
        }
		#endregion

		/// <summary>
		/// Calculates the "root mean square" of the values.
		/// </summary>
		/// <param name="values">The data.</param>
		/// <returns>The root mean square of the values.</returns>
		public static double RootMeanSquare(double[] values)
        {
            Arguments.CheckNotNull(values, "values");

            if (values.Length == 0)
                return 0;

            return Math.Sqrt(SumOfSquares(values) / values.Length);
        }

        /// <summary>
        /// Calculates the "root mean square" of the values.
        /// </summary>
        /// <param name="values">The data.</param>
        /// <returns>The root mean square of the values.</returns>
        public static double RootMeanSquare(int[] values)
        {
            Arguments.CheckNotNull(values, "values");

            if (values.Length == 0)
                return 0;

            return Math.Sqrt(SumOfSquares(values) / values.Length);
        }

        /// <summary>
        /// Calculates the "root mean square" of the values.
        /// </summary>
        /// <param name="values">The data.</param>
        /// <returns>The root mean square of the values.</returns>
        public static TimeSpan RootMeanSquare(DateTime[] values)
        {
            Arguments.CheckNotNull(values, "values");

            if (values.Length == 0)
                return TimeSpan.Zero;

            double sqSum = 0;
            for (int i = 0; i < values.Length; i++)
            {
                double val = values[i].Ticks;
                sqSum += val * val;
            }
            // The root mean square of raw tick counts is taken, so the result depends on the
            // absolute dates, not on their spread.
            return new TimeSpan((long)Math.Sqrt(sqSum / values.Length));
        }

        /// <summary>
        /// Calculates the "root mean square" of the values.
        /// </summary>
        /// <param name="values">The data.</param>
        /// <returns>The root mean square of the values.</returns>
        public static double RootMeanSquare(this Vector<double> values)
        {
            Arguments.CheckNotNull(values, "values");

            if (values.Length == 0)
                return 0;

            return Math.Sqrt(SumOfSquares(values) / values.Length);
        }

        /// <summary>
        /// Gets the maximum element of an array.
        /// </summary>
        /// <typeparam name="T">The type of values.</typeparam>
        /// <param name="values">The values.</param>
        /// <param name="comparer">An object that can compare values.</param>
        /// <returns>The maximum value found.</returns>
        public static T Max<T>(IList<T> values, IComparer<T> comparer)
        {
            Arguments.CheckNotNull(values, "values");

            // An empty list returns default(T), which cannot be told apart from a real default
            // value.
            if (values.Count == 0)
                return default(T);

            T max = values[0];
            for (int i = 1; i < values.Count; i++)
                if (comparer.Compare(values[i], max) > 0)
                    max = values[i];
            return max;
        }

        /// <summary>
        /// Gets the maximum element of an array.
        /// </summary>
        /// <typeparam name="T">The type of values.</typeparam>
        /// <param name="values">The values.</param>
        /// <returns>The maximum value found.</returns>
        public static T Max<T>(IList<T> values) where T : IComparable<T>
        {
            Arguments.CheckNotNull(values, "values");

            if (values.Count == 0)
                return default(T);

            T max = values[0];
            for (int i = 1; i < values.Count; i++)
                if (max.CompareTo(values[i]) < 0)
                    max = values[i];
            return max;
        }

        /// <summary>
        /// Gets the minimum element of an array.
        /// </summary>
        /// <typeparam name="T">The type of values.</typeparam>
        /// <param name="values">The values.</param>
        /// <param name="comparer">An object that can compare values.</param>
        /// <returns>The minimum value found.</returns>
        public static T Min<T>(IList<T> values, IComparer<T> comparer)
        {
            Arguments.CheckNotNull(values, "values");

            if (values.Count == 0)
                return default(T);

            T min = values[0];
            for (int i = 1; i < values.Count; i++)

                if (comparer.Compare(values[i], min) < 0)
                    min = values[i];
            return min;
        }

        /// <summary>
        /// Gets the minimum element of an array.
        /// </summary>
        /// <typeparam name="T">The type of values.</typeparam>
        /// <param name="values">The values.</param>
        /// <returns>The minimum value found.</returns>
        public static T Min<T>(IList<T> values) where T : IComparable<T>
        {
            Arguments.CheckNotNull(values, "values");

            if (values.Count == 0)
                return default(T);

            T min = values[0];
            for (int i = 1; i < values.Count; i++)
                if (min.CompareTo(values[i]) > 0)
                    min = values[i];
            return min;
        }

        /// <summary>
        /// Gets the minimum and maximum element of an array.
        /// </summary>
        /// <typeparam name="T">The type of values.</typeparam>
        /// <param name="values">The values.</param>
        /// <param name="comparer">An object that can compare values.</param>
        /// <returns>An array with two elements, the minimum followed by the maximum value found.</returns>
        public static T[] MinMax<T>(IList<T> values, IComparer<T> comparer)
        {
            Arguments.CheckNotNull(values, "values");

            // An empty list gives an array of two default values.
            if (values.Count == 0)
                return new T[2];

            T max = values[0];
            T min = values[0];
            for (int i = 1; i < values.Count; i++)
            {
                // With else-if a value cannot update both ends. Because min starts at values[0], a
                // value above max cannot also be the new minimum.
                if (comparer.Compare(values[i], max) > 0)
                    max = values[i];
                else if (comparer.Compare(values[i], min) < 0)
                    min = values[i];
            }
            return new T[] { min, max };
        }

        /// <summary>
        /// Gets the minimum and maximum element of an array.
        /// </summary>
        /// <typeparam name="T">The type of values.</typeparam>
        /// <param name="values">The values.</param>
        /// <returns>An array with two elements, the minimum followed by the maximum value found.</returns>
        public static T[] MinMax<T>(IList<T> values) where T : IComparable<T>
        {
            Arguments.CheckNotNull(values, "values");

            if (values.Count == 0)
                return new T[2];

            T max = values[0];
            T min = values[0];
            for (int i = 1; i < values.Count; i++)
                if (max.CompareTo(values[i]) < 0)
                    max = values[i];
                else if (min.CompareTo(values[i]) > 0)
                    min = values[i];
            return new T[] { min, max };
        }

        /// <summary>
        /// Gets the minimum and maximum element of an array.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>An array with two elements, the minimum followed by the maximum value found.</returns>
        public static double[] MinMax(double[] values)
        {
            Arguments.CheckNotNull(values, "values");

            // An empty double array gives NaN for both ends.
            if (values.Length == 0)
                return new double[] { double.NaN, double.NaN };

            double max = values[0];
            double min = max;
            for (int i = 1; i < values.Length; i++)
            {
                if (values[i] > max) max = values[i];
                if (values[i] < min) min = values[i];
            }
            return new double[] { min, max };
        }

        /// <summary>
        /// Gets the minimum and maximum element of an array.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>An array with two elements, the minimum followed by the maximum value found.</returns>
        public static int[] MinMax(int[] values)
        {
            Arguments.CheckNotNull(values, "values");

            // An empty int array gives min = MaxValue and max = MinValue, so any later comparison
            // replaces them.
            if (values.Length == 0)
                return new int[] { int.MaxValue, int.MinValue };

            int max = values[0];
            int min = max;
            for (int i = 1; i < values.Length; i++)
            {
                if (values[i] > max) max = values[i];
                if (values[i] < min) min = values[i];
            }
            return new int[] { min, max };
        }

        /// <summary>
        /// Gets the minimum and maximum elements of an array.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>An array with two elements, the minimum followed by the maximum value found.</returns>
        public static DateTime[] MinMax(DateTime[] values)
        {
            Arguments.CheckNotNull(values, "values");

            // An empty DateTime array uses the inverted extremes in the same way as ints.
            if (values.Length == 0)
                return new DateTime[] { DateTime.MaxValue, DateTime.MinValue };

            DateTime max = values[0];
            DateTime min = max;
            for (int i = 1; i < values.Length; i++)
            {
                if (values[i] > max) max = values[i];
                if (values[i] < min) min = values[i];
            }
            return new DateTime[] { min, max };
        }

        /// <summary>
        /// Gets the minimum and maximum elements of an array.
        /// </summary>
        /// <typeparam name="T">The type of the values.</typeparam>
        /// <param name="values">The values.</param>
        /// <returns>An array with two elements, the minimum followed by the maximum value found.</returns>
        public static T[] MinMax<T>(Vector<T> values)
        {
            Arguments.CheckNotNull(values, "values");
            return new T[] { values.Min(), values.Max() };
        }

        /// <summary>
        /// Calculates the range of values, i.e. the difference between the greatest and the smallest value.
        /// </summary>
        /// <typeparam name="T">The type of values.</typeparam>
        /// <param name="values">The values.</param>
        /// <returns>The range of values.</returns>
        public static T Range<T>(T[] values)
        {
            Arguments.CheckNotNull(values, "values");

            if (values.Length == 0)
                return Operations<T>.Zero;

            // Range is max minus min, found by a single MinMax pass with the type's default
            // comparer.
            T[] maxMin = MinMax(values, ElementType<T>.Comparer);
            return Operations<T>.Subtract(maxMin[1], maxMin[0]);
        }

        /// <summary>
        /// Calculates the range of values, i.e. the difference between the greatest and the smallest value.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The range of values.</returns>
        public static double Range(this Vector<double> values)
        {
            Arguments.CheckNotNull(values, "values");

            if (values.Length == 0)
                return 0;

            double[] maxMin = MinMax(values);
            return maxMin[1] - maxMin[0];
        }

        /// <summary>
        /// Calculates the range of values, i.e. the difference between the greatest and the smallest value.
        /// </summary>
        /// <typeparam name="T">The type of values.</typeparam>
        /// <param name="values">The values.</param>
        /// <returns>The range of values.</returns>
        public static T Range<T>(this Vector<T> values)
        {
            Arguments.CheckNotNull(values, "values");
            return Operations<T>.Subtract(values.Max(), values.Min());
        }

        /// <summary>
        /// Calculates the interquartile range, i.e. the difference of the
        /// values at the 25th and 75th percentile.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The interquartile range.</returns>
        public static double InterQuartileRange(double[] values)
        {
            Arguments.CheckNotNull(values, "values");

            if (values.Length == 0)
                return 0;

            // The interquartile range uses the 25th and 75th percentiles from the shared
            // defaultPercentiles array.
            double[] q = Percentiles(values, defaultPercentiles);
            return q[1] - q[0];
        }

        /// <summary>
        /// Calculates the interquartile range, i.e. the difference of the
        /// values at the 25th and 75th percentile.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The interquartile range.</returns>
        public static double InterQuartileRange(int[] values)
        {
            Arguments.CheckNotNull(values, "values");

            if (values.Length == 0)
                return 0;

            double[] result = new double[defaultPercentiles.Length];
            // The clone is sorted so the caller's array is not reordered.
            values = (int[])values.Clone();
            Array.Sort(values);
            int n = values.Length;
            for (int i = 0; i < defaultPercentiles.Length; i++)
            {
                int percent = defaultPercentiles[i];
                // The position uses the (n + 1)p rule with 1-based positions. Its integer part k
                // and fraction j interpolate between sorted neighbours.
                double j = percent * (n + 1) / 100.0;
                int k = (int)j;
                j = j - k;
                // Positions below 1 clamp to the minimum and positions at or beyond n clamp to the
                // maximum.
                if (k == 0)
                    result[i] = values[0];
                else if (k >= n)
                    result[i] = values[values.Length - 1];
                else
                    result[i] = values[k - 1] + j * (values[k] - values[k - 1]);
            }
            return result[1] - result[0];
        }

        /// <summary>
        /// Calculates the interquartile range, i.e. the difference of the
        /// values at the 25th and 75th percentile.
        /// </summary>
        /// <typeparam name="T">The type of values.</typeparam>
        /// <param name="values">The data values.</param>
        /// <returns>The interquartile range.</returns>
        public static T InterQuartileRange<T>(this Vector<T> values)
        {
            Arguments.CheckNotNull(values, "values");
            T[] q = Percentiles(values, defaultPercentiles);
            return Operations<T>.Subtract(q[1], q[0]);
        }

        /// <summary>
        /// Gets the values at a specific quantile.
        /// </summary>
        /// <typeparam name="T">The type of the data.</typeparam>
        /// <param name="values">The values.</param>
        /// <param name="quantile">The quantile, a real number between 0 and 1.</param>
        /// <returns>The value at the specified quantile.</returns>
        public static T Quantile<T>(Vector<T> values, double quantile)
        {
            Arguments.CheckNotNull(values, "values");

            if (quantile < 0 || quantile > 1)
                throw new ArgumentOutOfRangeException("quantile");

            // The clone keeps the caller's vector unsorted.
            values = values.Clone();
            values.SortInPlace();
            int n = values.Length;
            // The quantile position is q(n + 1), 1-based. For n = 4 and q = 0.5 the index is 2.5,
            // giving values[1] + 0.5 * (values[2] - values[1]).
            double index = quantile * (n + 1);
            int ki = (int)(index);
            index -= ki;
            // ki = 0 means the position lies before the first value, so the smallest is returned.
            if (ki == 0)
                return values[0];
            // Positions at or past n return the largest value.
            if (ki >= n)
                return values[values.Length - 1];
            return Operations<T>.Add(values[ki - 1], Operations<T>.Multiply(
                Operations<T>.FromDouble(index), Operations<T>.Subtract(values[ki], values[ki - 1])));
        }

        /// <summary>
        /// Gets the values at a specific quantile.
        /// </summary>
        /// <param name="values">The data values.</param>
        /// <param name="quantile">The quantile, a real number between 0 and 1.</param>
        /// <returns>The value at the specified quantile.</returns>
        public static double Quantile(double[] values, double quantile)
        {
            Arguments.CheckNotNull(values, "values");

            if (quantile < 0 || quantile > 1)
                throw new ArgumentOutOfRangeException("quantile");

            // Rebinding values to a sorted clone leaves the caller's array untouched.
            values = (double[])values.Clone();
            Array.Sort(values);
            int n = values.Length;
            // The quantile position is q(n + 1). With n = 9 and q = 0.25 the index is 2.5, halfway
            // between the 2nd and 3rd values.
            double index = quantile * (n + 1);
            int ki = (int)(index);
            index -= ki;
            if (ki == 0)
                return values[0];
            if (ki >= n)
                return values[values.Length - 1];
            return values[ki - 1] + index * (values[ki] - values[ki - 1]);
        }

        /// <summary>
        /// Gets the values at a specific quantile.
        /// </summary>
        /// <param name="values">The data values.</param>
        /// <param name="quantile">The quantile, a real number between 0 and 1.</param>
        /// <returns>The value at the specified quantile.</returns>
        public static double Quantile(this Vector<double> values, double quantile)
        {
            Arguments.CheckNotNull(values, "values");

            if (quantile < 0 || quantile > 1)
                throw new ArgumentOutOfRangeException("quantile");

            // The values are copied out to an array so sorting does not touch the vector.
            double[] sorted = values.ToArray();
            Array.Sort(sorted);
            int n = values.Length;
            double index = quantile * (n + 1);
            int ki = (int)(index);
            index -= ki;
            if (ki == 0)
                return sorted[0];
            if (ki >= n)
                return sorted[values.Length - 1];
            return sorted[ki - 1] + index * (sorted[ki] - sorted[ki - 1]);
        }

        /// <summary>
        /// Gets the values at specific quantiles.
        /// </summary>
        /// <typeparam name="T">The type of the data.</typeparam>
        /// <param name="values">The values.</param>
        /// <param name="quantiles">The quantiles, each a real number between 0 and 1.</param>
        /// <returns>The values at the specified quantiles.</returns>
        public static T[] Quantiles<T>(Vector<T> values, double[] quantiles)
        {
            Arguments.CheckNotNull(values, "values");
            Arguments.CheckNotNull(quantiles, "quantiles");

            // All quantiles are validated before any sorting is done.
            for (int i = 0; i < quantiles.Length; i++)
            {
                double q = quantiles[i];
                if (q < 0 || q > 1)
                    throw Exceptions.ArgumentOutOfRange("quantiles");
            }

            T[] result = new T[quantiles.Length];
            // Sorting is done once and every quantile is read from the same sorted copy.
            values = values.Clone();
            values.SortInPlace();
            int n = values.Length;

            for (int i = 0; i < quantiles.Length; i++)
            {
                double quantile = quantiles[i];
                double index = quantile * (n + 1);
                int ki = (int)(index);
                index -= ki;
                if (ki == 0)
                    result[i] = values[0];
                else if (ki >= n)
                    result[i] = values[values.Length - 1];
                else
                    result[i] = Operations<T>.Add(values[ki - 1], Operations<T>.Multiply(
                        Operations<T>.FromDouble(index), Operations<T>.Subtract(values[ki], values[ki - 1])));
            }

            return result;
        }

        /// <summary>
        /// Gets the values at specific quantiles.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="quantiles">The quantiles, each a real number between 0 and 1.</param>
        /// <returns>The values at the specified quantiles.</returns>
        public static double[] Quantiles(double[] values, double[] quantiles)
        {
            Arguments.CheckNotNull(values, "values");
            Arguments.CheckNotNull(quantiles, "quantiles");

            for (int i = 0; i < quantiles.Length; i++)
            {
                double q = quantiles[i];
                if (q < 0 || q > 1)
                    throw Exceptions.ArgumentOutOfRange("quantiles");
            }

            double[] result = new double[quantiles.Length];
            values = (double[])values.Clone();
            Array.Sort(values);
            int n = values.Length;

            for (int i = 0; i < quantiles.Length; i++)
            {
                double quantile = quantiles[i];
                double index = quantile * (n + 1);
                int ki = (int)(index);
                index -= ki;
                if (ki == 0)
                    result[i] = values[0];
                else if (ki >= n)
                    result[i] = values[values.Length - 1];
                else
                    result[i] = values[ki - 1] + index * (values[ki] - values[ki - 1]);
            }

            return result;
        }

        /// <summary>
        /// Gets the values at specific quantiles.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="quantiles">The quantiles, each a real number between 0 and 1.</param>
        /// <returns>The values at the specified quantiles.</returns>
        public static double[] Quantiles(this Vector<double> values, params double[] quantiles)
        {
            Arguments.CheckNotNull(values, "values");
            Arguments.CheckNotNull(quantiles, "quantiles");

            for (int i = 0; i < quantiles.Length; i++)
            {
                double q = quantiles[i];
                if (q < 0 || q > 1)
                    throw Exceptions.ArgumentOutOfRange("percents");
            }

            double[] result = new double[quantiles.Length];
            double[] sorted = values.ToArray();
            Array.Sort(sorted);
            int n = values.Length;

            for (int i = 0; i < quantiles.Length; i++)
            {
                double quantile = quantiles[i];
                double index = quantile * (n + 1);
                int ki = (int)(index);
                index -= ki;
                if (ki == 0)
                    result[i] = sorted[0];
                else if (ki >= n)
                    result[i] = sorted[values.Length - 1];
                else
                    result[i] = sorted[ki - 1] + index * (sorted[ki] - sorted[ki - 1]);
            }

            return result;
        }

        /// <summary>
        /// Gets the values at a specific percentile.
        /// </summary>
        /// <typeparam name="T">The type of the data.</typeparam>
        /// <param name="values">The values.</param>
        /// <param name="percent">The percentile, a number between 0 and 100.</param>
        /// <returns>The value at the specified percentile.</returns>
        public static T Percentile<T>(Vector<T> values, int percent)
        {
            Arguments.CheckNotNull(values, "values");

            if (percent < 0 || percent > 100)
                throw new ArgumentOutOfRangeException("percent");

            return Quantile(values, percent / 100.0);
        }

        /// <summary>
        /// Gets the values at a specific percentile.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="percent">The percentile, a number between 0 and 100.</param>
        /// <returns>The value at the specified percentile.</returns>
        public static double Percentile(double[] values, int percent)
        {
            Arguments.CheckNotNull(values, "values");

            if (percent < 0 || percent > 100)
                throw new ArgumentOutOfRangeException("percent");

            return Quantile(values, percent / 100.0);
        }

        /// <summary>
        /// Gets the values at a specific percentile.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="percent">The percentile, a number between 0 and 100.</param>
        /// <returns>The value at the specified percentile.</returns>
        public static double Percentile(this Vector<double> values, double percent)
        {
            Arguments.CheckNotNull(values, "values");

            if (percent < 0 || percent > 100)
                throw new ArgumentOutOfRangeException("percent");

            return Quantile(values, percent / 100.0);
        }

        /// <summary>
        /// Gets the values at specific percentiles.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="percents">The percentile, numbers between 0 and 100.</param>
        /// <returns>The values at the specified percentile.</returns>
        public static T[] Percentiles<T>(Vector<T> values, int[] percents)
        {
            Arguments.CheckNotNull(values, "values");
            Arguments.CheckNotNull(percents, "percents");

            for (int i = 0; i < percents.Length; i++)
            {
                int p = percents[i];
                if (p < 0 || p > 100)
                    throw Exceptions.ArgumentOutOfRange("percents");
            }

            T[] result = new T[percents.Length];
            values = values.Clone();
            values.SortInPlace();
            int n = values.Length;

            for (int i = 0; i < percents.Length; i++)
            {
                int percent = percents[i];
                // The percent is turned into a position p(n + 1) / 100. Dividing by 100.0 keeps
                // the fraction.
                double index = percent * (n + 1) / 100.0;
                int ki = (int)(index);
                index -= ki;
                if (ki == 0)
                    result[i] = values[0];
                else if (ki >= n)
                    result[i] = values[values.Length - 1];
                else
                    result[i] = Operations<T>.Add(values[ki - 1], Operations<T>.Multiply(
                        Operations<T>.FromDouble(index), Operations<T>.Subtract(values[ki], values[ki - 1])));
            }

            return result;
        }

        /// <summary>
        /// Gets the values at specific percentiles.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="percents">The percentile, numbers between 0 and 100.</param>
        /// <returns>The values at the specified percentile.</returns>
        public static double[] Percentiles(double[] values, int[] percents)
        {
            Arguments.CheckNotNull(values, "values");
            Arguments.CheckNotNull(percents, "percents");

            for (int i = 0; i < percents.Length; i++)
            {
                int p = percents[i];
                if (p < 0 || p > 100)
                    throw Exceptions.ArgumentOutOfRange("percents");
            }

            double[] result = new double[percents.Length];
            values = (double[])values.Clone();
            Array.Sort(values);
            int n = values.Length;

            for (int i = 0; i < percents.Length; i++)
            {
                int percent = percents[i];
                // The position is p(n + 1) / 100. For 25 with n = 7 this gives 2, so values[1] is
                // returned exactly.
                double index = percent * (n + 1) / 100.0;
                int ki = (int)(index);
                index -= ki;
                if (ki == 0)
                    result[i] = values[0];
                else if (ki >= n)
                    result[i] = values[values.Length - 1];
                else
                    result[i] = values[ki - 1] + index * (values[ki] - values[ki - 1]);
            }

            return result;
        }

        /// <summary>
        /// Gets the values at specific percentiles.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="percents">The percentile, numbers between 0 and 100.</param>
        /// <returns>The values at the specified percentile.</returns>
        public static double[] Percentiles(this Vector<double> values, params int[] percents)
        {
            Arguments.CheckNotNull(values, "values");
            Arguments.CheckNotNull(percents, "percents");

            for (int i = 0; i < percents.Length; i++)
            {
                int p = percents[i];
                if (p < 0 || p > 100)
                    throw Exceptions.ArgumentOutOfRange("percents");
            }

            double[] result = new double[percents.Length];
            double[] sorted = values.ToArray();
            Array.Sort(sorted);
            int n = sorted.Length;

            for (int i = 0; i < percents.Length; i++)
            {
                int percent = percents[i];
                // The same position rule is used here as in the quantile overloads.
                double index = percent * (n + 1) / 100.0;
                int ki = (int)(index);
                index -= ki;
                if (ki == 0)
                    result[i] = sorted[0];
                else if (ki >= n)
                    result[i] = sorted[values.Length - 1];
                else
                    result[i] = sorted[ki - 1] + index * (sorted[ki] - sorted[ki - 1]);
            }

            return result;
        }

        /// <summary>
        /// Calculates the coefficient of variation of the values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The coefficient of variation.</returns>
        public static double CoefficientOfVariation(this Vector<double> values)
        {
            double mean = Mean(values);
            // A zero mean would divide by zero, so NaN is returned instead.
            if(mean != 0)
                return StandardDeviation(values) / mean;
            return double.NaN;
        }



        /// <summary>
        /// Calculates the population skewness of the values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The population skewness of the values.</returns>
        public static double PopulationSkewness<T>(T[] values)
        {
            Arguments.CheckNotNull(values, "values");
            // The population skewness scales the sample skewness by (n - 1)(n - 2) / n².
            return Skewness(values) * GetPopulationVarianceAdjustment(values.Length);
        }

        /// <summary>
        /// Calculates the population skewness of the values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The population skewness of the values.</returns>
        public static double PopulationSkewness(int[] values)
        {
            Arguments.CheckNotNull(values, "values");
            return Skewness(values) * GetPopulationVarianceAdjustment(values.Length);
        }

        /// <summary>
        /// Calculates the population skewness of the values.
        /// </summary>
        /// <typeparam name="T">The type of the values.</typeparam>
        /// <param name="values">The values.</param>
        /// <returns>The population skewness of the values.</returns>
        public static double PopulationSkewness<T>(this Vector<T> values)
        {
            Arguments.CheckNotNull(values, "values");
            return Skewness(values) * GetPopulationVarianceAdjustment(values.Length);
        }

        /// <summary>
        /// Calculates the population kurtosis of the values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The population kurtosis of the values.</returns>
        public static double PopulationKurtosis<T>(Vector<T> values)
        {
            Arguments.CheckNotNull(values, "values");
            return PopulationKurtosis(values.Cast<double>().ToArray());
        }

        /// <summary>
        /// Calculates the population kurtosis of the values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The population kurtosis of the values.</returns>
        public static double PopulationKurtosis(double[] values)
        {
            Arguments.CheckNotNull(values, "values");

            if (values.Length == 0)
                return double.NaN;

            double avg = Sum(values) / values.Length;
            double sq = 0, qt = 0;
            for (int i = 0; i < values.Length; i++)
            {
                double diff = values[i] - avg;
                double diffSq = diff * diff;
                sq += diffSq;
                qt += diffSq * diffSq;
            }
            return values.Length * qt / (sq * sq) - 3;
        }

        /// <summary>
        /// Calculates the population kurtosis of the values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The population kurtosis of the values.</returns>
        public static double PopulationKurtosis(int[] values)
        {
            Arguments.CheckNotNull(values, "values");

            // An empty array gives NaN.
            if (values.Length == 0)
                return double.NaN;

            double sum = Sum(values);
            double avg = sum / values.Length;
            double sq = 0, qt = 0;
            for (int i = 0; i < values.Length; i++)
            {
                double diff = values[i] - avg;
                double diffSq = diff * diff;
                sq += diffSq;
                qt += diffSq * diffSq;
            }
            double v = sq;
            // Population excess kurtosis is n * Σd⁴ / (Σd²)² - 3, and it is 0 for a normal
            // distribution.
            return values.Length * qt / (v * v) - 3;
        }

        /// <summary>
        /// Calculates the skewness of the values.
        /// </summary>
        /// <typeparam name="T">The type of the values.</typeparam>
        /// <param name="values">The values.</param>
        /// <returns>The skewness of the values.</returns>
        public static double Skewness<T>(this T[] values)
        {
            Arguments.CheckNotNull(values, "values");
            return Aggregators.Skewness.Aggregate(Vector.Create(values));
        }

        /// <summary>
        /// Calculates the skewness of the values.
        /// </summary>
        /// <typeparam name="T">The type of the values.</typeparam>
        /// <param name="values">The values.</param>
        /// <returns>The skewness of the values.</returns>
        public static double Skewness<T>(this Vector<T> values)
        {
            Arguments.CheckNotNull(values, "values");
            return Aggregators.Skewness.Aggregate(values);
        }

		/// <summary>
		/// Calculates the kurtosis of the values.
		/// </summary>
		/// <typeparam name="T">The type of the values.</typeparam>
		/// <param name="values">The values.</param>
		/// <returns>The kurtosis of the values.</returns>
		public static double Kurtosis<T>(this T[] values)
        {
            Arguments.CheckNotNull(values, "values");
            return Aggregators.Kurtosis.Aggregate(Vector.Create(values));
        }

		/// <summary>
		/// Calculates the kurtosis of the values.
		/// </summary>
		/// <typeparam name="T">The type of the values.</typeparam>
		/// <param name="values">The values.</param>
		/// <returns>The kurtosis of the values.</returns>
		public static double Kurtosis<T>(this Vector<T> values)
        {
            Arguments.CheckNotNull(values, "values");
            return Aggregators.Kurtosis.Aggregate(values);
        }

        /// <summary>
		/// Calculates the n-th moment of the values.
		/// </summary>
		/// <typeparam name="T">The type of the values.</typeparam>
		/// <param name="values">The values.</param>
        /// <param name="degree">The degree of the moment to calculate.</param>
        /// <returns>The n-th moment of the values.</returns>
        public static double Moment<T>(this T[] values, int degree)
        {
            Arguments.CheckNotNull(values, "values");
            return Moment(Vector.Create(values), degree);
        }

		/// <summary>
		/// Calculates the n-th moment of the values.
		/// </summary>
		/// <typeparam name="T">The type of the values.</typeparam>
		/// <param name="values">The values.</param>
        /// <param name="degree">The degree of the moment to calculate.</param>
        /// <returns>The n-th moment of the values.</returns>
        public static double Moment<T>(this Vector<T> values, int degree)
        {
            Arguments.CheckNotNull(values, "values");

            if (values.Length == 0)
                return double.NaN;

            // The first moment is the mean. It is checked before degree is validated.
            if (degree == 1)
                return Mean(values);

            if(degree < 1)
                throw new ArgumentOutOfRangeException("degree");

            // Raw moments average x^degree about zero, not about the mean.
            return Mean(Vector.ElementwisePow(values, degree));
        }

        /// <summary>
		/// Calculates the n-th moment of the values.
		/// </summary>
		/// <param name="values">The values.</param>
		/// <param name="degree">The degree of the moment to calculate.</param>
		/// <returns>The n-th moment of the values.</returns>
		public static double Moment(int[] values, int degree)
        {
            Arguments.CheckNotNull(values, "values");

            // Degree is validated before the empty check, so a bad degree throws even on empty
            // input.
            if (degree < 1)
                throw new ArgumentOutOfRangeException("degree");

            if (values.Length == 0)
                return double.NaN;

            switch (degree)
            {
                case 1:
                    return Mean(values);
                case 2:
                    // The second raw moment is mean(x²). Its long-based sum of squares does not
                    // overflow int.
                    return SumOfSquares(values) / values.Length;
                default:
                    double result = 0;
                    for(int i = 0; i < values.Length; i++)
                        result += Elementary.Pow(values[i], degree);
                    return result / values.Length;
            }
        }

        /// <summary>
		/// Calculates the n-th central moment of the values.
		/// </summary>
		/// <typeparam name="T">The type of the values.</typeparam>
		/// <param name="values">The values.</param>
        /// <param name="degree">The degree of the moment to calculate.</param>
        /// <returns>The n-th central moment of the values.</returns>
        public static double CentralMoment<T>(this T[] values, int degree)
        {
            return CentralMoment(Vector.Create(values), degree);
        }

		/// <summary>
		/// Calculates the n-th central moment of the values.
		/// </summary>
		/// <typeparam name="T">The type of the values.</typeparam>
		/// <param name="values">The values.</param>
        /// <param name="degree">The degree of the moment to calculate.</param>
        /// <returns>The n-th central moment of the values.</returns>
        public static double CentralMoment<T>(this Vector<T> values, int degree)
        {
            Arguments.CheckNotNull(values, "values");

            if (values.Length == 0)
                return double.NaN;

            switch (degree)
            {
                // The first central moment is always 0 by definition.
                case 1:
                    return 0;
                case 2:
                    // The second central moment is the population variance, divided by n.
                    return PopulationVariance(values);
                default:
                    if (degree < 1)
                        throw new ArgumentOutOfRangeException("degree");

                    double mean = Mean(values);
                    // For a higher degree, the mean is subtracted and the degree-th power is
                    // averaged.
                    return Mean(Vector.ElementwisePow(values.Cast<double>() - mean, degree));
            }
        }

        /// <summary>
		/// Calculates the covariance of two variables.
		/// </summary>
		/// <param name="data1">The x values.</param>
		/// <param name="data2">The y values.</param>
		/// <returns>The covariance.</returns>
		public static double Covariance(this Vector<double> data1, Vector<double> data2)
        {
            Arguments.CheckNotNull(data1, "data1");
            Arguments.CheckNotNull(data2, "data2");

            if (data1.Length != data2.Length)
                throw new DimensionMismatchException(DimensionType.Length, "data1", DimensionType.Length, "data2");

            return Aggregators.Covariance.Aggregate(data1, data2);
        }

        /// <summary>
        /// Pairwise covariance: a row counts only if both x and y are non-NaN. n is the number of
        /// complete pairs and the divisor is n - 1. The means are supplied by the caller and are
        /// not recomputed over the complete pairs.
        /// </summary>
        private static double CalculateCovariance(IList<double> values1, double mean1, IList<double> values2, double mean2)
        {
            double sum = 0;
            int n = 0;
            for (int i = 0; i < values1.Count; i++)
            {
                double x = values1[i];
                if (!Elementary.IsNaN(x))
                {
                    double y = values2[i];
                    if (!Elementary.IsNaN(y))
                    {
                        sum += (x - mean1) * (y - mean2);
                        n++;
                    }
                }
            }
            return sum / (n - 1);
        }

        /// <summary>
        /// This is the generic form of the pairwise NaN-skipping covariance. Arithmetic goes
        /// through Operations&lt;T&gt;, so T must support Add, Subtract, Multiply and Divide.
        /// </summary>
        private static T CalculateCovariance<T>(IList<T> values1, T mean1, IList<T> values2, T mean2)
        {
            T sum = Operations<T>.Zero;
            int n = 0;
            for (int i = 0; i < values1.Count; i++)
            {
                T x = values1[i];
                if (!Operations<T>.IsNaN(x))
                {
                    T y = values2[i];
                    if (!Operations<T>.IsNaN(y))
                    {
                        sum = Operations<T>.Add(sum, Operations<T>.Multiply(
                            Operations<T>.Subtract(x, mean1), Operations<T>.Subtract(y, mean2)));
                        n++;
                    }
                }
            }
            // This uses the sample divisor n - 1, where n counts only complete pairs.
            return Operations<T>.Divide(sum, Operations<T>.FromInt32(n - 1));
        }


        /// <summary>
        /// Calculates the covariance matrix of the columns of the given matrix.
        /// </summary>
        /// <typeparam name="T">The type of the values.</typeparam>
        /// <param name="matrix">The matrix containing the data.</param>
        /// <param name="missingValueAction">The action to take when missing values are encountered, i.e.
        /// <see cref="Single.NaN"/> for <see cref="Single"/> and <see cref="Double.NaN"/> for
        /// <see cref="Double"/>.</param>
        /// <returns>The covariance matrix of the columns of the values.</returns>
        public static SymmetricMatrix<T> CovarianceMatrix<T>(this Matrix<T> matrix, MultipleMissingValueAction missingValueAction = MultipleMissingValueAction.Default)
        {
            Arguments.CheckNotNull(matrix, "matrix");

            SymmetricMatrix<T> result;
            switch (missingValueAction)
            {
                case MultipleMissingValueAction.Ignore:
                    {
                        result = Matrix.CreateSymmetric<T>(matrix.ColumnCount);
                        // The Ignore branch subtracts the column means and sums the outer products
                        // of the centred rows. Dividing by RowCount - 1 gives the sample
                        // covariance.
                        Vector<T> columnMeans = ColumnMeans(matrix);

                        // One buffer xi is reused for every centred row, so no vector is allocated
                        // per row.
                        DenseVector<T> xi = Vector.Create<T>(columnMeans.Length);
                        foreach (Vector<T> row in matrix.Rows)
                        {
                            result.AddOuterProduct(Vector.SubtractInto(row, columnMeans, xi));
                        }
                        result.DivideInPlace(Operations<T>.FromInt32(matrix.RowCount - 1));
                        break;
                    }
                case MultipleMissingValueAction.DiscardMinimal:
                    {
                        result = Matrix.CreateSymmetric<T>(matrix.ColumnCount);
                        DenseVector<T> means = Vector.Create<T>(matrix.ColumnCount);
                        for (int i = 0; i < result.RowCount; i++)
                        {
                            Vector<T> columnI = matrix.Columns[i];
                            // The DiscardMinimal means divide columnI.Sum() by columnI.Count.
                            means[i] = Operations<T>.Divide(columnI.Sum(), Operations<T>.FromInt32(columnI.Count));

                            // Only j <= i is filled, because a SymmetricMatrix mirrors the other
                            // triangle.
                            for (int j = 0; j <= i; j++)
                            {
                                Vector<T> columnJ = i == j ? columnI : matrix.Columns[j];
                                result[i, j] = CalculateCovariance(columnI, means[i], columnJ, means[j]);
                            }
                        }
                    }
                    break;
                case MultipleMissingValueAction.Default:
                    {
                        // Default removes every row that has any missing value. It then recurses
                        // with Ignore on the complete rows, so all entries use the same set of
                        // rows.
                        Matrix<T> noMissingValueMatrix = matrix.RemoveWithMissingValues(DimensionType.Row);
                        return noMissingValueMatrix.CovarianceMatrix(MultipleMissingValueAction.Ignore);
                    }
                case MultipleMissingValueAction.DiscardPairwise:
                    {
                        result = Matrix.CreateSymmetric<T>(matrix.ColumnCount);

                        for (int i = 0; i < result.RowCount; i++)
                        {
                            Vector<T> columnI = matrix.Columns[i];

                            for (int j = 0; j <= i; j++)
                            {
                                Vector<T> columnJ = i == j ? columnI : matrix.Columns[j];
                                // DiscardPairwise takes each pair of columns through the
                                // covariance aggregator. The result is converted back from double
                                // to T.
                                result[i, j] = Operations<T>.FromDouble(Aggregators.Covariance.Aggregate(
                                    columnI,
                                    columnJ));
                            }
                        }
                    }
                    break;
                case MultipleMissingValueAction.Fail:
                    foreach (Vector<T> column in matrix.Columns)
                    {
                        Vector<T> c = column;
                        // Count below Length is taken to mean the column has missing values. Fail
                        // throws as soon as it finds one.
                        if (c.Count < c.Length)
                            throw new MissingValueException();
                    }
                    // Once no missing values are confirmed, Ignore gives the plain covariance.
                    return matrix.CovarianceMatrix(MultipleMissingValueAction.Ignore);

                default:
                    throw new ArgumentOutOfRangeException("missingValueAction");
            }

            return result;
        }

        /// <summary>
        /// Calculates the covariance matrix of the given variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        /// <returns>The covariance matrix of the values.</returns>
        public static SymmetricMatrix<double> CovarianceMatrix(this IList<Vector<double>> variables)
        {
            Arguments.CheckNotNull(variables, "variables");

            if (variables.Count == 0)
                return Matrix.CreateSymmetric<double>(0);

            // A single variable gives a 1x1 matrix holding its variance, and no length check is
            // needed.
            if (variables.Count == 1)
            {
                if (variables[0] == null)
                    throw new ArgumentException(Strings.notAllNotNull);
                SymmetricMatrix<double> sm = Matrix.CreateSymmetric<double>(1);
                sm[0, 0] = Variance(variables[0]);
                return sm;
            }

            // All variables must be non-null and of equal length before any means are computed.
            int length = -1;
            for (int i = 0; i < variables.Count; i++)
            {
                if (variables[i] == null)
                    throw new ArgumentException(Strings.notAllNotNull);
                if (i == 0)
                    length = variables[i].Length;
                else if (length != variables[i].Length)
                    throw new ArgumentException(Strings.notAllSameLength);
            }

            Vector<double> means = Vector.Create<double>(variables.Count);
            for (int i = 0; i < variables.Count; i++)
                means.SetValue(Mean(variables[i]), i);

            SymmetricMatrix<double> result = Matrix.CreateSymmetric<double>(variables.Count);

            DenseVector<double> xi = Vector.Create<double>(variables.Count);

            // This sums the outer products of the centred observation vectors, one row i across
            // all variables, and then divides by length - 1 for the sample covariance.
            for (int i = 0; i < length; i++)
            {
                for (int j = 0; j < variables.Count; j++)
                    xi.SetValue(variables[j][i] - means.GetValue(j), j);
                result.AddOuterProduct(xi);
            }

            result.DivideInPlace(length - 1);

            return result;
        }

        #region Autocorrelation
        /// <summary>
        /// Gets the autocorrelation of the data at one step offset, i.e. the degree to wich
        /// consecutive values are correlated.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The autocorrelation.</returns>
        public static double Autocorrelation(double[] values)
        {
            Arguments.CheckNotNull(values, "values");
            return Autocorrelation(values, 1);
        }

        /// <summary>
        /// Gets the autocorrelation of the data at one [step] offset, i.e. the degree to wich
        /// consecutive values are correlated.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="lag">The lag.</param>
        /// <returns>The autocorrelation.</returns>
        public static double Autocorrelation(double[] values, int lag)
        {
            Arguments.CheckNotNull(values, "values");

            // Lag 0 is defined as perfect correlation and is returned without computing anything.
            if (lag == 0)
                return 1;

            return Autocorrelation(Vector.Create(values), lag);
        }

        /// <summary>
        /// Gets the autocorrelation of the data at one step offset, i.e. the degree to wich
        /// consecutive values are correlated.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>The autocorrelation.</returns>
        public static double Autocorrelation(this Vector<double> values)
        {
            return Autocorrelation(values, 1);
        }

        /// <summary>
        /// Gets the autocorrelation of the data at a specific offset, i.e. the degree to wich
        /// consecutive values are correlated.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="lag">The lag.</param>
        /// <returns>The autocorrelation.</returns>
        public static double Autocorrelation(this Vector<double> values, int lag)
        {
            Arguments.CheckNotNull(values, "values");

            if (lag == 0)
                return 1;

            // Negative and positive lags give the same value, so the sign is dropped.
            lag = System.Math.Abs(lag);
            // At least lag + 1 values are needed for one lagged pair.
            if(lag >= values.Length)
                throw new InsufficientDataException(lag + 1, values.Length);

            double m = Mean(values);
            double sum = 0;
            for (int i = lag; i < values.Length; i++)
                sum += (values[i] - m) * (values[i - lag] - m);
            // Dividing by n times the population variance equals dividing by the total sum of
            // squared deviations. For example, with 4 values of total squared deviation 10 and a
            // lagged sum of 3, the result is 0.3.
            return sum / PopulationVariance(values) / values.Length;
        }
        #endregion

        #region Correlation
        /// <summary>
        /// Gets the correlation between the values in two sets.
        /// </summary>
        /// <param name="data1">The x values.</param>
        /// <param name="data2">The y values.</param>
        /// <returns>The correlation.</returns>
        public static double Correlation(double[] data1, double[] data2)
        {
            Arguments.CheckNotNull(data1, "data1");
            Arguments.CheckNotNull(data2, "data2");

            if (data1.Length != data2.Length)
                throw new DimensionMismatchException(DimensionType.Length, "data1", DimensionType.Length, "data2");

            return Correlation(Vector.Create(data1), Vector.Create(data2));
        }

        /// <summary>
        /// Gets the correlation between the values in two sets.
        /// </summary>
        /// <param name="data1">The x values.</param>
        /// <param name="data2">The y values.</param>
        /// <returns>The correlation.</returns>
        public static double Correlation(this Vector<double> data1, Vector<double> data2)
        {
            Arguments.CheckNotNull(data1, "data1");
            Arguments.CheckNotNull(data2, "data2");

            if (data1.Length != data2.Length)
                throw new DimensionMismatchException(DimensionType.Length, "data1", DimensionType.Length, "data2");

            double sum1 = 0;
            double sum2 = 0;
            double sum1Sq = 0;
            double sum2Sq = 0;
            double pSum = 0;
            for (int i = 0; i < data1.Length; i++)
            {
                double v1 = data1[i];
                double v2 = data2[i];
                sum1 += v1;
                sum2 += v2;
                sum1Sq += v1 * v1;
                sum2Sq += v2 * v2;
                pSum += v1 * v2;
            }
            int n = data1.Length;
            // A constant series makes a factor in the denominator zero, so the result is NaN or
            // infinite.
            return (pSum - sum1 * sum2 / n) / (
                Math.Sqrt((sum1Sq - sum1 * sum1 / n) * (sum2Sq - sum2 * sum2 / n)));
        }

        #region NearestCorrelationMatrix
        /// <summary>
        /// Alternating projections: the matrix is projected in turn onto the positive semidefinite
        /// matrices and onto the matrices with a unit diagonal. Before each semidefinite
        /// projection, the change made by the previous one (delta_s_k) is subtracted, which is
        /// Dykstra's correction. This makes the loop converge to the nearest matrix rather than to
        /// just any feasible one.
        /// </summary>
        private static SymmetricMatrix<double> AlternatingProjections(SymmetricMatrix<double> matrix, double tolerance, int maxIterations)
        {
            // The code is inspired by the Higham paper with minor modifications
            // relating to the equality constraint as modelled after the Anjos
            // publications.

            // Correlation matrix has unit diagonal
            tolerance *= matrix.RowCount * matrix.FrobeniusNorm();

            // The tolerance is scaled by size times the Frobenius norm so it is relative to the
            // input. For example, with a 3x3 matrix of norm 2, a tolerance of 1e-10 becomes 6e-10.
            SymmetricMatrix<double> yk = matrix;
            int k = 1;
            // This starts at MaxValue so the loop body runs at least once.
            double deltaS = double.MaxValue;
            SymmetricMatrix<double> delta_s_k = Matrix.CreateSymmetric<double>(matrix.RowCount);
            while (deltaS > tolerance)
            {
                SymmetricMatrix<double> previous = yk;
                // The matrix is rebuilt as symmetric from the difference, since matrix subtraction
                // returns a general matrix.
                SymmetricMatrix<double> r_k = Matrix.ExtractSymmetric(yk - delta_s_k, yk.RowCount, 0, 0, yk.MatrixTriangle);
                yk = MakePositiveSemiDefinite(r_k);
                // The correction is taken before the diagonal is reset. It must hold only the
                // semidefinite projection's change, not the unit-diagonal step.
                delta_s_k = Matrix.ExtractSymmetric(yk - r_k, yk.RowCount, 0, 0, yk.MatrixTriangle);
                // This is the projection onto unit-diagonal matrices. It happens after the
                // semidefinite step, so the result always has ones on the diagonal, but it may be
                // only approximately semidefinite.
                yk.GetDiagonal().SetValue(1);
                // Convergence is measured as the change between successive iterates.
                deltaS = (yk - previous).FrobeniusNorm();
                k++;

                // maxIterations caps the loop. When the cap is reached, the last iterate is
                // returned even if it has not converged.
                if (k > maxIterations)
                    break;
            }

            return yk;
        }

        /// <summary>
        /// This projects onto the positive semidefinite cone. For a symmetric matrix the nearest
        /// semidefinite matrix in Frobenius norm is V max(L,0) V^T, which is why an
        /// eigendecomposition is needed.
        /// </summary>
        private static SymmetricMatrix<T> MakePositiveSemiDefinite<T>(SymmetricMatrix<T> matrix)
        {
            // Spectral decomposition is necessary so that the maximum value against 0 works.
            EigenvalueDecomposition<T> d = matrix.GetEigenvalueDecomposition();
            // A matrix with no negative eigenvalue is already semidefinite and is returned
            // unchanged.
            if (Operations<T>.GreaterThanOrEqual(d.Eigenvalues.Min(), Operations<T>.Zero))
                return matrix;

            // Negative eigenvalues are replaced with zero.
            Vector<T> e1 = Vector.Sqrt(Vector.Max(Operations<T>.Zero, d.Eigenvalues));
            Matrix<T> x1 = d.Eigenvectors;
            // Scaling the eigenvector columns by sqrt(max(L,0)) gives X with X X^T = V max(L,0)
            // V^T. This keeps the result symmetric and semidefinite by construction.
            Matrix<T> x2 = x1.ToDenseMatrix().ScaleColumnsInPlace(e1);

            SymmetricMatrix<T> result = SymmetricMatrix<T>.FromOuterProduct(x2, MatrixOperationSide.Right);
            return result;
        }

        /// <summary>
        /// This builds a correlation matrix from the clipped eigenvalues. Each row of V*sqrt(L) is
        /// normalised to unit length so that X X^T has ones on the diagonal.
        /// </summary>
        private static SymmetricMatrix<T> MakeCorrelation<T>(SymmetricMatrix<T> matrix)
        {
            EigenvalueDecomposition<T> d = matrix.GetEigenvalueDecomposition();
            if (Operations<T>.GreaterThanOrEqual(d.Eigenvalues.Min(), Operations<T>.Zero))
                return matrix;

            // Negative eigenvalues are replaced with zero.
            Vector<T> weights = Vector.Sqrt(Vector.Max(Operations<T>.Zero, d.Eigenvalues));
            Matrix<T> x1 = d.Eigenvectors;
            // s holds 1 / weighted row norm. Scaling row i by s[i] makes row i of X have unit
            // length, so diagonal entry i of X X^T becomes 1.
            DenseVector<T> s = x1.ReduceRows<T>(row => Operations<T>.Reciprocal(row.WeightedNorm(weights)));
            Matrix<T> x2 = x1.ToDenseMatrix().ScaleColumnsInPlace(weights).ScaleRowsInPlace(s);

            SymmetricMatrix<T> result = SymmetricMatrix<T>.FromOuterProduct(x2, MatrixOperationSide.Right);

            // fac is n times machine epsilon. The off-diagonal entries are shrunk by (1 - fac) and
            // the diagonal entries are then raised by (1 + fac), which pulls the result slightly
            // towards the identity to absorb rounding.
            T fac = Operations<T>.Multiply(Operations<T>.FromInt32(result.RowCount), Operations<T>.Epsilon);
            Matrix<T> x3 = result.MultiplyInPlace(Operations<T>.Subtract(Operations<T>.One, fac));
            // The whole matrix was scaled first and the diagonal second, so the diagonal ends up
            // scaled by (1 - fac)(1 + fac).
            Vector<T> x4 = result.GetDiagonal().MultiplyInPlace(Operations<T>.Add(Operations<T>.One, fac));

            return result;
        }

        /// <summary>
        /// Gets the nearest correlation matrix of a given Hermitian matrix.
        /// </summary>
        /// <param name="matrix">The matrix. It must be a <see cref="SymmetricMatrix"/>, but can have negative eigenvalues.</param>
        /// <param name="algorithm">The numerical algorithms to use to arrive at a result.</param>
        /// <returns>The nearest correlation matrix; that is, a <see cref="SymmetricMatrix{T}"/> with the same
        /// off-diagonal elements as <paramref name="matrix"/>, but with non-negative leading eigenvalues.</returns>
        /// <remarks>
        /// <para>
        /// This method can be used on correlation matrices that have been artificially
        /// tampered with for modeling reasons as some elements may cause the matrix
        /// to be indefinite afterwards. This method is used for cleaning up and restoring
        /// the feasability of the correlation matrix.
        /// </para>
        /// <para>
        /// Valid arguments for the <paramref name="algorithm"/> parameter are
        /// <see cref="NearestCorrelationMatrixAlgorithm.EigenDecomposition"/> and
        /// <see cref="NearestCorrelationMatrixAlgorithm.AlternatingProjections"/>. For
        /// <see cref="NearestCorrelationMatrixAlgorithm.AlternatingProjections"/>, the
        /// method used is alternating projections, and the default values for the
        /// <c>tolerance</c> and <c>maxIterations</c> parameters to
        /// <see cref="NearestCorrelationMatrix(SymmetricMatrix{double},NearestCorrelationMatrixAlgorithm,double,int)"/>
        /// are used. Use that method if you need more control.
        /// </para>
        /// </remarks>
        public static SymmetricMatrix<double> NearestCorrelationMatrix(SymmetricMatrix<double> matrix,
            NearestCorrelationMatrixAlgorithm algorithm)
        {
            // Default tolerance 1e-10 and at most 100 iterations, used only by alternating
            // projections.
            return NearestCorrelationMatrix(matrix, algorithm, 1e-10, 100);
        }

        /// <summary>
        /// Gets the nearest correlation matrix of a given Hermitian matrix.
        /// </summary>
        /// <param name="matrix">The matrix.</param>
        /// <param name="algorithm">The numerical algorithms to use to arrive at a result.</param>
        /// <param name="tolerance">The tolerance level used to determine convergence.
        /// Only used if <paramref name="algorithm"/> is
        /// <see cref="NearestCorrelationMatrixAlgorithm.AlternatingProjections"/>.</param>
        /// <param name="maxIterations">The maximum number of iterations to use. Only used if <paramref name="algorithm"/> is
        /// <see cref="NearestCorrelationMatrixAlgorithm.AlternatingProjections"/>.</param>
        /// <returns>The nearest correlation matrix.</returns>
        /// <remarks>
        /// This method can be used on correlation matrices that have been artificially
        /// tampered with for modeling reasons as some elements may cause the matrix
        /// to be indefinite afterwards. This method is used for cleaning up and restoring
        /// the feasability of the correlation matrix.
        /// </remarks>
        public static SymmetricMatrix<double> NearestCorrelationMatrix(SymmetricMatrix<double> matrix,
            NearestCorrelationMatrixAlgorithm algorithm, double tolerance, int maxIterations)
        {
            switch (algorithm)
            {
                case NearestCorrelationMatrixAlgorithm.EigenDecomposition:
                    return MakeCorrelation(matrix);
                case NearestCorrelationMatrixAlgorithm.AlternatingProjections:
                    return AlternatingProjections(matrix, tolerance, maxIterations);
                default:
                    throw new ArgumentOutOfRangeException("algorithm");
            }
        }

        /// <summary>
        /// Gets the nearest unit correlation matrix of a given Hermitian matrix.
        /// </summary>
        /// <param name="matrix">The matrix. It must be a <see cref="SymmetricMatrix"/>, but can have negative eigenvalues.</param>
        /// <returns>The nearest correlation matrix.</returns>
        /// <remarks>
        /// <para>
        /// This method can be used on correlation matrices that have been artificially
        /// tampered with for modeling reasons as some elements may cause the matrix
        /// to be indefinite afterwards. This method is used for cleaning up and restoring
        /// the feasability of the correlation matrix.
        /// </para>
        /// <para>
        /// The default algorithm used is <see cref="NearestCorrelationMatrixAlgorithm.EigenDecomposition"/>.
        /// Use the overload specifying the algorithm to explicitly choose it.
        /// </para>
        /// </remarks>
        public static SymmetricMatrix<double> NearestCorrelationMatrix(SymmetricMatrix<double> matrix)
        {
            // This overload uses the eigenvalue method directly: clip negative eigenvalues, then
            // rescale the rows to unit length.
            EigenvalueDecomposition<double> d = matrix.GetEigenvalueDecomposition();
            // Input with no negative eigenvalue is returned as the same instance, not a copy.
            if (d.Eigenvalues.Min() >= 0)
                return matrix;

            // Negative eigenvalues are replaced with zero.
            Vector<double> weights = Vector.Sqrt(Vector.Max(0.0, d.Eigenvalues));
            Matrix<double> x1 = d.Eigenvectors;
            // Each row of V*sqrt(max(L,0)) is divided by its length so the reconstructed matrix
            // has ones on the diagonal.
            DenseVector<double> s = x1.ReduceRows<double>(row => 1 / row.WeightedNorm(weights));
            Matrix<double> x2 = x1.ToDenseMatrix().ScaleColumnsInPlace(weights).ScaleRowsInPlace(s);

            SymmetricMatrix<double> result = SymmetricMatrix<double>.FromOuterProduct(x2, MatrixOperationSide.Right);

            // 2.22e-16 is double machine epsilon. The matrix is shrunk by n*eps, then the diagonal
            // is raised by n*eps, nudging the result towards the identity.
            Matrix<double> x3 = result.MultiplyInPlace(1 - result.RowCount * 2.220446049250313e-16);
            Vector<double> x4 = result.GetDiagonal().MultiplyInPlace(1 + result.RowCount * 2.220446049250313e-16);

            return result;
        }
        #endregion

        #region CorrelationMatrix
        /// <summary>
        /// Calculates the correlation matrix of the columns of the given values.
        /// </summary>
        /// <typeparam name="T">The type of the data.</typeparam>
        /// <param name="matrix">The matrix containing the data.</param>
        /// <returns>The correlation matrix of the columns of the values.</returns>
        public static SymmetricMatrix<T> CorrelationMatrix<T>(Matrix<T> matrix)
        {
            Arguments.CheckNotNull(matrix, "matrix");

            // The covariance is turned into a correlation by dividing row i and column j by sd_i *
            // sd_j. With variances 4 and 9 and covariance 3, the result is 3 / (2 * 3) = 0.5.
            SymmetricMatrix<T> covMatrix = matrix.CovarianceMatrix();
            Vector<T> sds = Vector.Sqrt(covMatrix.GetDiagonal());
            // The scaling is in place on covMatrix, so covMatrix itself is returned.
            SymmetricMatrix<T> xu = covMatrix.UnscaleRowsAndColumnsInPlace(sds);

            return covMatrix;
        }

        /// <summary>
        /// Calculates the correlation matrix of the given variables.
        /// </summary>
        /// <param name="variables">The variables.</param>
        /// <returns>The correlation matrix of the values.</returns>
        public static SymmetricMatrix<double> CorrelationMatrix(IList<Vector<double>> variables)
        {
            Arguments.CheckNotNull(variables, "variables");

            SymmetricMatrix<double> covMatrix = variables.CovarianceMatrix();
            // Square roots of the diagonal variances are the standard deviations used to rescale.
            Vector<double> sds = Vector.Sqrt(covMatrix.GetDiagonal());
            // The upper triangle is rescaled in place through xu, and then covMatrix is returned.
            TriangularMatrix<double> xu = Matrix.ExtractUpperTriangle(covMatrix);
            xu.UnscaleColumnsInPlace(sds).UnscaleRowsInPlace(sds);

            return covMatrix;
        }
        #endregion

        #region RankCorrelation
        /// <summary>
        /// Calculates the rank correlation of two data sets. The rank correlation is the Spearman correlation.
        ///</summary>
        /// <param name="data1">The first data set.</param>
        /// <param name="data2">The second data set.</param>
        /// <returns>The rank correlation between the two data sets.</returns>
        public static double RankCorrelation(double[] data1, double[] data2)
        {
            Arguments.CheckNotNull(data1, "data1");
            Arguments.CheckNotNull(data2, "data2");

            int n = data1.Length;
            if (n != data2.Length)
                throw new DimensionMismatchException(DimensionType.Length, "data1", DimensionType.Length, "data2");

            // These ranks use average tiebreaking. 1 - 6Σd²/(n(n² - 1)) is Spearman's formula,
            // which is exact only when there are no ties.
            double[] m1 = Ranks(data1);
            double[] m2 = Ranks(data2);
            double sd = 0;
            for (int i = 0; i < m1.Length; i++)
            {
                double dif = m1[i] - m2[i];
                sd += dif * dif;
            }
            double nn = m1.Length;
            // For example, with n = 3 and Σd² = 0 the result is 1. With ranks fully reversed, Σd²
            // = 8 and the result is 1 - 48/24 = -1.
            return 1 - 6 * sd / nn / (nn * nn - 1);
        }

        /// <summary>
        /// Calculates the rank correlation of two data sets. The rank correlation is the Spearman correlation.
        ///</summary>
        /// <param name="data1">The first data set.</param>
        /// <param name="data2">The second data set.</param>
        /// <returns>The rank correlation between the two data sets.</returns>
        public static double RankCorrelation(this Vector<double> data1, Vector<double> data2)
        {
            Arguments.CheckNotNull(data1, "data1");
            Arguments.CheckNotNull(data2, "data2");

            int n = data1.Length;
            if (n != data2.Length)
                throw new DimensionMismatchException(DimensionType.Length, "data1", DimensionType.Length, "data2");

            // The Vector overload computes Pearson correlation on the ranks, which stays correct
            // when ties are averaged.
            return Correlation(Ranks(data1), Ranks(data2, RankTiebreaker.Average, 0));
        }

        /// <summary>
        /// Calculates the rank correlation of two data sets. The rank correlation is the Kendall Tau.
        ///</summary>
        /// <typeparam name="T">The type of the data.</typeparam>
        /// <param name="data1">The first data set.</param>
        /// <param name="data2">The second data set.</param>
        /// <returns>The rank correlation between the two data sets.</returns>
        public static double KendallTau<T>(IList<T> data1, IList<T> data2) where T : IComparable<T>
        {
            Arguments.CheckNotNull(data1, "data1");
            Arguments.CheckNotNull(data2, "data2");

            int n = data1.Count;
            if (n != data2.Count)
                throw new DimensionMismatchException(DimensionType.Length, "data1", DimensionType.Length, "data2");

            // Below this size the pair count n*(n-1)/2 fits in an int, so the int-based
            // KendallNormal can be used. 46300 squared is just under int.MaxValue.
            if (n < 46300) // sqrt(int.MaxValue)
                return KendallNormal(data1, data2);

            // At this size pair counts can exceed int range, so the tie and concordance counters
            // are longs.
            long n1 = 0;
            long n2 = 0;
            long n3 = 0;

            for (int i = 0; i < data1.Count; i++)
            {
                T x1 = data1[i];
                T y1 = data2[i];
                for (int j = i + 1; j < data1.Count; j++)
                {
                    T x2 = data1[j];
                    int xComp = x1.CompareTo(x2);
                    T y2 = data2[j];
                    int yComp = y1.CompareTo(y2);
                    // n1 counts pairs tied in x. n2 counts pairs tied in y, including pairs tied
                    // in both. n3 is concordant pairs minus discordant pairs among pairs tied in
                    // neither.
                    if (xComp == 0)
                    {
                        n1++;
                        if (yComp == 0)
                            n2++;
                    }
                    else if (yComp == 0)
                        n2++;
                    else if (xComp * yComp < 0)
                        n3--;
                    else
                        n3++;
                }
            }
            // n0 is the total number of pairs. The denominator sqrt((n0 - n1)(n0 - n2)) gives
            // tau-b, which corrects for ties in each variable.
            long n0 = ((long)n * (n - 1)) / 2;
            return n3 / Math.Sqrt((double)(n0 - n1) * (n0 - n2));
        }

        /// <summary>
        /// This does the same pair count as KendallTau with int counters. The caller uses it only
        /// when n*(n-1)/2 fits in an int.
        /// </summary>
        private static double KendallNormal<T>(IList<T> x, IList<T> y) where T : IComparable<T>
        {
            int n1 = 0;
            int n2 = 0;
            int n3 = 0;

            int n = x.Count;
            for (int i = 0; i < n; i++)
            {
                T xi = x[i];
                T yi = y[i];
                for (int j = i + 1; j < n; j++)
                {
                    T xj = x[j];
                    int xComp = xi.CompareTo(xj);
                    T yj = y[j];
                    int yComp = yi.CompareTo(yj);
                    if (xComp == 0)
                    {
                        n1++;
                        if (yComp == 0)
                            n2++;
                    }
                    else if (yComp == 0)
                        n2++;
                    else if (xComp * yComp < 0)
                        n3--;
                    else
                        n3++;
                }
            }
            // Using 2.0 makes the division floating point. n*(n-1) is computed in int first, which
            // the caller keeps in range.
            double n0 = (n * (n - 1)) / 2.0;
            // With no ties this reduces to n3 / n0. For example, 3 fully concordant pairs out of
            // n0 = 3 gives 1.
            return n3 / Math.Sqrt((n0 - n2) * (n0 - n1));
        }
        #endregion
        #endregion

        #region Ranks
        /// <summary>
        /// Calculates the ranks of values, i.e. the indexes of the values if they
        /// were sorted.
        /// </summary>
        /// <param name="values">The data values.</param>
        /// <returns>The ranks of the values.</returns>
        public static double[] Ranks(double[] values)
        {
            return Ranks(values, RankTiebreaker.Average, 0);
        }

        /// <summary>
        /// Calculates the ranks of values, i.e. the indexes of the values if they
        /// were sorted.
        /// </summary>
        /// <param name="values">The data values.</param>
        /// <param name="tiebreaker">The method to use to break ties.</param>
        /// <param name="tolerance">The difference between numbers that are considered equal.</param>
        /// <returns>The ranks of the values.</returns>
        /// <remarks>The order is ascending, e.g. the smallest value gets rank 1, the second smallest
        /// gets rank 2, etc.</remarks>
        public static double[] Ranks(double[] values, RankTiebreaker tiebreaker, double tolerance)
        {
            Arguments.CheckNotNull(values, "values");

            // The empty case returns an empty array.
            if (values.Length == 0)
                return new double[0];

            // A single value gets rank 1, or NaN when it is NaN. The general ranking is skipped.
            if (values.Length == 1)
                return new double[] { Elementary.IsNaN(values[0]) ? double.NaN : 1 };

            // GetRanks receives a clone so the caller's array is not modified.
            values = (double[])values.Clone();
            double adjustment;
            return Ranking.GetRanks(values, tiebreaker, tolerance, out adjustment);
        }

        /// <summary>
        /// Calculates the ranks of values, i.e. the indexes of the values if they
        /// were sorted.
        /// </summary>
        /// <param name="values">The data values.</param>
        /// <returns>The ranks of the values.</returns>
        public static double[] Ranks(DateTime[] values)
        {
            return Ranks(values, RankTiebreaker.Average, TimeSpan.Zero);
        }

        static TimeSpan Abs(this TimeSpan t)
        {
            if (t.Ticks < 0)
                return -t;
            return t;
        }

        /// <summary>
        /// Calculates the ranks of values, i.e. the indexes of the values if they
        /// were sorted.
        /// </summary>
        /// <param name="values">The data values.</param>
        /// <param name="tiebreaker">The method to use to break ties.</param>
        /// <param name="tolerance">The maximum time span between two date/times considered equal.</param>
        /// <returns>The ranks of the values.</returns>
        public static double[] Ranks(DateTime[] values, RankTiebreaker tiebreaker, TimeSpan tolerance)
        {
            Arguments.CheckNotNull(values, "values");

            if (values.Length == 0)
                return new double[0];

            // A single DateTime always gets rank 1, since it has no NaN state.
            if (values.Length == 1)
                return new double[] { 1 };

            values = (DateTime[])values.Clone();
            double adjustment;
            return Ranking.GetRanks(values, tiebreaker, delegate(DateTime d1, DateTime d2)
            {
                // This delegate decides ties. Two times count as equal when d1 - d2 is within
                // tolerance.
                return (d1 - d2) <= tolerance;
            }, out adjustment);
        }

        /// <summary>
        /// Calculates the ranks of values, i.e. the indexes of the values if they
        /// were sorted.
        /// </summary>
        /// <param name="values">The data values.</param>
        /// <returns>The ranks of the values.</returns>
        /// <remarks>The order is ascending, i.e. the lowest value gets rank 1 and so on.</remarks>
        public static Vector<double> Ranks(this Vector<double> values)
        {
            return Ranks(values, RankTiebreaker.Average, 0);
        }

        /// <summary>
        /// Calculates the ranks of values, i.e. the indexes of the values if they
        /// were sorted.
        /// </summary>
        /// <param name="values">The data values.</param>
        /// <param name="tiebreaker">The method to use to break ties.</param>
        /// <param name="tolerance">The difference between numbers that are considered equal.</param>
        /// <returns>The ranks of the values.</returns>
        /// <remarks>The order is ascending, i.e. the lowest value gets rank 1 and so on.</remarks>
        public static Vector<double> Ranks(this Vector<double> values, RankTiebreaker tiebreaker, double tolerance)
        {
            Arguments.CheckNotNull(values, "values");

            if (values.Length == 0)
                return Vector.Create(new double[0]);

            if (values.Length == 1)
                return Vector.Create(new double[] { Elementary.IsNaN(values[0]) ? double.NaN : 1 });

            // Ranking works on an array copy. The result is wrapped as an immutable vector.
            double[] v = values.ToArray();
            double adjustment;
            return ArrayMath.AsVector(Ranking.GetRanks(v, tiebreaker, tolerance, out adjustment), ArrayMutability.Immutable);
        }

        /// <summary>
        /// Calculates the Blom scores of a list of values that have been previously ranked.
        /// </summary>
        /// <param name="ranks">The data ranks.</param>
        /// <returns>The Blom scores of the values.</returns>
        /// <remarks>
        /// The Blom score for a data point is approximately the normalized score assuming the values
        /// of the distribution are drawn from a normal distribution. See Blom (1958).
        /// </remarks>
        public static Vector<double> BlomScores(IList<double> ranks)
        {
            Arguments.CheckNotNull(ranks, "ranks");

            double[] result = new double[ranks.Count];
            // Blom's plotting position is (r - 3/8) / (n + 1/4), then the inverse normal. For n =
            // 3 and r = 2 this gives 1.625 / 3.25 = 0.5, so the score is 0.
            double denom = 1.0 / (ranks.Count + 0.25);
            for (int i = 0; i < result.Length; i++)
            {
                double val = denom * (ranks[i] - 0.375);
                result[i] = NormalDistribution.Standard.InverseDistributionFunction(val);
            }
            return Vector.Create(result, true, ArrayMutability.MutableStructure).WithName("Blom scores");
        }

        /// <summary>
        /// Calculates the Tukey scores of a list of values that have been previously ranked.
        /// </summary>
        /// <param name="ranks">The data ranks.</param>
        /// <returns>The Tukey scores of the values.</returns>
        /// <remarks>
        /// The Tukey score for a data point is approximately the normalized score assuming the values
        /// of the distribution are drawn from a normal distribution. See Tukey (1962).
        /// </remarks>
        public static Vector<double> TukeyScores(IList<double> ranks)
        {
            Arguments.CheckNotNull(ranks, "ranks");

            double[] result = new double[ranks.Count];
            // Tukey's position is (r - 1/3) / (n + 1/3). For n = 2 and r = 1 this gives (2/3) /
            // (7/3) = 2/7.
            double c = 1.0 / 3;
            double denom = 1.0 / (ranks.Count + c);
            for (int i = 0; i < result.Length; i++)
            {
                double val = denom * (ranks[i] - c);
                result[i] = NormalDistribution.Standard.InverseDistributionFunction(val);
            }
            return Vector.Create(result, true, ArrayMutability.MutableStructure).WithName("Tukey scores");
        }

        /// <summary>
        /// Calculates the scores assigned to a sorted list of data values by the
        /// Van der Waerden normal scores.
        /// </summary>
        /// <param name="ranks">The data ranks.</param>
        /// <returns>The Van der Waerden scores of the values.</returns>
        /// <remarks>
        /// The Van der Waerden can probably be found in any respectable statistics
        /// textbook.
        /// </remarks>
        public static Vector<double> VanDerWaerdenScores(IList<double> ranks)
        {
            Arguments.CheckNotNull(ranks, "ranks");

            double[] result = new double[ranks.Count];
            // Van der Waerden uses r / (n + 1), which stays strictly inside (0, 1) for ranks from
            // 1 to n.
            double denom = 1.0 / (ranks.Count + 1);
            for (int i = 0; i < result.Length; i++)
            {
                double val = denom * ranks[i];
                result[i] = NormalDistribution.Standard.InverseDistributionFunction(val);
            }
            return Vector.Create(result, true, ArrayMutability.MutableStructure).WithName("Van der Waerden scores");
        }

        /// <summary>
        /// Calculates the Blom scores of a list of values that have been previously ranked.
        /// </summary>
        /// <param name="ranks">The data ranks.</param>
        /// <returns>The Blom scores of the values.</returns>
        /// <remarks>
        /// The Blom score for a data point is approximately the normalized score assuming the values
        /// of the distribution are drawn from a normal distribution. See Blom (1958).
        /// </remarks>
        public static Vector<double> BlomScores(IList<int> ranks)
        {
            Arguments.CheckNotNull(ranks, "ranks");

            double[] result = new double[ranks.Count];
            // This is the same Blom position (r - 0.375) / (n + 0.25) for integer ranks.
            double denom = 1.0 / (ranks.Count + 0.25);
            for (int i = 0; i < result.Length; i++)
            {
                double val = denom * (ranks[i] - 0.375);
                result[i] = NormalDistribution.Standard.InverseDistributionFunction(val);
            }
            return Vector.Create(result, true, ArrayMutability.MutableStructure).WithName("Blom scores");
        }

        /// <summary>
        /// Calculates the Tukey scores of a list of values that have been previously ranked.
        /// </summary>
        /// <param name="ranks">The data ranks.</param>
        /// <returns>The Tukey scores of the values.</returns>
        /// <remarks>
        /// The Tukey score for a data point is approximately the normalized score assuming the values
        /// of the distribution are drawn from a normal distribution. See Tukey (1962).
        /// </remarks>
        public static Vector<double> TukeyScores(IList<int> ranks)
        {
            Arguments.CheckNotNull(ranks, "ranks");

            double[] result = new double[ranks.Count];
            double c = 1.0 / 3;
            double denom = 1.0 / (ranks.Count + c);
            for (int i = 0; i < result.Length; i++)
            {
                double val = denom * (ranks[i] - c);
                result[i] = NormalDistribution.Standard.InverseDistributionFunction(val);
            }
            return Vector.Create(result, true, ArrayMutability.MutableStructure).WithName("Tukey scores");
        }

        /// <summary>
        /// Calculates the scores assigned to a sorted list of data values by the
        /// Van der Waerden normal scores.
        /// </summary>
        /// <param name="ranks">The data ranks.</param>
        /// <returns>The Van der Waerden scores of the values.</returns>
        /// <remarks>
        /// The Van der Waerden can probably be found in any respectable statistics
        /// textbook.
        /// </remarks>
        public static Vector<double> VanDerWaerdenScores(IList<int> ranks)
        {
            Arguments.CheckNotNull(ranks, "ranks");

            double[] result = new double[ranks.Count];
            // The integer ranks are divided by n + 1, which keeps the inverse normal finite.
            double denom = 1.0 / (ranks.Count + 1);
            for (int i = 0; i < result.Length; i++)
            {
                double val = denom * ranks[i];
                result[i] = NormalDistribution.Standard.InverseDistributionFunction(val);
            }
            return Vector.Create(result, true, ArrayMutability.MutableStructure).WithName("Van der Waerden scores");
        }
        #endregion

        #region MissingValues
        /// <summary>
        /// NaN never equals NaN with ==. This treats two NaNs as equal, so NaN can serve as the
        /// missing value marker.
        /// </summary>
        private static bool IsEqual(double first, double second)
        {
            if (!Elementary.IsNaN(first) || !Elementary.IsNaN(second))
                return second == first;

            return true;
        }

        /// <summary>
        /// Processes a sequence of values containing missing values.
        /// </summary>
        /// <param name="values">The sequence of values.</param>
        /// <param name="missingValue">The value indicating a missing value.</param>
        /// <param name="action">The method to use to process missing values.</param>
        /// <param name="replacementValue">The value to use as a replacement value when the action is not to discard values (has no effect if the action is to discard values).</param>
        /// <returns>The processed data sequence which no longer contains missing values.</returns>
        public static double[] ProcessMissingValues(double[] values, double missingValue, MissingValueAction action, double replacementValue)
        {
            Arguments.CheckNotNull(values, "values");

            // Replacement actions write into the caller's array in place and return that same
            // array. Only Default allocates a new array.
            double[] newValues = values;
            switch (action)
            {
                case MissingValueAction.ReplaceWithValue:
                    for (int i = 0; i < values.Length; i++)
                    {
                        double x = values[i];
                        if (IsEqual(x, missingValue))
                            values[i] = replacementValue;
                    }
                    break;
                case MissingValueAction.Fail:
                    for (int i = 0; i < values.Length; i++)
                    {
                        double x = values[i];
                        if (IsEqual(x, missingValue))
                            throw new MissingValueException();
                    }
                    break;
                case MissingValueAction.ReplaceWithPrevious:
                    // A leading run of missing values has no previous value and takes
                    // replacementValue instead.
                    double prev = replacementValue;
                    for (int i = 0; i < values.Length; i++)
                    {
                        double x = values[i];
                        if (IsEqual(x, missingValue))
                            values[i] = prev;
                        else prev = x;
                    }
                    break;
                case MissingValueAction.ReplaceWithNext:
                    // The scan runs backwards so each missing value takes the next present value.
                    // Trailing missing values take replacementValue.
                    double next = replacementValue;
                    for (int i = values.Length - 1; i >= 0; i--)
                    {
                        double x = values[i];
                        if (IsEqual(x, missingValue))
                            values[i] = next;
                        else next = x;
                    }
                    break;
                case MissingValueAction.Default:
                    int missingCount = 0;
                    for (int i = 0; i < values.Length; i++)
                    {
                        double x = values[i];
                        if (IsEqual(x, missingValue))
                            missingCount++;
                    }
                    // If every value is missing, the input array is returned unchanged instead of
                    // an empty one.
                    if (missingCount >= values.Length)
                        break;
                    // The first pass counted the missing values, so the output is allocated at its
                    // exact size before copying.
                    newValues = new double[values.Length - missingCount];
                    missingCount = 0;
                    for (int i = 0; i < values.Length; i++)
                    {
                        double val = values[i];
                        if (!IsEqual(val, missingValue))
                            newValues[missingCount++] = val;
                    }
                    break;
                case MissingValueAction.Ignore:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("action");
            }
            return newValues;
        }

        /// <summary>
        /// Processes a sequence of values containing <see cref="F:System.Double.NaN"/> missing values.
        /// </summary>
        /// <param name="values">The sequence of values.</param>
        /// <param name="action">The method to use to process missing values.</param>
        /// <param name="replacementValue">The value to use as a replacement value when the action is not to discard values (has no effect if the action is to discard values).</param>
        /// <returns>The processed data sequence which no longer contains missing values.</returns>
        public static double[] ProcessMissingValues(double[] values, MissingValueAction action, double replacementValue)
        {
            return ProcessMissingValues(values, double.NaN, action, replacementValue);
        }

        /// <summary>
        /// Processes a sequence of values containing <see cref="F:System.Double.NaN"/> missing values.
        /// </summary>
        /// <param name="values">The sequence of values.</param>
        /// <param name="action">The method to use to process missing values.</param>
        /// <returns>The processed data sequence which no longer contains missing values.</returns>
        public static double[] ProcessMissingValues(double[] values, MissingValueAction action)
        {
            return ProcessMissingValues(values, double.NaN, action, 0);
        }

        /// <summary>
        /// Processes a vector containing missing values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="missingValue">The value indicating a missing value.</param>
        /// <param name="action">The method to use to process missing values.</param>
        /// <param name="replacementValue">The value to use as a replacement value when the action is not to discard values (has no effect if the action is to discard values).</param>
        /// <returns>The processed data vector which no longer contains missing values.</returns>
        public static Vector<double> ProcessMissingValues(this Vector<double> values, double missingValue, MissingValueAction action, double replacementValue)
        {
            Arguments.CheckNotNull(values, "values");

            // As with arrays, replacement modifies the vector passed in, while Default builds a
            // new one.
            Vector<double> newValues = values;
            switch (action)
            {
                case MissingValueAction.ReplaceWithValue:
                    for (int i = 0; i < values.Length; i++)
                    {
                        double x = values.GetValue(i);
                        if (IsEqual(x, missingValue))
                            values.SetValue(replacementValue, i);
                    }
                    break;
                case MissingValueAction.Fail:
                    for (int i = 0; i < values.Length; i++)
                    {
                        double x = values.GetValue(i);
                        if (IsEqual(x, missingValue))
                            throw new MissingValueException();
                    }
                    break;
                case MissingValueAction.ReplaceWithPrevious:
                    // Missing values at the start are filled with replacementValue until a present
                    // value is seen.
                    double prev = replacementValue;
                    for (int i = 0; i < values.Length; i++)
                    {
                        double x = values.GetValue(i);
                        if (IsEqual(x, missingValue))
                            values.SetValue(prev, i);
                        else prev = x;
                    }
                    break;
                case MissingValueAction.ReplaceWithNext:
                    // The backward scan carries the next present value. Missing values at the end
                    // get replacementValue.
                    double next = replacementValue;
                    for (int i = values.Length - 1; i >= 0; i--)
                    {
                        double x = values.GetValue(i);
                        if (IsEqual(x, missingValue))
                            values.SetValue(next, i);
                        else next = x;
                    }
                    break;
                case MissingValueAction.Default:
                    int missingCount = 0;
                    for (int i = 0; i < values.Length; i++)
                    {
                        double x = values.GetValue(i);
                        if (IsEqual(x, missingValue))
                            missingCount++;
                    }
                    // An all-missing vector is returned unchanged.
                    if (missingCount >= values.Length)
                        break;
                    newValues = Vector.Create<double>(values.Length - missingCount);
                    missingCount = 0;
                    for (int i = 0; i < values.Length; i++)
                    {
                        double val = values.GetValue(i);
                        if (!IsEqual(val, missingValue))
                            newValues.SetValue(val, missingCount++);
                    }
                    break;
                case MissingValueAction.Ignore:
                    break;
                default:
                    throw new ArgumentOutOfRangeException("action");
            }
            return newValues;
        }

        /// <summary>
        /// Processes a vector containing <see cref="F:System.Double.NaN"/> missing values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="action">The method to use to process missing values.</param>
        /// <param name="replacementValue">The value to use as a replacement value when the action is not to discard values (has no effect if the action is to discard values).</param>
        /// <returns>The processed data vector which no longer contains missing values.</returns>
        public static Vector<double> ProcessMissingValues(this Vector<double> values, MissingValueAction action, double replacementValue)
        {
            return ProcessMissingValues(values, double.NaN, action, replacementValue);
        }

        /// <summary>
        /// Processes a vector containing <see cref="F:System.Double.NaN"/> missing values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="action">The method to use to process missing values.</param>
        /// <returns>The processed data vector which no longer contains missing values.</returns>
        public static Vector<double> ProcessMissingValues(this Vector<double> values, MissingValueAction action)
        {
            return ProcessMissingValues(values, double.NaN, action, 0);
        }
        #endregion

        #region Savitzky-Golay convolution
        /// <summary>
        /// Gets the convolution values of a Savitzky-Golay filter of a given span. Uses the default
        /// values for polynomial order (2) and optimal weight index (center of curve).
        /// </summary>
        /// <param name="span">The span of the Savitzky-Golay window.</param>
        /// <returns>The convolution values.</returns>
        public static Vector<double> GetSavitskyGolayCoefficients(int span)
        {
            // The default window is centred at index (span - 1) / 2 with a quadratic fit. For span
            // = 5 that is index 2, with x from -2 to 2.
            return GetSavitskyGolayCoefficients(span, 2, (span - 1) / 2, 0);
        }

        /// <summary>
        /// Gets the convolution values of a Savitzky-Golay filter of a given span and polynomial degree. 
        /// Uses the default value for optimal weight index (center of curve).
        /// </summary>
        /// <param name="span">The span of the Savitzky-Golay window.</param>
        /// <param name="polynomialDegree">The degree of the polynomial curve to use.</param>
        /// <returns>The convolution values.</returns>
        public static Vector<double> GetSavitskyGolayCoefficients(int span, int polynomialDegree)
        {
            // Only the polynomial degree is set here. The window stays centred.
            return GetSavitskyGolayCoefficients(span, polynomialDegree, (span - 1) / 2, 0);
        }

        /// <summary>
        /// Gets the convolution values of a Savitzky-Golay filter of a given span, polynomial degree
        /// and specific weight index. 
        /// </summary>
        /// <param name="span">The span of the Savitzky-Golay window.</param>
        /// <param name="polynomialDegree">The degree of the polynomial curve to use.</param>
        /// <param name="currentWeightIndex">The index within the window of the point for which the coefficients are calculated.</param>
        /// <returns>The convolution values.</returns>
        public static Vector<double> GetSavitskyGolayCoefficients(int span, int polynomialDegree, int currentWeightIndex)
        {
            return GetSavitskyGolayCoefficients(span, polynomialDegree, currentWeightIndex, 0);
        }

        /// <summary>
        /// Gets the convolution values of a Savitzky-Golay filter of a given span, polynomial degree,
        /// specific weight index and a specific derivative order.
        /// </summary>
        /// <param name="span">The span of the Savitzky-Golay window.</param>
        /// <param name="polynomialDegree">The degree of the polynomial curve to use.</param>
        /// <param name="currentWeightIndex">The index within the window of the point for which the coefficients are calculated.</param>
        /// <param name="derivativeOrder">The derivative order for which the coefficients are calculated.</param>
        /// <returns>The convolution values.</returns>
        public static Vector<double> GetSavitskyGolayCoefficients(int span, int polynomialDegree, int currentWeightIndex, int derivativeOrder)
        {
            // The span must be non-negative and odd, so the window has a centre point.
            if (span < 0)
                throw new ArgumentOutOfRangeException("span");

            if ((span & 1) == 0)
                throw new ArgumentOutOfRangeException("span", "The span must be odd.");

            if (currentWeightIndex < 0 || currentWeightIndex >= span)
                throw new ArgumentOutOfRangeException("currentWeightIndex");

            if (polynomialDegree < 0)
                throw new ArgumentOutOfRangeException("polynomialDegree");

            if (derivativeOrder < 0 || derivativeOrder > polynomialDegree)
                throw new ArgumentOutOfRangeException("derivativeOrder");

            // The span must cover the polynomial so the least squares fit is determined.
            if (span < polynomialDegree)
				throw new ArgumentException("The span of the Savitsky-Golay window must be greater than the order of the polynomial.");

			// The x coordinates run from -currentWeightIndex to span - currentWeightIndex - 1, so
			// the evaluated point is at x = 0.
			int min = -currentWeightIndex;
            int max = span - currentWeightIndex - 1;
            // The array's row origin is shifted by currentWeightIndex so that row indexes can be
            // the signed x values.
            Array2D<double> data = new Array2D<double>(span, polynomialDegree + 1).From(currentWeightIndex, 0);

            // Calculate the polynomial terms for all points in the window
            for (int i = min; i <= max; i++)
            {
                double v = 1;
                data[i, 0] = v;
                for (int j = 1; j <= polynomialDegree; j++)
                {
                    // This fills the Vandermonde row 1, x, x², ... up to polynomialDegree.
                    v *= i;	// Raise x value to a power up to the polynomial order
                    data[i, j] = v;
                }
            }

            // Create a matrix of the convolution values for the time window
            DenseMatrix<double> m = Matrix.Create(span, polynomialDegree + 1,
                data.From(-currentWeightIndex, 0), MatrixElementOrder.ColumnMajor, ArrayMutability.MutableValues);
            // Create a NORMS matrix
            Matrix<double> AtA = SymmetricMatrix<double>.FromOuterProduct(m).Solve(m.Transpose());
            // Extract the desired derivative from the NORMS matrix.
            Vector<double> result = AtA.GetRow(derivativeOrder) * Special.Factorial(derivativeOrder);

            return result.AsDenseVector();
        }
        #endregion
    }
}
