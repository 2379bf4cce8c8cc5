using System;
using System.Diagnostics;
using Extreme.Mathematics;
using Extreme.Mathematics.Calculus;

namespace Extreme.Statistics.Distributions
{
	using Random = System.Random;
	/// <summary>
    /// Represents probability distributions to model probabilities of reaching
    /// a maximum or minimum value. 
    /// </summary>
    /// <remarks>
    /// The two forms handled by this class are based on 
    /// the Weibull double exponential distribution. If G represents the Gumbel
    /// extreme value distribution, then the "largest" version has the
    /// distribution function exp(-exp(-x)), and the "smallest" version has the
    /// complementary distribution function 1 - exp(-exp(x)). The name of
    /// the class comes from the German statistician Emil Gumbel (1891-1966),
    /// known for his work in engineering as well as his significant contributions
    /// to left-wing German politics of the Weimar era.
    /// <para>
    /// The Weibull distribution is named after the Swedish mathematician
    /// Waloddi Weibull (1887-1979). Others besides Gumbel in the 1920s
    /// discussed this extreme value distribution, both in its single
    /// exponential form, which Weibull analyzed further, and the double
    /// exponential version, called the Gumbel distribution by Weibull.
    /// The exponential-exponential version was called the Fisher-Tippett
    /// distribution by Weibull, but has since come to carry Gumbel's name
    /// rather than Fisher's or Tippett's.
    /// </para>
    /// </remarks>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("Location={LocationParameter}, scale = {ScaleParameter}")]
    public class GumbelDistribution : ContinuousDistribution
    {
        /// <summary>
        /// largest selects the maximum form. The minimum form is its mirror image about the
        /// location.
        /// </summary>
        double location;
        double scale;
        bool largest;

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="GumbelDistribution"/> class
        /// using the method of matching moments.
        /// </summary>
        /// <param name="variable">Vector representing observations from a 
        /// Gumbel distribution.</param>
        public GumbelDistribution(Vector<double> variable)
            : this(variable, EstimationMethod.MatchingMoments)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="GumbelDistribution"/> class.
        /// </summary>
        /// <param name="variable">Vector representing observations from a 
        /// Gumbel distribution.</param>
        /// <param name="method">Estimation method to use when fitting observations.</param>
        public GumbelDistribution(Vector<double> variable, EstimationMethod method)
            : this(variable, method, false)
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="GumbelDistribution"/> class.
        /// </summary>
        /// <param name="variable">Vector representing observations from a 
        /// Gumbel distribution.</param>
        /// <param name="method">Estimation method to use when fitting observations.</param>
        /// <param name="smallest"><see langword="true"/> if the smallest extreme value distribution
        /// is desired; otherwise, <see langword="false"/> to obtain the largest extreme
        /// value distribution.</param>
        public GumbelDistribution(Vector<double> variable, EstimationMethod method, bool smallest)
        {
            Check.NotNull(variable, "variable");
            largest = !smallest;
            // The variance is pi^2*scale^2/6, so scale = sd*sqrt(6)/pi. For example, sd =
            // pi/sqrt(6) gives scale 1.
            scale = Stats.StandardDeviation(variable) * SpecialConstants.Sqrt2 * SpecialConstants.Sqrt3 / SpecialConstants.PI;
            if (smallest)
            {
                // This inverts the Mean property: for the minimum form the mean is location -
                // gamma*scale.
                location = Stats.Mean(variable) + SpecialConstants.EulerMascheroni * scale;
            }
            else
            {
                location = Stats.Mean(variable) - SpecialConstants.EulerMascheroni * scale;
            }
            // Moment estimates are final here. For maximum likelihood they only seed the solver.
            if (method == EstimationMethod.MatchingMoments)
                return;
            if (method == EstimationMethod.MaximumLikelihood)
            {
                // K = -1 negates the data, so the minimum form is fitted as a maximum form and its
                // location is negated back afterwards.
                double K = smallest ? -1 : 1;
                double mu = K * location;
                double sigma = scale;
                // Z = ln n and AB = the signed sample mean. Both are fixed across solver
                // iterations, so they are computed once.
                double Z = System.Math.Log(variable.Length);
                double AB = K * Stats.Mean(variable);
                Vector<double> result =
                    FunctionMath.FindZero(F, Vector.Create(mu, sigma));

                // Undo the sign flip applied through K.
                location = smallest ? -result[0] : result[0];
                scale = result[1];

                Vector<double> F(Vector<double> pars, Vector<double> d)
                {
                    // The solver may pass no output vector. In that case a new 2-element one is
                    // allocated.
                    if (d == null)
                        d = Vector.Create<double>(2);

                    // mt_S[i] = exp(-x_i/(K*sigma)), and G is its sum.
                    Vector<double> mt_S = (variable / (K * pars[1])).NegateInPlace().ExpInPlace();
                    double G = mt_S.Sum();
                    // Location equation: mu = sigma*(ln n - ln G).
                    d[0] = pars[0] - pars[1] * (Z - System.Math.Log(G));
                    // Scale equation, using the exp-weighted mean of the data.
                    d[1] = K * (AB - pars[1]) - variable.DotProduct(mt_S) / G;

                    return d;
                }
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="GumbelDistribution"/> class.
        /// </summary>
        public GumbelDistribution()
            : this(0, 1)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="GumbelDistribution"/> class.
        /// </summary>
        /// <param name="location">Value of the location parameter.</param>
        /// <param name="scale">Value of the scale.</param>
        public GumbelDistribution(double location, double scale)
            : this(location, scale, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GumbelDistribution" /> class.
        /// </summary>
        /// <param name="location">Value of the location parameter.</param>
        /// <param name="scale">Value of the scale.</param>
        /// <param name="smallest">if set to <c>true</c>, this represents the smallest
        /// extreme value distribution; otherwise, false for largest extreme value
        /// distribution.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">scale</exception>
        public GumbelDistribution(double location, double scale, bool smallest)
        {
            // A positive scale is required. The density and quantile divide by it or scale by it.
            if (scale <= 0)
                throw new ArgumentOutOfRangeException("scale");
            Construct(location, scale, smallest);
        }

        private void Construct(double location, double scale, bool smallest)
        {
            this.location = location;
            this.scale = scale;
            this.largest = !smallest;
        }
        #endregion

        #region Static methods

        /// <summary>
        /// Returns a random deviate from a Gumbel distribution with the specified
        /// location and scale parameters.
        /// </summary>
        /// <param name="random">A Random instance that serves as a random number source.</param>
        /// <param name="location">Value of the location parameter.</param>
        /// <param name="scale">Value of the scale parameter.</param>
        public static double Sample(Random random, double location, double scale)
        {
            Check.NotNull(random, "random");
            if (scale <= 0)
                throw new ArgumentOutOfRangeException("scale");
            // Inversion of exp(-exp(-z)), which is the maximum form only. For example, U = 1/e
            // returns location.
            return location - scale * System.Math.Log(-System.Math.Log(random.NextDouble()));
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Calculates the value of the probability density function for
        /// a given value of the random variable.
        /// </summary>
        /// <param name="x">Value of the random variable.</param>
        /// <returns>The probability that the random variable has the
        /// given value.</returns>
        public override double ProbabilityDensityFunction(double x)
        {
            double z = (x - location) / scale;
            if (largest)
            {
                // Negating z lets one expression, exp(z - e^z)/scale, serve both forms. At z = 0
                // it gives 1/(e*scale).
                z = -z;
            }
            return System.Math.Exp(z - System.Math.Exp(z)) / scale;
        }
        /// <summary>
        /// Calculates the value of the distribution function for a given value
        /// of the random variable.
        /// </summary>
        /// <param name="x">Value of the random variable.</param>
        /// <returns>Probability that the random variable is less than or equal
        /// to <paramref name="x"/>.</returns>
        public override double DistributionFunction(double x)
        {
            double z = (x - location) / scale;
            if (!largest)
            {
                return 1 - System.Math.Exp(-System.Math.Exp(z));
            }
            else
                return System.Math.Exp(-System.Math.Exp(-z));
        }

        /// <summary>
        /// Calculates the value of the moment function associated with the
        /// distribution.
        /// </summary>
        /// <param name="order">Order of the moment.</param>
        /// <param name="x">Parameter of the moment function, usually an
        /// upper bound in the moment interval.</param>
        /// <returns>The value of the moment, typically the integral of
        /// the probability density function from 0 to
        /// <paramref name="x"/> multiplied with <c>x</c> raised
        /// to the power of <paramref name="order"/>.</returns>
        /// <remarks>Order 1 moments are commonly called partial expectation functions.</remarks>
        public override double MomentFunction(int order, double x)
        {
            Check.Minimum(order, 0, "order");
            if (order == 0)
            {
                // The order-0 moment is the probability mass between 0 and x.
                return
                    this.DistributionFunction(x) - this.DistributionFunction(0);
            }
            else if (order == 1)
            {
                double K = largest ? 1 : -1;
                double lse = System.Math.Exp(K * location / scale);
                double r = K / scale;
                double t = -lse * System.Math.Exp(-r * x);
                // Closed form in terms of exp(+-location/scale) and the exponential integral. It is
                // used instead of numerical quadrature.
                return K * x * System.Math.Exp(t) + scale * (Special.ExponentialIntegral(t) - Special.ExponentialIntegral(-lse));
            }

            // Orders 2 and up fall back to the base class computation.
            return base.MomentFunction(order, x);
        }

        /// <summary>
        /// Calculates the value of the inverse of the distribution
        /// function (the quantile function) numerically.
        /// </summary>
        /// <param name="probability">Probability, between 0 and 1.</param>
        /// <returns>The value of the random variable for which there is
        /// a probability of <paramref name="probability"/>
        /// of getting a lower value.</returns>
        public override double InverseDistributionFunction(double probability)
        {
            if (probability < 0 || probability > 1)
                throw new ArgumentOutOfRangeException("probability");
            
            // Probability 0 and 1 give infinite values through Log(0). For example, the maximum
            // form at probability 1/e returns location.
            return location + scale * (largest ?
                -System.Math.Log(-System.Math.Log(probability)) :
                +System.Math.Log(-System.Math.Log(1 - probability)));
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gets the value of the location parameter.
        /// </summary>
        public double LocationParameter
        {
            get { return location; }
        }

        /// <summary>
        /// Gets the value of the scale parameter.
        /// </summary>
        public double ScaleParameter
        {
            get { return scale; }
        }

        /// <summary>
        /// Gets the distribution mean.
        /// </summary>
        public override double Mean
        {
            get
            {
                // Adding the expected value will shift the expectation
                // away from zero towards the location in the right direction.
                if (largest)
                {
                    return location + SpecialConstants.EulerMascheroni * scale;
                }
                else
                {
                    return location - SpecialConstants.EulerMascheroni * scale;
                }
            }
        }

        /// <summary>
        /// Gets the distribution variance.
        /// </summary>
        public override double Variance
        {
            get
            {
                // pi^2*scale^2/6, which is the same relation used when fitting scale.
                return SpecialConstants.PI * SpecialConstants.PI * scale * scale / 6;
            }
        }

        /// <summary>
        /// Gets the distribution skewness.
        /// </summary>
        public override double Skewness
        {
            // Skewness and kurtosis do not depend on location or scale.
            get { return largest ? 1.1395470994046486 : -1.1395470994046486; }
        }

        /// <summary>
        /// Gets the distribution kurtosis.
        /// </summary>
        public override double Kurtosis
        {
            get { return 12.0 / 5.0; }
        }
        #endregion
    }
}
