using Extreme.Mathematics;
using Extreme.Mathematics.Curves;
using Extreme.Statistics.Distributions;
using System;
using System.Linq;

namespace Extreme.Statistics.Tests
{
    /// <summary>
    /// Contains a distribution approximation for the Anderson-Darling A² statistic.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The distribution approximation for the Anderson-Darling A² does not actually
    /// return the probability that A² has a given or smaller value, because A² has no distribution.
    /// The fomula for A² contains data samples (i.e. terms depending on n) and so it depends on each
    /// sample, not just on the sample size.
    /// </para>
    /// <para>
    /// The approximation is based on a transformation of A², following D'Agostino and Stephens (1986).
    /// </para>
    /// </remarks>
    public class AndersonDarlingDistribution : ContinuousDistribution
    {
        /// <summary>
        /// Factor applied to A² before the approximation is looked up; the value depends on the
        /// sample size and on which constructor was used.
        /// </summary>
        double adjustment;
        CubicSpline approximationSpline;

        /// <summary>
        /// Normal case: A²·(1 + 0.75/n + 2.25/n²). For n = 10 that is 1 + 0.0975 = 1.0975. Leaving
        /// the spline null selects the piecewise exponential formulas.
        /// </summary>
        private AndersonDarlingDistribution(int sampleSize)
        {
            this.adjustment = (1 + (0.75 + 2.25 / sampleSize) / sampleSize);
            approximationSpline = null;
        }

        /// <summary>
        /// Tabulated case: the factor is 1 + 1/n, and a natural cubic spline maps adjusted
        /// thresholds to significance levels. The thresholds must be increasing for the spline to
        /// be built.
        /// </summary>
        private AndersonDarlingDistribution(int sampleSize, double[] significanceLevels, double[] thresholds)
        {
            this.adjustment = 1 + 1.0 / sampleSize;
            approximationSpline = CubicSpline.CreateNatural(thresholds, significanceLevels);
        }

        /// <summary>
        /// Gets the symbol used to represent the Anderson-Darling statistic.
        /// </summary>
        public override string StatisticSymbol
        {
            get { return "A²"; }
        }

        /// <summary>
        /// Uses one expression below 2 and another from 2 upward; the two pieces have to agree near
        /// x = 2.
        /// </summary>
        static double ZPrim(double x)
        {
            if (x < 2)
            {
                return Math.Exp(-1.2337141 / x) / Math.Sqrt(x) * (2.00012 + (0.247105 - (0.0649821 - (0.0347962 - (0.011672 - 0.00168691 * x) * x) * x) * x) * x);
            }
            return Math.Exp(-Math.Exp(1.0776 - (2.30695 - (0.43424 - (0.082433 - (0.008056 - 0.0003146 * x) * x) * x) * x) * x));
        }

        double ZQpi(int sampleSize, double p)
        {
            double k;
            // Three regimes of p, with different corrections for p above 0.8, below the
            // n-dependent bound sqp, and between the two.
            if (p > 0.8)
            {
                return (-130.2137 + (745.2337 - (1705.091 - (1950.646 - (1116.36 - 255.7844 * p) * p) * p) * p) * p) / sampleSize;
            }
            // Example: n = 10 gives sqp = 0.01265 + 0.01757 = 0.03022.
            double sqp = 0.01265 + 0.1757 / sampleSize;
            double y;
            if (p < sqp)
            {
                y = p / sqp;
                k = Math.Sqrt(y) * (1 - y) * (49 * y - 102);
                return (((0.0037 / sampleSize + 0.00078) / sampleSize + 0.00006) / sampleSize) * k;
            }
            double xn = (p - sqp) / (0.8 - sqp);
            double hpn = -0.00022633 + (6.54034 - (14.6538 - (14.4580 - (8.259 - 1.91864 * xn) * xn) * xn) * xn) * xn;
            return ((0.04213 + 0.01365 / sampleSize) / sampleSize) * hpn;
        }

        double FSquared(int sampleSize, double x)
        {
            double phiOfX = ZPrim(x);
            return phiOfX + ZQpi(sampleSize, phiOfX);
        }

        /// <summary>
        /// Piecewise approximation of the upper-tail relation, with breaks at 0.2, 0.34 and 0.6.
        /// The two lower pieces grow like exp(·) and the two upper pieces approach 1.
        /// </summary>
        double FApproximate(double x)
        {
            if (x < 0.2)
            {
                return Math.Exp(-13.436 + 101.14 * x - 223.73 * x * x);
            }
            if (x < 0.34)
            {
                return Math.Exp(-8.318 + 42.796 * x - 59.938 * x * x);
            }
            if (x < 0.6)
            {
                return 1 - Math.Exp(0.9177 - 4.279 * x - 1.38 * x * x);
            }
            return 1 - Math.Exp(1.2937 - 5.709 * x + 0.0186 * x * x);
        }

        /// <summary>
        /// Derivative of FApproximate in x, multiplied by adjustment by the chain rule, because the
        /// caller passes the already scaled x·adjustment.
        /// </summary>
        double FPrime(double x)
        {
            if (x < 0.2)
            {
                return adjustment * Math.Exp(-13.436 + 101.14 * x - 223.73 * x * x) * (101.14 - 2 * 223.73 * x);
            }
            if (x < 0.34)
            {
                return adjustment * Math.Exp(-8.318 + 42.796 * x - 59.938 * x * x) * (42.796 - 2 * 59.938 * x);
            }
            if (x < 0.6)
            {
                return -adjustment * Math.Exp(0.9177 - 4.279 * x - 1.38 * x * x) * (-4.279 - 2 * 1.38 * x);
            }
            return -adjustment * Math.Exp(1.2937 - 5.709 * x + 0.0186 * x * x) * (-5.709 + 2 * 0.0186 * x);
        }

        /// <summary>
        /// Gets the mean of the distribution approximation.
        /// </summary>
        public override double Mean
        {
            // These are fixed constants and do not depend on the sample size or on the
            // distribution family.
            get { return 0.4; }
        }

        /// <summary>
        /// Gets the variance of the distribution approximation.
        /// </summary>
        public override double Variance
        {
            get { return 0.04; }
        }

        /// <summary>
        /// Creates a new <see cref="AndersonDarlingDistribution"/> object used to approximate the Anderson-Darling statistic distribution when the sample is drawn from a normal distribution.
        /// </summary>
        /// <param name="degreesOfFreedom">The degrees of freedom of the Anderson-Darling test being approximated.</param>
        public static AndersonDarlingDistribution Normal(int degreesOfFreedom)
        {
            return new AndersonDarlingDistribution(degreesOfFreedom);
        }

        /// <summary>
        /// Creates a new <see cref="AndersonDarlingDistribution"/> object used to approximate the Anderson-Darling statistic distribution when the sample is drawn from an exponential distribution.
        /// </summary>
        /// <param name="degreesOfFreedom">The degrees of freedom of the Anderson-Darling test being approximated.</param>
        public static AndersonDarlingDistribution Exponential(int degreesOfFreedom)
        {
            // Significance levels must pair one-to-one with thresholds: the spline maps threshold
            // 0.922 to 0.15, and so on, up to 1.957 to 0.01.
            return new AndersonDarlingDistribution(degreesOfFreedom, new[] { 0.15, 0.10, 0.05, 0.025, 0.01 }, new[] { 0.922, 1.078, 1.341, 1.606, 1.957 });
        }

        /// <summary>
        /// Creates a new <see cref="AndersonDarlingDistribution"/> object used to approximate the Anderson-Darling statistic distribution when the sample is drawn from an extreme-value distribution.
        /// </summary>
        /// <param name="degreesOfFreedom">The degrees of freedom of the Anderson-Darling test being approximated.</param>
        public static AndersonDarlingDistribution ExtremeValue(int degreesOfFreedom)
        {
            return new AndersonDarlingDistribution(degreesOfFreedom, new[] { 0.25, 0.10, 0.05, 0.025, 0.01 }, new[] { 0.474, 0.637, 0.757, 0.877, 1.038 });
        }

        /// <summary>
        /// Creates a new <see cref="AndersonDarlingDistribution"/> object used to approximate the Anderson-Darling statistic distribution when the sample is drawn from a logistic distribution.
        /// </summary>
        /// <param name="degreesOfFreedom">The degrees of freedom of the Anderson-Darling test being approximated.</param>
        public static AndersonDarlingDistribution Logistic(int degreesOfFreedom)
        {
            return new AndersonDarlingDistribution(degreesOfFreedom, new[] { 0.25, 0.1, 0.05, 0.025, 0.01, 0.005 }, new[] { 0.426, 0.563, 0.660, 0.769, 0.906, 1.010 });
        }

        /// <summary>
        /// Gets the factor used to scale A² before applying the Stephens approximation.
        /// </summary>
        public double AdjustmentFactor
        {
            get { return adjustment; }
        }

        /// <summary>
        /// Returns the value of the analytical distribution function for the approximation at x.
        /// </summary>
        /// <param name="x">The point at which to evaluate the distribution function.</param>
        /// <returns>
        /// The value of the approximating distribution function at the adjusted value of x.
        /// </returns>
        public override double DistributionFunction(double x)
        {
            // A null spline means the normal-family constructor was used.
            if (approximationSpline == null)
            {
                return FApproximate(x * adjustment);
            }
            // The spline gives the tabulated significance level, the upper tail. Outside the
            // tabulated thresholds (0.922 to 1.957 for the exponential case) it is not
            // extrapolated: the level stays at its end value.
            double t = Math.Min(Math.Max(x * adjustment, approximationSpline.GetXValue(0)),
                approximationSpline.GetXValue(approximationSpline.NumberOfIntervals));
            return 1 - approximationSpline.ValueAt(t);
        }

        /// <summary>
        /// Returns the value of the probability function for the approximation at x.
        /// </summary>
        /// <param name="x">The point at which to evalate the probability function.</param>
        /// <returns>
        /// The value of the approximating density function at the adjusted value of x.
        /// </returns>
        public override double ProbabilityDensityFunction(double x)
        {
            if (approximationSpline == null)
            {
                return FPrime(x * adjustment);
            }
            // The density is minus the slope of the significance level at the adjusted point, times
            // adjustment as in FPrime; it is zero outside the tabulated thresholds.
            double t = x * adjustment;
            if (t < approximationSpline.GetXValue(0) || t > approximationSpline.GetXValue(approximationSpline.NumberOfIntervals))
                return 0;
            return -adjustment * approximationSpline.SlopeAt(t);
        }
    }

    /// <summary>
    /// Contains methods for performing the Anderson-Darling test.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Anderson-Darling tests test the goodness of fit of a distribution to a given sample,
    /// using a computed <i>A²</i> measure of the goodness of fit.
    /// </para>
    /// <para>
    /// Some care should be taken when using a statistical table published for the <i>A²</i>
    /// statistic. The A² statistic has no known distribution, in the sense that its distribution
    /// depends not just on the distribution being tested and the sample size, but also on the sample itself.
    /// To mitigate these difficulties, it is only commonly used and tabulated for the purposes of
    /// testing the goodness of fit for a normal distribution; in the general case, approximations such as
    /// the one by D'Agostino and Stephens (1986) are used. Alternatively, Monte Carlo simulation can be used.
    /// </para>
    /// </remarks>
    public sealed class AndersonDarlingTest : OneSampleTest
    {
        ContinuousDistribution distributionType;
        const double NaN = double.NaN;
        /// <summary>
        /// NaN marks a parameter that has not been given; it is then estimated from the sample when
        /// the statistic is computed.
        /// </summary>
        double parameterOne = NaN;
        double parameterTwo = NaN;

        /// <summary>
        /// Creates a new <see cref="AndersonDarlingTest"/>.
        /// </summary>
        public AndersonDarlingTest()
            : base(null, HypothesisType.OneTailedUpper, 0.05, null)
        {
        }

        /// <summary>
        /// Creates a new <see cref="AndersonDarlingTest"/>.
        /// </summary>
        /// <param name="sample">The sample to test.</param>
        public AndersonDarlingTest(Vector<double> sample)
            : base(sample, HypothesisType.OneTailedUpper, 0.05, null)
        {
            if (sample != null)
            {
                parameterOne = Stats.Mean(sample);
                parameterTwo = Stats.StandardDeviation(sample);
            }
        }

        /// <summary>
        /// Creates a new <see cref="AndersonDarlingTest"/>.
        /// </summary>
        /// <param name="sample">The sample to test.</param>
        /// <param name="distributionType">The type of distribution for with the sample is to be tested.</param>
        public AndersonDarlingTest(Vector<double> sample, ContinuousDistribution distributionType)
            : base(sample, HypothesisType.OneTailedUpper, 0.05, null)
        {
            if (sample != null)
            {
                parameterOne = Stats.Mean(sample);
                parameterTwo = Stats.StandardDeviation(sample);
            }
            this.distributionType = distributionType;
        }

        /// <summary>
        /// Creates a new <see cref="AndersonDarlingTest"/>.
        /// </summary>
        /// <param name="sample">The sample to test.</param>
        /// <param name="mean">The mean of the distribution to which to fit the sample.</param>
        /// <param name="standardDeviation">The standard deviation of the distribution to which to fit the sample.</param>
        public AndersonDarlingTest(Vector<double> sample, double mean, double standardDeviation)
            : base(sample, HypothesisType.OneTailedUpper, 0.05, null)
        {
            // This overload rejects a non-positive standard deviation; the property setter and the
            // other constructors do not check it.
            if (standardDeviation <= 0)
            {
                throw new ArgumentOutOfRangeException("standardDeviation");
            }
            parameterOne = mean;
            parameterTwo = standardDeviation;
        }

        /// <summary>
        /// Computed the A² statistic.
        /// </summary>
        /// <returns>The Anderson-Darling A² statistic.</returns>
        protected override double CalculateStatistic()
        {
            if (Sample == null)
            {
                throw HypothesisTest.SampleNotSpecified();
            }
            // Parameters still NaN at this point are filled from the sample and then kept, so
            // later changes to Sample do not re-estimate them.
            if (Elementary.IsNaN(parameterOne))
            {
                parameterOne = Stats.Mean(Sample);
            }
            if (Elementary.IsNaN(parameterTwo))
            {
                parameterTwo = Stats.StandardDeviation(Sample);
            }
            // The normal distribution is built from the current parameters only when no family was
            // given. An explicit distributionType is used with its own parameters.
            if (distributionType == null)
            {
                distributionType = new NormalDistribution(parameterOne, parameterTwo);
            }

            int n = Sample.Length;
            Vector<double> x = Sample;
            // The match is on the exact type, so subclasses do not match. Any other type leaves
            // Distribution as it was.
            if (distributionType.GetType() == typeof(LognormalDistribution))
            {
                // For the lognormal family only x is log-transformed, but z below is computed from
                // Sample, so x is not used in the sum.
                x = Extreme.Mathematics.Vector.Log(x);
                Distribution = AndersonDarlingDistribution.Normal(n);
            }
            else if (distributionType.GetType() == typeof(NormalDistribution))
            {
                Distribution = AndersonDarlingDistribution.Normal(n);
            }
            else if (distributionType.GetType() == typeof(ExponentialDistribution))
            {
                Distribution = AndersonDarlingDistribution.Exponential(n);
            }
            else if (distributionType.GetType() == typeof(GumbelDistribution))
            {
                Distribution = AndersonDarlingDistribution.ExtremeValue(n);
            }
            else if (distributionType.GetType() == typeof(LogisticDistribution))
            {
                Distribution = AndersonDarlingDistribution.Logistic(n);
            }

            double sum = 0;
            // CDF values are sorted ascending, and the sum pairs the i-th smallest with the i-th
            // largest: A² = -n - (1/n)·Σ(2i+1)·ln(z_i·(1 - z_(n-1-i))).
            Vector<double> z = Vector.Map(distributionType.DistributionFunction, Sample);
            Vector<double> ordered = z.SortInPlace();
            for (int i = 0; i < n; i++)
            {
                double zp = z[i] * (1 - z[n - 1 - i]);
                // A CDF value of exactly 0 or 1 makes the logarithm infinite, so the statistic
                // becomes infinite.
                sum -= (2 * i + 1) * Math.Log(zp);
            }
            return -n + sum / n;
        }

        /// <summary>
        /// Gets or sets the mean μ of the normal distribution from which the sample was drawn.
        /// </summary>
        public double Mean
        {
            get
            {
                // While the parameter is still unset, the getter reports the sample estimate
                // without storing it.
                if (Elementary.IsNaN(parameterOne))
                {
                    if (this.Sample != null)
                    {
                        return Stats.Mean(this.Sample);
                    }
                }
                return parameterOne;
            }
            set
            {
                parameterOne = value;
            }
        }

        /// <summary>
        /// Gets or sets the standard deviation σ of the normal distribution from which the sample was drawn.
        /// </summary>
        public double StandardDeviation
        {
            get
            {
                if (Elementary.IsNaN(parameterTwo))
                {
                    if (this.Sample != null)
                    {
                        return Stats.StandardDeviation(this.Sample);
                    }
                }
                return parameterTwo;
            }
            set
            {
                parameterTwo = value;
            }
        }

        /// <summary>
        /// Gets the name of the Anderson-Darling test.
        /// </summary>
        public override string Name
        {
            get
            {
                return "Anderson-Darling test";
            }
        }
    }
}
