using Extreme.Mathematics.Curves;
using System;
using System.Diagnostics;

namespace Extreme.Mathematics.SpecialFunctions
{
    /// <summary>
    /// Contains functions related to the Gamma function.
    /// </summary>
    public static class GammaFunctions
    {
        static bool verified = License.Verify();

        #region Constants

        // Lanczos approximation constants
        const double lanczosG = 3.6998328;
        const double lanczosGLarge = 5.5407;
        readonly static double[] lanczosCoefficients = new double[]
        {
            2.5066282746363426, 43.876640844001564, -29.44148811996125,
            2.617298932416928, -0.000840299612359108, 0.0004271589983418197,
            -0.00023054552812795247, 8.404059445304469e-05, -1.4981925182237168e-05
        };
        readonly static double[] lanczosCoefficientsLarge = new double[]
        {
            2.5066282746313515, 347.0512559339585, -461.8900687894484,
            168.6410006512209, -15.57186206508017, 0.14115928520728782,
            1.2869686141588626e-05, -3.234973835490673e-06
        };

        // Values of the digamma function at the first integers
        static double[] psiValues = new double[]
        {
            double.PositiveInfinity, -0.5772156649015329, 0.42278433509846713, 0.9227843350984671,
            1.2561176684318005, 1.5061176684318005, 1.7061176684318005, 1.8727843350984672,
            2.01564147795561, 2.14064147795561, 2.251752589066721, 2.351752589066721,
            2.442661679975812, 2.5259950133091453, 2.6029180902322224, 2.6743466616607936,
            2.7410133283274605, 2.8035133283274605, 2.862336857739225, 2.9178924132947808,
            2.970523992242149, 3.020523992242149, 3.0681430398611966, 3.113597585315742,
            3.1570758461853075, 3.198742512851974, 3.238742512851974, 3.2772040513135123,
            3.3142410883505495, 3.349955374064835, 3.384438132685525, 3.4177714660188583,
            3.4500295305349873, 3.4812795305349873, 3.5115825608380176, 3.5409943255439,
            3.5695657541153283, 3.5973435318931064, 3.624370558920133, 3.6506863483938177,
            3.676327374034843, 3.701327374034843, 3.725717617937282, 3.749527141746806,
            3.7727829557002943, 3.7955102284275672, 3.8177324506497894, 3.839471581084572,
            3.8607481768292526, 3.881581510162586, 3.901989673427892, 3.921989673427892,
            3.941597516565147, 3.9608282857959165, 3.979696210324218, 3.9982147288427368,
            4.016396547024555, 4.034253689881698, 4.0517975495308205, 4.069038928841166,
            4.0859880813835385, 4.102654748050205, 4.119048190673156, 4.135177222931221,
            4.1510502388042365, 4.1666752388042365, 4.182059854188852, 4.1972113693403665,
            4.212136742474695, 4.226842624827636, 4.241335378450825, 4.255621092736539,
            4.269705599778792, 4.283594488667681, 4.297293118804667, 4.310806632318181,
            4.324139965651515, 4.3372978603883565, 4.35028487337537, 4.363105386195882,
            4.375763614043984, 4.388263614043984, 4.40060929305633, 4.412804415007549,
            4.424852607778633, 4.436757369683395, 4.448522075565748, 4.460149982542492,
            4.471644235416055, 4.483007871779692, 4.494243826835872, 4.505354937946983,
            4.516343948935994, 4.527213514153385, 4.537966202325428, 4.548604500197769,
            4.559130815987242, 4.569547482653909, 4.579856761004424, 4.590060842637078,
            4.600161852738087
        };

        // Chebyshev approximation of the digamma function on [1, 2]
        static ChebyshevSeries psiApproximation = new ChebyshevSeries(new double[]
        {
            -0.03805708083521792, 0.49141539302938714, -0.05681574782124473, 0.008357821225914313,
            -0.001333232857994342, 0.000220313287069308, -3.7040238178456e-05, 6.283793654854e-06,
            -1.071263908506e-06, 1.83128394654e-07, -3.1353509361e-08, 5.372808776e-09,
            -9.21168141e-10, 1.57981265e-10, -2.7098646e-11, 4.648722e-12,
            -7.97527e-13, 1.36827e-13, -2.3475e-14, 4.027e-15,
            -6.91e-16, 1.18e-16, -2e-17
        });

        // Chebyshev approximation of the asymptotic correction of the digamma function
        static ChebyshevSeries aPsiApproximation = new ChebyshevSeries(new double[]
        {
            -0.0204749044678185, -0.0101801271534859, 5.59718725387e-05, -1.291717657e-06,
            5.72858606e-08, -3.8213539e-09, 3.397434e-10, -3.74838e-11,
            4.899e-12, -7.344e-13, 1.233e-13, -2.28e-14,
            4.5e-15, -9e-16, 2e-16
        });

        // Maximum argument that does not produce numerical overflow.
        /// <summary>
        /// Gets the maximum argument for which it is valid to compute
        /// the gamma function directly.
        /// </summary>
        public const double MaxGammaArgument = 171;
        #endregion

        #region Private members

        private static double ComputeGamma(double x)
        {
            // For |x| above 10 the value comes from exp(LogGamma); below that, a rational
            // approximation plus recurrence keeps intermediate products small.
            if (Math.Abs(x) > 10.0)
            {
                // This is the standard method, which causes a variety of
                // numerical overflows for large values of x. 
                double result = Math.Exp(LogGamma(x));
                // Restore the sign if needed.
                if (x < 0.0 && ((int)Math.Floor(x) % 2 != 0))
                {
                    return -result;
                }
                return result;
            }
            else
            {
                // This more naive method avoids overflows.
                if (Math.Abs(x) < 2.2474362225598545e-308)
                {
                    // The function diverges to ±∞ when x = ±0.
                    return x < 0.0 ? double.NegativeInfinity : double.PositiveInfinity;
                }
                int n;
                double z, t;
                // Arguments within 0.1 of an integer use a rational approximation in the offset t,
                // which stays in [-0.1, 0.1] here.
                if (Math.Abs(x - Math.Round(x)) <= 0.1)
                {
                    // Integral argument
                    t = x - Math.Round(x);
                    // Exact integers skip the approximation; non-positive integers are poles and
                    // give NaN rather than an infinity.
                    if (t == 0.0)
                    {
                        // x is integral
                        if (x > 0)
                        {
                            // compute x-1 factorial
                            return Combinatorics.Factorial((int)x - 1);
                        }
                        return double.NaN;
                    }
                    // n counts how many recurrence steps separate the reduced argument from x;
                    // negative n means x lies below the reduced range.
                    n = (int)Math.Round(x) - 1;
                    z = 1.0 + t * (0.4303412652670585 + t * (0.2226673077742228 +
                        t * (0.040851751767329046 + t * 0.011565315597477564)));
                    z /= 1.0 + t * (1.007556930168588 - t * (0.18481104418026204 +
                        t * (0.15487522431232129 - t * 0.0375661264693936)));
                    // After this step t holds the point at which the approximation was evaluated,
                    // so the upward recurrence starts from there.
                    t += 1.0;
                }
                else
                {
                    // The fractional part t lies in [0, 1), and the rational expression
                    // approximates Gamma(1 + t).
                    t = x - Math.Floor(x);
                    n = (int)Math.Floor(x) - 1;
                    z = 1.0 / (1.0 + t) + (-1.3782221508780498E-14 + t *
                        (0.42278433509901897 + t * (0.04137438010920051 - t *
                        (0.006176334993235344 - t * (0.005266840508791699 - t * 7.82874302978088E-05))))) /
                        (1.0 + t * (0.12374721683674332 - t * (0.23024261024083342 - t *
                        (0.022635112892944842 + t * (0.01354793760588476 - t *
                        (0.0036190944658071257 - t * 0.00027330395814104293))))));
                    t++;
                }
                // Upward recurrence Gamma(t + 1) = t * Gamma(t); for example x = 4.5 gives n = 3,
                // multiplying by 1.5, 2.5 and 3.5.
                while (n > 0)
                {
                    z *= t;
                    t++;
                    n--;
                }
                // Downward recurrence Gamma(x) = Gamma(x + 1) / x, applied while x is still below
                // the reduced range; x is changed in place, so it must run after the upward loop.
                while (n < 0)
                {
                    z /= x;
                    x++;
                    n++;
                }
                return z;
            }
        }

        private static double ComputeLogGamma(double x)
        {
            // Return the straightforward computation if the function is easy to compute
            if (Math.Abs(x) <= 9.9)
            {
                // Small arguments go through Gamma itself, whose magnitude cannot overflow here;
                // the absolute value makes the log defined for negative Gamma.
                return Math.Log(Math.Abs(Gamma(x)));
            }

            bool useReflection = false;
            if (x < 0)
            {
                // Reflection: lnGamma(x) is recovered from lnGamma(1 - x), which is evaluated with
                // the Lanczos sum on a positive argument.
                x = -x + 1; // x is actually 1-x
                useReflection = true;
            }

            // Compute the logarithm directly
            x--;
            double g;
            double[] coefficients;
            // Above 50 a second coefficient set with its own g is used; g and the coefficients
            // must always be switched together.
            if (x > 50)
            {
                g = lanczosGLarge;
                coefficients = lanczosCoefficientsLarge;
            }
            else
            {
                g = lanczosG;
                coefficients = lanczosCoefficients;
            }
            double value = coefficients[0];
            for (int i = 1; i < coefficients.Length; i++)
            {
                // Lanczos partial fraction sum c0 + sum ci / (x + i).
                value += coefficients[i] / (x + i);
            }
            double result =
                -(g + 0.5 + x) + (0.5 + x) * Math.Log(g + 0.5 + x) + Math.Log(value);
            if (useReflection)
            {
                // Here x holds the shifted 1 - x, and sin(pi * x) equals, up to sign, sin of pi
                // times the original argument; the absolute value keeps the log real.
                result = Math.Log(Math.Abs(Math.PI / Math.Sin(Math.PI * x))) - result;
            }
            return result;
        }

        private static DoubleComplex ComputeLogGamma(DoubleComplex z)
        {
            bool useReflection = false;
            if (z.Re < 0)
            {
                // Reflection is taken for the whole left half plane, so the Lanczos sum always
                // sees a positive real part.
                z = 1 - z; // z is actually 1-z, caller expects z
                useReflection = true;
            }

            // Compute the logarithm directly
            z--;
            double g;
            double[] arrCoefficients;
            if (z.Re > 50)
            {
                g = lanczosGLarge;
                arrCoefficients = lanczosCoefficientsLarge;
            }
            else
            {
                g = lanczosG;
                arrCoefficients = lanczosCoefficients;
            }
            DoubleComplex value = arrCoefficients[0];
            for (int i = 1; i < arrCoefficients.Length; i++)
            {
                value += arrCoefficients[i] / (z + i);
            }
            DoubleComplex result;
            result = -(g + 0.5 + z) + (0.5 + z) *
                DoubleComplex.Log(g + 0.5 + z) + DoubleComplex.Log(value);
            if (useReflection)
            {
                // Complex reflection: log(pi / sin(pi z)) minus lnGamma(1 - z), with an extra
                // -i*pi term; the branch is fixed by the reduction below.
                result = DoubleComplex.Log(Math.PI / DoubleComplex.Sin(Math.PI * (1 - z)))
                    - result - DoubleComplex.Imaginary(Math.PI);
            }

            // Adds the multiple of 2*pi*i that brings the imaginary part into roughly (-pi, pi];
            // exp of the result is unchanged.
            result =
                result - DoubleComplex.Imaginary(Math.Floor(result.Im / (2 * Math.PI) + 0.5) *
                                                 2 * Math.PI);

            return result;
        }

        /// <summary>
        /// Computes the leading term in the asymptotic expansion of the
        /// incomplete gamma function.
        /// </summary>
        /// <param name="a">A parameter.</param>
        /// <param name="x">Upper bound of the region of integration.</param>
        /// <returns>
        /// The leading term in the asymptotic expansion of the incomplete gamma function.
        /// This expression has the same form as the incomplete gamma functions.
        /// </returns>
        private static double DominantPart(double a, double x)
        {
            // Below a = 100 the prefactor x^a e^-x / Gamma(a + 1) is formed from LogGamma
            // directly.
            if (a < 100.0)
            {
                return Math.Exp(a * Math.Log(x) - x - LogGamma(a + 1.0));
            }
            else
            {
                // For large a, a Stirling series in 1/a^2 replaces LogGamma(a + 1), and the
                // closing divisor is sqrt(2*pi).
                double an = 1.0 / (a * a);
                double logA = Math.Log(a);
                return Math.Exp(a * Math.Log(x) - x - (a + 0.5) * logA +
                       a * (1.0 + an * (-8.333333333333333e-02 + an *
                       (0.002777777777777778 + an * (-7.936507936507937e-04 + an *
                       (-0.1244047619047619)))))) / 2.5066282746310007;
            }
        }

        /// <summary>
        /// Series P(a, x) = DominantPart * sum x^k / ((a+1)...(a+k)); it stops once a term no
        /// longer changes the sum, or after 5000 terms.
        /// </summary>
        private static double IncompleteGammaPSeries(double a, double x)
        {
            double sum = 1.0;
            double term = 1.0;
            for (int k = 1; k < 5000; k++)
            {
                term *= x / (a + k);
                double oldSum = sum;
                sum += term;
                if (sum == oldSum) break;
            }

            return DominantPart(a, x) * sum;
        }

        /// <summary>
        /// Asymptotic series for Q at large x; it is divergent, so it is cut off as soon as the
        /// terms stop shrinking.
        /// </summary>
        private static double IncompleteGammaQLargeX(double a, double x)
        {
            double sum;
            double term;
            int k;
            sum = 1.0;
            term = 1.0;
            k = 1;
            double oldTerm = term;
            while (Math.Abs(term) > 2.2250738585072014e-16)
            {
                term = term * (a - k) / x;
                // A growing term ratio marks the point where the divergent series has stopped
                // improving.
                if (Math.Abs(term / oldTerm) > 1.0) break;
                sum += term;
                oldTerm = term;
                k++;
            }

            // The factor a/x turns the prefactor x^a e^-x / Gamma(a+1) into x^(a-1) e^-x /
            // Gamma(a).
            return DominantPart(a, x) * (a / x) * sum;
        }

        /// <summary>
        /// Modified Lentz evaluation of the continued fraction for the upper incomplete gamma; it
        /// returns the reciprocal of the accumulated product.
        /// </summary>
        private static double IncompleteGammaCF(double a, double x)
        {
            double an, bn;
            double z = 1.0 - a + x;
            // The tiny floor stands in for zero so that later divisions stay finite, as in the
            // usual Lentz scheme.
            if (Math.Abs(z) < 1.1016237598729697e-47)
            {
                z = 1.1016237598729697e-47;
            }
            double d = 0.0;
            double c = z;
            int i = 1;
            double prob = 0.0;
            // It ends when a step factor is exactly 1, that is, when the fraction has converged to
            // double precision; there is no iteration cap.
            while (prob != 1.0)
            {
                an = i * (a - i);
                bn = 2 * i + 1.0 - a + x;
                d = bn + an * d;
                if (Math.Abs(d) < 1.1016237598729697e-47)
                {
                    d = 1.1016237598729697e-47;
                }
                c = bn + an / c;
                if (Math.Abs(c) < 1.1016237598729697e-47)
                {
                    c = 1.1016237598729697e-47;
                }
                d = 1.0 / d;
                prob = d * c;
                if (prob == 1.0)
                {
                    break;
                }
                z *= prob;
                i = i + 1;
            }

            return 1.0 / z;
        }

        /// <summary>
        /// Uniform asymptotic expansion for a &gt; 100 with x near a: an erfc term in the scaled
        /// variable y plus a correction series in powers of 1/a.
        /// </summary>
        private static double IncompleteGammaQLargeAX(double a, double x)
        {
            double lambda = x / a;
            double eta = lambda - 1.0;
            double y = 1.4142135623730951 * Math.Sqrt(eta - ElementaryFunctions.Log1PlusX(eta));
            // y carries the sign of x - a, so erfc sees a negative argument when x < a.
            if (eta < 0.0) y = -y;
            double erfcAnswer = 0.5 * Probability.Erfc(y * Math.Sqrt(0.5 * a));
            double u = 1.0 / a;
            double s = -0.5 * a * y * y;
            double t = 0.3989422804014327 * Math.Sqrt(u) * Math.Exp(s);
            // Terms are kept until they fall below machine epsilon relative to the erfc part,
            // after scaling by t.
            double e = erfcAnswer * 2.2250738585072014e-16 / t;
            int i = 0;
            double z = 0.0;
            double term = 1.0;
            double correction = 1.0;
            // Only eight coefficient polynomials exist; if the loop has not converged by then, an
            // InvalidOperation exception is raised.
            while (Math.Abs(term) > e)
            {
                switch (i)
                {
                    case 0:
                        term = -0.3333333333333333 + y * (0.08333333333333333 + y * (-0.014814814814814815 +
                            y * (0.0011574074074074073 + y * (0.0003527336860670194 + y * (-0.0001787551440329218 +
                            y * (3.919263178522438e-05 + y * (-2.185448510679992e-06 + y * (-1.85406221071516e-06 +
                            y * (8.296711340953087e-07 + y * (-1.7665952736826078e-07 + y * (6.707853543401498e-09 +
                            y * 1.0261809784240309e-08)))))))))));
                        break;
                    case 1:
                        term = -0.001851851851851852 + y * (-0.003472222222222222 + y * (0.0026455026455026454 +
                            y * (-0.0009902263374485596 + y * (0.00020576131687242798 + y * (-4.018775720164609e-07 +
                            y * (-1.8098550334489977e-05 + y * (7.64916091608111e-06 + y * (-1.6120900894563446e-06 +
                            y * (4.647127802807434e-09 + y * (1.378633446915721e-07 + y * (-5.752545603517705e-08 +
                            y * 1.1951628599778148e-08)))))))))));
                        break;
                    case 2:
                        term = 0.004133597883597883 + y * (-0.0026813271604938273 + y * (0.0007716049382716049 +
                            y * (2.0093878600823047e-06 + y * (-0.0001073665322636516 + y * (5.2923448829120125e-05 +
                            y * (-1.2760635188618728e-05 + y * (3.423578734096138e-08 + y * (1.3721957309062934e-06 +
                            y * (-6.298992138380055e-07 + y * (1.4280614206064242e-07 + y * (-2.0477098421990866e-10 +
                            y * -1.409252991086752e-08)))))))))));
                        break;
                    case 3:
                        term = 0.0006494341563786008 + y * (0.00022947209362139917 + y * (-0.0004691894943952557 +
                            y * (0.00026772063206283885 + y * (-7.561801671883977e-05 + y * (-2.396505113867297e-07 +
                            y * (1.1082654115347302e-05 + y * (-5.6749528269915965e-06 + y * (1.4230900732435883e-06 +
                            y * (-2.7861080291528143e-11 + y * (-1.6958404091930278e-07 + y * (8.099464905388083e-08 +
                            y * -1.9111168485973655e-08)))))))))));
                        break;
                    case 4:
                        term = -0.0008618882909167117 + y * (0.0007840392217200666 + y * (-0.0002990724803031902 +
                            y * (-1.4638452578843418e-06 + y * (6.641498215465122e-05 + y * (-3.968365047179435e-05 +
                            y * (1.1375726970678419e-05 + y * (2.507497226237533e-10 + y * (-1.6954149536558305e-06 +
                            y * (8.907507532205309e-07 + y * (-2.292934834000805e-07 + y * (2.956794137544049e-11 +
                            y * 2.8865829742708783e-08)))))))))));
                        break;
                    case 5:
                        term = -0.00033679855336635813 + y * (-6.972813758365857e-05 + y * (0.0002772753244959392 +
                            y * (-0.00019932570516188847 + y * (6.797780477937208e-05 + y * (1.419062920643967e-07 +
                            y * (-1.3594048189768693e-05 + y * (8.018470256334202e-06 + y * (-2.291481176508095e-06 +
                            y * (-3.252473551298454e-10 + y * (3.4652846491085265e-07 + y * (-1.8447187191171344e-07 +
                            y * 4.8240967037894184e-08)))))))))));
                        break;
                    case 6:
                        term = 0.0005313079364639922 + y * (-0.0005921664373536939 + y * (0.0002708782096718045 +
                            y * (7.902353232660328e-07 + y * (-8.153969367561969e-05 + y * (5.61168275310625e-05 +
                            y * (-1.8329116582843375e-05 + y * (-3.0796134506033047e-09 + y * (3.465155368803609e-06 +
                            y * (-2.0291327396058603e-06 + y * (5.788792863149004e-07 + y * (2.338630673826657e-13 +
                            y * -8.828600746330484e-08)))))))))));
                        break;
                    case 7:
                        term = 0.00034436760689237765 + y * (5.171790908260592e-05 + y * (-0.00033493161081142234 +
                            y * (0.0002812695154763237 + y * (-0.00010976582244684731 + y * (-1.2741009095484485e-07 +
                            y * (2.7744451511563645e-05 + y * (-1.8263488805711332e-05 + y * (5.7876949497350525e-06 +
                            y * (4.93875893393627e-10 + y * (-1.0595367014026043e-06 + y * (6.166714376110408e-07 +
                            y * -1.7562973359060463e-07)))))))))));
                        break;
                    default:
                        ThrowException.InvalidOperation();
                        return double.NaN;
                }
                term = term * correction;
                z = z + term;
                i++;
                // Each case adds one more power of 1/a to the correction factor.
                correction = correction / a;
            }
            return erfcAnswer + t * z;
        }

        /// <summary>
        /// Series for Q(a, x) for small a: a power series in a whose coefficients are polynomials
        /// in log(x), followed by a Taylor correction.
        /// </summary>
        private static double IncompleteGammaQSeries(double a, double x)
        {
            // Coefficients of the polynomials in log(x) that multiply the powers of a
            double[][] coefficients = new double[][]
            {
                new double[] { -0.5772156649015329, -1.0 },
                new double[] { 0.6558780715202539, -0.5772156649015329, -0.5 },
                new double[] { 0.04200263503409524, 0.6558780715202539, -0.28860783245076643, -0.16666666666666666 },
                new double[] { -0.16653861138229148, 0.04200263503409524, 0.32793903576012695, -0.09620261081692215,
                    -0.041666666666666664 },
                new double[] { 0.04219773455554433, -0.16653861138229148, 0.02100131751704762, 0.10931301192004231,
                    -0.024050652704230537, -0.008333333333333333 },
                new double[] { 0.009621971527876973, 0.04219773455554433, -0.08326930569114574, 0.007000439172349206,
                    0.027328252980010577, -0.004810130540846107, -0.001388888888888889 },
                new double[] { -0.0072189432466631, 0.009621971527876973, 0.021098867277772167, -0.027756435230381914,
                    0.0017501097930873015, 0.0054656505960021156, -0.0008016884234743512, -0.0001984126984126984 },
                new double[] { 0.0011651675918590652, -0.0072189432466631, 0.0048109857639384865, 0.007032955759257389,
                    -0.006939108807595479, 0.0003500219586174603, 0.0009109417660003526, -0.00011452691763919303,
                    -2.48015873015873e-05 },
                new double[] { 0.00021524167411495098, 0.0011651675918590652, -0.00360947162333155, 0.001603661921312829,
                    0.0017582389398143473, -0.0013878217615190958, 5.833699310291005e-05, 0.00013013453800005036,
                    -1.431586470489913e-05, -2.7557319223985893e-06 },
                new double[] { -0.0001280502823881162, 0.00021524167411495098, 0.0005825837959295326, -0.0012031572077771833,
                    0.00040091548032820723, 0.00035164778796286945, -0.0002313036269198493, 8.333856157558578e-06,
                    1.6266817250006296e-05, -1.590651633877681e-06, -2.755731922398589e-07 }
            };

            double logX = Math.Log(x);
            double power = a;
            double sum = 0.0;
            for (int i = 0; i < coefficients.Length; i++)
            {
                double[] polynomial = coefficients[i];
                double value = polynomial[polynomial.Length - 1];
                // Horner evaluation of the polynomial in log(x), highest degree first.
                for (int j = polynomial.Length - 2; j >= 0; j--)
                {
                    value = polynomial[j] + logX * value;
                }
                sum += value * power;
                power *= a;
            }

            // Compute the Taylor series
            double t = Math.Pow(x, a) / Gamma(a);
            double p = 1.0;
            for (int n = 1; n < 1000; n++)
            {
                // p holds (-x)^n / n!.
                p *= -x / n;
                double s = sum;
                sum += -p * t / (a + n);
                if (sum == s)
                {
                    break;
                }
            }
            // The result depends on a being small, since only ten powers of a are kept.
            return sum;
        }

        /// <summary>
        /// Computes the incomplete beta function by continued fractions.
        /// </summary>
        /// <remarks>
        /// This functions assumes that the parameters a an b are such that
        /// x &lt; (a + 1)/(a + b + 2).
        /// </remarks>
        private static double BetaCF(double a, double b, double x)
        {
            // Compute the incomplete beta function by continued fractions.
            double an, bn;
            // Lentz evaluation of the beta continued fraction; each loop pass handles one
            // odd-index and one even-index coefficient.
            double z = 1.0;
            double w = 0.0;
            double w2 = 1.0;
            double k1 = 0;
            int i = 1;
            double prob = 0;
            // A cap of 1000 passes ends the loop even if convergence was not reached.
            while (i < 1000)
            {
                int i2 = i - 1;
                // Odd-index coefficient: -(a+m)(a+b+m) x / ((a+2m)(a+2m+1)) with m = i - 1.
                an = -(a + i2) * (a + b + i2) * x / (a + 2 * i2) / (a + 2 * i2 + 1);
                bn = 1.0;
                w = bn + an * w;
                if (Math.Abs(w) < 1.1016237598729697e-47)
                {
                    w = 1.1016237598729697e-47;
                }
                w2 = bn + an / w2;
                if (Math.Abs(w2) < 1.1016237598729697e-47)
                {
                    w2 = 1.1016237598729697e-47;
                }
                w = 1.0 / w;
                k1 = w * w2;
                prob = k1;
                if (prob == 1.0)
                {
                    break;
                }
                z *= prob;
                // Even-index coefficient: m(b-m) x / ((a+2m-1)(a+2m)) with m = i.
                an = i * (b - i) * x / (a + 2 * i - 1.0) / (a + 2 * i);
                bn = 1.0;
                w = bn + an * w;
                if (Math.Abs(w) < 1.1016237598729697e-47)
                {
                    w = 1.1016237598729697e-47;
                }
                w2 = bn + an / w2;
                if (Math.Abs(w2) < 1.1016237598729697e-47)
                {
                    w2 = 1.1016237598729697e-47;
                }
                w = 1.0 / w;
                k1 = w * w2;
                prob = k1;
                if (prob == 1.0)
                {
                    break;
                }
                z *= prob;
                i++;
            }

            return 1.0 / z;
        }

        private static double Psi(int n)
        {
            // Digamma has poles at non-positive integers.
            if (n <= 0)
            {
                ThrowException.ArgumentOutOfRange("n");
            }
            // The table covers n from 1 through 100; index 0 holds +infinity and is never reached.
            if (n < psiValues.Length)
            {
                return psiValues[n];
            }
            else
            {
                // For n > 100 the asymptotic series ln n - 1/(2n) - 1/(12 n^2) + ... is used.
                double rn = (double)n * n;
                double s = (-1.0 / 12.0 + (1.0 / 120.0 + (-1.0 / 252.0 +
                    1.0 / 240.0 / rn) / rn) / rn) / rn;

                return Math.Log(n) - 1.0 / 2 / n + s;
            }
        }

        private static double Psi(double x)
        {
            double absx = Math.Abs(x);

            // Only the poles at 0, -1 and -2 are rejected here; other negative integers reach the
            // reflection branch.
            if (x == 0 || x == -1 || x == -2)
            {
                ThrowException.ArgumentOutOfRange("x");
            }

            if (absx >= 2)
            {
                double a;

                // Chebyshev approximation
                if (absx < 8192)
                {
                    // The Chebyshev series maps |x| from 2 to infinity onto [-1, 1] through 8/x^2
                    // - 1, e.g. x = 2 gives 1.
                    a = aPsiApproximation.ValueAt(8 / (x * x) - 1);
                }
                else
                {
                    // Use asymptotic approximation
                    a = -1 / (12.0 * x * x) * (1.0 - 1.0 / (10.0 * x * x));
                }

                // Use reflection formula for negative x
                if (x < 0)
                {
                    double sine = Math.Sin(Math.PI * x);
                    double cosine = Math.Cos(Math.PI * x);
                    // Near a negative integer sin(pi x) is almost zero and the cot term diverges,
                    // so an infinity is returned with the sign matching the side of the pole.
                    if (Math.Abs(sine) < 4.450147717014402e-162)
                    {
                        if (sine < 0)
                        {
                            return double.PositiveInfinity;
                        }
                        else
                        {
                            return double.NegativeInfinity;
                        }
                    }
                    // Reflection psi(1 - x) = psi(x) + pi cot(pi x), combined with the
                    // large-argument form.
                    return Math.Log(absx) - 0.5 / x + a - Math.PI * cosine / sine;

                }
                else
                {
                    return Math.Log(absx) - 0.5 / x + a;
                }
            }
            else
            {
                // Parts of the domain are reduced by the recurrence
                if (x < -1)
                {
                    // Recurrence psi(x) = psi(x + 3) - 1/x - 1/(x+1) - 1/(x+2) moves (-2, -1) onto
                    // [1, 2), where the series argument 2y - 3 lies in [-1, 1].
                    return -(1.0 / x + 1.0 / (x + 1.0) + 1.0 / (x + 2.0)) +
                        psiApproximation.ValueAt(2.0 * x + 3.0);
                }
                else if (x < 0)
                {
                    return -(1.0 / x + 1.0 / (x + 1.0)) +
                        psiApproximation.ValueAt(2.0 * x + 1.0);
                }
                else if (x < 1)
                {
                    return -1.0 / x + psiApproximation.ValueAt(2.0 * x - 1.0);
                }
                else
                {
                    return psiApproximation.ValueAt(2.0 * x - 3.0);
                }
            }
        }
        #endregion

        /// <summary>
        /// Computes the gamma function for a real argument.
        /// </summary>
        /// <param name="x">Function argument.</param>
        /// <returns>The value of the gamma function.</returns>
        /// <exception cref="ArithmeticException">An error occurs while
        /// evaluating the function.</exception>
        public static double Gamma(double x)
        {
            // NaN is passed through unchanged instead of going through the approximations.
            if (double.IsNaN(x))
            {
                return x;
            }

            return ComputeGamma(x);
        }

        /// <summary>
        /// Computes the gamma function for a complex argument.
        /// </summary>
        /// <param name="z">Function argument.</param>
        /// <returns>The value of the gamma function.</returns>
        /// <exception cref="ArithmeticException">An error occurs while
        /// evaluating the function.</exception>
        public static DoubleComplex Gamma(DoubleComplex z)
        {
            if (DoubleComplex.IsNaN(z))
            {
                return z;
            }
            else if (z.IsReal)
            {
                // Real complex inputs use the real routine, which handles integers and poles
                // exactly.
                return new DoubleComplex(Gamma(z.Re));
            }
            else
            {
                return DoubleComplex.Exp(LogGamma(z));
            }
        }

        /// <summary>
        /// Computes the logarithm of the Gamma function for a real argument.
        /// </summary>
        /// <param name="x">Function argument.</param>
        /// <returns>The value of the gamma function.</returns>
        /// <exception cref="ArithmeticException">An error occurs while
        /// evaluating the function.</exception>
        public static double LogGamma(double x)
        {
            return ComputeLogGamma(x);
        }

        /// <summary>
        /// Computes the logarithm of the gamma function for a complex argument.
        /// </summary>
        /// <param name="z">Function argument.</param>
        /// <returns>The value of the gamma function.</returns>
        /// <exception cref="ArithmeticException">An error occurs while
        /// evaluating the function.</exception>
        public static DoubleComplex LogGamma(DoubleComplex z)
        {
            License.Verify();
            return ComputeLogGamma(z);
        }

        /// <summary>
        /// Computes the value of the incomplete gamma function.
        /// </summary>
        /// <param name="a">The a parameter.</param>
        /// <param name="x">The function argument.</param>
        /// <returns>The value of the incomplete gamma function.</returns>
        public static double IncompleteGamma(double a, double x)
        {
            License.Verify();

            if (x < 0)
            {
                return double.NaN;
            }

            // Equal to the gamma function
            if (x == 0)
            {
                return GammaFunctions.Gamma(a);
            }

            if (a == 0)
            {
                // For a = 0 the upper incomplete gamma equals the exponential integral E1(x),
                // written here through Ei(-x).
                return -ExponentialIntegrals.ExponentialIntegral(-x);
            }

            if (a > 0)
            {
                // For positive a the result is Gamma(a) * Q(a, x), so it can overflow wherever
                // Gamma(a) does.
                return Gamma(a) * RegularizedGammaQ(a, x);
            }
            else
            {
                // Continued fraction
                if (x > 0.25)
                {
                    // For a <= 0 and x > 0.25 the continued fraction converges without dividing by
                    // Gamma(a).
                    return Math.Exp(a * Math.Log(x) - x) * IncompleteGammaCF(a, x);
                }

                if (a > -0.5)
                {
                    // Series expansion
                    return Gamma(a) * IncompleteGammaQSeries(a, x);
                }

                // Recurrence
                double b = a - Math.Floor(a);
                double result = IncompleteGamma(b, x);
                for (double t = b; t > a; t--)
                {
                    double tx = Math.Exp((t - 1) * Math.Log(x) - x);
                    result = (result - tx) / (t - 1);
                }
                return result;
            }
        }

        /// <summary>
        /// Computes the value of the incomplete gamma function,
        /// with integration from x1 to x2.
        /// </summary>
        /// <param name="a">First parameter.</param>
        /// <param name="x1">Lower bound of the region of integration.</param>
        /// <param name="x2">Upper bound of the region of integration.</param>
        /// <returns>The value of the incomplete gamma function over the
        /// given range.</returns>
        public static double IncompleteGamma(double a, double x1, double x2)
        {
            License.Verify();
            // Computed as a difference of Q values; when the two are nearly equal, relative
            // accuracy is lost.
            return Gamma(a) * (RegularizedGammaQ(a, x1) - RegularizedGammaQ(a, x2));
        }

        /// <summary>
        /// Computes the regularized gamma function.
        /// </summary>
        /// <param name="a">First parameter.</param>
        /// <param name="x">Function argument.</param>
        /// <returns>The value of the regularized gamma function.</returns>
        public static double RegularizedGammaQ(double a, double x)
        {
            if (a <= 0 || x < 0)
            {
                return double.NaN;
            }
            else if (x == 0)
            {
                return 1;
            }

            // The P series converges fast when x is below a, and 1 - P is accurate here because Q
            // stays near one.
            if (x <= 0.8 * a)
            {
                return 1 - IncompleteGammaPSeries(a, x);
            }
            else if (a < 0.2 && x < 10)
            {
                return IncompleteGammaQSeries(a, x);
            }
            else if (a < 0.9 * x && x >= 10)
            {
                return IncompleteGammaQLargeX(a, x);
            }
            else if (a > 100 && Math.Abs(x / a - 1) < 0.15)
            {
                return IncompleteGammaQLargeAX(a, x);
            }
            else
            {
                // The fallback is the continued fraction, scaled by a because DominantPart divides
                // by Gamma(a + 1).
                return DominantPart(a, x) * a * IncompleteGammaCF(a, x);
            }
        }

        /// <summary>
        /// Computes the full regularized gamma function.
        /// </summary>
        /// <param name="a">First parameter.</param>
        /// <param name="x">Function argument.</param>
        /// <returns>The value of the full gamma function.</returns>
        /// <remarks>This function is sometimes also notated as
        /// γ(a, x).</remarks>
        public static double RegularizedGammaP(double a, double x)
        {
            if (a <= 0 || x < 0)
            {
                return double.NaN;
            }

            // Below x = a/2, P is small and is taken straight from the series to avoid
            // cancellation in 1 - Q.
            if (x <= 0.5 * a)
            {
                return IncompleteGammaPSeries(a, x);
            }
            else
            {
                return 1 - RegularizedGammaQ(a, x);
            }
        }

        /// <summary>
        /// Computes the value of the digamma function for a real argument.
        /// </summary>
        /// <param name="x">Function argument.</param>
        /// <returns>The value of the digamma function.</returns>
        /// <remarks>
        /// <para>
        /// The digamma function is the logarithmic derivative of the gamma function.
        /// </para>
        /// </remarks>
        /// <exception cref="ArithmeticException">An error occurs while
        /// evaluating the function.</exception>
        public static double Digamma(double x)
        {
            License.Verify();
            return Psi(x);
        }

        /// <summary>
        /// Computes the value of the digamma function for an integer argument.
        /// </summary>
        /// <param name="n">Integer function argument.</param>
        /// <returns>The value of the digamma function.</returns>
        /// <exception cref="ArithmeticException">An error occurs while
        /// evaluating the function.</exception>
        public static double Digamma(int n)
        {
            License.Verify();
            return Psi(n);
        }

        /// <summary>
        /// Computes the logarithm of the gamma function for a real argument
        /// and returns the sign of the function.
        /// </summary>
        /// <param name="x">Function argument.</param>
        /// <param name="sign">The sign of the gamma function.</param>
        /// <returns>The value of the gamma function.</returns>
        /// <exception cref="ArithmeticException">An error occurs while
        /// evaluating the function.</exception>
        public static double LogGammaWithSign(double x, out int sign)
        {
            License.Verify();
            if (x > 0)
            {
                sign = 1;
            }
            else
            {
                // Gamma of a negative argument is positive on intervals whose floor is even, e.g.
                // floor(-2.5) = -3 gives -1.
                sign = (int)Math.Floor(x) % 2 == 0 ? 1 : -1;
            }
            return LogGamma(x);
        }

        /// <summary>
        /// Computes the Euler beta function.
        /// </summary>
        /// <param name="a">First parameter.</param>
        /// <param name="b">Second parameter.</param>
        /// <returns>The value of the EulerBeta function for the
        /// given parameters.</returns>
        public static double Beta(double a, double b)
        {
            return Math.Exp(LogGamma(a) + LogGamma(b) - LogGamma(a + b));
        }

        /// <summary>
        /// Computes the logarithm of the Euler beta function.
        /// </summary>
        /// <param name="a">First parameter.</param>
        /// <param name="b">Second parameter.</param>
        /// <returns>The value of the natural logarithm of the EulerBeta function
        /// for the given parameters.</returns>
        public static double LogBeta(double a, double b)
        {
            // Special cases
            if (a <= 0 || b <= 0 || double.IsNaN(a) || double.IsNaN(b))
            {
                return double.NaN;
            }

            if (a + b > 10)
            {
                // The qualitatively distinct situations require special evaluation
                if (a > 10 * b)
                {
                    return LogGamma(b) + LogBetaRatio(b, a);
                }
                else if (b > 10 * a)
                {
                    return LogGamma(a) + LogBetaRatio(a, b);
                }
            }

            // The direct method
            return LogGamma(a) + LogGamma(b) - LogGamma(a + b);
        }

        /// <summary>
        /// Computes Log(Beta(a,b)) - Log(Gamma(a)), with b much larger than a.
        /// </summary>
        /// <param name="a">The first Beta parameter.</param>
        /// <param name="b">The second Beta parameter.</param>
        /// <returns>The result of the computation.</returns>
        private static double LogBetaRatio(double a, double b)
        {
            // Here a is the smaller parameter; with c = a/b, d = a/(a+b) and u = b/(a+b).
            double c = a / b;
            double d = c / (1 + c);
            double u = 1 / (1 + c);
            double h = b + (a - 0.5);
            double U2 = u * u;
            double U3 = 1 + (u + U2);
            double U4 = 1 + (u + U2 * U3);
            double U5 = 1 + (u + U2 * U4);
            double U6 = 1 + (u + U2 * U5);
            double U7 = 1 + (u + U2 * U6);
            double V2 = 1 / (b * b);
            // Polynomial in 1/b^2, a Stirling-type correction term for the large parameter.
            double W = ((((-0.00165322962780713 * U7 * V2 +
                0.000837308034031215 * U6) * V2 +
                -0.00059520293135187 * U5) * V2 +
                0.00079365066682539 * U4) * V2 +
                -0.00277777777760991 * U3) * V2 + 0.0833333333333333;
            W *= d / b;

            double T = h * ElementaryFunctions.Log1PlusX(c);

            double U = a * (Math.Log(b) - 1);

            // The two branches subtract the same quantities in a different order, so the larger
            // one is subtracted first.
            if (T > U)
            {
                return W - U - T;
            }
            else
            {
                return W - T - U;
            }
        }

        /// <summary>
        /// Computes the incomplete beta function.
        /// </summary>
        /// <param name="a">a-parameter.</param>
        /// <param name="b">b-parameter.</param>
        /// <param name="x">Function argument.</param>
        /// <remarks>
        /// <para>
        /// <b>Numerical Considerations</b>
        /// </para>
        /// <para>
        /// The <i>a</i> and <i>b</i> parameters should be greater than zero, and
        /// the argument should be between zero and one.
        /// </para>
        /// <para>
        /// The function computes the beta function times the regularized beta function.
        /// </para>
        /// </remarks>
        /// <returns>The value of the incomplete beta function.</returns>
        public static double IncompleteBeta(double a, double b, double x)
        {
            License.Verify();

            if (a <= 0)
            {
                return double.NaN;
            }

            if (b <= 0)
            {
                return double.NaN;
            }

            if (x < 0 || x > 1)
            {
                return double.NaN;
            }

            if (x == 0)
            {
                return 0;
            }

            if (x == 1)
            {
                return Beta(a, b);
            }

            // bt = x^a (1-x)^b; Log1PlusX keeps (1-x) accurate for small x.
            double bt = Math.Exp(
                a * Math.Log(x) + b * ElementaryFunctions.Log1PlusX(-x)
                );

            // The continued fraction converges quickly only below (a+1)/(a+b+2); above it the
            // symmetry I_x(a,b) = 1 - I_(1-x)(b,a) is used with swapped roles.
            if (x < (a + 1) / (a + b + 2))
            {
                return bt * BetaCF(a, b, x) / a;
            }
            else
            {
                return Beta(a, b) - bt * BetaCF(b, a, 1 - x) / b;
            }
        }

        /// <summary>
        /// Computes the regularized beta function.
        /// </summary>
        /// <param name="a">Parameter <i>a</i> of the regularized beta function.</param>
        /// <param name="b">Parameter <i>b</i> of the regularized beta function.</param>
        /// <param name="x">Function argument.</param>
        /// <returns>The value of the regularized beta function.</returns>
        /// <remarks>
        /// <para>
        /// <b>Numerical Considerations</b>
        /// </para>
        /// <para>
        /// Expects that 0 &lt; <i>a</i>, 0 &lt; <i>b</i>, and
        /// 0 &lt;= <i>x</i> &lt;= 1.
        /// </para>
        /// </remarks>
        public static double RegularizedBeta(double a, double b, double x)
        {
            if (a <= 0)
            {
                return double.NaN;
            }

            if (b <= 0)
            {
                return double.NaN;
            }

            if (x < 0 || x > 1)
            {
                return double.NaN;
            }

            if (x == 0)
            {
                return 0;
            }

            if (x == 1)
            {
                return 1;
            }

            double bt = Math.Exp(
                a * Math.Log(x) + b * ElementaryFunctions.Log1PlusX(-x) - LogBeta(a, b)
                );

            // An infinite prefactor is mapped to 0 instead of propagating.
            if (double.IsInfinity(bt))
            {
                return 0.0;
            }

            if (x < (a + 1) / (a + b + 2))
            {
                return bt * BetaCF(a, b, x) / a;
            }
            else
            {
                return 1 - bt * BetaCF(b, a, 1 - x) / b;
            }
        }

        /// <summary>
        /// Computes the inverse of the regularized beta function.
        /// </summary>
        /// <param name="a">First parameter.</param>
        /// <param name="b">Second parameter.</param>
        /// <param name="x">Value of the regularized beta function.</param>
        /// <remarks>
        /// <para>
        /// Computes the argument <i>t</i> that satisfies the equation
        /// </para>
        /// <para>
        /// <i>x</i> = <see cref="RegularizedBeta"/>(<i>a, b, t</i>)
        /// </para>
        /// <para>
        /// by Newton's method.
        /// </para>
        /// </remarks>
        public static double InverseRegularizedBeta(double a, double b, double x)
        {
            if (x == 0)
            {
                return 0;
            }

            if (x == 1)
            {
                return 1;
            }

            if (a <= 0)
            {
                return double.NaN;
            }

            if (b <= 0)
            {
                return double.NaN;
            }

            if (x < 0 || x > 1)
            {
                return double.NaN;
            }

            // Convergence tolerance for the Newton steps.
            double epp = 2.2250738585072012e-15;
            double lbet = LogBeta(a, b);
            // For x > 0.5 the problem is solved for 1 - x with a and b swapped, and the answer is
            // mirrored at the end.
            bool flip = x > 0.5;
            double tmp;
            double y;
            double s;
            double t;
            if (flip)
            {
                y = 1 - x;
                tmp = a;
                a = b;
                b = tmp;
            }
            else
            {
                y = x;
            }

            // Initial guess from a rational approximation to the normal quantile, with w = sqrt(-2
            // ln y).
            double w = Math.Sqrt(-Math.Log(y * y));
            double u = w - (2.30753 + 0.27061 * w) /
                (1 + (0.99229 + 0.04481 * w) * w);

            if (a > 1 && b > 1)
            {
                w = (u * u - 3) / 6;
                var temp = 1 / (a + a - 1);
                t = 1 / (b + b - 1);
                s = 2 / (temp + t);
                double t2 = u * Math.Sqrt(s + w) / s - (t - temp) *
                    (w + 5 / 6.0 - 2 / (3 * s));

                // For a, b > 1 the normal approximation is mapped to a beta point by a / (a + b
                // e^(2 t2)).
                x = a / (a + b * Math.Exp(t2 + t2));
            }
            else
            {
                w = b + b;
                tmp = 1 / (9 * b) ;
                var lama = w * Math.Pow(1 - tmp + u * Math.Sqrt(tmp), 3);
                if (lama <= 0)
                {
                    t = (Math.Log((1 - y) * b) + lbet) / b;
                    if (t >= 0)
                    {
                        x = 0;
                    }
                    else
                    {
                        x = 1 - Math.Exp(t);
                    }
                }
                else
                {
                    lama = (4 * a + w - 2) / lama;
                    if (lama <= 1)
                    {
                        x = Math.Exp((Math.Log(y * a) + lbet) / a);
                    }
                    else
                    {
                        x = 1 - 2 / (lama + 1);
                    }
                }
            }

            w = 1 - a;
            tmp = 1 - b;
            s = 0;
            double minStep = 1;
            double largestX = 1;
            // The Newton start is clamped inside (0, 1), about 1.5e-8 from either end, because the
            // logs below need 0 < x < 1.
            if (!(x > 0))
            {
                x = 1.490116119384765625e-8;
            }
            if (!(x < 1))
            {
                x = 1 - 1.490116119384765625e-8;
            }

            double oldX = x;
            for (int iter = 0; iter < 50; iter++)
            {

                // Newton iteration

                double y0 = RegularizedBeta(a, b, x);
                if (y0 < 0)
                {
                    return -1;
                }

                u = x;
                // The raw error is divided by the density x^(a-1)(1-x)^(b-1)/B(a,b), which gives
                // the Newton step.
                y0 = (y0 - y) * Math.Exp(w * Math.Log(u) + tmp * Math.Log(1 - u) + lbet);
                // A sign change against the previous step resets the allowed step size used to
                // damp oscillation.
                if (y0 * s <= 0)
                {
                    largestX = Math.Max(minStep, 2.2250738585072014e-16);
                }
                if (y0 == 0 || double.IsInfinity(y0))
                {
                    break;
                }
                t = y0;
                bool done = false;
                while (true)
                {
                    // Step damping: the step is cut to a third until it fits under the bound and
                    // keeps x inside (0, 1).
                    minStep = t * t;
                    if (!(minStep >= largestX))
                    {
                        oldX = x - t;
                        if (oldX > 0 && oldX < 1)
                        {
                            if (largestX <= epp || Math.Abs(y0) <= epp || Math.Abs(x - oldX) < 2.2250738585072014e-16)
                            {
                                done = true;
                            }
                            else
                            {
                                x = oldX;
                                s = y0;
                            }
                            break;
                        }
                    }
                    t = t / 3;
                    if (Math.Abs(t) < 2.2250738585072014e-16 * Math.Abs(x))
                    {
                        done = true;
                        break;
                    }
                }
                if (done)
                {
                    break;
                }
            }

            // oldX holds the last accepted or proposed point and is the one returned.
            x = oldX;
            if (flip)
            {
                x = 1 - x;
            }

            return x;
        }

        /// <summary>
        /// Computes the nth harmonic number.
        /// </summary>
        /// <param name="n">Integral argument.</param>
        /// <returns>Returns the value of the nth harmonic number, that is,
        /// the sum of the reciprocal values of all natural numbers
        /// between 1 and n.</returns>
        public static double HarmonicNumber(int n)
        {
            License.Verify();
            // This branch cannot be taken for an int, since n never exceeds int.MaxValue.
            if (n >= int.MaxValue)
            {
                return GammaFunctions.Digamma(n + 1.0) + 0.577215664901532860606512090082402431;
            }
            else
            {
                // H(n) = psi(n + 1) + Euler's gamma; e.g. n = 1 gives 0.4228 + 0.5772 = 1.
                return GammaFunctions.Digamma(n + 1) + 0.577215664901532860606512090082402431;
            }
        }

        /// <summary>
        /// Computes the coefficient in the Taylor series of the exponential function,
        /// x^degree / factorial(degree).
        /// </summary>
        /// <param name="degree">Degree of the term.</param>
        /// <param name="x">Term argument.</param>
        /// <returns>The value of the term.</returns>
        public static double TaylorCoefficient(int degree, double x)
        {
            // Make sure the license is verified
            License.Verify();
            if (degree == 0)
            {
                return 1.0;
            }
            else if (degree == 1)
            {
                return x;
            }
            else if (degree >= 170)
            {
                // Avoid overflow
                double result = Math.Exp(degree * Math.Log(Math.Abs(x)) - Combinatorics.LogFactorial(degree));
                if (x < 0 && degree % 2 != 0)
                {
                    return -result;
                }
                else
                {
                    return result;
                }
            }
            else
            {
                return ElementaryFunctions.Pow(x, degree) / Combinatorics.Factorial(degree);
            }
        }

        /// <summary>
        /// Computes the Inverse regularized gamma function of a.
        /// </summary>
        /// <param name="a">Value of the 'a' parameter of the regularized gamma function.</param>
        /// <param name="p">Value of the regularized gamma function whose inverse is computed.</param>
        /// <returns>The argument of the regularized gamma function for which the
        /// regularized gamma function returns the specified value.</returns>
        /// <remarks>
        /// <para>
        /// <b>Numerical Considerations</b>
        /// </para>
        /// <para>
        /// This function approximates the value of <i>x</i> that satisfies
        /// the equation, for given values of <i>a</i> and <i>p</i>:
        /// <i>p</i> = <see cref="RegularizedGammaP(double, double)"/>(<i>a</i>,<i>x</i>)
        /// </para>
        /// </remarks>
        public static double InverseRegularizedGammaP(double a, double p)
        {
            // p and q are passed together so each path can work with the smaller tail without
            // cancellation.
            return InverseRegularizedGamma(a, p, 1 - p);
        }

        /// <summary>
        /// Computes the Inverse regularized gamma function of a.
        /// </summary>
        /// <param name="a">Value of the 'a' parameter of the regularized gamma function.</param>
        /// <param name="q">Value of the regularized gamma function whose inverse is computed.</param>
        /// <returns>The argument of the regularized gamma function for which the
        /// regularized gamma function returns the specified value.</returns>
        /// <remarks>
        /// <para>
        /// <b>Numerical Considerations</b>
        /// </para>
        /// <para>
        /// This function approximates the value of <i>x</i> that satisfies
        /// the equation, for given values of <i>a</i> and <i>q</i>:
        /// <i>q</i> = <see cref="RegularizedGammaQ(double, double)"/>(<i>a</i>,<i>x</i>).
        /// </para>
        /// </remarks>
        public static double InverseRegularizedGammaQ(double a, double q)
        {
            return InverseRegularizedGamma(a, 1 - q, q);
        }

        #region Helper functions
        /// <summary>
        /// Asymptotic inversion for a large y = -ln(e); returns y plus a correction series in 1/y.
        /// </summary>
        private static double Eq25(double a, double y)
        {
            double d = (a - 1) * Math.Log(y);
            double t = (a - 1) * (1 + d);
            double u = (a - 1) * ((d / 2 + (a - 2)) * d + (3 * a / 2 - 5.0 / 2.0));
            double v = (a - 1) * (((d / 3 + (5 / 2.0 - 3 * a / 2)) * d + ((a - 6) * a + 7)) *
                d + ((11 * a - 46) * a + 47) / 6.0);
            double w = -(a - 1) * ((((-d / 4 + (11 * a - 17) / 6) * d + ((-3 * a + 13) * a - 13)) *
                d + 1.0 / 2 * (((2 * a - 25) * a + 72) * a - 61)) * d +
                (((25 * a - 195) * a + 477) * a - 379) / 12.0);

            double res = y + d + (t + ((u + (v + w / y) / y)) / y) / y;
            return res;
        }

        private static double InverseRegularizedGamma(double a, double p, double q)
        {
            // Callers build q = 1 - p, so the pair always describes the same probability.
            Debug.Assert(p + q == 1);

            if (a <= 0)
            {
                ThrowException.ArgumentOutOfRange("a");
            }

            if (p == 0)
            {
                return 0;
            }

            if (p == 1)
            {
                return double.PositiveInfinity;
            }

            // Special case: a = 1
            if (a == 1)
            {
                // For a = 1 the distribution is exponential, so x = -ln(q); Log1PlusX is used when
                // q is near one.
                if (q < 0.9)
                {
                    return -Math.Log(q);
                }
                else
                {
                    return -ElementaryFunctions.Log1PlusX(-p);
                }
            }

            // Compute an initial approximation of the answer

            double x;
            // For a < 1 the start is picked by the size of e = q Gamma(a+1) / a, with a different
            // approximation for each range.
            if (a < 1)
            {
                double gamma1 = Gamma(a + 1);
                double alph = q * gamma1;
                double e = alph / a;
                if (e > 0.6 || (e >= 0.45 && a >= 0.3))
                {
                    double u;
                    if (e * q > 1e-8)
                    {
                        u = Math.Pow(p * gamma1, 1 / a);
                    }
                    else
                    {
                        u = Math.Exp((-q / a) - 0.5772156649015329);
                    }
                    x = u / (1 - (u / (a + 1)));
                }
                else if (a < 0.3 && (0.35 <= e && e <= 0.6))
                {
                    double U = Math.Exp(-0.5772156649015329 - e);
                    double t = U * Math.Exp(U);
                    x = U * Math.Exp(t);
                }
                else if (e > 0.01)
                {
                    double u = -Math.Log(e);
                    double ua = u - (1 - a) * Math.Log(u);
                    x = u - (1 - a) * Math.Log(ua);
                    if (0.15 <= e && (e < 0.35 || (e < 0.45 && a >= 0.3)))
                    {
                        x = x - ElementaryFunctions.Log1PlusX((1 - a) / (1 + ua));
                    }
                    else
                    {
                        x = x - Math.Log((ua * ua + 2 * (3 - a) * ua +
                            (2 - a) * (3 - a)) / (ua * ua + (5 - a) * ua + 2));
                    }
                }
                else
                {
                    // u is a very large number
                    double U = -Math.Log(e);
                    x = Eq25(a, U);
                }
            }
            else
            {
                // Inital estimation by asymptotic formula (AS 91, 3rd ed.)
                double pp = q;
                bool flip = false;
                if (p < 0.5)
                {
                    pp = p;
                    flip = true;
                }
                // For a >= 1 a normal quantile u of the smaller tail drives a Cornish-Fisher-style
                // expansion t around a.
                double w = 1.4142135623730951 * Math.Sqrt(-Math.Log(pp));
                double u = w - (3.31125922108741 + w *
                    (11.6616720288968 + w * (4.28342155967104 + w * 0.213623493715853))) /
                    (1 + w * (6.61053765625462 + w * (6.40691597760039 + w *
                    (1.27364489782223 + w * 0.0361170810188420))));

                if (flip)
                {
                    u = -u;
                }

                double u2 = u * u;
                double arg = Math.Sqrt(a);
                double t = a + u * arg + (u2 - 1) / 3 + u * (u2 - 7) /
                    (36 * arg) - (3 * u2 * u2 + 7 * u2 - 16) / (810 * a) + u * (9 * u2 * u2 + 256 * u2 - 433) /
                    (38880 * a * arg);
                x = Math.Max(t, 0);
                // For a >= 500 with t within 1e-6 of a, the expansion is returned without Newton
                // refinement.
                if (a >= 500 && Math.Abs(1 - t / a) < 1e-6)
                {
                    return t;
                }

                // Newton computation of the answer

                if (p > 0.5)
                {
                    if (t <= 3 * a)
                    {
                        x = t;
                    }
                    else
                    {
                        // compute alph = IGAM1f(a, 1 - y)

                        double gamm = Gamma(a + 1);
                        double alph = q * gamm;
                        double e = alph / a;
                        double U = -Math.Log(e);
                        double denominator = Math.Max(2, a * (a - 1));
                        // The constant is ln 10; large U values take the asymptotic Eq25 form.
                        if (U >= 2.302585092994045684 * denominator)
                        {
                            x = Eq25(a, U);
                        }
                        else
                        {
                            double cc = U + (a - 1) * Math.Log(t) -
                                ElementaryFunctions.Log1PlusX((1 - a) / (1 + t));

                            x = U + (a - 1) * Math.Log(cc) -
                                ElementaryFunctions.Log1PlusX((1 - a) / (1 + cc));
                        }
                    }
                }
                else
                {
                    x = t;
                    double Y = Math.Log(p * Gamma(a + 1));
                    if (t < 0.15 * (a + 1))
                    {
                        // For small t, repeated fixed-point steps refine x from ln(p Gamma(a+1)),
                        // adding one more series factor each time.
                        x = Math.Exp((Y + x) / a);
                        x = Math.Exp((Y + x - Math.Log(1 + x / (a + 1))) / a);
                        x = Math.Exp((Y + x - Math.Log(1 + (x / (a + 1)) * (1 + x / (a + 2)))) / a);
                        x = Math.Exp((Y + x - Math.Log(1 + (x / (a + 1)) * (1 + (x / (a + 2)) * (1 + x / (a + 3)))))
                            / a);
                    }
                    if (0.01 * (a + 1) < x && x <= 0.7 * (a + 1))
                    {
                        double s = 0;
                        double term = 1;
                        double k = 1;
                        // The series is kept until its terms fall below 1e-4, which is enough for
                        // a starting value.
                        while (term > 1e-4)
                        {
                            term *= x / (a + k);
                            s += term;
                            k++;
                        }

                        x = Math.Exp((Y + x - ElementaryFunctions.Log1PlusX(s)) / a);
                        x = x * (1 - (a * Math.Log(x) - x - Y + ElementaryFunctions.Log1PlusX(s)) / (a - x));
                    }
                }
            }

            // Newton iteration

            while (true)
            {
                double delta;
                // The residual is measured in the smaller tail so it keeps relative precision.
                if (p < 0.5)
                {
                    delta = RegularizedGammaP(a, x) - p;
                }
                else
                {
                    delta = q - RegularizedGammaQ(a, x);
                }
                // Divides by the density x^a e^-x / Gamma(a) (times 1/x handled by x*(1-d)),
                // giving a relative Newton step.
                double y = delta / RCOMP(a, x);
                double h = 0.5 * (a - 1 - x);
                double d = y * (1 + h * y);
                // Small steps add a second-order (Halley-type) correction; larger ones fall back
                // to a plain Newton step, taken in exponential form when it would not keep x positive.
                if (Math.Abs(y) <= 0.1 && Math.Abs(h * y) <= 0.1)
                {
                    x = x * (1 - d);
                    if (Math.Abs(h) > 1 && Math.Abs(h * y * y) < 1e-10)
                    {
                        return x;
                    }
                }
                else
                {
                    d = y;
                    x = d < 1 ? x * (1 - d) : x * Math.Exp(-d);
                }

                if (Math.Abs(d) <= 1e-10)
                {
                    if (p < 0.5 && Math.Abs(delta) < 1e-10 * p)
                    {
                        break;
                    }
                    if (p >= 0.5 && Math.Abs(delta) < 1e-10 * q)
                    {
                        break;
                    }
                }
            }

            return x;
        }

        /// <summary>
        /// x - 1 - ln x, zero at x = 1.
        /// </summary>
        private static double RLOG(double X)
        {
            return (X - 1.0E0) - Math.Log(X);
        }

        /// <summary>
        /// Returns x^A e^-x / Gamma(A); for A &gt;= 20 it uses Stirling form with RLOG so the large
        /// powers are not formed.
        /// </summary>
        private static double RCOMP(double A, double X)
        {
            /*	A  PARAMETER IN INCOMPLETE GAMMA PROPABILITY FUNCTION.
                X  ARGUMENT OF INCOMPLETE GAMMA PROPABILITY FUNCTION. */

            if (A >= 20)
            {
                double t = X / A;
                if (t == 0)
                {
                    return 0.0;
                }
                else
                {
                    double u = 1.0 / (A * A);
                    // The polynomial in 1/A^2 is the Stirling correction, and 0.3989... is
                    // 1/sqrt(2*pi).
                    double r = (((0.75 * u - 1.0) * u + 3.5) * u - 105.0) / (A * 1260.0) - A * RLOG(t);
                    return 0.3989422804014327 * Math.Sqrt(A) * Math.Exp(r);
                }
            }
            else
            {
                return Math.Exp(A * Math.Log(X) - X) / Gamma(A);
            }
        }

        #endregion
    }
}
