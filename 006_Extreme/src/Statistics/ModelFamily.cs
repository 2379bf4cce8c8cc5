using System;
using System.Linq;
using Extreme.Mathematics;
using Extreme.Mathematics.Curves;

namespace Extreme.Statistics
{
    /// <summary>
    /// Describes distributional characteristics of a family of probability
    /// distributions used in generalized linear models (GLMs).
    /// </summary>
    public abstract class ModelFamily
    {
        /// <summary>
        /// Returns the variance function evaluated at the specified point.
        /// </summary>
        public abstract double VarianceFunction(double x);

        /// <summary>
        /// Returns the derivative of the variance function evaluated at the specified point.
        /// </summary>
        public abstract double DerivativeOfVarianceFunction(double x);

        /// <summary>
        /// Returns the canonical link function for this model family.
        /// </summary>
        public abstract LinkFunction CanonicalLinkFunction { get; }

        /// <summary>
        /// An normally distributed model family.
        /// </summary>
        public static readonly ModelFamily Normal = new NormalModelFamily();

        /// <summary>
        /// An normally distributed model family.
        /// </summary>
        private class NormalModelFamily : ModelFamily
        {

            /// <summary>
            /// Normal family: the variance does not depend on the mean, so the derivative is 0.
            /// </summary>
            public override double VarianceFunction(double x)
            {
                return 1.0;
            }

            public override double DerivativeOfVarianceFunction(double x)
            {
                return 0.0;
            }

            public override LinkFunction CanonicalLinkFunction
            {
                get
                {
                    return LinkFunction.Identity;
                }
            }

            /// <summary>
            /// Checks whether the specified link function is compatible with this model
            /// family.
            /// </summary>
            /// <param name="linkFunction">A link function.</param>
            /// <returns>A Boolean value indicating whether the specified link function
            /// is compatible with this model family.</returns>
            public override bool IsLinkFunctionCompatible(LinkFunction linkFunction)
            {
                // A reference comparison, so only the shared Identity instance is accepted.
                // Power(1) is a new object and is rejected.
                return (object)linkFunction == (object)LinkFunction.Identity;
            }

            public override double SquaredDeviance(double y, double mu, double weight)
            {
                // The weighted squared residual. Example: y = 3, mu = 1, weight = 2 gives 8.
                return weight * Math.Pow(y - mu, 2.0);
            }

            public override double KernelLogLikelihood(double y, double mu,
                double weight, double scale)
            {
                // -½[(w/σ²)(y - mu)² + ln(σ²/w)], treating scale as the variance σ². The remainder
                // below supplies the constant term.
                return -0.5 * (weight / scale * Math.Pow((y - mu), 2.0)
                    + Math.Log(scale / weight));
            }

            public override double RemainderLogLikelihood(double y, double mu,
                double weight, double scale)
            {
                // This number is -½·ln(2π), the constant term of the normal log density. It is the
                // same for every observation.
                return -0.9189385332046728;
            }
        }

        /// <summary>
        /// An inverse Gaussian model family.
        /// </summary>
        public static readonly ModelFamily InverseGaussian = new InverseGaussianModelFamily();
        /// <summary>
        /// An inverse Gaussian model family.
        /// </summary>
        private class InverseGaussianModelFamily : ModelFamily
        {
            /// <summary>
            /// Inverse Gaussian: V(mu) = mu³.
            /// </summary>
            public override double VarianceFunction(double x)
            {
                return x * x * x;
            }

            public override double DerivativeOfVarianceFunction(double x)
            {
                return 3.0 * x * x;
            }

            public override LinkFunction CanonicalLinkFunction
            {
                get
                {
                    return LinkFunction.ReciprocalSquared;
                }
            }

            /// <summary>
            /// Checks whether the specified link function is compatible with this model
            /// family.
            /// </summary>
            /// <param name="linkFunction">A link function.</param>
            /// <returns>A Boolean value indicating whether the specified link function
            /// is compatible with this model family.</returns>
            public override bool IsLinkFunctionCompatible(LinkFunction linkFunction)
            {
                // Accepts the shared ReciprocalSquared instance by reference, or any
                // PowerLinkFunction whose exponent is exactly 2.
                if ((object)linkFunction == (object)LinkFunction.ReciprocalSquared)
                {
                    return true;
                }
                LinkFunction.PowerLinkFunction powerFunction =
                    linkFunction as LinkFunction.PowerLinkFunction;
                return powerFunction != null &&
                    powerFunction.Power == 2.0;
            }

            public override double SquaredDeviance(double y, double mu,
                double weight)
            {
                // w·(y - mu)²/(y·mu²). Example: y = 2, mu = 1, w = 1 gives 0.5. y = 0 divides by
                // zero.
                return weight / y * Math.Pow((y - mu) / mu, 2.0);
            }

            public override double KernelLogLikelihood(double y, double mu, double weight,
                double scale)
            {
                // y == mu short-circuits to 0; otherwise the kernel is -(y - mu)²/(2·y·mu²).
                double result = (y == mu) ? 0.0 : -0.5 * (y - mu) * (y - mu) / (y * mu * mu);
                // With weight 1 and scale 0 the adjustment is skipped, so there is no division by
                // a zero scale in that case.
                if (weight != 1.0 || scale != 0.0)
                {
                    // Scales the kernel by w/scale and adds -½·ln(scale·y³/w) from the density's
                    // normalising factor.
                    result = result * weight / scale - 0.5 * Math.Log(scale * y * y * y / weight);
                }
                return result;
            }

            public override double RemainderLogLikelihood(double y, double mu, double weight,
                double scale)
            {
                // -½·ln(2π), the same constant as in the normal family.
                return -0.9189385332046728;
            }
        }

        /// <summary>
        /// A gamma model family.
        /// </summary>
        public static readonly ModelFamily Gamma = new GammaModelFamily();
        
        /// <summary>
        /// A gamma model family.
        /// </summary>
        private class GammaModelFamily : ModelFamily
        {

            /// <summary>
            /// Gamma: V(mu) = mu².
            /// </summary>
            public override double VarianceFunction(double x)
            {
                return x * x;
            }

            public override double DerivativeOfVarianceFunction(double x)
            {
                return 2.0 * x;
            }

            public override LinkFunction CanonicalLinkFunction
            {
                get
                {
                    // Returns ReciprocalSquared, but IsLinkFunctionCompatible below does not
                    // accept that instance.
                    return LinkFunction.ReciprocalSquared;
                }
            }

            /// <summary>
            /// Checks whether the specified link function is compatible with this model
            /// family.
            /// </summary>
            /// <param name="linkFunction">A link function.</param>
            /// <returns>A Boolean value indicating whether the specified link function
            /// is compatible with this model family.</returns>
            public override bool IsLinkFunctionCompatible(LinkFunction linkFunction)
            {
                // Reference checks on the shared instances; Power(-1), Power(1) and Power(0) are
                // accepted through the type check below.
                if ((object)linkFunction == (object)LinkFunction.Reciprocal
                    || (object)linkFunction == (object)LinkFunction.Identity
                    || (object)linkFunction == (object)LinkFunction.Log)
                {
                    return true;
                }
                LinkFunction.PowerLinkFunction powerFunction =
                    linkFunction as LinkFunction.PowerLinkFunction;
                if (powerFunction != null)
                {
                    return (powerFunction.Power == -1.0
                      || powerFunction.Power == 1.0
                      || powerFunction.Power == 0.0);
                }
                return false;
            }

            public override double SquaredDeviance(double y, double mu, double weight)
            {
                // y = 0 returns 0 to avoid Log(0).
                if (y == 0.0)
                {
                    return 0.0;
                }
                else
                {
                    // 2w[(y - mu)/mu - ln(y/mu)]. Example: y = 2, mu = 1, w = 1 gives 2(1 - ln 2)
                    // ≈ 0.614.
                    return 2.0 * weight * ((y - mu) / mu
                        - Math.Log(y / mu));
                }
            }

            public override double KernelLogLikelihood(double y, double mu, double weight,
                double scale)
            {
                // The shape, w/scale, is taken as exactly 1 when weight equals scale, so the
                // division is skipped in that case.
                double inverseDispersion = (weight == scale) ? 1.0 : weight / scale;
                if (y == 0.0)
                {
                    return 0.0;
                }
                else
                {
                    // yOverMu already includes the shape factor: ν·y/mu.
                    double yOverMu = inverseDispersion * y / mu;
                    double result = inverseDispersion * Math.Log(yOverMu) - yOverMu;
                    // ln Γ(1) = 0, so the term is only subtracted when ν ≠ 1.
                    if (inverseDispersion != 1.0)
                    {
                        result -= Special.LogGamma(inverseDispersion);
                    }
                    return result;
                }
            }

            public override double RemainderLogLikelihood(double y, double mu, double weight,
                double scale)
            {
                if (y == 0.0)
                {
                    return 0.0;
                }
                // The -ln y term of the gamma log density, which does not depend on mu. It is 0
                // when y = 0, to match the kernel.
                return -Math.Log(y);
            }
        }

        /// <summary>
        /// Returns a negative binomial model family with <c>k</c>
        /// trials. If <c>k</c> is 0, the family is Poisson.
        /// </summary>
        public static ModelFamily NegativeBinomial(int k)
        {
            // Validates k against the bound 0 under the name "k" before any family is built.
            CF.O(k, 0, "k");
            // k = 0 returns the shared Poisson instance, so HasScaleParameter and the
            // compatibility checks follow Poisson.
            if (k == 0)
            {
                return Poisson;
            }
            return new NegativeBinomialModelFamily(k);
        }

        /// <summary>
        /// A negative binomial model family.
        /// </summary>
        private class NegativeBinomialModelFamily : ModelFamily
        {
            private int numberOfTrials;

            public NegativeBinomialModelFamily(int k)
            {
                numberOfTrials = k;
            }

            public override double VarianceFunction(double x)
            {
                // V(mu) = mu(1 + k·mu). Example: k = 2, mu = 3 gives 21.
                return x * (1.0 + numberOfTrials * x);
            }

            public override double DerivativeOfVarianceFunction(double x)
            {
                return 1.0 + 2.0 * x * numberOfTrials;
            }

            public override LinkFunction CanonicalLinkFunction
            {
                get
                {
                    return LinkFunction.NegativeBinomial(numberOfTrials);
                }
            }

            /// <summary>
            /// Accepts any NegativeBinomialLinkFunction by type, whatever its k.
            /// </summary>
            public override bool IsLinkFunctionCompatible(LinkFunction linkFunction)
            {
                LinkFunction.NegativeBinomialLinkFunction currentType =
                    linkFunction as LinkFunction.NegativeBinomialLinkFunction;
                if (currentType != null)
                {
                    return true;
                }
                return false;
            }

            public override double SquaredDeviance(double y, double mu, double weight)
            {
                if (y == 0.0)
                {
                    // The limit of the general form as y goes to 0: the y·ln y term vanishes,
                    // leaving (2w/k)·ln(1 + k·mu).
                    return 2.0 * weight * Math.Log(1 + numberOfTrials * mu) / numberOfTrials;
                }
                else
                {
                    // 2w[y·ln(y/mu) - (y + 1/k)·ln((y + 1/k)/(mu + 1/k))].
                    return 2.0 * weight * (
                        y * Math.Log(y / mu)
                        - (y + 1.0 / numberOfTrials) * Math.Log((y + 1.0 / numberOfTrials) / (mu + 1.0 / numberOfTrials))
                        );
                }
            }

            public override double KernelLogLikelihood(double y, double mu, double weight,
                 double scale)
            {
                // The same shortcut as the gamma family: exactly 1 when weight equals scale,
                // otherwise w/scale.
                double inverseDispersion = (weight == scale) ? 1.0 : weight / scale;
                if (y == 0.0)
                {
                    return -inverseDispersion * Math.Log(1 + numberOfTrials * mu) / numberOfTrials;
                }
                else
                {
                    return inverseDispersion * (
                        y * Math.Log(numberOfTrials * mu)
                        - (y + 1.0 / numberOfTrials) * Math.Log(1 + numberOfTrials * mu)
                        + Special.LogGamma(y + 1.0 / numberOfTrials)
                        - Special.LogGamma(1.0 / numberOfTrials));
                }
            }

            public override double RemainderLogLikelihood(double y, double mu, double weight,
                double scale)
            {
                // -ν·ln Γ(1 + y), which is -ν·ln(y!) for integer y.
                return -((weight == scale) ? 1.0 : weight / scale) * Special.LogGamma(1.0 + y);
            }
        }

        /// <summary>
        /// A Poisson model family.
        /// </summary>
        public static readonly ModelFamily Poisson = new PoissonModelFamily();
        
        /// <summary>
        /// A Poisson model family.
        /// </summary>
        private class PoissonModelFamily : ModelFamily
        {

            /// <summary>
            /// Poisson: V(mu) = mu, so the derivative is always 1.
            /// </summary>
            public override double VarianceFunction(double x)
            {
                return x;
            }

            public override double DerivativeOfVarianceFunction(double x)
            {
                return 1.0;
            }

            public override LinkFunction CanonicalLinkFunction
            {
                get
                {
                    return LinkFunction.Log;
                }
            }

            /// <summary>
            /// Checks whether the specified link function is compatible with this model
            /// family.
            /// </summary>
            /// <param name="linkFunction">A link function.</param>
            /// <returns>A Boolean value indicating whether the specified link function
            /// is compatible with this model family.</returns>
            public override bool IsLinkFunctionCompatible(LinkFunction linkFunction)
            {
                // Log and Identity are accepted by reference; Power(0.5), Power(1) and Power(0)
                // through the type check below.
                if ((object)linkFunction == (object)LinkFunction.Log
                    || (object)linkFunction == (object)LinkFunction.Identity)
                {
                    return true;
                }
                LinkFunction.PowerLinkFunction powerFunction =
                    linkFunction as LinkFunction.PowerLinkFunction;
                if (powerFunction != null)
                {
                    return (powerFunction.Power == 0.5
                      || powerFunction.Power == 1.0
                      || powerFunction.Power == 0.0);
                }
                return false;
            }


            public override double SquaredDeviance(double y, double mu, double weight)
            {
                if (y == 0.0)
                {
                    // With y = 0 the y·ln(y/mu) term drops out, leaving 2w·mu.
                    return 2.0 * weight * mu;
                }
                else
                {
                    // 2w[y·ln(y/mu) - (y - mu)]. Example: y = 2, mu = 1, w = 1 gives 2(2 ln 2 - 1)
                    // ≈ 0.773.
                    return 2.0 * weight * (y * Math.Log(y / mu)
                        - (y - mu));
                }
            }

            public override double KernelLogLikelihood(double y, double mu,
                double weight, double scale)
            {
                double inverseDispersion = (weight == scale) ? 1.0 : weight / scale;
                if (y == 0.0)
                {
                    // With y = 0 the y·ln mu term is dropped, which also avoids computing 0·ln mu.
                    return -inverseDispersion * mu;
                }
                else
                {
                    return inverseDispersion
                        * (y * Math.Log(mu)
                        - mu);
                }
            }

            public override double RemainderLogLikelihood(double y, double mu,
                double weight, double scale)
            {
                // The cast truncates y toward zero, so a non-integer y uses the factorial of its
                // integer part.
                return -Special.LogFactorial((int)y);
            }
        }

        /// <summary>
        /// A binomial model family.
        /// </summary>
        public static readonly ModelFamily Binomial = new BinomialModelFamily();
        
        /// <summary>
        /// A binomial model family.
        /// </summary>
        private class BinomialModelFamily : ModelFamily
        {

            /// <summary>
            /// Binomial: V(mu) = mu(1 - mu), the variance for a proportion.
            /// </summary>
            public override double VarianceFunction(double x)
            {
                return x * (1.0 - x);
            }

            public override double DerivativeOfVarianceFunction(double x)
            {
                return (1.0 - 2.0 * x);
            }

            public override LinkFunction CanonicalLinkFunction
            {
                get
                {
                    return LinkFunction.Logit;
                }
            }

            /// <summary>
            /// Checks whether the specified link function is compatible with this model
            /// family.
            /// </summary>
            /// <param name="linkFunction">A link function.</param>
            /// <returns>A Boolean value indicating whether the specified link function
            /// is compatible with this model family.</returns>
            public override bool IsLinkFunctionCompatible(LinkFunction linkFunction)
            {
                if ((object)linkFunction == (object)LinkFunction.Logit
                    || (object)linkFunction == (object)LinkFunction.Probit
                    || (object)linkFunction == (object)LinkFunction.ComplementaryLogLog
                    || (object)linkFunction == (object)LinkFunction.Log
                    || (object)linkFunction == (object)LinkFunction.Identity)
                {
                    return true;
                }
                LinkFunction.PowerLinkFunction powerFunction =
                    linkFunction as LinkFunction.PowerLinkFunction;
                if (powerFunction != null)
                {
                    return (powerFunction.Power == 0.5
                      || powerFunction.Power == 1.0
                      || powerFunction.Power == 0.0);
                }
                return false;
            }

            public override double SquaredDeviance(double y, double mu,
                double weight)
            {
                double result = -2.0 * weight;
                if (y == 0.0)
                {
                    // y = 0 gives -2w·ln(1 - mu). Any other y uses -2w·ln(mu), so a y strictly
                    // between 0 and 1 is handled as if y were 1.
                    result *= Math.Log(1.0 - mu);
                }
                else
                {
                    result *= Math.Log(mu);
                }
                return result;
            }

            public double KullbackLeiberDivergence(double a, double b, double c)
            {
                double d = a / b;
                // With d = a/b, this is b[d·ln c + (1 - d)·ln(1 - c)].
                return b * (d * Math.Log(c) + (1 - d) * Math.Log(1 - c));
            }

            public override double KernelLogLikelihood(double y, double mu,
                double weight, double scale)
            {
                double inverseDispersion = (weight == scale) ? 1.0 : weight / scale;
                // Separate branches for y = 0 and y = 1 avoid computing 0·ln 0 when mu is exactly
                // 0 or 1.
                if (y == 0.0)
                {
                    return inverseDispersion * Math.Log(1 - mu);
                }
                else if (y == 1.0)
                {
                    return inverseDispersion * Math.Log(mu);
                }
                else
                {
                    // For a fractional y, the kernel is ν[(1 - y)·ln(1 - mu) + y·ln mu].
                    return inverseDispersion * ((1.0 - y) * Math.Log(1 - mu)
                        + y * Math.Log(mu));
                }
            }

            public override double RemainderLogLikelihood(double y, double mu,
                double weight, double scale)
            {
                return 0.0;
            }

            public double RemainderLogLikelihood(double a, double b, double c)
            {
                // ln Γ(1 + b) - ln Γ(1 + a) - ln Γ(1 + b - a), the log of the binomial coefficient
                // C(b, a) for integers.
                return Special.LogGamma(1 + b)
                   - Special.LogGamma(1 + a)
                   - Special.LogGamma(1 + b - a);
            }
        }

        /// <summary>
        /// A quasi binomial model family.
        /// </summary>
        private class QuasiBinomialModelFamily : ModelFamily
        {

            /// <summary>
            /// Quasi-binomial: the same variance function, canonical link and compatibility rules
            /// as the binomial family. No public field exposes this class.
            /// </summary>
            public override double VarianceFunction(double x)
            {
                return x * (1.0 - x);
            }

            public override double DerivativeOfVarianceFunction(double x)
            {
                return (1.0 - 2.0 * x);
            }

            public override LinkFunction CanonicalLinkFunction
            {
                get
                {
                    return LinkFunction.Logit;
                }
            }

            /// <summary>
            /// Checks whether the specified link function is compatible with this model
            /// family.
            /// </summary>
            /// <param name="linkFunction">A link function.</param>
            /// <returns>A Boolean value indicating whether the specified link function
            /// is compatible with this model family.</returns>
            public override bool IsLinkFunctionCompatible(LinkFunction linkFunction)
            {
                if ((object)linkFunction == (object)LinkFunction.Log
                    || (object)linkFunction == (object)LinkFunction.Identity)
                {
                    return true;
                }
                LinkFunction.PowerLinkFunction powerFunction =
                    linkFunction as LinkFunction.PowerLinkFunction;
                if (powerFunction != null)
                {
                    return (powerFunction.Power == 0.5
                      || powerFunction.Power == 1.0
                      || powerFunction.Power == 0.0);
                }
                return false;
            }

            public override double SquaredDeviance(double y, double mu,
                double weight)
            {
                double result = -2.0 * weight;
                if (y == 0.0)
                {
                    result *= Math.Log(1.0 - mu);
                }
                else
                {
                    result *= Math.Log(mu);
                }
                return result;
            }

            public double KullbackLeiberDivergence(double a, double b, double c)
            {
                double d = a / b;
                return b * (d * Math.Log(c) + (1 - d) * Math.Log(1 - c));
            }

            public override double KernelLogLikelihood(double y, double mu,
                double weight, double scale)
            {
                // Unlike the binomial kernel, every y ≠ 0 is treated as y = 1, with no branch for
                // a fractional y.
                double inverseDispersion = (weight == scale) ? 1.0 : weight / scale;
                if (y == 0.0)
                {
                    return inverseDispersion * Math.Log(1 - mu);
                }
                else
                {
                    return inverseDispersion * Math.Log(mu);
                }
            }

            public override double RemainderLogLikelihood(double y, double mu,
                double weight, double scale)
            {
                return 0.0;
            }

            public double RemainderLogLikelihood(double a, double b, double c)
            {
                return Special.LogGamma(1 + b)
                   - Special.LogGamma(1 + a)
                   - Special.LogGamma(1 + b - a);
            }
        }

        /// <summary>
        /// Returns the scaled squared deviance of the observation
        /// <paramref name="y"/> from the calculated mean value <paramref name="mu"/>. This
        /// method should be implemented for each specific model family.
        /// </summary>
        public virtual double SquaredDeviance(double y, double mu, double weight)
        {
            // Default deviance: 2[ℓ(y; y) - ℓ(y; mu)], with scale 1. Families whose kernel needs y
            // > 0 or y ≤ 1 override it.
            return 2.0 * (KernelLogLikelihood(y, y, weight, 1.0)
                    - KernelLogLikelihood(y, mu, weight, 1.0));
        }

        /// <summary>
        /// Returns the signed deviance of the observation
        /// <paramref name="y"/> from the calculated mean value <paramref name="mu"/>.
        /// </summary>
        public double Deviance(double y, double mu, double weight)
        {
            // Sqrt of a negative SquaredDeviance gives NaN.
            double result = Math.Sqrt(SquaredDeviance(y, mu, weight));
            // The sign is positive only when y > mu. When y == mu the result is -0.0.
            if (y > mu)
            {
                return result;
            }
            else
            {
                return -result;
            }
        }

        /// <summary>
        /// Matches compatible link functions to distribution families.
        /// </summary>
        /// <param name="linkFunction">A link function.</param>
        /// <returns>A Boolean value indicating whether the specified link function
        /// is compatible with this model family.</returns>
        public abstract bool IsLinkFunctionCompatible(LinkFunction linkFunction);

        /// <summary>
        /// Returns the relevant part of the log-likelihood for an
        /// observation <paramref name="y"/> fitted with mean <paramref name="mu"/>.
        /// </summary>
        public abstract double KernelLogLikelihood(double y, double mu, double weight, double scale);

        /// <summary>
        /// Returns the part of the log-likelihood of this model
        /// family that is not affected by the mean and scale parameters.
        /// </summary>
        public abstract double RemainderLogLikelihood(double y, double mu, double weight, double scale);
        /// <summary>
        /// Returns whether this model family has a scale parameter.
        /// </summary>
        public virtual bool HasScaleParameter
        {
            get
            {
                // Only these three private types report a scale parameter; every other family
                // reports false unless it overrides this property.
                return this is NormalModelFamily || this is GammaModelFamily
                                 || this is InverseGaussianModelFamily;
            }
        }
    }
}
