using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Extreme.Mathematics;

namespace Extreme
{
    /// <summary>
    /// This class encapsulates the binary splitting algorithms used to compute
    /// pi and the exponential, sine and cosine series to a specified accuracy goal.
    /// </summary>
    internal class BinarySplitting
    {
        #region Definition of the main constants

        // 640320^3 / 24
        private static readonly BigInteger PiQFactor = (BigInteger)10939058860032000L;

        #region helper functions

        private static long PiA(int k)
        {
            // Chudnovsky linear term A(k) = 13591409 + 545140134k. For k = 2 it is 1103871677,
            // which fits in a long for any int k.
            return 13591409L + 545140134L*k;
        }

        private static long PiP(int k)
        {
            if (k == 0) return 1L;
            // P(k) = -(2k-1)(6k-5)(6k-1). The sign gives the alternating series, and P(0) = 1 is
            // the neutral start. The product is about 72k^3, so near k = 504000 it reaches the
            // long range of about 9.2e18. That is why ComputePi switches to PiPBig above that
            // count.
            return -(2*k - 1L)*(6*k - 5)*(6*k - 1);
        }

        private static BigInteger PiPBig(int k)
        {
            if (k == 0) return BigInteger.One;
            // The first two factors still fit in a long. The third is multiplied as a BigInteger
            // so the full product cannot overflow.
            return new BigInteger(-(2*k - 1L)*(6*k - 5))*(BigInteger)(6*k - 1);
        }

        private static BigInteger PiQ(int k)
        {
            if (k == 0) return (BigInteger)1;
            // Q(k) = k^3 * 640320^3 / 24, and Q(0) = 1 so the first term keeps denominator one.
            return PiQFactor * (BigInteger)k * (BigInteger)k * (BigInteger)k;
        }
        #endregion

        #region Constant Pi

        /// <summary>
        /// Computes Pi with a specified accuracy goal.
        /// </summary>
        /// <param name="goal">The accuracy goal to be achieved by the result.</param>
        /// <param name="roundingMode">The rounding mode to be applied to the result if required.</param>
        /// <returns>Pi with the desired precision.</returns>
        public static BigFloat ComputePi(AccuracyGoal goal, RoundingMode roundingMode)
        {
            // Chudnovsky series; each term contributes at least 46 bits
            int n = 1 + goal.BinaryPrecision / 46;

            BigFloat A = null;
            SeriesPart R = new SeriesPart();
            BigFloat SQRT = null;
            // The square root and the series sum do not depend on each other, so they run at the
            // same time. Both branches must finish before A and SQRT are read.
            Parallel.Invoke(() =>
            {
                A = 426880 * BigFloat.Sqrt(10005, goal, RoundingMode.TowardsNearest);
            },
                            () =>
                            {
                                // Above 504000 terms P(k) no longer fits in a long, so the
                                // BigInteger variant is required. From 2000 terms on, the
                                // depth-limited variant forks the top levels.
                                if (n > 504000)
                                {
                                    PiSeries(0, PiA, PiPBig, PiQ, 0, n, ref R);
                                }
                                else if (n >= 2000)
                                {
                                    PiSeries(0, PiA, PiP, PiQ, 0, n, ref R);
                                }
                                else
                                {
                                    PiSeries(PiA, PiP, PiQ, 0, n, ref R);
                                }
                                // Keeps goal precision plus 32 guard bits of B. Shifting D and B
                                // by the same amount keeps their ratio, up to truncation below the
                                // guard bits. The shift is zero when B is already short.
                                int offset =
                                    Math.Max(0, R.B.BitCount - (goal.BinaryPrecision + 32));
                                R.D >>= offset;
                                R.B >>= offset;
                                BigFloat S = new BigFloat(R.D, goal, RoundingMode.TowardsNearest);
                                BigFloat T = new BigFloat(R.B, goal, RoundingMode.TowardsNearest);
                                // pi = 426880 * sqrt(10005) * D / B, so this quotient is the
                                // second factor of the product returned below.
                                SQRT = BigFloat.Divide(S, T, goal, roundingMode);
                            }
                );
            return A * SQRT;
        }

        private static void PiSeries(int depth, Func<int, long> a, Func<int, long> p, Func<int, BigInteger> q, int n, int b, ref SeriesPart R)
        {
            // The caller passes b > n. Integer division puts the odd term count in the right half,
            // e.g. n = 0, b = 5 gives halves of 2 and 3.
            int m = (n + b) / 2; //binary divide

            SeriesPart R1 = new SeriesPart(),
               R2 = new SeriesPart();
            // Forking every level below depth 4 yields up to 16 concurrent subranges. Deeper
            // ranges are handed to the self-splitting variant.
            if (depth < 4)
            {
                int depth1 = depth + 1;
                Action L1 = () => PiSeries(depth1, a, p, q, n, m, ref R1);
                Action L2 = () => PiSeries(depth1, a, p, q, m, b, ref R2);
                Parallel.Invoke(L1, L2);
            }
            else
            {
                PiSeries(a, p, q, n, m, ref R1);
                PiSeries(a, p, q, m, b, ref R2);
            }

            // Merge rule for two adjacent ranges. P and D multiply, and B = D2*B1 + P1*B2 scales
            // the left sum to the common denominator and the right sum by the left's running
            // product. Q stays one and is never used in the sum.
            R.P = R1.P * R2.P;
            R.D = R1.D * R2.D;
            R.Q = BigInteger.One;
            R.B = (R2.D * R1.B) + (R1.P * R2.B);
        }

        private static void PiSeries(Func<int, long> a, Func<int, long> p, Func<int, BigInteger> q, int n, int b, ref SeriesPart R)
        {
            // m is the number of terms in [n, b). The cases for 1 to 3 terms evaluate directly to
            // avoid recursion overhead at the leaves.
            int m = b - n;
            SeriesPart R11 = new SeriesPart(),
               R22 = new SeriesPart();
            switch (m)
            {
                case 1:
                    R.P = (BigInteger)p(n);
                    R.D = q(n);
                    R.Q = BigInteger.One;
                    // Single term: B = P(n)*A(n) over D = Q(n).
                    R.B = R.P * (BigInteger)a(n);
                    break;

                case 2: //B(n, n+2);
                case 3: //B(n, n+3);
                    BigInteger q11 = q(n), q22 = q(n + 1);
                    R.P = (BigInteger)p(n) * (BigInteger)p(n + 1);
                    R.D = q11 * q22;
                    R.Q = BigInteger.One;
                    // Two-term closed form of the merge rule, with leaves P(k)*A(k) over Q(k).
                    R.B = ((q22 * (BigInteger)a(n)) + ((BigInteger)p(n + 1) * (BigInteger)a(n + 1))) * (BigInteger)p(n);
                    if (m == 3)
                    {
                        BigInteger q3 = q(n + 2), t3 = (BigInteger)p(n + 2) * (BigInteger)a(n + 2);
                        R.D *= q3;
                        // The third term is folded in with the same merge rule before P is
                        // extended by P(n+2), because the old P is needed here.
                        R.B = (q3 * R.B) + (R.P * t3);
                        R.P *= (BigInteger)p(n + 2);
                    }
                    break;

                // An empty range leaves R at its default values.
                case 0:
                    break;

                default: //m > 3
                    int m1 = (n + b) / 2;
                    // Only ranges larger than 50 terms per half are split in parallel. Smaller
                    // ones recurse sequentially, where task overhead would outweigh the work.
                    if (m1 - n > 50)
                    {
                        Parallel.Invoke(() => PiSeries(a, p, q, n, m1, ref R11),
                                        () => PiSeries(a, p, q, m1, b, ref R22)
                        );
                    }
                    else
                    {
                        PiSeries(a, p, q, n, m1, ref R11);
                        PiSeries(a, p, q, m1, b, ref R22);
                    }

                    R.P = R11.P * R22.P;
                    R.D = R11.D * R22.D;
                    R.Q = BigInteger.One;
                    R.B = (R22.D * R11.B) + (R11.P * R22.B);
                    break;
            } //switch b-n
        }

        private static void PiSeries(int depth, Func<int, long> a, Func<int, BigInteger> p, Func<int, BigInteger> q, int n, int b, ref SeriesPart R)
        {
            int m = (n + b) / 2; //binary divide

            SeriesPart R1 = new SeriesPart(),
               R2 = new SeriesPart();
            // The BigInteger-P variant forks down to depth 6, giving up to 64 parallel subranges.
            if (depth < 6)
            {
                int depth1 = depth + 1;
                Action L1 = () => PiSeries(depth1, a, p, q, n, m, ref R1);
                Action L2 = () => PiSeries(depth1, a, p, q, m, b, ref R2);
                Parallel.Invoke(L1, L2);
            }
            else
            {
                PiSeries(a, p, q, n, m, ref R1);
                PiSeries(a, p, q, m, b, ref R2);
            }

            R.P = R1.P * R2.P;
            R.D = R1.D * R2.D;
            R.Q = BigInteger.One;
            R.B = (R2.D * R1.B) + (R1.P * R2.B);
        }

        private static void PiSeries(Func<int, long> a, Func<int, BigInteger> p, Func<int, BigInteger> q, int n, int b, ref SeriesPart R)
        {
            int m = b - n;
            SeriesPart R11 = new SeriesPart(),
               R22 = new SeriesPart();
            switch (m)
            {
                case 1:
                    R.P = p(n);
                    R.D = q(n);
                    R.Q = BigInteger.One;
                    R.B = R.P * (BigInteger)a(n);
                    break;

                case 2: //B(n, n+2);
                case 3: //B(n, n+3);
                    BigInteger q11 = q(n), q22 = q(n + 1);
                    R.P = p(n) * p(n + 1);
                    R.D = q11 * q22;
                    R.Q = BigInteger.One;
                    R.B = ((q22 * (BigInteger)a(n)) + (p(n + 1) * (BigInteger)a(n + 1))) * p(n);
                    if (m == 3)
                    {
                        BigInteger q3 = q(n + 2), t3 = p(n + 2) * (BigInteger)a(n + 2);
                        R.D *= q3;
                        R.B = (q3 * R.B) + (R.P * t3);
                        R.P *= p(n + 2);
                    }
                    break;

                case 0:
                    break;

                default: //m > 3
                    int m1 = (n + b) / 2;
                    // Parallel threshold of 100 terms per half for the BigInteger-P variant.
                    if (m1 - n > 100)
                    {
                        Parallel.Invoke(() => PiSeries(a, p, q, n, m1, ref R11),
                                        () => PiSeries(a, p, q, m1, b, ref R22)
                        );
                    }
                    else
                    {
                        PiSeries(a, p, q, n, m1, ref R11);
                        PiSeries(a, p, q, m1, b, ref R22);
                    }

                    R.P = R11.P * R22.P;
                    R.D = R11.D * R22.D;
                    R.Q = BigInteger.One;
                    R.B = (R22.D * R11.B) + (R11.P * R22.B);
                    break;
            } //switch b-n
        }

        #endregion  // Constant Pi

        #region Exponential series

        /// <summary>
        /// Sums the terms a through b - 1 of the Taylor series of exp(n/denominator).
        /// </summary>
        /// <param name="n">The numerator of the argument.</param>
        /// <param name="denominator">The denominator of the argument.</param>
        /// <param name="a">The index of the first term.</param>
        /// <param name="b">The index past the last term.</param>
        /// <param name="goal">The accuracy goal to be achieved by the result.</param>
        /// <returns>The partial sum with the desired precision.</returns>
        public static BigFloat ComputeExp(BigInteger n, BigInteger denominator, int a, int b, AccuracyGoal goal)
        {
            // An empty range returns One, not zero.
            if (a == b)
                return BigFloat.One;
            SeriesPart r = new SeriesPart();
            ExpSeries(n, denominator, a, b, ref r);
            // Convert the result to a floating point number
            return BigFloat.FromRational(r.B, r.D, goal, RoundingMode.TowardsNearest);
        }

        private static void ExpSeries(BigInteger n, BigInteger denominator, int a, int b, ref SeriesPart R)
        {
            int m = b - a;

            switch (m)
            {
                case 1:
                    // Term k is the previous term times n/(denominator*k). Term 0 has ratio 1, so
                    // P and D start at one there.
                    R.P = (a == 0 ? BigInteger.One : n);
                    R.D = (a == 0 ? BigInteger.One : denominator * a);
                    R.Q = BigInteger.One;
                    R.B = R.P;
                    break;

                case 2: // two terms
                case 3: // three terms
                    BigInteger p1value = (a == 0 ? BigInteger.One : n);
                    // When a is 0 the first divisor is one, and the next is denominator*1, so the
                    // sum is 1 + n/denominator.
                    BigInteger p2value = (a == 0 ? BigInteger.One : denominator * (BigInteger)a);
                    BigInteger p3value = denominator * (BigInteger)(a + 1);
                    R.P = p1value * n;
                    R.D = p2value * p3value;
                    R.Q = BigInteger.One;
                    // With t = n/denominator, B/D = (p3 + n)*p1/(p2*p3), the two-term sum. For a =
                    // 0 it is 1 + t.
                    R.B = (p3value + n) * p1value;
                    if (m == 3)
                    {
                        BigInteger p4value = (a + 2) * denominator;
                        R.D *= p4value;
                        R.P *= n;
                        // The third term appends ratio n/p4 with the same merge rule, since R.P
                        // already holds the product of three numerators.
                        R.B = (p4value * R.B) + R.P;
                    }
                    break;

                case 0:
                    break;

                default:
                    // Larger ranges split at the midpoint and merge like the pi series. This
                    // recursion is always sequential.
                    int m1 = (a + b) / 2;
                    SeriesPart R1 = new SeriesPart(),
                       R2 = new SeriesPart();
                    ExpSeries(n, denominator, a, m1, ref R1);
                    ExpSeries(n, denominator, m1, b, ref R2);

                    R.P = R1.P * R2.P;
                    R.D = R1.D * R2.D;
                    R.Q = BigInteger.One;
                    R.B = R2.D * R1.B + R1.P * R2.B;
                    break;
            } //switch b - a
        }

        #endregion

        #region Sine and cosine

        /// <summary>
        /// Computes the sine and cosine of a number.
        /// </summary>
        /// <param name="x">The argument.</param>
        /// <param name="goal">The accuracy goal to be achieved by the result.</param>
        /// <param name="sine">On return, the sine of x.</param>
        /// <param name="cosine">On return, the cosine of x.</param>
        public static void SinCos(BigFloat x, AccuracyGoal goal, out BigFloat sine, out BigFloat cosine)
        {
            // number of leading bits of x used in the first step
            const int minScale = 8;

            bool isNegative = x < 0;
            int sigbits = minScale;

            // fixed point conversion of the leading bits of x
            x = BigFloat.ScaleByPowerOfTwo(BigFloat.Abs(x), sigbits);

            BigInteger fixedPoint = (BigInteger)x;
            BigInteger denominator = BigInteger.One << sigbits;

            if (fixedPoint.IsZero)
            {
                sine = BigFloat.Zero;
                cosine = BigFloat.One;
            }
            else
            {
                SinCos(fixedPoint, denominator, goal, out sine, out cosine);
                // The inner SinCos returns cos - 1, so 1 is added back for the running cosine.
                cosine = cosine + 1;
            }

            // Each following step adds the next bits of x, doubling their number every time
            int bits = 32;
            // Each pass turns the next bits of x into fixedPoint/2^bits, with 32, then 64, then
            // 128 bits. The loop ends once no fractional bits remain.
            while (!x.IsInteger)
            {
                x = BigFloat.ScaleByPowerOfTwo(BigFloat.FractionalPart(x), bits - sigbits);

                denominator = BigInteger.One << bits;
                fixedPoint = (BigInteger)x;

                BigFloat L;
                BigFloat Delta;
                SinCos(fixedPoint, denominator, goal, out L, out Delta);

                // Addition theorems, with L the sine and Delta the cosine minus one of the added part
                if (!L.IsZero)
                {
                    // sin(u+v) = sin u + sin u*(cos v - 1) + cos u*sin v. temp holds the new sine
                    // so the cosine update still uses the old sine.
                    BigFloat temp = BigFloat.Add(sine, (BigFloat.Add(sine * Delta, cosine * L, goal)), goal);
                    cosine = BigFloat.Add(cosine, (BigFloat.Subtract(cosine * Delta, sine * L, goal, RoundingMode.TowardsNearest)), goal);
                    sine = temp;
                }

                sigbits = bits;
                bits *= 2;
            }

            // Result normalization
            if (isNegative)
            {
                sine = -sine;
            }
        }

        /// <summary>
        /// Computes the sine and the cosine minus one of n/denominator.
        /// </summary>
        /// <param name="n">The numerator of the argument.</param>
        /// <param name="denominator">The denominator of the argument.</param>
        /// <param name="goal">The accuracy goal to be achieved by the result.</param>
        /// <param name="sine">On return, the sine of the argument.</param>
        /// <param name="cosineMinusOne">On return, the cosine of the argument minus one.</param>
        public static void SinCos(BigInteger n, BigInteger denominator, AccuracyGoal goal, out BigFloat sine, out BigFloat cosineMinusOne)
        {
            // Approximate log2 of the argument. It is negative for small arguments, which lowers
            // the number of terms needed.
            int bitLength = n.BitCount - denominator.BitCount;

            int targetPrecision = goal.BinaryPrecision;
            double decimalPrecision = targetPrecision / Math.Log(10, 2);

            // Estimate of the number of terms needed for the requested precision.
            int terms =
                1 +
                ((int) Math.Ceiling((2.7*decimalPrecision)/Math.Max(.65, Math.Log(decimalPrecision) - bitLength*Math.Log(2) - 1)) +
                 1)/2;

            if (terms <= 1)
            {
                sine = cosineMinusOne = BigFloat.Zero;
            }

            // the numerator of each term is -n^2
            BigInteger preresult = n * n;

            var table = new Dictionary<int, BigInteger>()
            {
               {1, -preresult},
            };

            if (terms > 1)
            {
                // table[k] holds (-n^2)^k, the product of k consecutive numerators, cached by term
                // count. It is valid only for this n.
                table[2] = preresult * preresult;
            }

            sine = SineSeries(n, denominator, 0, terms, goal, table);

            // cos(x) - 1 = -sin(x)^2 / (sqrt(1 - sin(x)^2) + 1)
            BigFloat rprime = sine * sine;
            // This form avoids the cancellation in cos - 1 for small arguments, where cos is close
            // to one.
            cosineMinusOne = -rprime / (BigFloat.Sqrt(1 - rprime) + 1);
        }

        /// <summary>
        /// Ratio between cosine terms k-1 and k is x^2 / ((2k-1)(2k)).
        /// </summary>
        private static long CosineTermDenominator(int k)
        {
            return ((long) (2*k - 1))*(2*k);
        }

        private static long SineTermDenominator(int k)
        {
            // Ratio between sine terms k-1 and k is x^2 / ((2k)(2k+1)), e.g. k = 1 gives 6 for
            // x^3/3!.
            return ((long) (2*k))*(2*k + 1);
        }

        /// <summary>
        /// Sums the terms a through b - 1 of the Taylor series of the sine of n/denominator.
        /// </summary>
        /// <param name="n">The numerator of the argument.</param>
        /// <param name="denominator">The denominator of the argument.</param>
        /// <param name="a">The index of the first term.</param>
        /// <param name="b">The index past the last term.</param>
        /// <param name="goal">The accuracy goal to be achieved by the result.</param>
        /// <param name="table">Cache of the products of the numerators, by number of terms.</param>
        /// <returns>The partial sum with the desired precision.</returns>
        public static BigFloat SineSeries(BigInteger n, BigInteger denominator, int a, int b, AccuracyGoal goal,
                                                     Dictionary<int, BigInteger> table)
        {
            var zero = a == 0;
            if (zero)
            {
                // Term 0, the argument itself, is not part of the product form. The series starts
                // at term 1 and term 0 is added back afterwards.
                a++;
            }
            if (a == b)
            {
                if (zero) return BigFloat.Zero;
                return BigFloat.One;
            }

            SeriesPart R = new SeriesPart();
            // Passes s = -n^2 and t = denominator^2, so each term ratio is s/(t*p(k)).
            SineSeries(-n * n, denominator * denominator, SineTermDenominator, a, b, ref R, table);
            
            // add the first term manually
            if (zero)
            {
                // sin = x*(1 + B/D) = n*(B + D) / (denominator*D).
                return BigFloat.FromRational(n * (R.B + R.D), denominator * R.D, goal, RoundingMode.TowardsNearest);
            }
            
            // Convert the result to a floating point number
            return BigFloat.FromRational(R.B, R.D, goal, RoundingMode.TowardsNearest);
        }

        private static void SineSeries(BigInteger s, BigInteger t, Func<int, long> p, int a, int b, ref SeriesPart r, Dictionary<int, BigInteger> table)
        {
            int m = b - a;

            // Direct evaluation of the inner part of the series.
            r.Q = BigInteger.One;
            switch (m)
            {
                case 1:
                    r.P = s;
                    r.D = (BigInteger)p(a) * t;
                    r.B = r.P;
                    break;

                // Unrolling the recursion can provide some speedup for P & Q evaluation.
                case 2: //B(n, n+2)
                    BigInteger t0 = (BigInteger)p(a) * t,
                               t1 = (BigInteger)p(a + 1) * t;
                    // The product of two numerators is s^2, read from the cache. This requires
                    // table[2] to exist, which SinCos sets up before calling.
                    r.P = table[2];
                    r.D = t0 * t1;
                    r.Q = BigInteger.One;
                    r.B = (t1 + s) * s;
                    break;

                case 3: //B(n, n+3)
                    t0 = (BigInteger)p(a) * t;
                    t1 = (BigInteger)p(a + 1) * t;
                    BigInteger t2 = (BigInteger)p(a + 2) * t;
                    if (!table.TryGetValue(3, out r.P))
                    {
                        table[3] = r.P = s * table[2];
                    }
                    r.D = t0 * t1 * t2;
                    // Three-term closed form of the merge rule. It leaves B/D = s/t0 + s^2/(t0 t1)
                    // + s^3/(t0 t1 t2).
                    r.B = r.P + s * t2 * (s + t1);
                    break;

                case 4:   //B(n, n+4)
                    t0 = (BigInteger)p(a) * t;
                    t1 = (BigInteger)p(a + 1) * t;
                    t2 = (BigInteger)p(a + 2) * t;
                    BigInteger t3 = (BigInteger)p(a + 3) * t;
                    BigInteger temp = table[2];
                    if (!table.TryGetValue(4, out r.P))
                    {
                        table[4] = r.P = temp * temp;
                    }
                    r.D = t0 * t1 * t2 * t3;
                    r.B = r.P + s * t3 * (temp + t2 * (s + t1));
                    break;

                case 0:
                    break;

                default: // recursively compute B(n, b)
                    int m1 = (a + b) / 2;
                    SeriesPart r1 = new SeriesPart(), r2 = new SeriesPart();
                    SineSeries(s, t, p, a, m1, ref r1, table);
                    SineSeries(s, t, p, m1, b, ref r2, table);
                    // The numerator product depends only on the term count m, not on a, so
                    // equal-length ranges reuse one cached value.
                    if (!table.TryGetValue(m, out r.P))
                    {
                        table[m] = r.P = r1.P * r2.P;
                    }
                    r.D = r1.D * r2.D;
                    r.Q = BigInteger.One;
                    r.B = r2.D * r1.B + r1.P * r2.B;
                    break;
            } // switch b - a
        }

        #endregion

        #endregion

        /// <summary>
        /// Intermediate result of a binary splitting step.
        /// </summary>
        private struct SeriesPart
        {
            public BigInteger P;
            public BigInteger D;
            public BigInteger Q;
            public BigInteger B;
        }

    } // End binary splitting class
}
