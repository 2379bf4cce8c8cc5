using Extreme.Mathematics;
using Extreme.Statistics.Distributions;
using System;
using Extreme.DataAnalysis;

namespace Extreme.Statistics.Tests
{
    /// <summary>
    /// Performs a Student's t-test for two populations.
    /// </summary>
    public sealed class TwoSampleTTest : TwoSampleTest
    {
        private double difference = 0;

        private bool assumeEqualVariances;
        private SamplePairing pairings;

        // The count, mean and variance of the first sample
        private int count1 = 0;
        private double mean1 = 0;
        private double variance1 = 0;

        // The count, mean and variance of the second sample
        private int count2 = 0;
        private double mean2 = 0;
        private double variance2 = 0;

        // The number of degrees of freedom used to calculate the statistic.
        // This may be different from what is considered the correct degree of
        // freedom.
        private double freeDF = double.NaN;

        // The difference parameter
        private Parameter DifferenceParamter;

        #region Public constructors

        /// <summary>
        /// Initializes a new <see cref="TwoSampleTTest"/> instance.
        /// </summary>
        public TwoSampleTTest()
            : base(HypothesisType.TwoTailed)
        {}

        /// <summary>
        /// Initializes a new <see cref="TwoSampleTTest"/> instance for the specified sample summaries.
        /// </summary>
        /// <param name="count1">The size of the first sample.</param>
        /// <param name="mean1">The mean of the first sample.</param>
        /// <param name="variance1">The variance of the first sample.</param>
        /// <param name="count2">The size of the second sample.</param>
        /// <param name="mean2">The mean of the second sample.</param>
        /// <param name="variance2">The variance of the second sample.</param>
        /// <param name="difference">The true difference between the means.</param>
        /// <param name="pairing">Indicate if data are paired or not.</param>
        /// <param name="assumeEqualVariances">Indicate if the standard deviations should be assumed to be equal</param>
        /// <param name="type">Which tail of the distribution to use.</param>
        public TwoSampleTTest(int count1, double mean1, double variance1, 
            int count2, double mean2, double variance2, double difference = 0,
            SamplePairing pairing = SamplePairing.Unpaired, bool assumeEqualVariances = true,
            HypothesisType type = HypothesisType.TwoTailed)
            : base(type)
        {
            // At least two observations per group are needed, because each variance divides by
            // count - 1.
            CF.O(count1, 2, nameof(count1));
            CF.O(count2, 2, nameof(count2));
            if (variance1 <= 0) throw new ArgumentOutOfRangeException(nameof(variance1));
            if (variance2 <= 0) throw new ArgumentOutOfRangeException(nameof(variance2));

            this.count1 = count1;
            this.mean1 = mean1;
            this.variance1 = variance1;
            this.count2 = count2;
            this.mean2 = mean2;
            this.variance2 = variance2;
            this.difference = difference;
            this.assumeEqualVariances = assumeEqualVariances;
            this.pairings = pairing;
        }

        /// <summary>
        /// Initializes a new <see cref="TwoSampleTTest"/> instance for two sample sets.
        /// </summary>
        /// <param name="sample1">The first sample.</param>
        /// <param name="sample2">The second sample.</param>
        /// <param name="difference">The true difference.</param>
        public TwoSampleTTest(Vector<double> sample1, Vector<double> sample2, double difference)
            : this(sample1, sample2, difference, SamplePairing.Unpaired, true, HypothesisType.TwoTailed)
        { }

        /// <summary>
        /// Initializes a new <see cref="TwoSampleTTest"/> instance for two sample sets.
        /// </summary>
        /// <param name="sample1">The first sample.</param>
        /// <param name="sample2">The second sample.</param>
        public TwoSampleTTest(Vector<double> sample1, Vector<double> sample2)
            : this(sample1, sample2, 0, SamplePairing.Unpaired, true, HypothesisType.TwoTailed)
        { }

        /// <summary>
        /// Initializes a new <see cref="TwoSampleTTest"/> instance for two sample sets.
        /// </summary>
        /// <param name="sample1">The first sample.</param>
        /// <param name="sample2">The second sample.</param>
        /// <param name="difference">The true difference.</param>
        /// <param name="pairing">Indicate if data are paired or not.</param>
        /// <param name="assumeEqualVariances">Indicate if the standard deviations should be assumed to be equal</param>
        /// <param name="type">Which tail of the distribution to use.</param>
        public TwoSampleTTest(Vector<double> sample1, Vector<double> sample2, double difference,
            SamplePairing pairing, bool assumeEqualVariances = true, HypothesisType type = HypothesisType.TwoTailed) 
            : base(sample1, sample2, type, 0.05, null)
        {
            CF.O(sample1, nameof(sample1));
            CF.O(sample2, nameof(sample2));
            if (pairing == SamplePairing.Paired)
            {
                if (sample1.Length != sample2.Length)
                    throw new DimensionMismatchException(DimensionType.Length,
                        nameof(sample1), DimensionType.Length, nameof(sample2));
            }
            this.pairings = pairing;
            this.difference = difference;
            this.assumeEqualVariances = assumeEqualVariances;
        }

        /// <summary>
        /// Initializes a new <see cref="TwoSampleTTest"/> instance for two sample sets.
        /// </summary>
        /// <param name="sample1">The first sample.</param>
        /// <param name="sample2">The second sample.</param>
        /// <param name="pairing">Indicate if data are paired or not.</param>
        /// <param name="assumeEqualVariances">Indicate if the standard deviations should be assumed to be equal</param>
        public TwoSampleTTest(Vector<double> sample1, Vector<double> sample2,
            SamplePairing pairing, bool assumeEqualVariances)
            : this(sample1, sample2, 0, pairing, assumeEqualVariances, HypothesisType.TwoTailed)
        { }
        #endregion

        #region Private methods

        // Calculates the statistic
        protected override double CalculateStatistic()
        {
            // When samples are set, their summaries overwrite any values given directly. Values
            // given directly are used only if the corresponding sample is null.
            if (Sample1 != null)
            {
                count1 = Sample1.Length;
                mean1 = Stats.Mean(Sample1);
                variance1 = Stats.Variance(Sample1);
            }

            if (Sample2 != null)
            {
                count2 = Sample2.Length;
                mean2 = Stats.Mean(Sample2);
                variance2 = Stats.Variance(Sample2);
            }

            if (count1 < 2)
                throw new InsufficientDataException(2, count1);

            if (count2 < 2)
                throw new InsufficientDataException(2, count2);

            double sampleDifference; // Actually observed difference between sample means
            double stdError;

            // Set default t distribution
            Distribution = new StudentTDistribution(count1 + count2 - 2);

            if (pairings == SamplePairing.Paired)
            {
                if (Sample1 == null || Sample2 == null)
                    throw SampleUndefined();
                if (count1 != count2)
                    throw new DimensionMismatchException(DimensionType.Length, nameof(Sample1), DimensionType.Length,
                        nameof(Sample2));

                // Paired data are reduced to their differences, which gives a one-sample t test
                // with n - 1 degrees of freedom.
                freeDF = count1 - 1;
                var differences = Sample1 - Sample2;
                Distribution = new StudentTDistribution(freeDF);
                sampleDifference = Stats.Mean(differences);
                stdError = Stats.StandardDeviation(differences)/Math.Sqrt(count1);
            }
            else
            {
                sampleDifference = mean1 - mean2;

                if (assumeEqualVariances)
                {
                    // Assume equal standard deviations.
                    freeDF = count1 + count2 - 2;
                    Distribution = new StudentTDistribution(freeDF);

                    // This is the pooled-variance standard error. For example, with n1 = n2 = 10
                    // and variances 4 and 6, the pooled variance is (36 + 54)/18 = 5, and the
                    // standard error is √(5·0.2) = 1.
                    stdError = Math.Sqrt(((count1 - 1)*variance1 + (count2 - 1)*variance2)/freeDF*
                                         (1.0/count1 + 1.0/count2));
                }
                else
                {
                    // No assumption about the standard deviations.
                    double vn1 = variance1/count1;
                    double vn2 = variance2/count2;

                    // The effective degree of freedom is equal to N - 2 if the standard deviations are equal, and
                    // somewhere between N-2 and N/2 if not, depending on how different the standard deviations are.
                    freeDF = (vn1 + vn2)*(vn1 + vn2)/(vn1*vn1/(count1 - 1) + vn2*vn2/(count2 - 1));
                    stdError = Math.Sqrt(vn1 + vn2);
                    Distribution = new StudentTDistribution(freeDF);
                }
            }

            DifferenceParamter = new Parameter("diff", null, sampleDifference, stdError, Distribution);

            // The statistic measures the observed difference minus the hypothesized difference, in
            // standard-error units.
            return (sampleDifference - difference)/stdError;
        } 
        #endregion

        #region Public properties

        /// <summary>
        /// Gets the name of the test.
        /// </summary>
        /// <value>The test name.</value>
        public override string Name
        {
            get
            {
                switch (pairings)
                {
                    case SamplePairing.Unpaired:
                        return "Unpaired two-sample t test";
                    case SamplePairing.Paired:
                        return "Paired two-sample t test";
                    default:
                        throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Gets or sets the true difference between the first and second sample.
        /// </summary>
        /// <value>The true difference.</value>
        public double Difference
        {
            get { return difference; }
            // Setting a new difference clears cached values, so the statistic is recomputed
            // with the new difference.
            set
            {
                if (difference != value)
                    ClearCalculatedValues();
                difference = value;
            }
        }

        /// <summary>
        /// Gets or sets pairing of the two data sets. <see cref="SamplePairing"/>
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">The valye is not a valid <see cref="SamplePairing"/>
        /// value.</exception>
        public SamplePairing Pairing
        {
            get { return pairings; }
            set
            {
                if (value != SamplePairing.Unpaired && value != SamplePairing.Paired)
                    throw new ArgumentOutOfRangeException("value");
                ClearCalculatedValues();
                pairings = value;
            }
        }

        /// <summary>
        /// Gets or sets the value indicating whether the k standard deviations of the two samples 
        /// should be assumed to be equal.
        /// </summary>
        /// <value><c>true</c> if the standard deviations should be assumed to be equal;
        /// <c>false</c> otherwise.</value>
        /// <remarks>If the standard deviations are assumed to be equal, the two-sample t-test
        /// brings them together to a single, pooled estimate.</remarks>
        public bool AssumeEqualVariances
        {
            get { return assumeEqualVariances; }
            set
            {
                if (assumeEqualVariances != value)
                    ClearCalculatedValues();
                assumeEqualVariances = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of observations in the sample from the first universe.
        /// </summary>
        /// <value>The count.</value>
        public int Count1
        {
            get { return count1; }
            set
            {
                // Summary values can only be set when there is no sample, because
                // CalculateStatistic would otherwise overwrite them.
                if (Sample1 != null)
                    throw ParameterLocked(nameof(Count1));
                if (value <= 1)
                    throw new ArgumentOutOfRangeException("value");
                ClearCalculatedValues();
                count1 = value;
            }
        }

        /// <summary>
        /// Gets or sets the mean of the first sample.
        /// </summary>
        /// <value>The mean.</value>
        public double Mean1
        {
            get { return mean1; }
            set
            {
                if (Sample1 != null)
                    throw ParameterLocked(nameof(Mean1));
                ClearCalculatedValues();
                mean1 = value;
            }
        }

        /// <summary>
        /// Gets or sets the variance of the first sample.
        /// </summary>
        /// <value>The variance.</value>
        public double Variance1
        {
            get { return variance1; }
            set
            {
                if (Sample1 != null)
                    throw ParameterLocked(nameof(Variance1));
                CF.Z(value, 0.0, "value");
                ClearCalculatedValues();
                variance1 = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of observations in the sample from the second universe.
        /// </summary>
        /// <value>The count.</value>
        public int Count2
        {
            get { return count2; }
            set
            {
                if (Sample2 != null)
                    throw ParameterLocked(nameof(Count2));
                if (value <= 1)
                    throw new ArgumentOutOfRangeException("value");
                ClearCalculatedValues();
                count2 = value;
            }
        }

        /// <summary>
        /// Gets or sets the mean of the second sample.
        /// </summary>
        /// <value>The mean.</value>
        public double Mean2
        {
            get { return mean2; }
            set
            {
                if (Sample2 != null)
                    throw ParameterLocked(nameof(Mean2));
                ClearCalculatedValues();
                mean2 = value;
            }
        }

        /// <summary>
        /// Gets or sets the variance of the second sample.
        /// </summary>
        /// <value>The variance.</value>
        public double Variance2
        {
            get { return variance2; }
            set
            {
                if (Sample2 != null)
                    throw ParameterLocked(nameof(Variance2));
                CF.Z(value, 0.0, "value");
                ClearCalculatedValues();
                variance2 = value;
            }
        }

        /// <summary>
        /// Gets the number of degrees of freedom used to determine the statistics.
        /// </summary>
        /// <value>The number of degrees of freedom.</value>
        public double DegreesOfFreedom => freeDF;

        /// <summary>
        /// Gets a <see cref="Parameter"/> object that represent the estimated difference 
        /// between the sample means.
        /// </summary>
        /// <returns>A <see cref="Parameter"/> object.</returns>
        public Parameter GetDifferenceEstimate()
        {
            // Reading Statistic forces the calculation that fills DifferenceParamter. Without this
            // read, the method could return null.
            var unused = Statistic;
            return DifferenceParamter;
        } 
        #endregion
    }
}
