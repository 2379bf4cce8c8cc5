using System;
using System.Diagnostics;
using Extreme;
using Extreme.Mathematics;

namespace Extreme.Statistics.Distributions {
  using Random = System.Random;
  /// <summary>
  /// Represents a transformed beta distribution with parameter space
  /// α, β, γ &gt; 0 and support on the non-negative real numbers.
  /// </summary>
  [Serializable]
  [DebuggerDisplay("shape1={a}, shape2={b}, shape3={c}, scale={scale}")]
  public class TransformedBetaDistribution : ContinuousDistribution {
    /// <summary>
    /// Fields a, b and c hold α, β and γ in the order of the constructor arguments; the density,
    /// the distribution function and the moments all read them under these single-letter names.
    /// </summary>
    double a;
    double b;
    double c;
    double scale;

    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="TransformedBetaDistribution"/> class.
    /// </summary>
    /// <param name="shape1">The shape parameter α.</param>
    /// <param name="shape2">The shape parameter β.</param>
    /// <param name="shape3">The shape parameter γ.</param>
    /// <param name="scale">The scale parameter θ.</param>
    public TransformedBetaDistribution(
      double shape1, double shape2, double shape3, double scale
    ) {
      SetParameters(shape1, shape2, shape3, scale);
    }

    /// <summary>
    /// Stores the parameters without checking them, so a value of zero or below only shows up later
    /// as NaN or infinity in the formulas that use it.
    /// </summary>
    void SetParameters(
      double shape1, double shape2, double shape3, double scale
    ) {
      this.a = shape1;
      this.b = shape2;
      this.c = shape3;
      this.scale = scale;
    }

    /// <summary>
    /// Randomly samples from the specified transformed beta distribution.
    /// </summary>
    /// <param name="random">A random number generator.</param>
    /// <param name="shape1">Shape parameter α.</param>
    /// <param name="shape2">Shape parameter β.</param>
    /// <param name="shape3">Shape parameter γ.</param>
    /// <param name="scale">The scale parameter θ.</param>
    /// <returns>The sample.</returns>
    public static double Sample(
      Random random, double shape1, double shape2, double shape3, double scale
    ) {
      if (shape1 <= 0) throw new ArgumentOutOfRangeException(nameof(shape1));
      if (shape2 <= 0) throw new ArgumentOutOfRangeException(nameof(shape2));
      if (scale <= 0) throw new ArgumentOutOfRangeException(nameof(scale));

      // The Beta variate is drawn with γ as its first parameter and α as its second, the same
      // order the distribution function passes to RegularizedBeta, so the draw and the
      // distribution function agree.
      var p = BetaDistribution.Sample(random, shape3, shape1);
      // Solves p = 1/(1 + (x/θ)^-β) for x. Example: with p = 0.5, β = 2 and θ = 3, 1/p - 1 = 1, so
      // the result is 3.
      return scale * Math.Pow(1 / p - 1, -1 / shape2);
    }

    /// <summary>
    /// Computes the probability density function for the distribution.
    /// </summary>
    /// <param name="x">The point at which to evaluate the density.</param>
    /// <returns>The density function value.</returns>
    public override double ProbabilityDensityFunction(double x) {
      if (x <= 0) return 0;

      // Here z = (x/θ)^β. The density is β·z^γ / (x·B(α,γ)·(1+z)^(α+γ)), so dividing by x requires
      // x > 0, which the check above ensures.
      var z = Math.Pow(x / scale, b);
      return b * Math.Pow(z, c) /
        (x * Special.Beta(a, c) * Math.Pow(1 + z, a + c));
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
      // The support starts at zero, so a partial moment up to a point at or below zero is zero;
      // any other point is integrated numerically by the base class.
      if (x <= 0) return 0;
      return base.MomentFunction(order, x);
    }

    /// <summary>
    /// Computes the cumulative distribution function for the distribution.
    /// </summary>
    /// <param name="x">The point up to which to integrate the density.</param>
    /// <returns>The function value.</returns>
    public override double DistributionFunction(double x) {
      if (x < 0) return 0;

      // Maps x onto the unit interval as u = 1/(1 + (x/θ)^-β). Example: x = θ gives u = 0.5; x = 0
      // gives an infinite power and u = 0.
      var u = 1 / (1 + Math.Pow(x / scale, -b));
      return Special.RegularizedBeta(c, a, u);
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

      // Inverts the same regularized Beta function with γ, α as above, then applies the inverse of
      // the mapping used in DistributionFunction.
      var p = Special.InverseRegularizedBeta(c, a, probability);
      return scale * Math.Pow(1 / p - 1, -1 / b);
    }

    /// <summary>
    /// Draws a random sample from the transformed beta distribution.
    /// </summary>
    /// <param name="random">A random number generator.</param>
    /// <returns>The sample.</returns>
    public override double Sample(Random random) {
      CF.NotNull(random, nameof(random));

      var p = BetaDistribution.Sample(random, c, a);
      return scale * Math.Pow(1 / p - 1, -1 / b);
    }

    /// <summary>
    /// Gets shape parameter α of the distribution.
    /// </summary>
    /// <value>Shape parameter α.</value>
    public double ShapeParameter1 {
      get { return a; }
    }
    /// <summary>
    /// Gets the shape parameter β of the distribution.
    /// </summary>
    /// <value>Shape parameter β.</value>
    public double ShapeParameter2 {
      get { return b; }
    }
    /// <summary>
    /// Gets the shape parameter γ of the distribution.
    /// </summary>
    /// <value>Shape parameter γ.</value>
    public double ShapeParameter3 {
      get { return c; }
    }
    /// <summary>
    /// Gets the scale parameter θ of the distribution.
    /// </summary>
    /// <value>Scale parameter θ.</value>
    public double ScaleParameter {
      get { return scale; }
    }

    /// <summary>
    /// Gets the mean of the distribution.
    /// </summary>
    /// <value>Mean of the distribution.</value>
    public override double Mean {
      get {
        // The k-th raw moment exists only when αβ > k. Here k is 1, so the product αβ must be at
        // least 1 for a finite mean.
        if (a * b < 1) return Double.NaN;
        return scale * Special.Gamma(c + 1d / b) * Special.Gamma(a - 1d / b) /
          (Special.Gamma(c) * Special.Gamma(a));
      }
    }
    /// <summary>
    /// Gets the variance of the distribution.
    /// </summary>
    /// <value>Variance of the distribution.</value>
    public override double Variance {
      get {
        // The second moment needs αβ at least 2. The raw moments are
        // θ^k·Γ(γ+k/β)·Γ(α-k/β)/(Γ(α)Γ(γ)).
        if (a * b < 2) return Double.NaN;
        var factor = 1 / (Special.Gamma(a) * Special.Gamma(c));
        var m1 = factor * Special.Gamma(c + 1d / b) * Special.Gamma(a - 1d / b);
        var m2 = factor * Special.Gamma(c + 2d / b) * Special.Gamma(a - 2d / b);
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
        // The third moment needs αβ at least 3. The central third moment is m3 - 3·m1·m2 + 2·m1³.
        if (a * b < 3) return Double.NaN;
        var factor = 1 / (Special.Gamma(a) * Special.Gamma(c));
        var m1 = scale * factor * Special.Gamma(c + 1d / b) * Special.Gamma(a - 1d / b);
        var m2 = scale * scale * factor * Special.Gamma(c + 2d / b) * Special.Gamma(a - 2d / b);
        var m3 = scale * scale * scale * factor * Special.Gamma(c + 3d / b) * Special.Gamma(a - 3d / b);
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
        // The fourth moment needs αβ at least 4. The central fourth moment is m4 - 4·m3·m1 +
        // 6·m2·m1² - 3·m1⁴, and 3 is subtracted to give excess kurtosis.
        if (a * b < 4) return Double.NaN;
        var factor = 1 / (Special.Gamma(a) * Special.Gamma(c));
        var m1 = scale * factor * Special.Gamma(c + 1d / b) * Special.Gamma(a - 1d / b);
        var m2 = scale * scale * factor * Special.Gamma(c + 2d / b) * Special.Gamma(a - 2d / b);
        var m3 = scale * scale * scale * factor * Special.Gamma(c + 3d / b) * Special.Gamma(a - 3d / b);
        var m4 = scale * scale * scale * scale * factor * Special.Gamma(c + 4d / b) * Special.Gamma(a - 4d / b);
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
  }
}
