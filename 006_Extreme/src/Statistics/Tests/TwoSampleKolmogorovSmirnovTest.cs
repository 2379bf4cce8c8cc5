using Extreme.Mathematics;
using Extreme.Statistics.Distributions;
using System;

namespace Extreme.Statistics.Tests
{
    /// <summary>
    /// Performs a two-sample Kolmogorov-Smirnov test to determine if to data sets have the same distribution.
    /// </summary>
    public sealed class TwoSampleKolmogorovSmirnovTest : TwoSampleTest
    {
        #region Public constructors

        /// <summary>
        /// Initializes an empty <see cref="TwoSampleKolmogorovSmirnovTest"/> object.
        /// </summary>
        public TwoSampleKolmogorovSmirnovTest()
            : base(HypothesisType.OneTailedUpper)
        { }

        /// <summary>
        /// Initializes a <see cref="TwoSampleKolmogorovSmirnovTest"/> object for the two specified sample sets.
        /// </summary>
        /// <param name="sample1">The first sample set.</param>
        /// <param name="sample2">The second sample set.</param>
        public TwoSampleKolmogorovSmirnovTest(Vector<double> sample1, Vector<double> sample2)
            : base(sample1, sample2, HypothesisType.OneTailedUpper, 0.05, null)
        { } 

        #endregion

        #region Private methods

        // Calculates the statistic
        protected override double CalculateStatistic()
        {
            if (Sample1 == null || Sample2 == null)
                throw SampleUndefined();

            // The null distribution depends only on the two sample sizes, so it is set before the
            // scan.
            var distr = new KolmogorovSmirnovDistribution(Sample1.Length, Sample2.Length);
            Distribution = distr;
            
            double maxD = 0;
            double stdProb1 = 1.0/Sample1.Length;
            double stdProb2 = 1.0/Sample2.Length;

            var sample1 = Sample1.ToArray();
            Array.Sort(sample1);

            var sample2 = Sample2.ToArray();
            Array.Sort(sample2);

            int index2 = 0;
            double cum = 0;
            // cum tracks F2 - F1 at each point while both sorted samples are walked together, and
            // maxD keeps its largest absolute value.
            for (int i = 0; i < sample1.Length; i++)
            {
                double x = sample1[i];
                while (index2 < sample2.Length && sample2[index2] < x)
                {
                    index2++;
                    cum += stdProb2;
                    if (cum > maxD)
                        maxD = cum;
                }

                // All values of sample2 equal to x are consumed together, and the distance is only
                // compared once every duplicate of x in sample1 has been counted as well.
                while (index2 < sample2.Length && sample2[index2] == x)
                {
                    index2++;
                    cum += stdProb2;
                }
                cum -= stdProb1;
                if (i + 1 < sample1.Length && sample1[i + 1] == x)
                    continue;
                if (cum > maxD)
                    maxD = cum;
                else if (-cum > maxD)
                    maxD = -cum;

                // The scan stops once sample2 is exhausted. From there, cum only decreases toward
                // zero, so its absolute value cannot exceed the maximum already recorded.
                if (index2 == sample2.Length)
                    break;
            }
            return maxD;
        } 
        #endregion

        #region Public properties

        /// <summary>
        /// Gets the name of this test.
        /// </summary>
        /// <value>The test name.</value>
        public override string Name
        {
            get { return "Two sample Kolmogorov-Smirnov test"; }
        } 
        #endregion
    }

}
