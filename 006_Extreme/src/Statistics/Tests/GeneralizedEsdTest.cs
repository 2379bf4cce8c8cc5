using System;
using Extreme.Mathematics;
using Extreme.Mathematics.Curves;
using Extreme.Statistics.Distributions;
using Extreme.DataAnalysis;

namespace Extreme.Statistics.Tests
{
    /// <summary>
    /// Generalized ESD test for outliers.
    /// </summary>
    public class GeneralizedEsdTest : OneSampleTest
    {
        // Number of maximal outliers to test for.
        private int maxOutliers = -1;
        // Number of actual outliers.
        private int actualOutliers;
        // The statistics
        private SimpleHypothesisTest[] statTests;
        // Z values
        private Vector<double> z;
        private int[] lastIndex;

        #region Public constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralizedEsdTest"/> class.
        /// </summary>
        public GeneralizedEsdTest()
            : base()
        { }

        /// <summary>
        /// Initializes a new <see cref="GeneralizedEsdTest"/> instance for the specified sample and number of outliers.
        /// </summary>
        /// <param name="sample">The sample data.</param>
        /// <param name="numberOfOutliers">The number of outliers to test for.</param>
        public GeneralizedEsdTest(Vector<double> sample, int numberOfOutliers)
            : this(sample, numberOfOutliers, HypothesisType.TwoTailed)
        { }

        /// <summary>
        /// Initializes a new <see cref="GeneralizedEsdTest"/> instance for the specified sample, the number of outliers, 
        /// and hypothesis type.
        /// </summary>
        /// <param name="sample">The sample data.</param>
        /// <param name="numberOfOutliers">The number of outliers to test for.</param>
        /// <param name="side">Which tail of the distribution to use.</param>
        public GeneralizedEsdTest(Vector<double> sample, int numberOfOutliers, HypothesisType side)
            : base(sample, side)
        {
            CF.O(sample, nameof(sample));
            if (numberOfOutliers < 1 || numberOfOutliers > sample.Length)
                throw new ArgumentOutOfRangeException(nameof(numberOfOutliers));

            maxOutliers = numberOfOutliers;
        }

        #endregion

        #region Private methods

        // Calculates the statistic
        protected override double CalculateStatistic()
        {
            // When no count was given, the default is at most 10 and never more than half the
            // sample. For example, a sample of 7 gives Min(10, 3) = 3.
            if (maxOutliers < 0)
                maxOutliers = Math.Min(10, Sample.Length / 2);

            var sample = Sample;
            int sampleSize = Sample.Length;

            actualOutliers = 0;
            Distribution = null;
            z = Vector.Create<double>(maxOutliers);
            lastIndex = new int[maxOutliers];
            statTests = new SimpleHypothesisTest[maxOutliers];

            // Each pass tests one more candidate outlier against the sample with the previous
            // candidates removed. The null distribution for pass i uses sampleSize - i
            // observations.
            for (int i = 0; i < maxOutliers; i++)
            {
                var mean = Stats.Mean(sample);
                var stDev = Stats.StandardDeviation(sample);

                int index;
                switch (HypothesisType)
                {
                    case HypothesisType.TwoTailed:
                        var d = sample - mean;
                        z[i] = Vector.AbsoluteMax(d, out index) / stDev;
                        break;
                    case HypothesisType.OneTailedUpper:
                        var m = sample.Max(out index);
                        z[i] = (m - mean) / stDev;
                        break;
                    case HypothesisType.OneTailedLower:
                        m = sample.Min(out index);
                        z[i] = (mean - m) / stDev;
                        break;
                    default:
                        throw new InvalidOperationException();
                }

                var name = "Generalized ESD test for " + (i + 1) + " outlier" + (i > 0 ? "s" : "");
                var distr = new GrubbsDistribution(sampleSize - i);
                statTests[i] = new SimpleHypothesisTest(name, z[i], distr, HypothesisType);

                // actualOutliers keeps the largest i that rejects, not the first one. A rejection
                // at a later step therefore counts all earlier candidates as outliers as well.
                if (statTests[i].Reject())
                {
                    actualOutliers = i + 1;
                    Distribution = distr;
                }
                // The vector is cloned once, before the first write, so the caller's sample is not
                // modified by the swap-and-shrink that follows.
                if (i == 0)
                    sample = sample.Clone();
                lastIndex[i] = index;
                // The candidate is overwritten by the value stored at the original last position
                // for this pass, so lastIndex holds positions in the shrinking working vector, not
                // in the original sample.
                sample[index] = sample[sampleSize - i - 1];
                sample = sample.GetSlice(0, sample.Length - 2);
            }

            // Fix the indexes
            for (int i = 0; i < maxOutliers; i++)
            {
                int index = lastIndex[i];
                for (int j = i - 1; j >= 0; j--)
                    if (lastIndex[j] == index)
                    {
                        lastIndex[i] = sampleSize - j - 1;
                        break;
                    }
            }
            // If no step rejects, the test reports against the single-outlier distribution.
            if (Distribution == null)
                Distribution = statTests[0].Distribution;

            // The statistics are indexed from 1 so that element k corresponds to the test for k
            // outliers. The vector is then protected because it is exposed through Statistics.
            z.Index = Index.Default(1, maxOutliers);
            z.ProtectInPlace();

            // If there are no outliers, this returns the first statistic. Otherwise it returns the
            // statistic for the largest rejected count.
            return z[Math.Max(0, actualOutliers - 1)];
        } 
        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the maximum number of outliers to test for.
        /// </summary>
        /// <value>The number of outliers.</value>
        public int MaxOutliers
        {
            get { return maxOutliers; }
            set
            {
                // The upper bound is checked only when a sample is already set.
                if (value < 1 || (Sample != null && value > Sample.Length))
                    throw new ArgumentOutOfRangeException("value");
                ClearCalculatedValues();
                maxOutliers = value;
            }
        }

        /// <summary>
        /// Gets the most probable number of outliers.
        /// </summary>
        /// <value>The number of outliers.</value>
        public int NumberOfOutliers
        {
            get
            {
                DoRelevantCalculations();
                return actualOutliers;
            }
        }

        /// <summary>
        /// Gets the statistics.
        /// </summary>
        /// <value>A vector of statistics.</value>
        public Vector<double> Statistics
        {
            get { DoRelevantCalculations(); return z; }
        }

        /// <summary>
        /// Gets the hypothesis test for the specified number of outliers.
        /// </summary>
        /// <param name="numberOfOutliers">The number of outliers.</param>
        /// <returns>A hypothesis test object.</returns>
        /// <exception cref="ArgumentOutOfRangeException">The number of outliers is less than 1 or 
        /// larger than the maximum number allowed.</exception>
        public SimpleHypothesisTest GetTest(int numberOfOutliers)
        {
            DoRelevantCalculations();
            if (numberOfOutliers < 1 || numberOfOutliers > maxOutliers)
                throw new ArgumentOutOfRangeException(nameof(numberOfOutliers));
            return statTests[numberOfOutliers - 1];
        }

        /// <summary>
        /// Gets the indices of the identified outliers.
        /// </summary>
        /// <returns>A vector of indices.</returns>
        public Vector<int> GetOutlierIndexes()
        {
            DoRelevantCalculations();
            var result = new int[actualOutliers];
            Array.Copy(lastIndex, result, actualOutliers);
            return Vector.Create(result);
        }

        /// <summary>
        /// Gets the indices of the rejected outliers according to the specified signifance-level.
        /// </summary>
        /// <param name="significanceLevel">The signifance level.</param>
        /// <returns>A vector of indexes, each identifying an outlier in the sample.</returns>
        /// <remarks>The returned vector may be of length 0.</remarks>
        public Vector<int> GetOutlierIndexes(double significanceLevel)
        {
            DoRelevantCalculations();
            int nOut = 0;
            // As with the primary count, the result is the largest number of outliers whose
            // statistic exceeds its critical value, even if a smaller count does not.
            for (int i = 0; i < maxOutliers; i++)
                if (z[i] > statTests[i].GetUpperCriticalValue(significanceLevel))
                    nOut = i + 1;
            var result = new int[nOut];
            Array.Copy(lastIndex, result, nOut);
            return Vector.Create(result);
        }

        /// <summary>
        /// Gets the name of the test.
        /// </summary>
        /// <value>The test name.</value>
        public override string Name
        {
            get { return $"Generalized ESD test for up to {maxOutliers} outliers"; }
        } 
        #endregion
    }
}
