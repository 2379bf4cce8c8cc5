using System;
using Extreme.Mathematics;
using Extreme.Statistics.Distributions;
using Extreme.DataAnalysis;

namespace Extreme.Statistics.Tests
{
    /// <summary>
    /// Performs a runs test for randomness.
    /// </summary>
    public sealed class RunsTest<T> : OneSampleTest<T>
    {
        private T cutPoint;
        private int runCount;
        private double expectedMean;

        public RunsTest(Vector<T> sample)
            : base(sample)
        {
            // By default the cut point is the sample mean. If the sample is null, the cut point
            // stays at default(T) until Execute checks it for NaN.
            if (sample != null)
                cutPoint = Operations<T>.FromDouble(Stats.Mean(sample));
        }
        public RunsTest(Vector<T> sample, T cutPoint)
            : base(sample)
        {
            this.cutPoint = cutPoint;
        }

        public RunsTest(CategoricalVector<T> sample)
            : base(sample)
        {}


        // Performs the runs test. n1 and n2 are the number of above and below the cut point
        // respectively. Returns the test statistic.
        private double Execute(int n1, int n2)
        {
            // Here n holds 2·n1·n2, not the sample size. With n1 = n2 = 5, n = 50 and n12 = 10, so
            // the expected number of runs is 1 + 50/10 = 6, and the variance is 50·40/(100·9) ≈
            // 2.22.
            double n = 2 * (double)n1 * n2;
            double n12 = (double)n1 + n2;
            expectedMean = 1.0 + n/(n1 + n2);
            double sigma = System.Math.Sqrt(n*(n - n12)/(n12*n12*(n12 - 1)));
            Distribution = NormalDistribution.Standard;
            return (runCount - expectedMean)/sigma;
        }


        // Performs the runs test. Returns the test statistic.
        private double Execute(Vector<T> sample)
        {
            if (Operations<T>.IsNaN(cutPoint))
                cutPoint = Operations<T>.FromDouble(Stats.Mean(sample));

            int n1 = 0;
            int n2 = 0;
            runCount = 1;
            // Values equal to the cut point are ignored. They neither count toward n1 or n2 nor
            // end a run.
            int isBelow = 0;    // 1 = above, -1 = below, 0 = undecided
            for (int i = 0; i < sample.Length; i++)
            {
                T item = sample[i];
                switch (isBelow)
                {
                    case -1:
                        if (Operations<T>.LessThan(item, cutPoint))
                            n1++;
                        else if (Operations<T>.GreaterThan(item, cutPoint))
                        {
                            n2++;
                            runCount++;
                            isBelow = 1;
                        }
                        break;
                    case 1:
                        if (Operations<T>.LessThan(item, cutPoint))
                        {
                            n1++;
                            runCount++;
                            isBelow = -1;
                        }
                        else if (Operations<T>.GreaterThan(item, cutPoint))
                            n2++;
                        break;
                    case 0:
                        if (Operations<T>.LessThan(item, cutPoint))
                        {
                            n1++;
                            isBelow = -1;
                        }
                        else if (Operations<T>.GreaterThan(item, cutPoint))
                        {
                            n2++;
                            isBelow = 1;
                        }
                        break;
                }
            }
            // Inside the loop, n1 counts values below the cut point and n2 counts values above it.
            // The formula is symmetric in its two arguments, so the order of n2 and n1 here does
            // not change the result.
            return Execute(n2, n1);
        }


        // Performs the runs test. Returns the test statistic.
        private double Execute(ICategoricalVector sample)
        {
            // int.MaxValue never matches a level index, so the first valid item always starts a
            // run.
            int prev = int.MaxValue;
            runCount = 0;
            int[] countByLevel = new int[sample.CategoryIndex.Length];
            int n = 0;

            var indexes = sample.LevelIndexes;
            for (int i = 0; i < sample.Length; i++)
            {
                int index = indexes.GetValue(i);

                // Negative level indexes mark missing values. These are skipped without breaking
                // the current run, and they are not included in n.
                if (index < 0) continue;

                countByLevel[index]++;
                n++;
                if (index != prev)
                {
                    runCount++;
                    prev = index;
                }
            }

            // Calculate expected
            double d1 = 0;
            double d2 = 0;
            for (int i = 0; i < countByLevel.Length; i++)
            {
                double c = countByLevel[i];
                d1 += c * c;
                d2 += c * c * c;
            }
            // This is the multi-category expected number of runs: (n(n+1) - Σc²)/n. For counts 3
            // and 2 with n = 5, that gives (30 - 13)/5 = 3.4.
            expectedMean = (n * (1.0 + n) - d1) / n;

            // Calculate variance
            double var = System.Math.Sqrt(
                (d1 * (d1 + n * (1.0 + n)) - 2 * n * d2 - (double) n * n * n) / ((double) n * n * (n - 1.0)));

            // Set the null distribution
            Distribution = NormalDistribution.Standard;

            // Do continuity correction if the sample size is smaller than 50.
            if (Sample.Length < 50)
            {
                // The continuity correction moves the count half a run toward the expectation. A
                // difference within ±0.5 gives a statistic of 0.
                if (runCount - expectedMean < -0.5)
                    return (runCount - expectedMean + 0.5)/var;
                else if (runCount - expectedMean > 0.5)
                    return (runCount - expectedMean - 0.5)/var;
                else
                    return 0;
            }

            return (runCount - expectedMean)/var;
        }


        // Calculates the statistic
        protected override double CalculateStatistic()
        {
            if (Sample == null)
                throw SampleUndefined();

            // The categorical check must come first, because a categorical sample would otherwise
            // be treated as a plain numeric vector.
            var cat = Sample as CategoricalVector<T>;
            if (cat != null)
                return Execute((ICategoricalVector)cat);
            if (Sample is Vector<T> vec)
                return Execute(vec);
            throw new InvalidOperationException("Invalid sample.");
        }

        /// <summary>
        /// Gets the name of the test.
        /// </summary>
        /// <value>The test name.</value>
        public override string Name
        {
            get { return "Runs test"; }
        }

        /// <summary>
        /// Gets the number of runs.
        /// </summary>
        /// <value>The number of runs.</value>
        public int Runs
        {
            get
            {
                DoRelevantCalculations();
                return runCount;
            }
        }
        
        /// <summary>
        /// Gets the expected number of runs if the data are randomly distributed along the specified cut point.
        /// </summary>
        /// <value>The number of runs.</value>
        public double RunsExpected
        {
            get
            {
                DoRelevantCalculations();
                return expectedMean; 
            }
        }
    }
}
