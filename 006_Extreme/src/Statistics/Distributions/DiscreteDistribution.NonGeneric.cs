using System;
using System.Collections.Generic;

namespace Extreme.Statistics.Distributions
{
    /// <summary>
    /// The base class of probability distributions over the integers. Derived classes supply the
    /// probabilities and the distribution function; the inverse and random samples have general
    /// forms here (a search over the distribution function) that derived classes may replace.
    /// </summary>
    [Serializable]
    public abstract partial class DiscreteDistribution : Distribution
    {
        [ThreadStatic] static System.Random defaultRandom;

        protected DiscreteDistribution() { }

        /// <summary>The probability of the value <paramref name="x"/>.</summary>
        public abstract double Probability(int x);

        /// <summary>The probability of a value less than or equal to <paramref name="x"/>.</summary>
        public abstract double DistributionFunction(int x);

        /// <summary>The probability of a value greater than <paramref name="x"/>.</summary>
        public virtual double SurvivorDistributionFunction(int x) { return 1.0 - DistributionFunction(x); }

        /// <summary>The probability of a value from <paramref name="lowerBound"/> up to and including <paramref name="upperBound"/>.</summary>
        public double Probability(int lowerBound, int upperBound) { return DistributionFunction(upperBound) - DistributionFunction(lowerBound - 1); }

        /// <summary>The smallest value (from 0 on) whose distribution function reaches <paramref name="probability"/>.</summary>
        public virtual int InverseDistributionFunction(double probability)
        {
            if (probability < 0 || probability > 1) throw new ArgumentOutOfRangeException("probability");
            if (DistributionFunction(0) >= probability) return 0;
            int low = 0, high = 1;
            while (DistributionFunction(high) < probability)
            {
                if (high >= int.MaxValue / 2) return int.MaxValue;
                low = high;
                high *= 2;
            }
            // DistributionFunction(low) < probability <= DistributionFunction(high)
            while (high - low > 1)
            {
                int mid = low + (high - low) / 2;
                if (DistributionFunction(mid) < probability) low = mid; else high = mid;
            }
            return high;
        }

        public virtual int Sample(System.Random random)
        {
            if (random == null) throw new ArgumentNullException("random");
            return InverseDistributionFunction(random.NextDouble());
        }

        public int Sample() { return Sample(DefaultRandom); }

        public void Sample(System.Random random, int[] samples) { SampleInto(random, samples, 0, samples.Length); }
        public void Sample(System.Random random, int[] samples, int startIndex, int length) { SampleInto(random, samples, startIndex, length); }
        public void GetRandomVariates(System.Random random, int[] samples) { Sample(random, samples); }
        public void GetRandomVariates(System.Random random, int[] samples, int startIndex, int length) { Sample(random, samples, startIndex, length); }

        public virtual void SampleInto(System.Random random, IList<int> samples, int startIndex, int length)
        {
            if (samples == null) throw new ArgumentNullException("samples");
            for (int i = 0; i < length; i++) samples[startIndex + i] = Sample(random);
        }

        static System.Random DefaultRandom { get { return defaultRandom ?? (defaultRandom = new System.Random()); } }
    }
}
