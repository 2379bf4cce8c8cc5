using System;
using Extreme.Mathematics;

namespace Extreme.Statistics.Distributions;
/// <summary>
/// Represents an inverse gamma distribution.
/// </summary>
[Serializable]
[System.Diagnostics.DebuggerDisplay("shape={ShapeParameter}, scale={ScaleParameter}")]
public class InverseGammaDistribution : ContinuousDistribution {
  private double shape, scale;
  private double factor;

  /// <summary>
  /// Creates a new instance of the <see cref="InverseGammaDistribution"/> class.
  /// </summary>
  public InverseGammaDistribution(double shape, double scale) {
    if (shape <= 0) { throw new ArgumentOutOfRangeException(nameof(shape)); }

    if (scale <= 0) { throw new ArgumentOutOfRangeException(nameof(scale)); }

    this.SetParameters(shape, scale);
  }

  private void SetParameters(double shape, double scale) {
    this.shape = shape;
    this.scale = scale;

    // β^α/Γ(α) is cached for the density. Large shape values can overflow Pow or Gamma.
    this.factor = System.Math.Pow(scale, shape) / Special.Gamma(shape);
  }

  #region Methods
  /// <summary>
  /// Gets the probability density for the specified random variable value.
  /// </summary>
  public override double ProbabilityDensityFunction(double x) {
    if (x <= 0) { return 0.0; }

    return this.factor * System.Math.Pow(x, -1 - this.shape) * System.Math.Exp(-this.scale / x);
  }

  /// <summary>
  /// Gets the distribution function for the specified value of a random variable, or,
  /// in other words, the cumulative probability for the specified random variate.
  /// </summary>
  public override double DistributionFunction(double x) {
    if (x <= 0) { return 0; }

    // The inverse gamma cumulative function is the upper regularized gamma at β/x, because 1/X
    // follows a gamma distribution.
    return Special.RegularizedGammaQ(this.shape, this.scale / x);
  }

  /// <summary>
  /// Gets the random variate for the specified cumulative probability.
  /// </summary>
  public override double InverseDistributionFunction(double probability) {
    if (probability == 0) { return 0; }

    // With probability 1 the inverse Q is 0, so the result is infinite.
    return this.scale / Special.InverseRegularizedGammaQ(this.shape, probability);
  }

  #endregion

  #region Moment functions
  /// <inheritdoc/>
  public override double Mean {
    get {
      // The k-th moment needs shape > k. Below that the moment is undefined and NaN is returned.
      if (this.shape <= 1) { return double.NaN; }

      return this.scale / (this.shape - 1);
    }
  }


  /// <inheritdoc/>
  public override double Variance {
    get {
      if (this.shape <= 2) { return double.NaN; }

      return (this.scale * this.scale) /
        (Elementary.Pow(this.shape - 1, 2) * (this.shape - 2));
    }
  }

  /// <inheritdoc/>
  public override double Skewness {
    get {
      if (this.shape <= 3) { return double.NaN; }

      return 4 * Math.Sqrt(this.shape - 2) / (this.shape - 3);
    }
  }

  /// <inheritdoc/>
  public override double Kurtosis {
    get {
      // The result is excess kurtosis.
      if (this.shape <= 4) { return double.NaN; }

      return (30 * this.shape - 66) / ((this.shape - 3) * (this.shape - 4));
    }
  }

  /// <inheritdoc/>
  public override Interval Support {
    get {
      return new Interval(0, double.PositiveInfinity);
    }
  }

  /// <summary>
  /// Gets the shape parameter of the inverse gamma distribution.
  /// </summary>
  public double ShapeParameter { get { return this.shape; } }

  /// <summary>
  /// Gets the scale parameter of the inverse gamma distribution.
  /// </summary>
  public double ScaleParameter { get { return this.scale; } }
  #endregion

}
