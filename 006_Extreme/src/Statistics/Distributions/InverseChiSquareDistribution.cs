using System;
using Extreme.Mathematics;
using Extreme.Mathematics.EquationSolvers;
using Extreme.Mathematics.Random;

namespace Extreme.Statistics.Distributions;
/// <summary>
/// Represents an inverse chi square distribution.
/// </summary>
/// <seealso cref="ContinuousDistribution"/>
[Serializable]
[System.Diagnostics.DebuggerDisplay("Degrees of freedom={DegreesOfFreedom}")]
public class InverseChiSquareDistribution : ContinuousDistribution {
  private double degreesOfFreedom;
  private double factor;

  /// <summary>
  /// Creates a new instance of the <see cref="InverseChiSquareDistribution"/> class.
  /// </summary>
  /// <param name="degreesOfFreedom">Degrees of freedom.</param>
  /// <exception cref="System.ArgumentOutOfRangeException">Degrees of freedom are not positive.</exception>
  public InverseChiSquareDistribution(double degreesOfFreedom) {
    if (degreesOfFreedom <= 0) {
      throw new ArgumentOutOfRangeException(nameof(degreesOfFreedom));
    }

    this.degreesOfFreedom = degreesOfFreedom;
    // 1/Γ(ν/2) is cached once per instance, because the density needs it on every call.
    this.factor = 1 / Special.Gamma(degreesOfFreedom / 2);
  }

  #region Properties
  /// <summary>
  /// Gets the number of degrees of freedom.
  /// </summary>
  public double DegreesOfFreedom {
    get {
      return this.degreesOfFreedom;
    }
  }
  #endregion

  #region Methods
  /// <summary>
  /// Gets the probability density for the specified random variable value.
  /// </summary>
  public override double ProbabilityDensityFunction(double x) {
    if (x <= 0) {
      return 0.0;
    }

    // This equals 2^(-ν/2)/Γ(ν/2) · x^(-ν/2-1) · e^(-1/(2x)), written with 2x so that one power
    // covers both factors.
    return 2 * this.factor * Math.Pow(2 * x, -0.5 * this.degreesOfFreedom - 1) * Math.Exp(-0.5 / x);
  }

  /// <summary>
  /// Gets the moment function for the specified random variable value.
  /// </summary>
  public override double MomentFunction(int order, double x) {
    if (x <= 0) { return 0.0; }

    if (order == 0) {
      // The lower limit is 0, so the zeroth moment up to x is just the cumulative probability.
      return this.DistributionFunction(x) - this.DistributionFunction(0);
    } else {
      return base.MomentFunction(order, x);
    }
  }

  /// <summary>
  /// Gets the distribution function for the specified value of a random variable.
  /// </summary>
  public override double DistributionFunction(double x) {
    if (x <= 0) { return 0; }

    // If X is inverse chi square, then 1/X is chi square. P(X<=x) equals P(chi square >= 1/x),
    // which is the upper gamma tail Q(a, 1/(2x)).
    return Special.RegularizedGammaQ(0.5 * this.degreesOfFreedom, 0.5 / x);
  }

  /// <summary>
  /// Gets the random variate for the specified cumulative probability.
  /// </summary>
  public override double InverseDistributionFunction(double probability) {
    if (probability < 0 || probability > 1) {
      throw new ArgumentOutOfRangeException(nameof(probability));
    }

    // Inverts the cumulative function above by solving for the gamma argument y, then returning x
    // = 1/(2y).
    return 0.5 / Special.InverseRegularizedGammaQ(0.5 * this.degreesOfFreedom, probability);
  }

  /// <summary>
  /// Gets the survivor distribution function for the specified value of a random variable.
  /// </summary>
  public override double SurvivorDistributionFunction(double x) {
    if (x <= 0) { return 1; }

    return Special.RegularizedGammaP(0.5 * this.degreesOfFreedom, 0.5 / x);
  }

  #endregion

  #region Moment functions
  /// <inheritdoc/>
  public override double Mean {
    get {
      // The k-th moment exists only for ν > 2k. NaN marks an undefined moment here, while the
      // inverse Weibull class returns infinity instead.
      if (this.degreesOfFreedom <= 2) { return double.NaN; }

      return 1 / (this.degreesOfFreedom - 2);
    }
  }


  /// <inheritdoc/>
  public override double Variance {
    get {
      if (this.degreesOfFreedom <= 4) { return double.NaN; }

      return 2 / ((this.degreesOfFreedom - 2) * (this.degreesOfFreedom - 2) * (this.degreesOfFreedom - 4));
    }
  }

  /// <inheritdoc/>
  public override double Skewness {
    get {
      if (this.degreesOfFreedom <= 6) { return double.NaN; }

      return 4 * Math.Sqrt(2 * (this.degreesOfFreedom - 4)) / (this.degreesOfFreedom - 6);
    }
  }

  /// <inheritdoc/>
  public override double Kurtosis {
    get {
      if (this.degreesOfFreedom <= 8) { return double.NaN; }

      return 12 * (5 * this.degreesOfFreedom - 22) / ((this.degreesOfFreedom - 6) * (this.degreesOfFreedom - 8));
    }
  }

  /// <inheritdoc/>
  public override Interval Support {
    get {
      return new Interval(0, double.PositiveInfinity);
    }
  }
  #endregion

}
