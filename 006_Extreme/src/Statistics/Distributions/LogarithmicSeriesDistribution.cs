using System;
using System.Diagnostics;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using E = Extreme.Mathematics.Elementary;
using AM = Extreme.Mathematics.ArrayMath;
using Extreme.Mathematics.Numerics;

namespace Extreme.Statistics.Distributions
{
    using Random = System.Random;
    /// <summary>
    /// Represents a logarithmic series distribution.
    /// </summary>
    /// <remarks>
    /// <para>The logarithmic series distribution is used to derive the negative
    /// binomial distribution, among others.</para>
    /// </remarks>
    [Serializable, DebuggerDisplay("Probability of success={ProbabilityOfSuccess}")]
    public class LogarithmicSeriesDistribution : DiscreteDistribution
    {
        #region Private fields

        /// <summary>
        /// Parameter of the series, kept in [0, 1] by the constructor.
        /// </summary>
        private double p;
        /// <summary>
        /// Cached log(1 - p), computed with Log1PlusX so it stays accurate for small p; it is
        /// negative for 0 &lt; p &lt; 1, which makes the probabilities positive.
        /// </summary>
        private double log1mp;

        #endregion
        #region Constructors

        /// <summary>
        /// Inializes a new instance of the <see cref="LogarithmicSeriesDistribution"/> class.
        /// </summary>
        /// <param name="probabilityOfSuccess">The probability of a success in a trial.</param>
        public LogarithmicSeriesDistribution(double probabilityOfSuccess)
        {
            // Both ends are accepted, although p = 0 makes log1mp zero and p = 1 makes it
            // infinite, so the moment formulas divide by zero at either end.
            if(probabilityOfSuccess < 0.0 || probabilityOfSuccess > 1.0)
            {
                throw new ArgumentOutOfRangeException("probabilityOfSuccess");
            }

            p = probabilityOfSuccess;
            log1mp = E.Log1PlusX(-probabilityOfSuccess);
        }

        /// <summary>
        /// Find the distribution that matches the given mean.
        /// </summary>
        /// <param name="variable">The mean of the sample from the distribution used to estimate the parameters.</param>
        public LogarithmicSeriesDistribution(Vector<double> variable)
        {
            Require.ReferenceArgumentNotNull(variable, "variable");

            // Solve mean=p/((p-1)log(1-p)) for p.

            if(variable.Mean() < 1)
            {
                throw new ArgumentException("Samples from a logarithmic series distribution cannot be negative.");
            }

            // The target mean; since every sample is at least 1, the mean is at least 1 and the
            // root lies in (0, 1).
            double cp = variable.Mean();
            // Difference between the mean for a trial x and the target mean; FindZero needs it to
            // change sign between 0 and 1.
            Func<double, double> dfdx = delegate (double x)
            {
                // At x = 0 the formula is 0/0; the limiting mean there is 1, so 1.0 keeps the sign
                // non-negative at the lower bracket end.
                if (x == 0.0) return 1.0;
                // At x = 1 the log is infinite; MaxValue stands in for the mean growing without
                // bound, so the upper bracket end is positive.
                if (x == 1.0) return double.MaxValue;

                return x / ((x - 1.0) * Math.Log(1.0 - x)) - cp;
            };

            p = FunctionMath.FindZero(dfdx, 0.0, 1.0);
            log1mp = E.Log1PlusX(-p);
        }

        #endregion
        #region Public static methods

        /// <summary>
        /// Gets a random sample from a distribution specified by its probability of success.
        /// </summary>
        /// <param name="random">The uniform random number generator to use.</param>
        /// <param name="probabilityOfSuccess">The probability of a success in a trial.</param>
        /// <returns></returns>
        public static int Sample
            (Random random, double probabilityOfSuccess)
        {
            if(random == null)
            {
                throw new ArgumentNullException("random");
            }
            if (probabilityOfSuccess < 0.0 || probabilityOfSuccess > 1.0)
            {
                throw new ArgumentOutOfRangeException("probabilityOfSuccess");
            }
            // With p = 0 every probability is zero, so the case is handled here before building a
            // distribution.
            if(probabilityOfSuccess == 0.0)
            {
                return 0;
            }

            LogarithmicSeriesDistribution dist
                = new LogarithmicSeriesDistribution(probabilityOfSuccess);

            return dist.Sample(random);
        }

        #endregion
        #region Public methods

        /// <summary>
        /// Returns the probability of the n-th value.
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public override double Probability(int n)
        {
            // Values start at 1; zero and negative values have no mass.
            if (n <= 0) return 0.0;
            // P(n) = -p^n / (n log(1-p)). For example, p = 0.5 gives P(1) = 0.5 / 0.6931 ≈ 0.721.
            return -E.Pow(p, n) / (log1mp * n);
        }

        /// <summary>
        /// Returns the cumulative distribution function value for the n-th value.
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public override double DistributionFunction(int n)
        {
            if (n < 0) return 0.0;
            // The sum of P(k) = -p^k / (k log(1-p)) for k = 1..n (the tail, B(p; n+1, 0), needs an
            // incomplete beta with b = 0, outside that function's domain). For n = 0 this gives 0.
            double sum = 0.0, pk = 1.0;
            for (int k = 1; k <= n; k++)
            {
                pk *= p;
                sum += pk / k;
            }
            return -sum / log1mp;
        }

        /// <summary>
        /// Returns the value n for which the cumulative distribution
        /// function is equal to the given probability.
        /// </summary>
        /// <param name="probability"></param>
        /// <returns></returns>
        public override int InverseDistributionFunction(double probability)
        {
            if (probability < 0 || probability > 1)
            {
                throw new ArgumentOutOfRangeException("probability");
            }
            return base.InverseDistributionFunction(probability);
        }

        #endregion
        #region Public properties

        /// <summary>
        /// Gets the probability of success in each trial.
        /// </summary>
        /// <value></value>
        public double ProbabilityOfSuccess
        {
            get { return p; }
        }

        /// <summary>
        /// Gets the mean value of the distribution.
        /// </summary>
        /// <value></value>
        public override double Mean
        {
            // Mean = p / ((p - 1) log(1 - p)). For p = 0.5: 0.5 / (-0.5 × -0.6931) ≈ 1.443.
            get { return p / (log1mp * (p - 1.0)); }
        }

        /// <summary>
        /// Gets the variance of the distribution.
        /// </summary>
        /// <value></value>
        public override double Variance
        {
            // Variance = -p (p + log(1-p)) / ((1-p)² log²(1-p)), which is positive because p +
            // log(1-p) < 0.
            get { return -p * (p + log1mp) / (log1mp * log1mp * (1.0 - p)*(1.0-p)); }
        }

        /// <summary>
        /// Gets the skewness of the distribution.
        /// </summary>
        /// <value></value>
        public override double Skewness
        {
            get
            {
                return -(2.0 * p * p + 3.0 * p * log1mp + (1.0 + p) * log1mp * log1mp) / (log1mp * (p + log1mp) * Math.Sqrt(-p * (p + log1mp))) * log1mp;
            }
        }

        /// <summary>
        /// Gets the kurtosis of the distribution.
        /// </summary>
        /// <value></value>
        public override double Kurtosis
        {
            get
            {
                return -(6.0 * p * p * p + log1mp * (12.0 * p * p + log1mp * (p * (7.0 + 4.0 * p) + log1mp * (1.0 + 4.0 * p + p * p))))/(p* Math.Pow(p + log1mp, 2.0));
            }
        }

        #endregion
    }
}
