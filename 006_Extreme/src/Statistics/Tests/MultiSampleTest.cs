using System;
using System.Collections.Generic;
using System.Linq;
using Extreme.Numerics;
using Extreme.Mathematics;
using Extreme.Statistics.Distributions;
using Extreme.DataAnalysis;

namespace Extreme.Statistics.Tests
{
    /// <summary>
    /// Represents a statistical test for a random process involving multiple random samples.
    /// </summary>
    public abstract class MultiSampleTest<T> : HypothesisTest
    {
        /// <summary>
        /// Stays non-null through every constructor, so Samples never returns null; an empty list
        /// means no separate vectors were given.
        /// </summary>
        List<Vector<T>> samples;
        /// <summary>
        /// Set only by the grouping constructor, together with grouping; the other constructors
        /// leave both null.
        /// </summary>
        Vector<T> sample;
        IGrouping grouping;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="MultiSampleTest{T}"/> class.
        /// </summary>
        /// <param name="hypothesisType">Type of the hypothesis.</param>
        protected MultiSampleTest(HypothesisType hypothesisType) : base(hypothesisType)
        {
            this.samples = new List<Vector<T>>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiSampleTest{T}"/> class.
        /// </summary>
        /// <param name="samples">The data frame containing the vectors of sample data.</param>
        /// <param name="hypothesisType">Type of the hypothesis.</param>
        /// <param name="significanceLevel">Significance level.</param>
        /// <param name="distribution">The distribution of the test statistic.</param>
        protected MultiSampleTest(IDataFrame samples, HypothesisType hypothesisType,
            double significanceLevel, ContinuousDistribution distribution)
            : base(hypothesisType, significanceLevel, distribution)
        {
            this.samples = new List<Vector<T>>();
            // A null data frame leaves the test with an empty sample list instead of throwing.
            if (samples != null)
            {
                // A single column may hold whole vectors of T as its elements; those vectors are
                // added as the samples.
                if (samples.ColumnCount == 1)
                {
                    if (samples[0].ElementType == typeof(Vector<T>))
                        this.samples.AddRange((IEnumerable<Vector<T>>)samples[0]);
                }
                // Every column whose element type is exactly T becomes one sample. Columns of any
                // other type are skipped without an error.
                for (int i = 0; i < samples.ColumnCount; i++)
                {
                    IVector vector = samples[i];
                    if (vector.ElementType == typeof(T))
                        this.samples.Add(vector.As<T>());
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiSampleTest{T}"/> class.
        /// </summary>
        /// <param name="samples">The data frame containing the vectors of sample data.</param>
        /// <param name="hypothesisType">Type of the hypothesis.</param>
        /// <param name="significanceLevel">Significance level.</param>
        /// <param name="distribution">The distribution of the test statistic.</param>
        protected MultiSampleTest(IEnumerable<Vector<T>> samples, HypothesisType hypothesisType,
            double significanceLevel, ContinuousDistribution distribution)
            : base(hypothesisType, significanceLevel, distribution)
        {
            this.samples = new List<Vector<T>>();
            if (samples != null)
            {
                // The sequence is enumerated once here and its items are copied into the internal
                // list, so later changes to the caller's sequence are not seen.
                this.samples.AddRange(samples);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiSampleTest{T}"/> class.
        /// </summary>
        /// <param name="samples">Vector containing the sample data.</param>
        /// <param name="grouping">The grouping describing how samples are grouped in the data vector.</param>
        /// <param name="hypothesisType">Type of the hypothesis.</param>
        /// <param name="significanceLevel">Significance level.</param>
        /// <param name="distribution">The distribution of the test statistic.</param>
        protected MultiSampleTest(Vector<T> samples, IGrouping grouping, HypothesisType hypothesisType,
            double significanceLevel, ContinuousDistribution distribution)
            : base(hypothesisType, significanceLevel, distribution)
        {
            // The grouping form keeps all data in one vector, so the list of separate samples
            // stays empty.
            this.samples = new List<Vector<T>>();
            this.sample = samples;
            this.grouping = grouping;
        }

        /// <summary>
        /// Gets the sample data vectors.
        /// </summary>
        /// <value>The sample data vectors.</value>
        public IList<Vector<T>> Samples
        {
            get
            {
                // This is the internal list itself, not a copy; callers that add to it change the
                // samples the test uses.
                return samples;
            }
        }

        /// <summary>
        /// Gets the combined sample vector.
        /// </summary>
        /// <value>The combined sample vector.</value>
        public Vector<T> Sample
        {
            get
            {
                return sample;
            }
        }

        /// <summary>
        /// Gets the grouping describing how samples are grouped in the data vector.
        /// </summary>
        /// <value>The grouping.</value>
        public IGrouping Grouping
        {
            get
            {
                return grouping;
            }
        }
    }
}
