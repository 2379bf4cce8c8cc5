using System;
using Extreme.Statistics.Distributions;

namespace Extreme.Statistics.Tests
{
    /// <summary>
    /// Represents a two-sample z test of proportions.
    /// </summary>
    /// <remarks>For a two-sample z test, the data consists of counts and proportions for two groups.
    /// We are interested in testing the null hypothesis that the proportion of smokers is the same
    /// in two groups (for example, a group with COPD and a group with CHF), that is, we are testing
    /// the hypothesis that <i>p1</i> - <i>p2</i> = 0. Another type of
    /// hypothesis is that the difference is equal to some other value.</remarks>
    public sealed class TwoSampleZTest : HypothesisTest
    {
        #region Private variables

        private int count1;

        private int count2;

        private double proportion1;
        private double proportion2;

        private double difference;

        #endregion
        
        #region Constructors and destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TwoSampleZTest"/> class.
        /// </summary>
        public TwoSampleZTest()
            : base(HypothesisType.TwoTailed) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="TwoSampleZTest"/> class.
		/// </summary>
		/// <param name="count1">The count for sample 1.</param>
		/// <param name="proportion1">The proportion for sample 1.</param>
		/// <param name="count2">The count for sample 2.</param>
		/// <param name="proportion2">The proportion for sample 2.</param>
  		/// <param name="difference">The hypothesized difference.</param>
        /// <param name="hypothesisType">The type of hypothesis test.</param>
		public TwoSampleZTest(int count1, double proportion1, int count2, double proportion2, 
		                      double difference = 0.0, HypothesisType hypothesisType = HypothesisType.TwoTailed)
			: base(hypothesisType)
		{
			// Both counts must be at least 2, the same lower bound the Count1 and Count2 setters
			// enforce with "value <= 1".
			CF.IsPositive(count1, 2, "count1");
			CF.IsPositive(count2, 2, "count2");

			// Proportions are fractions in [0, 1], not percentages; a value such as 45 for 45% is
			// rejected here.
			if (proportion1 < 0.0 || proportion1 > 1.0)
			{
				throw new ArgumentOutOfRangeException("proportion1");
			}
			
			if (proportion2 < 0.0 || proportion2 > 1.0)
			{
				throw new ArgumentOutOfRangeException("proportion2");
			}
			
			this.count1 = count1;
			this.proportion1 = proportion1;
			this.count2 = count2;
			this.proportion2 = proportion2;
			// The hypothesized difference is not range-checked, so any value, including one
			// outside [-1, 1], is accepted.
			this.difference = difference;
		}

        #endregion
        
        #region HypothesisTestResult implementation

        /// <summary>
        /// Gets the name of the test.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get
            {
                return "Two sample z test";
            }
        }

        /// <summary>
        /// Gets or sets the hypothesized difference.
        /// </summary>
        /// <value>The difference.</value>
        public double Difference
        {
            get { return difference; }
            // Changing the difference, a count or a proportion after construction affects the next
            // call to CalculateStatistic, which reads the fields directly.
            set { ClearCalculatedValues(); difference = value; }
        }

        /// <summary>
        /// Gets or sets the first count.
        /// </summary>
        /// <value>The count.</value>
        public int Count1
        {
            get
            {
                return this.count1;
            }
            set
            {
                // Rejects 0, 1 and negative counts, matching the constructor's check.
                if (value <= 1)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                
                ClearCalculatedValues();
                this.count1 = value;
            }
        }

        /// <summary>
        /// Gets or sets the first proportion.
        /// </summary>
        /// <value>The proportion.</value>
        public double Proportion1
        {
            get
            {
                return this.proportion1;
            }
            set
            {
                if (value < 0.0 || value > 1.0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                
                ClearCalculatedValues();
                this.proportion1 = value;
            }
        }

        /// <summary>
        /// Gets or sets the second count.
        /// </summary>
        /// <value>The count.</value>
        public int Count2
        {
            get
            {
                return this.count2;
            }
            set
            {
                if (value <= 1)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                
                ClearCalculatedValues();
                this.count2 = value;
            }
        }

        /// <summary>
        /// Gets or sets the second proportion.
        /// </summary>
        /// <value>The proportion.</value>
        public double Proportion2
        {
            get
            {
                return this.proportion2;
            }
            set
            {
                if (value < 0.0 || value > 1.0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                
                ClearCalculatedValues();
                this.proportion2 = value;
            }
        }

		/// <summary>
		/// Returns the pooled z statistic and sets the reference distribution to the standard
		/// normal.
		/// </summary>
		protected override double CalculateStatistic()
		{
			Distribution = NormalDistribution.Standard;
			// Pooled proportion weighted by sample size. Example: 100 at 0.30 and 300 at 0.20
			// gives (30 + 60) / 400 = 0.225.
			double effectiveProportion = (count1 * proportion1 + count2 * proportion2)/(count1 + count2);
			// This is the variance, not yet the standard error; the square root is taken on the
			// next line. With the numbers above: 0.225 * 0.775 * (1/100 + 1/300) ≈ 0.002325.
			double stdErr = effectiveProportion * (1.0 - effectiveProportion) * (1.0 / count1 + 1.0 / count2);
			// Example: (0.30 - 0.20 - 0) / sqrt(0.002325) ≈ 2.07. If both proportions are 0 or
			// both are 1, the pooled variance is zero and the division yields infinity or NaN.
			return (proportion1 - proportion2 - Difference) / Math.Sqrt(stdErr);
		}

        #endregion
    }
}
