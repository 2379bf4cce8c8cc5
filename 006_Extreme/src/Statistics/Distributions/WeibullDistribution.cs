using System;
using System.Diagnostics;
using Extreme.Mathematics;
using Extreme.Mathematics.EquationSolvers;

namespace Extreme.Statistics.Distributions {
  using Random = System.Random;
  /// <summary>
  /// Represents a Weibull distribution.
  /// </summary>
  [Serializable]
  [DebuggerDisplay("Shape={ShapeParameter}, scale={ScaleParameter}, location={LocationParameter}")]
  public class WeibullDistribution : ContinuousDistribution {
    private readonly double scale, shape, location;

    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="WeibullDistribution"/> class.
    /// </summary>
    /// <param name="shape">Shape parameter.</param>
    /// <param name="scale">Scale parameter.</param>
    /// <param name="location">Location parameter.</param>
    public WeibullDistribution(double shape, double scale, double location) {
      if (shape <= 0) throw new ArgumentOutOfRangeException(nameof(shape));
      if (scale <= 0) throw new ArgumentOutOfRangeException(nameof(scale));
      this.scale = scale;
      this.shape = shape;
      this.location = location;
    }
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="WeibullDistribution"/> class.
    /// </summary>
    /// <param name="shape">Shape parameter.</param>
    /// <param name="scale">Scale parameter.</param>
    public WeibullDistribution(double shape, double scale)
      : this(shape, scale, 0) {
    }
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="WeibullDistribution"/> class.
    /// </summary>
    /// <param name="shape">Shape parameter.</param>
    public WeibullDistribution(double shape)
      : this(shape, 1) {
    }
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="WeibullDistribution"/> class, based on the empirical mean and
    /// standard deviation of an observed sample, using a numerical solver.
    /// </summary>
    /// <param name="variable">A vector of observations.</param>
    /// <param name="method">The estimation method.</param>
    public WeibullDistribution(Vector<double> variable, EstimationMethod method) {
      CF.NotNull(variable, nameof(variable));

      // The starting guess for the solver uses the sample mean as the scale and 1 as the shape,
      // which is the exponential case.
      double scale = Stats.Mean(variable);
      double shape = 1.0;
      switch (method) {
        case EstimationMethod.Default:
        case EstimationMethod.MatchingMoments:
          MomentsEstimator momentsEstimator = new MomentsEstimator(variable);
          momentsEstimator.Calculate(ref scale, ref shape);
          break;
        case EstimationMethod.MaximumLikelihood:
          MaximumLikelihoodEstimator likelihoodEstimator = new MaximumLikelihoodEstimator(variable);
          likelihoodEstimator.Calculate(ref scale, ref shape);
          break;
        default:
          throw new ArgumentOutOfRangeException(nameof(method));
      }
      // location is not assigned on this path, so it keeps its default of 0.
      this.scale = scale;
      this.shape = shape;
    }
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="WeibullDistribution"/> class, based on the empirical mean and
    /// standard deviation of an observed sample, using a numerical solver.
    /// </summary>
    /// <param name="variable">A vector of observations.</param>
    public WeibullDistribution(Vector<double> variable)
      : this(variable, EstimationMethod.MatchingMoments) {
    }

    /// <summary>
    /// Draws a random sample from the Weibull distribution.
    /// </summary>
    /// <param name="random">Uniform pseudo-random number generator.</param>
    /// <param name="shape">Shape parameter.</param>
    /// <param name="scale">Scale parameter.</param>
    /// <param name="location">Location parameter.</param>
    /// <returns>A random sample.</returns>
    public static double Sample(Random random, double shape, double scale, double location) {
      if (shape <= 0) throw new ArgumentOutOfRangeException(nameof(shape));
      if (scale <= 0) throw new ArgumentOutOfRangeException(nameof(scale));
      // This is the inverse of the distribution function with U in place of 1 - U. NextDouble
      // never returns 1, but a value of 0 would give an infinite logarithm.
      return location + scale * Math.Pow(-Math.Log(random.NextDouble()), 1 / shape);
    }
    /// <summary>
    /// Draws a random sample from the Weibull distribution.
    /// </summary>
    /// <param name="random">Uniform pseudo-random number generator.</param>
    /// <param name="shape">Shape parameter.</param>
    /// <param name="scale">Scale parameter.</param>
    /// <returns>A random sample.</returns>
    public static double Sample(Random random, double shape, double scale) {
      return Sample(random, shape, scale, 0.0);
    }

    /// <summary>
    /// Computes the probability density function (PDF) for the 
    /// distribution.
    /// </summary>
    /// <param name="x">The point at which to evaluate the 
    /// PDF function.</param>
    /// <returns>The PDF function value.</returns>
    public override double ProbabilityDensityFunction(double x) {
      if (x < location) return 0.0;
      // At the location point the density depends on the shape: it is 1/scale for shape 1,
      // infinite for shape below 1, and 0 for shape above 1.
      if (x == location) {
        if (shape == 1) return 1 / scale;
        if (shape < 1) return Double.PositiveInfinity;
        return 0.0;
      }
      if (shape == 1) return Math.Exp(-(x - location) / scale) / scale;
      // The density is evaluated as an exponential of a sum of logs, so the power (x/λ)^(k-1) is
      // never formed directly and cannot overflow.
      return shape / scale * Math.Exp(-Math.Pow((x - location) / scale, shape) + (shape - 1) * Math.Log((x - location) / scale));
    }
    /// <summary>
    /// Computes the logarithm of the probability density function for the 
    /// distribution.
    /// </summary>
    /// <param name="x">The point at which to evaluate the 
    /// logarithm of the  PDF function.</param>
    /// <returns>The PDF function value.</returns>
    public override double LogProbabilityDensityFunction(double x) {
      if (x < location) return Double.NegativeInfinity;
      if (x == location) {
        if (shape == 1) return -Math.Log(scale);
        if (shape < 1) return Double.PositiveInfinity;
        return Double.NegativeInfinity;
      }
      if (shape == 1) return -(x - location) / scale - Math.Log(scale);
      return Math.Log(shape / scale) - Math.Pow((x - location) / scale, shape) + (shape - 1) * Math.Log((x - location) / scale);
    }

    /// <summary> 
    /// Computes the cumulative distribution function (CDF) for the 
    /// distribution.
    /// </summary> 
    /// <param name="x">The point up to which to integrate the PDF 
    /// function.</param> 
    /// <returns>The function value.</returns> 
    public override double DistributionFunction(double x) {
      if (x <= location) return 0;
      return 1 - Math.Exp(-Math.Pow((x - location) / scale, shape));
    }

    /// <summary>
    /// Computes a moment of the specified order for the distribution.
    /// </summary>
    /// <param name="order">
    /// The order of the moment.
    /// </param>
    /// <param name="x">The value to which to integrate.</param>
    /// <returns>The function value.</returns>
    public override double MomentFunction(int order, double x) {
      CF.NotNegative(order, nameof(order));
      if (order == 0) return DistributionFunction(x) - DistributionFunction(0);
      if (x <= location) return 0;
      // This branch is for shape 1, the exponential case, and uses a closed form built on the
      // incomplete gamma function. A negative location falls back to numerical integration.
      if (shape == 1 && location >= 0) return Math.Exp(location / scale) * Elementary.Pow(scale, order) * (Special.IncompleteGamma(1 + order, location / scale) - Special.IncompleteGamma(1 + order, x / scale));
      // With location 0, the partial moment is λ^k·[Γ(1+k/s) - Γ(1+k/s, (x/λ)^s)]. Other locations
      // fall back to numerical integration in the base class.
      if (location == 0) return Elementary.Pow(scale, order) * (Special.Gamma(1 + order / shape) - Special.IncompleteGamma(1 + order / shape, Math.Pow(x / scale, shape)));
      return base.MomentFunction(order, x);
    }

    /// <summary> 
    /// Calculates the value of the distribution's inverse cumulative
    /// distribution function at a given probability. 
    /// </summary> 
    /// <param name="probability">The probability level.</param>
    /// <returns>
    /// The value x such that the probability that x' &lt; x is 
    /// equal to <paramref name="probability"/>.
    /// </returns>
    public override double InverseDistributionFunction(double probability) {
      if (probability < 0 || probability > 1) {
        throw new ArgumentOutOfRangeException(nameof(probability));
      }
      if (probability == 0) return location;
      if (probability == 1) return Double.PositiveInfinity;
      // Example: p = 1 - e^-1 with shape 2 gives location + scale.
      return location + scale * Math.Pow(-Math.Log(1.0 - probability), 1.0 / shape);
    }

    /// <summary>
    /// Draws a random sample from the Weibull distribution.
    /// </summary>
    /// <param name="random">Uniform pseudo-random number generator.</param>
    /// <returns>A random sample.</returns>
    public override double Sample(Random random) {
      CF.NotNull(random, nameof(random));
      return location + scale * Math.Pow(-Math.Log(random.NextDouble()), 1 / shape);
    }

    /// <summary>
    /// Solves mean = λ·Γ(1+1/k) and variance = λ²·(Γ(1+2/k) - Γ(1+1/k)²) for the pair (λ, k). In
    /// the vector, p[0] is the scale and p[1] is the shape.
    /// </summary>
    private class MomentsEstimator {
      private double mean, variance;
      public MomentsEstimator(Vector<double> variable) {
        mean = Stats.Mean(variable);
        variance = Stats.Variance(variable);
      }
      private Vector<double> F(Vector<double> p, Vector<double> result) {
        double b = p[0], c = p[1];
        var k = Special.Gamma(1 + 1 / c);
        result[0] = mean - b * k;
        result[1] = variance - b * b * (Special.Gamma(1 + 2 / c) - k * k);
        return result;
      }
      public void Calculate(ref double scale, ref double shape) {
        var solver = new DoglegSystemSolver();
        solver.TargetFunction = F;
        solver.InitialGuess = Vector.Create(new[] { scale, shape });
        var p = solver.Solve();
        scale = p[0];
        shape = p[1];
      }
    }

    private class MaximumLikelihoodEstimator {
      private Vector<double> x, logX;
      public MaximumLikelihoodEstimator(Vector<double> variable) {
        x = variable;
        // The logarithms of the data are computed once up front. Every observation must be
        // positive for them to be finite.
        logX = Vector.Log(variable);
      }
      /// <summary>
      /// These are the two maximum likelihood equations, scaled so that the root is where both
      /// components are zero. The first sets the shape derivative to zero, and the second requires
      /// the sum of (x_i/λ)^k to equal n.
      /// </summary>
      private Vector<double> F(Vector<double> p, Vector<double> result) {
        double b = p[0], c = p[1];
        int n = x.Length;
        double S1 = 0, S2 = 0, S3 = 0;
        var lb = Math.Log(b);
        for (int i = 0; i < n; i++) {
          var xib = Math.Pow(x[i] / b, c);
          var lxi = logX[i] - lb;
          S1 += lxi;
          S3 += lxi * xib;
          S2 += xib;
        }
        result[0] = n + c * S1 - c * S3;
        result[1] = n - S2;
        return result;
      }
      public void Calculate(ref double scale, ref double shape) {
        var solver = new DoglegSystemSolver();
        solver.TargetFunction = F;
        solver.InitialGuess = Vector.Create(new[] { scale, shape });
        var p = solver.Solve();
        scale = solver.CurrentPoint[0];
        shape = solver.CurrentPoint[1];
      }
    }

    /// <summary>
    /// Gets the mean of the distribution.
    /// </summary>
    /// <value>Mean of the distribution.</value>
    public override double Mean {
      get {
        // Mean and support include the location, but the dispersion measures below do not depend
        // on it.
        return location + scale * Special.Gamma(1 + 1 / shape);
      }
    }
    /// <summary>
    /// Gets the variance of the distribution.
    /// </summary>
    /// <value>Variance of the distribution.</value>
    public override double Variance {
      get {
        return scale * scale * (Special.Gamma(1 + 2 / shape) - Math.Pow(Special.Gamma(1 + 1 / shape), 2));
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
        // Here a and b are Γ(1+1/k) and Γ(1+2/k), and c is the variance divided by λ².
        double a = Special.Gamma(1 + 1 / shape), b = Special.Gamma(1 + 2 / shape), c = b - a * a;
        return (a * (2 * a * a - 3 * b) + Special.Gamma(1 + 3 / shape)) / (c * Math.Sqrt(c));
      }
    }
    /// <summary>
    /// Gets the kurtosis of the distribution.
    /// </summary>
    /// <value>
    /// Kurtosis of the distribution.
    /// </value>
    public override double Kurtosis {
      get {
        double a = Special.Gamma(1 + 1 / shape),
        b = Special.Gamma(1 + 2 / shape),
        c = b - a * a;
        // This returns the plain fourth standardized moment with no 3 subtracted, unlike the
        // excess kurtosis reported by the other distributions.
        return
          (6 * a * a * (2 * b - a * a) - 3 * b * b
          - 4 * a * Special.Gamma(1 + 3 / shape) + Special.Gamma(1 + 4 / shape)) / (c * c);
      }
    }

    /// <summary>
    /// Gets the support of the distribution.
    /// </summary>
    public override Interval Support {
      get { return new Interval(location, Double.PositiveInfinity); }
    }

    /// <summary>
    /// Gets the location parameter of the distribution.
    /// </summary>
    /// <value>
    /// Location parameter of the distribution.
    /// </value>
    public double LocationParameter {
      get { return location; }
    }
    /// <summary>
    /// Gets the scale parameter of the distribution.
    /// </summary>
    /// <value>
    /// Scale parameter of the distribution.
    /// </value>
    public double ScaleParameter {
      get { return scale; }
    }
    /// <summary>
    /// Gets the shape parameter of the distribution.
    /// </summary>
    /// <value>
    /// Shape parameter of the distribution.
    /// </value>
    public double ShapeParameter {
      get { return shape; }
    }
  }
}
