namespace Extreme.Statistics.Distributions
{
    using System;
    using Extreme.Collections;
    using Mathematics;
    using Mathematics.Optimization;

    /// <summary>
    /// <p>Provides the Johnson distribution. WikiPedia: <a href="http://en.wikipedia.org/wiki/Johnson_distribution">Johnson metadistribution</a>.
    /// Johnson's system of distributions makes it possible to specify any combination of a valid mean, 
    /// standard deviation, skewness and kurtosis within statistical bounds. This is because Johnson's system was
    /// defined by its creators to be a transformation of the normal distribution, for which all combinations of mean,
    /// standard deviation, skewness and kurtosis are valid [1]. This distribution's functionality is limited
    /// to that of calculating simple probabilities and sampling similarly to what is implemented in <see cref="NormalDistribution"/>.</p>
    /// <p>The distribution is fitted using a very good approximation (see <see href="http://www.jstor.org/stable/2685178">here</see>)
    /// for quantiles 5%, 20.5%, 50%, 79.5% and 95%.</p>
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("{TypeString} ξ={LocationParameter},λ={ScaleParameter},γ={Gamma},δ={Delta}")]
    public class JohnsonDistribution : ContinuousDistribution
    {
        /// <summary>
        /// γ and δ are the shape parameters: the transformed variate γ + δ·f((x − ξ)/λ) is standard
        /// normal, with f picked by type.
        /// </summary>
        double γ;
        double ξ;
        double δ;
        double λ;
        /// <summary>
        /// NaN marks a moment not yet computed. The Bounded skewness and kurtosis and the Unbounded
        /// kurtosis are cached here after first use.
        /// </summary>
        double skewness = Double.NaN;
        double kurtosis = Double.NaN;
        JohnsonDistributionType type;
        /// <summary>
        /// The standard normal 95% quantile; the fit pairs it with the 5% and 95% sample quantiles.
        /// </summary>
        private const double nr = 1.6448536269514729;

        #region Constructors

        /// <summary>
        /// Creates a Johnson distribution with the given parameters.
        /// </summary>
        /// <param name="location">The location parameter.</param>
        /// <param name="scale">The scale parameter. Must be positive.</param>
        /// <param name="gamma">The gamma shape parameter.</param>
        /// <param name="delta">The delta shape parameter. Must be positive.</param>
        /// <param name="type">The specific type of the Johnson distribution.</param>
        public JohnsonDistribution(double location, double scale, double gamma, double delta,
            JohnsonDistributionType type = JohnsonDistributionType.Unbounded)
        {
            if (scale <= 0)
            {
                throw new ArgumentOutOfRangeException("scale");
            }

            if (delta <= 0)
            {
                throw new ArgumentOutOfRangeException("delta");
            }

            λ = scale;
            ξ = location;
            γ = gamma;
            δ = delta;
            this.type = type;
        }

        /// <summary>
        /// Creates a Johnson distribution fitted to the quantiles 5%, 20.5%, 50%, 79.5% and 95%
        /// of the input variable.
        /// </summary>
        /// <param name="variable">The input variable.</param>
        public JohnsonDistribution(Vector<double> variable)
        {
            CF.ValidateNotNull(variable, "variable");
            Fit(variable, out δ, out γ, out λ, out ξ, out type);
        }

        #endregion

        internal string TypeString
        {
            get
            {
                switch (type)
                {
                    case JohnsonDistributionType.Normal:
                        return "SN";
                    case JohnsonDistributionType.Bounded:
                        return "SB";
                    case JohnsonDistributionType.LogNormal:
                        return "SL";
                    default:
                        return "SU";
                }
            }
        }

        /// <summary>
        /// Symmetric about 0.5, so the five quantiles match normal scores −nr, −nr/2, 0, nr/2 and
        /// nr.
        /// </summary>
        private static double[] ns = { 0.05, 0.20541701199855205, 0.5, 0.7945829880014479, 0.95 };

        /// <summary>
        /// Fits a Johnson distribution to match the quantiles 0.05, 0.205, 0.5, 0.795 and 0.95 in the given variable.
        /// </summary>
        private static void Fit(Vector<double> variable, out double out_delta, out double out_gamma, out double out_lambda, out double out_xi, out JohnsonDistributionType out_type)
        {
            double[] quantiles = variable.Quantiles(ns);

            double x1 = quantiles[0];
            double x2 = quantiles[1];
            double x3 = quantiles[2];
            double x4 = quantiles[3];
            double x5 = quantiles[4];

            double z_delta, z_gamma;

            double zg = 0.0;
            // These ratios compare tail spread with central spread; their sizes decide which
            // family is chosen. A sample with repeated quantiles makes a denominator zero and
            // these values infinite or NaN.
            double u = (x5 - x3) / (x3 - x1);
            double v = (x5 - x1) / (x4 - x2);
            double F = (x4 - x3) * (x5 - x1) / ((x5 - x4) * (x3 - x1));
            double G = F / v;

            // G near 1 (within 0.1) selects a Normal or LogNormal fit, so γ is taken as zero.
            if (Math.Abs(G - 1) < 0.1)
            {
                zg = 0;
                // u near 1 means the upper and lower halves are spread alike, so a plain Normal
                // fit is used; otherwise LogNormal takes δ from their log ratio.
                if (Math.Abs(u - 1) < 0.1)
                {
                    out_type = JohnsonDistributionType.Normal;
                    z_delta = 1.0;
                }
                else
                {
                    out_type = JohnsonDistributionType.LogNormal;
                    z_delta = 1.6448536269514729 / Math.Log(u);
                }
            }
            else if (G > 1.0)
            {
                out_type = JohnsonDistributionType.Bounded;
                // Halving F gives h1 = F + √(F² − 1) ≥ 1, which needs F ≥ 2 after halving; smaller
                // values make the root NaN.
                F /= 2.0;
                double h1 = F + Math.Sqrt(F * F - 1.0);
                z_delta = nr / (2.0 * Math.Log(h1));
                h1 *= h1;
                double q1 = (u - h1) / (1.0 - u * h1);
                zg = -z_delta * Math.Log(q1);
            }
            else
            {
                out_type = JohnsonDistributionType.Unbounded;
                v /= 2.0;
                double h1 = v + Math.Sqrt(v * v - 1.0);
                // 0.8224… is nr/2, the normal score of the 20.5% and 79.5% quantiles.
                z_delta = 0.82242681347573644 / Math.Log(h1);
                h1 *= h1;
                double q1 = (1.0 - u * h1) / (u - h1);
                zg = -0.5 * z_delta * Math.Log(q1);
            }

            // A holds the accumulated triangular factor of a least-squares fit of x on [1,
            // transformed score]. Each of the five rows is folded in by qr.
            var A = new Array2D<double>(3, 3);
            var z = new Array2D<double>(5, 3);

            // Column 1 holds the normal score, later replaced by its transform; column 2 holds the
            // matching sample quantile.
            z[0, 1] = nr;
            z[0, 2] = x5;
            z[1, 1] = 0.82242681347573644;
            z[1, 2] = x4;
            z[2, 1] = 0.0;
            z[2, 2] = x3;
            z[3, 1] = -0.82242681347573644;
            z[3, 2] = x2;
            z[4, 1] = -nr;
            z[4, 2] = x1;

            for (int i = 0; i < 5; i++)
            {
                z[i, 0] = 1.0;
                // Inverts the normal score through the chosen family; the Normal type leaves h1 as
                // the linear score.
                double h1 = (z[i, 1] - zg) / z_delta;

                switch (out_type)
                {
                    case JohnsonDistributionType.LogNormal:
                        h1 = Math.Exp(h1);
                        break;
                    case JohnsonDistributionType.Bounded:
                        h1 = Math.Exp(h1);
                        h1 = h1 / (1.0 + h1);
                        break;
                    case JohnsonDistributionType.Unbounded:
                        h1 = Math.Sinh(h1);
                        break;
                }

                z[i, 1] = h1;

                qr(z.Row(i), A);
            }

            // Back-substitutes the 2×2 triangular system: the slope gives λ and the intercept
            // gives ξ.
            double zl = A[1, 2];
            double zm = A[0, 2] - zl * A[0, 1];

            out_delta = z_delta;
            out_gamma = zg;
            out_lambda = zl;
            out_xi = zm;
        }

        /// <summary>
        /// Compute the cumulative QR factorization of the augmented matrix [A;x].
        /// </summary>
        private static void qr(ArraySlice<double> x, Array2D<double> r)
        {
            // Givens-style row update without square roots. The diagonal of r holds weights, and
            // w_tolerance carries the row weight as it shrinks.
            double w_tolerance = 1.0;
            int n = 2;
            for (var i = 0; i < n; i++)
            {
                // i.e. for each variable

                double xii = x[i];
                if (xii != 0)
                {
                    double rii = r[i, i];
                    double rpx = rii + w_tolerance * xii * xii;

                    r[i, i] = rpx;
                    double c = rii / rpx;
                    double s = w_tolerance * xii / rpx;

                    for (int k = i + 1; k < 3; k++)
                    {
                        double rik = r[i, k];
                        r[i, k] = s * x[k] + c * rik;
                        x[k] -= xii * rik;
                    }

                    // A zero previous diagonal means this row fully defines the pivot, so later
                    // columns are left untouched.
                    if (rii == 0)
                    {
                        break;
                    }
                    else
                    {
                        w_tolerance *= c;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a value indicating which transformation function should be used
        /// for the fitting.
        /// </summary>
        public JohnsonDistributionType Type
        {
            get { return type; }
        }

        /// <summary>
        /// Gets the location parameter xi.
        /// </summary>
        public double LocationParameter
        {
            get { return ξ; }
        }

        /// <summary>
        /// Gets the scale parameter lambda.
        /// </summary>
        public double ScaleParameter
        {
            get { return λ; }
        }

        /// <summary>
        /// Gets gamma, the first shape parameter (skewness).
        /// </summary>
        public double Gamma
        {
            get { return γ; }
        }

        /// <summary>
        /// Gets delta, the second shape parameter (peakedness).
        /// </summary>
        public double Delta
        {
            get { return δ; }
        }

        /// <summary>
        /// Computes the distribution function.
        /// </summary>
        /// <param name="x">Location x, where f needs to be
        /// evaluated.</param>
        /// <returns>Distribution function evaluated at location x.</returns>
        public override double DistributionFunction(double x)
        {
            // For Bounded, x outside (ξ, ξ + λ) makes the log NaN; for LogNormal, x ≤ ξ does the
            // same.
            double variate = (x - ξ) / λ;

            switch (type)
            {
                case JohnsonDistributionType.LogNormal:
                    variate = Math.Log(variate);
                    break;
                case JohnsonDistributionType.Bounded:
                    variate = Math.Log(variate / (1.0 - variate));
                    break;
                case JohnsonDistributionType.Unbounded:
                    variate = Elementary.Asinh(variate);
                    break;
            }

            // The Normal type has no case and leaves the variate linear.
            return NormalDistribution.ComputeDistributionFunction(γ + δ * variate);
        }

        /// <summary>
        /// Computes the probability density function.
        /// </summary>
        /// <param name="x">Location x, where pdf needs to be evaluated.</param>
        /// <returns>Probability density function evaluated at location x.</returns>
        public override double ProbabilityDensityFunction(double x)
        {
            double y = (x - ξ) / λ,
                tr,
                trs;

            switch (type)
            {
                case (JohnsonDistributionType.Normal):
                    tr = y;
                    trs = 1.0;
                    break;
                case (JohnsonDistributionType.LogNormal):
                    tr = Math.Log(y);
                    trs = 1.0 / y;
                    break;
                case (JohnsonDistributionType.Bounded):
                    tr = Math.Log(y / (1.0 - y));
                    trs = 1.0 / (y * (1.0 - y));
                    break;
                default:
                    tr = Elementary.Asinh(y);
                    trs = 1.0 / Math.Sqrt(1.0 + y * y);
                    break;
            }

            // trs is the derivative of the transform; it is the Jacobian that turns the normal
            // density into one in x.
            return (δ / (λ * Constants.Sqrt2Pi)) * trs * Math.Exp(-0.5 * Elementary.Pow(γ + δ * tr, 2));
        }

        /// <summary>
        /// Computes the inverse of the cumulative distribution function (CDF) with the provided probability.
        /// </summary>
        /// <param name="probability">Probability for which to compute the inverse CDF.</param>
        /// <returns>The inverse of the CDF.</returns>
        public override double InverseDistributionFunction(double probability)
        {
            if (probability < 0 || probability > 1)
            {
                throw new ArgumentOutOfRangeException("probability");
            }

            // The end points follow the support: the Bounded and LogNormal types start at ξ, and
            // only the Bounded type ends, at ξ + λ.
            if (probability == 0)
            {
                if (type == JohnsonDistributionType.Unbounded || type == JohnsonDistributionType.Normal)
                {
                    return Double.NegativeInfinity;
                }

                return ξ;
            }

            if (probability == 1)
            {
                if (type == JohnsonDistributionType.Bounded)
                {
                    return ξ + λ;
                }

                return Double.PositiveInfinity;
            }

            double z = (NormalDistribution.ComputeInverseDistributionFunction(probability) - γ) / δ;

            switch (type)
            {
                case (JohnsonDistributionType.LogNormal):
                    z = Math.Exp(z);
                    break;
                case (JohnsonDistributionType.Bounded):
                    double exp = Math.Exp(z);
                    z = exp / (1.0 + exp);
                    break;
                case (JohnsonDistributionType.Normal):
                    break;
                default: // S_U distribution
                    z = Math.Sinh(z);
                    break;
            }

            return (ξ + λ * z);
        }

        #region Statistical Properties

        /// <summary>
        /// Gets the mean of the distribution.
        /// </summary>
        public override double Mean
        {
            get
            {
                switch (type)
                {
                    case JohnsonDistributionType.Bounded:
                        // The Bounded type has no closed form; its moments come from numeric
                        // integration over its support.
                        return FunctionMath.Integrate(FirstMomentFunction, ξ, ξ + λ);
                    case JohnsonDistributionType.LogNormal:
                        return ξ + λ * Math.Exp(0.5 / (δ * δ) - γ / δ);
                    case JohnsonDistributionType.Normal:
                        return ξ - λ * γ / δ;
                    default: // S_U distribution
                        return ξ - λ * Math.Exp(1.0 / (2.0 * δ * δ)) * Math.Sinh(γ / δ);
                }
            }
        }

        /// <summary>
        /// Gets the variance of the distribution.
        /// </summary>
        public override double Variance
        {
            get
            {
                double w = Math.Exp(1 / (δ * δ));
                switch (type)
                {
                    case JohnsonDistributionType.Bounded:
                        double mean = Mean;
                        return FunctionMath.Integrate(SecondMomentFunction, ξ, ξ + λ) - mean * mean;
                    case JohnsonDistributionType.LogNormal:
                        return λ * λ * w * (w - 1.0) * Math.Exp(-2.0 * γ / δ);
                    case JohnsonDistributionType.Normal:
                        return Elementary.Pow(λ / δ, 2);
                    default: // S_U distribution
                        return 0.5 * λ * λ * (w - 1.0) * (w * Math.Cosh(2.0 * γ / δ) + 1.0);
                }
            }
        }

        double FirstMomentFunction(double cmy)
        {
            return cmy * ProbabilityDensityFunction(cmy);
        }

        double SecondMomentFunction(double cmz)
        {
            return cmz * cmz * ProbabilityDensityFunction(cmz);
        }

        /// <summary>
        /// Gets the skewness of the distribution.
        /// </summary>
        public override double Skewness
        {
            get
            {
                switch (type)
                {
                    case JohnsonDistributionType.Bounded:
                        if (Double.IsNaN(skewness))
                        {
                            double cmy = Mean;
                            // Central moments are computed once and cached, since each needs
                            // numeric integration.
                            double m3 = GetExpectationValue((double x) => Elementary.Pow(x - cmy, 3));
                            double m2 = GetExpectationValue((x) => Elementary.Pow(x - cmy, 2));
                            skewness = m3 / Math.Sqrt(Elementary.Pow(m2, 3));
                        }
                        return skewness;
                    case JohnsonDistributionType.LogNormal:
                        double w = Math.Exp(1.0 / (δ * δ));
                        return (w + 2.0) * Math.Sqrt(w - 1.0);
                    case JohnsonDistributionType.Normal:
                        return 0.0;
                    default: // S_U distribution
                        w = Math.Exp(1.0 / (δ * δ));
                        double xx = γ / δ;
                        return -Math.Sqrt(0.5 * w * (w - 1.0) / Elementary.Pow(1.0 + w * Math.Cosh(2.0 * xx), 3))
                            * (3.0 * Math.Sinh(xx) + w * (w + 2.0) * Math.Sinh(3 * xx));
                }
            }
        }

        /// <summary>
        /// Gets the kurtosis of the distribution.
        /// </summary>
        public override double Kurtosis
        {
            get
            {
                switch (type)
                {
                    case JohnsonDistributionType.Bounded:
                        if (Double.IsNaN(kurtosis))
                        {
                            double cmz = Mean;
                            double m4 = GetExpectationValue((x) => Elementary.Pow(x - cmz, 4));
                            double m2 = GetExpectationValue((x) => Elementary.Pow(x - cmz, 2));
                            kurtosis = m4 / (m2 * m2) - 3;
                        }
                        return kurtosis;
                    case JohnsonDistributionType.LogNormal:
                        double w = Math.Exp(1.0 / (δ * δ));
                        return w * w * (3.0 + w * (2.0 + w)) - 6.0;
                    case JohnsonDistributionType.Normal:
                        return 0.0;
                    default: // S_U distribution
                        if (Double.IsNaN(kurtosis))
                        {
                            w = Math.Exp(1.0 / (δ * δ));
                            double w2 = w * w;
                            double xx = γ / δ;
                            double cosh2x = Math.Cosh(2 * xx);
                            double X = 2 * cosh2x * cosh2x - 1.0;
                            kurtosis = (3.0 + 6.0 * w + 4.0 * w2 * (w + 2.0) * cosh2x
                                + w2 * (-3.0 + w2 * (3 + 2 * w + w2)) * X) / (2 * Elementary.Pow(1.0 + w * cosh2x, 2)) - 3.0;
                        }
                        return kurtosis;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the distribution is symmetric about its mean.
        /// </summary>
        public override bool IsSymmetrical
        {
            get
            {
                // LogNormal is skewed for any γ, so γ = 0 alone does not make it symmetric.
                return γ == 0.0 && type != JohnsonDistributionType.LogNormal;
            }
        }

        /// <summary>
        /// Gets the valid range for the random variable.
        /// </summary>
        public override Interval Support
        {
            get
            {
                switch (type)
                {
                    case JohnsonDistributionType.Bounded:
                        return new Interval(ξ, ξ + λ);
                    case JohnsonDistributionType.LogNormal:
                        return new Interval(ξ, Double.PositiveInfinity);
                    case JohnsonDistributionType.Normal:
                    default:
                        return base.Support;
                }
            }
        }

        #endregion
    }
}
