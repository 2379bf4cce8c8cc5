using System;
using Extreme;
using Extreme.Mathematics;
using Extreme.Mathematics.Optimization;
using Extreme.Mathematics.EquationSolvers;

namespace Extreme.Statistics.Distributions
{
    using Random = System.Random;
    /// <summary>
    /// Represents a generalized Beta distribution, in this implementation
    /// usually defined with endpoints at zero and one and two positive shape
    /// parameters.
    /// </summary>
    /// <remarks>
    /// If the endpoints are left at the default values of 0 and 1, respectively, the
    /// distribution is on the interval (0, 1), which is the usual meaning of the
    /// word "beta distribution". However, any interval can be specified for
    /// the support of the distribution.
    /// </remarks>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("Alpha={Alpha}, beta={Beta}")]
    public class BetaDistribution : ContinuousDistribution
    {
        #region Fields
        double a, b, lowerBound, scale, beta, logPdfTerm;
        Func<double, double> cdf;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a new instance of the <b>BetaDistribution</b> class.
        /// </summary>
        /// <param name="alpha">The first shape parameter.</param>
        /// <param name="beta">The second shape parameter.</param>
        public BetaDistribution(double alpha, double beta)
        {
            Initialize(alpha, beta, 0, 1);
        }

        /// <summary>
        /// Constructs a new instance of the <b>BetaDistribution</b> class to support
        /// the specified interval.
        /// </summary>
        /// <param name="alpha">The first shape parameter.</param>
        /// <param name="beta">The second shape parameter.</param>
        /// <param name="lowerBound">The lower bound of the support interval.</param>
        /// <param name="upperBound">The upper bound of the support interval.</param>
        public BetaDistribution(double alpha, double beta,
            double lowerBound, double upperBound)
        {
            if (upperBound < lowerBound)
                throw new ArgumentException(
                    ExceptionMessages.GetString("upperLessThanLowerBound"));

            Initialize(alpha, beta, lowerBound, upperBound);
        }

        /// <summary>
        /// Constructs a new instance of the <b>BetaDistribution</b> class from a
        /// sample of observations.
        /// </summary>
        public BetaDistribution(Vector<double> variable, EstimationMethod method)
        {
            Check.NotNull(variable, "variable");

            double data_mean = Stats.Mean(variable);
            double data_variance = Stats.Variance(variable);
            // Method of moments: alpha+beta = m(1-m)/v - 1. For example, a mean of 0.5 and a
            // variance of 0.05 give 0.25/0.05 - 1 = 4, so alpha = beta = 2. Positive estimates
            // need v < m(1-m) and data in [0,1].
            double common_factor = (data_mean * (1.0 - data_mean) / data_variance) - 1.0;
            double initial_alpha = data_mean * common_factor;
            double initial_beta = (1.0 - data_mean) * common_factor;

            switch (method)
            {
                case EstimationMethod.MatchingMoments:
                    break;
                case EstimationMethod.MaximumLikelihood:
                    MaximumLikelyhoodFitFunction theFitFunction =
                        new MaximumLikelyhoodFitFunction(variable);
                    // Maximum likelihood starts from the moment estimates and replaces them with
                    // the solver's values.
                    theFitFunction.Fit(ref initial_alpha, ref initial_beta);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("method");
            }

            // Fitted distributions always use the standard interval [0,1], whatever the range of
            // the data.
            Initialize(initial_alpha, initial_beta, 0.0, 1.0);
        }

        /// <summary>
        /// Constructs a new instance of the <b>BetaDistribution</b> class from a
        /// sample of observations.
        /// </summary>
        public BetaDistribution(Vector<double> variable)
            : this(variable, EstimationMethod.MatchingMoments)
        {
        }

        void Initialize(double alpha, double beta, double lower, double upper)
        {
            a = alpha;
            b = beta;
            lowerBound = lower;
            scale = upper - lower;
            // This field holds the reciprocal of the Beta function, which is the density's
            // normalizing constant.
            this.beta = 1.0 / Special.Beta(a, b);
            // The log of the normalizing constant already includes the 1/scale Jacobian, so the
            // log density only adds the shape terms.
            logPdfTerm = Math.Log(this.beta) - Math.Log(scale);
            // The distribution function works on the standardized variable in [0,1]. Callers must
            // rescale x before calling it.
            cdf = Special.RegularizedBeta(alpha, beta);
        }

        #endregion

        #region Static methods
        private static double SampleCore(Random rng, double alpha, double beta)
        {
            double shape = Math.Min(alpha, beta);
            double tail = Math.Max(alpha, beta);
            // For both shapes below 0.5, the sampler forms U^(1/alpha) and U^(1/beta) in log space
            // to avoid underflow. pow is log(tx + ty), and a draw is accepted only when tx + ty <=
            // 1.
            if (tail < 0.5)
            {
                // Johnk's algorithm
                // Johnk, M.D. (1964) Erzeugung von beta-verteilten und 
                // gammaverteilten Zufallszahlen, Metricka, Volume 8, Number 1, 
                // 5-15, DOI: 10.1007/BF02013849.
                double logtx, logty, pow;
                do
                {
                    double ux = rng.NextDouble();
                    double uy = rng.NextDouble();
                    logtx = Math.Log(ux) / alpha;
                    logty = Math.Log(uy) / beta;
                    pow = logtx > logty ? logtx + Math.Log(1.0 +
                        Math.Exp(logty - logtx)) : logty + Math.Log(1.0 +
                        Math.Exp(logtx - logty));
                }
                while (pow > 0);
                return Math.Exp(logtx - pow);
            }

            if (shape > 1)
            {
                // Cheng's algorithm
                double a, b, e, V, W, Z, R, S;
                // This branch handles both shapes above 1, using Cheng's rejection sampler with
                // constants computed from the two shapes.
                a = Math.Sqrt((alpha + beta - 2.0) / (2.0 * alpha * beta - (alpha + beta)));
                b = shape + 1.0 / a;
                do
                {
                    double u1 = rng.NextDouble();
                    double u2 = rng.NextDouble();

                    V = a * Math.Log(u1 / (1.0 - u1));
                    W = shape * Math.Exp(V);
                    Z = u1 * u1 * u2;
                    R = b * V - 1.38629436112;
                    S = shape + R - W;
                    // A quick acceptance test skips the logarithm for most draws. e is computed
                    // only when that test fails, before the full test in the loop condition.
                    if (S + 2.609438 >= 5 * Z)
                        break;
                    e = Math.Log(Z);
                }
                while (R + (alpha + beta) * Math.Log((alpha + beta) / (tail + W)) < e);
                // The sampler draws for the ordered pair (shape, tail). The ratio is chosen so the
                // result follows (alpha, beta) in their given order.
                return (alpha == shape ? W : tail) / (tail + W);
            }

            if (shape == 1)
            {
                // Inverse transform methhod (direct)
                double U1 = rng.NextDouble();
                // For Beta(1, t), F(x) = 1-(1-x)^t. Inverting with the uniform 1-U gives 1 -
                // U^(1/t). When alpha is the larger shape, the mirror 1-V is returned.
                double V = 1.0 - Math.Pow(U1, 1.0 / tail);
                if (alpha < beta)
                    return V;
                else
                    return 1 - V;
            }

            double w, y, z, U, U2;
            // The smaller shape is below 1 here. The sampler uses a two-piece envelope split at w,
            // and each piece has its own acceptance test.
            if (tail > 1)
            {
                w = (1.0 - shape) / (1.0 + tail - shape);
                y = (tail * w) / (tail * w + shape * Math.Pow(1.0 - w, tail));
                for (; ; )
                {
                    U = rng.NextDouble();
                    U2 = rng.NextDouble();
                    if (U < y)
                    {
                        z = w * Math.Pow(U / y, 1.0 / shape);
                        /* acceptancef. for i */
                        if (Math.Log(U2) < (tail - 1.0) * Math.Log(1.0 - z))
                            break;
                    }
                    else
                    {
                        z = 1.0 - (1.0 - w) * Math.Pow((1.0 - U) / (1.0 - y), 1.0 / tail);
                        if (Math.Log(U2) < (shape - 1.0) * Math.Log(z / w))
                            break;
                    }
                }
                // The draw is for (shape, tail), so it is mirrored when alpha is the larger shape.
                if (alpha < beta)
                    return z;
                else
                    return 1.0 - z;
            }

            // Both shapes are below 1 and the larger is at least 0.5. The split point m and its
            // probability y4 define a two-piece envelope.
            double m, y4;
            if (shape == 1.0)
            {
                /* Case c in Best's transform method paper. */
                m = y4 = 0.5;
            }
            else
            {
                /* Generic case. */
                m = 1.0 / (1.0 + Math.Sqrt(tail * (1.0 - tail) / (shape * (1.0 - shape))));
                y4 = tail * m / (tail * m + shape * (1.0 - m));
            }
            for (; ; )
            {
                U = rng.NextDouble();
                U2 = rng.NextDouble();
                if (U < y4)
                {
                    w = m * Math.Pow(U / y4, 1.0 / shape);
                    /* acceptance f. for i */
                    if (Math.Log(U2) < (tail - 1.0) * Math.Log((1.0 - w) / (1.0 - m)))
                        break;
                }
                else
                {
                    w = 1.0 - (1.0 - m) * Math.Pow((1.0 - U) / (1.0 - y4), 1.0 / tail);
                    /* acceptance f for i */
                    if (Math.Log(U2) < (shape - 1.0) * Math.Log(w / m))
                        break;
                }
            }
            if (alpha < beta)
                return w;
            else
                return 1.0 - w;
        }

        /// <summary>
        /// Returns a sample from the specified Beta distribution.
        /// </summary>
        /// <param name="random">Random number generator to use.</param>
        /// <param name="alpha">The first shape parameter.</param>
        /// <param name="beta">The second shape parameter.</param>
        /// <returns>A real random number following the Beta distribution.</returns>
        public static double Sample(Random random, double alpha, double beta)
        {
            Check.NotNull(random, "random");
            return SampleCore(random, alpha, beta);
        }

        #endregion

        #region Methods
        public override double ProbabilityDensityFunction(double x)
        {
            // The support is half-open, so the upper bound itself has density 0.
            if (x < lowerBound || x >= lowerBound + scale)
                return 0;
            x = (x - lowerBound) / scale;
            // Dividing by scale is the Jacobian of mapping the interval onto [0,1].
            return beta * Math.Pow(x, a - 1) * Math.Pow(1 - x, b - 1) / scale;
        }

        public override double LogProbabilityDensityFunction(double x)
        {
            if (x < lowerBound || x >= lowerBound + scale)
                return double.NegativeInfinity;
            x = (x - lowerBound) / scale;
            return logPdfTerm + (a == 1 ? 0 : Math.Log(x) * (a - 1)) + Math.Log(1 - x) * (b - 1);
        }

        public override double DistributionFunction(double x)
        {
            // The result is clamped to 0 and 1 outside the support before standardizing.
            if (x <= lowerBound)
                return 0;
            if (x >= lowerBound + scale)
                return 1;
            x = (x - lowerBound) / scale;
            return cdf(x);
        }

        public override double MomentFunction(int order, double x)
        {
            // The closed form below is valid only for the standard interval. Other intervals fall
            // back to the base implementation.
            if (lowerBound != 0 || scale != 1)
                return base.MomentFunction(order, x);
            Check.MinimumValue(order, 0, "order");
            if (order == 0)
                return DistributionFunction(x) - DistributionFunction(0);
            if (x < 0)
                return 0;
            x = Math.Min(x, 1);
            // scale is 1 on this path, so the power factor is 1. beta is the reciprocal Beta
            // function, which turns IncompleteBeta into a moment.
            return Elementary.Pow(scale, 1 + order) * beta * Special.IncompleteBeta(a + order, b, x);
        }

        public override double InverseDistributionFunction(double probability)
        {
            if (probability < 0 || probability > 1)
                throw new ArgumentOutOfRangeException("probability");
            double x = Special.InverseRegularizedBeta(a, b, probability);
            // The quantile is found on [0,1] and then mapped onto the support interval.
            return x * scale + lowerBound;
        }

        public override double Sample(Random random)
        {
            Check.NotNull(random, "random");
            return lowerBound + scale * SampleCore(random, a, b);
        }

        #endregion

        #region Properties
        /// <summary>
        /// Returns the lower bound of the support of the distribution.
        /// </summary>
        public double LowerBound
        {
            get
            {
                return lowerBound;
            }
        }

        /// <summary>
        /// Returns the upper bound of the support of the distribution.
        /// </summary>
        public double UpperBound
        {
            get
            {
                return lowerBound + scale;
            }
        }

        /// <summary>
        /// Returns the alpha shape parameter.
        /// </summary>
        public double Alpha
        {
            get
            {
                return a;
            }
        }

        /// <summary>
        /// Returns the beta shape parameter.
        /// </summary>
        public double Beta
        {
            get
            {
                return b;
            }
        }

        /// <summary>
        /// Returns an interval describing the support of the random variable, that is,
        /// the x-axis values for which the density is strictly positive.
        /// </summary>
        public override Interval Support
        {
            get
            {
                return new Interval(lowerBound, UpperBound);
            }
        }

        /// <summary>
        /// Gets the mean value of the random variable.
        /// </summary>
        public override double Mean
        {
            get
            {
                return lowerBound + scale * a / (a + b);
            }
        }

        /// <summary>
        /// Gets the variance of the random variable.
        /// </summary>
        public override double Variance
        {
            get
            {
                return scale * scale * a * b / ((a + b) * (a + b) * (a + b + 1));
            }
        }

        public override double Skewness
        {
            get
            {
                return (2 * (b - a) / (2 + a + b)) * Math.Sqrt((1 + a + b) / (a * b));
            }
        }

        public override double Kurtosis
        {
            get
            {
                // Excess kurtosis, which is 0 for a normal distribution.
                return 6 * (a * a * (a + 1 - 2 * b) + b * b * (1 + b) - 2 * a * b * (2 + b)) /
                    (a * b * (2 + a + b) * (3 + a + b));
            }
        }

        public override bool IsSymmetrical
        {
            get
            {
                // Exact equality of the shapes is required. Nearly equal shapes count as not
                // symmetrical.
                return a == b;
            }
        }
        #endregion

        #region Nested types
        /// <summary>
        /// This class solves the maximum-likelihood equations for alpha and beta, starting from
        /// given estimates.
        /// </summary>
        class MaximumLikelyhoodFitFunction
        {
            private double geometricCenter;        // geometric center of distribution theta
            private double reverseGeometricCenter; // reverse geometric center (1 - theta)

            public MaximumLikelyhoodFitFunction(Vector<double> data)
            {
                // The means of log x and log(1-x) are the sufficient statistics. A data value of
                // exactly 0 or 1 gives an infinite mean.
                geometricCenter = Stats.Mean(Vector.Log(data));
                reverseGeometricCenter = Stats.Mean(Vector.Log(1.0 - data));
            }

            /// <summary>
            /// These are the likelihood equations digamma(a) - digamma(a+b) = mean log x, and the
            /// same with b and log(1-x). The fit is where both residuals are zero.
            /// </summary>
            private Vector<double> Function(Vector<double> point, Vector<double> output)
            {
                double alpha = point[0];
                double beta = point[1];

                double digammaOfSum = Special.Digamma(alpha + beta);

                output[0] = Special.Digamma(alpha) - digammaOfSum - geometricCenter;
                output[1] = Special.Digamma(beta) - digammaOfSum - reverseGeometricCenter;

                return output;
            }

            public void Fit(ref double alpha, ref double beta)
            {
                var solver = new DoglegSystemSolver();
                solver.TargetFunction = Function;
                solver.InitialGuess = Vector.Create(new[] { alpha, beta });
                var result = solver.Solve();

                // The solver's final iterate is written back, whatever the returned result
                // reports.
                alpha = solver.CurrentPoint[0];
                beta = solver.CurrentPoint[1];
            }
        }
        #endregion
    }
}
