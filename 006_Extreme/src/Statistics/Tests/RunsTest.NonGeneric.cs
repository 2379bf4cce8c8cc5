using System;
using Extreme.Statistics.Tests;
using Extreme.Statistics.Distributions;

namespace Extreme.Statistics.Tests
{
    /// <summary>
    /// Implements the Wald-Wolfowitz runs test for randomness in a 
    /// <see cref="CategoricalVariable"/> or <see cref="NumericalVariable"/>.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The <b>RunsTest</b> checks for randomness in a sample by detecting 
    /// the presence of long runs. A <i>run</i> is defined 
    /// as a sequence of consecutive data values that fall in the same category. 
    /// For example, the variable <code>A B C D A B C A C B B D</code> consists 
    /// of the runs <code>A</code>, <code>B</code>, <code>C</code>, <code>D</code>, 
    /// <code>A</code>, <code>B</code>, <code>C</code>, <code>A</code>, <code>C</code>, 
    /// <code>B B</code>, <code>D</code>.
    /// </para>
    /// <para>
    /// To perform the test on a <see cref="NumericalVariable"/>, the sample
    /// is split into two categories depending on whether the values are smaller
    /// or larger than some reference value. If the sample consists of the values 
    /// 1.1, 1.4, 2.3, 2.1, 3.5, 4.2, 3.1, 2.5 and the reference value is 2.5, 
    /// then the two runs are <code>(1.1, 1.4, 2.3, 2.1), (3.5, 4.2, 3.1)</code>. 
    /// Values that are equal to the reference value are ignored. 
    /// If no reference value is specified, the mean of the sample is used.
    /// </para>
    /// <para>
    /// The number of runs is assumed to be approximately normally distributed. 
    /// The statistic is standardized using the expected number of runs and its 
    /// standard deviation, so the standard normal distribution is used to 
    /// calculate the p-value of the test. For samples with fewer than 50 
    /// observations, a continuity correction is applied.
    /// </para>
    /// <para>
    /// The null hypothesis for the two-sided test is that the sample is random.
    /// If the null hypothesis is rejected, the one-sided tests might be used 
    /// to detect positive or negative runs. Positive runs suggest a positive
    /// correlation in the sample, and negative runs suggest a negative correlation.
    /// </para>
    /// <para>
    /// Note that although this test considers the number of positive and negative 
    /// runs only, the mean of the sample or the number of elements above and below 
    /// the cut point are not part of the null hypothesis. For example, if the sample is 
    /// <code>-10 -11 -12 10 11 12</code> then it will identify two runs, which 
    /// suggest strong positive correlation, although the sample occurs equally 
    /// often above and below the cut point. Scatter plots and the properties 
    /// of the sample should always be carefully considered.
    /// </para>
    /// </remarks>
    public sealed class RunsTest : OneSampleTest<Variable>
    {
        /// <summary>
        /// Number of runs found by the last evaluation; read back through the Runs property.
        /// </summary>
        int runs;
        /// <summary>
        /// NaN means no cut point was given, so the numerical branch substitutes the sample mean at
        /// evaluation time.
        /// </summary>
        double cutPoint = double.NaN;
        double expected;

        private double CalculateStatisticFromCounts(int nAbove, int nBelow)
        {
            // This is 2·nAbove·nBelow, the numerator of the expected runs rather than a mean. For
            // 4 above and 4 below it is 32, giving expected = 1 + 32/8 = 5.
            double mean = 2.0 * nAbove * nBelow;
            double observations = nAbove + nBelow;
            expected = 1 + mean / observations;
            // Variance of the runs count is 2n1n2(2n1n2 − n)/(n²(n − 1)). If every value falls on
            // one side, this and the expected count degenerate and the statistic is not finite.
            double standardDeviation = Math.Sqrt(mean * (mean - observations) / (observations * observations * (observations - 1)));

            Distribution = NormalDistribution.Standard;

            // The cutoff uses Sample.Length, which still counts values equal to the cut point even
            // though they are skipped in the counts.
            if (Sample.Length < 50)
            {
                // Continuity correction: move the count half a run toward the expected value. Any
                // difference within ±0.5 gives a statistic of exactly zero.
                if (runs - expected < -0.5)
                    return (runs - expected + 0.5) / standardDeviation;
                else if (runs - expected > 0.5)
                    return (runs - expected - 0.5) / standardDeviation;
                else
                    return 0;
            }
            else
            {
                return (runs - expected) / standardDeviation;
            }
        }

        private double CalculateStatisticForNumerical(NumericalVariable nv)
        {
            // This covers the case where the sample was null at construction or was replaced
            // later.
            if (double.IsNaN(cutPoint))
                cutPoint = nv.Mean;

            int nAbove = 0;
            int nBelow = 0;
            // Runs starts at one because the first classified value opens a run, and only changes
            // of side add runs after that.
            runs = 1;

            // State 0 means no value has been classified yet. Leading values equal to the cut
            // point keep the machine in this state.
            int localState = 0; // -1 = below, 1 = above 
            for (int i = 0; i < nv.Length; i++)
            {
                double value = nv[i];
                switch (localState)
                {
                    // The first value off the cut point opens the first run without incrementing
                    // runs, since that run is already counted.
                    case 0:
                        if (value < cutPoint)
                        {
                            nBelow += 1;
                            localState = -1;
                        }
                        else if (value > cutPoint)
                        {
                            nAbove += 1;
                            localState = 1;
                        }
                        break;

                    case -1:

                        // Values equal to the cut point fall through both tests, so they neither
                        // count nor break the current run.
                        if (value > cutPoint)
                        {
                            nAbove += 1;
                            runs += 1;
                            localState = 1;
                        }
                        else if (value < cutPoint)
                        {
                            nBelow += 1;
                        }
                        break;

                    case 1:
                        if (value < cutPoint)
                        {
                            nBelow += 1;
                            runs += 1;
                            localState = -1;
                        }
                        else if (value > cutPoint)
                        {
                            nAbove += 1;
                        }
                        break;
                }
            }

            return CalculateStatisticFromCounts(nAbove, nBelow);
        }

        private double CalculateStatisticForCategorical(CategoricalVariable cv)
        {
            // int.MaxValue is a sentinel that never equals a level index, so the first valid level
            // always starts a run.
            int lastLevel = int.MaxValue;
            runs = 0;
            int nLevels = cv.Scale.Count;
            int[] counts = new int[nLevels];
            // n counts only positions with a valid level, like counts, so the moments below leave
            // missing values out.
            int n = 0;

            // Store the counts for each level and calculate the number of runs.
            int k;
            for (k = 0; k < cv.Length; k++)
            {
                int currentLevel = cv.GetLevelIndex(k);
                // A negative index is skipped, so it neither counts nor separates runs. Its
                // neighbours with the same level merge into one run.
                if (currentLevel >= 0)
                {
                    counts[currentLevel]++;
                    n++;

                    if (currentLevel != lastLevel)
                    {
                        runs++;
                        lastLevel = currentLevel;

                    }
                }

            }

            // Calculate counts to the second and third power
            double nSquare = 0;
            double nCube = 0;
            int i;
            // The sums of squared and cubed level counts are the moments that the multi-category
            // expectation and variance need.
            for (i = 0; i < counts.Length; i ++)
            {
                double c = counts[i];
                nSquare += c * c;
                nCube += c * c * c;
            }

            // Calculate expected number of runs
            expected = (n * (1.0 + n) - nSquare) / n;

            // Calculate variance of number of runs
            double variance =
                (nSquare * (nSquare + n * (1.0 + n)) - 2 * n * nCube - (double)n * (double)n * n) /
                ((double)n * (double)n * (n - 1.0));

            Distribution = NormalDistribution.Standard;

            if (Sample.Length < 50)
            {
                // Adjust with continuity correction

                if (runs - expected < -0.5)
                    return (runs - expected + 0.5) / Math.Sqrt(variance);
                else if (runs - expected > 0.5)
                    return (runs - expected - 0.5) / Math.Sqrt(variance);
                else
                    return 0;
            }
            else
            {
                return (runs - expected) / Math.Sqrt(variance);
            }
        }

        /// <summary>
        /// Numerical samples are checked first. Any other Variable type gives an
        /// InvalidOperationException.
        /// </summary>
        protected override double CalculateStatistic()
        {
            if (Sample == null)
                ThrowException.SampleNotSpecified();

            NumericalVariable nSample = Sample as NumericalVariable;
            if (nSample != null)
                return CalculateStatisticForNumerical(nSample);

            CategoricalVariable cSample = Sample as CategoricalVariable;
            if (cSample != null)
                return CalculateStatisticForCategorical(cSample);

            throw new InvalidOperationException("Invalid sample.");
        }

        /// <summary>
        /// Creates a new <see cref="RunsTest"/> with the specified <see cref="NumericalVariable"/>.
        /// </summary>
        /// <param name="sample">The sample to test.</param>
        public RunsTest(NumericalVariable sample)
            : base(sample, HypothesisType.OneTailedUpper, 0.05, null)
        {
            // The mean is fixed here for a non-null sample, so a later change to the data does not
            // move the cut point.
            if (sample != null)
                cutPoint = sample.Mean;
        }

        /// <summary>
        /// Creates a new <see cref="RunsTest"/> with the specified <see cref="NumericalVariable"/>.
        /// </summary>
        /// <param name="sample">The sample to test.</param>
        /// <param name="cutPoint">The cut point value to use.</param>
        public RunsTest(NumericalVariable sample, double cutPoint)
            : base(sample, HypothesisType.OneTailedUpper, 0.05, null)
        {
            // Passing NaN defers to the sample mean at evaluation time.
            this.cutPoint = cutPoint;
        }

        /// <summary>
        /// Creates a new <see cref="RunsTest"/> with the specified <see cref="CategoricalVariable"/>.
        /// </summary>
        /// <param name="sample">The sample to test.</param>
        public RunsTest(CategoricalVariable sample)
            : base(sample, HypothesisType.OneTailedUpper, 0.05, null)
        {
        }

        /// <summary>
        /// Gets the number of runs in the tested sample.
        /// </summary>
        public int Runs
        {
            get
            {
                // Evaluate runs before the field is read, so the value always belongs to the
                // current sample.
                Evaluate();
                return runs;
            }
        }

        /// <summary>
        /// Gets the expected number of runs in the tested sample.
        /// </summary>
        public double RunsExpected
        {
            get
            {
                // Evaluate also sets expected, so the field is up to date before it is returned.
                Evaluate();
                return expected;
            }
        }
    }
}
