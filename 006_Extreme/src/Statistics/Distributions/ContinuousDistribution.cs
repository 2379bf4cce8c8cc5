using System;
using System.Collections.Generic;
using Extreme.Mathematics;

namespace Extreme.Statistics.Distributions
{
    /// <summary>
    /// The base class of continuous probability distributions. Derived classes supply the density
    /// and the distribution function; the inverse, moments and random samples have general
    /// (numerical) forms here that derived classes replace where closed forms exist.
    /// </summary>
    [Serializable]
    public abstract partial class ContinuousDistribution : Distribution
    {
        [ThreadStatic] static System.Random defaultRandom;

        protected ContinuousDistribution() { }

        public abstract double ProbabilityDensityFunction(double x);
        public abstract double DistributionFunction(double x);

        public virtual double LogProbabilityDensityFunction(double x) { return Math.Log(ProbabilityDensityFunction(x)); }

        /// <summary>The probability that a value is greater than <paramref name="x"/>.</summary>
        public virtual double SurvivorDistributionFunction(double x) { return 1.0 - DistributionFunction(x); }

        /// <summary>The probability of a value between the two bounds.</summary>
        public double DistributionFunction(double lowerBound, double upperBound) { return DistributionFunction(upperBound) - DistributionFunction(lowerBound); }

        /// <summary>The interval outside which the density is zero.</summary>
        public virtual Interval Support { get { return new Interval(double.NegativeInfinity, double.PositiveInfinity); } }

        public virtual bool IsSymmetrical { get { return false; } }

        /// <summary>The value whose distribution function equals <paramref name="probability"/>, found by bisection.</summary>
        public virtual double InverseDistributionFunction(double probability)
        {
            if (probability < 0 || probability > 1) throw new ArgumentOutOfRangeException("probability");
            Interval support = Support;
            double low = support.LowerBound, high = support.UpperBound;
            if (probability == 0) return low;
            if (probability == 1) return high;
            double step = 1.0;
            if (double.IsInfinity(low)) { low = Math.Min(0.0, double.IsInfinity(high) ? 0.0 : high) - step; while (DistributionFunction(low) > probability) { step *= 2; low -= step; } }
            step = 1.0;
            if (double.IsInfinity(high)) { high = Math.Max(0.0, low) + step; while (DistributionFunction(high) < probability) { step *= 2; high += step; } }
            for (int i = 0; i < 200 && high - low > 1e-15 * Math.Max(1.0, Math.Abs(low) + Math.Abs(high)); i++)
            {
                double mid = 0.5 * (low + high);
                if (DistributionFunction(mid) < probability) low = mid; else high = mid;
            }
            return 0.5 * (low + high);
        }

        /// <summary>The integral of t^order times the density from the lower end of the support to <paramref name="x"/>.</summary>
        public virtual double MomentFunction(int order, double x)
        {
            if (order < 0) throw new ArgumentOutOfRangeException("order");
            if (order == 0) return DistributionFunction(x);
            double low = Support.LowerBound;
            if (double.IsInfinity(low)) low = InverseDistributionFunction(1e-12);
            if (x <= low) return 0.0;
            const int n = 2000;
            double h = (x - low) / n, sum = 0.0;
            for (int i = 0; i <= n; i++)
            {
                double t = low + i * h;
                double w = i == 0 || i == n ? 1 : (i % 2 == 1 ? 4 : 2);
                sum += w * Math.Pow(t, order) * ProbabilityDensityFunction(t);
            }
            return sum * h / 3.0;
        }

        /// <summary>The probability that a value exceeds <paramref name="x"/>.</summary>
        public double RightTailProbability(double x) { return SurvivorDistributionFunction(x); }

        /// <summary>The probability that a value is at most <paramref name="x"/>.</summary>
        public double LeftTailProbability(double x) { return DistributionFunction(x); }

        public virtual double Sample(System.Random random)
        {
            if (random == null) throw new ArgumentNullException("random");
            return InverseDistributionFunction(random.NextDouble());
        }

        public double Sample() { return Sample(DefaultRandom); }

        public virtual double GetRandomVariate(System.Random random) { return Sample(random); }

        public double[] Sample(System.Random random, int count)
        {
            double[] samples = new double[count];
            SampleInto(random, samples, 0, count);
            return samples;
        }

        public void Sample(System.Random random, double[] samples) { SampleInto(random, samples, 0, samples.Length); }
        public void Sample(System.Random random, double[] samples, int startIndex, int length) { SampleInto(random, samples, startIndex, length); }
        public void SampleInto(System.Random random, IList<double> samples) { SampleInto(random, samples, 0, samples.Count); }
        public void Sample(System.Random random, Vector<double> samples) { for (int i = 0; i < samples.Length; i++) samples[i] = Sample(random); }

        public virtual void SampleInto(System.Random random, IList<double> samples, int startIndex, int length)
        {
            if (samples == null) throw new ArgumentNullException("samples");
            for (int i = 0; i < length; i++) samples[startIndex + i] = Sample(random);
        }

        static System.Random DefaultRandom { get { return defaultRandom ?? (defaultRandom = new System.Random()); } }
    }
}
