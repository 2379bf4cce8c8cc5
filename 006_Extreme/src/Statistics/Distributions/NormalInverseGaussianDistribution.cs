using System;
using Extreme.Mathematics;
using Extreme.Mathematics.Calculus;
using Extreme.Mathematics.EquationSolvers;

namespace Extreme.Statistics.Distributions
{
    /// <summary>
    /// Represents the normal inverse Gaussian distribution.
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    /// <preliminary/>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("scale={ScaleParameter}")]
    public class NormalInverseGaussianDistribution : ContinuousDistribution
    {
        double α, β, γ, δ, μ, C;
        double mode, mean;

        DekkerBrentSolver solver1;
        NewtonRaphsonSolver solver2;

        AdaptiveIntegrator integrator;

        /// <summary>
        /// Creates a new instance of the <see cref="NormalInverseGaussianDistribution"/>.
        /// </summary>
        public NormalInverseGaussianDistribution(double location, double tailHeaviness, double asymmetry, double scale)
        {
            if (scale <= 0)
                throw new ArgumentOutOfRangeException("scale");

            // γ = √(α² − β²) must be real, so |β| ≤ α is required. Only the upper bound is
            // checked, and β = α gives γ = 0 and infinite moments.
            if (asymmetry > tailHeaviness)
                throw new ArgumentException("The parameter beta must be less than alpha.");

            Initialize(location, tailHeaviness, asymmetry, scale);
        }

        private void Initialize(double location, double tailHeaviness, double asymmetry, double scale)
        {
            μ = location;
            α = tailHeaviness;
            β = asymmetry;
            δ = scale;

            γ = Math.Sqrt(tailHeaviness * tailHeaviness - asymmetry * asymmetry);

            // Computed here but not read by any shown member.
            C = 0.5 * γ / (tailHeaviness * scale * Special.BesselK1(scale * γ));

            mode = location + scale * asymmetry / γ;

            // The mean is cached so that quantile and distribution function calls can pick
            // integration and bracket sides cheaply.
            mean = Mean;

            solver1 = new DekkerBrentSolver();
            // The solvers are bound to this instance's methods, which makes the instance unsafe
            // for concurrent use.
            solver1.TargetFunction = DistributionFunction;
            solver2 = new NewtonRaphsonSolver();
            solver2.TargetFunction = DistributionFunction;
            solver2.DerivativeOfTargetFunction = ProbabilityDensityFunction;
        }

        /// <summary>
        /// Computes the inverse of the distribution function.
        /// </summary>
        /// <param name="probability">The cumulative probability for which the inverse distribution function should be evaluated.</param>
        /// <returns>A number <i>x</i> such that <c>DistributionFunction(x) = probability</c>.</returns>
        public override double InverseDistributionFunction(double probability)
        {
            double a = StandardDeviation;
            // Brackets the quantile within two standard deviations of the mean; for a 95% quantile
            // it is usually inside.
            double a1 = mean - 2 * a;
            double b1 = mean + 2 * a;

            double y1 = DistributionFunction(a1) - probability;
            double y2 = DistributionFunction(b1) - probability;

            if (y1 * y2 < 0)
            {
                solver1.LowerBound = a1;
                solver1.UpperBound = b1;

                return solver1.Solve(probability);
            }
            else
            {
                // When the bracket does not straddle the target, Newton–Raphson starts from the
                // secant root through the two bracket points.
                solver2.InitialGuess = a1 - y1 / ((y2 - y1) / (b1 - a1));
                return solver2.Solve(probability);
            }
        }

        /// <summary>
        /// Computes the distribution function of this distribution.
        /// </summary>
        /// <param name="x">The point where the distribution function should be evalauted.</param>
        /// <returns>The probability that a random number distributed according to this distribution is
        /// less than the specified number.</returns>
        public override double DistributionFunction(double x)
        {
            // The integrator is created lazily and reused, so concurrent calls on one instance
            // share it.
            if (integrator == null)
            {
                integrator = new AdaptiveIntegrator();
                integrator.AbsoluteTolerance = 1e-13;
                integrator.Integrand = ProbabilityDensityFunction;
            }

            if (Elementary.IsInfinite(x))
            {
                return x < 0 ? 0 : 1;
            }

            // Integrates over the tail on the side of x that is away from the mean, so the smaller
            // mass is computed directly and not by a subtraction that loses precision.
            if (x < mean)
            {
                return integrator.Integrate(double.NegativeInfinity, x);
            }
            else
            {
                return 1 - integrator.Integrate(x, double.PositiveInfinity);
            }
        }

        /// <summary>
        /// Computes the probability density function of this distribution at
        /// the specified point.
        /// </summary>
        /// <param name="x">The point where the probability density should be evalauted.</param>
        /// <returns>The probability density of this distribution at the specified point.</returns>
        public override double ProbabilityDensityFunction(double x)
        {
            var a = Elementary.Hypot(δ, x - μ);

            // Uses the exponentially scaled K1 and adds −α·a back into the single exponent, so no
            // factor under- or overflows on its own in the tails.
            return α * δ * Special.BesselK1Scaled(α * a) * Math.Exp(δ * γ + β * (x - μ) - α * a) / (Math.PI * a);
        }

        /// <summary>
        /// Gets the mean of this distribution.
        /// </summary>
        public override double Mean
        {
            get
            {
                return μ + δ * β / γ;
            }
        }

        /// <summary>
        /// Gets the variance of this distribution.
        /// </summary>
        public override double Variance
        {
            get
            {
                return δ * α * α / (γ * γ * γ);
            }
        }

        /// <summary>
        /// Gets the skewness of this distribution.
        /// </summary>
        public override double Skewness
        {
            get
            {
                return 3 * β / (α * Math.Sqrt(δ * γ));
            }
        }

        /// <summary>
        /// Gets the kurtosis of this distribution.
        /// </summary>
        public override double Kurtosis
        {
            get
            {
                // Excess kurtosis, 3(1 + 4β²/α²)/(δγ).
                return 3 * (1 + 4 * β * β / (α * α)) / (δ * γ);
            }
        }

        /// <summary>
        /// Gets the location parameter of this distribution.
        /// </summary>
        public double LocationParameter
        {
            get { return μ; }
        }

        /// <summary>
        /// Gets the scale parameter of this distribution.
        /// </summary>
        public double ScaleParameter
        {
            get { return δ; }
        }

        /// <summary>
        /// Gets the tail heaviness parameter of this distribution.
        /// </summary>
        public double TailHeavinessParameter
        {
            get { return α; }
        }

        /// <summary>
        /// Gets the asymmetry parameter of this distribution.
        /// </summary>
        public double AsymmetryParameter
        {
            get { return β; }
        }
    }
}
