using System;
using System.Linq;
using Extreme.Mathematics;

namespace Extreme.DataAnalysis
{
    public partial class IntervalIndex<T>
    {
        /// <summary>
        /// The intervals between consecutive <paramref name="bounds"/>, which must increase; the special bins add an
        /// interval from minus infinity to the first bound and one from the last bound to plus infinity.
        /// </summary>
        public IntervalIndex(T[] bounds, SpecialBins specialBins)
            : base(Math.Max(GetEffectiveBounds(bounds, specialBins) - 1, 0))
        {
            if (bounds == null) throw new ArgumentNullException("bounds");
            CheckBounds(bounds);
            var all = bounds.AsEnumerable();
            if ((specialBins & SpecialBins.BelowMinimum) != 0) all = new[] { Operations<T>.Negate(Operations<T>.PositiveInfinity) }.Concat(all);
            if ((specialBins & SpecialBins.AboveMaximum) != 0) all = all.Concat(new[] { Operations<T>.PositiveInfinity });
            bins = all.ToArray();
        }

        /// <summary><paramref name="numberOfIntervals"/> intervals of equal width from <paramref name="lowerBound"/> to <paramref name="upperBound"/>.</summary>
        public IntervalIndex(T lowerBound, T upperBound, int numberOfIntervals, SpecialBins specialBins)
            : this(EqualBounds(lowerBound, upperBound, numberOfIntervals), specialBins)
        {
            isLinear = (specialBins & (SpecialBins.BelowMinimum | SpecialBins.AboveMaximum)) == 0;
        }

        static T[] EqualBounds(T lowerBound, T upperBound, int numberOfIntervals)
        {
            if (numberOfIntervals < 1) throw new ArgumentOutOfRangeException("numberOfIntervals");
            var width = Operations<T>.Divide(Operations<T>.Subtract(upperBound, lowerBound), Operations<T>.FromInt32(numberOfIntervals));
            var bounds = new T[numberOfIntervals + 1];
            for (int i = 0; i < numberOfIntervals; i++)
                bounds[i] = Operations<T>.Add(lowerBound, Operations<T>.Multiply(Operations<T>.FromInt32(i), width));
            bounds[numberOfIntervals] = upperBound;
            return bounds;
        }
    }

    /// <summary>Creates histograms: the counts of the values of a vector in each bin.</summary>
    public static partial class Histogram
    {
        /// <summary>The number of observations at each level of <paramref name="sample"/>.</summary>
        public static Vector<double> CreateHistogram(ICategoricalVector sample)
        {
            if (sample == null) throw new ArgumentNullException("sample");
            var counts = new double[sample.CategoryIndex.Length];
            var levels = sample.LevelIndexes;
            for (int i = 0; i < levels.Length; i++)
                if (levels[i] >= 0) counts[levels[i]]++;
            var result = Vector.Create(counts);
            result.Index = sample.CategoryIndex;
            return result;
        }

        /// <summary>The number of values in each interval of <paramref name="bins"/>; values outside them are not counted.</summary>
        public static Histogram<Interval<T>> CreateHistogram<T>(Vector<T> values, IntervalIndex<T> bins) where T : IComparable<T>
        {
            if (values == null) throw new ArgumentNullException("values");
            if (bins == null) throw new ArgumentNullException("bins");
            var counts = new double[bins.Length];
            for (int i = 0; i < values.Length; i++)
            {
                if (values.IsMissing(i)) continue;
                int bin = bins.Lookup(values[i]);
                if (bin >= 0) counts[bin]++;
            }
            return new Histogram<Interval<T>>(counts, bins, ArrayMutability.MutableValues);
        }
    }
}

namespace Extreme.Statistics.Distributions
{
    using Extreme.DataAnalysis;

    public abstract partial class ContinuousDistribution
    {
        /// <summary>The expected number of <paramref name="total"/> observations in each interval of <paramref name="bins"/>.</summary>
        public Histogram<Interval<double>> GetExpectedHistogram(IntervalIndex<double> bins, double total)
        {
            if (bins == null) throw new ArgumentNullException("bins");
            var expected = new double[bins.Length];
            for (int i = 0; i < expected.Length; i++)
                expected[i] = total * (DistributionFunction(bins.GetUpperBound(i)) - DistributionFunction(bins.GetLowerBound(i)));
            return new Histogram<Interval<double>>(expected, bins, ArrayMutability.Immutable);
        }
    }

    public abstract partial class DiscreteDistribution
    {
        /// <summary>The expected number of <paramref name="total"/> observations at each value of <paramref name="values"/>.</summary>
        public Histogram<int> GetExpectedHistogram(Index<int> values, double total)
        {
            if (values == null) throw new ArgumentNullException("values");
            return new Histogram<int>(values.Select(k => total * Probability(k)).ToArray(), values, ArrayMutability.Immutable);
        }

        /// <summary>The expected number of <paramref name="total"/> observations in each interval [lower, upper) of <paramref name="bins"/>.</summary>
        public Histogram<Interval<int>> GetExpectedHistogram(Index<Interval<int>> bins, double total)
        {
            if (bins == null) throw new ArgumentNullException("bins");
            return new Histogram<Interval<int>>(bins.Select(b => total * Probability(b.LowerBound, b.UpperBound - 1)).ToArray(), bins, ArrayMutability.Immutable);
        }
    }
}
