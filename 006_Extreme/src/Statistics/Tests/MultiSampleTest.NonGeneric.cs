using System;
using System.Collections.Generic;
using System.Text;
using Extreme.Statistics.Distributions;

namespace Extreme.Statistics.Tests
{
    /// <summary>
    /// Represents the base class of multi-sample hypothesis tests, which are tests for
    /// equality of distributions between two or more independent samples.
    /// </summary>
    public abstract class MultiSampleTest : HypothesisTest
    {
        /// <summary>
        /// The capacity is Int32.MaxValue, so the number of samples a test holds is not bounded by
        /// this collection.
        /// </summary>
        private VariableCollection samples = new VariableCollection(Int32.MaxValue);

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiSampleTest"/> class.
        /// </summary>
        /// <param name="hypothesisType">Type of the hypothesis.</param>
        protected MultiSampleTest(HypothesisType hypothesisType)
            : base(hypothesisType)
        {
        }

        /// <summary>
        /// Initializes a new instance of this class using the specified array of
        /// <see cref="NumericalVariable"/> objects and specified values for the type of
        /// hypothesis, the significance level and the distribution of the asymptotic test statistic.
        /// </summary>
        /// <param name="samples">An array of <see cref="NumericalVariable"/> objects representing
        ///     the samples that are to be tested for equality of distributions.</param>
        /// <param name="hypothesisType">A <see cref="HypothesisType"/> enumeration value indicating
        ///     the desired type of hypothesis.</param>
        /// <param name="significanceLevel">The significance level of the test.</param>
        /// <param name="distribution">A <see cref="ContinuousDistribution"/> representing the
        ///     distribution of the test statistic.</param>
        protected MultiSampleTest(NumericalVariable[] samples, HypothesisType hypothesisType,
            double significanceLevel, ContinuousDistribution distribution)
            : base(hypothesisType, significanceLevel, distribution)
        {
            // A null array leaves the test with an empty sample collection rather than throwing;
            // derived tests must cope with zero samples.
            if (samples != null)
            {
                // The samples are added to this test's own collection, so later changes to the
                // caller's array do not alter the set of samples.
                this.samples.AddRange(samples);
            }
        }

        /// <summary>
        /// Initializes a new instance of this class using the specified
        /// <see cref="VariableCollection"/> and specified values for the type of
        /// hypothesis, the significance level and the distribution of the asymptotic test statistic.
        /// </summary>
        /// <param name="samples">A variable collection containing the numeric samples that are to be tested for equality of distributions.</param>
        /// <param name="hypothesisType">A <see cref="HypothesisType"/> enumeration value indicating the desired type of hypothesis.</param>
        /// <param name="significanceLevel">The significance level of the test.</param>
        /// <param name="distribution">A <see cref="ContinuousDistribution"/> representing the distribution of the test statistic.</param>
        protected MultiSampleTest(VariableCollection samples, HypothesisType hypothesisType,
            double significanceLevel, ContinuousDistribution distribution)
            : base(hypothesisType, significanceLevel, distribution)
        {
            // A null collection, like a null array, yields an empty sample collection.
            if (samples != null)
            {
                // Every member is checked before any is added, so a non-numerical variable rejects
                // the whole collection and leaves this test's samples empty.
                foreach (Variable var in samples)
                {
                    if (!(var is NumericalVariable)) throw new ArgumentException(
                        Resources.GetString("testNotNumerical"));
                }
                // Only reached once all members are known to be NumericalVariable instances.
                this.samples.AddRange(samples);
            }
        }

        /// <summary>
        /// Gets a collection of the numeric variables (samples) associated with
        /// this test.
        /// </summary>
        /// <value>A collection of the numeric variables (samples) associated with
        /// this test.</value>
        public VariableCollection Samples
        {
            get
            {
                // The live collection is returned, so callers can add or remove samples after
                // construction.
                return samples;
            }
        }
    }
}
