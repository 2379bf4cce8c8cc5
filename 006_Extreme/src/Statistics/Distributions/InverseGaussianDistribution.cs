using System;
using Extreme.Mathematics;

namespace Extreme.Statistics.Distributions;
/// <summary>
/// Represents an inverse (=reciprocal) Gaussian distribution, which is also called "Wald distribution". 
/// </summary>
[Serializable]
[System.Diagnostics.DebuggerDisplay("location={LocationParameter}, scale={ScaleParameter}")]
public class InverseGaussianDistribution : ContinuousDistribution {
  private double location, scale;

  /// <summary>
  /// Creates a new instance of the InverseGaussianDistribution class
  /// with the specified location and scale.
  /// </summary>
  /// <param name="location">The location parameter.</param>
  /// <param name="scale">The scale parameter</param>
  public InverseGaussianDistribution(double location, double scale) {
    if (location <= 0) { throw new ArgumentOutOfRangeException(nameof(location)); }
    
    if (scale <= 0) { throw new ArgumentOutOfRangeException(nameof(scale)); }

    this.SetParameters(location, scale);
  }

  /// <summary>
  /// Creates a new instance of the InverseGaussianDistribution class
  /// with the given scale, and with the location set to 1.
  /// </summary>
  /// <param name="scale">The scale parameter.</param>
  public InverseGaussianDistribution(double scale) : this(1, scale) { }


  private void SetParameters(double location, double scale) {
    this.location = location;
    this.scale = scale;
  }

  #region Methods
  /// <summary>
  /// Gets the probability density for the specified random variable value.
  /// </summary>
  public override double ProbabilityDensityFunction(double x) {
    if (x <= 0) { return 0.0; }
    // 0.3989... is 1/sqrt(2π), the normal density constant.
    return 0.3989422804014327 * Math.Sqrt(this.scale / (x * x * x)) * 
        Math.Exp(-this.scale/(2 * x) * Elementary.Pow((x - this.location) / this.location, 2));
  }

  /// <summary>
  /// Gets the natural logarithm of the probability density for the specified random variable value.
  /// </summary>
  public override double LogProbabilityDensityFunction(double x) {
    if (x <= 0) { return double.NegativeInfinity; }

    // This is ½·ln(2π), the log of the constant used in the density.
    const double log2piHalf = 0.91893853320467274178032973640562;

    return -log2piHalf + 0.5 * System.Math.Log(this.scale / (x * x * x)) - (this.scale / (2 * x) * Elementary.Pow((x - this.location) / this.location, 2));
  }

  /// <summary>
  /// Gets the distribution function for the specified value of a random variable, or,
  /// in other words, the cumulative probability for the specified random variate.
  /// </summary>
  public override double DistributionFunction(double x) {
    if (x <= 0) { return 0; }

    // http://en.wikipedia.org/wiki/Inverse_Gaussian_distribution
    double Z = Math.Sqrt(this.scale / 2.0) / Math.Sqrt(x);
    double Y = x / this.location;

    // The second term multiplies exp(2λ/μ) by an erfc that shrinks fast. Its exponent combines
    // with the erfc decay to -(Z(Y-1))², which is evaluated directly for large arguments.
    double w = Z * (Y - 1.0);
    return 0.5 * (1 + Special.Erf(w)) + 0.5 * ExpTimesErfc(2 * this.scale / this.location, w * w, Z * (Y + 1.0));
  }

  // Returns exp(a)·erfc(z), where a = z² - w, without overflow or underflow for large z.
  private static double ExpTimesErfc(double a, double w, double z) {
    if (z < 20) { return Math.Exp(a) * Special.Erfc(z); }
    double t = 1.0 / (2 * z * z);
    double series = 1 - t * (1 - 3 * t * (1 - 5 * t * (1 - 7 * t)));
    return Math.Exp(-w) / (z * Math.Sqrt(Math.PI)) * series;
  }

  /// <summary>
  /// Gets the random variate for the specified cumulative probability.
  /// </summary>
  public override double InverseDistributionFunction(double probability) {
    // The base inverse is used for interior probabilities. Probability 0 maps straight to the
    // lower end of the support.
    if (probability == 0) { return 0; }

    return base.InverseDistributionFunction(probability);
  }
  #endregion

  #region Moment functions
  /// <inheritdoc/>
  public override double Mean {
    get {
      return this.location;
    }
  }


  /// <inheritdoc/>
  public override double Variance {
    get {
      return this.location * this.location * this.location / this.scale;
    }
  }

  /// <inheritdoc/>
  public override double Skewness {
    get {
      return 3 * Math.Sqrt(this.location / this.scale);
    }
  }

  /// <inheritdoc/>
  public override double Kurtosis {
    get {
      // This is excess kurtosis, 15μ/λ.
      return 15 * this.location / this.scale;
    }
  }

  /// <inheritdoc/>
  public override Interval Support {
    get {
      return new Interval(0, double.PositiveInfinity);
    }
  }

  /// <summary>
  /// Gets the location parameter of the reciprocal Gaussian distribution.
  /// </summary>
  public double LocationParameter { get { return this.location; } }

  /// <summary>
  /// Gets the scale parameter of the reciprocal Gaussian distribution.
  /// </summary>
  public double ScaleParameter { get { return this.scale; } }
  #endregion

}
