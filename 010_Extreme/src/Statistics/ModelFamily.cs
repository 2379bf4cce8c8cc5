using System;
using Extreme.Mathematics;

namespace Extreme.Statistics
{
    /// <summary>
    /// Specifies a probability distribution family for a
    /// <see cref="IGeneralizedLinearModel"/>.
    /// </summary>
    /// <remarks>
    /// <para>The model family determines the distribution of the dependent variable,
    /// and which <see cref="Extreme.Statistics.LinkFunction"/> instances
    /// may be used in computations.</para>
    /// <para>This class contains the
    /// computations that are needed for various model types. Use one of the static
    /// members, like <see cref="Normal"/>, to obtain an instance.</para>
    /// </remarks>
    /// <threadsafety static="true" instance="true"/>
    /// <completionstatus state="complete"/>
    public abstract class ModelFamily
    {
        /// <summary>
        /// Creates an instance of the <see cref="ModelFamily"/> class.
        /// </summary>
        protected ModelFamily()
        {}
        /// <summary>
        /// Calculates the variance function, V(μ) for instances of the class.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns>V(x)</returns>
        public abstract double VarianceFunction(double x);
        /// <summary>
        /// Calculates the derivative of the variance function, dV(μ)/dμ for instances of the class.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns>V'(x)</returns>
        public abstract double DerivativeOfVarianceFunction(double x);
        /// <summary>
        /// Gets the canonical link function for the current family instance.
        /// </summary>
        /// <value>The canonical link function.</value>
        public abstract LinkFunction CanonicalLinkFunction { get; }
        /// <summary>
        /// Determines whether a given link function is compatible with the current family instance.
        /// </summary>
        /// <param name="linkFunction">The link function to check.</param>
        /// <returns>
        /// <see langword="true" /> if the linkFunction is compatible with the current model
        /// family instance; otherwise, <see langword="false" />.
        /// </returns>
        public abstract bool IsLinkFunctionCompatible(LinkFunction linkFunction);
        /// <summary>
        /// Calculates the log-likelihood of the model that depends on the model parameters.
        /// </summary>
        /// <param name="y">The y data.</param>
        /// <param name="mu">Mu.</param>
        /// <param name="weight">The weight.</param>
        /// <param name="scale">The scale.</param>
        /// <returns>The kernel log-likelihood.</returns>
        public abstract double KernelLogLikelihood(double y, double mu,
            double weight, double scale);
        /// <summary>
        /// Calculates the log-likelihood of the model that doesn't depend on the model parameters.
        /// </summary>
        /// <param name="y">The y data.</param>
        /// <param name="mu">Mu.</param>
        /// <param name="weight">The weight.</param>
        /// <param name="scale">The scale.</param>
        /// <returns>The remainder log-likelihood.</returns>
        public abstract double RemainderLogLikelihood(double y, double mu, 
            double weight, double scale);

        /// <summary>
        /// Calculates the squared deviance of a data point relative to an estimate.
        /// </summary>
        /// <param name="y">The y value.</param>
        /// <param name="mu">The mean prediction value.</param>
        /// <param name="weight">The prior weight.</param>
        /// <returns>The squared deviance.</returns>
        public virtual double SquaredDeviance(double y, double mu, double weight)
        {
            // Deviance is twice the gap between the saturated fit (mu = y) and the given fit,
            // computed at scale 1. Subclasses that override this use closed forms instead.
            return 2 * (
                KernelLogLikelihood(y, y, weight, 1.0) - 
                KernelLogLikelihood(y, mu, weight, 1.0));
        }

        /// <summary>
        /// Calculates the deviance of a data point relative to an estimate.
        /// </summary>
        /// <param name="y">The y value.</param>
        /// <param name="mu">The mean prediction value.</param>
        /// <param name="weight">The prior weight.</param>
        /// <returns>The signed deviance.</returns>
        public double Deviance(double y, double mu, double weight)
        {
            // A negative squared deviance, for example from rounding, would make this NaN.
            var unsigned = Math.Sqrt(SquaredDeviance(y, mu, weight));
            // Takes the sign of the residual y - mu; when y equals mu the result is -0.
            return y > mu ? unsigned : -unsigned;
        }

        /// <summary>
        /// Gets a value indicating whether the exponential family instance
        /// includes a scale parameter.
        /// </summary>
        /// <value>
        /// <c>true</c> if the family instance includes a dispersion parameter;
        /// otherwise, <c>false</c>.
        /// </value>
        public virtual bool HasScaleParameter
        {
            get
            {
                // Only Normal, Gamma and InverseGaussian have a dispersion parameter. Binomial,
                // Poisson and negative binomial report none.
                return this is SE || this is UE || this is TE;
            }
        }

        #region Singletons

        /// <summary>
        /// Provides model computations for Normal models.
        /// </summary>
        public static readonly ModelFamily Normal = new SE();
        /// <summary>
        /// Provides model computations for Binomial models.
        /// </summary>
        public static readonly ModelFamily Binomial = new XE();
        /// <summary>
        /// Provides model computations for <see cref="Extreme.Statistics.Gamma"/>
        /// models.
        /// </summary>
        public static readonly ModelFamily Gamma = new UE();
        /// <summary>
        /// Provides model computations for <see cref="Extreme.Statistics.InverseGaussian"/> models.
        /// </summary>
        public static readonly ModelFamily InverseGaussian = new TE();
        /// <summary>
        /// Provides model computations for Poisson models.
        /// </summary>
        public static readonly ModelFamily Poisson = new WE();


        /// <summary>
        /// Returns a ModelFamily for fitting a generalized linear model.
        /// </summary>
        /// <param name="k">The parameter for the negative binomial distribution.</param>
        public static ModelFamily NegativeBinomial(int k)
        {
            // k must be non-negative; k = 0 is the limit in which the negative binomial becomes
            // Poisson.
            if (k < 0)
            {
                throw new ArgumentOutOfRangeException("k");
            }
            if (k == 0)
            {
                // Gives back the shared Poisson instance itself, not a VE built with k equal to 0,
                // which would divide by zero in 1.0/k.
                return Poisson;
            }

            return new VE(k);
        }

        #endregion
        #region Subclasses

        private class SE : ModelFamily // Normal
        {
            public SE()
            {}
            public override double VarianceFunction(double x)
            {
                return 1;
            }

            public override double DerivativeOfVarianceFunction(double x)
            {
                return 0;
            }

            public override LinkFunction CanonicalLinkFunction
            {
                get { return LinkFunction.Identity; }
            }

            public override bool IsLinkFunctionCompatible(LinkFunction linkFunction)
            {
                return linkFunction == LinkFunction.Identity;
            }

            public override double SquaredDeviance(double y, double mu,
                double weight)
            {
                // The closed form of the base formula: weight * (y - mu)^2. For y = 3, mu = 1,
                // weight = 2 this gives 8.
                return weight * Math.Pow(y - mu, 2);
            }

            public override double KernelLogLikelihood(double y, double mu,
                double weight, double scale)
            {
                // The Normal log-density without its constant: -0.5*(w/phi*(y-mu)^2 + log(phi/w)).
                // The -0.5*log(2*pi) term is returned by RemainderLogLikelihood.
                double logLikelihood = -0.5 * (weight / scale *
                    Math.Pow(y - mu, 2) + Math.Log(scale / weight));
                return logLikelihood;
            }

            public override double RemainderLogLikelihood(double y, double mu,
                double weight, double scale)
            {
                return -0.5 * Math.Log(2 * Math.PI);
            }
        }

        private class TE : ModelFamily // InverseGaussian
        {
            public TE()
            {
            }

            public override double VarianceFunction(double x)
            {
                return x * x * x;
            }

            public override double DerivativeOfVarianceFunction(double x)
            {
                return 3 * x * x;
            }

            public override LinkFunction CanonicalLinkFunction
            {
                get { return LinkFunction.ReciprocalSquared; }
            }

            public override bool IsLinkFunctionCompatible(LinkFunction linkFunction)
            {
                if (linkFunction == LinkFunction.ReciprocalSquared)
                {
                    return true;
                }

#pragma warning disable 612
                var powerLink = linkFunction as LinkFunction.PowerLink;
#pragma warning restore 612
                if (powerLink != null)
                {
                    // Power 2 is the only power link accepted, being the same as reciprocal
                    // squared.
                    return powerLink.Power == 2;
                }

                return false;
            }

            public override double SquaredDeviance(double y, double mu,
                double weight)
            {
                // w/y * ((y - mu)/mu)^2, which equals w*(y-mu)^2/(y*mu^2). y must be nonzero.
                return weight / y * Math.Pow((y - mu) / mu, 2);
            }

            public override double KernelLogLikelihood(double y, double mu,
                double weight, double scale)
            {
                // Taking y == mu as 0 skips the division when the two are equal, so the saturated
                // term used by SquaredDeviance stays zero.
                double logLikelihood = y == mu ? 0
                    : -0.5 * (y - mu) * (y - mu) / (y * mu * mu);
                // Applies weight, scale and the -0.5*log(phi*y^3/w) normalizer whenever weight is
                // not 1 or scale is nonzero.
                if (weight != 1 || scale != 0)
                {
                    logLikelihood = (logLikelihood * weight / scale) - 0.5 *
                        Math.Log(scale * y * y * y / weight);
                }

                return logLikelihood;
            }

            public override double RemainderLogLikelihood(double y, double mu,
                double weight, double scale)
            {
                return -0.5 * Math.Log(2 * Math.PI);
            }
        }

        private class UE : ModelFamily // Gamma
        {
            public UE()
            {
            }

            public override double VarianceFunction(double x)
            {
                return x * x;
            }

            public override double DerivativeOfVarianceFunction(double x)
            {
                return 2 * x;
            }

            public override LinkFunction CanonicalLinkFunction
            {
                get { return LinkFunction.Reciprocal; }
            }

            public override bool IsLinkFunctionCompatible(LinkFunction linkFunction)
            {
                if (linkFunction == LinkFunction.Reciprocal ||
                    linkFunction == LinkFunction.Identity ||
                    linkFunction == LinkFunction.Log)
                {
                    return true;
                }

#pragma warning disable 612
                var powerLink = linkFunction as LinkFunction.PowerLink;
#pragma warning restore 612
                if (powerLink != null)
                {
                    // Powers 1, 0 and -1 are the identity, log and reciprocal links that the first
                    // check already accepts.
                    return powerLink.Power == 1 ||
                        powerLink.Power == 0 ||
                        powerLink.Power == -1;
                }
                return false;
            }

            public override double SquaredDeviance(double y, double mu,
                double weight)
            {
                // Gamma data must be positive. The y = 0 case is reported as zero deviance,
                // because log(y/mu) would be infinite.
                if (y == 0.0)
                {
                    return 0;
                }
                else
                {
                    // 2w*((y-mu)/mu - log(y/mu)). For y = 2, mu = 1, w = 1 this gives 2*(1 - ln
                    // 2), about 0.614.
                    return 2 * weight * ((y - mu) / mu - Math.Log(y / mu));
                }
            }

            public override double KernelLogLikelihood(double y, double mu,
                double weight, double scale)
            {
                // s is the shape parameter w/phi. The equality shortcut sets it to exactly 1, so
                // the LogGamma term below can be skipped.
                var s = weight == scale ? 1.0 : weight / scale;
                if (y == 0)
                {
                    return 0.0;
                }

                var y1 = s * y / mu;
                var logLikelihood = s * Math.Log(y1) - y1;
                // LogGamma(1) is 0, so for s == 1 that subtraction is left out.
                if (s != 1)
                {
                    logLikelihood -= Special.LogGamma(s);
                }

                return logLikelihood;
            }

            public override double RemainderLogLikelihood(double y, double mu,
                double weight, double scale)
            {
                if (y == 0)
                {
                    return 0;
                }

                // The -log(y) part of the Gamma density, which does not depend on mu.
                return -Math.Log(y);
            }
        }

        private class VE : ModelFamily // NegativeBinomial
        {
            int k;
            public VE(int k)
            {
                this.k = k;
            }

            public override double VarianceFunction(double x)
            {
                // V(mu) = mu + k*mu^2. For k = 2, mu = 3 this gives 3*(1+6) = 21.
                return x * (1 + k * x);
            }

            public override double DerivativeOfVarianceFunction(double x)
            {
                return 1 + 2 * k * x;
            }

            public override LinkFunction CanonicalLinkFunction
            {
                get { return LinkFunction.NegativeBinomial(k); }
            }

            public override bool IsLinkFunctionCompatible(LinkFunction linkFunction)
            {
                // Any negative binomial link is accepted by type, even one built with a k
                // different from this family's.
                return linkFunction is LinkFunction.NegativeBinomialLink;
            }

            public override double SquaredDeviance(double y, double mu,
                double weight)
            {
                if (y == 0)
                {
                    // At y = 0 the y*log(y/mu) term is taken as 0, which leaves 2w*log(1+k*mu)/k.
                    return 2 * weight * Math.Log(1 + k * mu) / k;
                }
                else
                {
                    // Uses 1.0/k so the division is done in floating point; integer division would
                    // be 0 for any k above 1.
                    return 2 * weight * ((y * Math.Log(y / mu)) - (y + 1.0/k) *
                        Math.Log((y + 1.0/k) / (mu + 1.0/k)));
                }
            }

            public override double KernelLogLikelihood(double y, double mu,
                double weight, double scale)
            {
                var s = weight == scale ? 1.0 : weight / scale;
                if (y == 0)
                {
                    return -s * Math.Log(1 + k * mu) / k;
                }
                return s*(y*Math.Log(k*mu) - (y + 1.0/k)*
                    Math.Log(1 + k * mu) +
                    Special.LogGamma(y + 1.0/k) - Special.LogGamma(1.0/k));
            }

            public override double RemainderLogLikelihood(double y, double mu,
                double weight, double scale)
            {
                var s = weight == scale ? 1.0 : weight / scale;
                return -s * Special.LogGamma(1 + y);
            }
        }

        private class WE : ModelFamily // Poisson
        {
            public WE()
            {
            }

            public override double VarianceFunction(double x)
            {
                return x;
            }

            public override double DerivativeOfVarianceFunction(double x)
            {
                return 1;
            }

            public override LinkFunction CanonicalLinkFunction
            {
                get { return LinkFunction.Log; }
            }

            public override bool IsLinkFunctionCompatible(LinkFunction linkFunction)
            {
                if (linkFunction == LinkFunction.Log ||
                    linkFunction == LinkFunction.Identity)
                {
                    return true;
                }

#pragma warning disable 612
                var powerLink = linkFunction as LinkFunction.PowerLink;
#pragma warning restore 612
                if (powerLink != null)
                {
                    // Allowed powers are 0.5 (square root), 1 (identity) and 0 (log).
                    return powerLink.Power == 0.5 ||
                        powerLink.Power == 1 ||
                        powerLink.Power == 0;
                }

                return false;
            }

            public override double SquaredDeviance(double y, double mu,
                double weight)
            {
                if (y == 0)
                {
                    // At y = 0 the term y*log(y/mu) is taken as 0, leaving 2w*mu.
                    return 2 * weight * mu;
                }
                else
                {
                    // For y = 2, mu = 1, w = 1 this gives 2*(2 ln 2 - 1), about 0.773.
                    return 2 * weight * (y * Math.Log(y / mu) - (y - mu));
                }
            }

            public override double KernelLogLikelihood(double y, double mu,
                double weight, double scale)
            {
                var s = weight == scale ? 1.0 : weight / scale;
                if (y == 0)
                {
                    // At y = 0, y*log(mu) is taken as 0 so no log is computed.
                    return -(s * mu);
                }
                return s * (y * Math.Log(mu) - mu);
            }

            public override double RemainderLogLikelihood(double y, double mu,
                double weight, double scale)
            {
                var s = weight == scale ? 1.0 : weight / scale;
                // -log(y!). The cast truncates y to an integer first, so y is assumed to be a
                // whole count.
                return -Special.LogFactorial((int)y);
            }
        }

        private class XE : ModelFamily //Binomial
        {
            public XE()
            {
            }

            /// <summary>
            /// Calculates the variance function, V(μ) for instances of the class.
            /// </summary>
            /// <param name="x">The x.</param>
            /// <returns>V(x)</returns>
            public override double VarianceFunction(double x)
            {
                return x * (1 - x);
            }
            /// <summary>
            /// Calculates the derivative of the variance function, dV(μ)/dμ for instances of the class.
            /// </summary>
            /// <param name="x">The x.</param>
            /// <returns>V'(x)</returns>
            public override double DerivativeOfVarianceFunction(double x)
            {
                return 1 - 2 * x;
            }
            /// <summary>
            /// Gets the canonical link function for the current family instance.
            /// </summary>
            /// <value>The canonical link function.</value>
            public override LinkFunction CanonicalLinkFunction
            {
                get { return LinkFunction.Logit; }
            }
            /// <summary>
            /// Determines whether a given link function is compatible with the current family instance.
            /// </summary>
            /// <param name="linkFunction">The link function to check.</param>
            /// <returns>
            /// <see langword="true"/> if the linkFunction is compatible with the current model
            /// family instance; otherwise, <see langword="false"/>.
            /// </returns>
            public override bool IsLinkFunctionCompatible(LinkFunction linkFunction)
            {
                if (linkFunction == LinkFunction.Logit ||
                    linkFunction == LinkFunction.Probit ||
                    linkFunction == LinkFunction.ComplementaryLogLog ||
                    linkFunction == LinkFunction.Log ||
                    linkFunction == LinkFunction.Identity)
                {
                    return true;
                }

#pragma warning disable 612
                var powerLink = linkFunction as LinkFunction.PowerLink;
#pragma warning restore 612
                if (powerLink != null)
                {
                    return powerLink.Power == 0.5 ||
                        powerLink.Power == 1 ||
                        powerLink.Power == 0;
                }

                return false;
            }

            public override double SquaredDeviance(double y, double mu,
                double weight)
            {
                var d = -2*weight;
                // Treats y as 0 or 1. Any nonzero y counts as a success, so the deviance here is
                // -2w*log of the fitted probability of the outcome that was observed.
                double e = y == 0 ? Math.Log(1 - mu) : Math.Log(mu);
                return d * e;
            }

            public double BinomialLogLikelihood(double s, double w, double mu)
            {
                // a is the fraction of successes s out of w trials, and the result is the binomial
                // log-likelihood w*(a*log mu + (1-a)*log(1-mu)).
                var a = s / w;
                return w * (a * Math.Log(mu) + (1.0 - a) * Math.Log(1 - mu));
            }

            public override double KernelLogLikelihood(double y, double mu,
                double weight, double scale)
            {
                // The saturated kernel at mu = y is log 1 = 0 for y in {0, 1}, which is consistent
                // with SquaredDeviance.
                double s = weight == scale ? 1.0 : weight / scale;
                if (y == 0)
                {
                    return s * Math.Log(1 - mu);
                }
                return s * Math.Log(mu);
            }

            public override double RemainderLogLikelihood(double y, double mu,
                double weight, double scale)
            {
                // For 0/1 data the binomial coefficient is 1, so the remainder is 0.
                return 0.0;
            }

            public double LogBinomialCoefficient(double s, double w, double mu)
            {
                // log C(w, s) = lnGamma(w+1) - lnGamma(s+1) - lnGamma(w-s+1). For w = 4, s = 2
                // this is log 6. The mu argument is not used.
                return Special.LogGamma(w + 1) - Special.LogGamma(s + 1) -
                       Special.LogGamma(w - s + 1);
            }
        }

        /// <summary>
        /// Has the same formulas as XE. It cannot be reached through the static members shown here.
        /// </summary>
        private class YE : ModelFamily //Binary
        {
            public YE()
            {
            }

            /// <summary>
            /// Calculates the variance function, V(μ) for instances of the class.
            /// </summary>
            /// <param name="x">The x.</param>
            /// <returns>V(x)</returns>
            public override double VarianceFunction(double x)
            {
                return x*(1 - x);
            }
            /// <summary>
            /// Calculates the derivative of the variance function, dV(μ)/dμ for instances of the class.
            /// </summary>
            /// <param name="x">The x.</param>
            /// <returns>V'(x)</returns>
            public override double DerivativeOfVarianceFunction(double x)
            {
                return 1 - 2*x;
            }
            /// <summary>
            /// Gets the canonical link function for the current family instance.
            /// </summary>
            /// <value>The canonical link function.</value>
            public override LinkFunction CanonicalLinkFunction
            {
                get { return LinkFunction.Logit; }
            }
            /// <summary>
            /// Determines whether a given link function is compatible with the current family instance.
            /// </summary>
            /// <param name="linkFunction">The link function to check.</param>
            /// <returns>
            /// <see langword="true"/> if the linkFunction is compatible with the current model
            /// family instance; otherwise, <see langword="false"/>.
            /// </returns>
            public override bool IsLinkFunctionCompatible(LinkFunction linkFunction)
            {
                if (linkFunction == LinkFunction.Log ||
                    linkFunction == LinkFunction.Identity)
                {
                    return true;
                }

#pragma warning disable 612
                var powerLink = linkFunction as LinkFunction.PowerLink;
#pragma warning restore 612
                if (powerLink != null)
                {
                    return powerLink.Power == 0.5 ||
                        powerLink.Power == 1 ||
                        powerLink.Power == 0;
                }

                return false;
            }

            public override double SquaredDeviance(double y, double mu,
                double weight)
            {
                var d = -2 * weight;
                double e = y == 0 ? Math.Log(1 - mu) : Math.Log(mu);
                return d*e;
            }

            public double BinomialLogLikelihood(double s, double w, double mu)
            {
                var a = s/w;
                return w*(a*Math.Log(mu) + (1.0 - a)*Math.Log(1 - mu));
            }

            public override double KernelLogLikelihood(double y, double mu,
                double weight, double scale)
            {
                var s = weight == scale ? 1.0 : weight/scale;
                if (y == 0)
                {
                    return s*Math.Log(1 - mu);
                }
                return s*Math.Log(mu);
            }

            public override double RemainderLogLikelihood(double y, double mu,
                double weight, double scale)
            {
                return 0.0;
            }

            public double LogBinomialCoefficient(double s, double w, double mu)
            {
                return Special.LogGamma(w + 1) - Special.LogGamma(s + 1) -
                       Special.LogGamma(w - s + 1);
            }
        }
        #endregion
    }
}
