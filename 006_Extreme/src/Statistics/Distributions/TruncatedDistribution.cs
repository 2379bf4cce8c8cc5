using System;
using System.Diagnostics;
using Extreme;
using Extreme.Mathematics;

namespace Extreme.Statistics.Distributions {
  using Random = System.Random;
  /// <summary>
  /// Represents the truncation of a continuous distribution.
  /// </summary>
  [Serializable]
  [DebuggerDisplay("Alpha={Alpha}, beta={Beta}")]
  public class TruncatedDistribution : ContinuousDistribution {
    ContinuousDistribution distribution;
    double lowerBound;
    double upperBound;
    double lowerCdf;
    double scale;

    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="TruncatedDistribution"/> class.
    /// </summary>
    /// <param name="distribution">
    /// The continuous random variable distribution to be truncated.
    /// </param>
    /// <param name="lowerBound">
    /// The lower bound of the truncation interval.
    /// </param>
    /// <param name="upperBound">
    /// The upper bound of the truncation interval.
    /// </param>
    public TruncatedDistribution(
      ContinuousDistribution distribution,
      double lowerBound,
      double upperBound) {
      CF.NotNull(distribution, nameof(distribution));
      var support = distribution.Support;
      // The requested bounds are clipped to the support of the underlying distribution, so an
      // infinite or too-wide bound still gives finite cumulative values.
      this.lowerBound = Math.Max(support.LowerBound, lowerBound);
      this.upperBound = Math.Min(support.UpperBound, upperBound);
      this.distribution = distribution;
      lowerCdf = distribution.DistributionFunction(this.lowerBound);
      // scale is 1 divided by the probability mass inside the bounds. Example: cumulative values
      // of 0.2 and 0.7 give 2.
      scale = 1 / (distribution.DistributionFunction(this.upperBound) - lowerCdf);
    }

    /// <summary>
    /// Computes the probability density function for the truncated
    /// distribution.
    /// </summary>
    /// <param name="x">The point at which to evaluate the density.</param>
    /// <returns>The density function value.</returns>
    public override double ProbabilityDensityFunction(double x) {
      // Points at the upper bound are excluded from the density, while DistributionFunction and
      // Sample include them.
      if (x < lowerBound || x >= upperBound) return 0;
      return distribution.ProbabilityDensityFunction(x) * scale;
    }

    /// <summary>
    /// Computes the cumulative distribution function for the truncated
    /// distribution.
    /// </summary>
    /// <param name="x">The point up to which to integrate the density.</param>
    /// <returns>The function value.</returns>
    public override double DistributionFunction(double x) {
      if (x < lowerBound) return 0;
      if (x > upperBound) return 1;
      return (distribution.DistributionFunction(x) - lowerCdf) * scale;
    }

    /// <summary>
    /// Calculates the value of the distribution's inverse cumulative
    /// distribution function at a given probability.
    /// </summary>
    /// <param name="probability">The probability level.</param>
    /// <returns>
    /// A value such that the probability that a sample taken from the
    /// distribution does not exceed the value is equal to
    /// <paramref name="probability"/>.
    /// </returns>
    public override double InverseDistributionFunction(double probability) {
      if (probability < 0 || probability > 1)
        throw new ArgumentOutOfRangeException(nameof(probability));
      // Maps the probability into the cumulative range of the underlying distribution. Example:
      // lowerCdf 0.2, scale 2, p 0.5 gives 0.45.
      probability = lowerCdf + probability / scale;
      return distribution.InverseDistributionFunction(probability);
    }

    /// <summary>
    /// Draws a random sample from the truncated distribution.
    /// </summary>
    /// <param name="random">A random number generator.</param>
    /// <returns>The sample.</returns>
    public override double Sample(Random random) {
      CF.NotNull(random, nameof(random));
      double x;
      // Rejection sampling: draws are repeated until one falls inside the bounds. The expected
      // number of draws is scale, so a narrow bound in the tail makes this slow.
      do {
        x = distribution.Sample(random);
      } while (x < lowerBound || x > upperBound);
      return x;
    }

    /// <summary>
    /// Gets the distribution that is truncated.
    /// </summary>
    /// <value>
    /// The continuous distribution that is truncated.
    /// </value>
    public ContinuousDistribution Distribution {
      get { return distribution; }
    }
    /// <summary>
    /// Gets the lower bound of the truncation.
    /// </summary>
    /// <value>
    /// The lower bound of the truncation.
    /// </value>
    public double LowerBound {
      get { return lowerBound; }
    }
    /// <summary>
    /// Gets the upper bound of the truncation.
    /// </summary>
    /// <value>
    /// The upper bound of the truncation.
    /// </value>
    public double UpperBound {
      get { return upperBound; }
    }

    /// <summary>
    /// Gets the support of the distribution.
    /// </summary>
    public override Interval Support {
      get { return new Interval(lowerBound, UpperBound); }
    }

    /// <summary>
    /// Gets the mean of the distribution.
    /// </summary>
    /// <value>Mean of the distribution.</value>
    public override double Mean {
      get { return GetExpectationValue(x => x); }
    }
    /// <summary>
    /// Gets the variance of the distribution. This property is not supported.
    /// </summary>
    /// <value>Variance of the distribution.</value>
    public override double Variance {
      get {
        throw new NotSupportedException();
      }
    }
    /// <summary>
    /// Gets a value indicating whether the distribution has a symmetrical
    /// probability density function.
    /// </summary>
    /// <value>
    /// <c>true</c> if the distribution has a symmetrical probability
    /// density function; otherwise, <c>false</c>.
    /// </value>
    public override bool IsSymmetrical {
      get {
        if (!distribution.IsSymmetrical) return false;
        var mean = distribution.Mean;
        // Symmetric only when the underlying mean lies midway between the bounds, within a
        // relative tolerance of one machine epsilon.
        if (Math.Abs(mean - lowerBound - (upperBound - mean)) >
          2.220446049250313e-16 * Math.Abs(mean)) return false;
        return true;
      }
    }
  }
}
