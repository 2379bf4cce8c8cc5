using System;
using Extreme.Mathematics.Curves;

namespace Extreme.Mathematics.SpecialFunctions
{
    /// <summary>
    /// Contains methods and constants related to probability and
    /// distribution functions.
    /// </summary>
    public static class Probability
    {
        static bool verified = License.Verify();

        #region Error functions

        /// <summary>
        /// Chebyshev coefficients used for |x| &lt;= 1, evaluated in 2x^2 - 1 so that the range [0,
        /// 1] maps onto [-1, 1].
        /// </summary>
        private static double[] erfcs = new double[] {
              -0.049046121234691806,  -0.14226120510371365,   0.010035582187599796,
              -0.0005768764699767485,  2.741993125219606e-05, -1.1043175507344507e-06,
               3.8488755420345036e-08, -1.1808582533875466e-09, 3.2334215826050907e-11,
              -7.991015947004549e-13,  1.7990725113961456e-14, -3.718635487818693e-16};

        /// <summary>
        /// At or below this point, Erfc differs from 2 by less than double precision can represent.
        /// </summary>
        const double xsml = -5.955602944713328;
        /// <summary>
        /// Above this point, Erfc underflows to zero, and Erf is exactly 1 in double precision.
        /// </summary>
        const double xmax = 27.201114417453685;
        /// <summary>
        /// Coefficients used for 1 &lt; x^2 &lt;= 4.
        /// </summary>
        private static double[] erc2cs = new double[] {
            -0.0696013466023095,     -0.04110133936262089,
             0.003914495866689627,   -0.0004906395650548979,
             7.157479001377036e-05,  -1.1530716341312328e-05,
             1.9946705902019974e-06, -3.642666471599223e-07,
             6.944372610005012e-08,  -1.371220902104366e-08,
             2.7883896610071373e-09, -5.814164724331161e-10,
             1.2389204917527532e-10, -2.6906391453067435e-11,
             5.942614350847911e-12,  -1.3323867357581197e-12,
             3.0280468061771323e-13, -6.966648814941033e-14,
             1.620854541053923e-14,  -3.809934465250492e-15,
             9.040487815978831e-16,  -2.1640061950896072e-16
        };

        /// <summary>
        /// Coefficients used for x^2 &gt; 4.
        /// </summary>
        private static double[] erfccs = new double[] {
                0.07151793102029248,
               -0.026532434337606717,
                0.0017111539779208558,
               -0.00016375166345851787,
                1.9871293500552038e-05,
               -2.843712412766555e-06,
                4.6061613089631305e-07,
               -8.227753025879209e-08,
                1.5921418727709012e-08,
               -3.295071362252843e-09,
                7.223439760400556e-10,
               -1.6648558133987297e-10,
                4.010392588237665e-11,
               -1.004816214425731e-11,
                2.608275913300334e-12,
               -6.991110560404025e-13,
                1.9294923332617072e-13,
               -5.470131188754331e-14,
                1.5896633097626975e-14,
               -4.726893980197555e-15,
                1.4358733767849847e-15,
               -4.449510561817358e-16,
                1.4048108847682335e-16
        };

        /// <summary>
        /// Calculates the complimentary error function for the specified value.
        /// </summary>
        /// <param name="x">A real number for which the complimentary error
        /// function is calculated.
        /// </param>
        /// <returns>
        /// The complimentary error function for <paramref name="x"/>.
        /// </returns>
        public static double Erfc(double x)
        {
            // Negative values far in the tail return exactly 2, which keeps the series below from
            // being evaluated where exp(-x^2) would overflow.
            if (x <= xsml)
            {
                return 2;
            }
            if (x <= xmax)
            {
                double y = Math.Abs(x);
                if (y <= 1.0)
                {
                    // This cutoff is 2^-26. Below it, the cubic term of the series is smaller than
                    // double precision at 1, so the linear term alone is exact.
                    if (y < 1.4901161193847656e-08)
                    {
                        return 1.0 - x * 2.0 / Constants.SqrtPi;
                    }
                    if (y >= 1.4901161193847656e-08)
                    {
                        // The linear term is added back as the 1.0, so the series supplies only
                        // the correction.
                        return 1.0 - x * (ChebyshevSeries.ValueAt(x * 2 * x - 1, erfcs) + 1.0);
                    }
                }
                // From here on, y holds x squared, and the two branches divide that range at 4,
                // where |x| = 2.
                y *= y;
                double result;
                if (y <= 4.0)
                {
                    // The argument (8/y - 5)/3 maps y in [1, 4] onto [1, -1]. Factoring out
                    // exp(-x^2)/|x| leaves a slowly varying part that the series handles well.
                    result = Math.Exp(-y) / Math.Abs(x)
                        * (ChebyshevSeries.ValueAt((8.0 / y - 5.0) /
                        3.0, erc2cs) + 0.5);
                }
                else
                {
                    // The argument 8/y - 1 maps y in (4, xmax^2] onto (1, -1].
                    result = Math.Exp(-y) / Math.Abs(x)
                        * (ChebyshevSeries.ValueAt(8.0 / y - 1.0, erfccs) + 0.5);
                }
                // The symmetry erfc(-x) = 2 - erfc(x) lets both branches work on |x|.
                if (x < 0.0) result = 2 - result;
                return result;
            }
            return 0;
        }

        /// <summary>
        /// Calculates the error function for the specified value.
        /// </summary>
        /// <param name="x">A real number for which the error function
        /// is calculated.
        /// </param>
        /// <returns>
        /// The error function for <paramref name="x"/>.
        /// </returns>
        public static double Erf(double x)
        {
            // The result saturates to ±1 beyond xmax, matching the zero tail of Erfc.
            if (Math.Abs(x) > xmax) return x > 0 ? 1 : -1;
            double ax = Math.Abs(x);
            if (ax <= 1.0)
            {
                if (ax < 1.4901161193847656e-08)
                {
                    return x * 2 / Constants.SqrtPi;
                }
                if (ax >= 1.4901161193847656e-08)
                {
                    return x * (ChebyshevSeries.ValueAt(x * 2 * x - 1, erfcs) + 1.0);
                }
            }
            // For |x| > 1, Erf is computed through Erfc, so the tail accuracy of Erfc is carried
            // over.
            return 1 - Erfc(x);
        }

        /// <summary>
        /// Calculates the difference between the error functions of the two specified values.
        /// </summary>
        /// <param name="x1">A real number.
        /// </param>
        /// <param name="x2">A real number.
        /// </param>
        /// <returns>
        /// The error function for <paramref name="x2"/> minus the error
        /// function for <paramref name="x1"/>.
        /// </returns>
        public static double Erf(double x1, double x2)
        {
            // Subtracting the two complements gives erf(x2) - erf(x1) without forming values near
            // 1 and cancelling them when both arguments are large.
            return Erfc(x1) - Erfc(x2);
        }

        /// <summary>
        /// Calculates the inverse error function for the specified value.
        /// </summary>
        /// <param name="x">A real number for which the inverse error function
        /// is calculated.
        /// </param>
        /// <returns>
        /// the inverse error function for <paramref name="x"/>.
        /// </returns>
        public static double InverseErf(double x)
        {
            // The first argument is the complement and the second is erf itself, so both forms
            // reach ErfOrErfc without first rounding one into the other.
            return ErfOrErfc(1 - x, x);
        }

        /// <summary>
        /// Calculates the inverse complimentary error function for the specified value.
        /// </summary>
        /// <param name="x">A real number for which the inverse complimentary
        /// error function is calculated.
        /// </param>
        /// <returns>
        /// the inverse complimentary error function for <paramref name="x"/>.
        /// </returns>
        public static double InverseErfc(double x)
        {
            return ErfOrErfc(x, 1 - x);
        }
        #endregion

        #region Code from R

        /// <summary>
        /// The parameter x is an erfc value in [0, 2], and q is the matching erf value. Halving q
        /// gives the distance of a normal probability from 1/2, and multiplying the normal quantile
        /// by 1/sqrt(2) turns it into the inverse error function.
        /// </summary>
        private static double ErfOrErfc(double x, double q)
        {
            q *= 0.5;
            double result;
            double r;

            // Central region: a rational function in r = 0.425^2 - q^2 is used. Example:
            // InverseErf(0.5) gives q = 0.25 here, which is inside this region.
            if (Math.Abs(q) <= 0.425)
            {
                r = .180625 - q * q;
                // A[0..7] are the numerator coefficients. B[0] is not used because the constant
                // term of the denominator is fixed at 1.0.
                return 0.7071067811865476 * (q * (((((((A[7] * r + A[6]) * r + A[5]) * r + A[4]) * r + A[3]) * r +
              A[2]) * r + A[1]) * r + A[0])
                      / (((((((B[7] * r + B[6]) * r + B[5]) * r + B[4]) * r + B[3]) * r + B[2]) * r +
                    B[1]) * r + 1.0));
            }
            // Half of x is the lower-tail probability. When x > 1 the other tail, 1 - x/2, is
            // smaller and is used instead, so that the logarithm sees the smaller tail.
            r = .5 * x;
            if (x > 1)
            {
                r = 1 - 0.5 * x;
            }
            // The tail approximations are written in sqrt(-log p). If p is 0 this becomes
            // infinity, and the code continues into the far-tail branch.
            r = Math.Sqrt(-Math.Log(r));
            if (r <= 5.0)
            { /* <==> min(p,q) >= exp(-25) = 1.3888e-11 */
                r += -1.6;
                result = (((((((C[7] * r + C[6]) * r + C[5]) * r + C[4]) * r + C[3]) * r +
               C[2]) * r + C[1]) * r + C[0])
                  / (((((((D[7] * r + D[6]) * r + D[5]) * r + D[4]) * r + D[3]) * r + D[2]) *
                 r + D[1]) * r + 1.0);
            }
            else
            { /* r > 5 */
                r += -5;
                result = (((((((E[7] * r + E[6]) * r + E[5]) * r + E[4]) * r + E[3]) * r +
               E[2]) * r + E[1]) * r + E[0])
                  / (((((((F[7] * r + F[6]) * r + F[5]) * r + F[4]) * r + F[3]) * r + F[2]) *
                 r + F[1]) * r + 1.0);
            }
            // The sign is taken from q, because the tail branches worked only with the magnitude.
            return 0.7071067811865476 * (q > 0 ? result : -result);
        }

        private static double[] A = {
           3.3871328727963665, 133.14166789178438,
           1971.5909503065513, 13731.69376550946,
           45921.95393154987, 67265.7709270087,
           33430.57558358813, 2509.0809287301227
        };
        /// <summary>
        /// B[0], D[0] and F[0] are placeholders that are never read. Each denominator uses 1.0 as
        /// its constant term.
        /// </summary>
        private static double[] B = {
           0.0, 42.31333070160091,
           687.1870074920579, 5394.196021424751,
           21213.794301586597, 39307.89580009271,
           28729.085735721943, 5226.495278852854
        };
        private static double[] C = {
           1.4234371107496835, 4.630337846156546,
           5.769497221460691, 3.6478483247632045,
           1.2704582524523684, 0.2417807251774506,
           0.022723844989269184, 0.0007745450142783414
        };
        private static double[] D = {
           0.0, 2.053191626637759, 1.6763848301838038,
           0.6897673349851, 0.14810397642748008, 0.015198666563616457,
           0.0005475938084995345, 1.0507500716444169e-09
        };
        private static double[] E = {
           6.657904643501103, 5.463784911164114, 1.7848265399172913,
           0.29656057182850487, 0.026532189526576124, 0.0012426609473880784,
           2.7115555687434876e-05, 2.0103343992922881e-07
        };
        private static double[] F = {
           0.0, 0.599832206555888, 0.1369298809227358,
           0.014875361290850615, 0.0007868691311456133, 1.8463183175100548e-05,
           1.421511758316446e-07, 2.0442631033899397e-15
        };

        #endregion
    }
}
