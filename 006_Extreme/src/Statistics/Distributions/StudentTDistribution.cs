using System;
using Extreme.Mathematics;

namespace Extreme.Statistics.Distributions
{
    using Random = System.Random;
    /// <summary>
    /// Represents a student <i>t</i> distribution.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The student <i>t</i> distribution is the poster child for unimodal,
    /// symmetrical continuous distributions (without discontinuity). If <i>Z</i>
    /// follows the standard normal distribution and <i>V</i> is a random variable
    /// with a chi-square distribution with <i>ν</i> degrees of freedom, independent
    /// of <i>Z</i>, then
    /// </para>
    /// <img src="images/Diagrams/StudentT_Def.png" alt="X=Z/sqrt(V/v)" />
    /// <para>
    /// has a student <i>t</i> distribution with ν degrees of freedom. It will
    /// be useful to note that as <i>ν</i> - &#8734;, the Student-<i>t</i>
    /// distribution converges to the normal distribution. It is generally
    /// the case that for <i>ν</i> > 30, distributions derived from the
    /// student <i>t</i> distribution become very similar to distributions
    /// derived from the normal distribution.
    /// </para>
    /// <para>
    /// The student <i>t</i> distribution appears frequently in connection
    /// with normally distributed samples, including definitions of
    /// confidence and credibility bounds for the mean of such a sample.
    /// </para>
    /// </remarks>
    /// <example>
    /// <para>
    /// The following code plots the probability density function of the student
    /// <i>t</i> distribution for 1, 5 and 10 degrees of freedom, and for a standard
    /// normal distribution:
    /// </para>
    /// <code language="CS" source="Numerics/Numerics_Statistics/Distributions/StudentTDistributionExamples.cs" />
    /// <behaviors SelectionRange="9, 1" />
    /// </example>
    /// <example>
    /// <para>
    /// The following code plots the probability density function of the student
    /// <i>t</i> distribution for 1, 5 and 10 degrees of freedom, and for a standard
    /// normal distribution:
    /// </para>
    /// <code language="CS" source="Numerics/Numerics_Statistics/Distributions/StudentTDistributionExamples.cs" />
    /// <behaviors SelectionRange="9, 1" />
    /// </example>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("Degrees of freedom={DegreesOfFreedom}")]
    public class StudentTDistribution : ContinuousDistribution
    {
        private readonly double degreesOfFreedom;
        private readonly double pdfFactor;
        private readonly double logPdfTerm;

        /// <summary>
        /// Initializes a new instance of the <see cref="StudentTDistribution"/> class.
        /// </summary>
        /// <param name="degreesOfFreedom">The degrees of freedom of the student <i>t</i> distribution.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="degreesOfFreedom"/> is zero or negative.
        /// </exception>
        public StudentTDistribution(double degreesOfFreedom)
        {
            #region Preconditions

            if (degreesOfFreedom <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(degreesOfFreedom));
            }

            #endregion // Preconditions

            this.degreesOfFreedom = degreesOfFreedom;
            // The normalizing constant of the density is 1/(√ν·B(ν/2, 1/2)). Example: ν = 1 gives
            // 1/π, the Cauchy density at 0.
            this.pdfFactor = 1 / Math.Sqrt(this.degreesOfFreedom) / Special.Beta(0.5 * this.degreesOfFreedom, 0.5);
            // The log of the constant is cached for LogProbabilityDensityFunction.
            this.logPdfTerm = Math.Log(this.pdfFactor);
        }

        #region Methods

        #region Sampling

        /// <summary>
        /// Draws a sample from the specified student <i>t</i> distribution.
        /// </summary>
        /// <param name="random">The random number generator to use to draw the sample.</param>
        /// <param name="degreesOfFreedom">The degrees of freedom of the student <i>t</i> distribution.</param>
        /// <returns>
        /// A sample from the student <i>t</i> distribution.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="random"/> is <see langword="null"/>.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="degreesOfFreedom"/> is zero or negative.
        /// </exception>
        /// <example>
        /// <para>
        /// The following code plots the probability density function of the student
        /// <i>t</i> distribution for 1, 5 and 10 degrees of freedom, and for a standard
        /// normal distribution:
        /// </para>
        /// <code language="CS" source="Numerics/Numerics_Statistics/Distributions/StudentTDistributionExamples.cs" />
        /// <behaviors SelectionRange="9, 1" />
        /// </example>
        public static double Sample(Random random, double degreesOfFreedom)
        {
            #region Preconditions

            CF.O(random, nameof(random));

            if (degreesOfFreedom <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(degreesOfFreedom));
            }

            #endregion // Preconditions

            // This uses inverse-CDF sampling. The instance Sample uses a polar method instead.
            return InverseDistributionFunction(random.NextDouble(), degreesOfFreedom);
        }

        #endregion

        #region Others

        /// <summary>
        /// Gets the value of the distribution function at the specified point for the 
        /// student <i>t</i> distribution with the specified degrees of freedom.
        /// </summary>
        /// <param name="x">The value at which to compute the distribution function.</param>
        /// <param name="degreesOfFreedom">The degrees of freedom of the student <i>t</i> distribution.</param>
        /// <returns>
        /// The value of the distribution function at the specified point for the 
        /// student <i>t</i> distribution with the specified degrees of freedom.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="degreesOfFreedom"/> is zero or negative.
        /// </exception>
        public static double DistributionFunction(double x, int degreesOfFreedom)
        {
            #region Preconditions

            if (degreesOfFreedom <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(degreesOfFreedom));
            }

            #endregion // Preconditions

            // I_{ν/(ν+x²)}(ν/2, 1/2) is the two-sided tail P(|T| > |x|). Half of it is the lower
            // tail, and symmetry gives the upper side. Example: x = 0 makes the ratio 1, so F =
            // 0.5.
            if (x < 0)
                return 0.5 * Special.RegularizedBeta(0.5 * degreesOfFreedom, 0.5, degreesOfFreedom / (degreesOfFreedom + x * x));
            else
                return 1 - 0.5 * Special.RegularizedBeta(0.5 * degreesOfFreedom, 0.5, degreesOfFreedom / (degreesOfFreedom + x * x));
        }

        // Based on the paper "Algorithm 396: Student's t-Quantiles".
        private static double GetX(double degreesOfFreedom, double probability)
        {
            // When ν is effectively infinite, the t quantile equals the normal quantile, and
            // -√2·erfc⁻¹(2p) is Φ⁻¹(p).
            if (degreesOfFreedom > 1e20)
            {
                return -Special.InverseErfc(2 * probability) * Math.Sqrt(2);
            }

            double bigZ;

            // This method expects a lower-tail probability and returns a non-positive quantile.
            // 2·probability acts as the two-sided tail.
            double P = 1 / (degreesOfFreedom - 0.5);
            double P2 = 48.0 / (P * P);

            double B = ((20700 * P / P2 - 98.0) * P - 16.0) * P + 96.36000061035156;
            double C = (94.5 / (P2 + B) - 3.0) / P2 + 1.0;
            double D = C * Math.Sqrt(P * Math.PI / 2.0) * degreesOfFreedom;

            double E = Math.Pow(2 * probability * D, 2.0 / degreesOfFreedom);

            // For larger E, the quantile starts from the normal quantile and is corrected by an
            // expansion in 1/ν.
            if (E > 0.05 + P)
            {
                var x = -Special.InverseErfc(2 * probability) * Math.Sqrt(2);

                bigZ = x;
                E = bigZ * bigZ;
                if (degreesOfFreedom < 5.0)
                    B = B + 0.3 * (degreesOfFreedom - 4.5) * (bigZ + 0.6);
                B = B + (((0.05 * D * bigZ - 5.0) * bigZ - 7.0) * bigZ - 2.0) * bigZ + P2;
                E = (((((0.4 * E + 6.3) * E + 36.0) * E + 94.5) / B - E - 3.0) / P2 + 1.0) * bigZ;
                // ExpMinus1 keeps accuracy when P·E² is small, where exp(x) - 1 would cancel.
                E = Elementary.ExpMinus1(P * E * E);
            }
            else
                E = ((1 / (((degreesOfFreedom + 6.0) / (degreesOfFreedom * E) - 0.08900000154972076 * D - 0.8220000267028809) * (degreesOfFreedom + 2.0) * 3.0) + 0.5 / (degreesOfFreedom + 4.0)) * E - 1.0) * (degreesOfFreedom + 1) / (degreesOfFreedom + 2.0) + 1.0 / E;

            // E approximates t²/ν at this point, so the result is minus the square root of ν·E.
            return -Math.Sqrt(degreesOfFreedom * E);
        }

        // Series expansion for probabilities far in the lower tail.
        private static double LowerTailExpansion(double degreesOfFreedom, double probability)
        {
            double n = degreesOfFreedom;
            // The scaled value is p·√(νπ)·Γ(ν/2)/Γ((ν+1)/2). The gamma ratio is taken through
            // LogGamma so that large ν does not overflow.
            double scaled = Math.Exp(Special.LogGamma(n / 2) - Special.LogGamma(n / 2 + 0.5)) * Math.Sqrt(n * Math.PI) * probability;

            double d2 = n + 2;
            double d4 = n + 4;
            double d6 = n + 6;
            double c1 = -(n + 1) / (2 * d2);
            d2 *= n + 2;
            double c2 = -n * (n + 1) * (n + 3) / (8 * d2 * d4);
            d2 *= n + 2;
            double c3 = -n * (n + 1) * (n + 5) * ((3 * n + 7) * n - 2) / (48 * d2 * d4 * d6);
            d2 *= n + 2;
            d4 *= n + 4;
            double c4 = -n * (n + 1) * (n + 7) * (((((15 * n + 154) * n + 465) * n + 286) * n - 336) * n + 64) / (384 * d2 * d4 * d6 * (n + 8));
            d2 *= n + 2;
            double c5 = -n * (n + 1) * (n + 3) * (n + 9) * ((((((35 * n + 452) * n + 1573) * n + 600) * n - 2020) * n + 928) * n - 128) / (1280 * d2 * d4 * d6 * (n + 8) * (n + 10));
            d2 *= n + 2;
            d4 *= n + 4;
            d6 *= n + 6;
            double c6 = -n * (n + 1) * (n + 11) * (((((((((((945 * n + 31506) * n + 425858) * n + 2980236) * n + 11266745) * n + 20675018) * n + 7747124) * n - 22574632) * n - 8565600) * n + 18108416) * n - 7099392) * n + 884736) / (46080 * d2 * d4 * d6 * (n + 8) * (n + 10) * (n + 12));

            double sqrtN = Math.Sqrt(n);
            // In the far lower tail, F(t) behaves like a power of |t|^-ν. Solving for t gives the
            // leading term -√ν/u, and the polynomial in u² refines it.
            double u = Math.Pow(sqrtN * scaled, 1 / n);
            double u2 = u * u;
            return -((1 + u2 * (c1 + u2 * (c2 + u2 * (c3 + u2 * (c4 + u2 * (c5 + u2 * c6)))))) * sqrtN / u);
        }

        // Series expansion for probabilities near the median.
        private static double CentralExpansion(double degreesOfFreedom, double probability)
        {
            double n = degreesOfFreedom;
            // Dividing p - 0.5 by f(0) = Γ((ν+1)/2)/(√(νπ)Γ(ν/2)) gives the first-order quantile
            // near the median. The series in w² adds higher-order terms.
            double w = Math.Exp(Special.LogGamma(n / 2) - Special.LogGamma(n / 2 + 0.5)) * Math.Sqrt(n * Math.PI) * (probability - 0.5);
            double c = 1 / n;

            // The coefficients are polynomials in 1/ν. Example: c1 = (1 + 1/ν)/6.
            double c1 = 0.16666666666666666 + 0.16666666666666666 * c;
            double c2 = (0.008333333333333333 * c + 0.06666666666666667) * c + 0.058333333333333334;
            double c3 = ((0.0001984126984126984 * c + 0.0017857142857142857) * c + 0.026785714285714284) * c + 0.0251984126984127;
            double c4 = (((2.7557319223985893e-06 * c + 0.0003747795414462081) * c - 0.0011078042328042327) * c + 0.010559964726631394) * c + 0.012039792768959435;
            double c5 = ((((2.505210838544172e-08 * c - 6.270542728876062e-05) * c + 0.0005945867404200738) * c - 0.0016095979637646305) * c + 0.00610392115600449) * c + 0.003837005972422639;
            double c6 = (((((1.6059043836821613e-10 * c + 1.54012654012654e-05) * c - 0.00016376804137220805) * c + 0.0006908420797309686) * c - 0.0012579159844784845) * c + 0.0010898206731540065) * c + 0.0032177478835464946;
            double c7 = ((((((7.647163731819816e-13 * c - 3.9851014346715405e-06) * c + 4.9255746366361444e-05) * c - 0.000249472580470431) * c + 0.0006451304695145635) * c - 0.0007624513544032393) * c + 3.353097688001788e-05) * c + 0.001743826229834001;
            double c8 = (((((((2.8114572543455206e-15 * c + 1.0914179173496788e-06) * c - 1.5303004486655377e-05) * c + 9.086710793521991e-05) * c - 0.00029133414466938067) * c + 0.0005140660578834113) * c - 0.00036307660358786886) * c - 0.0003110108632631878) * c + 0.0009647274732138864;
            double c9 = ((((((((8.22063524662433e-18 * c - 3.123956959982987e-07) * c + 4.890304529197534e-06) * c - 3.3202652391372056e-05) * c + 0.00012645437628698076) * c - 0.00028690924218514614) * c + 0.00035764655430568635) * c - 0.00010230378073700413) * c - 0.0003694266780000966) * c + 0.0005422926281312969;

            double w2 = w * w;
            return w * (1 + w2 * (c1 + w2 * (c2 + w2 * (c3 + w2 * (c4 + w2 * (c5 + w2 * (c6 + w2 * (c7 + w2 * (c8 + w2 * c9)))))))));
        }

        private static double Quantile(double degreesOfFreedom, double probability, double complement)
        {
            bool negate = false;
            double result = 0;

            // The larger tail is folded onto the smaller one, so the code below works with
            // probability ≤ 0.5 and a non-positive quantile, then flips the sign at the end.
            if (probability > complement)
            {
                double temp = probability;
                probability = complement;
                complement = temp;
                negate = true;
            }

            bool solved = false;
            // Closed forms exist only for certain small integer ν. Any other integer below 20
            // falls through to the approximations.
            if (degreesOfFreedom == Math.Floor(degreesOfFreedom) && degreesOfFreedom < 20)
            {
                const double tolerance = 3.666852862501032e-11;
                solved = true;
                switch ((int)degreesOfFreedom)
                {
                    case 1:
                        if (probability == 0.5)
                            result = 0;
                        else
                            result = -Math.Cos(Math.PI * probability) / Math.Sin(Math.PI * probability);
                        break;
                    case 2:
                        result = (2 * probability - 1) / Math.Sqrt(2 * probability * complement);
                        break;
                    case 4:
                        {
                            // After the fold, probability ≤ 0.5, so the sign test picks the
                            // negative root unless p = 0.5. In that case root is 1 and the value
                            // is 0.
                            double root = Math.Sqrt(4 * probability * complement);
                            double value = Math.Sqrt(4 * Math.Cos(Math.Acos(root) / 3) / root - 4);
                            result = probability - 0.5 < 0 ? -value : value;
                            break;
                        }
                    case 6:
                        {
                            // For extremely small p, the cube root and the iteration below lose
                            // accuracy, so the general approximation is used.
                            if (probability < 1e-150)
                                return (negate ? -1 : 1) * GetX(degreesOfFreedom, probability);

                            double a = 4 * (probability - probability * probability);
                            double cubeRoot = Math.Pow(a, 1.0 / 3.0);
                            double s = 6 * (1 + 0.8549879733383485 * (1 / cubeRoot - 1));
                            double previous;
                            do
                            {
                                double s2 = s * s;
                                double s4 = s2 * s2;
                                double s5 = s * s4;
                                previous = s;
                                // This iteration refines s, which converges to ν + t² for ν = 6.
                                // It stops once the relative change falls below the tolerance.
                                s = 2 * (8 * a * s5 - 270 * s2 + 2187) / (5 * (4 * a * s4 - 216 * s - 243));
                            }
                            while (Math.Abs((s - previous) / s) > tolerance);

                            // Subtracting ν recovers t² from s.
                            s = Math.Sqrt(s - degreesOfFreedom);
                            result = probability - 0.5 < 0 ? -s : s;
                            break;
                        }
                    default:
                        solved = false;
                        break;
                }
            }

            if (!solved)
            {
                // Degrees of freedom too large for an int fall back to the normal quantile.
                if (degreesOfFreedom > int.MaxValue)
                {
                    result = -Special.InverseErfc(2 * probability) * Math.Sqrt(2);
                }
                else if (degreesOfFreedom < 3)
                {
                    // For ν < 3 the split between the central and tail series moves linearly with
                    // ν. Example: ν = 2.5 gives a threshold of about 0.214.
                    double threshold = 0.2741999924182892 - degreesOfFreedom * 0.024214299395680428;
                    if (probability > threshold)
                        result = CentralExpansion(degreesOfFreedom, probability);
                    else
                        result = LowerTailExpansion(degreesOfFreedom, probability);
                }
                else
                {
                    // For ν ≥ 3 the tail series is used only below 2^trunc(-ν/0.654). Example: ν =
                    // 10 gives 2^-15, about 3.05e-5.
                    double threshold = Elementary.Pow(2.0, (int)(degreesOfFreedom / -0.654));
                    if (probability > threshold)
                        result = GetX(degreesOfFreedom, probability);
                    else
                        result = LowerTailExpansion(degreesOfFreedom, probability);
                }
            }

            return negate ? -result : result;
        }

        /// <summary>
        /// Gets the inverse of the distribution function for the Student t distribution with the 
        /// specified number of degrees of freedom.
        /// </summary>
        /// <param name="probability">A probability.</param>
        /// <param name="degreesOfFreedom">The degrees of freedom of the student <i>t</i> distribution.</param>
        /// <returns>
        /// The inverse of the distribution function corresponding to the given probability for
        /// the Student t distribution with the given degrees of freedom.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="probability"/> is less than zero.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="probability"/> is greater than one.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="degreesOfFreedom"/> is zero or negative.
        /// </exception>
        /// <remarks>
        /// <para>
        /// Closed forms are used for small integer degrees of freedom. Otherwise, series expansions
        /// and the approximation from "Algorithm 396: Student's t-Quantiles" are used.
        /// </para>
        /// </remarks>
        /// <reference>
        /// <entry choose="all" />
        /// </reference>
        public static double InverseDistributionFunction(double probability, double degreesOfFreedom)
        {
            #region Preconditions

            if (probability < 0 || probability > 1)
                throw new ArgumentOutOfRangeException(nameof(probability));

            if (degreesOfFreedom <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(degreesOfFreedom));
            }

            if (probability < 0 || probability > 1)
                throw new ArgumentOutOfRangeException(nameof(probability));

            #endregion // Preconditions

            // The endpoints map to the infinite limits of the support, and the median maps exactly
            // to 0.
            if (probability == 0)
            {
                return double.NegativeInfinity;
            }
            if (probability == 1)
            {
                return double.PositiveInfinity;
            }
            
            if (probability == 0.5)
            {
                return 0;
            }

            double p = probability - 0.5;

            if (degreesOfFreedom == 1)
            {
                // Example: p = 0.75 gives tan(π/4) = 1.
                return Math.Tan(Math.PI * p);
            }

            if (degreesOfFreedom == 2)
            {
                // Example: p = 0.75 gives 2√2·0.25/√0.75, about 0.8165.
                return 2 * Math.Sqrt(2) * p / Math.Sqrt(1 - 4 * p * p);
            }

            if (degreesOfFreedom == 4)
            {
                double root = Math.Sqrt(1 - 4 * p * p);
                return 2 * Math.Sign(p) * Math.Sqrt(Math.Cos(Math.Acos(root) / 3) / root - 1);
            }

            // The complement is passed separately so that Quantile can fold to the smaller tail.
            return Quantile(degreesOfFreedom, probability, 1 - probability);
        }
        #endregion

        /// <summary>
        /// Gets the symmetric confidence interval around the given mean for the given confidence level, 
        /// assuming a student <i>t</i> distribution.
        /// </summary>
        /// <param name="mean">The mean of the sample to derive the confidence interval from.</param>
        /// <param name="varianceOfMean">The variance of the mean.</param>
        /// <param name="confidenceLevel">The level of confidence required.</param>
        /// <param name="degreesOfFreedom">The degrees of freedom of the student <i>t</i> distribution.</param>
        /// <returns>
        /// An array of <see cref="Double"/> values representing the lower and upper level of the confidence interval,
        /// respectively.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="confidenceLevel"/> is less than zero.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="confidenceLevel"/> is greater than one.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="varianceOfMean"/> is zero or negative.
        /// </exception>
        /// <remarks>
        /// <para>
        /// The confidence interval for the true mean of a distribution is defined to be the
        /// interval within which a sample mean has to lie with the probability defined by the
        /// confidence level. The confidence interval is computed as follows:
        /// </para>
        /// <code language="none">
        ///   I = [x - a, x + a], where a = s * F^-1((1 + p)/2)
        /// </code>
        /// <para>
        /// where <b>I</b> is the confidence interval, <b>x</b> is the mean, <i><b>p</b></i> is the confidence level,
        /// <b>s</b> is the standard deviation of the mean and <i><b>F</b>^-1</i> is the inverse distribution
        /// function of the student <i>t</i> distribution.
        /// </para>
        /// </remarks>
        public static Interval GetConfidenceInterval(double mean, double varianceOfMean, double confidenceLevel,
                                                                double degreesOfFreedom)
        {
            #region Preconditions

            if (varianceOfMean <= 0)
                throw new ArgumentOutOfRangeException(nameof(varianceOfMean));

            if (confidenceLevel < 0 || confidenceLevel > 1)
                throw new ArgumentOutOfRangeException(nameof(confidenceLevel));

            #endregion // Preconditions

            // The two-sided level is turned into the upper quantile. Example: a 0.95 level gives
            // 0.975. A level of 1 makes the half-width infinite.
            double newVariance = varianceOfMean * InverseDistributionFunction((1 + confidenceLevel) / 2, degreesOfFreedom);

            return new Interval(mean - newVariance, mean + newVariance);
        }

        /// <summary>
        /// Returns the probability that a random variable takes values less than or equal to
        /// the given value.
        /// </summary>
        /// <param name="x">
        /// A value corresponding to one of this distribution's random variables.
        /// </param>
        /// <returns>
        /// The probability <i>ƒ</i>(<i>x</i>).
        /// </returns>
        /// <example>
        /// <para>
        /// The following code computes for each of the student <i>t</i> distributios
        /// with 1, 5 and 10 degrees of freedom, and for a standard normal distribution, the
        /// value of the cumulative distribution function at -0.5 and 0.5:
        /// </para>
        /// <code language="C#" source="Numerics/Numerics_Statistics/Distributions/StudentTDistributionExamples.cs" region="Distribution Function" />
        /// <code language="VB" source="Numerics/Numerics_Statistics/Distributions/StudentTDistributionExamples.vb" region="Distribution Function" />
        /// <code language="C++/CLI" source="Numerics/Numerics_Statistics/Distributions/StudentTDistributionExamples.cpp" region="Distribution Function" />
        /// <code language="F#" source="Numerics/Numerics_Statistics/Distributions/StudentTDistributionExamples.fs" region="Distribution Function" />
        /// <behaviors SelectionRange="9, 1" />
        /// </example>
        public override double DistributionFunction(double x)
        {
            // When ν·ε ≥ 1 (ν at least about 4.5e15), the t distribution is numerically
            // indistinguishable from the normal distribution, so the normal CDF is used.
            if (Math.Abs(degreesOfFreedom) * 2.220446049250313e-16 >= 1)
            {
                return NormalDistribution.Standard.DistributionFunction(x);
            }

            if (x < 0)
                return 0.5 * Special.RegularizedBeta(0.5 * degreesOfFreedom, 0.5, degreesOfFreedom / (degreesOfFreedom + x * x));
            else
                return 1 - 0.5 * Special.RegularizedBeta(0.5 * degreesOfFreedom, 0.5, degreesOfFreedom / (degreesOfFreedom + x * x));
        }
        
        /// <summary>
        /// Gets the value at <paramref name="x"/> of the probability density function, <i>ƒ</i>, of the distribution.
        /// </summary>
        /// <param name="x">
        /// A value corresponding to one of this distribution's random variables.
        /// </param>
        /// <returns>
        /// The value <i>ƒ</i>(<i>x</i>) of the distribution's probability density function.
        /// </returns>
        /// <example>
        /// <para>
        /// The following code plots the probability density function of the student
        /// <i>t</i> distribution for 1, 5 and 10 degrees of freedom, and for a standard
        /// normal distribution:
        /// </para>
        /// <code language="CS" source="Numerics/Numerics_Statistics/Distributions/StudentTDistributionExamples.cs" />
        /// <behaviors SelectionRange="9, 1" />
        /// </example>
        public override double ProbabilityDensityFunction(double x)
        {
            // The density is pdfFactor·(1 + x²/ν)^(-(ν+1)/2), which is symmetric in x.
            return pdfFactor * Math.Pow(1 + x * x / degreesOfFreedom, -0.5 * (degreesOfFreedom + 1));
        }

        /// <summary>
        /// Gets the natural logarithm of the probability density function at the specified point.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns></returns>
        /// <remarks>
        /// <para>
        /// Supplying the logarithm of the probability density as an intermediate result can be necessary in
        /// order to compute values near zero, which have to be represented by a small denormalized
        /// number (or zero) by the floating-point format and may therefore suffer from a loss of accuracy.
        /// </para>
        /// </remarks>
        public override double LogProbabilityDensityFunction(double x)
        {
            // Log1PlusX keeps accuracy when x²/ν is tiny, where log(1 + y) would round.
            return logPdfTerm - 0.5 * (degreesOfFreedom + 1)
                * Elementary.Log1PlusX(x * x / degreesOfFreedom);
        }

        /// <summary>
        /// Returns the value of the inverse distribution function corresponding to the given probability.
        /// </summary>
        /// <param name="probability">
        /// A probability, first element of the probability distribution for a random variable.
        /// </param>
        /// <returns>
        /// The value <i>F</i><sup>-1</sup>(<i>p</i>) of the inverse of this distribution's
        /// cumulative distribution function, evaluated at the given probability <i>p</i>.
        /// </returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="probability"/> is less than zero.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="probability"/> is greater than one.
        /// </exception>
        /// <example>
        /// <para>
        /// The following code computes for several probabilities the value of the
        /// inverse distribution function of the student <i>t</i> distribution
        /// with 5 degrees of freedom:
        /// </para>
        /// <code language="CS" source="Numerics/Numerics_Statistics/Distributions/StudentTDistributionExamples.cs" region="Inverse Distribution Function" />
        /// <para>Output:</para>
        /// <code language="RES" source="Numerics/Numerics_Statistics/Distributions/StudentTDistributionExamples.cs" region="Inverse Distribution Function" />
        /// <behaviors SelectionRange="9, 1" />
        /// </example>
        public override double InverseDistributionFunction(double probability)
        {
            return InverseDistributionFunction(probability, degreesOfFreedom);
        }

        /// <summary>
        /// Returns the moment function of the distribution, which is equal to the
        /// general moment for finite values and equal to one less the distribution
        /// function.
        /// </summary>
        /// <param name="order">
        /// A non-negative value equal to the order of the moment function to calculate.
        /// </param>
        /// <param name="x">
        /// A value corresponding to one of this distribution's random variables.
        /// </param>
        /// <returns>
        /// The value <i>M</i><sub><i>ƒ</i></sub>(<i>x</i>) of the distribution's moment
        /// function of the given order, evaluated at the given point.
        /// </returns>
        /// <remarks>
        /// <para>
        /// For a distribution function <i>F</i>, the order-<i>ƒ</i> moment function
        /// <i>M</i>(<i>x</i>) is defined by
        /// </para>
        /// <img src="images/moment_function.png" alt="Moment function for order k" />
        /// </remarks>
        public override double MomentFunction(int order, double x)
        {
            CF.O(order, 0, nameof(order));
            
            if (order == 0)
                return DistributionFunction(x) - 0.5;

            double n = degreesOfFreedom;

            switch (order)
            {
                case 1:
                    // The antiderivative of x·f(x) is -(ν + x²)/(ν - 1)·f(x). Writing 1 - ν as the
                    // denominator carries the minus sign.
                    return (n + x * x) / (1 - degreesOfFreedom) * ProbabilityDensityFunction(x);
                case 3:
                    return -(n + x * x) * (2 * n + (n - 1) * x * x) / (n - 1) / (n - 3) * ProbabilityDensityFunction(x);
            }

            // Orders without a closed form here, including 2, use the base-class computation.
            return base.MomentFunction(order, x);
        }
        
        /// <summary>
        /// Draws a sample from the current distribution.
        /// </summary>
        /// <param name="random">
        /// The random number generator to use to generate the uniformly distributed random
        /// variate used to draw the sample.
        /// </param>
        /// <returns>
        /// A sample from the distribution.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="random"/> is <see langword="null"/>.
        /// </exception>
        /// <example>
        /// <para>
        /// The following code plots the probability density function of the student
        /// <i>t</i> distribution for 1, 5 and 10 degrees of freedom, and for a standard
        /// normal distribution:
        /// </para>
        /// <code language="CS" source="Numerics/Numerics_Statistics/Distributions/StudentTDistributionExamples.cs" />
        /// <behaviors SelectionRange="9, 1" />
        /// </example>
        public override double Sample(Random random)
        {
            #region Preconditions

            CF.O(random, nameof(random));

            #endregion // Preconditions

            double x1, x2, ds;

            // This is the polar method: a point is drawn uniformly in the square and redrawn until
            // it lies in the unit disk.
            do
            {
                x1 = 2 * random.NextDouble() - 1;
                x2 = 2 * random.NextDouble() - 1;
                ds = (x1 * x1) + (x2 * x2);
            }
            while (ds > 1);

            // With ds the squared radius, x1·√(ν(ds^(-2/ν) - 1)/ds) is t-distributed with ν
            // degrees of freedom.
            return (x1 * Math.Sqrt(degreesOfFreedom * (Math.Exp(-2 * (Math.Log(ds) / (degreesOfFreedom))) - 1) / ds));
        }

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current
        /// <see cref="StudentTDistribution"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current
        /// <see cref="StudentTDistribution"/>.
        /// </returns>
        public override string ToString()
        {
            return string.Format("t({0})", degreesOfFreedom);
        }

        #endregion // Methods

        #region Properties

        /// <summary>
        /// Gets <see cref="ContinuousDistribution.StatisticSymbol"/>, the symbol for the statistic for
        /// the StudentTDistribution.
        /// </summary>
        /// <value>
        /// The symbol for the statistic for the student t distribution.
        /// </value>
        public override string StatisticSymbol => "t";

        /// <summary>
        /// Gets <see cref="DegreesOfFreedom"/>, the degrees of freedom of the student <i>t</i> distribution.
        /// </summary>
        /// <value>
        /// The degrees of freedom of the student <i>t</i> distribution as a floating-point number.
        /// </value>
        public double DegreesOfFreedom => this.degreesOfFreedom;

        /// <summary>
        /// Gets a value indicating whether the distribution is symmetrical.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if the distribution is symmetrical; otherwise, <see langword="false"/>.
        /// </value>
        /// <remarks>
        /// <para>
        /// Represents the symmetry property of the distribution.
        /// A distribution is symmetrical when <i>f</i>(<paramref name="mode"/> - x) =
        /// <i>f</i>(<paramref name="mode"/> + x).
        /// </para>
        /// <para>
        /// For most distributions, symmetry is a property that is only
        /// satisfied for a certain set of parameters.
        /// </para>
        /// </remarks>
        public override bool IsSymmetrical => true;

        /// <summary>
        /// Gets <see cref="ContinuousDistribution.Mean"/>, the expected value of the distribution.
        /// </summary>
        /// <value>
        /// The expected value of the distribution.
        /// </value>
        public override double Mean => 0.0;

        /// <summary>
        /// Gets <see cref="ContinuousDistribution.Variance"/>, the variance of the distribution.
        /// </summary>
        /// <value>
        /// The variance of the distribution.
        /// </value>
        public override double Variance => degreesOfFreedom > 2 ? degreesOfFreedom / (degreesOfFreedom - 2)
            : degreesOfFreedom > 1 ? double.PositiveInfinity : double.NaN;

        /// <summary>
        /// Gets <see cref="ContinuousDistribution.Skewness"/>, the skewness of the distribution.
        /// </summary>
        /// <value>
        /// The skewness of the distribution.
        /// </value>
        public override double Skewness => 0;

        /// <summary>
        /// Gets <see cref="ContinuousDistribution.Kurtosis"/>, the kurtosis of the distribution.
        /// </summary>
        /// <value>
        /// The kurtosis of the distribution.
        /// </value>
        public override double Kurtosis => 6 / (degreesOfFreedom - 4);

        #endregion // Properties
    }
}
