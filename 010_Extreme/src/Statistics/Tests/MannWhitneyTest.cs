/*
 * Runs a two-sample rank test. CalculateStatistic joins both samples, ranks them, sums the first
 * sample's ranks and returns the smaller of the two U values. Along the way it installs a
 * UDistribution as the test's distribution. UDistribution answers probability queries in one of
 * two ways: from a normal distribution with the U mean and variance, or, in exact mode, from a
 * table of how many arrangements give each U value. Group sizes and rank sums are stored in fields
 * that CalculateStatistic fills and the GetMeanRank, GetSumOfRanks and GetCount accessors read.
 */
namespace Extreme.Statistics.Tests {
    using Extreme.Mathematics;
    using Extreme.Statistics;
    using Extreme.Statistics.Distributions;
    using System;

    /// <summary>
    /// A Mann-Whitney U Test (also known as Wilcoxon rank-sum test).
    /// </summary>
    public sealed class MannWhitneyTest : TwoSampleTest {
        private int[] groupSizes;
        private double[] rankSums;
        private Exactness exactness;

        /// <summary>
        /// Returns counts[k], the number of interleavings of the two groups giving U = k, for k
        /// from 0 to n*m/2 only. It multiplies out the product over j of (1 − q^(m+j)) / (1 − q^j),
        /// with n as the smaller size. The start row is j = 1. Each later j subtracts a copy
        /// shifted by m + j, using a downward loop so old values are read. It then divides by 1 −
        /// q^j as a running sum with stride j, using an upward loop so new values are read. Example
        /// n = m = 2: start [1,1,1], then counts[2] += counts[0], giving [1,1,2].
        /// </summary>
        private static int[] CountFrequenciesInt32(int n, int m) {
            int product = n * m;
            int half = product / 2;
            // The swap makes n the smaller size, so the outer loop makes fewer passes; n*m was
            // already taken and is unchanged.
            if (m < n) {
                int temp = n;
                n = m;
                m = temp;
            }
            int[] counts = new int[half + 1];
            for (int i = 0; i <= m && i <= half; i++) {
                counts[i] = 1;
            }
            for (int j = 2; j <= n; j++) {
                int offset = m + j;
                for (int k = half; k >= offset; k--) {
                    counts[k] -= counts[k - offset];
                }
                for (int l = j; l <= half; l++) {
                    counts[l] += counts[l - j];
                }
            }
            return counts;
        }

        /// <summary>
        /// Same algorithm as CountFrequenciesInt32 with long entries.
        /// </summary>
        private static long[] CountFrequenciesInt64(int a, int b) {
            int product = a * b;
            int half = product / 2;
            if (b < a) {
                int temp = a;
                a = b;
                b = temp;
            }
            long[] counts = new long[half + 1];
            for (int i = 0; i <= b && i <= half; i++) {
                counts[i] = 1L;
            }
            for (int j = 2; j <= a; j++) {
                int offset = b + j;
                for (int k = half; k >= offset; k--) {
                    counts[k] -= counts[k - offset];
                }
                for (int m = j; m <= half; m++) {
                    counts[m] += counts[m - j];
                }
            }
            return counts;
        }

        /// <summary>
        /// Same algorithm with double entries; values beyond 2^53 are no longer exact integers.
        /// </summary>
        private static double[] CountFrequenciesDouble(int a, int b) {
            int product = a * b;
            int half = product / 2;
            if (b < a) {
                int temp = a;
                a = b;
                b = temp;
            }
            double[] counts = new double[half + 1];
            for (int i = 0; i <= b && i <= half; i++) {
                counts[i] = 1.0;
            }
            for (int j = 2; j <= a; j++) {
                int offset = b + j;
                for (int k = half; k >= offset; k--) {
                    counts[k] -= counts[k - offset];
                }
                for (int m = j; m <= half; m++) {
                    counts[m] += counts[m - j];
                }
            }
            return counts;
        }

        /// <summary>
        /// Returns the mean rank for all observations in the specified group.
        /// </summary>
        public double GetMeanRank(int groupIndex) {
            eek();
            if ((groupIndex < 0) || (groupIndex >= this.groupSizes.Length)) {
                throw new ArgumentOutOfRangeException("groupIndex");
            }
            // For an empty first group this is 0/0 in double arithmetic, giving NaN rather than an
            // exception.
            return this.rankSums[groupIndex] / ((double) this.groupSizes[groupIndex]);
        }

        /// <summary>
        /// Returns the sum of ranks for all observations in the specified group.
        /// </summary>
        public double GetSumOfRanks(int groupIndex) {
            eek();
            if ((groupIndex < 0) || (groupIndex >= this.groupSizes.Length)) {
                throw new ArgumentOutOfRangeException("groupIndex");
            }
            return this.rankSums[groupIndex];
        }

        /// <summary>
        /// Returns the size of the specified group.
        /// </summary>
        public int GetCount(int groupIndex) {
            eek();
            if ((groupIndex < 0) || (groupIndex >= this.groupSizes.Length)) {
                throw new ArgumentOutOfRangeException("groupIndex");
            }
            return this.groupSizes[groupIndex];
        }

        /// <summary>
        /// Besides returning the statistic, this fills groupSizes and rankSums and replaces
        /// base.Distribution, using the Exactness value current at this call. Example: Sample1
        /// {1,2} and Sample2 {3,4} give ranks 1..4 and rank sums 3 and 7. Then U1 = 4 + 3 − 3 = 4,
        /// U2 = 0, and the result is 0.
        /// </summary>
        protected override double CalculateStatistic() {
            if (ReferenceEquals(base.Sample1, null)) {
                throw OEB.O("Sample1");
            }
            if (ReferenceEquals(base.Sample2, null)) {
                throw OEB.O("Sample2");
            }
            this.groupSizes = new int[] { base.Sample1.Length, base.Sample2.Length };
            double size1 = base.Sample1.Length;
            double size2 = base.Sample2.Length;
            double total = size1 + size2;
            // Sample1 fills the first block of combined, and the loop below takes the first
            // Sample1.Length ranks as its ranks.
            double[] combined = new double[base.Sample1.Length + base.Sample2.Length];
            base.Sample1.CopyTo(combined, 0);
            base.Sample2.CopyTo(combined, base.Sample1.Length);
            double correctionTerm = 0.0;
            // correctionTerm is passed on to UDistribution, where a positive value changes the
            // variance and forces the approximation under AutoDetect.
            double[] ranks = OY.O(combined, RankTiebreaker.Average, 0.0, out correctionTerm);
            double rankSum1 = 0.0;
            for (int i = 0; i < base.Sample1.Length; i++) {
                rankSum1 += ranks[i];
            }
            // The second rank sum is N(N+1)/2 minus the first, which relies on all ranks together
            // adding up to that total.
            this.rankSums = new double[] { rankSum1, (((0.5 * total) * (total + 1.0)) - rankSum1) };
            // U1 + U2 = n1·n2, so returning the smaller one makes the result independent of which
            // sample is first.
            double u1 = ((size1 * size2) + ((0.5 * size1) * (size1 + 1.0))) - rankSum1;
            double u2 = (size1 * size2) - u1;
            base.Distribution = new UDistribution(base.Sample1.Length, base.Sample2.Length, this.exactness, correctionTerm);
            return Math.Min(u1, u2);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:MannWhitneyTest" /> class.
        /// </summary>
        public MannWhitneyTest() : base(Extreme.Statistics.Tests.HypothesisType.TwoTailed) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:MannWhitneyTest" /> class.
        /// </summary>
        public MannWhitneyTest(NumericalVariable sample1, NumericalVariable sample2) : base(sample1, sample2, Extreme.Statistics.Tests.HypothesisType.TwoTailed, 0.05, null) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:MannWhitneyTest" /> class using values and group codes.
        /// </summary>
        public MannWhitneyTest(NumericalVariable values, CategoricalVariable groups) : base(Extreme.Statistics.Tests.HypothesisType.TwoTailed) {
            if (ReferenceEquals(values, null)) {
                throw new ArgumentNullException("values");
            }
            if (ReferenceEquals(groups, null)) {
                throw new ArgumentNullException("groups");
            }
            // Only the first two groups from GroupBy become samples; level order decides which one
            // is Sample1.
            if (groups.Scale.Count != 2) {
                throw new InvalidOperationException("There must be exactly two levels in the grouping variable's categorical scale.");
            }
            NumericalVariable[] variableArray = values.GroupBy(groups);
            base.Sample1 = variableArray[0];
            base.Sample2 = variableArray[1];
        }

        /// <summary>
        /// Gets or sets the exactness of the calculations.
        /// </summary>
        public Exactness Exactness {
            get {
                return this.exactness;
            }
            // Read only when CalculateStatistic builds UDistribution, where AutoDetect is resolved
            // to Exact or Approximate.
            set {
                this.exactness = value;
            }
        }
        /// <summary>
        /// Distribution of U on 0..n·m, symmetric about n·m/2. In exact mode it keeps one count
        /// table of the smallest fitting number type, leaves the other two null, and divides counts
        /// by totalCount. In approximate mode it delegates to a normal distribution with the same
        /// mean and variance.
        /// </summary>
        private class UDistribution : ContinuousDistribution {
            private int sampleSize1;
            private int sampleSize2;
            private int maxStatistic;
            private NormalDistribution normal;
            private Exactness exactness;
            private double mean;
            private double variance;
            private int[] intCounts;
            private long[] longCounts;
            private double[] doubleCounts;
            /// <summary>
            /// C(n+m, m), the number of distinct arrangements; over the full range 0..n·m the
            /// counts add up to it.
            /// </summary>
            private double totalCount;

            public UDistribution(int n, int m, Exactness exactness, double correctionTerm) {
                this.sampleSize1 = n;
                this.sampleSize2 = m;
                this.maxStatistic = n * m;
                this.exactness = exactness;
                if (this.exactness == Extreme.Statistics.Tests.Exactness.AutoDetect) {
                    // AutoDetect picks the normal approximation when n·m exceeds 0x640 or the
                    // correction term is positive; otherwise it builds the exact table.
                    if ((this.maxStatistic > 0x640) || (correctionTerm > 0.0)) {
                        this.exactness = Extreme.Statistics.Tests.Exactness.Approximate;
                    }
                    else {
                        this.exactness = Extreme.Statistics.Tests.Exactness.Exact;
                    }
                }
                this.mean = 0.5 * this.maxStatistic;
                if (correctionTerm == 0.0) {
                    // Without correction this is n·m(n+m+1)/12; for n = m = 2 it gives 2·5/6 =
                    // 5/3.
                    this.variance = (this.mean * ((n + m) + 1.0)) / 6.0;
                }
                else {
                    double total = n + m;
                    // This is n·m/(N(N−1)) · (N³ − N − correctionTerm)/12, which reduces to the
                    // uncorrected form when the term is zero.
                    this.variance = (((this.mean * 2.0) / ((total * (total - 1.0)))) * (((total * ((total * total) - 1.0)) - correctionTerm))) / 12.0;
                }
                this.normal = new NormalDistribution(this.mean, Math.Sqrt(this.variance));
                if (this.exactness == Extreme.Statistics.Tests.Exactness.Exact) {
                    this.totalCount = Special.Combinations(n + m, m);
                    // Combinations overflows to infinity for large sizes, and that case is
                    // rejected before any table is built.
                    if (!Elementary.IsFinite(this.totalCount)) {
                        throw new ArgumentException("The sample sizes are too large.");
                    }
                    // Every entry and every partial sum up to half is at most totalCount, so the
                    // chosen type also holds the sums in DistributionFunction.
                    if (this.totalCount < 2147483647.0) {
                        this.intCounts = CountFrequenciesInt32(n, m);
                    }
                    else if (this.totalCount < 9.2233720368547758E+18) {
                        this.longCounts = CountFrequenciesInt64(n, m);
                    }
                    else {
                        this.doubleCounts = CountFrequenciesDouble(n, m);
                    }
                }
            }

            public override double Mean {
                get {
                    return this.mean;
                }
            }

            public override double Variance {
                get {
                    return this.variance;
                }
            }

            public NormalDistribution NormalApproximation {
                get {
                    return this.normal;
                }
            }

            public override double DistributionFunction(double x) {
                if (this.exactness == Extreme.Statistics.Tests.Exactness.Approximate) {
                    return this.normal.DistributionFunction(x);
                }
                if (x < 0.0) {
                    return 0.0;
                }
                if (x >= this.maxStatistic) {
                    return 1.0;
                }
                int value = (int) Math.Ceiling(x);
                // Upper-half arguments use symmetry, P(U ≤ v) = 1 − P(U ≤ max − v − 1), because
                // the table stops at half. Example n = m = 2, x = 3: 1 − 1/6 = 5/6.
                if (value > this.maxStatistic - value) {
                    return 1.0 - DistributionFunction(this.maxStatistic - value - 1);
                }
                int limit = Math.Min(value, this.maxStatistic - value);
                if (!ReferenceEquals(this.intCounts, null)) {
                    int intSum = 0;
                    for (int i = 0; i <= limit; i++) {
                        intSum += this.intCounts[i];
                    }
                    return (((double) intSum) / this.totalCount);
                }
                if (!ReferenceEquals(this.longCounts, null)) {
                    long longSum = 0L;
                    for (int j = 0; j <= limit; j++) {
                        longSum += this.longCounts[j];
                    }
                    return (((double) longSum) / this.totalCount);
                }
                double doubleSum = 0.0;
                for (int k = 0; k <= limit; k++) {
                    doubleSum += this.doubleCounts[k];
                }
                return (doubleSum / this.totalCount);
            }

            public override double ProbabilityDensityFunction(double x) {
                int value = (int) Math.Ceiling(x);
                // Folding onto the lower half keeps the table index within 0..half. Arguments
                // below 0 or above n·m fold to a negative value and get zero.
                value = Math.Min(value, this.maxStatistic - value);
                if (value < 0) {
                    return 0.0;
                }
                if (this.exactness == Extreme.Statistics.Tests.Exactness.Approximate) {
                    // The normal distribution function is evaluated at value ± 0.5 and the difference is taken.
                    return (this.normal.DistributionFunction(value + 0.5) - this.normal.DistributionFunction(value - 0.5));
                }
                if (!ReferenceEquals(this.intCounts, null)) {
                    return (((double) this.intCounts[value]) / this.totalCount);
                }
                if (!ReferenceEquals(this.longCounts, null)) {
                    return (((double) this.longCounts[value]) / this.totalCount);
                }
                return (this.doubleCounts[value] / this.totalCount);
            }
        }
    }
}
