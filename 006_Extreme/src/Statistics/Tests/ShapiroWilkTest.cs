/*
 * Computes the Shapiro-Wilk W statistic for normality, with an approximate null distribution. The
 * sorted, range-scaled sample is compared with coefficients built from standard normal quantiles.
 * The outermost one or two coefficients are replaced by correction terms in 1/sqrt(n), and the
 * rest are rescaled so the squares of the full vector sum to 1. The value returned is the squared
 * correlation of the centred coefficients with the centred data, and the nested RI class gives its
 * distribution function.
 */
using Extreme.Mathematics;
using Extreme.Mathematics.Curves;
using Extreme.Statistics.Distributions;
using System;

namespace Extreme.Statistics.Tests
{
	/// <summary>
	/// Test a distribution for normality.
	/// </summary>
	public sealed class ShapiroWilkTest : OneSampleTest
    {
        #region Public constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapiroWilkTest"/> class.
        /// </summary>
        public ShapiroWilkTest(Vector<double> sample)
            : base(sample, HypothesisType.OneTailedUpper)
        { }

        #endregion

        #region Private fields and methods

        // az is the array of k first values of the az vector used in the W calculation
        double[] az = null;

        // Calculates the statistic
        protected override double CalculateStatistic()
        {
            // 3 in sample check
            int n = Sample.Length;
            if (n < 3 || n > 5000)
                throw new InvalidOperationException("The Shapiro-Wilk test is " +
                    "valid only for sample sizes between 3 and 5000.");

            int iFault = 0;
            int nn2 = n;
            // Only the lower half of the coefficients is stored, n/2 of them (3 for n = 7). The
            // upper half mirrors them with opposite sign, and the middle value of an odd sample
            // gets zero.
            int n2 = n/2;

            // Sample must not be constant
            var x = Sample.ToArray();
            // Sorting is required because coefficient i pairs with the i-th smallest value.
            Array.Sort(x);
            int ncens = n/2;
            // The range detects a constant sample and scales every value by 1/r in the sums below.
            double r = x[nn2 - 1] - x[0];
            if (r < 2.220446049250313e-16)
                throw new InvalidOperationException("All observations are identical.");

            if (iFault == 0)
            {
                // calculate vector sa;
                az = new double[n2];
                if (n == 3)
                {
                    // special case
                    az[0] = 0.7071067811865476;
                }
                else
                {
                    double an25 = n + 0.25;
                    double summ2 = 0.0;
                    for (int i = 0; i < n2; i++)
                    {
                        // For n = 10 and i = 0 the probability is 0.625/10.25 ≈ 0.061, a quantile
                        // near -1.55. Every probability here is below one half, so these values
                        // start negative.
                        az[i] = NormalDistribution.Standard.InverseDistributionFunction((i + 1 - 0.375)/an25);
                        summ2 += az[i]*az[i];
                    }
                    summ2 *= 2;
                    double ssumm2 = System.Math.Sqrt(summ2);
                    double rsn = 1/System.Math.Sqrt(n);
                    double a1 = Polynomial.Z(new[]{0.0, 0.221157, -0.147981, -2.07119, 4.434685, -2.706056}, rsn) - az[0]/ssumm2;

                    // Normalize vector
                    int i1 = 0;
                    double fac;
                    // Above 5 observations the two outermost coefficients are corrected; for 4 or
                    // 5 observations only the first is.
                    if (n > 5)
                    {
                        i1 = 2;
                        double a2 = -az[1]/ssumm2 + Polynomial.Z(new[]{0.0, 0.042981, -0.293762, -1.752461, 5.682633, -3.582633}, rsn);
                        // fac is chosen so that, with a1 and a2 in place, twice the sum of all
                        // squared coefficients equals 1.
                        fac = System.Math.Sqrt((summ2 - 2.0*az[0]*az[0] -2.0*az[1]*az[1])/(1.0 - 2.0*a1*a1 - 2.0*a2*a2));
                        az[0] = a1;
                        az[1] = a2;
                    }
                    else
                    {
                        i1 = 1;
                        fac = System.Math.Sqrt((summ2 - 2.0*az[0]*az[0])/(1.0 - 2.0*a1*a1));
                        az[0] = a1;
                    }
                    for (int i = i1; i < ncens; i++)
                        az[i] = -az[i]/fac;
                }
            }

            double mean = x[0]/r;
            // asa sums the full coefficient vector: lower position i adds -az[i] and its mirror
            // adds +az[i]. For n = 4 the terms are -az[0], -az[1], +az[1], +az[0], so asa is zero
            // up to rounding.
            double asa = -az[0];
            // its counts down so that i < its marks the lower half, i > its marks the upper half
            // with az[its] as the mirror index, and i == its marks the middle of an odd sample.
            int its = n - 2;
            for (int i = 1; i < nn2; i++)
            {
                double xx = x[i]/r;
                mean += xx;
                if (i < its)
                {
                    // last index should not exceed + N-2
                    int j = Math.Min(i, its);
                    asa -= az[j];
                }
                else if (i > its)
                {
                    int j = Math.Min(i, its);
                    asa += az[j];
                }
                its--;
            }

            asa = asa/nn2;
            mean = mean/nn2;

            // Calculate numerator and denominator of W
            double ssassx = 0.0;
            double sax = 0.0;
            double ssa = 0.0;
            // Same walk, starting at i = 0 with its = n - 1. sa is the coefficient of x[i] minus
            // asa, and xsx is the centred scaled value.
            its = n - 1;
            for (int i = 0; i < nn2; i++)
            {
                double sa = -asa;
                if (i < its)
                {
                    int j = Math.Min(i, its);
                    sa -= az[j];
                } else if (i > its)
                {
                    int j = Math.Min(i, its);
                    sa += az[j];
                }
                double xsx = x[i]/r - mean;

                ssa += sa*sa;
                sax += xsx*xsx;
                ssassx += sa*xsx;
                its--;
            }

            // Calculate W and its significance level
            double ssa1 = Math.Sqrt(ssa*sax);
            // z equals 1 - ssassx²/(ssa·sax), so p is the squared correlation, near 1 when the
            // data follow the normal quantiles.
            double z = (ssa1 - ssassx)*(ssa1 + ssassx)/(ssa*sax);
            var p = 1.0 - z;
            Distribution = new RI(n); // new distribution
            return p;
        }

        /// <summary>
        /// Approximate null distribution for a fixed sample size. Density, mean and variance throw
        /// NotSupportedException.
        /// </summary>
        class RI : ContinuousDistribution
        {
            int n;

            public RI(int n)
            {
                this.n = n;
            }

            public override string StatisticSymbol
            {
                get { return "W"; }
            }

            public override double DistributionFunction(double x)
            {
                // n = 3 uses a closed form in asin(sqrt(x)). Larger n map ln(1 - x) to an
                // approximately standard normal score.
                if (n == 3)
                    return 1.0 - 1.909859317102744*(Math.Asin(Math.Sqrt(x)) - 1.047198);
                else
                {
                    double y = Math.Log(1.0 - x);
                    double lnn = Math.Log(n);
                    double mu = 0.0;
                    double sigma = 1.0;
                    // Up to 11 observations, y is transformed again with gamma, and mu and sigma
                    // are polynomials in n. Above 11 they are polynomials in ln n.
                    if (n <= 11)
                    {
                        double gamma = -2.273 + n*0.459;
                        y = -Math.Log(gamma - y);
                        mu = 0.544 + n*(-0.39978 + n*(0.025054 + n*-0.0006714));
                        sigma = Math.Exp(1.3822 + n*(-0.77857 + n*(0.062767 + n*-0.0020322)));
                    }
                    else
                    {
                        mu = -1.5861 + lnn*(-0.31082 + lnn*(-0.083751 + lnn*0.0038915));
                        sigma = Math.Exp(-0.4803 + lnn*(-0.082676 + lnn*0.0030302));
                    }
                    return NormalDistribution.Standard.DistributionFunction((y - mu)/sigma);
                }
            }

            public override double ProbabilityDensityFunction(double x)
            {
                throw new NotSupportedException();
            }

            public override double Mean
            {
                get { throw new NotSupportedException(); }
            }

            public override double Variance
            {
                get { throw new NotSupportedException(); }
            }
        }


        #endregion

        #region Public properties

        /// <summary>
        /// Gets the name of the test.
        /// </summary>
        /// <value>The test name.</value>
        public override string Name
        {
            get { return "Shapiro-Wilk test"; }
        } 
        #endregion
    }
}
