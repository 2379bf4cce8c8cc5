namespace Extreme.Statistics {
    /// <summary>
    /// Provides static methods for statistics calculations.
    /// </summary>
    public static partial class Stats {
        #region Fields
        private static int[] quartilePercents= new int[] { 25,  75 };
        #endregion

        #region Methods
      #region Private Utility Methods
        /// <summary>
        /// Returns the normalization factor for an unbiased estimate of the variance for a specified number of degrees of freedom.
        /// </summary>
        /// <param name="degreesOfFreedom">The number of degrees of freedom.</param>
        /// <returns>The normalization factor for the variance.</returns>
        private static double VarianceFactor(double degreesOfFreedom) {
            // For n = 4, this is 0.75. For n = 0, it divides by zero.
            return (degreesOfFreedom - 1.0) / degreesOfFreedom;
        }

        /// <summary>
        /// Returns the normalization factor for an unbiased estimate of the skewness for a specified number of degrees of freedom.
        /// </summary>
        /// <param name="degreesOfFreedom">The number of degrees of freedom.</param>
        /// <returns>The normalization factor for the skewness.</returns>
        private static double SkewnessFactor(double degreesOfFreedom) {
            // For n = 10, this is 8 / sqrt(90) = 0.843.
            return (degreesOfFreedom - 2.0) / System.Math.Sqrt(degreesOfFreedom * (degreesOfFreedom - 1.0));
        }

        /// <summary>
        /// Returns the normalization factor for an unbiased estimate of the kurtosis for a specified number of degrees of freedom.
        /// </summary>
        /// <param name="degreesOfFreedom">The number of degrees of freedom.</param>
        /// <returns>The normalization factor for the kurtosis.</returns>
        private static double KurtosisFactor(double degreesOfFreedom) {
            // The factor is zero for n = 2 or n = 3, so the correction divides by zero there.
            return (degreesOfFreedom - 2.0) * (degreesOfFreedom - 3.0) / (degreesOfFreedom * degreesOfFreedom - 1.0);
        }

        /// <summary>
        /// Returns the correction factor for an unbiased estimate of the kurtosis for a specified number of degrees of freedom.
        /// </summary>
        /// <param name="kurtosis">The kurtosis.</param>
        /// <param name="degreesOfFreedom">The number of degrees of freedom.</param>
        /// <returns>The correction factor for the kurtosis.</returns>
        private static double KurtosisCorrection(double kurtosis, int degreesOfFreedom) {
            // This adds 6 / (n + 1) and then divides by (n - 2)(n - 3) / (n^2 - 1). For n = 4, the
            // factor is 2 * 1 / 15.
            return (kurtosis + 6.0 / (degreesOfFreedom + 1)) / KurtosisFactor(degreesOfFreedom);
        }
      #endregion

      #region Sum
        /// <summary>
        /// Returns the sum of a collection of numbers.
        /// </summary>
        /// <param name="values">The numbers.</param>
        /// <returns>The sum of the values.</returns>
        public static double Sum(System.Collections.Generic.IEnumerable<double> values) {
            CF.O(values, "values");

            double sum = 0.0;
            foreach (double value in values) {
                sum += value;
            }

            return sum;
        }
        /// <summary>
        /// Calculates the sum of an array of numbers.
        /// </summary>
        /// <param name="values">An array of numbers.</param>
        /// <returns>The sum of the values.</returns>
        public static double Sum(double[] values) {
            CF.O(values, "values");

            double sum = 0.0;
            for (int i = 0; i < values.Length; i++) {
                sum += values[i];
            }

            return sum;
        }
        /// <summary>
        /// Calculates the sum of an array of numbers.
        /// </summary>
        /// <param name="values">An array of numbers.</param>
        /// <returns>The sum of the values.</returns>
        public static long Sum(int[] values) {
            CF.O(values, "values");

            long sum = 0;
            for (int i = 0; i < values.Length; i++) {
                sum += values[i];
            }

            return sum;
        }
        /// <summary>
        /// Calculates the sum of the elements of a vector.
        /// </summary>
        /// <typeparam name="T">The type of the elements.</typeparam>
        /// <param name="values">A vector.</param>
        /// <returns>The sum of the values.</returns>
        public static T Sum<T>(Extreme.Mathematics.Vector<T> values) {
            CF.O(values, "values");

            return values.Sum();
        }
      #endregion
      #region Mean
        /// <summary>
        /// Calculates the arithmetic mean of a collection of numbers.
        /// </summary>
        /// <param name="values">A collection containing a sample.</param>
        /// <returns>The arithmetic mean of the data, or <see langword="NaN"/> if the array is empty.</returns>
        public static double Mean(System.Collections.Generic.IEnumerable<double> values) {
            CF.O(values, "values");

            double sum = 0.0;
            int count = 0;
            foreach (double value in values) {
                sum += value;
                count++;
            }

            return sum / count;
        }
        /// <summary>
        /// Calculates the arithmetic mean of an array of numbers.
        /// </summary>
        /// <param name="values">A collection containing a sample.</param>
        /// <returns>The arithmetic mean of the data, or <see langword="NaN"/> if the array is empty.</returns>
        public static double Mean(double[] values) {
            CF.O(values, "values");

            if (values.Length == 0)
                return double.NaN;

            return Sum(values) / values.Length;
        }
        /// <summary>
        /// Calculates the arithmetic mean of an array of numbers.
        /// </summary>
        /// <param name="values">A collection containing a sample.</param>
        /// <returns>The arithmetic mean of the data, or <see langword="NaN"/> if the array is empty.</returns>
        public static double Mean(int[] values) {
            CF.O(values, "values");

            if (values.Length == 0)
                return double.NaN;

            return (double) Sum(values) / values.Length;
        }
        /// <summary>
        /// Calculates the arithmetic mean of an array of <see cref="System.DateTime"/> values.
        /// </summary>
        /// <param name="values">A collection containing a sample.</param>
        /// <returns>The arithmetic mean of the data, or <see langword="DateTime.MinValue"/> if the array is empty.</returns>
        public static System.DateTime Mean(System.DateTime[] values) {
            CF.O(values, "values");

            if (values.Length == 0)
                return System.DateTime.MinValue;

            double sum = 0.0;
            for (int i = 0; i < values.Length; i++)
                sum += values[i].Ticks;

            return new System.DateTime((long) (sum / values.Length));
        }
        /// <summary>
        /// Returns the point estimate of the mean of a variable.
        /// </summary>
        /// <param name="values">A numeric variable.</param>
        /// <returns>An absolute parameter.</returns>
        public static Extreme.DataAnalysis.Parameter GetMeanEstimate(this Extreme.Mathematics.Vector<double> values) {
            string name= string.Format("mean({0})", values.Name);
            double estimate= Stats.Mean(values);
            double standardError= Stats.StandardDeviation(values) / System.Math.Sqrt(values.Count);
            Extreme.Statistics.Distributions.ContinuousDistribution distribution = new Statistics.Distributions.StudentTDistribution(values.Count - 1);

            return new DataAnalysis.Parameter(name, values, estimate, standardError, distribution);
        }
        /// <summary>
        /// Returns the point estimate of the standard deviation of a variable.
        /// </summary>
        /// <param name="variable">A numeric variable.</param>
        /// <returns>An absolute parameter.</returns>
        public static Extreme.DataAnalysis.Parameter GetStandardDeviationEstimate(this Extreme.Mathematics.Vector<double> variable) {
            string name= string.Format("stdev({0})", variable.Name);
            double estimate= Stats.StandardDeviation(variable);
            double standardError= estimate / System.Math.Sqrt(2 * variable.Count);
            Extreme.Statistics.Distributions.ContinuousDistribution distribution = Extreme.Statistics.Distributions.NormalDistribution.Standard;

            return new DataAnalysis.Parameter(name, variable, estimate, standardError, distribution);
        }
        /// <summary>
        /// Returns the point estimate of the skewness of a variable.
        /// </summary>
        /// <param name="variable">A numeric variable.</param>
        /// <returns>An absolute parameter.</returns>
        public static Extreme.DataAnalysis.Parameter GetSkewnessEstimate(this Extreme.Mathematics.Vector<double> variable) {
            string name= string.Format("G1({0})", variable.Name);
            double estimate= Stats.Skewness(variable);
            double n2 = variable.Count;
            double standardError= System.Math.Sqrt(6 * n2 * (n2 - 1) / ((n2 - 2) * (n2 + 1) * (n2 + 3)));
            Extreme.Statistics.Distributions.ContinuousDistribution distribution = Extreme.Statistics.Distributions.NormalDistribution.Standard;

            return new DataAnalysis.Parameter(name, variable, estimate, standardError, distribution);
        }
        /// <summary>
        /// Returns the point estimate of the kurtosis of a variable.
        /// </summary>
        /// <param name="variable">A numeric variable.</param>
        /// <returns>An absolute parameter.</returns>
        public static Extreme.DataAnalysis.Parameter GetKurtosisEstimate(this Extreme.Mathematics.Vector<double> variable) {
            string name= string.Format("G2({0})", variable.Name);
            double estimate= Stats.Kurtosis(variable);
            double n2 = variable.Count;
            double standardError= System.Math.Sqrt(24 * n2 * (n2 - 1) * (n2 - 1) / ((n2 - 2) * (n2 - 3) * (n2 + 3) * (n2 + 5)));
            Extreme.Statistics.Distributions.ContinuousDistribution distribution = Extreme.Statistics.Distributions.NormalDistribution.Standard;

            return new DataAnalysis.Parameter(name, variable, estimate, standardError, distribution);
        }
        /// <summary>
        /// Calculates the arithmetic mean of the elements of a vector.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">A vector containing a sample.</param>
        /// <returns>The mean of the values, or <see langword="NaN"/> is the vector contains no valid values (all <see langword="null"/> values).</returns>
        public static double Mean<T>(this Extreme.Mathematics.Vector<T> values) {
            CF.O(values, "values");

            return Extreme.DataAnalysis.Aggregators.Mean.Aggregate(values);
        }
        /// <summary>
        /// Calculates the geometric mean of an array of numbers.
        /// </summary>
        /// <param name="values">An array of numbers.</param>
        /// <returns>The geometric mean of the values.</returns>
        /// <exception cref="System.InvalidOperationException">The array contains negative values.</exception>
        public static double GeometricMean(double[] values) {
            CF.O(values, "values");

            if (values.Length == 0)
                return 1.0;

            // The running product is kept between these two bounds by rescaling, and every rescale
            // is recorded in correctingExponent. This keeps long inputs of very large or very
            // small values from overflowing or underflowing the product.
            const double overflowThreshold= 1.09951162777600000E+12;
            const double underflowThreshold= 9.09494701772928238E-13;

            // The product starts at 1 so that an empty loop would leave the neutral value. The
            // empty case itself already returns 1 above.
            double product = 1.0;
            long correctingExponent = 0;

            for (int i = 0; i < values.Length; i++) {
                double v= values[i];

                // If the values are all positive or zero and at least one of them is not zero, 
                // then their geometric mean is positive. If any value is negative, we throw
                // an exception. If any value is zero, the mean is zero.
                if (v < 0.0) {
                    throw new System.InvalidOperationException(Resources.GetString("notAllPositiveOrZero"));
                } else if (v == 0.0) {
                    return 0.0;
                } else {
                    // To guard against underflow and overflow, we multiply the numbers
                    // with correct exponents.
                    product *= v;
                    // Each pass multiplies by the upper bound and increments the exponent. The
                    // final step divides out the accumulated factor again.
                    while (product < underflowThreshold) {
                        product *= overflowThreshold;
                        correctingExponent++;
                    }
                    // Each pass multiplies by the lower bound and decrements the exponent. This
                    // mirrors the underflow loop.
                    while (product > overflowThreshold) {
                        product *= underflowThreshold;
                        correctingExponent--;
                    }
                }
            }

            // The root is taken of the rescaled product first. The recorded scaling is then
            // removed in log space as exp(-log(bound) * k / n), so the full product is never
            // formed.
            product = System.Math.Pow(product, 1.0 / values.Length);
            // When no rescaling happened, the root of the raw product is already the result.
            if (correctingExponent != 0) {
                product *= System.Math.Exp((-System.Math.Log(overflowThreshold) * correctingExponent / values.Length));
            }

            return product;
        }
        /// <summary>
        /// Calculates the geometric mean of an array of numbers.
        /// </summary>
        /// <param name="values">An array of numbers.</param>
        /// <returns>The geometric mean of the values.</returns>
        /// <exception cref="System.InvalidOperationException">The array contains negative values.</exception>
        public static double GeometricMean(int[] values) {
            CF.O(values, "values");

            if (values.Length == 0)
                return 1.0;

            const double overflowThreshold= 1.09951162777600000E+12;
            const double underflowThreshold= 9.09494701772928238E-13;

            double product = 1.0;
            long correctingExponent = 0;

            for (int i = 0; i < values.Length; i++) {
                // If the values are all positive or zero and at least one of them is not zero, 
                // then their geometric mean is positive. If any value is negative, we throw
                // an exception. If any value is zero, the mean is zero.
                if (values[i] < 0) {
                    throw new System.InvalidOperationException(Resources.GetString("notAllPositiveOrZero"));
                } else if (values[i] == 0) {
                    return 0.0;
                } else {
                    // To guard against underflow and overflow, we multiply the numbers
                    // with correct exponents.
                    product *= values[i];
                    while (product < underflowThreshold) {
                        product *= overflowThreshold;
                        correctingExponent++;
                    }
                    while (product > overflowThreshold) {
                        product *= underflowThreshold;
                        correctingExponent--;
                    }
                }
            }

            // The scaling is removed exactly as in the double overload.
            product = System.Math.Pow(product, 1.0 / values.Length);
            if (correctingExponent != 0) {
                product *= System.Math.Exp((-System.Math.Log(overflowThreshold) * correctingExponent / values.Length));
            }
            return product;
        }
        /// <summary>
        /// Calculates the geometric mean of the elements of a vector.
        /// </summary>
        /// <param name="values">A vector.</param>
        /// <returns>The geometric mean of the values.</returns>
        /// <exception cref="System.InvalidOperationException">The vector contains negative values.</exception>
        public static double GeometricMean(this Extreme.Mathematics.Vector<double> values) {
            CF.O(values, "values");

            if (values.Length == 0)
                return 1.0;

            const double overflowThreshold= 1.09951162777600000E+12;
            const double underflowThreshold= 9.09494701772928238E-13;

            double product = 1.0;
            long correctingExponent = 0;

            // The Vector overload repeats the array algorithm, reading each element through the
            // vector indexer.
            for (int i = 0; i < values.Length; i++) {
                double v= values[i];
                // If the values are all positive or zero and at least one of them is not zero, 
                // then their geometric mean is positive. If any value is negative, we throw
                // an exception. If any value is zero, the mean is zero.
                if (v < 0.0) {
                    throw new System.InvalidOperationException(Resources.GetString("notAllPositiveOrZero"));
                } else if (v == 0.0) {
                    return 0.0;
                } else {
                    // To guard against underflow and overflow, we multiply the numbers
                    // with correct exponents.
                    product *= v;
                    while (product < underflowThreshold) {
                        product *= overflowThreshold;
                        correctingExponent++;
                    }
                    while (product > overflowThreshold) {
                        product *= underflowThreshold;
                        correctingExponent--;
                    }
                }
            }

            product = System.Math.Pow(product, 1.0 / values.Length);
            if (correctingExponent != 0) {
                product *= System.Math.Exp((-System.Math.Log(overflowThreshold) * correctingExponent / values.Length));
            }

            return product;
        }
        /// <summary>
        /// Calculates the geometric mean of the elements of a vector.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">A vector.</param>
        /// <returns>The geometric mean of the values.</returns>
        /// <exception cref="System.InvalidOperationException">The vector contains negative values.</exception>
        public static double GeometricMean<T>(Extreme.Mathematics.Vector<T> values) {
            CF.O(values, "values");
            if (values.Length == 0)
                return 1.0;

            // Elements are converted to double and passed to the Vector<double> overload, so the
            // same negative and zero rules apply.
            return Extreme.Statistics.Stats.GeometricMean(values.Cast<double>());
        }
        /// <summary>
        /// Calculates the harmonic mean of an array of numbers.
        /// </summary>
        /// <param name="values">An array of numbers.</param>
        /// <returns>The harmonic mean of the values.</returns>
        public static double HarmonicMean(double[] values) {
            CF.O(values, "values");

            // The empty case returns 1, matching GeometricMean, rather than NaN.
            if (values.Length == 0)
                return 1.0;

            // A zero element makes its reciprocal infinite, so the sum is infinite and the result
            // is 0. Negative values are not rejected.
            double sum = 0.0;
            for (int i = 0; i < values.Length; i++) {
                sum += 1d / values[i];
            }

            // For { 1, 2, 4 }, the sum of reciprocals is 1.75 and the result is 3 / 1.75 ≈ 1.714.
            return values.Length / sum;
        }
        /// <summary>
        /// Calculates the harmonic mean of an array of numbers.
        /// </summary>
        /// <param name="values">An array of numbers.</param>
        /// <returns>The harmonic mean of the values.</returns>
        public static double HarmonicMean(int[] values) {
            CF.O(values, "values");

            if (values.Length == 0)
                return 1.0;

            double sum = 0.0;
            for (int i = 0; i < values.Length; i++) {
                sum += 1d / values[i];
            }

            return values.Length / sum;
        }
        /// <summary>
        /// Calculates the harmonic mean of a vector.
        /// </summary>
        /// <param name="values">A vector</param>
        /// <returns>The harmonic mean of the values.</returns>
        public static double HarmonicMean(this Extreme.Mathematics.Vector<double> values) {
            CF.O(values, "values");

            if (values.Length == 0)
                return 1.0;

            double sum = 0.0;
            for (int i= 0; i < values.Length; i++) {
                sum+= 1d / values[i];
            }

            return values.Length / sum;
        }
        /// <summary>
        /// Calculates the harmonic mean of the elements of a vector.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">A vector.</param>
        /// <returns>The harmonic mean of the values.</returns>
        public static double HarmonicMean<T>(Extreme.Mathematics.Vector<T> values) {
            CF.O(values, "values");

            if (values.Length == 0)
                return 1.0;

            // Elements are cast to double and handled by the Vector<double> overload.
            return Extreme.Statistics.Stats.HarmonicMean(values.Cast<double>());
        }
        /// <summary>
        /// Calculates the trimmed mean of a vector.
        /// </summary>
        /// <param name="values">A collection of values.</param>
        /// <param name="percent">The percent of data to discard.</param>
        /// <returns>The mean of the vector after discarding extreme values.</returns>
        public static double TrimmedMean(this double[] values, double percent) {
            CF.O(values, "values");

            // Percent values at or below 0 mean no trimming, so the plain mean is returned. Values
            // at or above 100 fall back to the median.
            if (percent <= 0.0)
                return Stats.Mean(values);
            else if (percent >= 100.0)
                return Stats.Median(values);

            // count is the number of values kept, truncated toward zero. For 10 values at 25
            // percent, count is (int)7.5 = 7.
            int count= (int) (values.Length * (1 - percent / 100));
            // When trimming would keep no values at all, the result is NaN.
            if (count == 0)
                return double.NaN;

            // The input array is cloned so that sorting does not reorder the caller's data.
            double[] workArea= (double[]) values.Clone();
            System.Array.Sort(workArea);

            // The kept block is centered. Any odd leftover is trimmed from the top. For length 10
            // and count 7, pos is 1, so indices 1 through 7 are averaged.
            int pos = (workArea.Length - count) / 2;
            double sum = 0.0;
            for (int i= 0; i < count; i++)
                sum+= workArea[pos + i];

            return sum / count;
        }
        /// <summary>
        /// Calculates the trimmed mean of a vector.
        /// </summary>
        /// <param name="values">A vector.</param>
        /// <param name="percent">The percent of data to discard.</param>
        /// <returns>The mean of the vector after discarding extreme values.</returns>
        public static double TrimmedMean(this Extreme.Mathematics.Vector<double> values, double percent) {
            CF.O(values, "values");

            // An empty vector returns NaN before the percent shortcuts, so an empty input never
            // reaches Mean or Median from this overload.
            if (values.Length == 0)
                return double.NaN;

            if (percent <= 0.0)
                return Stats.Mean(values);
            else if (percent >= 100.0)
                return Stats.Median(values);

            int count = (int) (values.Length * (1 - percent / 100));
            if (count == 0)
                return double.NaN;

            // ToArray gives a separate array, so the in-place sort leaves the vector untouched.
            double[] workArea= values.ToArray();
            System.Array.Sort(workArea);

            int pos = (workArea.Length - count) / 2;
            double sum = 0.0;
            for (int i= 0; i < count; i++)
                sum+= workArea[pos + i];

            return sum / count;
        }
        /// <summary>
        /// Calculates the trimmed mean a vector.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">A vector.</param>
        /// <param name="percent">The percent of data to discard.</param>
        /// <returns>The mean of the vector after discarding extreme values.</returns>
        public static double TrimmedMean<T>(this Extreme.Mathematics.Vector<T> values, double percent) {
            CF.O(values, "values");

            // The cast to double lets the Vector<double> overload do the work.
            return values.Cast<double>().TrimmedMean(percent);
        }
        /// <summary>
        /// Calculates the trimmed mean an array.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">An array.</param>
        /// <param name="percent">The percent of data to discard.</param>
        /// <returns>The mean of the vector after discarding extreme values.</returns>
        public static double TrimmedMean<T>(this T[] values, double percent) {
            CF.O(values, "values");

            // The array is wrapped in a vector before the cast, so the vector rules apply,
            // including NaN for an empty array.
            return Extreme.Mathematics.ArrayMath.ToVector(values, Extreme.Mathematics.ArrayMutability.MutableStructure).Cast<double>().TrimmedMean(percent);
        }
        /// <summary>
        /// Calculates the mid-mean of a vector.
        /// </summary>
        /// <param name="values">A vector.</param>
        /// <returns>The mid-mean of the vector.</returns>
        public static double MidMean(Extreme.Mathematics.Vector<double> values) {
            // 50 percent is discarded in total, roughly half from each end of the sorted data.
            return Stats.TrimmedMean(values, 50);
        }
        /// <summary>
        /// Calculates the winsorized mean of a vector.
        /// </summary>
        /// <param name="values">A vector.</param>
        /// <param name="percent">The percent of values to replace.</param>
        /// <returns>The mean of the winsorized data.</returns>
        public static double WinsorizedMean(Extreme.Mathematics.Vector<double> values, double percent) {
            // The percent shortcuts and count rule match TrimmedMean. count is based on Count,
            // while the work below uses Length.
            if (percent <= 0.0)
                return Stats.Mean(values);
            else if (percent >= 100.0)
                return Stats.Median(values);

            int count= (int) (values.Count * (1 - percent / 100));
            if (count == 0)
                return double.NaN;

            // Missing values are removed first, using the default action, before sorting.
            Extreme.Mathematics.Vector<double> workArea= Stats.ProcessMissingValues(values, Extreme.DataAnalysis.MissingValueAction.Default);
            // SortInPlace acts on the processed vector. The sum below reads workArea after that
            // sort.
            Extreme.Mathematics.Vector<double> sorted= workArea.SortInPlace();

            int pos = (workArea.Length - count) / 2;
            // The end values are weighted to stand in for the values replaced at each end, and the
            // total is divided by the full length.
            double sum = (pos + 1) * workArea[pos] + (workArea.Length - count - pos + 1) * workArea[pos + count - 1];
            for (int i= 1; i < count - 1; i++)
                sum+= workArea[pos + i];

            return sum / workArea.Length;
        }
        /// <summary>
        /// Calculates the weighted mean of the values in a vector.
        /// </summary>
        /// <param name="values">A vector of data.</param>
        /// <param name="weights">A vector of weights.</param>
        /// <returns>The weighted mean of the data.</returns>
        /// <exception cref="Extreme.Mathematics.DimensionMismatchException">The data and the weights are not of the same length.</exception>
        public static double WeightedMean(this Extreme.Mathematics.Vector<double> values, Extreme.Mathematics.Vector<double> weights) {
            // A null weight vector means unweighted, and the plain mean is used. This check comes
            // before the null check of values.
            if (weights == null)
                return Stats.Mean(values);

            CF.O(values, "values");
            CF.CB(values, "values", weights, "weights");

            if (values.Length == 0)
                return double.NaN;

            // Constant weights cancel out of the weighted mean, so the unweighted mean is returned
            // directly.
            if (weights is Extreme.Mathematics.LinearAlgebra.ConstantVector<double>)
                return Stats.Mean(values);

            // The weights are normalized by their sum. Weights { 1, 3 } with values { 2, 4 } give
            // (2 + 12) / 4 = 3.5.
            return weights.DotProduct(values) / weights.Sum();
        }
        /// <summary>
        /// Calculates the weighted mean of the values in a vector.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">A vector of data.</param>
        /// <param name="weights">A vector of weights.</param>
        /// <returns>The weighted mean of the data.</returns>
        /// <exception cref="Extreme.Mathematics.DimensionMismatchException">The data and the weights are not of the same length.</exception>
        public static double WeightedMean<T>(this Extreme.Mathematics.Vector<T> values, Extreme.Mathematics.Vector<T> weights) {
            // A null or constant weight vector reduces to the unweighted mean before values are
            // checked.
            if (weights == null || weights is Extreme.Mathematics.LinearAlgebra.ConstantVector<T>)
                return Stats.Mean(values);

            CF.O(values, "values");
            CF.CB(values, "values", weights, "weights");

            if (values.Length == 0)
                return double.NaN;

            return Extreme.DataAnalysis.Aggregators.WeightedMean.Aggregate(values, weights);
        }
      #endregion
      #region Median
        /// <summary>
        /// Calculates the median of an array of numbers.
        /// </summary>
        /// <param name="values">An array of numbers.</param>
        /// <returns>The median of the set of values.</returns>
        public static double Median(double[] values) {
            CF.O(values, "values");

            if (values.Length == 0)
                return double.NaN;

            // The input is cloned so that sorting does not reorder the caller's array.
            double[] sorted= (double[]) values.Clone();
            System.Array.Sort(sorted);

            // For even lengths, index is the upper of the two middle positions. For length 4,
            // index is 2, and sorted[1] and sorted[2] are averaged.
            int index= values.Length / 2;
            if ((values.Length & 0x01) == 0) {
                // Even number of elements, return the mean of the two middle elements.
                return (sorted[index - 1] + sorted[index]) / 2.0;
            } else {
                // Odd number of elements, the middle element is the median.
                return sorted[index];
            }
        }
        /// <summary>
        /// Calculates the median of an array of numbers.
        /// </summary>
        /// <param name="values">An array of numbers.</param>
        /// <returns>The median of the set of values.</returns>
        public static double Median(int[] values) {
            CF.O(values, "values");

            // The int overload returns 0 for an empty array, while the double overload returns
            // NaN.
            if (values.Length == 0)
                return 0.0;

            int[] sorted= (int[]) values.Clone();
            System.Array.Sort(sorted);

            int index= values.Length / 2;
            if ((values.Length & 0x01) == 0) {
                // Even number of elements, return the mean of the two middle elements.
                return 0.5 * (sorted[index - 1] + sorted[index]);
            } else {
                // Odd number of elements, the middle element is the median.
                return sorted[index];
            }
        }
        /// <summary>
        /// Calculates the median of an array of values.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">An array of values.</param>
        /// <returns>The median of the set of values.</returns>
        public static T Median<T>(System.Collections.Generic.IList<T> values) where T : System.IComparable<T> {
            CF.O(values, "values");

            // An empty list yields the element type's missing value.
            if (values.Count == 0)
                return Extreme.Mathematics.ElementType<T>.MissingValue;

            T[] a = System.Linq.Enumerable.ToArray(values);
            System.Array.Sort(a);

            // This returns the element at Length / 2 with no averaging. For 4 elements it is the
            // upper middle element, sorted index 2.
            int index= a.Length / 2;
            return a[index];
        }
        /// <summary>
        /// Calculates the median of a vector.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">A vector.</param>
        /// <returns>The median of the values.</returns>
        public static T Median<T>(this Extreme.Mathematics.Vector<T> values) {
            CF.O(values, "values");

            return values.Aggregate(Extreme.DataAnalysis.Aggregators.Median);
        }
        /// <summary>
        /// Calculates the median absolute deviation of a vector.
        /// </summary>
        /// <param name="values">A vector.</param>
        /// <returns>The median absolute deviation.</returns>
        public static double MedianAbsoluteDeviation(this Extreme.Mathematics.Vector<double> values) {
            // values is rebound to a new vector of deviations, so the caller's vector is not
            // modified by AbsInPlace.
            double m= values.Median();
            // Subtracting m creates a new vector, and AbsInPlace then acts only on that temporary.
            values = (values - m).AbsInPlace();

            return values.Median();
        }
        /// <summary>
        /// Calculates the mean of the absolute deviations from the mean of a vector.
        /// </summary>
        /// <param name="values">A vector.</param>
        /// <returns>The average absolute deviation.</returns>
        public static double AverageAbsoluteDeviation(this Extreme.Mathematics.Vector<double> values) {
            double m= values.Mean();
            values = (values - m).AbsInPlace();

            return values.Mean();
        }
      #endregion

      #region Basic Statistics

      #region Sum Of Squares
        /// <summary>
        /// Calculates the sum of squares of the specified numbers.
        /// </summary>
        /// <param name="values">A collection of numbers.</param>
        /// <returns>The sum of squares of the values.</returns>
        public static double SumOfSquares(System.Collections.Generic.IEnumerable<double> values) {
            CF.O(values, "values");

            double sum = 0.0;
            foreach (double value in values) {
                sum += value * value;
            }

            return sum;
        }
        /// <summary>
        /// Calculates the sum of squares of the specified numbers.
        /// </summary>
        /// <param name="values">An array of numbers.</param>
        /// <returns>The sum of squares of the values.</returns>
        public static double SumOfSquares(double[] values) {
            CF.O(values, "values");

            double sum = 0.0;
            for (int i = 0; i < values.Length; i++) {
                sum += values[i] * values[i];
            }

            return sum;
        }
        /// <summary>
        /// Calculates the sum of squares of an array of numbers.
        /// </summary>
        /// <param name="values">An array of numbers.</param>
        /// <returns>The sum of squares of the values.</returns>
        public static double SumOfSquares(int[] values) {
            CF.O(values, "values");

            long sum = 0;
            for (int i = 0; i < values.Length; i++) {
                // Each square is widened to long before it is added. Without the widening, 50000 *
                // 50000 would overflow int.
                sum += (long) values[i] * values[i];
            }

            // The long sum is converted to double on return.
            return sum;
        }
        /// <summary>
        /// Calculates the sum of squares of the elements in a collection.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">A collection.</param>
        /// <returns>The sum of squares of the values.</returns>
        public static T SumOfSquares<T>(Extreme.Mathematics.Vector<T> values) {
            CF.O(values, "values");

            return values.NormSquared();
        }
      #endregion
      #region Variance and Standard Deviation

      #region For a Population
        /// <summary>
        /// Calculates the population variance estimate of the values in a collection.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">A collection of values.</param>
        /// <returns>The population variance estimate of the data.</returns>
        /// <remarks>This function is the same as the variance function but with a different normalizing constant.</remarks>
        public static double PopulationVariance<T>(System.Collections.Generic.IEnumerable<T> values) {
            CF.O(values, "values");

            int n= System.Linq.Enumerable.Count(values);
            // A single value returns positive infinity here instead of going through the
            // zero-denominator path.
            if (n == 1)
                return double.PositiveInfinity;
            // The sample variance is rescaled by (n - 1) / n. For n = 4, the factor is 0.75.
            return Stats.Variance(values) * VarianceFactor(n);
        }
        /// <summary>
        /// Calculates the population variance estimate of the values in an array.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">An array of values.</param>
        /// <returns>The population variance estimate of the data.</returns>
        /// <remarks>This function is the same as the variance function but with a different normalizing constant.</remarks>
        public static double PopulationVariance<T>(T[] values) {
            CF.O(values, "values");

            if (values.Length == 1)
                return double.PositiveInfinity;
            // The factor is (n - 1) / n, as in the enumerable overload. An empty array gives a
            // factor with n = 0 in the denominator.
            return Stats.Variance(values) * VarianceFactor(values.Length);
        }
        /// <summary>
        /// Calculates the population variance estimate of the values in an array.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">An array of values.</param>
        /// <returns>The population variance estimate of the data.</returns>
        /// <remarks>This function is the same as the variance function but with a different normalizing constant.</remarks>
        public static double PopulationVariance<T>(this Extreme.Mathematics.Vector<T> values) {
            CF.O(values, "values");

            if (values.Length == 1)
                return double.PositiveInfinity;
            return Stats.Variance(values) * VarianceFactor(values.Length);
        }
        /// <summary>
        /// Calculates the population standard of the values in a collection.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <returns>The standard deviation estimate of the data (the square root of the population variance estimate).</returns>
        /// <remarks>
        /// This function is identical to the standard deviation function, but with a different normalizing constant.
        /// This function is identical to the <see cref="PopulationVariance{T}(System.Collections.Generic.IEnumerable{T})"/> function, 
        /// but returns the square root of the variance.
        /// </remarks>
        public static double PopulationStandardDeviation<T>(System.Collections.Generic.IEnumerable<T> values) {
            CF.O(values, "values");

            return System.Math.Sqrt(Stats.PopulationVariance(values));
        }
        /// <summary>
        /// Calculates the population standard deviation of the values in an array.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <returns>The standard deviation estimate of the data (the square root of the population variance estimate).</returns>
        /// <remarks>
        /// This function is identical to the standard deviation function, but with a different normalizing constant.
        /// This function is identical to the <see cref="PopulationVariance{T}(T[])"/> function, but returns the square root of the variance.
        /// </remarks>
        public static double PopulationStandardDeviation<T>(T[] values) {
            CF.O(values, "values");

            return System.Math.Sqrt(Stats.PopulationVariance(values));
        }
        /// <summary>
        /// Calculates the population standard deviation of the values in an array.
        /// </summary>
        /// <returns>The standard deviation estimate of the data (the square root of the population variance estimate).</returns>
        /// <remarks>
        /// This function is identical to the standard deviation function, but with a different normalizing constant.
        /// </remarks>
        public static System.TimeSpan PopulationStandardDeviation(System.DateTime[] values) {
            CF.O(values, "values");

            double sum= 0.0;
            double sumOfSquares= 0.0;
            for (int i= 0; i < values.Length; i++) {
                double value= values[i].Ticks;
                sum+= value;
                sumOfSquares+= value * value;
            }

            // This divides by n, the population form. It uses the one-pass formula sumsq - sum^2 /
            // n on tick counts as doubles, which can lose precision for large tick values.
            return new System.TimeSpan((long) System.Math.Sqrt((sumOfSquares - sum * sum / values.Length) / values.Length));
        }
        /// <summary>
        /// Calculates the population variance estimate of the values in a collection.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">A collection of values.</param>
        /// <returns>The population variance estimate of the data.</returns>
        /// <remarks>This function is the same as the variance function but with a different normalizing constant.</remarks>
        public static double PopulationStandardDeviation<T>(this Extreme.Mathematics.Vector<T> values) {
            CF.O(values, "values");

            return System.Math.Sqrt(Stats.PopulationVariance(values));
        }
        /// <summary>
        /// Calculates the population standard deviation of the values in a vector of dates.
        /// </summary>
        /// <returns>The standard deviation estimate of the data (the square root of the population variance estimate).</returns>
        /// <remarks>
        /// This function is identical to the standard deviation function, but with a different normalizing constant.
        /// </remarks>
        public static System.TimeSpan PopulationStandardDeviation(Extreme.Mathematics.Vector<System.DateTime> values) {
            CF.O(values, "values");

            // Dates are mapped to their tick counts as doubles. The resulting deviation in ticks
            // is truncated to a long.
            return new System.TimeSpan((long) Stats.PopulationStandardDeviation<double>(Extreme.Mathematics.Vector.Map(value => (double) value.Ticks, values)));
        }

      #endregion
      
      #region For a Sample
        /// <summary>
        /// Calculates the sample variance estimate of the values in a collection.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">A collection of values.</param>
        /// <returns>The variance estimate of the data.</returns>
        /// <remarks>The sample variance is a measure of the dispersion of a sample.</remarks>
        public static double Variance<T>(System.Collections.Generic.IEnumerable<T> values) {
            CF.O(values, "values");

            double variance;
            // The success flag from TryAggregate is not checked. Whatever value the aggregator
            // leaves in variance is returned.
            bool success= Extreme.DataAnalysis.Aggregators.Variance.TryAggregate(values, true, out variance);
            return variance;
        }
        /// <summary>
        /// Calculates the sample variance estimate of the values in an array.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">An array of values.</param>
        /// <returns>The variance estimate of the data.</returns>
        /// <remarks>The sample variance is a measure of the dispersion of a sample.</remarks>
        public static double Variance<T>(this T[] values) {
            CF.O(values, "values");

            return Extreme.DataAnalysis.Aggregators.Variance.Aggregate(Extreme.Mathematics.Vector.Create(values));
        }
        /// <summary>
        /// Calculates the sample variance estimate of the values in an a vector.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">A vector.</param>
        /// <returns>The variance estimate of the data.</returns>
        /// <remarks>The sample variance is a measure of the dispersion of a sample.</remarks>
        public static double Variance<T>(this Extreme.Mathematics.Vector<T> values) {
            CF.O(values, "values");

            return Extreme.DataAnalysis.Aggregators.Variance.Aggregate(values);
        }

        /// <summary>
        /// Calculates the sample variance estimates of the rows a numeric matrix.
        /// </summary>
        /// <param name="values">A matrix.</param>
        /// <returns>The row variances.</returns>
        /// <remarks>The sample variance is a measure of the dispersion of a sample.</remarks>
        public static Extreme.Mathematics.Vector<double> RowVariances(this Extreme.Mathematics.Matrix<double> values) {
            CF.O(values, "values");

            return values.AggregateRows(Extreme.DataAnalysis.Aggregators.Variance);
        }
        /// <summary>
        /// Calculates the sample variance estimates of the columns a numeric matrix.
        /// </summary>
        /// <param name="values">A matrix.</param>
        /// <returns>The column variances.</returns>
        /// <remarks>The sample variance is a measure of the dispersion of a sample.</remarks>
        public static Extreme.Mathematics.Vector<double> ColumnVariances(this Extreme.Mathematics.Matrix<double> values) {
            CF.O(values, "values");

            return values.AggregateColumns(Extreme.DataAnalysis.Aggregators.Variance);
        }
        /// <summary>
        /// Calculates the standard deviation of the values in a collection.
        /// </summary>
        /// <param name="values">A collection of values.</param>
        /// <returns>The standard deviation of the data (the square root of the variance).</returns>
        /// <remarks>The <see cref="Variance{T}(System.Collections.Generic.IEnumerable{T})"/> function with the same parameter returns the variance, i.e., the square of the standard deviation.</remarks>
        public static double StandardDeviation(System.Collections.Generic.IEnumerable<double> values) {
            CF.O(values, "values");

            return System.Math.Sqrt(Stats.Variance(values));
        }
        /// <summary>
        /// Calculates the standard deviation of the values in an array.
        /// </summary>
        /// <param name="values">An array of values.</param>
        /// <returns>The standard deviation of the data.</returns>
        /// <remarks>The <see cref="Variance{T}(T[])"/> function with the same parameter returns the variance, i.e., the square of the standard deviation.</remarks>
        public static double StandardDeviation(double[] values) {
            CF.O(values, "values");

            return System.Math.Sqrt(Stats.Variance(values));
        }
        /// <summary>
        /// Calculates the standard deviation of the values in an array.
        /// </summary>
        /// <param name="values">An array of values.</param>
        /// <returns>The standard deviation of the data.</returns>
        /// <remarks>The <see cref="Variance{T}(T[])"/> function with the same parameter returns the variance, i.e., the square of the standard deviation.</remarks>
        public static double StandardDeviation(int[] values) {
            CF.O(values, "values");

            return System.Math.Sqrt(Stats.Variance(values));
        }
        /// <summary>
        /// Calculates the standard deviation of the values in an array.
        /// </summary>
        /// <returns>The standard deviation of the data.</returns>
        public static System.TimeSpan StandardDeviation(System.DateTime[] values) {
            CF.O(values, "values");

            double sum= 0.0;
            double sumOfSquares= 0.0;
            for (int i= 0; i < values.Length; i++) {
                double value= values[i].Ticks;
                sum+= value;
                sumOfSquares+= value * value;
            }

            // This is the sample form, dividing by n - 1. For a single date the denominator is 0.
            return new System.TimeSpan((long) System.Math.Sqrt((sumOfSquares - sum * sum / values.Length) / (values.Length - 1)));
        }
        /// <summary>
        /// Calculates the standard deviation of the values in a vector.
        /// </summary>
        /// <param name="values">A vector.</param>
        /// <returns>The standard deviation of the data.</returns>
        /// <remarks>The <see cref="Variance{T}(Extreme.Mathematics.Vector{T})"/> function with the same parameter returns the variance, i.e., the square of the standard deviation.</remarks>
        public static double StandardDeviation(this Extreme.Mathematics.Vector<double> values) {
            CF.O(values, "values");

            return System.Math.Sqrt(Stats.Variance(values));
        }
        /// <summary>
        /// Calculates the standard deviation of the values in a vector.
        /// </summary>
        /// <param name="values">A vector.</param>
        /// <returns>The standard deviation of the data.</returns>
        /// <remarks>The <see cref="Variance{T}(Extreme.Mathematics.Vector{T})"/> function with the same parameter returns the variance, i.e., the square of the standard deviation.</remarks>
        public static double StandardDeviation<T>(this Extreme.Mathematics.Vector<T> values) {
            CF.O(values, "values");

            return System.Math.Sqrt(Stats.Variance(values));
        }
        /// <summary>
        /// Calculates the standard deviation of the values in a vector of dates.
        /// </summary>
        /// <returns>The standard deviation of the data.</returns>
        public static System.TimeSpan StandardDeviation(this Extreme.Mathematics.Vector<System.DateTime> values) {
            CF.O(values, "values");

            // This works in ticks as doubles and truncates to whole ticks for the TimeSpan.
            return new System.TimeSpan((long) Stats.StandardDeviation(Extreme.Mathematics.Vector.Map(value => (double) value.Ticks, values)));
        }
        /// <summary>
        /// Calculates the population weighted standard deviation estimate of the values in a collection.
        /// </summary>
        /// <param name="values">A collection of values.</param>
        /// <param name="weights">A collection of weights associated with the <paramref name="values"/>. If the weights are not normalized with unit sum, they are normalized before use.</param>
        /// <returns>The population weighted standard deviation estimate of the data.</returns>
        public static double WeightedStandardDeviation(this Extreme.Mathematics.Vector<double> values, Extreme.Mathematics.Vector<double> weights) {
            // Null or constant weights reduce to the unweighted standard deviation.
            if (weights == null || weights is Extreme.Mathematics.LinearAlgebra.ConstantVector<double>)
                return Stats.StandardDeviation(values);

            CF.O(values, "values");
            CF.CB(values, "values", weights, "weights");

            if (values.Length == 0)
                return double.NaN;

            return Extreme.DataAnalysis.Aggregators.WeightedStandardDeviation.Aggregate(values, weights);
        }
        /// <summary>
        /// Calculates the population weighted standard deviation estimate of the values in a vector.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">A vector of values.</param>
        /// <param name="weights">A vector of weights associated with the <paramref name="values"/>. If the weights are not normalized with unit sum, they are normalized before use.</param>
        /// <returns>The population weighted standard deviation estimate of the data.</returns>
        public static double WeightedStandardDeviation<T>(this Extreme.Mathematics.Vector<T> values, Extreme.Mathematics.Vector<T> weights) {
            if (weights == null || weights is Extreme.Mathematics.LinearAlgebra.ConstantVector<T>)
                return Stats.StandardDeviation(values);

            CF.O(values, "values");
            CF.CB(values, "values", weights, "weights");

            if (values.Length == 0)
                return double.NaN;

            return Extreme.DataAnalysis.Aggregators.WeightedStandardDeviation.Aggregate(values, weights);
        }
        /// <summary>
        /// Calculates the sample standard deviation estimates of the rows a numeric matrix.
        /// </summary>
        /// <param name="values">A matrix.</param>
        /// <returns>The row standard deviations.</returns>
        public static Extreme.Mathematics.Vector<double> RowStandardDeviations(this Extreme.Mathematics.Matrix<double> values) {
            CF.O(values, "values");

            return values.AggregateRows(Extreme.DataAnalysis.Aggregators.StandardDeviation);
        }
        /// <summary>
        /// Calculates the sample standard deviation estimates of the columns a numeric matrix.
        /// </summary>
        /// <param name="values">A matrix.</param>
        /// <returns>The column standard deviations.</returns>
        public static Extreme.Mathematics.Vector<double> ColumnStandardDeviations(this Extreme.Mathematics.Matrix<double> values) {
            CF.O(values, "values");

            return values.AggregateColumns(Extreme.DataAnalysis.Aggregators.StandardDeviation);
        }
      #endregion
        /// <summary>
        /// Calculates the root mean square of the values in an array.
        /// </summary>
        /// <param name="values">An array of numbers.</param>
        /// <returns>The root mean square of the data, or 0 of the array is empty.</returns>
        /// <remarks>
        /// The root mean square value is calculated by summing the squared elements in the array,
        /// dividing by the length of the array, and returning the square root of the result.
        /// This is a measure of the size of the elements in the array.
        /// </remarks>
        public static double RootMeanSquare(double[] values) {
            CF.O(values, "values");

            // An empty array returns 0 rather than NaN.
            if (values.Length == 0)
                return 0.0;

            return System.Math.Sqrt(Stats.SumOfSquares(values) / values.Length);
        }
        /// <summary>
        /// Calculates the root mean square of the values in an array.
        /// </summary>
        /// <param name="values">An array of numbers.</param>
        /// <returns>The root mean square of the data, or 0 of the array is empty.</returns>
        public static double RootMeanSquare(int[] values) {
            CF.O(values, "values");

            if (values.Length == 0)
                return 0.0;

            // SumOfSquares(int[]) returns a double, so this division is floating point.
            return System.Math.Sqrt(Stats.SumOfSquares(values) / values.Length);
        }
        /// <summary>
        /// Calculates the root mean square of the values in an array.
        /// </summary>
        /// <returns>The root mean square of the data, or 0 of the array is empty.</returns>
        public static System.TimeSpan RootMeanSquare(System.DateTime[] values) {
            CF.O(values, "values");

            if (values.Length == 0)
                return System.TimeSpan.Zero;

            double sumOfSquares= 0.0;
            for (int i= 0; i < values.Length; i++) {
                double value= values[i].Ticks;
                sumOfSquares += value * value;
            }

            // Squares of tick counts are summed in double, so large date values lose low-order
            // precision.
            return new System.TimeSpan((long) System.Math.Sqrt(sumOfSquares / values.Length));
        }
        /// <summary>
        /// Calculates the root mean square of the values in a vector.
        /// </summary>
        /// <param name="values">A vector.</param>
        /// <returns>The root mean square of the data, or 0 of the vector is empty.</returns>
        /// <remarks>
        /// The root mean square value is calculated by summing the squared elements in the vector,
        /// dividing by the length of the vector, and returning the square root of the result.
        /// This is a measure of the size of the elements in the vector.
        /// </remarks>
        public static double RootMeanSquare(this Extreme.Mathematics.Vector<double> values) {
            CF.O(values, "values");

            if (values.Length == 0)
                return 0.0;

            return System.Math.Sqrt(Stats.SumOfSquares(values) / values.Length);
        }
      #endregion

      #region Maximum and Minimum
        /// <summary>
        /// Returns the maximum value in a collection.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">A collection of values.</param>
        /// <param name="comparer">The comparer.</param>
        /// <returns>The maximum value, or <see langword="default(T)"/> is the collection is empty.</returns>
        public static T Max<T>(System.Collections.Generic.IList<T> values, System.Collections.Generic.IComparer<T> comparer) {
            CF.O(values, "values");

            // An empty list returns default(T), which for double is 0 and is indistinguishable
            // from a true maximum of 0.
            if (values.Count == 0)
                return default(T);

            T max= values[0];
            for (int i= 1; i < values.Count; i++) {
                if (comparer.Compare(values[i], max) > 0)
                    max = values[i];
            }

            return max;
        }
        /// <summary>
        /// Returns the maximum value in an array of numbers.
        /// </summary>
        /// <param name="values">An array of values.</param>
        /// <returns>The maximum value, or zero is the array is empty.</returns>
        public static double Max(double[] values) {
            // The cast selects the IComparable overload below, which returns 0 for an empty array.
            return Stats.Max((System.Collections.Generic.IList<double>) values);
        }
        /// <summary>
        /// Returns the maximum value in an array of comparable values.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">An array of values.</param>
        /// <returns>The maximum value, or <see langword="default(T)"/> is the array is empty.</returns>
        public static T Max<T>(System.Collections.Generic.IList<T> values) where T : System.IComparable<T> {
            CF.O(values, "values");

            if (values.Count == 0)
                return default(T);

            T max= values[0];
            for (int i= 1; i < values.Count; i++) {
                // This keeps the first of several equal maxima, because only a strictly larger
                // value replaces max.
                if (max.CompareTo(values[i]) < 0)
                    max = values[i];
            }

            return max;
        }
        /// <summary>
        /// Returns the minimum value in an array of comparable values.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">An array of values.</param>
        /// <param name="comparer">The comparer.</param>
        /// <returns>The minimum value, or <see langword="default(T)"/> is the array is empty.</returns>
        public static T Min<T>(System.Collections.Generic.IList<T> values, System.Collections.Generic.IComparer<T> comparer) {
            CF.O(values, "values");

            if (values.Count == 0)
                return default(T);

            T min= values[0];
            for (int i= 1; i < values.Count; i++) {
                if (comparer.Compare(values[i], min) < 0)
                    min = values[i];
            }

            return min;
        }
        /// <summary>
        /// Returns the minimum value in an array of numbers.
        /// </summary>
        /// <param name="values">An array of values.</param>
        /// <returns>The minimum value, or zero is the array is empty.</returns>
        public static double Min(double[] values) {
            return Stats.Min((System.Collections.Generic.IList<double>) values);
        }
        /// <summary>
        /// Returns the minimum value in an array of comparable values.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">An array of values.</param>
        /// <returns>The minimum value, or <see langword="default(T)"/> is the array is empty.</returns>
        public static T Min<T>(System.Collections.Generic.IList<T> values) where T : System.IComparable<T> {
            CF.O(values, "values");

            if (values.Count == 0)
                return default(T);

            T min= values[0];
            for (int i= 1; i < values.Count; i++) {
                T ti= values[i];
                if (min.CompareTo(ti) > 0)
                    min = values[i];
            }

            return min;
        }
        /// <summary>
        /// Returns the minimum and maximum values of a collection.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">A collection of values.</param>
        /// <param name="comparer">The comparer.</param>
        /// <returns>An array with the minimum value as the first element and the maximum value as the
        /// second. If the collection is empty, both values in the array are <see langword="default(T)"/>.</returns>
        public static T[] MinMax<T>(System.Collections.Generic.IList<T> values, System.Collections.Generic.IComparer<T> comparer) {
            CF.O(values, "values");

            // An empty list returns two default(T) values.
            if (values.Count == 0)
                return new T[2];

            T max= values[0];
            T min= values[0];
            for (int i= 1; i < values.Count; i++) {
                // else-if skips the minimum test when a new maximum is found. This is harmless
                // because a new maximum cannot also be below the current minimum.
                if (comparer.Compare(values[i], max) > 0) {
                    max = values[i];
                } else if (comparer.Compare(values[i], min) < 0) {
                    min = values[i];
                }
            }

            return new T[] { min, max };
        }
        /// <summary>
        /// Returns the minimum and maximum values of a collection.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">An array of values.</param>
        /// <returns>An array with the minimum value as the first element and the maximum value as the
        /// second. If the collection is empty, both values in the array are <see langword="default(T)"/>.</returns>
        public static T[] MinMax<T>(System.Collections.Generic.IList<T> values) where T : System.IComparable<T> {
            CF.O(values, "values");

            if (values.Count == 0)
                return new T[2];

            T max= values[0];
            T min= values[0];
            for (int i= 1; i < values.Count; i++) {
                if (max.CompareTo(values[i]) < 0)
                    max = values[i];
                else if (min.CompareTo(values[i]) > 0)
                    min = values[i];
            }

            return new T[] { min, max };
        }
        /// <summary>
        /// Returns the minimum and maximum values of a collection.
        /// </summary>
        /// <param name="values">An array of values.</param>
        /// <returns>An array with the minimum value as the first element and the maximum value as the
        /// second. If the collection is empty, both values in the array are NaN.</returns>
        public static double[] MinMax(double[] values) {
            CF.O(values, "values");

            // An empty array returns NaN for both ends.
            if (values.Length == 0)
                return new double[] { double.NaN, double.NaN };

            double max= values[0];
            double min= max;
            for (int i= 1; i < values.Length; i++) {
                // Comparisons involving NaN are false, so NaN elements never become the min or max
                // unless values[0] is NaN.
                if (values[i] > max)
                    max = values[i];
                if (values[i] < min)
                    min = values[i];
            }

            return new double[] { min, max };
        }
        /// <summary>
        /// Returns the minimum and maximum values of a collection.
        /// </summary>
        /// <param name="values">An array of values.</param>
        /// <returns>An array with the minimum value as the first element and the maximum value as the
        /// second. If the collection is empty, the array contains the largest and the smallest integer.</returns>
        public static int[] MinMax(int[] values) {
            CF.O(values, "values");

            // An empty array returns an inverted pair, MaxValue for min and MinValue for max, so a
            // later fold with real values replaces both.
            if (values.Length == 0)
                return new int[] { int.MaxValue, int.MinValue };

            int max= values[0];
            int min= max;
            for (int i= 1; i < values.Length; i++) {
                if (values[i] > max)
                    max = values[i];
                if (values[i] < min)
                    min = values[i];
            }

            return new int[] { min, max };
        }
        /// <summary>
        /// Returns the minimum and maximum values of a collection.
        /// </summary>
        /// <param name="values">An array of values.</param>
        /// <returns>An array with the minimum value as the first element and the maximum value as the
        /// second. If the collection is empty, the array contains the largest and the smallest date.</returns>
        public static System.DateTime[] MinMax(System.DateTime[] values) {
            CF.O(values, "values");

            // The empty case uses the same inverted-pair rule as the int overload.
            if (values.Length == 0)
                return new System.DateTime[] { System.DateTime.MaxValue, System.DateTime.MinValue };

            System.DateTime max= values[0];
            System.DateTime min= max;
            for (int i= 1; i < values.Length; i++) {
                if (values[i] > max)
                    max = values[i];
                if (values[i] < min)
                    min = values[i];
            }

            return new System.DateTime[] { min, max };
        }
        /// <summary>
        /// Returns the minimum and maximum values of a vector.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">A vector of values.</param>
        /// <returns>An array with the minimum value as the first element and the maximum value as the
        /// second.</returns>
        public static T[] MinMax<T>(Extreme.Mathematics.Vector<T> values) {
            CF.O(values, "values");

            return new T[] { values.Min(), values.Max() };
        }
        /// <summary>
        /// Returns the range of an array of values.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">An array of values.</param>
        /// <returns>The range of the values.</returns>
        public static T Range<T>(T[] values) {
            CF.O(values, "values");

            // An empty array has range zero in T.
            if (values.Length == 0)
                return Extreme.Mathematics.Operations<T>.Zero;

            T[] data= Stats.MinMax(values, Extreme.Mathematics.ElementType<T>.Comparer);
            return Extreme.Mathematics.Operations<T>.Subtract(data[1], data[0]);
        }
        /// <summary>
        /// Returns the range of a vector.
        /// </summary>
        /// <param name="values">A vector of values.</param>
        /// <returns>The range of the values.</returns>
        public static double Range(this Extreme.Mathematics.Vector<double> values) {
            CF.O(values, "values");

            // An empty vector returns 0 before MinMax is consulted.
            if (values.Length == 0)
                return 0;

            double[] data= Stats.MinMax(values);
            return data[1] - data[0];
        }
        /// <summary>
        /// Returns the range of a vector.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">A vector of values.</param>
        /// <returns>The range of the values.</returns>
        public static T Range<T>(this Extreme.Mathematics.Vector<T> values) {
            CF.O(values, "values");

            return Extreme.Mathematics.Operations<T>.Subtract(values.Max(), values.Min());
        }
      #endregion
      #region Inter-quartile Range
        /// <summary>
        /// Returns the 25% and 75% interquartiles of an array of numbers.
        /// </summary>
        /// <param name="values">An array of numbers.</param>
        /// <returns>The inter-quartile range of the values.</returns>
        public static double InterQuartileRange(double[] values) {
            CF.O(values, "values");
            if (values.Length == 0)
                return 0.0;

            // This uses the shared 25 and 75 percent table. percentiles[1] is the upper quartile
            // and percentiles[0] is the lower.
            double[] percentiles= Stats.Percentiles(values, quartilePercents);
            return percentiles[1] - percentiles[0];
        }
        /// <summary>
        /// Returns the 25% and 75% interquartiles of an array of numbers.
        /// </summary>
        /// <param name="values">An array of numbers.</param>
        /// <returns>The inter-quartile range of the values</returns>
        public static double InterQuartileRange(int[] values) {
            CF.O(values, "values");

            if (values.Length == 0)
                return 0.0;

            double[] result = new double[Stats.quartilePercents.Length];
            // The parameter is rebound to a sorted clone, so the caller's array keeps its order.
            values = (int[]) values.Clone();
            System.Array.Sort(values);

            int N = values.Length;

            for (int i = 0; i < Stats.quartilePercents.Length; i++) {
                // The position is p * (N + 1) / 100 in 1-based terms. For N = 7 and 25 percent, F
                // is 2.0, so result[0] is values[1].
                double F = (Stats.quartilePercents[i] * (N + 1)) / 100.0;

                int fi = (int) F;
                F -= fi;

                // Positions before the first value clamp to the minimum, and positions past the
                // last clamp to the maximum.
                if (fi == 0)
                    result[i] = values[0];
                else if (fi >= N)
                    result[i] = values[values.Length - 1];
                else
                    result[i] = values[fi - 1] + F * (values[fi] - values[fi - 1]);
            }

            return result[1] - result[0];
        }
        /// <summary>
        /// Returns the 25% and 75% interquartiles of a vector.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">A vector.</param>
        /// <returns>The inter-quartile range of the values</returns>
        public static T InterQuartileRange<T>(this Extreme.Mathematics.Vector<T> values) {
            CF.O(values, "values");

            // The generic overload delegates to Percentiles<T>, which applies the same (N + 1)
            // interpolation.
            T[] percentiles= Stats.Percentiles(values, Stats.quartilePercents);
            return Extreme.Mathematics.Operations<T>.Subtract(percentiles[1], percentiles[0]);
        }
      #endregion
      #region Quantile and Percentile
        /// <summary>
        /// Returns the quantile of a vector.
        /// </summary>
        /// <param name="values">A vector.</param>
        /// <param name="quantile">The quantile.</param>
        /// <returns>The quantile value.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">The quantile does not lie in the range of [0;1].</exception>
        public static double Quantile(this Extreme.Mathematics.Vector<double> values, double quantile) {
            CF.O(values, "values");

            // The quantile is checked before the data is touched, so an invalid value throws even
            // for an empty vector.
            if (quantile < 0.0 || quantile > 1.0)
                throw new System.ArgumentOutOfRangeException("quantile");

            double[] data= values.ToArray();
            System.Array.Sort(data);

            int n = values.Length;
            // This uses the (n + 1) plotting position. For n = 9 and quantile 0.5, f is 5, which
            // is the 5th sorted value.
            double f = quantile * (n + 1);

            int fi = (int) f;
            f -= fi;

            // fi == 0 means the position lies before the first value, so the minimum is returned.
            if (fi == 0)
                return data[0];
            else if (fi >= n)
                return data[values.Length - 1];

            return data[fi - 1] + f * (data[fi] - data[fi - 1]);
        }
        /// <summary>
        /// Calculates quantiles of a vector.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">A vector.</param>
        /// <param name="probabilities">The probabilities for which to calculate the quantiles.</param>
        /// <returns>An array containing the quantiles.</returns>
        public static T[] Quantiles<T>(Extreme.Mathematics.Vector<T> values, double[] probabilities) {
            // This delegates to the library's quantile routine with algorithm type 7 and true for
            // its final flag, so these results can differ from the (n + 1) rule used by the array
            // overloads.
            return Extreme.DataAnalysis.VectorExtensions.Quantiles(values, probabilities, 7, true).AsDenseVector().Storage.Values;
        }
        /// <summary>
        /// Calculates quantiles of an array of numbers.
        /// </summary>
        /// <param name="values">An array of numbers.</param>
        /// <param name="probabilities">The probabilities for which to calculate the quantiles.</param>
        /// <returns>An array containing the quantiles.</returns>
        public static double[] Quantiles(double[] values, double[] probabilities) {
            CF.O(values, "values");
            CF.O(probabilities, "probabilities");

            // All probabilities are validated before any work, so a bad entry throws without
            // partial results.
            for (int k = 0; k < probabilities.Length; k++) {
                double q = probabilities[k];
                if (q < 0.0 || q > 1.0)
                    throw AF.fnz("probabilities");
            }

            double[] result = new double[probabilities.Length];
            // values is rebound to a sorted clone, leaving the caller's array unchanged.
            values = (double[]) values.Clone();
            System.Array.Sort(values);

            int n = values.Length;
            for (int k = 0; k < probabilities.Length; k++) {
                double q = (probabilities[k] * (n + 1));

                int qi = (int) q;
                q -= qi;

                // This uses the same clamping and interpolation as Quantile. With an empty array,
                // qi == 0 would index element 0.
                if (qi == 0)
                    result[k] = values[0];
                else if (qi >= n)
                    result[k] = values[values.Length - 1];
                else
                    result[k] = values[qi - 1] + q * (values[qi] - values[qi - 1]);
            }

            return result;
        }
        /// <summary>
        /// Calculates quantiles of a vector.
        /// </summary>
        /// <param name="values">A vector.</param>
        /// <param name="probabilities">The probabilities for which to calculate the quantiles.</param>
        /// <returns>An array containing the quantiles.</returns>
        public static double[] Quantiles(this Extreme.Mathematics.Vector<double> values, params double[] probabilities) {
            CF.O(values, "values");
            CF.O(probabilities, "probabilities");

            for (int k= 0; k < probabilities.Length; k++) {
                double q= probabilities[k];
                if (q < 0.0 || q > 1.0)
                    throw AF.fnz("probabilities");
            }

            double[] result= new double[probabilities.Length];
            // ToArray copies the data so that the in-place sort does not affect the vector.
            double[] data= values.ToArray();
            System.Array.Sort(data);

            int n= data.Length;
            for (int k= 0; k < probabilities.Length; k++) {
                double q= (probabilities[k] * (n + 1));

                int qi = (int) q;
                q -= qi;

                if (qi == 0)
                    result[k] = data[0];
                else if (qi >= n)
                    result[k] = data[data.Length - 1];
                else
                    result[k] = data[qi - 1] + q * (data[qi] - data[qi - 1]);
            }

            return result;
        }
        /// <summary>
        /// Calculates percentiles of an vector.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">A vector.</param>
        /// <param name="percent">Which percentile to calculate.</param>
        /// <param name="type">An integer between 1 and 9 selecting one of the nine quantile algorithms to be used.
        /// Type 7, the default, is used by S and by R.</param>
        /// <returns>The percentile.</returns>
        /// <remarks>
        /// The percentile is defined as the quantile: <c>Percentile(vector, percentage) = Quantile(vector, percentage / 100)</c>.
        /// </remarks>
        /// <exception cref="System.ArgumentOutOfRangeException">The percent argument does not lie inside the range [0;100].</exception>
        public static T Percentile<T>(this Extreme.Mathematics.Vector<T> values, int percent, int type= 7) {
            CF.O(values, "values");

            if (percent < 0 || percent > 100)
                throw new System.ArgumentOutOfRangeException("percent");

            // This uses the library quantile with a selectable type, unlike the double overloads,
            // which use the fixed (n + 1) rule.
            return Extreme.DataAnalysis.VectorExtensions.Quantile(values, percent / 100.0, type);
        }
        /// <summary>
        /// Calculates percentiles of an array of numbers.
        /// </summary>
        /// <param name="values">An array of numbers.</param>
        /// <param name="percent">The percent to calculate.</param>
        /// <returns>The percentile.</returns>
        /// <remarks>
        /// The percentile is defined as the quantile: <c>Percentile(array, percentage) = Quantile(array, Percentage / 100)</c>.
        /// </remarks>
        /// <exception cref="System.ArgumentOutOfRangeException">The percent argument does not lie inside the range [0;100].</exception>
        public static double Percentile(double[] values, int percent) {
            CF.O(values, "values");

            if (percent < 0 || percent > 100)
                throw new System.ArgumentOutOfRangeException("percent");

            // The array is converted to a vector so that the (n + 1) interpolation in Quantile
            // applies.
            return Stats.Quantile((Extreme.Mathematics.Vector<double>) values, percent / 100.0);
        }
        /// <summary>
        /// Calculates percentiles of a vector.
        /// </summary>
        /// <param name="values">A vector.</param>
        /// <param name="percent">The percent to calculate.</param>
        /// <returns>The percentile.</returns>
        /// <remarks>
        /// The percentile is defined as the quantile: <c>Percentile(vector, percentage) = Quantile(vector, Percentage / 100)</c>.
        /// </remarks>
        /// <exception cref="System.ArgumentOutOfRangeException">The percent argument does not lie inside the range [0;100].</exception>
        public static double Percentile(this Extreme.Mathematics.Vector<double> values, double percent) {
            CF.O(values, "values");

            if (percent < 0.0 || percent > 100.0)
                throw new System.ArgumentOutOfRangeException("percent");

            return values.Quantile(percent / 100.0);
        }

        /// <summary>
        /// Calculates percentiles of an array of values.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">A vector of values.</param>
        /// <param name="percents">The percentiles to calculate.</param>
        /// <returns>The percentiles.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">One of the values in <paramref name="percents"/> does not lie inside the range [0;100].</exception>
        public static T[] Percentiles<T>(Extreme.Mathematics.Vector<T> values, int[] percents) {
            CF.O(values, "values");
            CF.O(percents, "percents");

            for (int i = 0; i < percents.Length; i++) {
                int p= percents[i];
                if (p < 0 || p > 100)
                    throw AF.fnz("percents");
            }

            T[] results= new T[percents.Length];
            // The vector is cloned before SortInPlace, so the caller's vector keeps its order.
            values = values.Clone();
            values.SortInPlace();

            int N = values.Length;
            for (int i = 0; i < percents.Length; i++) {
                double F = (percents[i] * (N + 1)) / 100.0;

                int fi = (int) F;
                F -= fi;

                if (fi == 0)
                    results[i] = values[0];
                else if (fi >= N)
                    results[i] = values[values.Length - 1];
                else
                    results[i] = Extreme.Mathematics.Operations<T>.Add(values[fi - 1], Extreme.Mathematics.Operations<T>.Multiply(Extreme.Mathematics.Operations<T>.FromDouble(F), Extreme.Mathematics.Operations<T>.Subtract(values[fi], values[fi - 1])));
            }

            return results;
        }
        /// <summary>
        /// Calculates percentiles of an array of numbers.
        /// </summary>
        /// <param name="values">An array of numbers.</param>
        /// <param name="percents">The percentiles to calculate.</param>
        /// <returns>The percentiles.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">One of the values in <paramref name="percents"/> does not lie inside the range [0;100].</exception>
        public static double[] Percentiles(double[] values, int[] percents) {
            CF.O(values, "values");
            CF.O(percents, "percents");

            for (int i = 0; i < percents.Length; i++) {
                int p= percents[i];
                if (p < 0 || p > 100)
                    throw AF.fnz("percents");
            }

            double[] result= new double[percents.Length];
            values = (double[]) values.Clone();
            System.Array.Sort(values);

            int N = values.Length;
            for (int i = 0; i < percents.Length; i++) {
                double F = (percents[i] * (N + 1)) / 100.0;

                int fi = (int) F;
                F -= fi;

                if (fi == 0)
                    result[i] = values[0];
                else if (fi >= N)
                    result[i] = values[values.Length - 1];
                else
                    result[i] = values[fi - 1] + F * (values[fi] - values[fi - 1]);
            }

            return result;
        }
        /// <summary>
        /// Calculates percentiles of a vector.
        /// </summary>
        /// <param name="values">A vector.</param>
        /// <param name="percents">The percentiles to calculate.</param>
        /// <returns>The percentiles.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">One of the values in <paramref name="percents"/> does not lie inside the range [0;100].</exception>
        public static double[] Percentiles(this Extreme.Mathematics.Vector<double> values, params int[] percents) {
            CF.O(values, "values");
            CF.O(percents, "percents");

            for (int i= 0; i < percents.Length; i++) {
                int p= percents[i];
                if (p < 0 || p > 100)
                    throw AF.fnz("percents");
            }

            double[] result= new double[percents.Length];
            double[] data= values.ToArray();
            System.Array.Sort(data);

            int n= data.Length;
            for (int i = 0; i < percents.Length; i++) {
                double F = (percents[i] * (n + 1)) / 100.0;

                int fi = (int) F;
                F -= fi;

                if (fi == 0)
                    result[i] = data[0];
                else if (fi >= n)
                    result[i] = data[data.Length - 1];
                else
                    result[i] = data[fi - 1] + F * (data[fi] - data[fi - 1]);
            }

            return result;
        }
      #endregion
      #region Coefficient of Variation
        /// <summary>
        /// Returns the coefficient of variation of a vector.
        /// </summary>
        /// <param name="values">A vector.</param>
        /// <returns>The coefficient of variation of the vector.</returns>
        public static double CoefficientOfVariation(this Extreme.Mathematics.Vector<double> values) {
            double m= values.Mean();
            // A mean of exactly zero gives NaN instead of an infinite ratio.
            if (m != 0.0)
                return values.StandardDeviation() / m;
            return double.NaN;
        }
      #endregion
      #region Skewness and Kurtosis
      #region For a Population
        /// <summary>
        /// Calculates the population skewness estimate of the values in an array.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">An array of values.</param>
        /// <returns>The population skewness estimate of the data.</returns>
        /// <remarks>
        /// Skewness is a measure of the symmetry of a distribution. Skewness is positive if the distribution has a long 
        /// tail towards higher values and negative if the distribution has a long tail towards lower values.
        /// </remarks>
        public static double PopulationSkewness<T>(T[] values) {
            CF.O(values, "values");

            // The sample skewness is scaled by (n - 2) / sqrt(n(n - 1)). For n = 10, that is
            // 8 / sqrt(90) = 0.843.
            return Stats.Skewness(values) * SkewnessFactor(values.Length);
        }
        /// <summary>
        /// Calculates the population skewness estimate of the values in an array.
        /// </summary>
        /// <param name="values">An array of values.</param>
        /// <returns>The population skewness estimate of the data.</returns>
        /// <remarks>
        /// Skewness is a measure of the symmetry of a distribution. Skewness is positive if the distribution has a long 
        /// tail towards higher values and negative if the distribution has a long tail towards lower values.
        /// </remarks>
        public static double PopulationSkewness(int[] values) {
            CF.O(values, "values");

            return Stats.Skewness(values) * SkewnessFactor(values.Length);
        }
        /// <summary>
        /// Calculates the population skewness estimate of the values in a vector.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">A vector.</param>
        /// <returns>The population skewness estimate of the data.</returns>
        /// <remarks>
        /// Skewness is a measure of the symmetry of a distribution. Skewness is positive if the distribution has a long 
        /// tail towards higher values and negative if the distribution has a long tail towards lower values.
        /// </remarks>
        public static double PopulationSkewness<T>(this Extreme.Mathematics.Vector<T> values) {
            CF.O(values, "values");

            return Stats.Skewness(values) * SkewnessFactor(values.Length);
        }
        /// <summary>
        /// Calculates the population kurtosis estimate of the values in a vector.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">A vector.</param>
        /// <returns>The population kurtosis estimate of the data.</returns>
        public static double PopulationKurtosis<T>(this Extreme.Mathematics.Vector<T> values) {
            CF.O(values, "values");

            return Extreme.DataAnalysis.Aggregators.Kurtosis.Aggregate(values);
        }
        /// <summary>
        /// Calculates the population kurtosis estimate of the values in an array.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">An array of values.</param>
        /// <returns>The population kurtosis estimate of the data.</returns>
        public static double PopulationKurtosis<T>(this T[] values) {
            CF.O(values, "values");

            return Extreme.DataAnalysis.Aggregators.Kurtosis.Aggregate(Extreme.Mathematics.Vector.Create(values));
        }
      #endregion

      #region For a Sample
        /// <summary>
        /// Calculates the skewness estimate of the values in an array.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">An array of values.</param>
        /// <returns>The sample skewness estimate of the data.</returns>
        /// <remarks>
        /// Skewness is a measure of the symmetry of a distribution. Skewness is positive if the distribution has a long 
        /// tail towards higher values and negative if the distribution has a long tail towards lower values.
        /// </remarks>
        public static double Skewness<T>(this T[] values) {
            CF.O(values, "values");

            return Extreme.DataAnalysis.Aggregators.Skewness.Aggregate(Extreme.Mathematics.Vector.Create(values));
        }
        /// <summary>
        /// Calculates the skewness estimate of the values in a vector.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">A vector.</param>
        /// <returns>The sample skewness estimate of the data.</returns>
        /// <remarks>
        /// Skewness is a measure of the symmetry of a distribution. Skewness is positive if the distribution has a long 
        /// tail towards higher values and negative if the distribution has a long tail towards lower values.
        /// </remarks>
        public static double Skewness<T>(this Extreme.Mathematics.Vector<T> values) {
            CF.O(values, "values");

            return Extreme.DataAnalysis.Aggregators.Skewness.Aggregate(values);
        }
        /// <summary>
        /// Calculates the sample kurtosis estimate of the values in an array.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">An array of values.</param>
        /// <returns>The sample kurtosis estimate of the data.</returns>
        public static double Kurtosis<T>(this T[] values) {
            CF.O(values, "values");

            // The population kurtosis from the aggregator is converted to the sample estimate by
            // KurtosisCorrection.
            return KurtosisCorrection(Stats.PopulationKurtosis(values), values.Length);
        }
        /// <summary>
        /// Calculates the sample kurtosis estimate of the values in a vector.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">A vector.</param>
        /// <returns>The sample kurtosis estimate of the data.</returns>
        public static double Kurtosis<T>(this Extreme.Mathematics.Vector<T> values) {
            CF.O(values, "values");

            // Count, not Length, is passed here, so the correction uses the number of values the
            // vector reports as present.
            return KurtosisCorrection(Stats.PopulationKurtosis(values), values.Count);
        }
      #endregion
      #endregion
      #region Moments

        /// <summary>
        /// Calculates the k'th noncentral moment of the values in an array.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">An array of values.</param>
        /// <param name="degree">The degree of the moment.</param>
        /// <returns>The noncentral moment.</returns>
        public static double Moment<T>(this T[] values, int degree) {
            CF.O(values, "values");

            return Stats.Moment(Extreme.Mathematics.Vector.Create(values), degree);
        }
        /// <summary>
        /// Calculates the k'th noncentral moment of the values in a vector.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">A vector.</param>
        /// <param name="degree">The degree of the moment.</param>
        /// <returns>The noncentral moment.</returns>
        public static double Moment<T>(this Extreme.Mathematics.Vector<T> values, int degree) {
            CF.O(values, "values");

            if (values.Length == 0)
                return double.NaN;

            // Degree 1 is handled before the degree check, so it returns the mean directly.
            if (degree == 1)
                return Stats.Mean(values);

            // Degrees other than 1 are validated against the bound 1 only after the empty and
            // degree-1 shortcuts.
            CF.O(degree, 1, "degree");

            // This raises each element to the degree and averages the results. For { 1, 2 } with
            // degree 3, it gives (1 + 8) / 2 = 4.5.
            return Stats.Mean(Extreme.Mathematics.Vector.ElementwisePow(values, degree));
        }
        /// <summary>
        /// Calculates the k'th noncentral moment of the values in an array.
        /// </summary>
        /// <param name="values">An array of numbers.</param>
        /// <param name="degree">The degree of the moment.</param>
        /// <returns>The noncentral moment.</returns>
        public static double Moment(int[] values, int degree) {
            CF.O(values, "values");
            CF.O(degree, 1, "degree");

            if (values.Length == 0)
                return double.NaN;

            switch (degree) {
                case 1:
                    return Stats.Mean(values);
                case 2:
                    // For degree 2 this takes the fast path of the sum of squares over n.
                    // SumOfSquares widens to long, so large ints do not overflow.
                    return Stats.SumOfSquares(values) / values.Length;
                default:
                    double sum = 0.0;
                    for (int i = 0; i < values.Length; i++) {
                        sum += Extreme.Mathematics.Elementary.Pow(values[i], degree);
                    }
                    return sum / values.Length;
            }
        }
        /// <summary>
        /// Calculates the k'th central moment of the values in an array.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">An array of values.</param>
        /// <param name="degree">The degree of the moment.</param>
        /// <returns>The central moment.</returns>
        public static double CentralMoment<T>(this T[] values, int degree) {
            return Stats.CentralMoment(Extreme.Mathematics.Vector.Create(values), degree);
        }
        /// <summary>
        /// Calculates the k'th central moment of the values in a vector.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="values">A vector.</param>
        /// <param name="degree">The degree of the moment.</param>
        /// <returns>The central moment.</returns>
        public static double CentralMoment<T>(this Extreme.Mathematics.Vector<T> values, int degree) {
            CF.O(values, "values");

            if (values.Length == 0)
                return double.NaN;

            switch (degree) {
                case 1:
                    // The first central moment is identically zero, so no pass over the data is
                    // made.
                    return 0.0;
                case 2:
                    // The second central moment uses the population variance, which divides by n.
                    return Stats.PopulationVariance(values);
                default:
                    CF.O(degree, 1, "degree");

                    // For degree 3 and above, deviations from the mean are raised to the degree
                    // and averaged over n.
                    double m= Stats.Mean(values);
                    return Extreme.Mathematics.Vector.ElementwisePow(values.Cast<double>() - m, degree).Mean();
            }
        }
      #endregion

      #region Covariance
        /// <summary>
        /// Calculates the covariance between two variables.
        /// </summary>
        /// <param name="data1">The independent variable.</param>
        /// <param name="data2">The dependent variable.</param>
        /// <returns>The covariance of the two variables.</returns>
        public static double Covariance(this Extreme.Mathematics.Vector<double> data1, Extreme.Mathematics.Vector<double> data2) {
            CF.O(data1, "data1");
            CF.O(data2, "data2");

            if (data1.Length != data2.Length)
                throw new Extreme.Mathematics.DimensionMismatchException(Extreme.Mathematics.DimensionType.Length, "data1", Extreme.Mathematics.DimensionType.Length, "data2");

            return Extreme.DataAnalysis.Aggregators.Covariance.Aggregate(data1, data2);
        }
        /// <summary>
        /// Calculates the covariance of two lists.
        /// </summary>
        /// <param name="values1">A list of values.</param>
        /// <param name="mean1">The mean of the first <paramref name="values1"/> list.</param>
        /// <param name="values2">A list of values.</param>
        /// <param name="mean2">The mean of the second <paramref name="values2"/> list.</param>
        /// <returns>The covariance of the two lists</returns>
        /// <remarks>This function does not check whether the two collections have the same size.</remarks>
        private static double CovarianceWithMeans(System.Collections.Generic.IList<double> values1, double mean1, System.Collections.Generic.IList<double> values2, double mean2) {
            double sum= 0.0;
            int n= 0;

            for (int i= 0; i < values1.Count; i++) {
                double ai= values1[i];
                // A NaN in either list skips that position for both lists, so missing values are
                // discarded pairwise.
                if (Extreme.Mathematics.Elementary.IsNaN(ai)) continue;

                double ci= values2[i];
                if (Extreme.Mathematics.Elementary.IsNaN(ci)) continue;

                sum += (ai - mean1) * (ci - mean2);
                n++;
            }

            // n counts only pairs where both values are present, so the divisor is the pairwise
            // count minus one. The sum divided by one such pair alone would use n - 1 = 0.
            return sum / (n - 1);
        }
        /// <summary>
        /// Calculates the covariance of two lists.
        /// </summary>
        /// <param name="values1">A list of values.</param>
        /// <param name="mean1">The mean of the first <paramref name="values1"/> list.</param>
        /// <param name="values2">A list of values.</param>
        /// <param name="mean2">The mean of the second <paramref name="values2"/> list.</param>
        /// <returns>The covariance of the two lists</returns>
        /// <remarks>This function does not check whether the two collections have the same size.</remarks>
        private static T CovarianceWithMeans<T>(System.Collections.Generic.IList<T> values1, T mean1, System.Collections.Generic.IList<T> values2, T mean2) {
            T sum= Extreme.Mathematics.Operations<T>.Zero;
            int n= 0;

            for (int i= 0; i < values1.Count; i++) {
                T ai= values1[i];
                if (Extreme.Mathematics.Operations<T>.IsNaN(ai)) continue;

                T ci= values2[i];
                if (Extreme.Mathematics.Operations<T>.IsNaN(ci)) continue;

                sum = Extreme.Mathematics.Operations<T>.Add(sum, Extreme.Mathematics.Operations<T>.Multiply(Extreme.Mathematics.Operations<T>.Subtract(ai, mean1), Extreme.Mathematics.Operations<T>.Subtract(ci, mean2)));
                n++;
            }

            // This is the generic form of the same pairwise computation. The divisor is converted
            // to T with FromInt32.
            return Extreme.Mathematics.Operations<T>.Divide(sum, Extreme.Mathematics.Operations<T>.FromInt32(n - 1));
        }
        /// <summary>
        /// Calculates the covariance matrix for a matrix of variables.
        /// </summary>
        /// <typeparam name="T">The value type.</typeparam>
        /// <param name="matrix">A matrix of variables.</param>
        /// <param name="missingValueAction">Specifies what to do if the list contains missing values.</param>
        /// <returns>The covariance matrix.</returns>
        public static Extreme.Mathematics.LinearAlgebra.SymmetricMatrix<T> CovarianceMatrix<T>(this Extreme.Mathematics.Matrix<T> matrix, Extreme.DataAnalysis.MultipleMissingValueAction missingValueAction = Extreme.DataAnalysis.MultipleMissingValueAction.Default) {
            CF.O(matrix, "matrix");

            Extreme.Mathematics.LinearAlgebra.SymmetricMatrix<T> result;
            switch (missingValueAction) {
                case Extreme.DataAnalysis.MultipleMissingValueAction.Ignore:
                    // This accumulates outer products of centered rows into a symmetric matrix and
                    // then divides by RowCount - 1. Missing values are not checked here.
                    result= Extreme.Mathematics.Matrix.CreateSymmetric<T>(matrix.ColumnCount);

                    Extreme.Mathematics.Vector<T> means= ColumnMeans(matrix);
                    // One buffer is reused for every row, to avoid an allocation per row.
                    // SubtractInto overwrites it each time.
                    Extreme.Mathematics.LinearAlgebra.DenseVector<T> buf= Extreme.Mathematics.Vector.Create<T>(means.Length);
                    foreach (Extreme.Mathematics.Vector<T> row in matrix.Rows) {
                        result.AddOuterProduct(Extreme.Mathematics.Vector.SubtractInto(row, means, buf));
                    }

                    result.DivideInPlace(Extreme.Mathematics.Operations<T>.FromInt32(matrix.RowCount - 1));
                    break;
                case Extreme.DataAnalysis.MultipleMissingValueAction.DiscardMinimal: {
                        result= Extreme.Mathematics.Matrix.CreateSymmetric<T>(matrix.ColumnCount);

                        Extreme.Mathematics.LinearAlgebra.DenseVector<T> columnMeans= Extreme.Mathematics.Vector.Create<T>(matrix.ColumnCount);
                        for (int row= 0; row < result.RowCount; row++) {
                            Extreme.Mathematics.Vector<T> vr= matrix.Columns[row];
                            // This column mean is the sum of the values present divided by Count,
                            // so it averages only the values reported as present.
                            T sum= Extreme.Mathematics.Operations<T>.Zero;
                            for (int i= 0; i < vr.Length; i++)
                                if (!vr.IsMissing(i)) sum = Extreme.Mathematics.Operations<T>.Add(sum, vr[i]);
                            columnMeans[row] = Extreme.Mathematics.Operations<T>.Divide(sum, Extreme.Mathematics.Operations<T>.FromInt32(vr.Count));
                            // Only the lower triangle is filled, because the result is symmetric.
                            for (int column= 0; column <= row; column++) {
                                Extreme.Mathematics.Vector<T> vc= (row == column) ? vr : matrix.Columns[column];
                                result[row, column] = CovarianceWithMeans(vr, columnMeans[row], vc, columnMeans[column]);
                            }
                        }
                        break;
                    }
                case Extreme.DataAnalysis.MultipleMissingValueAction.Default:
                    // Rows with any missing value are removed first, and the complete rows are
                    // then handled by the Ignore path.
                    return matrix.RemoveWithMissingValues(Extreme.Mathematics.DimensionType.Row).CovarianceMatrix(Extreme.DataAnalysis.MultipleMissingValueAction.Ignore);
                case Extreme.DataAnalysis.MultipleMissingValueAction.DiscardPairwise:
                    result= Extreme.Mathematics.Matrix.CreateSymmetric<T>(matrix.ColumnCount);

                    for (int i= 0; i < result.RowCount; i++) {
                        Extreme.Mathematics.Vector<T> ri= matrix.Columns[i];
                        for (int j= 0; j <= i; j++) {
                            Extreme.Mathematics.Vector<T> rj= (i != j) ? matrix.Columns[j] : ri;
                            // Each pair of columns goes through the covariance aggregator, which
                            // decides how missing values in that pair are handled.
                            result[i, j] = Extreme.Mathematics.Operations<T>.FromDouble(Extreme.DataAnalysis.Aggregators.Covariance.Aggregate(ri, rj));
                        }
                    }
                    break;
                case Extreme.DataAnalysis.MultipleMissingValueAction.Fail:
                    // Fail if any column contains missing values.
                    foreach (Extreme.Mathematics.Vector<T> av in matrix.Columns) {
                        // Count below Length means the column reports missing entries. Any such
                        // column makes the whole call fail.
                        if (av.Count < av.Length)
                            throw new Extreme.DataAnalysis.MissingValueException();
                    }
                    // Once no missing values are found, the computation is the same as Ignore.
                    goto case Extreme.DataAnalysis.MultipleMissingValueAction.Ignore;
                default:
                    throw new System.ArgumentOutOfRangeException("missingValueAction");
            }

            return result;
        }
        /// <summary>
        /// Calculates the covariance matrix for a list of variables.
        /// </summary>
        /// <param name="variables">A list of variables.</param>
        /// <returns>The covariance matrix.</returns>
        public static Extreme.Mathematics.LinearAlgebra.SymmetricMatrix<double> CovarianceMatrix(this System.Collections.Generic.IList<Extreme.Mathematics.Vector<double>> variables) {
            CF.O(variables, "variables");

            // An empty list gives a 0-by-0 matrix. A single variable gives a 1-by-1 matrix holding
            // its variance.
            if (variables.Count == 0) {
                return Extreme.Mathematics.Matrix.CreateSymmetric<double>(0);
            } else if (variables.Count == 1) {
                if (variables[0] == null)
                    throw new System.ArgumentException(Resources.GetString("notAllNotNull"));

                Extreme.Mathematics.LinearAlgebra.SymmetricMatrix<double> result= Extreme.Mathematics.Matrix.CreateSymmetric<double>(1);
                result[0, 0] = variables[0].Variance();
                return result;
            }

            // All variables must be non-null and have the same length. n is taken from the first
            // variable.
            int n= -1;
            for (int k= 0; k < variables.Count; k++) {
                if (variables[k] == null)
                    throw new System.ArgumentException(Resources.GetString("notAllNotNull"));

                if (k == 0) {
                    n = variables[k].Length;
                } else if (n != variables[k].Length) {
                    throw new System.ArgumentException(Resources.GetString("notAllSameLength"));
                }
            }

            Extreme.Mathematics.Vector<double> means= Extreme.Mathematics.Vector.Create<double>(variables.Count);
            for (int i = 0; i < variables.Count; i++) {
                means.SetValue(variables[i].Mean(), i);
            }

            Extreme.Mathematics.LinearAlgebra.SymmetricMatrix<double> result2= Extreme.Mathematics.Matrix.CreateSymmetric<double>(variables.Count);
            Extreme.Mathematics.LinearAlgebra.DenseVector<double> buf= Extreme.Mathematics.Vector.Create<double>(variables.Count);
            // Each observation i is centered across all variables and added as one outer product.
            for (int i = 0; i < n; i++) {
                for (int j = 0; j < variables.Count; j++) {
                    buf.SetValue(variables[j][i] - means.GetValue(j), j);
                }
                result2.AddOuterProduct(buf);
            }

            // This divides by n - 1 for the sample covariance. With a single observation the
            // divisor is 0.
            result2.DivideInPlace(n - 1);

            return result2;
        }
        /// <summary>
        /// Calculates the autocorrelation of an array of numbers with a specific lag.
        /// </summary>
        /// <param name="values">An array of numbers.</param>
        /// <param name="lag">The lag.</param>
        /// <returns>The unbiased estimator of the autocorrelation of the values with the specified lag.</returns>
        public static double Autocorrelation(double[] values, int lag) {
            CF.O(values, "values");

            // Lag 0 returns 1 without examining the data.
            if (lag == 0)
                return 1.0;

            return Stats.Autocorrelation(Extreme.Mathematics.Vector.Create(values), lag);
        }
        /// <summary>
        /// Calculates the autocorrelation of a vector with a specific lag.
        /// </summary>
        /// <param name="values">A vector.</param>
        /// <param name="lag">The lag.</param>
        /// <returns>The unbiased estimator of the autocorrelation of the values with the specified lag.</returns>
        public static double Autocorrelation(this Extreme.Mathematics.Vector<double> values, int lag) {
            CF.O(values, "values");

            if (lag == 0)
                return 1.0;

            // The sign of the lag is ignored, so lag -2 and lag 2 give the same value.
            lag = System.Math.Abs(lag);
            // At least lag + 1 values are required for one lagged pair to exist.
            if (lag >= values.Length)
                throw new Extreme.Statistics.InsufficientDataException(lag + 1, values.Length);

            double m= values.Mean();
            double p= 0.0;
            for (int n= lag; n < values.Length; n++)
                p+= (values[n] - m) * (values[n - lag] - m);

            // The sum of lagged products is divided by n times the population variance. With lag 1
            // and values { 1, 2, 3 }, p = 0, so the result is 0.
            return p / values.PopulationVariance() / values.Length;
        }
        /// <summary>
        /// Calculates the autocorrelation of an array of numbers with a lag of 1.
        /// </summary>
        /// <param name="values">An array of numbers.</param>
        /// <returns>The unbiased estimator of the autocorrelation of the values with a lag of 1.</returns>
        public static double Autocorrelation(double[] values) {
            CF.O(values, "values");

            return Stats.Autocorrelation(values, 1);
        }
        /// <summary>
        /// Calculates the autocorrelation of a vector with a lag of 1.
        /// </summary>
        /// <param name="values">A vector.</param>
        /// <returns>The unbiased estimator of the autocorrelation of the values with a lag of 1.</returns>
        public static double Autocorrelation(this Extreme.Mathematics.Vector<double> values) {
            return values.Autocorrelation(1);
        }
        /// <summary>
        /// Calculates the correlation between two data sets.
        /// </summary>
        /// <param name="data1">Data set one.</param>
        /// <param name="data2">Data set two.</param>
        /// <returns>The coefficient of correlation between the <paramref name="data1"/> and <paramref name="data2"/> data.</returns>
        /// <exception cref="Extreme.Mathematics.DimensionMismatchException">The data sets do not have the same length.</exception>
        public static double Correlation(double[] data1, double[] data2) {
            CF.O(data1, "data1");
            CF.O(data2, "data2");

            if (data1.Length != data2.Length)
                throw new Extreme.Mathematics.DimensionMismatchException(Extreme.Mathematics.DimensionType.Length, "data1", Extreme.Mathematics.DimensionType.Length, "data2");

            return Extreme.Statistics.Stats.Correlation(Extreme.Mathematics.Vector.Create(data1), Extreme.Mathematics.Vector.Create(data2));
        }
        /// <summary>
        /// Calculates the correlation between two data sets.
        /// </summary>
        /// <param name="data1">Data set one.</param>
        /// <param name="data2">Data set two.</param>
        /// <returns>The coefficient of correlation between the <paramref name="data1"/> and <paramref name="data2"/> data.</returns>
        /// <exception cref="Extreme.Mathematics.DimensionMismatchException">The data sets do not have the same length.</exception>
        public static double Correlation(this Extreme.Mathematics.Vector<double> data1, Extreme.Mathematics.Vector<double> data2) {
            CF.O(data1, "data1");
            CF.O(data2, "data2");

            if (data1.Length != data2.Length)
                throw new Extreme.Mathematics.DimensionMismatchException(Extreme.Mathematics.DimensionType.Length, "data1", Extreme.Mathematics.DimensionType.Length, "data2");

            double sum1 = 0.0;
            double sum2 = 0.0;
            double sum11 = 0.0;
            double sum22 = 0.0;
            double sum12 = 0.0;

            for (int i = 0; i < data1.Length; i++) {
                double v1 = data1[i];
                double v2 = data2[i];

                sum1 += v1;
                sum2 += v2;
                sum11 += v1 * v1;
                sum22 += v2 * v2;
                sum12 += v1 * v2;
            }

            int n = data1.Length;
            // This is a one-pass Pearson formula built from raw sums. If either variable is
            // constant, the denominator is zero and the result is NaN or infinite.
            return (sum12 - sum1 * sum2 / n) / System.Math.Sqrt((sum11 - sum1 * sum1 / n) * (sum22 - sum2 * sum2 / n));
        }
        /// <summary>
        /// Nearest correlation matrix by weighted projections onto a convex set.
        /// </summary>
        /// <param name="matrix">The matrix (must be symmetric).</param>
        /// <param name="tolerance">A tolerance that is used to stop the convergence iterations.</param>
        /// <param name="maxIterations">The maximum number of iterations that are performed.</param>
        /// <returns>The nearest matrix (or the matrix itself if it is already positive semidefinite).</returns>
        private static Extreme.Mathematics.LinearAlgebra.SymmetricMatrix<double> AlternatingProjections(Extreme.Mathematics.LinearAlgebra.SymmetricMatrix<double> matrix, double tolerance, int maxIterations) {
            // The tolerance is relative. It is scaled by the dimension and by the Frobenius norm
            // of the input, so the same argument works for matrices of any size or magnitude.
            tolerance *= matrix.RowCount * matrix.FrobeniusNorm();

            Extreme.Mathematics.LinearAlgebra.SymmetricMatrix<double> p= matrix;
            // q holds the correction carried from one projection to the next. It starts as the
            // zero matrix, so the first pass projects the input itself.
            Extreme.Mathematics.LinearAlgebra.SymmetricMatrix<double> q= Extreme.Mathematics.Matrix.CreateSymmetric<double>(matrix.RowCount);
            int count= 1;
            // The norm starts at MaxValue so the loop body always runs at least once.
            double norm= double.MaxValue;
            while (norm > tolerance) {
                // The previous iterate is kept so that convergence can be measured as the change
                // between successive iterates.
                Extreme.Mathematics.LinearAlgebra.SymmetricMatrix<double> qp = p;

                // The correction is subtracted before the semidefinite projection. The new
                // correction is then taken as the difference between the projected and unprojected
                // matrices.
                Extreme.Mathematics.LinearAlgebra.SymmetricMatrix<double> r= Extreme.Mathematics.Matrix.ExtractSymmetric(p - q, p.RowCount, 0, 0, p.MatrixTriangle);
                p = ProjectToPositiveSemidefinite(r);
                q =Extreme.Mathematics.Matrix.ExtractSymmetric(p - r, p.RowCount, 0, 0, p.MatrixTriangle);
                // This step projects onto the unit-diagonal set. It is done after the semidefinite
                // projection, so the returned matrix always has a unit diagonal, but it may be
                // only approximately semidefinite.
                p.GetDiagonal().SetValue(1);

                norm = (p - qp).FrobeniusNorm();

                count++;
                // Because count starts at 1 and is incremented before this test, at most
                // maxIterations passes are made even if the tolerance is never reached.
                if (count > maxIterations)
                    break;
            }

            return p;
        }
        /// <summary>
        /// Projects a symmetric matrix onto the set of positive semidefinite matrices.
        /// </summary>
        /// <param name="matrix">The matrix (must be symmetric).</param>
        /// <returns>The nearest matrix (or the matrix itself if it is already positive semidefinite).</returns>
        private static Extreme.Mathematics.LinearAlgebra.SymmetricMatrix<T> ProjectToPositiveSemidefinite<T>(Extreme.Mathematics.LinearAlgebra.SymmetricMatrix<T> matrix) {
            Extreme.Mathematics.LinearAlgebra.EigenvalueDecomposition<T> eigen= matrix.GetEigenvalueDecomposition();
            // A matrix whose smallest eigenvalue is already non-negative is returned as the same
            // instance, not as a copy.
            if (Extreme.Mathematics.Operations<T>.GreaterThanOrEqual(eigen.Eigenvalues.Min(), Extreme.Mathematics.Operations<T>.Zero))
                return matrix;

            // Negative eigenvalues are clipped to zero before the square root is taken. The square
            // roots scale the eigenvector columns, so the outer product V*V^T rebuilds Q * max(0,
            // lambda) * Q^T.
            Extreme.Mathematics.Vector<T> eigenvalues= Extreme.Mathematics.Vector.Sqrt(Extreme.Mathematics.Vector.Max(Extreme.Mathematics.Operations<T>.Zero, eigen.Eigenvalues));
            return Extreme.Mathematics.LinearAlgebra.SymmetricMatrix<T>.FromOuterProduct(eigen.Eigenvectors.ToDenseMatrix().ScaleColumnsInPlace(eigenvalues), Extreme.Mathematics.MatrixOperationSide.Right);
        }
        /// <summary>
        /// Returns a positive semidefine correlation matrix with the shortest distance (weighted norm) from the specified matrix.
        /// </summary>
        /// <param name="matrix">A symmetric matrix.</param>
        /// <returns>The correlation matrix that is nearest (in the weighted matrix norm sense) to the specified matrix.</returns>
        /// <remarks>The returned matrix is a correlation matrix (symmetric with all rows have a norm of 1) if the specified
        /// matrix is a correlation matrix but not positive semidefinite.</remarks>
        private static Extreme.Mathematics.LinearAlgebra.SymmetricMatrix<T> NearestCorrelationMatrixExact<T>(Extreme.Mathematics.LinearAlgebra.SymmetricMatrix<T> matrix) {
            Extreme.Mathematics.LinearAlgebra.EigenvalueDecomposition<T> eigen= matrix.GetEigenvalueDecomposition();
            if (Extreme.Mathematics.Operations<T>.GreaterThanOrEqual(eigen.Eigenvalues.Min(), Extreme.Mathematics.Operations<T>.Zero))
                return matrix;

            // This uses the same clipping and square root as the semidefinite projection. For
            // eigenvalues { 4, -1 }, the scale factors are { 2, 0 }.
            Extreme.Mathematics.Vector<T> eigenvalues= Extreme.Mathematics.Vector.Sqrt(Extreme.Mathematics.Vector.Max(Extreme.Mathematics.Operations<T>.Zero, eigen.Eigenvalues));

            Extreme.Mathematics.Matrix<T> Q= eigen.Eigenvectors;
            // Each row of Q is weighted by the reciprocal of its eigenvalue-weighted norm (the weights
            // are the clipped eigenvalues, the squares of the scale factors). Without this, the outer
            // product would not have unit diagonal entries.
            Extreme.Mathematics.Vector<T> clipped= Extreme.Mathematics.Vector.Max(Extreme.Mathematics.Operations<T>.Zero, eigen.Eigenvalues);
            Extreme.Mathematics.LinearAlgebra.DenseVector<T> weights= Q.ReduceRows(row => Extreme.Mathematics.Operations<T>.Reciprocal(row.WeightedNorm(clipped)));
            Extreme.Mathematics.LinearAlgebra.SymmetricMatrix<T> result= Extreme.Mathematics.LinearAlgebra.SymmetricMatrix<T>.FromOuterProduct(Q.ToDenseMatrix().ScaleColumnsInPlace(eigenvalues).ScaleRowsInPlace(weights), Extreme.Mathematics.MatrixOperationSide.Right);

            // This multiplier is proportional to the dimension times the element type's epsilon.
            // It is used to shrink the off-diagonal values slightly relative to the diagonal.
            T toleranceMultiplier= Extreme.Mathematics.Operations<T>.Multiply(Extreme.Mathematics.Operations<T>.FromInt32(result.RowCount), Extreme.Mathematics.Operations<T>.Epsilon);

            // Everything is scaled by (1 - m) and then the diagonal by (1 + m), so the diagonal
            // ends up near 1 - m^2 while the other entries are reduced by the factor (1 - m).
            Extreme.Mathematics.Matrix<T> subtracted= result.MultiplyInPlace(Extreme.Mathematics.Operations<T>.Subtract(Extreme.Mathematics.Operations<T>.One, toleranceMultiplier));
            Extreme.Mathematics.Vector<T> diagonal= result.GetDiagonal().MultiplyInPlace(Extreme.Mathematics.Operations<T>.Add(Extreme.Mathematics.Operations<T>.One, toleranceMultiplier)) ;

            return result;
        }
        /// <summary>
        /// Returns the nearest (in a weighed sense) correlation matrix of a specified matrix using a specified algorithm.
        /// </summary>
        /// <param name="matrix">The matrix for which to find the nearest correlation matrix.</param>
        /// <param name="algorithm">The alorithm to use.</param>
        /// <returns>The nearest correlation matrix.</returns>
        public static Extreme.Mathematics.LinearAlgebra.SymmetricMatrix<double> NearestCorrelationMatrix(Extreme.Mathematics.LinearAlgebra.SymmetricMatrix<double> matrix, Extreme.Statistics.NearestCorrelationMatrixAlgorithm algorithm) {
            return Stats.NearestCorrelationMatrix(matrix, algorithm, 1e-10, 100);
        }
        /// <summary>
        /// Returns the nearest (in a weighed sense) correlation matrix of a specified matrix using a specified algorithm.
        /// </summary>
        /// <param name="matrix">The matrix for which to find the nearest correlation matrix.</param>
        /// <param name="algorithm">The alorithm to use.</param>
        /// <param name="tolerance">The convergence tolerance (for the AlternatingProjections algorithm only).</param>
        /// <param name="maxIterations">The maximum number of iterations (for the AlternatingProjections algorithm only).</param>
        /// <returns>The nearest correlation matrix.</returns>
        public static Extreme.Mathematics.LinearAlgebra.SymmetricMatrix<double> NearestCorrelationMatrix(Extreme.Mathematics.LinearAlgebra.SymmetricMatrix<double> matrix, Extreme.Statistics.NearestCorrelationMatrixAlgorithm algorithm, double tolerance, int maxIterations) {
            switch (algorithm) {
                case NearestCorrelationMatrixAlgorithm.Exact:
                    return NearestCorrelationMatrixExact(matrix);
                case NearestCorrelationMatrixAlgorithm.AlternatingProjections:
                    return AlternatingProjections(matrix, tolerance, maxIterations);
                default:
                    throw new System.ArgumentOutOfRangeException("algorithm");
            }
        }
        /// <summary>
        /// Returns the eigenvalue-based positive semidefinite matrix that is nearest to a specified symmetric matrix.
        /// </summary>
        /// <param name="matrix">A symmetric matrix.</param>
        /// <returns>The matrix that is nearest (in the weighted matrix norm sense) to the specified matrix.</returns>
        /// <remarks>The returned matrix is not necessarily a correlation matrix if the specified matrix is a correlation matrix but
        /// not positive semidefinite.</remarks>
        public static Extreme.Mathematics.LinearAlgebra.SymmetricMatrix<double> NearestCorrelationMatrix(Extreme.Mathematics.LinearAlgebra.SymmetricMatrix<double> matrix) {
            // This overload uses the same eigenvalue-reweighting as the exact algorithm,
            // specialized to double. Its early return also hands back the input instance.
            Extreme.Mathematics.LinearAlgebra.EigenvalueDecomposition<double> eigen= matrix.GetEigenvalueDecomposition();
            if (eigen.Eigenvalues.Min() >= 0.0)
                return matrix;

            Extreme.Mathematics.Vector<double> eigenvalues= Extreme.Mathematics.Vector.Sqrt(Extreme.Mathematics.Vector.Max(0.0, eigen.Eigenvalues));

            Extreme.Mathematics.Matrix<double> Q= eigen.Eigenvectors;
            // A row of Q with zero weighted norm gives an infinite weight here.
            Extreme.Mathematics.Vector<double> clipped= Extreme.Mathematics.Vector.Max(0.0, eigen.Eigenvalues);
            Extreme.Mathematics.LinearAlgebra.DenseVector<double> weights= Q.ReduceRows(row => 1.0 / row.WeightedNorm(clipped));
            Extreme.Mathematics.LinearAlgebra.SymmetricMatrix<double> result= Extreme.Mathematics.LinearAlgebra.SymmetricMatrix<double>.FromOuterProduct(Q.ToDenseMatrix().ScaleColumnsInPlace(eigenvalues).ScaleRowsInPlace(weights), Extreme.Mathematics.MatrixOperationSide.Right);

            // This is the double counterpart of the generic toleranceMultiplier step. Both
            // multiplications act on result in place.
            Extreme.Mathematics.Matrix<double> subtracted= result.MultiplyInPlace(1.0 - result.RowCount * 2.220446049250313e-16);
            Extreme.Mathematics.Vector<double> diagonal= result.GetDiagonal().MultiplyInPlace(1.0 + result.RowCount * 2.220446049250313e-16);

            return result;
        }
        /// <summary>
        /// Calculates the correlation matrix of a matrix of variables.
        /// </summary>
        /// <typeparam name="T">The element type.</typeparam>
        /// <param name="matrix">A matrix of variables.</param>
        /// <returns>The correlation matrix of the variables.</returns>
        public static Extreme.Mathematics.LinearAlgebra.SymmetricMatrix<T> CorrelationMatrix<T>(Extreme.Mathematics.Matrix<T> matrix) {
            CF.O(matrix, "matrix");

            Extreme.Mathematics.LinearAlgebra.SymmetricMatrix<T> corr= matrix.CovarianceMatrix();
            // The diagonal holds the variances, and their square roots are the standard deviations
            // used to rescale each row and column.
            Extreme.Mathematics.Vector<T> diag= Extreme.Mathematics.Vector.Sqrt(corr.GetDiagonal());
            // Dividing row i and column j by their standard deviations turns each covariance into
            // a correlation. The diagonal becomes 1.
            corr.UnscaleRowsAndColumnsInPlace(diag);
            return corr;
        }
        /// <summary>
        /// Calculates the correlation matrix of a list of variables.
        /// </summary>
        /// <param name="variables">A list of variables.</param>
        /// <returns>The correlation matrix of the variables.</returns>
        public static Extreme.Mathematics.LinearAlgebra.SymmetricMatrix<double> CorrelationMatrix(System.Collections.Generic.IList<Extreme.Mathematics.Vector<double>> variables) {
            CF.O(variables, "variables");

            Extreme.Mathematics.LinearAlgebra.SymmetricMatrix<double> result= variables.CovarianceMatrix();

            // The standard deviations are taken from the diagonal of the covariance matrix, as in
            // the generic overload.
            Extreme.Mathematics.Vector<double> diag= Extreme.Mathematics.Vector.Sqrt(result.GetDiagonal());
            result.UnscaleRowsAndColumnsInPlace(diag);

            return result;
        }
        /// <summary>
        /// Calculates the rank correlation coefficient (Spearman's rho) between two data sets.
        /// </summary>
        /// <param name="data1">Data set one.</param>
        /// <param name="data2">Data set two.</param>
        /// <returns>The coefficient of correlation between the <paramref name="data1"/> and <paramref name="data2"/> data.</returns>
        /// <exception cref="Extreme.Mathematics.DimensionMismatchException">The data sets do not have the same length.</exception>
        public static double RankCorrelation(double[] data1, double[] data2) {
            CF.O(data1, "data1");
            CF.O(data2, "data2");

            if (data1.Length != data2.Length)
                throw new Extreme.Mathematics.DimensionMismatchException(Extreme.Mathematics.DimensionType.Length, "data1", Extreme.Mathematics.DimensionType.Length, "data2");

            // Calculate ranks
            double[] r1 = Stats.Ranks(data1);
            double[] r2 = Stats.Ranks(data2);

            double sum = 0.0;
            for (int i = 0; i < r1.Length; i++) {
                double temp = (r1[i] - r2[i]);
                sum += (temp * temp);
            }

            int n = r1.Length;
            // This is the rank-difference formula 1 - 6 * sum(d^2) / (n(n^2 - 1)). It assumes that
            // tied ranks are averages. For identical rankings the sum is 0 and the result is 1.
            return 1.0 - ((6.0 * sum) / n) / (n * (double) n - 1);
        }
        /// <summary>
        /// Calculates the rank correlation coefficient (Spearman's rho) between two data sets.
        /// </summary>
        /// <param name="data1">Data set one.</param>
        /// <param name="data2">Data set two.</param>
        /// <returns>The coefficient of correlation between the <paramref name="data1"/> and <paramref name="data2"/> data.</returns>
        /// <exception cref="Extreme.Mathematics.DimensionMismatchException">The data sets do not have the same length.</exception>
        public static double RankCorrelation(this Extreme.Mathematics.Vector<double> data1, Extreme.Mathematics.Vector<double> data2) {
            CF.O(data1, "data1");
            CF.O(data2, "data2");

            if (data1.Length != data2.Length)
                throw new Extreme.Mathematics.DimensionMismatchException(Extreme.Mathematics.DimensionType.Length, "data1", Extreme.Mathematics.DimensionType.Length, "data2");

            // The Pearson correlation of the average-tie ranks is used, which stays exact when
            // ties are present.
            return Extreme.Statistics.Stats.Correlation(data1.Ranks(), data2.Ranks(Extreme.DataAnalysis.RankTiebreaker.Average, 0));
        }
        /// <summary>
        /// Calculates Kendall's tau correlation coefficient.
        /// </summary>
        /// <param name="data1">The first list of values.</param>
        /// <param name="data2">The second list of valuens.</param>
        /// <returns>Kendall's tau correlation coefficient.</returns>
        public static double KendallTau<T>(System.Collections.Generic.IList<T> data1, System.Collections.Generic.IList<T> data2) where T : System.IComparable<T> {
            CF.O(data1, "data1");
            CF.O(data2, "data2");

            int n = data1.Count;
            if (n != data2.Count)
                throw new Extreme.Mathematics.DimensionMismatchException(Extreme.Mathematics.DimensionType.Length, "data1", Extreme.Mathematics.DimensionType.Length, "data2");

            // Below this size the pair counts cannot overflow, so the counting is left to
            // KendallTauCore, which keeps them in int. Larger inputs take the long-counter path
            // below. Both paths follow the same counting rules.
            if (n < 46300)// 46300 * 46299 < 0x7FFFFFFF
                return KendallTauCore(data1, data2);

            long n0 = 0;
            long n1 = 0;
            long n2 = 0;
            for (int i = 0; i < data1.Count; i++) {
                T a1 = data1[i];
                T a2 = data2[i];

                for (int j = i + 1; j < data1.Count; j++) {
                    T b1 = data1[j];

                    // dir1 and dir2 are the orderings of pair (i, j) in each list. A pair counts
                    // as concordant when both orderings agree in sign and discordant when they
                    // differ.
                    int dir1 = a1.CompareTo(b1);
                    int dir2 = a2.CompareTo(data2[j]);

                    // A tie in data1 adds to n1. A tie in data2 adds to n2. A pair tied in both
                    // lists adds to both. Tied pairs never change n0.
                    if (dir1 == 0) {
                        ++n1;
                        if (dir2 == 0) {
                            ++n2;
                        }

                    } else if (dir2 == 0) {
                        ++n2;

                    } else if (dir1 * dir2 < 0) {
                        --n0;

                    } else {
                        ++n0;

                    }
                }
            }

            // The product is computed in long before dividing by 2. For n = 50000 that gives
            // 1249975000 pairs, which int arithmetic cannot represent before the division.
            double npairs = (long) n * (n - 1) / 2;
            // The tie counts are subtracted from the total pair count in each factor. If every
            // pair is tied in one list, the denominator is zero and the result is NaN or infinite.
            return n0 / System.Math.Sqrt((npairs - n1) * (npairs - n2));
        }

        /// <summary>
        /// Calculates Kendall's tau correlation coefficient for lists whose pair count fits in an integer.
        /// </summary>
        /// <param name="data1">The first list of values.</param>
        /// <param name="data2">The second list of values.</param>
        /// <returns>Kendall's tau correlation coefficient.</returns>
        private static double KendallTauCore<T>(System.Collections.Generic.IList<T> data1, System.Collections.Generic.IList<T> data2) where T : System.IComparable<T> {
            int n1= 0;
            int n2= 0;
            int n0= 0;

            int n= data1.Count;
            for (int i= 0; i < n; i++) {
                T a1= data1[i];
                T a2= data2[i];

                for (int j= i + 1; j < n; j++) {
                    int dir1= a1.CompareTo(data1[j]);
                    int dir2= a2.CompareTo(data2[j]);

                    if (dir1 == 0) {
                        ++n1;
                        if (dir2 == 0) {
                            ++n2;
                        }

                    } else if (dir2 == 0) {
                        ++n2;

                    } else if (dir1 * dir2 < 0) {
                        --n0;

                    } else {
                        ++n0;

                    }
                }
            }

            // n * (n - 1) stays in int range only because the caller limits n to below 46300. The
            // integer division is exact because the product is always even.
            double npairs= (n * (n - 1)) / 2;
            // This uses the same tie-corrected denominator as KendallTau. With n = 4, no ties and
            // all pairs concordant, the result is 6 / sqrt(6 * 6) = 1.
            return n0 / System.Math.Sqrt((npairs - n1) * (npairs - n2));
        }
        /// <summary>
        /// Returns the ranks for a set of values.
        /// </summary>
        /// <param name="values">An array of values.</param>
        /// <returns>The rank of each value in the values array. Elements with the same value in the input array are assigned the average value.</returns>
        public static double[] Ranks(double[] values) {
            return Ranks(values, Extreme.DataAnalysis.RankTiebreaker.Average, 0.0);
        }
        /// <summary>
        /// Returns the ranks for a set of values.
        /// </summary>
        /// <param name="values">An array of values.</param>
        /// <param name="tiebreaker">The method used to break ties, i.e., to which rank equal elements are assigned.</param>
        /// <param name="tolerance">The maximum separation between two values that are considered equal.</param>
        /// <returns>The rank of each value in the values array.</returns>
        public static double[] Ranks(double[] values, Extreme.DataAnalysis.RankTiebreaker tiebreaker, double tolerance) {
            CF.O(values, "values");

            if (values.Length == 0)
                return new double[0];

            if (values.Length == 1)
                return new double[] { Extreme.Mathematics.Elementary.IsNaN(values[0]) ? double.NaN : 1 };

            // The input is cloned before ranking, so the ranking step does not reorder the
            // caller's array.
            values = (double[]) values.Clone();
            double epsilon;
            double[] results= BU.O(values, tiebreaker, tolerance, out epsilon);
            return results;
        }
        /// <summary>
        /// Returns the ranks for a set of dates.
        /// </summary>
        /// <param name="values">An array of values.</param>
        /// <returns>The rank of each values in the values array. Elements with the same value in the input array are assigned the average value.</returns>
        public static double[] Ranks(System.DateTime[] values) {
            return Ranks(values, Extreme.DataAnalysis.RankTiebreaker.Average, System.TimeSpan.Zero);
        }
        /// <summary>
        /// Returns the absolute value of a timespan.
        /// </summary>
        /// <param name="value">A timespan.</param>
        /// <returns>The absolute value of the timespan.</returns>
        private static System.TimeSpan Absolute(this System.TimeSpan value) {
            // Negation of a negative TimeSpan is used for the absolute value. TimeSpan.MinValue
            // has no positive counterpart.
            if (value.Ticks >= 0)
                return value;
            return -value;
        }

        /// <summary>
        /// Returns the ranks for a set of dates.
        /// </summary>
        /// <param name="values">An array of values.</param>
        /// <param name="tiebreaker">The method used to break ties, i.e., to which rank equal elements are assigned.</param>
        /// <param name="tolerance">The maximum separation between two values that are considered equal.</param>
        /// <returns>The rank of each values in the values array. Dates that are "equal" are assigned
        /// the rank specified by the method argument.</returns>
        public static double[] Ranks(System.DateTime[] values, Extreme.DataAnalysis.RankTiebreaker tiebreaker, System.TimeSpan tolerance) {
            CF.O(values, "values");

            if (values.Length == 0)
                return new double[0];

            if (values.Length == 1)
                return new double[] { 1 };

            values = (System.DateTime[]) values.Clone();

            double epsilon;
            // Dates are grouped with the tolerance comparison passed here instead of a numeric
            // tolerance.
            return BU.O(values, tiebreaker, (d1, d2) => d1 - d2 <= tolerance, out epsilon);
        }
        /// <summary>
        /// Returns the ranks for a set of values.
        /// </summary>
        /// <param name="values">A vector of values.</param>
        /// <returns>A vector whose i'th element indicates the rank of the i'th value in the values vector ranked from 1 to the number of elements. Elements with the same value in the input array are assigned the average value.</returns>
        public static Extreme.Mathematics.Vector<double> Ranks(this Extreme.Mathematics.Vector<double> values) {
            return values.Ranks(Extreme.DataAnalysis.RankTiebreaker.Average, 0);
        }
        /// <summary>
        /// Returns the ranks for a set of values.
        /// </summary>
        /// <param name="values">A vector of values.</param>
        /// <param name="tiebreaker">The method used to break ties, i.e., to which rank equal elements are assigned.</param>
        /// <param name="tolerance">The maximum separation between two values that are considered equal.</param>
        /// <returns>The rank of each value in the values vector ranked from 1 to the number of elements.</returns>
        public static Extreme.Mathematics.Vector<double> Ranks(this Extreme.Mathematics.Vector<double> values, Extreme.DataAnalysis.RankTiebreaker tiebreaker, double tolerance) {
            CF.O(values, "values");

            if (values.Length == 0)
                return Extreme.Mathematics.Vector.Create(new double[0]);

            if (values.Length == 1)
                return Extreme.Mathematics.Vector.Create(new double[] { Extreme.Mathematics.Elementary.IsNaN(values[0]) ? double.NaN : 1 });

            double epsilon;
            double[] results= BU.O(values.ToArray(), tiebreaker, tolerance, out epsilon);

            return Extreme.Mathematics.ArrayMath.AsVector(results, Extreme.Mathematics.ArrayMutability.Immutable);
        }
        /// <summary>
        /// Returns the Blom approximation scores for a collection of ranks.
        /// </summary>
        /// <param name="ranks">The ranks.</param>
        /// <returns>The scores.</returns>
        /// <remarks>
        /// This function is a near-unbiased approximation of the expected value of the order statistics
        /// <c>E(X_i) = approx (X_(N+1) + (3/8))/(N + (1/4))</c>
        /// </remarks>
        public static Extreme.Mathematics.Vector<double> BlomScores(System.Collections.Generic.IList<double> ranks) {
            CF.O(ranks, "ranks");

            double[] results = new double[ranks.Count];
            // The Blom position is (r - 3/8) / (N + 1/4). For N = 4 and rank 1, this gives 0.625 /
            // 4.25 ≈ 0.147, before the inverse normal is applied.
            double q = 1 / (ranks.Count + 0.25);

            for (int i = 0; i < results.Length; i++) {
                double r = q * (ranks[i] - 0.375);
                // Each rank is mapped to a probability strictly inside (0, 1) for ranks from 1 to
                // N, so the inverse normal stays finite.
                results[i] = Extreme.Statistics.Distributions.NormalDistribution.Standard.InverseDistributionFunction(r);
            }

            return Extreme.Mathematics.Vector.Create(results, true, Extreme.Mathematics.ArrayMutability.MutableStructure).WithName<string>("Blom scores");
        }
        /// <summary>
        /// Returns the Tukey approximation scores for a collection of ranks.
        /// </summary>
        /// <param name="ranks">The ranks.</param>
        /// <returns>The scores.</returns>
        /// <remarks>
        /// This function is a near-unbiased approximation of the expected value of the order statistics
        /// <c>E(X_i) = approx (X_(N+1) + (1/3))/(N + (1/3))</c>
        /// </remarks>
        public static Extreme.Mathematics.Vector<double> TukeyScores(System.Collections.Generic.IList<double> ranks) {
            CF.O(ranks, "ranks");

            double[] results = new double[ranks.Count];
            double p= 1.0 / 3.0;
            // The Tukey position is (r - 1/3) / (N + 1/3). For N = 2 and rank 2, this gives (5/3)
            // / (7/3) ≈ 0.714.
            double q= 1.0 / (ranks.Count + p);

            for (int i = 0; i < results.Length; i++) {
                double r = q * (ranks[i] - p);
                results[i] = Extreme.Statistics.Distributions.NormalDistribution.Standard.InverseDistributionFunction(r);
            }

            return Extreme.Mathematics.Vector.Create(results, true, Extreme.Mathematics.ArrayMutability.MutableStructure).WithName<string>("Tukey scores");
        }
        /// <summary>
        /// Returns the Van der Waerden approximation scores for a collection of ranks.
        /// </summary>
        /// <param name="ranks">The ranks.</param>
        /// <returns>A vector scores.</returns>
        /// <remarks>
        /// This function is a near-unbiased approximation of the expected value of the order statistics
        /// <c>E(X_i) = approx X_(N+1)/(N + 1)</c>
        /// </remarks>
        public static Extreme.Mathematics.Vector<double> VanDerWaerdenScores(System.Collections.Generic.IList<double> ranks) {
            CF.O(ranks, "ranks");

            double[] results = new double[ranks.Count];
            // The Van der Waerden position is r / (N + 1). For N = 3 and rank 2, it is 0.5, which
            // maps to a score of 0.
            double q = 1.0 / (ranks.Count + 1);

            for (int i = 0; i < results.Length; i++) {
                double r= q * ranks[i];
                results[i] = Extreme.Statistics.Distributions.NormalDistribution.Standard.InverseDistributionFunction(r);
            }

            return Extreme.Mathematics.Vector.Create(results, true, Extreme.Mathematics.ArrayMutability.MutableStructure).WithName<string>("Van der Waerden scores");
        }
        /// <summary>
        /// Returns the Blom approximation scores for a collection of ranks.
        /// </summary>
        /// <param name="ranks">The ranks.</param>
        /// <returns>A vector of scores.</returns>
        public static Extreme.Mathematics.Vector<double> BlomScores(System.Collections.Generic.IList<int> ranks) {
            CF.O(ranks, "ranks");

            double[] results = new double[ranks.Count];
            double p= 3.0 / 8.0;
            // This int overload uses the same Blom constants as the double overload.
            double q= 1.0 / (ranks.Count + 0.25);

            for (int i = 0; i < results.Length; i++) {
                double r= q * (ranks[i] - p);
                results[i] = Extreme.Statistics.Distributions.NormalDistribution.Standard.InverseDistributionFunction(r);
            }

            return Extreme.Mathematics.Vector.Create(results, true, Extreme.Mathematics.ArrayMutability.MutableStructure).WithName<string>("Blom scores");
        }
        /// <summary>
        /// Returns the Tukey approximation scores for a collection of ranks.
        /// </summary>
        /// <param name="ranks">The ranks.</param>
        /// <returns>The scores.</returns>
        public static Extreme.Mathematics.Vector<double> TukeyScores(System.Collections.Generic.IList<int> ranks) {
            CF.O(ranks, "ranks");

            double[] results = new double[ranks.Count];
            double p= 1.0 / 3.0;
            double q= 1.0 / (ranks.Count + p);

            for (int i = 0; i < results.Length; i++) {
                double r= q * (ranks[i] - p);
                results[i] = Extreme.Statistics.Distributions.NormalDistribution.Standard.InverseDistributionFunction(r);
            }

            return Extreme.Mathematics.Vector.Create(results, true, Extreme.Mathematics.ArrayMutability.MutableStructure).WithName<string>("Tukey scores");
        }
        /// <summary>
        /// Returns the Van der Waerden approximation scores for a collection of ranks.
        /// </summary>
        /// <param name="ranks">The ranks.</param>
        /// <returns>The scores.</returns>
        public static Extreme.Mathematics.Vector<double> VanDerWaerdenScores(System.Collections.Generic.IList<int> ranks) {
            CF.O(ranks, "ranks");

            double[] results = new double[ranks.Count];
            double q= 1.0 / (ranks.Count + 1);

            for (int i = 0; i < results.Length; i++) {
                double r= q * ranks[i];
                results[i] = Extreme.Statistics.Distributions.NormalDistribution.Standard.InverseDistributionFunction(r);
            }

            return Extreme.Mathematics.Vector.Create(results, true, Extreme.Mathematics.ArrayMutability.MutableStructure).WithName<string>("Van der Waerden scores");
        }
        #endregion

      #region Processing Data
        /// <summary>
        /// Determines whether two numbers are identical or both Not-a-Number.
        /// </summary>
        /// <param name="a">A number.</param>
        /// <param name="b">Another number.</param>
        /// <returns><see langword="true"/> if (a == b) || (double.IsNaN(a) &amp;&amp; double.IsNaN(b)); otherwise, <see langword="false"/>.</returns>
        private static bool IsSameOrBothNaN(double a, double b) {
            // NaN never compares equal to itself, so a NaN missing-value marker is matched
            // explicitly.
            return Extreme.Mathematics.Elementary.IsNaN(a) && Extreme.Mathematics.Elementary.IsNaN(b) ? true : (b == a);
        }
        /// <summary>
        /// Processes an array of data to deal with missing values.
        /// </summary>
        /// <param name="values">An array of numbers.</param>
        /// <param name="missingValue">A number that represents a missing value.</param>
        /// <param name="action">The action to be taken to process missing values: ignore, replace by previous, replace by next value,
        ///	replace by a specified value, or fail with an exception.</param>
        /// <param name="replacementValue">The replacement value, used if the <paramref name="action"/> argument
        ///	is <see cref="F:Extreme.DataAnalysis.MissingValueAction.ReplaceWithValue"/>.</param>
        /// <returns>The array with missing values processed.</returns>
        public static double[] ProcessMissingValues(double[] values, double missingValue, Extreme.DataAnalysis.MissingValueAction action, double replacementValue) {
            CF.O(values, "values");


            // All actions except Default write into the caller's array and return it. Only Default
            // may return a new, shorter array.
            double[] newValues= values;
            switch (action) {
                case Extreme.DataAnalysis.MissingValueAction.ReplaceWithValue: // Replace with replacement value
                    for (int i= 0; i < values.Length; i++) {
                        if (IsSameOrBothNaN(values[i], missingValue))
                            values[i] = replacementValue;
                    }
                    break;
                case Extreme.DataAnalysis.MissingValueAction.Fail: // Throw exception
                    for (int i= 0; i < values.Length; i++) {
                        if (IsSameOrBothNaN(values[i], missingValue))
                            throw new Extreme.DataAnalysis.MissingValueException();
                    }
                    break;
                case Extreme.DataAnalysis.MissingValueAction.ReplaceWithPrevious: // Replace with previous non-missing value
                    // Leading missing values with no previous value take replacementValue.
                    double x2= replacementValue;
                    for (int i= 0; i < values.Length; i++) {
                        double xi= values[i];
                        if (IsSameOrBothNaN(xi, missingValue)) {
                            values[i] = x2;
                        } else {
                            x2 = xi;
                        }
                    }
                    break;
                case Extreme.DataAnalysis.MissingValueAction.ReplaceWithNext: // Replace with next non-missing value
                    // Trailing missing values with no following value take replacementValue. The
                    // scan runs backward so that each value takes the nearest later one.
                    double x1= replacementValue;
                    for (int i= values.Length - 1; i >= 0; i--) {
                        double xi= values[i];
                        if (IsSameOrBothNaN(xi, missingValue)) {
                            values[i] = x1;
                        } else {
                            x1 = xi;
                        }
                    }
                    break;
                case Extreme.DataAnalysis.MissingValueAction.Default: // Remove
                    int count= 0;
                    for (int i= 0; i < values.Length; i++) {
                        if (IsSameOrBothNaN(values[i], missingValue))
                            count++;
                    }
                    newValues = new double[values.Length - count];
                    count = 0;
                    for (int i= 0; i < values.Length; i++) {
                        double xi= values[i];
                        if (!IsSameOrBothNaN(xi, missingValue))
                            newValues[count++] = xi;
                    }
                    break;
                case Extreme.DataAnalysis.MissingValueAction.Ignore: // Keep missing values
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException("action");
            }

            return newValues;
        }
        /// <summary>
        /// Processes an array of data to deal with missing values.
        /// </summary>
        /// <param name="values">An array of numbers.</param>
        /// <param name="action">The action to be taken to process missing values: ignore, replace by previous, replace by next value,
        ///	replace by a specified value, or fail with an exception.</param>
        /// <param name="replacementValue">The replacement value, used if the <paramref name="action"/> argument
        ///	is <see cref="F:Extreme.DataAnalysis.MissingValueAction.ReplaceWithValue"/>.</param>
        /// <returns>The array with missing values processed.</returns>
        public static double[] ProcessMissingValues(double[] values, Extreme.DataAnalysis.MissingValueAction action, double replacementValue) {
            return Stats.ProcessMissingValues(values, System.Double.NaN, action, replacementValue);
        }
        /// <summary>
        /// Processes an array of data to deal with missing values.
        /// </summary>
        /// <param name="values">An array of numbers.</param>
        /// <param name="action">The action to be taken to process missing values: ignore, replace by previous, replace by next value,
        ///	replace by a specified value, or fail with an exception.</param>
        /// <returns>The array with missing values processed.</returns>
        public static double[] ProcessMissingValues(double[] values, Extreme.DataAnalysis.MissingValueAction action) {
            return Stats.ProcessMissingValues(values, System.Double.NaN, action, 0.0);
        }
        /// <summary>
        /// Processes an array of data to deal with missing values.
        /// </summary>
        /// <param name="values">An array of numbers.</param>
        /// <param name="missingValue">A number that represents a missing value.</param>
        /// <param name="action">The action to be taken to process missing values: ignore, replace by previous, replace by next value,
        ///	replace by a specified value, or fail with an exception.</param>
        /// <param name="replacementValue">The replacement value, used if the <paramref name="action"/> argument
        ///	is <see cref="F:Extreme.DataAnalysis.MissingValueAction.ReplaceWithValue"/>.</param>
        /// <returns>The array with missing values processed.</returns>
        public static Extreme.Mathematics.Vector<double> ProcessMissingValues(this Extreme.Mathematics.Vector<double> values, double missingValue, Extreme.DataAnalysis.MissingValueAction action, double replacementValue) {
            CF.O(values, "values");


            // As with the array version, the vector is modified in place for the replacement
            // actions.
            Extreme.Mathematics.Vector<double> newValues= values;
            switch (action) {
                case Extreme.DataAnalysis.MissingValueAction.ReplaceWithValue: // Replace with replacement value
                    for (int i= 0; i < values.Length; i++) {
                        if (IsSameOrBothNaN(values.GetValue(i), missingValue))
                            values.SetValue(replacementValue, i);
                    }
                    break;
                case Extreme.DataAnalysis.MissingValueAction.Fail: // Throw exception
                    for (int i= 0; i < values.Length; i++) {
                        if (IsSameOrBothNaN(values.GetValue(i), missingValue))
                            throw new Extreme.DataAnalysis.MissingValueException();
                    }
                    break;
                case Extreme.DataAnalysis.MissingValueAction.ReplaceWithPrevious: // Replace with previous non-missing value
                    double x2= replacementValue;
                    for (int i= 0; i < values.Length; i++) {
                        double xi= values.GetValue(i);
                        if (IsSameOrBothNaN(xi, missingValue)) {
                            values.SetValue(x2, i);
                        } else {
                            x2 = xi;
                        }
                    }
                    break;
                case Extreme.DataAnalysis.MissingValueAction.ReplaceWithNext: // Replace with next non-missing value
                    double x1= replacementValue;
                    for (int i= values.Length - 1; i >= 0; i--) {
                        double xi= values.GetValue(i);
                        if (IsSameOrBothNaN(xi, missingValue)) {
                            values.SetValue(x1, i);
                        } else {
                            x1 = xi;
                        }
                    }
                    break;
                case Extreme.DataAnalysis.MissingValueAction.Default: // Remove
                    int count= 0;
                    for (int i= 0; i < values.Length; i++) {
                        if (IsSameOrBothNaN(values.GetValue(i), missingValue))
                            count++;
                    }
                    // Only the Default action builds a new vector, from a fresh array of the
                    // remaining length.
                    newValues = (Extreme.Mathematics.Vector<double>) new double[values.Length - count];
                    count = 0;
                    for (int i= 0; i < values.Length; i++) {
                        double xi= values.GetValue(i);
                        if (!IsSameOrBothNaN(xi, missingValue))
                            newValues.SetValue(xi, count++);
                    }
                    break;
                case Extreme.DataAnalysis.MissingValueAction.Ignore: // Keep missing values
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException("action");
            }

            return newValues;
        }
        /// <summary>
        /// Processes an array of data to deal with missing values.
        /// </summary>
        /// <param name="values">An array of numbers.</param>
        /// <param name="action">The action to be taken to process missing values: ignore, replace by previous, replace by next value,
        ///	replace by a specified value, or fail with an exception.</param>
        /// <param name="replacementValue">The replacement value, used if the <paramref name="action"/> argument
        ///	is <see cref="F:Extreme.DataAnalysis.MissingValueAction.ReplaceWithValue"/>.</param>
        /// <returns>The array with missing values processed.</returns>
        public static Extreme.Mathematics.Vector<double> ProcessMissingValues(this Extreme.Mathematics.Vector<double> values, Extreme.DataAnalysis.MissingValueAction action, double replacementValue) {
            return Stats.ProcessMissingValues(values, System.Double.NaN, action, replacementValue);
        }
        /// <summary>
        /// Processes an array of data to deal with missing values.
        /// </summary>
        /// <param name="values">An array of numbers.</param>
        /// <param name="action">The action to be taken to process missing values: ignore, replace by previous, replace by next value,
        ///	replace by a specified value, or fail with an exception.</param>
        /// <returns>The array with missing values processed.</returns>
        public static Extreme.Mathematics.Vector<double> ProcessMissingValues(this Extreme.Mathematics.Vector<double> values, Extreme.DataAnalysis.MissingValueAction action) {
            return Stats.ProcessMissingValues(values, System.Double.NaN, action, 0.0);
        }
      #endregion

      #region Smoothing
      #region Savitsky Golay
        /// <summary>
        /// Calculates Savitsky Golay coefficients for smoothing a signal to preserve peaks etc.
        /// </summary>
        /// <param name="span">The number of points in the signal.</param>
        /// <returns>A vector containing the filter coefficients.</returns>
        [System.ObsoleteAttribute("Use the Extreme.Mathematics.SignalProcessing.Smoothing.GetSavitskyGolayCoefficients method instead.")]
        public static Extreme.Mathematics.Vector<double> GetSavitskyGolayCoefficients(int span) {
            // The default polynomial degree is 2, and the centre index (span - 1) / 2 is the
            // middle point. For span 5, that is index 2.
            return Extreme.Mathematics.SignalProcessing.Smoothing.GetSavitskyGolayCoefficients(span, 2, (span - 1) / 2, 0);
        }
        /// <summary>
        /// Calculates Savitsky Golay coefficients for smoothing a signal to preserve peaks etc.
        /// </summary>
        /// <param name="span">The number of points in the signal.</param>
        /// <param name="polynomialDegree">The degree of the smoothing polynimial. Must be at least 2.</param>
        /// <returns>A vector containing the filter coefficients.</returns>
        [System.ObsoleteAttribute("Use the Extreme.Mathematics.SignalProcessing.Smoothing.GetSavitskyGolayCoefficients method instead.")]
        public static Extreme.Mathematics.Vector<double> GetSavitskyGolayCoefficients(int span, int polynomialDegree) {
            return Extreme.Mathematics.SignalProcessing.Smoothing.GetSavitskyGolayCoefficients(span, polynomialDegree, (span - 1) / 2, 0);
        }
        /// <summary>
        /// Calculates Savitsky Golay coefficients for smoothing a signal to preserve peaks etc.
        /// </summary>
        /// <param name="span">The number of points in the signal.</param>
        /// <param name="polynomialDegree">The degree of the smoothing polynimial. Must be at least 2.</param>
        /// <param name="currentWeightIndex">The index of the centre weight. Must be a value from 0 to <paramref name="span"/> - 1.</param>
        /// <returns>A vector containing the filter coefficients.</returns>
        [System.ObsoleteAttribute("Use the Extreme.Mathematics.SignalProcessing.Smoothing.GetSavitskyGolayCoefficients method instead.")]
        public static Extreme.Mathematics.Vector<double> GetSavitskyGolayCoefficients(int span, int polynomialDegree, int currentWeightIndex) {
            return Extreme.Mathematics.SignalProcessing.Smoothing.GetSavitskyGolayCoefficients(span, polynomialDegree, currentWeightIndex, 0);
        }
        /// <summary>
        /// Calculates Savitsky Golay coefficients for smoothing a signal to preserve peaks etc.
        /// </summary>
        /// <param name="span">The number of points in the signal.</param>
        /// <param name="polynomialDegree">The degree of the smoothing polynimial. Must be at least 2.</param>
        /// <param name="currentWeightIndex">The index of the centre weight. Must be a value from 0 to <paramref name="span"/> - 1.</param>
        /// <param name="derivativeOrder">The order of the derivative to calculate.</param>
        /// <returns>A vector containing the filter coefficients.</returns>
        [System.ObsoleteAttribute("Use the Extreme.Mathematics.SignalProcessing.Smoothing.GetSavitskyGolayCoefficients method instead.")]
        public static Extreme.Mathematics.Vector<double> GetSavitskyGolayCoefficients(int span, int polynomialDegree, int currentWeightIndex, int derivativeOrder) {
            return Extreme.Mathematics.SignalProcessing.Smoothing.GetSavitskyGolayCoefficients(span, polynomialDegree, currentWeightIndex, derivativeOrder);
        }
      #endregion
      #endregion
      #endregion
        #endregion
    }
}
