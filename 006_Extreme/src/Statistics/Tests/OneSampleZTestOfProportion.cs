using System;
using Extreme.Mathematics;
using Extreme.Statistics.Distributions;
using Extreme.Numerics;

namespace Extreme.Statistics.Tests
{
    /// <summary>
    /// Represents the one sample z-test of proportion.
    /// </summary>
    public sealed class OneSampleZTestOfProportion : OneSampleTest
    {
        /// <summary>
        /// -1 marks that no count was supplied.
        /// </summary>
        int sampleCount = -1;
        double sampleProportion = 0.5;

        double populationProportion;
        Func<object, bool> condition;

        /// <summary>
        /// Initializes a new instance of the <see cref="OneSampleZTestOfProportion"/> class.
        /// </summary>
        public OneSampleZTestOfProportion()
            : base(HypothesisType.TwoTailed)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneSampleZTestOfProportion"/> class
        /// with the specified count and proportion.
        /// </summary>
        /// <param name="count">The number of occurrences in the sample data.</param>
        /// <param name="proportion">The proportion to test against.</param>
        public OneSampleZTestOfProportion(int count, Double proportion)
            : this(count, proportion, HypothesisType.TwoTailed)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneSampleZTestOfProportion"/> class.
        /// </summary>
        /// <param name="count">The number of occurrences in the sample data.</param>
        /// <param name="proportion">The proportion to test against.</param>
        /// <param name="hypothesisType">Type of the hypothesis.</param>
        public OneSampleZTestOfProportion(int count, double proportion, HypothesisType hypothesisType)
            : base(hypothesisType)
        {
            // The count must be at least 2, and the proportion must lie in [0, 1].
            Verify.Argument.IsNotLessThan(count, 2, "count");
            if (proportion < 0 || proportion > 1)
                throw new ArgumentOutOfRangeException("proportion");
            this.sampleCount = count;
            this.sampleProportion = proportion;
        }


        /// <summary>
        /// Gets the name of the test.
        /// </summary>
        /// <value>The name of the test.</value>
        public override string Name
        {
            get
            {
                return "One sample z test for proportions";
            }
        }

        /// <summary>
        /// Gets or sets the expected population proportion to test against.
        /// </summary>
        /// <value>The population proportion to test against.</value>
        public double Proportion
        {
            get
            {
                return sampleProportion;
            }
            set
            {
                if (value < 0 || value > 1)
                    throw new ArgumentOutOfRangeException("value");
                ClearCalculatedValues();
                sampleProportion = value;
            }
        }

        /// <summary>
        /// Gets or sets the condition that should be met by the data items.
        /// </summary>
        public Func<object, bool> Condition
        {
            get
            {
                return condition;
            }
            set
            {
                ClearCalculatedValues();
                condition = value;
            }
        }

        /// <summary>
        /// Sets the condition that should be met by the data items counted in the proportion.
        /// </summary>
        /// <typeparam name="T">The type of data item.</typeparam>
        /// <param name="condition">The condition.</param>
        public void SetCondition<T>(Func<T, bool> condition)
        {
            ClearCalculatedValues();
            // The typed predicate is wrapped so that it can be stored as Func<object, bool>. Items
            // that are not of type T throw InvalidCastException when the condition is evaluated.
            this.condition = delegate(object x) { return condition((T)x); };
        }

        /// <summary>
        /// Gets or sets the size of the sample set.
        /// </summary>
        /// <value>The sample size.</value>
        public int SampleCount
        {
            get
            {
                if (Sample != null)
                    return Sample.Length;
                return sampleCount;
            }
            set
            {
                if (Sample != null)
                    throw CannotSetError("SampleCount");
                // At least two observations are required.
                Verify.Argument.IsNotLessThan(value, 2, "value");
                ClearCalculatedValues();
                sampleCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the sample proportion of the specified condition is met.
        /// </summary>
        /// <value>The sample proportion.</value>
        public double SampleProportion
        {
            get
            {
                if (Sample != null)
                    EnsureSampleProportion();
                return populationProportion;
            }
            set
            {
                if (Sample != null)
                    throw CannotSetError("SampleProportion");
                if (value < 0 || value > 1)
                    throw new ArgumentOutOfRangeException("value");
                ClearCalculatedValues();
                populationProportion = value;
            }
        }

        /// <summary>
        /// Counts the sample items that meet the condition. Nothing is counted when sampleCount is
        /// non-negative or no condition is set.
        /// </summary>
        void EnsureSampleProportion()
        {
            if (sampleCount >= 0)
                return;
            if (condition == null)
                return;

            int count = 0;
            for (int i = 0; i < Sample.Length; i++)
            {
                if (condition(Sample[i]))
                    count++;
            }
            populationProportion = (double)count / SampleCount;
        }

        /// <summary>
        /// Performs the statistical test.
        /// </summary>
        protected override double CalculateStatistic()
        {
            // The statistic is compared with the standard normal distribution.
            Distribution = NormalDistribution.Standard;

            if (Sample != null)
            {
                // With observed data, a condition is needed to decide which items count toward the
                // proportion.
                if (condition == null)
                    throw new InvalidOperationException("Condition cannot be null.");
                EnsureSampleProportion();
            }

            // Standard error √(p(1 - p)/n). Example: p = 0.5 and n = 100 give 0.05. When p is 0 or
            // 1 it is zero, and the division then yields infinity or NaN.
            double stdErr = Math.Sqrt(sampleProportion * (1 - sampleProportion) / SampleCount);

            return (populationProportion - sampleProportion) / stdErr;

        }
    }
}
