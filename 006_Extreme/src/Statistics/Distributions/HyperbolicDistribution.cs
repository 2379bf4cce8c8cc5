using System;
using Extreme.Mathematics.Calculus;
using Extreme.Mathematics;

namespace Extreme.Statistics.Distributions
{
    /// <summary>
    /// Represents a probability distribution to model probabilities of values of a 
    /// random variable that has a hyperbolic distribution of the first kind.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("scale={ScaleParameter}")]
    public class HyperbolicDistribution : ContinuousDistribution
    {
        #region Private Variables

        double α;
        double β;
        /// <summary>
        /// gamma = sqrt(alpha^2 - beta^2). C is the density normalizer. K1 and K2 are Bessel K
        /// values at delta*gamma, cached for the mean and variance.
        /// </summary>
        double γ;
        double δ;
        double μ;
        double C;
        double mode;
        double K1;
        double K2;

        // Systems for integration by numerical quadrature.
        AdaptiveIntegrator integrator;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="HyperbolicDistribution" /> class.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <param name="tailHeaviness">The tail heaviness.</param>
        /// <param name="asymmetry">The asymmetry.</param>
        /// <param name="scale">The scale.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">scale</exception>
        /// <exception cref="System.ArgumentException">The parameter beta must be less than alpha.</exception>
        public HyperbolicDistribution(double location, double tailHeaviness, double asymmetry, double scale)
        {
            if (scale <= 0)
                throw new ArgumentOutOfRangeException("scale");
            // The magnitude of asymmetry must be less than tail heaviness, or gamma would be zero
            // or the square root of a negative number.
            if (!(System.Math.Abs(asymmetry) < tailHeaviness))
                throw new ArgumentException("The parameter beta must be less than alpha.");

            Construct(location, tailHeaviness, asymmetry, scale);
        }

        private void Construct(double location, double tailHeaviness, double asymmetry, double scale)
        {
            this.μ = location;
            this.α = tailHeaviness;
            this.β = asymmetry;
            this.δ = scale;

            this.γ = System.Math.Sqrt(tailHeaviness * tailHeaviness - asymmetry * asymmetry);
            // The density peaks at mu + delta*beta/gamma. This value splits the integration in
            // DistributionFunction.
            this.mode = location + scale * asymmetry / γ;
            K1 = Special.BesselK1(scale * γ);
            K2 = Special.BesselK(2,scale * γ);
            // C = gamma / (2*alpha*delta*K1(delta*gamma)), which makes the density integrate to 1.
            this.C = 0.5 * γ / (tailHeaviness * scale * K1);
        }

        #endregion

        #region Method overrides

        /// <summary>
        /// Calculates the value of the distribution function for a given value
        /// of the random variable.
        /// </summary>
        /// <param name="x">Value of the random variable.</param>
        /// <returns>Probability that the random variable is less than or equal
        /// to <paramref name="x"/>.</returns>
        /// <remarks>
        /// Since the distribution function has no closed form expression,
        /// numerical quadrature is used to calculate it. The functions
        /// are therefore not nearly as fast as, for example, the distribution function
        /// for the normal distribution.
        /// </remarks>
        public override double DistributionFunction(double x)
        {
            // The integrator is created on first use and reused on later calls.
            if (integrator == null)
            {
                integrator = new AdaptiveIntegrator();
                integrator.Integrand = ProbabilityDensityFunction;
            }
            // Integrate the tail on the far side of x from the mode, taking the complement above
            // the mode. This keeps small tail probabilities from being lost when subtracted from
            // 1.
            if (x < mode)
            {
                return integrator.Integrate(double.NegativeInfinity, x);
            }
            else
            {
                return 1 - integrator.Integrate(x, double.PositiveInfinity);
            }
        }

        /// <summary>
        /// Calculates the value of the probability density function for
        /// a given value of the random variable.
        /// </summary>
        /// <param name="x">Value of the random variable.</param>
        /// <returns>The probability that the random variable has the
        /// given value.</returns>
        public override double ProbabilityDensityFunction(double x)
        {
            // The log-density is linear in x plus a hyperbola, -alpha*sqrt(delta^2 + (x-mu)^2).
            return this.C *
                    System.Math.Exp(β * (x - μ) - α * Elementary.Hypot(δ, x - μ));
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Gets the distribution mean.
        /// </summary>
        public override double Mean
        {
            // Uses the Bessel ratio K2/K1 cached by Construct.
            get { return μ + δ * β * K2 / (γ * K1); }
        }

        /// <summary>
        /// Gets the distribution variance.
        /// </summary>
        public override double Variance
        {
            get 
            {
                // K3 is not cached, so each Variance read evaluates a Bessel function.
                double Kv3 = Special.BesselK(3, δ * γ);
                return δ * K2 / (γ * K1) + β * β * δ * δ / (γ * γ) * (Kv3 / K1 - K2 * K2 / (K1 * K1)); 
            }
        }

        /// <summary>
        /// Defines the location of the mode of the distribution.
        /// </summary>
        public double LocationParameter
        {
            get { return μ; }
        }

        /// <summary>
        /// Defines the scale of the distribution.
        /// </summary>
        public double ScaleParameter
        {
            get { return δ; }
        }

        /// <summary>
        /// Defines the steepness of the graph, a shape parameter.
        /// </summary>
        public double TailHeavinessParameter
        {
            get { return α; }
        }

        /// <summary>
        /// Defines the skewness of the distribution.
        /// </summary>
        public double AsymmetryParameter
        {
            get { return β; }
        }

        #endregion
    }
}
