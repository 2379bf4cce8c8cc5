using System;
using Extreme.Mathematics;

namespace Extreme.DataAnalysis
{
    /// <summary>
    /// The common aggregators that the callers name (the older Extreme.Collections.Aggregators holds the rest
    /// of the set over an older accumulator generation).
    /// </summary>
    public static partial class Aggregators
    {
        static readonly AggregatorGroup<double> standardDeviation =
            new AggregatorGroup<double>.Aggregator<double>("StandardDeviation", StandardDeviationOf);
        static readonly TypePreservingAggregatorGroup median = new MedianGroup();

        /// <summary>Gets an aggregator group that computes the (sample) standard deviation of the values.</summary>
        public static AggregatorGroup<double> StandardDeviation { get { return standardDeviation; } }

        /// <summary>Gets an aggregator group that computes the median of the values.</summary>
        public static TypePreservingAggregatorGroup Median { get { return median; } }

        static double StandardDeviationOf(Vector<double> values)
        {
            int n = values.Length;
            double mean = 0, sum = 0;
            for (int i = 0; i < n; i++) mean += values[i];
            mean /= n;
            for (int i = 0; i < n; i++) { double d = values[i] - mean; sum += d * d; }
            return Math.Sqrt(sum / (n - 1));
        }

        sealed class MedianGroup : TypePreservingAggregatorGroup
        {
            public MedianGroup() : base("Median") { }

            public override bool TrySpecialize(Type type, out IAggregator aggregator)
            {
                if (type != typeof(double)) { aggregator = null; return false; }
                aggregator = new Aggregator<double, double>.FunctionAggregator(MedianOf);
                return true;
            }

            static double MedianOf(Vector<double> values)
            {
                if (values.Length == 0) return double.NaN;
                double[] sorted = values.ToArray();
                Array.Sort(sorted);
                int h = sorted.Length / 2;
                return sorted.Length % 2 == 1 ? sorted[h] : 0.5 * (sorted[h - 1] + sorted[h]);
            }
        }
    }
}

namespace Extreme.Mathematics
{
    public abstract partial class Vector<T>
    {
        /// <summary>Aggregates the elements of this vector with an aggregator whose result has the element type.</summary>
        public T Aggregate(global::Extreme.DataAnalysis.TypePreservingAggregatorGroup aggregator)
        {
            return aggregator.Aggregate(this);
        }
    }
}
