using Extreme.Mathematics;
using Extreme.Mathematics.Calculus;

namespace Extreme.Mathematics
{
  /// <summary>
  /// Provides methods for numerical integration (quadrature) of real functions.
  /// </summary>
  public static class NumericalIntegration
  {
    /// <summary>
    /// Calculates the integral using an adaptive midpoint integration
    /// algorithm.
    /// </summary>
    /// <param name="integrand">The integrand.</param>
    /// <param name="lowerBound">The lower bound of integration.</param>
    /// <param name="upperBound">The upper bound of integration.</param>
    /// <returns>The definite integral of the integrand for the interval
    /// [<paramref name="lowerBound"/>, <paramref name="upperBound"/>].
    /// </returns>
    public static double Integrate(
      RealFunction integrand,
      double lowerBound,
      double upperBound)
    {
      // Each call creates a new integrator, so calls share no state.
      AdaptiveIntegrator integrator = new AdaptiveIntegrator();
      return integrator.Integrate(integrand.Invoke, lowerBound, upperBound);
    }

    public static NumericalIntegrator GetIntegrator(RealFunction integrand)
    {
      // Only the integrand is set here. The caller supplies the bounds and any other settings when
      // integrating with the returned integrator.
      AdaptiveIntegrator integrator = new AdaptiveIntegrator();
      integrator.Integrand = integrand;
      return integrator;
    }
  }
}
