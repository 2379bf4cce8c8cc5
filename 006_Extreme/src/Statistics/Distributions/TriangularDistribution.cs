using System;
using System.Diagnostics;
using Extreme;
using Extreme.Mathematics;

namespace Extreme.Statistics.Distributions {
  using Random = System.Random;
  /// <summary>
  /// Represents a triangular distribution.
  /// </summary>
  [Serializable]
  [DebuggerDisplay("Lower bound={LowerBound}, upper bound={UpperBound}, mode={Mode}")]
  public class TriangularDistribution : ContinuousDistribution {
    /// <summary>
    /// min &lt; max and min ≤ mode ≤ max hold after construction; every formula below divides by
    /// max - min and relies on this.
    /// </summary>
    double min;
    double max;
    double mode;

    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="TriangularDistribution"/> class.
    /// </summary>
    /// <param name="mode">Mode parameter.</param>
    /// <remarks>
    /// Corresponds to the standard triangular distribution with a mode of
    /// <paramref name="mode"/>.
    /// </remarks>
    public TriangularDistribution(double mode) : this(0, 1, mode) {
    }
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="TriangularDistribution"/> class.
    /// </summary>
    /// <param name="upperBound">Upper bound.</param>
    /// <param name="mode">Mode parameter.</param>
    /// <remarks>
    /// Corresponds to the triangular distribution with a support on
    /// [0, <paramref name="upperBound"/>] and a mode of
    /// <paramref name="mode"/>.
    /// </remarks>
    public TriangularDistribution(double upperBound, double mode)
      : this(0, upperBound, mode) {
    }
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="TriangularDistribution"/> class.
    /// </summary>
    /// <param name="lowerBound">Lower bound.</param>
    /// <param name="upperBound">Upper bound.</param>
    /// <param name="mode">Mode parameter.</param>
    /// <remarks>
    /// Corresponds to the triangular distribution with a support on
    /// [<paramref name="lowerBound"/>, <paramref name="upperBound"/>]
    /// and a mode of  <paramref name="mode"/>.
    /// </remarks>
    public TriangularDistribution(double lowerBound, double upperBound, double mode) {
      if (upperBound <= lowerBound)
        throw new ArgumentOutOfRangeException(nameof(upperBound));
      // The mode may equal either bound. The branches in the methods below that divide by mode -
      // min or max - mode are arranged to avoid dividing by zero in those cases.
      if (mode < lowerBound || mode > upperBound)
        throw new ArgumentOutOfRangeException(nameof(mode));
      this.min = lowerBound;
      this.max = upperBound;
      this.mode = mode;

    }

    /// <summary>
    /// Draws a random sample from the triangular distribution.
    /// </summary>
    /// <param name="random">Random object.</param>
    /// <param name="lowerBound">Lower bound.</param>
    /// <param name="upperBound">Upper bound.</param>
    /// <param name="mode">Mode parameter.</param>
    /// <returns>The random sample.</returns>
    public static double Sample(Random random, double lowerBound, double upperBound, double mode) {
      CF.NotNull(random, nameof(random));
      if (upperBound <= lowerBound)
        throw new ArgumentOutOfRangeException(nameof(upperBound));
      if (mode < lowerBound || mode > upperBound)
        throw new ArgumentOutOfRangeException(nameof(mode));

      return new TriangularDistribution(lowerBound, upperBound, mode)
        .Sample(random);
    }
    /// <summary>
    /// Draws a random sample from the triangular distribution with
    /// a support on [0, <paramref name="upperBound"/>] and a mode of
    /// <paramref name="mode"/>.
    /// </summary>
    /// <param name="random">Random object.</param>
    /// <param name="upperBound">Upper bound.</param>
    /// <param name="mode">Mode parameter.</param>
    /// <returns>The random sample.</returns>
    public static double Sample(Random random, double upperBound, double mode) {
      CF.NotNull(random, nameof(random));
      // The bounds check in the three-argument Sample also rejects an upperBound of 0.
      CF.NotNegative(upperBound, nameof(upperBound));
      if (mode < 0 || mode > upperBound)
        throw new ArgumentOutOfRangeException(nameof(mode));

      return Sample(random, 0, upperBound, mode);
    }
    /// <summary>
    /// Draws a random sample from the triangular distribution with
    /// support on [0, 1] and mode of <paramref name="mode"/>.
    /// </summary>
    /// <param name="random">Random object.</param>
    /// <param name="mode">Mode parameter.</param>
    /// <returns>The random sample.</returns>
    public static double Sample(Random random, double mode) {
      CF.NotNull(random, nameof(random));
      if (mode < 0 || mode > 1)
        throw new ArgumentOutOfRangeException(nameof(mode));

      return Sample(random, 0, 1, mode);
    }

    /// <summary>
    /// Computes the cumulative distribution function for the distribution.
    /// </summary>
    /// <param name="x">
    /// The point up to which to integrate the density.
    /// </param>
    /// <returns>The function value.</returns>
    public override double DistributionFunction(double x) {
      if (x <= min) return 0;
      if (x >= max) return 1;
      // Left of the mode, the distribution function is (x-min)²/((max-min)(mode-min)). Example:
      // min 0, max 2, mode 1, x 0.5 gives 0.25/2 = 0.125.
      if (x < mode) return (x - min) * (x - min) / (max - min) / (mode - min);
      return 1 - (max - x) * (max - x) / (max - min) / (max - mode);
    }
    /// <summary>
    /// Computes the probability density function for the triangular distribution.
    /// </summary>
    /// <param name="x">The point at which to evaluate the density.</param>
    /// <returns>The density function value.</returns>
    public override double ProbabilityDensityFunction(double x) {
      if (x <= min) return 0;
      if (x >= max) return 0;
      return x < mode
        ? 2 * (x - min) / (max - min) / (mode - min)
        : 2 * (max - x) / (max - min) / (max - mode);
    }
    /// <summary>
    /// Computes a moment of the specified order for the distribution.
    /// </summary>
    /// <param name="order">
    /// The order of the moment.
    /// </param>
    /// <param name="x">The value up to which to calculate the moment</param>
    /// <returns>The function value.</returns>
    public override double MomentFunction(int order, double x) {
      CF.NotNegative(order, nameof(order));
      if (x <= min) return 0;
      // This partial moment integrates x^k over the rising side only. It cannot divide by zero
      // here, because mode == min would mean x ≤ min, which has already returned.
      if (x <= mode)
        return 2 * (Elementary.Pow(min, 2 + order) + Elementary.Pow(x, 1 + order) * ((order + 1) * x - (order + 2) * min)) / (2 + order) / (1 + order) / (max - min) / (mode - min);

      // m1 is the full moment of the rising side. Its formula is skipped when mode == min because
      // that side has zero width and the formula would divide by zero.
      var m1 = mode == min ? 0 : 2 * (Elementary.Pow(min, 2 + order) + Elementary.Pow(mode, 1 + order) * ((order + 1) * mode - (order + 2) * min)) / (2 + order) / (1 + order) / (max - min) / (mode - min);
      // x is clamped to max so the falling side contributes nothing beyond the support. When mode
      // == max that side is empty, so only m1 remains.
      x = Math.Min(x, max);
      if (mode == max) return m1;
      return m1 + 2 * (Elementary.Pow(x, order + 1) * (max * (order + 2) - x * (order + 1)) - Elementary.Pow(mode, order + 1) * (max * (order + 2) - mode * (order + 1))) / (2 + order) / (1 + order) / (max - min) / (max - mode);
    }
    /// <summary>
    /// Calculates the value of the distribution's inverse cumulative
    /// distribution function at a given probability.
    /// </summary>
    /// <param name="probability">The probability level.</param>
    /// <returns>
    /// The value <c>x</c> such that the probability that a sample is less than
    /// <c>x</c> is equal to <paramref name="probability"/>.
    /// </returns>
    public override double InverseDistributionFunction(double probability) {
      if (probability < 0 || probability > 1) {
        throw new ArgumentOutOfRangeException(nameof(probability));
      }
      if (probability == 0) return min;
      if (probability == 1) return max;
      // The split point is the distribution function at the mode, (mode-min)/(max-min). Below it
      // the rising side is inverted, and above it the falling side. Example: min 0, max 2, mode 1,
      // p 0.125 gives 0.5.
      if ((max - min) * probability < mode - min) return Math.Sqrt(probability * (max - min) * (mode - min)) + min;
      return max - Math.Sqrt((1 - probability) * (max - min) * (max - mode));
    }
    /// <summary>
    /// Draws a random sample from the triangular distribution.
    /// </summary>
    /// <param name="random">The pseudo random number generator.</param>
    /// <returns>A random sample.</returns>
    public override double Sample(Random random) {
      CF.NotNull(random, nameof(random));

      var u = random.NextDouble();
      // This uses the same inversion as InverseDistributionFunction. NextDouble returns values
      // below 1, so 1 - u stays positive.
      if ((max - min) * u < mode - min) return Math.Sqrt(u * (max - min) * (mode - min)) + min;
      return max - Math.Sqrt((1 - u) * (max - min) * (max - mode));
    }

    /// <summary>
    /// Gets the lower bound, or left endpoint, of the triangular distribution.
    /// </summary>
    /// <value>
    /// Lower bound of the triangular distribution.
    /// </value>
    public double LowerBound {
      get { return min; }
    }
    /// <summary>
    /// Gets the upper bound, or right endpoint, of the triangular distribution.
    /// </summary>
    /// <value>
    /// Upper bound of the triangular distribution.
    /// </value>
    public double UpperBound {
      get { return max; }
    }
    /// <summary>
    /// Gets the mode, or peak, of the triangular distribution.
    /// </summary>
    /// <value>
    /// Mode of the triangular distribution.
    /// </value>
    public double Mode {
      get { return mode; }
    }

    /// <summary>
    /// Gets the mean of the distribution.
    /// </summary>
    /// <value>Mean of the distribution.</value>
    public override double Mean {
      get {
        return (min + max + mode) / 3;
      }
    }
    /// <summary>
    /// Gets the variance of the distribution.
    /// </summary>
    /// <value>Variance of the distribution.</value>
    public override double Variance {
      get {
        return (min * min - min * max + max * max + mode * (mode - min - max)) /
          18;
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
        var d = min * min + max * max + mode * mode - min * max - min * mode - max * mode;
        // Here d is the expression 18 times the variance, and 5·d^1.5 supplies its denominator. A
        // symmetric triangle with mode = (min+max)/2 gives 0.
        return Math.Sqrt(2) * (min + max - 2 * mode) * (2 * min - max - mode) * (min - 2 * max + mode) / 5 / d / Math.Sqrt(d);
      }
    }
    /// <summary>
    /// Gets the kurtosis of the distribution.
    /// </summary>
    /// <value>
    /// Kurtosis of the distribution.
    /// </value>
    public override double Kurtosis {
      // Excess kurtosis of -0.6 holds for every triangular distribution regardless of its
      // parameters.
      get { return -0.6; }
    }

    /// <summary>
    /// Gets the support of the distribution.
    /// </summary>
    public override Interval Support {
      get {
        return new Interval(LowerBound, UpperBound);
      }
    }
  }
}
