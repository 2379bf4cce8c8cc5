using System;

namespace Extreme.Statistics.Distributions
{
    /// <summary>The binomial distribution: the number of successes in a number of independent trials.</summary>
    [Serializable]
    public class BinomialDistribution : DiscreteDistribution
    {
        readonly int numberOfTrials;
        readonly double probabilityOfSuccess;

        public BinomialDistribution(int numberOfTrials, double probabilityOfSuccess)
        {
            if (numberOfTrials < 0) throw new ArgumentOutOfRangeException("numberOfTrials");
            if (probabilityOfSuccess < 0 || probabilityOfSuccess > 1) throw new ArgumentOutOfRangeException("probabilityOfSuccess");
            this.numberOfTrials = numberOfTrials;
            this.probabilityOfSuccess = probabilityOfSuccess;
        }

        public int NumberOfTrials { get { return numberOfTrials; } }
        public double ProbabilityOfSuccess { get { return probabilityOfSuccess; } }

        public override double Mean { get { return numberOfTrials * probabilityOfSuccess; } }
        public override double Variance { get { return numberOfTrials * probabilityOfSuccess * (1 - probabilityOfSuccess); } }

        public override double Probability(int x)
        {
            if (x < 0 || x > numberOfTrials) return 0;
            double p = probabilityOfSuccess;
            if (p == 0) return x == 0 ? 1 : 0;
            if (p == 1) return x == numberOfTrials ? 1 : 0;
            int n = numberOfTrials;
            double logC = Extreme.Mathematics.Special.LogGamma(n + 1) - Extreme.Mathematics.Special.LogGamma(x + 1) - Extreme.Mathematics.Special.LogGamma(n - x + 1);
            return Math.Exp(logC + x * Math.Log(p) + (n - x) * Math.Log(1 - p));
        }

        public override double DistributionFunction(int x)
        {
            if (x < 0) return 0;
            if (x >= numberOfTrials) return 1;
            return Extreme.Mathematics.Special.RegularizedBeta(numberOfTrials - x, x + 1, 1 - probabilityOfSuccess);
        }

        public override int Sample(System.Random random) { return Sample(random, numberOfTrials, probabilityOfSuccess); }

        /// <summary>Returns a binomial variate by counting successes in <paramref name="trials"/> trials.</summary>
        public static int Sample(System.Random random, int trials, double probability)
        {
            if (random == null) throw new ArgumentNullException("random");
            int count = 0;
            for (int i = 0; i < trials; i++)
                if (random.NextDouble() < probability) count++;
            return count;
        }
    }
}
