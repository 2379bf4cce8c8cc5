using System;
using System.Collections.Generic;
using Extreme.Mathematics;

namespace Extreme.DataAnalysis
{
    // The moment aggregators Stats reads: mean, variance, skewness, kurtosis, and the two-vector ones
    // (weighted mean, weighted standard deviation, covariance).
    public static partial class Aggregators
    {
        static readonly AggregatorGroup<double> mean = new MeanGroup();
        static readonly AggregatorGroup<double> variance = new AggregatorGroup<double>.Aggregator<double>("Variance", VarianceOf);
        static readonly AggregatorGroup<double> skewness = new AggregatorGroup<double>.Aggregator<double>("Skewness", SkewnessOf);
        static readonly AggregatorGroup<double> kurtosis = new AggregatorGroup<double>.Aggregator<double>("Kurtosis", KurtosisOf);
        static readonly Aggregator2Group<double> weightedMean = new Aggregator2Group<double>("WeightedMean", WeightedMeanOf);
        static readonly Aggregator2Group<double> weightedStandardDeviation = new Aggregator2Group<double>("WeightedStandardDeviation", WeightedStandardDeviationOf);
        static readonly Aggregator2Group<double> covariance = new Aggregator2Group<double>("Covariance", CovarianceOf);

        static readonly AggregatorGroup<double> count = new AggregatorGroup<double>.Aggregator<double>("Count", CountOf);

        /// <summary>Gets an aggregator group that counts the values that are not missing.</summary>
        public static AggregatorGroup<double> Count { get { return count; } }

        static double CountOf(Vector<double> values)
        {
            int count = 0;
            for (int i = 0; i < values.Length; i++) if (!values.IsMissing(i)) count++;
            return count;
        }

        public static AggregatorGroup<double> Mean { get { return mean; } }
        public static AggregatorGroup<double> Variance { get { return variance; } }
        public static AggregatorGroup<double> Skewness { get { return skewness; } }
        public static AggregatorGroup<double> Kurtosis { get { return kurtosis; } }
        public static Aggregator2Group<double> WeightedMean { get { return weightedMean; } }
        public static Aggregator2Group<double> WeightedStandardDeviation { get { return weightedStandardDeviation; } }
        public static Aggregator2Group<double> Covariance { get { return covariance; } }

        static double MeanOf(Vector<double> values)
        {
            double sum = 0;
            for (int i = 0; i < values.Length; i++) sum += values[i];
            return sum / values.Length;
        }

        // Sums of the 2nd, 3rd and 4th powers of the deviations from the mean.
        static void Moments(Vector<double> values, out double m2, out double m3, out double m4)
        {
            double m = MeanOf(values);
            m2 = m3 = m4 = 0;
            for (int i = 0; i < values.Length; i++)
            {
                double d = values[i] - m, d2 = d * d;
                m2 += d2; m3 += d2 * d; m4 += d2 * d2;
            }
        }

        static double VarianceOf(Vector<double> values)
        {
            double m2, m3, m4;
            Moments(values, out m2, out m3, out m4);
            return m2 / (values.Length - 1);
        }

        static double SkewnessOf(Vector<double> values)
        {
            double m2, m3, m4;
            Moments(values, out m2, out m3, out m4);
            return values.Length * m3 * Math.Sqrt((values.Length - 1) / (m2 * m2 * m2)) / (values.Length - 2);
        }

        static double KurtosisOf(Vector<double> values)
        {
            double m2, m3, m4;
            Moments(values, out m2, out m3, out m4);
            return values.Length * m4 / (m2 * m2) - 3;
        }

        static double WeightedMeanOf(double[] values, double[] weights)
        {
            double sum = 0, sumW = 0;
            for (int i = 0; i < values.Length; i++) { sum += weights[i] * values[i]; sumW += weights[i]; }
            return sum / sumW;
        }

        // The weights are normalized to unit sum; the estimate is the population (biased) one.
        static double WeightedStandardDeviationOf(double[] values, double[] weights)
        {
            double m = WeightedMeanOf(values, weights), sum = 0, sumW = 0;
            for (int i = 0; i < values.Length; i++) { double d = values[i] - m; sum += weights[i] * d * d; sumW += weights[i]; }
            return Math.Sqrt(sum / sumW);
        }

        // Pairs in which either value is missing (NaN) are left out.
        static double CovarianceOf(double[] x, double[] y)
        {
            int n = 0;
            double mx = 0, my = 0, sum = 0;
            for (int i = 0; i < x.Length; i++) if (!double.IsNaN(x[i]) && !double.IsNaN(y[i])) { mx += x[i]; my += y[i]; n++; }
            mx /= n; my /= n;
            for (int i = 0; i < x.Length; i++) if (!double.IsNaN(x[i]) && !double.IsNaN(y[i])) sum += (x[i] - mx) * (y[i] - my);
            return sum / (n - 1);
        }
    }

    /// <summary>A named aggregator over pairs of vectors of equal length.</summary>
    public sealed class Aggregator2Group<T>
    {
        readonly Func<double[], double[], T> function;

        public Aggregator2Group(string name, Func<double[], double[], T> function)
        {
            Name = name;
            this.function = function;
        }

        public string Name { get; private set; }

        public T Aggregate<U>(Vector<U> values1, Vector<U> values2)
        {
            if (values1.Length != values2.Length)
                throw new DimensionMismatchException(DimensionType.Length, "values1", DimensionType.Length, "values2");
            return function(values1.Cast<double>().ToArray(), values2.Cast<double>().ToArray());
        }
    }
}
