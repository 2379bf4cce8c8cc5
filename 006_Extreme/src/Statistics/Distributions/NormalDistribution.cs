using System;
using System.Collections.Generic;
using Extreme.Mathematics;

namespace Extreme.Statistics.Distributions
{
    /// <summary>
    /// Represents the normal (Gaussian) distribution.
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("μ={Mean}, σ={StandardDeviation}")]
    public class NormalDistribution : ContinuousDistribution
    {
        /// <summary>
        /// The log of σ is cached so that LogProbabilityDensityFunction needs no Math.Log call per
        /// evaluation.
        /// </summary>
        double logσ;
        double mean;
        double standardDeviation;

        /// <summary>
        /// Identifies the generator that produced the cached second deviate in lastX; null means no
        /// cached deviate is available.
        /// </summary>
        System.Random lastRandom;

        /// <summary>
        /// Creates a new <see cref="NormalDistribution"/> object.
        /// </summary>
        public NormalDistribution()
            : this(0, 1)
        {
        }

        /// <summary>
        /// Creates a new <see cref="NormalDistribution"/> object.
        /// </summary>
        /// <param name="mean">The expected value of the distribution.</param>
        public NormalDistribution(double mean)
            : this(mean, 1)
        {
        }

        // Used to store the second number generated when computing Gaussian deviates,
        // since they are computed in pairs. This improves performance and introduces
        // a slight correlation (although not enough for it to be noticable).
        double lastX = double.NaN;

        /// <summary>
        /// Creates a new <see cref="NormalDistribution"/> object.
        /// </summary>
        /// <param name="mean">The expected value of the distribution.</param>
        /// <param name="standardDeviation">The standard deviation (the square root of the variance) of the distribution.</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="standardDeviation"/> is zero or negative.</exception>
        public NormalDistribution(double mean, double standardDeviation)
        {
            if (standardDeviation <= 0)
                throw new ArgumentOutOfRangeException("standardDeviation");

            this.mean = mean;
            this.standardDeviation = standardDeviation;
            this.logσ = Math.Log(standardDeviation);
        }

        /// <summary>
        /// Creates a new <see cref="NormalDistribution"/> object by using the specified population.
        /// </summary>
        /// <param name="variable">The population that the distribution is based on.</param>
        /// <remarks>The parameters of the distribution are estimated
        /// using the sample mean and the sample standard deviation.</remarks>
        /// <exception cref="ArgumentNullException"><paramref name="variable"/> is <c>null</c>.</exception>
        public NormalDistribution(Vector<double> variable)
            : this(variable, EstimationMethod.MatchingMoments)
        {
        }

        /// <summary>
        /// Creates a new <see cref="NormalDistribution"/> object by estimating from a
        /// sample using the specified estimation method.
        /// </summary>
        public NormalDistribution(Vector<double> variable, EstimationMethod method)
        {
            Validation.NotNull(variable, "variable");

            // For any other enum value, mean and standardDeviation stay at zero and logσ becomes
            // negative infinity.
            switch (method)
            {
                case EstimationMethod.MatchingMoments:
                    mean = Stats.Mean(variable);
                    standardDeviation = Stats.StandardDeviation(variable);
                    break;
                case EstimationMethod.MaximumLikelihood:
                    mean = Stats.Mean(variable);
                    // Maximum likelihood uses the population (divide by n) standard deviation;
                    // matching moments uses the sample one.
                    standardDeviation = Stats.PopulationStandardDeviation(variable);
                    break;
            }

            this.logσ = Math.Log(standardDeviation);
        }

        /// <summary>
        /// Gets the standard normal distributions, which has mean zero and standard deviation 1.
        /// </summary>
        public static readonly NormalDistribution Standard = new NormalDistribution();

        /// <summary>
        /// Computes the distribution function of the normal distribution.
        /// </summary>
        /// <param name="x">The point where the distribution function should be evaluated.</param>
        /// <param name="mean">The mean of the distribution.</param>
        /// <param name="standardDeviation">The standard deviation of the distribution.</param>
        /// <returns>The probability that a random number distributed according to this distribution is less than x.</returns>
        /// <remarks>
        /// The distribution function for the normal distribution is given by
        /// <img src="../images/NormalDistribution-1.png" />
        /// </remarks>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="standardDeviation"/> is zero or negative.</exception>
        public static double DistributionFunction(
            double x,
            double mean,
            double standardDeviation)
        {
            if (standardDeviation <= 0)
                throw new ArgumentOutOfRangeException("standardDeviation");

            return ComputeDistributionFunction((x - mean) / standardDeviation);
        }

        internal static double ComputeDistributionFunction(double x)
        {
            // Φ(x) = erfc(−x/√2)/2. Using erfc rather than 1+erf keeps precision in the far lower
            // tail.
            return 0.5 * Special.Erfc(-x / 1.4142135623730951);
        }

        internal static double ComputeInverseDistributionFunction(double x)
        {
            // Inverse of the formula above: x = −√2·erfcinv(2p).
            return -Special.InverseErfc(2 * x) * 1.4142135623730951;
        }

        /// <summary>
        /// Computes the inverse of the distribution function.
        /// </summary>
        /// <param name="probability">The cumulative probability for which the inverse distribution function should be evaluated.</param>
        /// <param name="mean">The mean of the distribution.</param>
        /// <param name="standardDeviation">The standard deviation of the distribution.</param>
        /// <returns>A number <i>x</i> such that <c>DistributionFunction(x) = probability</c>.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="probability"/> is not between 0 and 1 inclusive.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="standardDeviation"/> is zero or negative.</exception>
        public static double InverseDistributionFunction(
            double probability,
            double mean,
            double standardDeviation)
        {
            if (probability < 0 || probability > 1)
                throw new ArgumentOutOfRangeException("probability");
            if (standardDeviation < 0)
                throw new ArgumentOutOfRangeException("standardDeviation");

            // Scales the standard quantile by σ and shifts it by μ.
            return Standard.InverseDistributionFunction(probability) * standardDeviation + mean;
        }

        /// <summary>
        /// Computes the limits of the confidence interval for the mean of a normal
        /// distribution, given its mean and variance.
        /// </summary>
        /// <param name="mean">The mean of the distribution.</param>
        /// <param name="varianceOfMean">The variance of the mean.</param>
        /// <param name="confidenceLevel">The percentage (number between 0 and 1) of
        /// the confidence interval.</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="varianceOfMean"/> is zero or
        /// negative.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="confidenceLevel"/> is not
        /// between 0 and 1.</exception>
        public static Interval GetConfidenceInterval(
            double mean,
            double varianceOfMean,
            double confidenceLevel)
        {
            if (varianceOfMean <= 0)
                throw new ArgumentOutOfRangeException("varianceOfMean");
            if (confidenceLevel < 0 || confidenceLevel > 1)
                throw new ArgumentOutOfRangeException("confidenceLevel");

            // The half-width multiplies the variance argument directly by the quantile; for 0.95
            // the quantile at 0.975 is about 1.96.
            double confidenceFactor = varianceOfMean
                * Standard.InverseDistributionFunction(
                (1 + confidenceLevel) / 2);

            Interval interval = new Interval(
                mean - confidenceFactor,
                mean + confidenceFactor);

            return interval;
        }

        /// <summary>
        /// Generates a random number from the standard normal distribution,
        /// using the specified pseudo-random generator.
        /// </summary>
        /// <param name="random">The pseudo-random number generator to use.</param>
        /// <param name="mean">The expected value of the distribution of the returned number.</param>
        /// <returns>A random number from the standard normal distribution.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="random"/> is <c>null</c>.</exception>
        /// <seealso cref="Sample(System.Random)"/>
        public static double Sample(System.Random random, double mean)
        {
            Validation.NotNull(random, "random");

            return ComputeSampleStandard(random) + mean;
        }

        /// <summary>
        /// Generates a random number from the standard normal distribution,
        /// using the specified pseudo-random generator.
        /// </summary>
        /// <param name="random">The pseudo-random number generator to use.</param>
        /// <param name="mean">The expected value of the distribution of the returned number.</param>
        /// <param name="standardDeviation">The standard deviation of the distribution of the returned number.</param>
        /// <returns>A random number from the normal distribution.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="random"/> is <c>null</c>.</exception>
        /// <seealso cref="Sample(System.Random,System.Double)"/>
        public static double Sample(
            System.Random random,
            double mean,
            double standardDeviation
            )
        {
            Validation.NotNull(random, "random");

            if (standardDeviation <= 0)
                throw new ArgumentOutOfRangeException("standardDeviation");

            return ComputeSampleStandard(random) * standardDeviation + mean;
        }

        /// <summary>
        /// Computes the value of the distribution function of this distribution
        /// at the specified point.
        /// </summary>
        /// <param name="x">The point where the density function should be evaluated.</param>
        /// <returns>The probability that a random number distributed according to this
        /// distribution is less than x.</returns>
        /// <remarks>
        /// The distribution function for the normal distribution is given by
        /// <img src="../images/NormalDistribution-1.png" />
        /// </remarks>
        public override double DistributionFunction(double x)
        {
            return ComputeDistributionFunction((x - mean) / standardDeviation);
        }

        /// <summary>
        /// Computes the value of the probability density function of the normal distribution.
        /// </summary>
        /// <param name="x">The value for which the probability density should be evaluated.</param>
        public override double ProbabilityDensityFunction(double x)
        {
            double z = (x - mean) / standardDeviation;
            // The constant is 1/√(2π).
            return 0.3989422804014327 / standardDeviation * Math.Exp(-z * z / 2); 
        }

        /// <summary>
        /// Computes the natural logarithm of the probability density function of this
        /// distribution at the specified point.
        /// </summary>
        /// <param name="x">The value for which the natural logarithm of the probability
        /// density should be evaluated.</param>
        public override double LogProbabilityDensityFunction(double x)
        {
            double z = (x - mean) / standardDeviation;
            // The constant is ½·ln(2π), which together with −0.5·z² gives the log density with logσ
            // subtracted.
            return -0.91893853320467274178 - logσ - 0.5 * z * z;
        }

        /// <summary>
        /// Computes the noncentral moments of the normal distribution.
        /// </summary>
        /// <param name="order">The order of the moment to compute.</param>
        /// <param name="x">The value at which the moment should be evaluated.</param>
        public override double MomentFunction(int order, double x)
        {
            Validation.Positive(order, 0, "order");

            // Order 0 returns the probability mass between 0 and x, not below x.
            if (order == 0)
                return DistributionFunction(x) - DistributionFunction(0);

            double z = (x - mean) / standardDeviation;
            // y is −σ times the density at x scaled by σ², the common factor of every partial
            // moment of order 1 and up.
            double y = -0.3989422804014327 * standardDeviation * Math.Exp(-z * z / 2);
            double w = 0.5 * Special.Erfc(-z / Math.Sqrt(2));
            double σsq = standardDeviation * standardDeviation;
            double μsq = mean * mean;

            switch (order)
            {
                case 1:
                    return y + mean * w;
                case 2:
                    return (mean + x) * y + (μsq + σsq) * w;
                case 3:
                    return (μsq + 2 * σsq + mean * x + x * x) * y
                        + mean * (μsq + 3 * σsq) * w;
                case 4:
                    return (μsq * (mean + x) + x * (3 * σsq + x * x) + mean * (5 * σsq + x * x)) * y
                        + (μsq * (μsq + 6 * σsq) + 3 * σsq * σsq) * w;
                default:
                    // Only orders 0 through 4 have closed forms here.
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Computes the inverse of the distribution function.
        /// </summary>
        /// <param name="probability">The cumulative probability for which the inverse distribution function should be evaluated.</param>
        /// <returns>A number <i>x</i> such that <c>DistributionFunction(x) = probability</c>.</returns>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="probability"/> is not between 0 and 1 inclusive.</exception>
        public override double InverseDistributionFunction(double probability)
        {
            if (probability < 0 || probability > 1)
                throw new ArgumentOutOfRangeException("probability");

            // This avoids the case when we compute Erfcinv(2)
            // in order not emit an exception.
            if (probability == 0)
                return double.NegativeInfinity;
            if (probability == 1)
                return double.PositiveInfinity;

            // The factor sqrt(2) comes from the fact that the erfc and erfcinv functions
            // are defined as integrals over a density with variance 1/2 (not 1). 
            return -Special.InverseErfc(2 * probability) * 1.4142135623730951 * standardDeviation
                + mean;
        }

        /// <summary>
        /// Generates a random number from this distribution using the specified
        /// pseudo-random number generator.
        /// </summary>
        /// <param name="random">The pseudo-random number generator to use.</param>
        /// <exception cref="ArgumentNullException"><paramref name="random"/> is <c>null</c>.</exception>
        public override double Sample(System.Random random)
        {
            Validation.NotNull(random, "random");

            double value;

            // A cached deviate is reused only for the same generator object that produced it, so
            // deviates from different generators are never mixed.
            if (lastRandom != random)
            {
                double x, y, r;

                // Polar Box–Muller method: rejects points outside the unit disc and the origin,
                // leaving about 79% accepted, so that log(r) is finite and negative.
                do
                {
                    y = 2 * random.NextDouble() - 1;
                    x = 2 * random.NextDouble() - 1;
                    r = x * x + y * y;
                }

                while (r > 1 || r == 0);

                // Each accepted point yields two independent standard normal deviates.
                double fac = Math.Sqrt(-2.0 * Math.Log(r) / r);
                lastX = y * fac;
                value = x * fac;
                lastRandom = random;
            }

            else
            {
                value = lastX;
                // Clearing the owner marks the cached deviate as used, so it is handed out only
                // once.
                lastRandom = null;
            }

            return mean + standardDeviation * value;
        }

        /// <summary>
        /// Uses only one deviate of the pair and leaves the instance cache alone, so static callers
        /// share no state.
        /// </summary>
        internal static double ComputeSampleStandard(System.Random random)
        {
            Validation.NotNull(random, "random");

            double x, y, r;

            do
            {
                y = 2 * random.NextDouble() - 1;
                x = 2 * random.NextDouble() - 1;
                r = x * x + y * y;
            }

            while (r > 1 || r == 0);

            double fac = Math.Sqrt(-2.0 * Math.Log(r) / r);
            x = x * fac;

            return x;
        }

        /// <summary>
        /// Generates pseudo-random numbers from this distribution.
        /// </summary>
        /// <param name="random">The pseudo-random number generator to use.</param>
        /// <param name="samples">The collection that will hold the generated samples.</param>
        /// <param name="startIndex">The index of the beginning of the sample.</param>
        /// <param name="length">The number of samples.</param>
        public override void SampleInto(System.Random random, IList<double> samples, int startIndex, int length)
        {
            // We just assume that the random number generator has its
            // own locking mechanism, and don't do any locking.
            Validation.NotNull(random, "random");

            Validation.NotNull(samples, "samples");
            Validation.Positive(startIndex, 0, "startIndex");
            Validation.Positive(length, 0, "length");

            if (startIndex + length > samples.Count)
                throw new ArgumentException(Strings.CopyNoSpace);

            // We can stop right here if zero elements are requested.
            if (length == 0)
                return;

            // First generate as many values as possible in
            // pairs, since this generates two values from two calls
            // to random.NextDouble().

            // Some asymmetry in the index is introduced if length is odd, since
            // the last index is populated directly. This can be broken
            // down to whether the length is odd or even for the loop.


            int remainingLength = length & ~1;

            // It is faster to assume that the remaining length is even, and then
            // adding a single element to the end as required.
            bool createAnotherValue = remainingLength < length;

            // We might be able to add a single random number first, thus
            // turning a number of length (2*n + 1) into a length (2*n) + 1.

            if (createAnotherValue)
            {
                // If the last random number was created as part of this
                // same sampling process, we get use the last random number as
                // the first of this set.

                if (lastRandom == random)
                {
                    // Uses up a cached deviate from an earlier call to fill the odd slot first,
                    // keeping the rest of the range in pairs.
                    samples[startIndex] = mean + standardDeviation * lastX;
                    lastRandom = null;
                    startIndex++;
                    createAnotherValue = false;
                }
            }

            int localIndex = 0;

            while (localIndex < remainingLength)
            {
                // Generate two random numbers in a unit ball. 
                // This is the inlined version of ComputeSampleStandard.
                double x, y, r;

                do
                {
                    y = 2 * random.NextDouble() - 1;
                    x = 2 * random.NextDouble() - 1;
                    r = x * x + y * y;
                }

                while (r > 1 || r == 0);

                // The standard deviation is folded into the polar factor so each pair costs one
                // multiply per value.
                double localFactor = standardDeviation * Math.Sqrt(-2.0 * Math.Log(r) / r);
                samples[startIndex + localIndex] = mean + x * localFactor;
                samples[startIndex + localIndex + 1] = mean + y * localFactor;

                localIndex += 2;
            }

            // Generate a single random number of the last element
            // if needed (adding an asymmetrical index), and clear
            // the record of the last random number generated, which we otherwise
            // had to store for future reference.
            lastRandom = null;

            if (createAnotherValue)
            {
                // Sample clears lastRandom above, so this draws a fresh pair and caches its second
                // value for a later call.
                samples[startIndex + remainingLength] = Sample(random);
            }
        }

        /// <summary>
        /// Returns the standardized Z-score corresponding to the specified value.
        /// </summary>
        /// <param name="x">The value to convert to a Z-score.</param>
        /// <returns>The number <i>z</i> = (x - μ)/σ, where μ is the mean of the distribution
        /// and σ is the standard deviation of the distribution.</returns>
        public double ZScore(double x)
        {
            return (x - mean) / standardDeviation;
        }

        /// <summary>
        /// Returns a string that displays the normal distribution with its
        /// parameters.
        /// </summary>
        public override string ToString()
        {
            // The second shown parameter is the variance, not the standard deviation.
            return string.Format("N({0},{1})",
                mean,
                Variance);
        }

        /// <summary>
        /// Gets the statistic symbol to be used for quantities distributed according to
        /// the distribution.
        /// </summary>
        /// <value>For the standard normal distribution (with mean <c>0</c> and standard deviation <c>1</c>), this property
        /// returns <c>z</c>. For any other distribution, the property returns <c>n</c>.</value>
        public override string StatisticSymbol
        {
            get
            {
                if (mean == 0 && standardDeviation == 1)
                    return "z";

                return "n";
            }
        }

        /// <summary>
        /// Gets the mean of the distribution.
        /// </summary>
        /// <value>The expected value of random numbers generated by this distribution.</value>
        public override double Mean
        {
            get { return mean; }
        }

        /// <summary>
        /// Gets the variance of the distribution.
        /// </summary>
        public override double Variance
        {
            get { return standardDeviation * standardDeviation; }
        }

        /// <summary>
        /// Gets the standard deviation of the distribution.
        /// </summary>
        public override double StandardDeviation
        {
            get
            {
                return standardDeviation;
            }
        }

        /// <summary>
        /// Gets the standardized skewness coefficient of the distribution.
        /// </summary>
        /// <value>For this distribution, the property always returns <c>0</c>.</value>
        public override double Skewness
        {
            get { return 0; }
        }

        /// <summary>
        /// Gets the kurtosis of the distribution.
        /// </summary>
        /// <value>For this distribution, the property always returns <c>0</c>.</value>
        public override double Kurtosis
        {
            // Zero here is excess kurtosis.
            get { return 0; }
        }

        /// <summary>
        /// Gets a value indicating whether the distribution is symmetric with respect to its mean.
        /// </summary>
        public override bool IsSymmetrical
        {
            get { return true; }
        }
    }
}
