using System;
using System.Diagnostics;
using Extreme;
using Extreme.Mathematics;

namespace Extreme.Statistics.Distributions {
  using Random = System.Random;
  /// <summary>
  /// Represents a transformed gamma distribution with parameter space
  /// α, θ &gt; 0 and support on the non-negative real numbers.
  /// </summary>
  [Serializable]
  [DebuggerDisplay("Order={ShapeParameter}, scale={ScaleParameter}, location={LocationParameter}")]
  public class TransformedGammaDistribution : ContinuousDistribution {
    /// <summary>
    /// shape1 is α, shape2 is τ, and scale is θ.
    /// </summary>
    double shape1;
    double shape2;
    double scale;

    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="TransformedGammaDistribution"/> class.
    /// </summary>
    /// <param name="shape1">The shape parameter α.</param>
    /// <param name="shape2">The shape parameter τ.</param>
    /// <param name="scale">The scale parameter θ.</param>
    public TransformedGammaDistribution(
      double shape1, double shape2, double scale
    ) {
      if (shape1 <= 0) throw new ArgumentOutOfRangeException(nameof(shape1));
      if (shape2 <= 0) throw new ArgumentOutOfRangeException(nameof(shape2));
      if (scale <= 0) throw new ArgumentOutOfRangeException(nameof(scale));
      SetParameters(shape1, shape2, scale);
    }

    void SetParameters(
      double a,
      double b,
      double c
    ) {
      this.shape1 = a;
      this.shape2 = b;
      this.scale = c;
    }

    /// <summary>
    /// Randomly samples from the specified transformed gamma distribution.
    /// </summary>
    /// <param name="random">A random number generator.</param>
    /// <param name="shape1">Shape parameter α.</param>
    /// <param name="shape2">Shape parameter τ.</param>
    /// <param name="scale">The scale parameter θ.</param>
    /// <returns>The sample.</returns>
    public static double Sample(
      Random random, double shape1, double shape2, double scale
    ) {
      if (shape1 <= 0) throw new ArgumentOutOfRangeException(nameof(shape1));
      if (shape2 <= 0) throw new ArgumentOutOfRangeException(nameof(shape2));
      if (scale <= 0) throw new ArgumentOutOfRangeException(nameof(scale));

      // If G is drawn from Gamma(α), then θ·G^(1/τ) follows the transformed gamma distribution.
      // Example: G = 8, τ = 3 and θ = 2 gives 4.
      var g = GammaDistribution.Sample(random, shape1);
      return scale * Math.Pow(g, 1 / shape2);
    }

    /// <summary>
    /// Computes the probability density function for the distribution.
    /// </summary>
    /// <param name="x">The point at which to evaluate the density.</param>
    /// <returns>The density function value.</returns>
    public override double ProbabilityDensityFunction(double x) {
      if (x <= 0) return 0;

      // Here t = (x/θ)^τ. The density is τ·t^α·e^(-t) / (x·Γ(α)).
      var t = Math.Pow(x / scale, shape2);
      return shape2 * Math.Pow(t, shape1) * Math.Exp(-t) /
        (x * Special.Gamma(shape1));
    }

    /// <summary>
    /// Computes the moments of the distribution.
    /// </summary>
    /// <param name="order">The order of the moment.</param>
    /// <param name="x">The value up to which to integrate.</param>
    /// <returns>The moment.</returns>
    public override double MomentFunction(
      int order, double x
    ) {
      CF.NotNegative(order, nameof(order));
      // The zeroth moment is the probability mass up to x. DistributionFunction(0) is always 0, so
      // this equals the distribution function at x.
      if (order == 0) return DistributionFunction(x) - DistributionFunction(0);
      if (x <= 0) return 0;

      // After substituting z = (x/θ)^τ, the partial moment of order k is θ^k·[Γ(α+k/τ) - Γ(α+k/τ,
      // z)]/Γ(α). This relies on IncompleteGamma being the upper incomplete gamma function, since
      // the lower part is taken as the full Gamma minus it.
      var z = Math.Pow(x / scale, shape2);

      return Elementary.Pow(scale, order) / Special.Gamma(shape1)
        * (Special.Gamma(shape1 + order / shape2)
        - Special.IncompleteGamma(shape1 + order / shape2, z));
    }

    /// <summary>
    /// Computes the cumulative distribution function for the distribution.
    /// </summary>
    /// <param name="x">The point up to which to integrate the density.</param>
    /// <returns>The function value.</returns>
    public override double DistributionFunction(double x) {
      if (x <= 0) return 0;

      var t = Math.Pow(x / scale, shape2);
      // Computed as P(α, t) with t = (x/θ)^τ. The survivor function uses Q(α, t) directly rather
      // than 1 - P, which keeps precision in the right tail.
      return Special.RegularizedGammaP(shape1, t);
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

      // Inverts P(α, t) for t, then undoes the substitution t = (x/θ)^τ.
      var t = Special.InverseRegularizedGammaP(shape1, probability);
      return scale * Math.Pow(t, 1 / shape2);
    }

    /// <summary>
    /// Computes the survivor distribution function of the distribution.
    /// </summary>
    /// <param name="x">The value at which to evaluate the survior distribution
    /// function.</param>
    /// <returns>
    /// The probability that a random sample from the distribution is greater
    /// than <paramref name="x"/>.
    /// </returns>
    public override double SurvivorDistributionFunction(double x) {
      if (x <= 0) return 1;

      var t = Math.Pow(x / scale, shape2);
      return Special.RegularizedGammaQ(shape1, t);
    }

    /// <summary>
    /// Draws a random sample from the transformed gamma distribution.
    /// </summary>
    /// <param name="random">A random number generator.</param>
    /// <returns>The sample.</returns>
    public override double Sample(Random random) {
      CF.NotNull(random, nameof(random));

      return scale * Math.Pow(GammaDistribution.Sample(random, shape1),
                                     1 / shape2);
    }

    /// <summary>
    /// Gets the mean of the distribution.
    /// </summary>
    /// <value>Mean of the distribution.</value>
    public override double Mean {
      get {
        // Raw moments are θ^k·Γ(α+k/τ)/Γ(α). Unlike the transformed beta, these are finite for
        // every k because all the Gamma arguments are positive.
        return scale * Special.Gamma(shape1 + 1 / shape2)
          / Special.Gamma(shape1);
      }
    }
    /// <summary>
    /// Gets the variance of the distribution.
    /// </summary>
    /// <value>Variance of the distribution.</value>
    public override double Variance {
      get {
        // Here m1 through m4 are moments of X/θ. The variance multiplies by θ², while skewness and
        // kurtosis have no units, so θ cancels out of them.
        var f = 1 / Special.Gamma(shape1);
        var m1 = f * Special.Gamma(shape1 + 1 / shape2);
        var m2 = f * Special.Gamma(shape1 + 2 / shape2);
        return scale * scale * (m2 - m1 * m1);
      }
    }
    /// <summary>
    /// Gets the Fisher-Pearson moment coefficient of skewness of the
    /// distribution.
    /// </summary>
    /// <value>
    /// Coefficient of skewness of the distribution.
    /// </value>
    public override double Skewness {
      get {

        var f = 1 / Special.Gamma(shape1);
        var m1 = f * Special.Gamma(shape1 + 1 / shape2);
        var m2 = f * Special.Gamma(shape1 + 2 / shape2);
        var m3 = f * Special.Gamma(shape1 + 3 / shape2);
        var m2square = m2 - m1 * m1;
        var result = 2 * m1 * m1 * m1 - 3 * m1 * m2 + m3;
        return result / Math.Sqrt(m2square * m2square * m2square);
      }
    }
    /// <summary>
    /// Gets the excess kurtosis of the distribution.
    /// </summary>
    /// <value>
    /// Excess kurtosis of the distribution.
    /// </value>
    public override double Kurtosis {
      get {
        var f = 1 / Special.Gamma(shape1);
        var m1 = f * Special.Gamma(shape1 + 1 / shape2);
        var m2 = f * Special.Gamma(shape1 + 2 / shape2);
        var m3 = f * Special.Gamma(shape1 + 3 / shape2);
        var m4 = f * Special.Gamma(shape1 + 4 / shape2);
        var m2square = m2 - m1 * m1;
        var result = (-3 * m1 * m1 + 6 * m2) * m1 * m1 - 4 * m3 * m1 + m4;
        return result / (m2square * m2square) - 3;
      }
    }

    /// <summary>
    /// Gets the support of the distribution.
    /// </summary>
    public override Interval Support {
      get { return new Interval(0, Double.PositiveInfinity); }
    }
    /// <summary>
    /// Gets shape parameter α of the distribution.
    /// </summary>
    /// <value>Shape parameter α.</value>
    public double ShapeParameter1 {
      get { return shape1; }
    }
    /// <summary>
    /// Gets the scale parameter θ of the distribution.
    /// </summary>
    /// <value>Scale parameter θ.</value>
    public double ScaleParameter {
      get { return scale; }
    }
    /// <summary>
    /// Gets the shape parameter τ of the distribution.
    /// </summary>
    /// <value>Shape parameter τ.</value>
    public double ShapeParameter2 {
      get { return shape2; }
    }
  }
}
