/*
 * Evaluates the noncentral Student t-distribution with ν degrees of freedom and noncentrality δ.
 * For infinite ν it uses the normal distribution shifted by δ, and when δ is negligible beside ν
 * it uses the central t distribution. Otherwise x is mapped to y = x²/(ν+x²) and the result is
 * built from two Poisson-weighted beta series. A NonCentralBetaDistribution helper supplies the
 * series with weights exp(−δ²/2)(δ²/2)^j/j!. OmegaF, OmegaComplement or OmegaNew then add the
 * other series, whose weights are (δ/√2)·exp(−δ²/2)(δ²/2)^j/Γ(j+3/2). The moment properties use
 * closed forms in ν and δ, and the mean uses a ratio of gamma functions.
 */
using System;
using Extreme.Mathematics;

namespace Extreme.Statistics.Distributions
{
    /// <summary>
    /// Represents the noncentral Student t-distribution.
    /// </summary>
    /// <threadsafety static="true" instance="false"/>
    /// <preliminary/>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay(@"Degrees of freedom={DegreesOfFreedom}")]
    public class NonCentralStudentTDistribution : ContinuousDistribution
    {
        readonly double degreesOfFreedom;
        /// <summary>
        /// 1/(√ν·B(ν/2, 1/2)), the normalizing constant of the central t density with ν degrees of
        /// freedom.
        /// </summary>
        readonly double pdfFactor;
        readonly double logPdfTerm;
        readonly double delta;

        /// <summary>
        /// Creates a new <see cref="NonCentralStudentTDistribution"/> object.
        /// </summary>
        /// <param name="degreesOfFreedom">The degrees of freedom of the distribution.</param>
        /// <param name="nonCentralityParameter">The noncentrality parameter of the of the distribution.</param>
        /// <remarks>
        /// The degrees of freedom parameter must be greater than zero, or <see cref="double.PositiveInfinity"/>.
        /// </remarks>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="degreesOfFreedom"/> is negative or zero (or does not equal <see cref="double.PositiveInfinity"/>).</exception>
        public NonCentralStudentTDistribution(
            double degreesOfFreedom,
            double nonCentralityParameter
            )
        {
            // Only ν ≤ 0 is rejected here. Positive infinity passes and later selects the
            // normal-distribution paths.
            if (degreesOfFreedom <= 0)
            {
                throw new ArgumentOutOfRangeException("degreesOfFreedom");
            }
            this.degreesOfFreedom = degreesOfFreedom;
            pdfFactor = 1 / Math.Sqrt(this.degreesOfFreedom)
                / Special.Beta(0.5 * this.degreesOfFreedom, 0.5);
            logPdfTerm = Math.Log(pdfFactor);
            this.delta = nonCentralityParameter;
        }

        /// <summary>
        /// Computes the distribution function of the noncentral Student t-distribution.
        /// </summary>
        /// <param name="x">The point where the distribution function should be evaluated.</param>
        public override double DistributionFunction(double x)
        {
            return ComputeDistributionFunction(degreesOfFreedom, delta, x, false);
        }

        /// <summary>
        /// Computes the survivor distribution function of the noncentral Student t-distribution.
        /// </summary>
        /// <param name="x">The point where the survivor distribution function should be evaluated.</param>
        public override double SurvivorDistributionFunction(double x)
        {
            return ComputeDistributionFunction(degreesOfFreedom, delta, x, true);
        }

        /// <summary>
        /// Returns a^(nu−1)·e^(−a)/Γ(nu), computed through logarithms so that large powers and
        /// gamma values do not overflow on their own.
        /// </summary>
        static double I0exp(double nu, double a)
        {
            return Math.Exp((nu - 1) * Math.Log(a) - a - Special.LogGamma(nu));
        }

        /// <summary>
        /// Returns the ratio Γ(nu)/Γ(nu+b) as the exponential of a difference of LogGamma values.
        /// </summary>
        static double I1exp(double nu, double b)
        {
            return Math.Exp(Special.LogGamma(nu) - Special.LogGamma(nu + b));
        }

        /// <summary>
        /// Density of the beta distribution with shape parameters a and b, evaluated at x.
        /// </summary>
        private static double PdfBetaPart(double a, double b, double x)
        {
            return Math.Pow(x, a - 1) * Math.Pow(1 - x, b - 1)
                / Special.Beta(a, b);
        }

        /// <summary>
        /// Adds to probability the series Σ q_j·beta density(j+1, ν/2) at x, where q_j =
        /// (a/√2)·e^(−del)·del^j/Γ(j+3/2). Summation starts at the largest weight, index n = ⌊a²/2⌋
        /// (at least 1), then runs down to 0 and afterwards up from n+1. For example, a = 3 gives
        /// del = 4.5 and n = 4.
        /// </summary>
        private static double OmegaNew(double nu, double a, double x, double xc, double probability)
        {
            int MaximumIterations = 1000;
            double ErrorTolerance = 1.4901161193847656e-08;

            double del = a * a / 2;
            int n = (int)del;
            if (n == 0) n = 1;
            // I0exp(n+1, del)·I1exp(n+1, 0.5) collapses to del^n·e^(−del)/Γ(n+1.5). Multiplying by
            // a/√2 then gives q_n.
            double factor = I0exp(n + 1, del) * I1exp(n + 1, 0.5) * a / 1.4142135623730950488016887242097;

            double pdfBetaPart;
            // xc equals 1 − x, and the beta density of (p, q) at x equals that of (q, p) at 1 − x,
            // so both branches give the same value.
            if (x < xc)
                pdfBetaPart = PdfBetaPart(n + 1, nu / 2, x);
            else
                pdfBetaPart = PdfBetaPart(nu / 2, n + 1, xc);

            double prevPoissonFactor = factor;
            double prevPdfBetaPart = pdfBetaPart;

            double sum = probability;

            if (factor == 0 || pdfBetaPart == 0)
                return probability;

            int i = 0;

            for (int j = n; j >= 0; j--)
            {
                double term = pdfBetaPart * factor;
                sum += term;
                // The j != n test keeps the first, largest term from ending the loop by itself.
                if ((Math.Abs(term / sum) < ErrorTolerance && j != n) || term == 0)
                    break;

                // q_(j−1) = q_j·(j+½)/del, since Γ(j+3/2) = (j+½)·Γ(j+½).
                factor *= ((double)j + 0.5f) / del;
                // The beta density of (j, ν/2) is the density of (j+1, ν/2) times j/((ν/2+j)·x).
                pdfBetaPart *= j / ((nu / 2 + j) * x);
                i++;
            }

            int m = n + 1;

            while (true)
            {
                // The upward pass restarts from the saved weight and density at index n and steps
                // them forward with the inverse ratios.
                prevPoissonFactor *= del / ((double)m + 0.5f);
                prevPdfBetaPart *= x * (nu / 2f + m) / m;

                double betaPart = prevPdfBetaPart;
                double term = prevPoissonFactor * betaPart;

                sum += term;

                if (Math.Abs(term / sum) < ErrorTolerance || term == 0)
                    break;

                i++;
                m++;
            }

            return sum;
        }

        private static double OmegaF(double nu, double a, double x, double xc, double probability)
        {
            int MaximumIterations = 1000;
            double ErrorTolerance = 1.4901161193847656e-08;

            double del = a * a / 2;
            int n = (int)del;
            if (n == 0) n = 1;
            double factor = I0exp(n + 1, del) * I1exp(n + 1, 0.5) * a / 1.4142135623730950488016887242097;

            if (factor == 0)
                return probability;

            double pdfBetaPart = PdfBetaPart(n + 1, nu / 2f, x);
            double betaPart = Special.RegularizedBeta(n + 1, nu / 2, x);
            // Scaling the density by xc/(ν/2+n) turns it into the gap between neighbouring
            // regularized beta values. Adding or subtracting it then moves I_x one index down or
            // up.
            pdfBetaPart *= xc / (nu / 2f + n);

            double prevPoissonFactor = factor;
            double prevBetaPart = betaPart;
            double prevPdfBetaPart = pdfBetaPart;

            double sum = probability;

            if (pdfBetaPart == 0 && betaPart == 0)
                return probability;

            int i = 0;
            double lastTerm = 0;

            for (int j = n; j >= 0; j--)
            {
                double term = betaPart * factor;
                sum += term;
                // A term ends the sum only when it is smaller than the one before and also below
                // the relative tolerance. lastTerm starts at 0, so the first term can never stop
                // the loop.
                if (Math.Abs(lastTerm) > Math.Abs(term) && Math.Abs(term / sum) < ErrorTolerance)
                    break;
                lastTerm = term;

                factor *= ((double)j + 0.5f) / del;
                // I_x(j, ν/2) = I_x(j+1, ν/2) + gap, so the regularized beta grows as the index
                // falls.
                betaPart += pdfBetaPart;
                pdfBetaPart *= j / (x * (nu / 2f + j - 1f));
                i++;
            }

            lastTerm = 0;
            int m = n + 1;

            while (true)
            {
                prevPoissonFactor *= del / ((double)m + 0.5f);
                prevPdfBetaPart *= x * (nu / 2f + m - 1f) / m;

                // On the upward pass the regularized beta shrinks by the gap at each step.
                prevBetaPart -= prevPdfBetaPart;
                double localBetaPart = prevPoissonFactor * prevBetaPart;
                sum += localBetaPart;

                if (Math.Abs(lastTerm) >= Math.Abs(localBetaPart))
                    if (Math.Abs(localBetaPart / sum) < ErrorTolerance)
                        break;
                lastTerm = localBetaPart;

                i++;
                m++;
            }

            return sum;
        }

        /// <summary>
        /// Upper-tail counterpart of OmegaF. It starts from the complement I_(1−x)(ν/2, n+1) = 1 −
        /// I_x(n+1, ν/2) and sums the upward and downward terms together in one loop. The downward
        /// half stops adding once k falls below 0.
        /// </summary>
        private static double OmegaComplement(double nu, double a, double x, double xc, double probability)
        {
            int MaximumIterations = 1000;
            double ErrorTolerance = 1.4901161193847656e-08;

            double del = a * a / 2;
            int n = (int)del;
            if (n == 0) n = 1;
            double factor;
            // The direct product e^(−del)·del^n/Γ(n+1.5) is used only while Gamma and Pow stay
            // within double range. Larger arguments go through the logarithmic I0exp/I1exp form.
            if (n < 171 && del < 709.7827128933840 && Math.Log(del) * n < 709.7827128933840)
            {
                factor = Math.Exp(-(double)del);
                factor *= Elementary.Pow(del, n);
                factor /= Special.Gamma(n + 1 + 0.5);
                factor *= a / 1.4142135623730950488016887242097;
            }
            else
            {
                factor = I0exp(n + 1, del) * I1exp(n + 1, 0.5) * a / 1.4142135623730950488016887242097;
            }

            if (factor == 0)
                return probability;

            double pdfBetaPart;
            double betaPart;
            if (n != 0)
            {
                pdfBetaPart = PdfBetaPart(n + 1, nu / 2f, x);
                betaPart = Special.RegularizedBeta(nu / 2, (double)n + 1, 1 - x);
                pdfBetaPart *= xc / (nu / 2f + n);
            }
            else
            {
                betaPart = Math.Pow(xc, nu / 2);
                pdfBetaPart = betaPart;
            }

            double prevPoissonFactor = factor;
            double prevBetaPart = betaPart;
            double prevPdfBetaPart = pdfBetaPart;

            double sum = probability;

            if (pdfBetaPart == 0 && betaPart == 0)
                return probability;

            int i = 0;
            double lastTerm = 0;

            int m = n + 1;
            int k = n;
            while (true)
            {
                prevPoissonFactor *= del / ((double)m + 0.5f);
                prevPdfBetaPart *= x * (nu / 2f + m - 1f) / m;
                // The complementary beta grows with the index, so the signs of these updates are
                // the reverse of those in OmegaF.
                prevBetaPart += prevPdfBetaPart;
                double localI = prevPoissonFactor * prevBetaPart;

                if (k >= 0)
                {
                    localI += betaPart * factor;
                    factor *= ((double)k + 0.5f) / del;
                    betaPart -= pdfBetaPart;
                    pdfBetaPart *= k / (x * (nu / 2f + k - 1f));
                }

                sum += localI;
                if (Math.Abs(lastTerm) > Math.Abs(localI) && Math.Abs(localI / sum) < ErrorTolerance)
                    break;
                lastTerm = localI;

                i++;
                m++;
                k--;
            }

            return sum;
        }

        /// <summary>
        /// Density at c for ν = a and δ = b.
        /// </summary>
        static double PdfImplementation(double a, double b, double c)
        {
            if (double.IsInfinity(a))
            {
                return NormalDistribution.Standard.ProbabilityDensityFunction(c - b);
            }

            // Reflection identity: f(−c; ν, δ) = f(c; ν, −δ). After this step c ≥ 0.
            if (c < 0)
            {
                c = -c;
                b = -b;
            }

            // Closed form at c = 0: Γ((ν+1)/2)/Γ(ν/2)·√(ν/π)·e^(−δ²/2)/2.
            if (c == 0)
            {
                return I1exp(a / 2 + 0.5, 0.5) * Math.Sqrt(a / Math.PI)
                    * Math.Exp(-b * b / 2) / 2;
            }

            // When |δ/(4ν)| is below double epsilon, the central t density is evaluated at c − δ.
            if (Math.Abs((double)b / (4 * a)) < 2.22044604925031308084726333619e-16)
                return new StudentTDistribution(a).ProbabilityDensityFunction(c - b);

            var x = c * c / (a + c * c);
            var xc = a / (a + c * c);
            var m = 0.5;
            var n = a / 2;
            var del = b * b;

            // Equals ν·c/(ν+c²)², which is half of dy/dc for y = c²/(ν+c²). For ν = 4 and c = 2
            // this gives y = 0.5 and a jacobian of 8/64 = 0.125.
            var jacobian = a * c / (a * a + 2 * a * c * c + c * c * c * c);

            double pdf = NonCentralBetaDistribution.BB(m, n, del, x);
            // Threshold of 500·epsilon times the first series. A total at or below it is set to
            // zero in the next step.
            var threshold = 2.22044604925031308084726333619e-16 * pdf * 500;

            pdf = OmegaNew(a, b, x, xc, pdf);
            if (pdf <= threshold)
                pdf = 0;

            pdf *= jacobian;

            return pdf;
        }

        /// <summary>
        /// Computes the value of the probability density function of the noncentral Student t-distribution.
        /// </summary>
        /// <param name="x">The value for which the probability density should be evaluated.</param>
        public override double ProbabilityDensityFunction(double x)
        {
            return PdfImplementation(degreesOfFreedom, delta, x);
        }

        /// <summary>
        /// Computes P(T ≤ x), or P(T &gt; x) when complement is set, for ν = a and δ = b.
        /// </summary>
        double ComputeDistributionFunction(double a, double b, double x, bool complement)
        {
            if (double.IsInfinity(a))
                return complement
                    ? NormalDistribution.Standard.SurvivorDistributionFunction(x - b)
                    : NormalDistribution.Standard.DistributionFunction(x - b);

            double hArg;
            // Uses F(x; ν, δ) = 1 − F(−x; ν, −δ). Negating both x and b and flipping complement
            // means only x ≥ 0 reaches the series code.
            if (x < 0)
            {
                x = -x;
                b = -b;
                complement = !complement;
            }

            if (Math.Abs((double)b / (4 * a)) < 2.22044604925031308084726333619e-16)
            {
                var result = new StudentTDistribution(a).DistributionFunction(x - b);
                if (complement)
                    return 1 - result;
                else
                    return result;
            }

            hArg = x * x / (a + x * x);
            var xc = a / (a + x * x);
            var del = b * b;
            var m = 0.5;
            var n = a / 2;
            var mean = m + n + del / 2;
            // Switch point near the mean of the noncentral beta variable. Below it the lower-tail
            // series is summed; otherwise the upper-tail series is summed.
            var xu = 1 - (n / mean) * (1 + del / (2 * mean * mean));

            double probability;

            if (hArg < xu)
            {
                if (hArg == 0)
                    probability = 0;
                else
                {
                    probability = NonCentralBetaDistribution.Z(m, n, del, hArg, xc, 0);
                    probability = OmegaF(a, b, hArg, xc, probability);
                    // The two beta series together carry half of the probability on x ≥ 0. Φ(−δ)
                    // adds the mass of T below zero.
                    probability /= 2;
                }
                probability += NormalDistribution.Standard.DistributionFunction(-b);
            }
            else
            {
                // This branch computes the opposite tail of the requested one, so the final flip
                // is reversed.
                complement = !complement;

                if (hArg == 0)
                    probability = NormalDistribution.Standard.SurvivorDistributionFunction(-b);
                else
                {
                    probability = NonCentralBetaDistribution.O(m, n, del, hArg, xc, true);
                    probability = OmegaComplement(a, b, hArg, xc, probability);
                    probability /= 2;
                }
            }

            if (complement)
                probability = 1 - probability;

            return probability;
        }

        /// <summary>
        /// Returns a string describing the distribution.
        /// </summary>
        public override string ToString()
        {
            // Gives, for example, "t(5,1.5)" for ν = 5 and δ = 1.5.
            return string.Format("t({0},{1})", degreesOfFreedom, delta);
        }

        /// <summary>
        /// Gets the statistic symbol to be used for quantities distributed according to the distribution.
        /// </summary>
        /// <value>This property shows the symbol <c>t</c>.</value>
        public override string StatisticSymbol
        {
            get
            {
                return "t";
            }
        }

        /// <summary>
        /// Gets the degrees of freedom.
        /// </summary>
        public double DegreesOfFreedom
        {
            get { return degreesOfFreedom; }
        }

        /// <summary>
        /// Gets the non-centrality parameter.
        /// </summary>
        public double NonCentralityParameter
        {
            get { return delta; }
        }

        /// <summary>
        /// Gets a value indicating whether the distribution is symmetric with respect to its mean.
        /// </summary>
        /// <value>This property returns <c>true</c> only when the noncentrality parameter is zero.</value>
        public override bool IsSymmetrical
        {
            get
            {
                return delta == 0;
            }
        }

        /// <summary>
        /// Gets the mean of the random variable.
        /// </summary>
        public override double Mean
        {
            get
            {
                if (double.IsInfinity(degreesOfFreedom)) return delta;
                // δ·√(ν/2)·Γ((ν−1)/2)/Γ(ν/2). For ν = 3 and δ = 1 this is about 1.2247·1.1284 ≈
                // 1.382.
                return delta * Math.Sqrt(degreesOfFreedom / 2)
                    * I1exp((degreesOfFreedom - 1) * 0.5, 0.5);
            }
        }

        /// <summary>
        /// Gets the variance of the random variable.
        /// </summary>
        public override double Variance
        {
            get
            {
                double v = degreesOfFreedom;
                // Infinite degrees of freedom give a normal distribution shifted by delta.
                if (double.IsInfinity(v)) return 1;
                // With δ = 0 this reduces to the central t variance. For ν = 4 that is 2.
                if (delta == 0) return v / (v - 2);
                return (delta * delta + 1) * v / (v - 2)
                    - Elementary.Pow(this.Mean, 2);
            }
        }

        /// <summary>
        /// Gets the skewness of the random variable.
        /// </summary>
        public override double Skewness
        {
            get
            {
                double v = degreesOfFreedom;
                if (double.IsInfinity(v)) return 0;
                double m1 = this.Mean;
                double deltasq = delta * delta;
                double variance = (deltasq + 1) * v / (v - 2) - m1 * m1;
                // Third central moment divided by variance^1.5. The (v − 3) factor in the divisor
                // means the formula holds only for ν > 3.
                double skewness = (-2 * variance + v * (deltasq + 2 * v - 3) / ((v - 3) * (v - 2)))
                    * m1 / (variance * Math.Sqrt(variance));
                return skewness;
            }
        }

        /// <summary>
        /// Gets the kurtosis of the random variable.
        /// </summary>
        public override double Kurtosis
        {
            get
            {
                double v = degreesOfFreedom;
                if (double.IsInfinity(v)) return 0;
                double m1 = this.Mean;
                double deltasq = delta * delta;
                double variance = (deltasq + 1) * v / (v - 2) - m1 * m1;
                // Fourth central moment over variance squared, less 3 (the excess); it needs ν > 4.
                double kurtosis = (-3 * variance + v * (deltasq * (v + 1) + 3 * (3 * v - 5)) / ((v - 3) * (v - 2)))
                    * (-m1 * m1) + v * v * (deltasq * deltasq + 6 * deltasq + 3) / ((v - 4) * (v - 2));
                // Dividing by the squared variance standardizes the fourth central moment before 3
                // is subtracted.
                kurtosis /= variance * variance;
                return kurtosis - 3;
            }
        }
    }
}
