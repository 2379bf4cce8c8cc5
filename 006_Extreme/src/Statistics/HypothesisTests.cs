using Extreme.Mathematics;
using Extreme.DataAnalysis;
using Extreme.Statistics.Distributions;
using Extreme.Statistics.Tests;
using System;
using System.Collections.Generic;

namespace Extreme.Statistics
{
    /// <summary>
    /// Static class for hypothesis tests.
    /// </summary>
    public static class HypothesisTests
    {
        #region T test

        /// <summary>
        /// Performs a one-sample Student t test to see whether the mean of a population
        /// has a certain value against the alternative that it does not have this value.
        /// </summary>
        /// <param name="sampleMean">The mean of the sample.</param>
        /// <param name="sampleStandardDeviation">The standard deviation of the sample.</param>
        /// <param name="sampleSize">The size of the sample</param>
        /// <param name="mean">The true value of the mean (under the null hypothesis).</param>
        /// <param name="type">The Alternative hypothesis type.</param>
        /// <returns>OneSampleTTest object.</returns>
        public static OneSampleTTest TTest(
            double sampleMean,
            double sampleStandardDeviation,
            int sampleSize,
            double mean = 0.0,
            HypothesisType type = HypothesisType.TwoTailed)
        {
            // Works from summary statistics only. The sample itself is never seen here.
            return new OneSampleTTest(sampleMean, sampleStandardDeviation, sampleSize, mean, type);
        }

        /// <summary>
        /// Performs a one-sample Student t test to see whether the mean of a population
        /// has a certain value against the alternative that it does not have this value.
        /// </summary>
        /// <param name="sample">The sample.</param>
        /// <param name="mean">The true value of the mean (under the null hypothesis).</param>
        /// <param name="type">The Alternative hypothesis type.</param>
        /// <returns>A HypothesisTest object.</returns>
        public static OneSampleTTest TTest(
            Vector<double> sample, 
            double mean = 0.0,
            HypothesisType type = HypothesisType.TwoTailed)
        {
            // The null check comes before Mean, StandardDeviation and Count read the sample.
            ExceptionMessages.CheckArgumentNull(sample, "sample");

            // Mean, standard deviation and size are all taken from the same vector, so the test
            // sees one consistent sample.
            return new OneSampleTTest(
                Stats.Mean(sample),
                Stats.StandardDeviation(sample),
                sample.Count,
                mean,
                type);
        }
        #endregion
        #region Unpaired tests

        /// <summary>
        /// Performs an unpaired t test to see whether two samples have equal means.
        /// </summary>
        /// <param name="sample1">The first sample.</param>
        /// <param name="sample2">The second sample.</param>
        /// <param name="difference">The expected difference of the means.</param>
        /// <param name="type">The alternative hypothesis.</param>
        /// <returns>A HypothesisTest object.</returns>
        public static TwoSampleTTest UnpairedTTest(
            Vector<double> sample1,
            Vector<double> sample2,
            double difference = 0.0,
            bool assumeEqualVariances = true,
            HypothesisType type = HypothesisType.TwoTailed)
        {
            // Each sample is checked on its own, so the exception names the argument that is null.
            ExceptionMessages.CheckArgumentNull(sample1, "sample1");
            ExceptionMessages.CheckArgumentNull(sample2, "sample2");

            // Each sample is reduced to its own size, mean and variance, so the two
            // sizes may differ. The variance assumption is passed through unchanged.
            return new TwoSampleTTest(
                sample1.Count,
                Stats.Mean(sample1),
                Stats.Variance(sample1),
                sample2.Count,
                Stats.Mean(sample2),
                Stats.Variance(sample2),
                difference,
                SamplePairing.Unpaired,
                assumeEqualVariances,
                type);
        }
        #endregion

        #region Paired tests
        /// <summary>
        /// Performs a paired t test to see whether two samples are identical
        /// or whether they differ by given value (usually: 0).
        /// </summary>
        /// <param name="sample1">The first sample.</param>
        /// <param name="sample2">The second sample.</param>
        /// <param name="difference">The difference between the two samples.</param>
        /// <param name="type">The alternative hypothesis.</param>
        /// <returns>A HypothesisTest object.</returns>
        public static TwoSampleTTest PairedTTest(
            Vector<double> sample1,
            Vector<double> sample2,
            double difference = 0.0,
            HypothesisType type = HypothesisType.TwoTailed)
        {
            // Both arguments are checked in one call before either sample is read.
            ExceptionMessages.CheckArgumentsNull(
                sample1, "sample1",
                sample2, "sample2");

            // The samples themselves are passed with Paired, so TwoSampleTTest can pair the values;
            // the equal-variance flag is always true here.
            return new TwoSampleTTest(
                sample1,
                sample2,
                difference,
                SamplePairing.Paired,
                true,
                type);
        }
        #endregion
        #region F test

        /// <summary>
        /// F test from given degrees of freedom and variances. It defaults to upper one-tailed,
        /// while the sample overload defaults to two-tailed.
        /// </summary>
        public static FTest FTest(
            double numeratorDegreesOfFreedom,
            double numeratorVariance,
            double denominatorDegreesOfFreedom,
            double denominatorVariance,
            HypothesisType type = HypothesisType.OneTailedUpper)
        {
            return new FTest(
                numeratorDegreesOfFreedom,
                numeratorVariance,
                denominatorDegreesOfFreedom,
                denominatorVariance,
                type);
        }

        /// <summary>
        /// Performs an F test for the equality of the variances in two samples.
        /// </summary>
        /// <param name="sample1">The first sample.</param>
        /// <param name="sample2">The second sample.</param>
        /// <param name="type">The type of test.</param>
        /// <returns>A HypothesisTestResult.</returns>
        public static FTest FTest(
            Vector<double> sample1, 
            Vector<double> sample2,
            HypothesisType type = HypothesisType.TwoTailed)
        {
            // No argument checks are made here; the samples go straight to the FTest constructor.
            return new FTest(sample1, sample2, type);
        }
        #endregion
        #region Z test

        /// <summary>
        /// Performs the two-sample Z test.
        /// </summary>
        /// <param name="count1">The size of the first sample.</param>
        /// <param name="proportion1">The proportion of successful outcomes in the first sample.</param>
        /// <param name="count2">The size of the second sample.</param>
        /// <param name="proportion2">The proportion of successful outcomes in the second sample.</param>
        /// <param name="difference">The expected difference between the proportions.</param>
        /// <param name="hypothesisType">Determines whether to test whether the difference is larger, smaller, or different
        /// from the specified value.</param>
        /// <returns>A HypothesisTestResult.</returns>
        public static TwoSampleZTest ZTest(
            int count1,
            double proportion1,
            int count2,
            double proportion2,
            double difference = 0.0,
            HypothesisType hypothesisType = HypothesisType.TwoTailed)
        {
            // Sizes and proportions go through in the same order as the parameters.
            return new TwoSampleZTest(
                count1,
                proportion1,
                count2,
                proportion2,
                difference,
                hypothesisType);
        }
        /// <summary>
        /// Reads only the counts at category positions 0 and 1 and returns the share of position 1.
        /// The caller makes sure there are exactly two categories.
        /// </summary>
        static double GetProportion(ICategoricalVector a)
        {
            var counts = a.GetCounts();
            return counts[1] / (counts[0] + counts[1]);
        }

        /// <summary>
        /// Performs the two-sample Z test.
        /// </summary>
        /// <param name="sample1">The first sample, with exactly two categories.</param>
        /// <param name="sample2">The second sample, with the same categories as the first.</param>
        /// <param name="difference">The expected difference between the proportions.</param>
        /// <param name="type">Determines whether to test whether the difference is larger, smaller, or different
        /// from the specified value.</param>
        /// <returns>A HypothesisTestResult.</returns>
        public static TwoSampleZTest TwoSampleZTest(
            ICategoricalVector sample1,
            ICategoricalVector sample2,
            double difference = 0.0,
            HypothesisType type = HypothesisType.TwoTailed)
        {
            ExceptionMessages.CheckArgumentNull(sample1, "sample1");
            ExceptionMessages.CheckArgumentNull(sample2, "sample2");

            // Both samples must share the category index, so position 1 means the same category in
            // both proportions.
            if (sample1.CategoryIndex != sample2.CategoryIndex)
            {
                throw new InvalidOperationException("The two samples in a Z test must have the same categories.");
            }

            // GetProportion looks only at the first two counts, so any other number of categories
            // is rejected before it is called.
            if (sample1.CategoryIndex.Length != 2)
            {
                throw new InvalidOperationException("The two samples in a Z test must have exactly two categories.");
            }

            // The sample sizes come from Count, and the proportions come from the category counts
            // of the same vectors.
            int sampleSize0 = sample1.Count;
            double proportion0 = GetProportion(sample1);
            int sampleSize1 = sample2.Count;
            double proportion1 = GetProportion(sample2);

            return new TwoSampleZTest(
                sampleSize0, proportion0,
                sampleSize1, proportion1,
                difference, type);
        }

        /// <summary>
        /// Performs a test of the sample mean against a known mean when the standard deviation of the
        /// population is known.
        /// </summary>
        /// <param name="sampleSize">The size of the sample.</param>
        /// <param name="sampleMean">The mean of the sample.</param>
        /// <param name="standardDeviation">The standard deviation of the population.</param>
        /// <param name="mean">The known mean of the population.</param>
        /// <param name="type">Determines whether to test whether the difference is larger, smaller, or different
        /// from the specified value.</param>
        /// <returns>A HypothesisTestResult.</returns>
        public static OneSampleZTest ZTest(
            int sampleSize,
            double sampleMean,
            double standardDeviation,
            double mean,
            HypothesisType type = HypothesisType.TwoTailed)
        {
            // Argument order differs from this method's: the constructor takes the sample mean
            // first and the sample size second.
            return new OneSampleZTest(
                sampleMean,
                sampleSize,
                mean,
                standardDeviation,
                type);
        }

        /// <summary>
        /// Performs a test of the sample mean against a known mean when the standard deviation of the
        /// population is known.
        /// </summary>
        /// <param name="sample">The sample for which the test is done.</param>
        /// <param name="standardDeviation">The standard deviation of the population.</param>
        /// <param name="mean">The known mean of the population.</param>
        /// <param name="type">Determines whether to test whether the difference is larger, smaller, or different
        /// from the specified value.</param>
        /// <returns>A HypothesisTestResult.</returns>
        public static OneSampleZTest ZTest(
            Vector<double> sample,
            double standardDeviation,
            double mean,
            HypothesisType type = HypothesisType.TwoTailed)
        {
            // The mean is computed from the sample, and the population standard deviation is taken
            // as given, not estimated.
            return new OneSampleZTest(
                Stats.Mean(sample),
                sample.Count,
                mean,
                standardDeviation,
                type);
        }
        #endregion
        #region Kolmogorov-Smirnov test
        /// <summary>
        /// Performs a Kolmogorov-Smirnov goodness of fit test against a theoretical distribution.
        /// </summary>
        /// <param name="sample">The vector of values to test.</param>
        /// <param name="distribution">The distribution to test against.</param>
        /// <returns>A OneSampleKolmogorovSmirnovTest object.</returns>
        public static OneSampleKolmogorovSmirnovTest KolmogorovSmirnovTest(
            Vector<double> sample,
            ContinuousDistribution distribution)
        {
            // The distribution is passed on unchanged; the test object does all the work.
            return new OneSampleKolmogorovSmirnovTest(sample, distribution);
        }

        /// <summary>
        /// Performs a Kolmogorov-Smirnov goodness of fit test against a theoretical distribution.
        /// </summary>
        /// <param name="sample">The vector of values to test.</param>
        /// <param name="distributionFunction">A function that calculates the distribution function
        /// of the hypothesized distribution.</param>
        /// <returns>A OneSampleKolmogorovSmirnovTest object.</returns>
        public static OneSampleKolmogorovSmirnovTest KolmogorovSmirnovTest(
            Vector<double> sample,
            Func<double, double> distributionFunction)
        {
            // The distribution function is expected to map values into 0 to 1 as a CDF does.
            return new OneSampleKolmogorovSmirnovTest(sample, distributionFunction);
        }

        /// <summary>
        /// Performs a Kolmogorov-Smirnov goodness of fit test against a theoretical distribution.
        /// </summary>
        /// <param name="sample1">The first vector of values to test.</param>
        /// <param name="sample2">The second vector of values to test.</param>
        /// <returns>A TwoSampleKolmogorovSmirnovTest object.</returns>
        public static TwoSampleKolmogorovSmirnovTest KolmogorovSmirnovTest(
            Vector<double> sample1,
            Vector<double> sample2)
        {
            // The samples are compared with each other, not with a theoretical distribution.
            return new TwoSampleKolmogorovSmirnovTest(sample1, sample2);
        }
        #endregion
        #region Anderson-Darling test
        /// <summary>
        /// Performs an Anderson-Darling test for normality of an entire distribution or its tails.
        /// </summary>
        /// <param name="sample">A vector representing a sample.</param>
        /// <param name="mean">The specified mean of the underlying normal distribution; NaN to estimate it.</param>
        /// <param name="standardDeviation">The specified standard deviation of the underlying normal distribution; NaN to estimate it.</param>
        /// <returns>A AndersonDarlingTest object.</returns>
        public static AndersonDarlingTest AndersonDarlingTest(
            Vector<double> sample,
            double mean = double.NaN, double standardDeviation = double.NaN)
        {
            return new AndersonDarlingTest(sample, mean, standardDeviation);
        }
        #endregion
        #region Shapiro-Wilk test
        /// <summary>
        /// Performs the Shapiro-Wilk test for normality of an entire distribution.
        /// </summary>
        /// <param name="sample">A vector representing a sample.</param>
        /// <returns>A ShapiroWilkTest object.</returns>
        public static ShapiroWilkTest ShapiroWilkTest(Vector<double> sample)
        {
            return new ShapiroWilkTest(sample);
        }
        #endregion
        #region McNemar test

        /// <summary>
        /// Performs the McNemar test for marginal homogeneity.
        /// </summary>
        /// <param name="sample1">The first vector of categorical values to test.</param>
        /// <param name="sample2">The second vector of categorical values to test.</param>
        /// <param name="continuityCorrection">Specifies whether to use the continuity correction.</param>
        /// <returns>A McNemarTest object.</returns>
        public static McNemarTest McNemarTest(
            ICategoricalVector sample1,
            ICategoricalVector sample2,
            bool continuityCorrection = false)
        {
            return new McNemarTest(sample1, sample2, continuityCorrection);
        }

        /// <summary>
        /// Performs the McNemar test for marginal homogeneity.
        /// </summary>
        /// <param name="sample1">The first vector of categorical values to test.</param>
        /// <param name="sample2">The second vector of categorical values to test.</param>
        /// <param name="continuityCorrection">Specifies whether to use the continuity correction.</param>
        /// <returns>A McNemarTest object.</returns>
        public static McNemarTest McNemarTest<T>(
            IList<T> sample1,
            IList<T> sample2,
            bool continuityCorrection = false)
        {
            // The categories of sample1 are sorted ascending and form the shared index. sample2 is
            // encoded against that same index, so category positions line up in the McNemar table.
            var sample1Cat = Vector.Create(sample1, ArrayMutability.Immutable).AsCategorical(DataAnalysis.SortOrder.Ascending);
            var sample2Cat = Vector.Create(sample2, ArrayMutability.Immutable).AsCategorical(sample1Cat.CategoryIndex);
            return new McNemarTest(sample1Cat, sample2Cat, continuityCorrection);
        }
        #endregion
        #region Stuart-Maxwell test

        /// <summary>
        /// Performs the Stuart-Maxwell test for a difference between a larger number of marginal proportions.
        /// </summary>
        /// <param name="sample1">The first vector of categorical values to test.</param>
        /// <param name="sample2">The second vector of categorical values to test.</param>
        /// <returns>A StuartMaxwellTest object.</returns>
        public static StuartMaxwellTest StuartMaxwellTest(
            ICategoricalVector sample1,
            ICategoricalVector sample2)
        {
            // Both categorical vectors are passed as they are; category alignment is left to
            // StuartMaxwellTest.
            return new StuartMaxwellTest(sample1, sample2);
        }
        #endregion
        #region Chi-square Goodness of Fit test
        /// <summary>
        /// Performs a Chi-square goodness of fit test against a theoretical distribution.
        /// </summary>
        /// <param name="histogram">The histogram used to compute frequency distribution of the sample data.</param>
        /// <param name="distribution">The distribution to test against.</param>
        /// <param name="numberOfEstimatedParameters">Number of parameters (from sample) used to estimate frequencies.</param>
        /// <returns>The ChiSquareGoodnessOfFitTest object.</returns>
        public static ChiSquareGoodnessOfFitTest GoodnessOfFitTest(
            this Histogram<Interval<double>> histogram,
            ContinuousDistribution distribution,
            int numberOfEstimatedParameters)
        {
            // For continuous data the expected bin frequencies come from the distribution.
            return new ChiSquareGoodnessOfFitTest(histogram, distribution, numberOfEstimatedParameters);
        }

        /// <summary>
        /// Performs a Chi-square goodness of fit test for discrete against a theoretical distribution.
        /// </summary>
        /// <param name="histogram">The histogram used to compute frequency distribution of the sample data.</param>
        /// <param name="distribution">The distribution to test against.</param>
        /// <param name="numberOfEstimatedParameters">Number of parameters (from sample) used to estimate frequencies.</param>
        /// <returns>The ChiSquareGoodnessOfFitTest object.</returns>
        public static ChiSquareGoodnessOfFitTest GoodnessOfFitTest(
            this Histogram<int> histogram,
            DiscreteDistribution distribution,
            int numberOfEstimatedParameters)
        {
            // Discrete counterpart that takes an integer-binned histogram.
            return new ChiSquareGoodnessOfFitTest(histogram, distribution, numberOfEstimatedParameters);
        }

        /// <summary>
        /// Performs a Chi-square goodness of fit test against given frequencies.
        /// </summary>
        /// <param name="actual">Counts (frequencies) by bin.</param>
        /// <param name="expected">Expected counts (frequencies) by bin.</param>
        /// <returns>The ChiSquareGoodnessOfFitTest object.</returns>
        public static ChiSquareGoodnessOfFitTest GoodnessOfFitTest<T>(
            this Histogram<T> actual,
            Histogram<T> expected)
        {
            // Both histograms are compared bin by bin, so they are expected to share the same
            // bins.
            return new ChiSquareGoodnessOfFitTest(actual, expected);
        }
        #endregion
        #region Cramer-von Mises test

        /// <summary>Performs a Cramer-von Mises goodness of fit test against a theoretical distribution.</summary>
        /// <param name="sample">A vector of values representing observed sample.</param>
        /// <param name="distribution">The distribution to test against.</param>
        /// <returns>The SimpleHypothesisTestResult object.</returns>
        public static SimpleHypothesisTest CramerVonMisesTest(
            Vector<double> sample,
            ContinuousDistribution distribution)
        {
            // The distribution is checked before its DistributionFunction member is read.
            ExceptionMessages.CheckArgumentNull(sample, "sample");
            ExceptionMessages.CheckArgumentNull(distribution, "distribution");

            return CramerVonMisesTest(sample, distribution.DistributionFunction);
        }

        /// <summary>Performs a Cramer-von Mises goodness of fit test against a theoretical distribution.</summary>
        /// <param name="sample">A vector of values representing observed sample.</param>
        /// <param name="distributionFunction">The distribution function to test against.</param>
        /// <returns>The SimpleHypothesisTestResult object.</returns>
        public static SimpleHypothesisTest CramerVonMisesTest(
            Vector<double> sample,
            Func<double, double> distributionFunction)
        {
            // Both checks happen before the sample is sorted or the function is called.
            ExceptionMessages.CheckArgumentNull(sample, "sample");
            ExceptionMessages.CheckArgumentNull(distributionFunction, "distributionFunction");

            // n is used both in the statistic's constant term and to choose the null distribution.
            var n = sample.Length;

            // We sort the sample and map it into the interval 0-1 by applying the
            // distribution function.
            var s1a = Vector.Sort(sample).MapInPlace(distributionFunction);
            // Each sorted CDF value is replaced by its gap from the plotting position (2i+1)/(2n).
            // For n = 4 those positions are 0.125, 0.375, 0.625 and 0.875. Sorting first is what
            // pairs the i-th smallest value with the i-th position.
            for (int i = 0; i < s1a.Length; i++)
            {
                s1a[i] = ((2 * i + 1) / (2.0 * s1a.Length) - s1a[i]);
            }

            // Calculate Cramer-von Mises statistic.
            double cvmStatistic = 1.0 / (12 * n) + s1a.NormSquared();

            // Compute the distribution of the CDF under the null hypothesis.
            var distribution = new CramerVonMisesDistribution(n);

            // Large statistics mean a poor fit, so only the upper tail counts.
            return new SimpleHypothesisTest("Cramer-von Mises test", cvmStatistic, distribution, HypothesisType.OneTailedUpper);
        }

        /// <summary>
        /// Null distribution of the statistic for a finite sample size n. The CDF is an
        /// n-independent series plus a correction scaled by 1/n.
        /// </summary>
        class CramerVonMisesDistribution : ContinuousDistribution
        {
            private int n;

            public CramerVonMisesDistribution(int n)
            {
                this.n = n;
            }

            #region ContinuousDistribution members

            /// <summary>Returns the mean of the distribution.</summary>
            public override double Mean
            {
                get { return 1.0; }
            }

            /// <summary>Returns the variance.</summary>
            public override double Variance
            {
                get { return double.NaN; }
            }

            /// <summary>Returns the support of the distribution.</summary>
            public override Interval Support
            {
                // The lower end, 1/(12n), is the smallest value the statistic can take: it is the
                // value reached when every squared gap is zero.
                get { return new Interval(1.0 / (12.0 * n), 3.0 * n); }
            }

            /// <summary>
            /// Bessel K combination damped by exp(-a), used in the first part of the correction
            /// series.
            /// </summary>
            static double BF(double a)
            {
                return -Math.Exp(-a) * (Special.BesselK(0.25, a) + Special.BesselK(0.75, a));
            }

            /// <summary>
            /// Second Bessel K combination damped by exp(-a), used in the second part of the
            /// correction series.
            /// </summary>
            static double CF(double a)
            {
                return
                    Math.Exp(-a) *
                    (Special.BesselK(1.25, a) -
                    3.0 * Special.BesselK(0.75, a) -
                    2.0 * Special.BesselK(0.25, a));
            }

            /// <summary>Returns the probability distribution function of the distribution.</summary>
            /// <param name="x">The value at which to evaluate the CDF.</param>
            /// <returns>The CDF at the given point.</returns>
            public override double DistributionFunction(double x)
            {
                // Written as x * 12 * n <= 1 rather than x <= 1/(12n). At or below the support's
                // lower end the CDF is 0.
                if (x * 12 * n <= 1)
                {
                    return 0;
                }

                // At or beyond the upper end of the support the CDF is 1, and the series are
                // skipped.
                if (x >= 3 * n)
                {
                    return 1;
                }

                // The first series is the n-independent part. Terms are added until one falls to
                // 1e-7 or below in absolute value.
                double firstSeries = 0;
                int k = 0;
                double newTerm;
                double testValue;
                do
                {
                    newTerm =
                        Special.Gamma(k + 0.5) / Special.Factorial(k) *
                        Math.Sqrt(4.0 * k + 1.0) *
                        Math.Exp(-Elementary.Pow(k + 0.25, 2) / x) *
                        Special.BesselK(0.25, Elementary.Pow(k + 0.25, 2) / x);
                    // k advances after the term is built, so the first term uses k = 0.
                    k++;
                    firstSeries += newTerm;
                    testValue = Math.Abs(newTerm);
                } while (testValue > 1e-7);
                // The scaling is applied once, after the sum has converged.
                firstSeries /= 5.568327996831708 * Math.Sqrt(x);
                // The second series is seeded with firstSeries / 12. Because the whole second
                // series is later divided by n, this seed contributes firstSeries / (12n).
                double secondSeries = firstSeries / 12;
                // k restarts at 0 for the second series.
                k = 0;
                do
                {
                    double aPart =
                        7 * Math.Sqrt(Elementary.Pow(4 * k + 1.0, 3)) * BF(Elementary.Pow(k + 0.25, 2) / x) +
                        16 * Math.Sqrt(Elementary.Pow(4 * k + 3.0, 3)) * BF(Elementary.Pow(k + 0.75, 2) / x) +
                        7 * Math.Sqrt(Elementary.Pow(4 * k + 5.0, 3)) * BF(Elementary.Pow(k + 1.25, 2) / x);
                    double bPart =
                        Special.Gamma(k + 0.5) * Math.Sqrt(Elementary.Pow(4 * k + 1.0, 5)) * CF(Elementary.Pow(k + 0.25, 2) / x) +
                        24 * Special.Gamma(k + 2.5) * Math.Sqrt(Elementary.Pow(4 * k + 5.0, 5)) * CF(Elementary.Pow(k + 1.25, 2) / x);
                    newTerm =
                        (Special.Gamma(k + 1.5) * aPart / (576 * x * Math.Sqrt(x)) +
                         bPart / (2304 * x * x * Math.Sqrt(x))) /
                        (Special.Factorial(k) * Math.PI * Math.Sqrt(Math.PI));
                    secondSeries += newTerm;
                    k = k + 1;
                    testValue = Math.Abs(newTerm);
                } while (testValue > 1e-7);

                // Example: with n = 10 the result is firstSeries + (firstSeries/12 + correction
                // terms) / 10, so the correction fades as n grows.
                return firstSeries + secondSeries / n;
            }

            /// <summary>Returns the probability density function of the distribution.</summary>
            public override double ProbabilityDensityFunction(double x)
            {
                // The density is a numerical forward difference of the CDF, so each call sums the
                // series again.
                return FunctionMath.ForwardDerivative(DistributionFunction, x);
            }

            #endregion
        }
        #endregion
    }
}
