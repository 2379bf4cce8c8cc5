using System.Collections.Generic;
using Extreme.Mathematics;
using Extreme.DataAnalysis;
using Extreme.Statistics.Distributions;

namespace Extreme.Statistics.Tests
{
    /// <summary>
    /// Provides the abstract base class for test involving multiple samples.
    /// </summary>
    /// <typeparam name="T">The type of the sampled values.</typeparam>
    public abstract class MultiSampleTest<T> : HypothesisTest
    {
        /// <summary>
        /// Always non-null after construction, so Samples never returns null; it stays empty when
        /// the data arrives as one vector plus a grouping.
        /// </summary>
        List<Vector<T>> samples;
        Vector<T> values = null;
        IGrouping grouping = null;

        /// <summary>
        /// Initializes a statisical test with the alternative hypothesis
        /// (one-sided test) or not.
        /// </summary>
        /// <param name="hypothesisType">One- or two-sided test.</param>
        protected MultiSampleTest(HypothesisType hypothesisType)
            : base(hypothesisType)
        {
            this.samples = new List<Vector<T>>();
        }

        /// <summary>
        /// Initializes a statistical test with given samples, hypothesis 
        /// type, significance level, and sampled distribution.
        /// </summary>
        /// <param name="samples">A data frame, of which each column is
        /// a sample.</param>
        /// <param name="hypothesisType">One- or two-sided test.</param>
        /// <param name="significanceLevel">Significance level of the test.</param>
        /// <param name="distribution">The distribution from which the sample
        /// data is drawn.</param>
        protected MultiSampleTest(
            IDataFrame samples, HypothesisType hypothesisType, 
            double significanceLevel, ContinuousDistribution distribution)
            : base(hypothesisType, significanceLevel, distribution)
        {
            this.samples = new List<Vector<T>>();

            // A null data frame is accepted and leaves the test with no samples rather than
            // throwing.
            if (samples != null)
            {
                for (int i = 0; i < samples.ColumnCount; i++)
                {
                    IVector v = samples[i];
                    // Columns whose element type is not exactly T are skipped without error, so
                    // Samples may hold fewer entries than the frame has columns. A frame with no
                    // matching column yields an empty list.
                    if (v.ElementType == typeof(T))
                    {
                        this.samples.Add(v.As<T>());
                    }
                }
            }
        }

        /// <summary>
        /// Initializes a statistical test with given samples, hypothesis 
        /// type, significance level, and sampled distribution.
        /// </summary>
        /// <param name="samples">A collection of vectors, each of which
        /// is a sample.</param>
        /// <param name="hypothesisType">One- or two-sided test.</param>
        /// <param name="significanceLevel">Significance level of the test.</param>
        /// <param name="distribution">The distribution from which the sample
        /// data is drawn.</param>
        protected MultiSampleTest(
            IEnumerable<Vector<T>> samples, HypothesisType hypothesisType,
            double significanceLevel, ContinuousDistribution distribution)
            : base(hypothesisType, significanceLevel, distribution)
        {
            this.samples = new List<Vector<T>>();

            if (samples != null)
            {
                // The sequence is enumerated once here and its vectors are stored by reference in
                // their original order. Later changes to the source collection do not change this
                // list.
                this.samples.AddRange(samples);
            }
        }

        /// <summary>
        /// Initializes a statistical test with given samples, hypothesis 
        /// type, significance level, and sampled distribution.
        /// </summary>
        /// <param name="samples">A vector of values to be split into 
        /// samples based on a grouping.</param>
        /// <param name="grouping">The grouping by which to split the
        /// sample into different sample.</param>
        /// <param name="hypothesisType">One- or two-sided test.</param>
        /// <param name="significanceLevel">Significance level of the test.</param>
        /// <param name="distribution">The distribution from which the sample
        /// data is drawn.</param>
        protected MultiSampleTest(Vector<T> samples, IGrouping grouping, 
            HypothesisType hypothesisType, 
            double significanceLevel, ContinuousDistribution distribution)
            : base(hypothesisType, significanceLevel, distribution)
        {
            // In this form the samples stay combined in one vector. The split is described only by
            // the grouping, which is kept as given, including null.
            this.samples = new List<Vector<T>>();

            values = samples;
            this.grouping = grouping;
        }

        /// <summary>
        /// Gets the list of data samples for this test.
        /// </summary>
        public IList<Vector<T>> Samples
        {
            // The list itself is returned, so adding or removing items through this property
            // changes the samples the test uses.
            get { return this.samples; }
        }

        /// <summary>
        /// Gets the vector of values that is split into samples by the grouping.
        /// </summary>
        public Vector<T> Sample
        {
            get { return values; }
        }

        /// <summary>
        /// This is null unless the grouping constructor was used.
        /// </summary>
        public IGrouping Grouping
        {
            get { return grouping; }
        }
    }
}
