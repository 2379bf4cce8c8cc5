using System;
using System.Linq;
using Extreme.Mathematics;
using Extreme.Mathematics.EquationSolvers;

namespace Extreme.Statistics.Distributions;
/// <summary>
/// Represents an inverse Weibull distribution.
/// </summary>
[Serializable]
[System.Diagnostics.DebuggerDisplay("Shape={ShapeParameter}, scale={ScaleParameter}, location={LocationParameter}")]
public class InverseWeibullDistribution : ContinuousDistribution {
  private double scale, shape, location;

  /// <summary>
  /// Creates a new instance of the inverse Weibull distribution.
  /// </summary>
  public InverseWeibullDistribution(double shape, double scale, double location) {
    if (shape <= 0) { throw new ArgumentOutOfRangeException(nameof(shape)); }
    
    if (scale <= 0) { throw new ArgumentOutOfRangeException(nameof(scale)); }
    
    this.scale = scale;
    this.shape = shape;
    // The location is not checked. Any real shift is allowed.
    this.location = location;
  }

  /// <summary>
  /// Creates a new instance of the inverse Weibull distribution.
  /// </summary>
  public InverseWeibullDistribution(double shape, double scale) : this(shape, scale, 0) { }

  /// <summary>
  /// Creates a new instance of the inverse Weibull distribution.
  /// </summary>
  public InverseWeibullDistribution(double shape) : this(shape, 1, 0) { }

  /// <summary>
  /// Estimates the parameters of a inverse Weibull distribution
  /// from a set of sample observations using the method of matching moments.
  /// </summary>
  /// <param name="variable">Variable containing the sample observations.</param>
  public InverseWeibullDistribution(Vector<double> variable)
    : this(variable, EstimationMethod.MatchingMoments) { }

  /// <summary>
  /// Estimates the parameters of an inverse Weibull distribution
  /// from a set of sample observations using the specified method of estimation.
  /// </summary>
  /// <param name="variable">Variable containing the sample observations.</param>
  /// <param name="method">Method of estimation to use.</param>
  public InverseWeibullDistribution(Vector<double> variable, EstimationMethod method) {
    CF.O(variable, nameof(variable));

    switch (method) {
      default:
      case EstimationMethod.MatchingMoments: {
          // Make a numeric estimate
          this.location = 0;
          double vmean = Stats.Mean(variable);
          // cv is E[X²]/E[X]², which equals MomentRatio(shape). It is finite only for shape > 2,
          // and it falls as shape rises.
          double cv = 1.0 + Stats.Variance(variable) / (vmean * vmean);

          double x0 = 2.529960660138202;
          double x1 = x0;
          double fx = 2.0;

          // A ratio above the start value needs a smaller shape. The loop halves the distance to 2
          // until the ratio brackets cv. If it never does, shape 2 is used as the limit.
          if (cv > fx) {
            do {
              x1 = x0;
              x0 = 2.0 + (x0 - 2.0) / 2.0;
              fx = MomentRatio(x0);
            } while (x0 > 2.0 && cv > fx);

            if (x0 <= 2.0) {
              this.shape = 2.0;
              this.scale = vmean / Special.Gamma(1.0 - 1.0 / this.shape);
              break;
            }
          } else {
            // Otherwise the shape is doubled until the ratio drops below cv. This brackets the
            // root between x0 and x1 for the solver.
            do {
              x0 = x1;
              x1 = x1 * 2.0;
              fx = MomentRatio(x1);
            } while (cv < fx);
          }


          DekkerBrentSolver solver = new DekkerBrentSolver(MomentRatio, x0, x1);
          this.shape = solver.Solve(cv);
          // The shape comes from the moment ratio, and the scale is then chosen so the mean
          // matches.
          this.scale = vmean / Special.Gamma(1.0 - 1.0 / this.shape);
        } break;
      case EstimationMethod.MaximumLikelihood: {
          this.location = 0;
          Vector<double> logVariable = Vector.Log(variable);
          double Z = logVariable.Sum();
          double width = variable.Length;

          // This is the likelihood score in shape. The scale is profiled out and the location is
          // fixed at 0, so every observation must be positive for Log to be finite.
          Func<double, double> func = (x) => {
            Vector<double> ax = Vector.ElementwisePow(variable, -x);


            return width / x - Z + width * Vector.DotProduct(ax, logVariable) / ax.Sum();
          };

          this.shape = Extreme.Mathematics.FunctionMath.FindZero(func, 3.0);
          // This is the maximum-likelihood scale for the fitted shape: (n / Σx^-k)^(1/k).
          this.scale = width / Vector.ElementwisePow(variable, -this.shape).Sum();
          this.scale = Math.Pow(this.scale, 1.0 / this.shape);

        } break;
    }

  }

  private static double MomentRatio(double shape) {
    // This is Γ(1-2/k)/Γ(1-1/k)², the ratio of the second moment to the squared mean. The Gamma
    // poles make it grow without limit as k approaches 2.
    return Special.Gamma(1.0 - 2.0 / shape) / Elementary.Pow(Special.Gamma(1.0 - 1.0 / shape), 2);
  }

  #region Methods
  /// <summary>
  /// Gets the probability density for the specified random variable value.
  /// </summary>
  public override double ProbabilityDensityFunction(double x) {
    if (x < this.location) { return 0.0; }
    // The density goes to 0 as x approaches the location from above, so equality returns 0 and
    // avoids dividing by zero.
    if (x == this.location) { return 0.0; }

    double Z = (x - this.location) / this.scale;
    double Z2 = System.Math.Pow(Z, -this.shape);
    // k/σ · z^(-k-1) · e^(-z^-k) is written as Z2/Z to reuse one Pow call.
    return this.shape / this.scale * Z2 / Z * System.Math.Exp(-Z2);
  }

  /// <summary>
  /// Gets the distribution function for the specified value of a random variable, or,
  /// in other words, the cumulative probability for the specified random variate.
  /// </summary>
  public override double DistributionFunction(double x) {
    if (x <= this.location) { return 0.0; }

    return System.Math.Exp(-System.Math.Pow((x - this.location) / this.scale, -this.shape));
  }

  /// <summary>
  /// Gets the random variate for the specified cumulative probability.
  /// </summary>
  public override double InverseDistributionFunction(double probability) {
    if (probability < 0 || probability > 1) {
      throw new ArgumentOutOfRangeException(nameof(probability));
    }

    if (probability == 0) { return this.location; }
    if (probability == 1) { return double.PositiveInfinity; }

    // This is the closed-form inverse of exp(-z^-k): z = (-ln p)^(-1/k).
    return this.location + this.scale * System.Math.Pow(-System.Math.Log(probability), -1 / this.shape);
  }
  #endregion

  #region Moment functions
  /// <inheritdoc/>
  public override double Mean {
    get {
      // The k-th moment needs shape > k. Here divergence is reported as +∞ rather than NaN.
      if (this.shape <= 1) { return double.PositiveInfinity; }

      return this.location + this.scale * Special.Gamma(1.0 - 1.0 / this.shape);
    }
  }


  /// <inheritdoc/>
  public override double Variance {
    get {
      if (this.shape <= 2) { return double.PositiveInfinity; }

      return this.scale * this.scale * 
        (Special.Gamma(1.0 - 2.0 / this.shape) - 
        Elementary.Pow(Special.Gamma(1.0 - 1.0 / this.shape), 2));
    }
  }

  /// <inheritdoc/>
  public override double Skewness {
    get {
      if (this.shape <= 3) { return double.PositiveInfinity; }

      double vg1 = Special.Gamma(1.0 - 1.0 / this.shape);
      double vg2 = Special.Gamma(1.0 - 2.0 / this.shape);
      double vt = vg2 - vg1 * vg1;

      return (Special.Gamma(1.0 - 3.0 / this.shape) + vg1 * (2.0 * vg1 * vg1 - 3.0 * vg2)) /
        (vt * Math.Sqrt(vt));
    }
  }

  /// <inheritdoc/>
  public override double Kurtosis {
    get {
      if (this.shape <= 4) { return double.PositiveInfinity; }

      double vg1 = Special.Gamma(1.0 - 1.0 / this.shape);
      double vg2 = Special.Gamma(1.0 - 2.0 / this.shape);
      double vt = vg2 - vg1 * vg1;

      // This is the fourth central moment divided by the variance squared, minus 6. Note that -6
      // here is excess kurtosis only if the numerator is the full central moment.
      return (
        Special.Gamma(1.0 - 4.0 / this.shape) - 4.0 * Special.Gamma(1.0 - 3.0 / this.shape) * vg1 +
        3.0 * vg2 * vg2) / (vt * vt) - 6.0;
    }
  }

  /// <inheritdoc/>
  public override Interval Support {
    get {
      return new Interval(this.location, double.PositiveInfinity);
    }
  }

  /// <summary>
  /// Gets the location parameter.
  /// </summary>
  public double LocationParameter { get { return this.location; } }

  /// <summary>
  /// Gets the scale parameter.
  /// </summary>
  public double ScaleParameter { get { return this.scale; } }

  /// <summary>
  /// Gets the shape parameter.
  /// </summary>
  public double ShapeParameter { get { return this.shape; } }
  #endregion

}
