/*
 * Computes high-precision constants and elementary functions by binary splitting of series: pi by
 * the Chudnovsky series, the exponential series of a rational x/m, and the sine and cosine of a
 * BigFloat. Each series splits its term range in halves. The partial results of the halves, held
 * as big integers P, Q and T in a Terms struct, are merged by one shared rule until a single
 * rational T/Q is turned into a BigFloat at the requested precision. The pi path runs its
 * square-root factor and its series concurrently with Parallel.Invoke, and it also runs the upper
 * levels of the split in parallel. The sine path cuts the argument into chunks of growing bit
 * width, sums each chunk's series, and joins the chunks with the angle-addition formulas, sharing
 * a dictionary that caches powers of the squared argument.
 */
namespace Extreme.Mathematics.Intern
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    internal class ChudnovskyFamily
    {
        public ChudnovskyFamily()
        {
        }
        /// <summary>
        /// Multiplied by k³ to form each nonzero denominator factor Q(k) of the pi series; Q(0) is
        /// 1.
        /// </summary>
        private static readonly BigInteger C3Over24 = new BigInteger(10939058860032000L);

        /// <summary>
        /// Linear numerator factor A(k); a long is enough, e.g. k = 1,000,000 gives about 5.45e14.
        /// </summary>
        private static long computeA(int k)
        {
            return 13591409L + 545140134L * k;
        }
        /// <summary>
        /// B(k) = −(2k−1)(6k−5)(6k−1) carries the sign, so the running products alternate in sign;
        /// B(0) = 1 starts the product. Example: B(1) = −1·1·5 = −5. The product grows like 72k³
        /// and passes long range once k nears 504,000, which is why Compute switches to computeP
        /// above that term count.
        /// </summary>
        private static long computeB(int k)
        {
            if (k != 0)
            {
                return -(2 * k - 1L) * (6 * k - 5) * (6 * k - 1);
            }
            return 1L;
        }
        /// <summary>
        /// Same value as computeB, but only the first two factors (about 12k²) are multiplied as
        /// long before widening to BigInteger, so it stays exact where computeB would overflow.
        /// </summary>
        private static BigInteger computeP(int k)
        {
            if (k != 0)
            {
                return new BigInteger(-(2 * k - 1L) * (6 * k - 5)) * (6 * k - 1);
            }
            return BigInteger.One;
        }
        private static BigInteger computeQ(int k)
        {
            if (k != 0)
            {
                return C3Over24 * k * k * k;
            }
            return 1;
        }

        /// <summary>
        /// Computes the value Pi using the Chudnovsky formula.
        /// </summary>
        /// <param name="goal">The result accuracy.</param>
        /// <param name="mode">The rounding mode.</param>
        /// <returns>An approximation of Pi.</returns>
        public static BigFloat Compute(AccuracyGoal goal, RoundingMode mode)
        {
            // Term count example: BinaryPrecision 4600 gives m = 1 + 100 = 101 terms; any
            // precision below 46 still gives m = 1.
            int m = 1 + goal.BinaryPrecision / (46); // compute at least one term
            Terms g = default(Terms);

            BigFloat sqrt = null;
            BigFloat b = null;
            // The square-root factor and the series run concurrently; each captured local is
            // written by a single delegate and read only after Parallel.Invoke returns.
            Parallel.Invoke(
                () => sqrt = 426880 * BigFloat.Sqrt(10005, goal, RoundingMode.TowardsNearest),
                () =>
                {
                    // Above 504,000 terms the BigInteger-B overload avoids long overflow; from
                    // 2,000 terms the depth-limited overload fans out the top levels; smaller
                    // counts go straight to the leaf-level splitter.
                    if (m > 504 * 1000)
                    {
                        Binary(0, i => computeA(i), i => computeP(i), i => computeQ(i), 0, m, ref g);
                    }
                    else if (m >= 2 * 1000)
                    {
                        Binary(0, i => computeA(i), i => computeB(i), i => computeQ(i), 0, m, ref g);
                    }
                    else
                    {
                        Binary(i => computeA(i), i => computeB(i), i => computeQ(i), 0, m, ref g);
                    }
                    // Q and T are shifted right by the same amount, so their ratio is nearly kept
                    // while T is trimmed to precision + 32 bits. For example, a 10,000-bit T at
                    // precision 4,000 is shifted by 5,968; an already short T gets a shift of 0.
                    int shift = System.Math.Max(0, g.T.BitCount - (goal.BinaryPrecision + 32));
                    g.Q >>= shift;
                    g.T >>= shift;
                    BigFloat x = new BigFloat(g.Q, goal, RoundingMode.TowardsNearest);
                    BigFloat y = new BigFloat(g.T, goal, RoundingMode.TowardsNearest);
                    // b is Q/T rounded with the caller's mode; the product with the square-root
                    // factor below is the returned value.
                    b = BigFloat.Divide(x, y, goal, mode);
                });

            return sqrt * b;
        }      

        /// <summary>
        /// Depth-limited splitter: its first four levels halve [n, m) and run both halves with
        /// Parallel.Invoke, giving up to 16 concurrent ranges, and then the leaf-level overload
        /// takes over. It relies on ranges large enough that halving keeps both sides non-empty,
        /// which the m ≥ 2000 calls from Compute provide.
        /// </summary>
        private static void Binary(
            int depth, Func<int, long> A, Func<int, long> B, Func<int, BigInteger> Q,
                int n, int m, ref Terms g)
        {
            int mid = (n + m) / 2;
            Terms gL = default(Terms), gR = default(Terms);
            if (depth < 4)
            {
                Parallel.Invoke(
                    () => Binary(depth + 1, A, B, Q, n, mid, ref gL),
                    () => Binary(depth + 1, A, B, Q, mid, m, ref gR));
            }
            else
            {
                Binary(A, B, Q, n, mid, ref gL);
                Binary(A, B, Q, mid, m, ref gR);
            }
            // Merge rule shared by all splitters. If T/Q is a range's sum of A(k) times the
            // running product of B(j)/Q(j) from the range start, then for adjacent ranges T/Q =
            // TL/QL + (PL/QL)(TR/QR), which is QR·TL + PL·TR over QL·QR. Order matters: PL scales
            // the right half, not the reverse.
            g.P = gL.P * gR.P;
            g.Q = gL.Q * gR.Q;
            g.R = 1;
            g.T = gR.Q * gL.T + gL.P * gR.T;
        }

        /// <summary>
        /// Leaf-level splitter with long B values: ranges of one to three terms are computed
        /// directly and longer ones are halved.
        /// </summary>
        private static void Binary(
            Func<int, long> A, Func<int, long> B, Func<int, BigInteger> Q,
                int n, int m, ref Terms g)
        {
            int len = m - n;
            switch (len)
            {
                // One term: T/Q = A(n)·B(n)/Q(n).
                case 1:
                    g.P = B(n);
                    g.Q = Q(n);
                    g.R = 1;
                    g.T = g.P * A(n);
                    break;
                // Two terms merged inline: Q(n+1)·B(n)A(n) + B(n)B(n+1)·A(n+1), factored by B(n);
                // B values are widened to BigInteger before multiplying.
                case 2: case 3: // small speed improvement
                    BigInteger Qn = Q(n), Qn1 = Q(n + 1);
                    g.P = new BigInteger(B(n)) * B(n + 1);
                    g.Q = Qn * Qn1;
                    g.R = 1;
                    g.T = (Qn1 * A(n) +
                            new BigInteger(B(n + 1)) * A(n + 1)) * B(n);
                    if (len == 3)
                    {
                        // Appends term n+2 by the merge rule; g.P still holds B(n)B(n+1) here, so
                        // it is extended only after T is updated.
                        BigInteger Qn2 = Q(n + 2);
                        BigInteger Tn2a = new BigInteger(B(n + 2)) * A(n + 2);
                        g.Q *= Qn2;
                        g.T = Qn2 * g.T + g.P * Tn2a;
                        g.P *= B(n + 2);
                    }
                    break;
                // An empty range leaves g at its default, with every field zero.
                case 0:
                    break;
                default:
                    int mid = (n + m) / 2;
                    Terms gL = default(Terms), gR = default(Terms);
                    // Example: a 101-term range has mid − n = 50 and runs sequentially; 102 terms
                    // give 51 and run in parallel.
                    if (mid - n > 50)
                    {
                        Parallel.Invoke(
                            () => Binary(A, B, Q, n, mid, ref gL),
                            () => Binary(A, B, Q, mid, m, ref gR));
                    }
                    else
                    {
                        Binary(A, B, Q, n, mid, ref gL);
                        Binary(A, B, Q, mid, m, ref gR);
                    }
                    g.P = gL.P * gR.P;
                    g.Q = gL.Q * gR.Q;
                    g.R = 1;
                    g.T = gR.Q * gL.T + gL.P * gR.T;
                    break;
            }
        }

        /// <summary>
        /// Depth-limited splitter for BigInteger B values, used above 504,000 terms; it fans out
        /// six levels, up to 64 concurrent ranges, before handing off.
        /// </summary>
        private static void Binary(
            int depth, Func<int, long> A, Func<int, BigInteger> B, Func<int, BigInteger> Q,
                int n, int m, ref Terms g)
        {
            int mid = (n + m) / 2;
            Terms gL = default(Terms), gR = default(Terms);
            if (depth < 6)
            {
                Parallel.Invoke(
                    () => Binary(depth + 1, A, B, Q, n, mid, ref gL),
                    () => Binary(depth + 1, A, B, Q, mid, m, ref gR));
            }
            else
            {
                Binary(A, B, Q, n, mid, ref gL);
                Binary(A, B, Q, mid, m, ref gR);
            }
            g.P = gL.P * gR.P;
            g.Q = gL.Q * gR.Q;
            g.R = 1;
            g.T = gR.Q * gL.T + gL.P * gR.T;
        }

        /// <summary>
        /// Leaf splitter for BigInteger B, so no widening is needed; halves run in parallel only
        /// when each has more than 100 terms.
        /// </summary>
        private static void Binary(
            Func<int, long> A, Func<int, BigInteger> B, Func<int, BigInteger> Q,
                int n, int m, ref Terms g)
        {
            int len = m - n;
            switch (len)
            {
                case 1:
                    g.P = B(n);
                    g.Q = Q(n);
                    g.R = 1;
                    g.T = g.P * A(n);
                    break;
                case 2: case 3: // small speed improvement
                    BigInteger Qn = Q(n), Qn1 = Q(n + 1);
                    g.P = B(n) * B(n + 1);
                    g.Q = Qn * Qn1;
                    g.R = 1;
                    g.T = (Qn1 * A(n) +
                            B(n + 1) * A(n + 1)) * B(n);
                    if (len == 3)
                    {
                        BigInteger Qn2 = Q(n + 2);
                        BigInteger Tn2a = B(n + 2) * A(n + 2);
                        g.Q *= Qn2;
                        g.T = Qn2 * g.T + g.P * Tn2a;
                        g.P *= B(n + 2);
                    }
                    break;
                case 0:
                    break;
                default:
                    int mid = (n + m) / 2;
                    Terms gL = default(Terms), gR = default(Terms);
                    if (mid - n > 100)
                    {
                        Parallel.Invoke(
                            () => Binary(A, B, Q, n, mid, ref gL),
                            () => Binary(A, B, Q, mid, m, ref gR));
                    }
                    else
                    {
                        Binary(A, B, Q, n, mid, ref gL);
                        Binary(A, B, Q, mid, m, ref gR);
                    }
                    g.P = gL.P * gR.P;
                    g.Q = gL.Q * gR.Q;
                    g.R = 1;
                    g.T = gR.Q * gL.T + gL.P * gR.T;
                    break;
            }
        }

        /// <summary>
        /// Computes the sum of the terms k to n-1 of the exponential series of x/m,
        /// relative to the term k-1.
        /// </summary>
        /// <param name="x">The numerator of the argument.</param>
        /// <param name="m">The denominator of the argument.</param>
        /// <param name="k">The index of the first term.</param>
        /// <param name="n">The index past the last term.</param>
        /// <param name="precision">The precision.</param>
        /// <returns>The sum of the series.</returns>
        public static BigFloat Compute(BigInteger x, BigInteger m, int k, int n, AccuracyGoal precision)
        {
            if (k == n)
                return BigFloat.One;

            // For k = 0, T/Q is the partial sum of (x/m)^j / j! for j below n; for k > 0 it is the
            // sum of term j over term k−1 for j from k to n−1.
            Terms g = default(Terms);
            Compute(x, m, k, n, ref g);
            return BigFloat.FromRational(g.T, g.Q, precision, RoundingMode.TowardsNearest);
        }

        /// <summary>
        /// Exponential splitter: term j over term j−1 is x/(j·m), so each term has P = x and Q =
        /// j·m. Term 0 instead has P = Q = 1, so T/Q is the plain partial sum when the range starts
        /// at 0. The recursion is sequential.
        /// </summary>
        private static void Compute(BigInteger x, BigInteger m, int n, int t, ref Terms g)
        {
            int len = t - n;
            switch (len)
            {
                case 1:
                    g.P = n != 0 ? x : BigInteger.One;
                    g.Q = n == 0 ? BigInteger.One : n * m;
                    g.R = 1;
                    g.T = g.P;
                    break;
                // Two terms by the merge rule: Qn1·Pn + Pn·x. Example with n = 0, x = 1, m = 2: Q
                // = 2 and T = (2 + 1)·1 = 3, so T/Q = 1.5 = 1 + 1/2.
                case 2: case 3:
                    BigInteger Pn = n == 0 ? BigInteger.One : x;
                    BigInteger Qn = n == 0 ? BigInteger.One : m * n;
                    BigInteger Qn1 = m * (n + 1);
                    g.P = Pn * x;
                    g.Q = Qn * Qn1;
                    g.R = 1;
                    g.T = (Qn1 + x) * Pn;
                    if (len == 3)
                    {
                        // The third term's own T equals its P = x, and scaled by the left P that
                        // is the extended g.P, which is why T adds g.P after P is updated.
                        BigInteger Qn2 = (n + 2) * m;
                        g.Q *= Qn2;
                        g.P *= x;
                        g.T = Qn2 * g.T + g.P;
                    }
                    break;
                case 0:
                    break;
                default:
                    int mid = (n + t) / 2;
                    Terms gL = default(Terms), gR = default(Terms);
                    Compute(x, m, n, mid, ref gL);
                    Compute(x, m, mid, t, ref gR);
                    g.P = gL.P * gR.P;
                    g.Q = gL.Q * gR.Q;
                    g.R = 1;
                    g.T = gR.Q * gL.T + gL.P * gR.T;
                    break;
            }
        }

        #region The asymptotically fast algorithm

        /// <summary>
        /// Computes the sine and cosine of a number.
        /// </summary>
        /// <param name="x">The value whose sine and cosine are to be computed.</param>
        /// <param name="precision">The precision.</param>
        /// <param name="result">The sine of <paramref name="x"/>.</param>
        /// <param name="rest">The cosine of <paramref name="x"/>.</param>
        public static void Compute(BigFloat x, AccuracyGoal precision, out BigFloat result, out BigFloat rest)
        {
            // Only the sine changes sign for negative x, so all the work uses |x|.
            var sign = x < 0;

            // The first chunk takes the integer part and the first 8 fractional bits: x = 0.3
            // scales to 76.8, so the first argument is 76/256 = 0.296875.
            int scale = 8;
            x = BigFloat.ScaleByPowerOfTwo(BigFloat.Abs(x), scale);
            var x2 = (BigInteger)x;
            var m = BigInteger.One << scale;

            if (x2.IsZero)
            {
                result = BigFloat.Zero;
                rest = BigFloat.One;
            }
            else
            {
                Compute(x2, m, precision, out result, out rest);
                // The chunk routine returns cosine minus one, so 1 is added back here.
                rest = rest + 1;
            }

            // Each later chunk scales the remaining fraction by 2^(scale − lastScale), so chunks
            // are 24, then 32, 64, 128… bits wide. Each chunk's value is below 2^−lastScale, which
            // keeps its series short. The loop ends once no fractional bits remain.
            int lastScale = scale;
            scale = 32;
            while (!x.IsInteger)
            {
                x = BigFloat.ScaleByPowerOfTwo(BigFloat.FractionalPart(x), scale - lastScale);
                m = BigInteger.One << scale;
                x2 = (BigInteger)x;
                BigFloat arc, remainder;
                Compute(x2, m, precision, out arc, out remainder);
                // A zero chunk leaves both running results unchanged. Otherwise, with c as the
                // chunk's cosine minus one, sin(a+b) = sin a + (sin a·c + cos a·sin b) and
                // cos(a+b) = cos a + (cos a·c − sin a·sin b); xx holds the new sine so that the
                // cosine update still reads the old one.
                if (!arc.IsZero)
                {
                    var xx = BigFloat.Add(result, BigFloat.Add(result * remainder, rest * arc, precision), precision);
                    rest = BigFloat.Add(rest, BigFloat.Subtract(rest * remainder, result * arc, precision, RoundingMode.TowardsNearest), precision);
                    result = xx;
                }
                lastScale = scale;
                scale *= 2;
            }

            if (sign) result = -result;
        }

        /// <summary>
        /// Computes the sine and the cosine minus one of the rational number n/m.
        /// </summary>
        /// <param name="n">The numerator of the argument.</param>
        /// <param name="m">The denominator of the argument.</param>
        /// <param name="precision">The desired precision.</param>
        /// <param name="result">An output parameter to which the approximation of the sine is written.</param>
        /// <param name="rest">An output parameter, to which the cosine minus one is written.</param>
        public static void Compute(BigInteger n, BigInteger m, AccuracyGoal precision, out BigFloat result, out BigFloat rest)
        {
            // estimate of the number of terms of the series
            var l = (n.BitCount - m.BitCount); // base-2 logarithmus of x
            // b is the target precision in decimal digits (log10 2 per bit), and l estimates log2
            // of n/m from bit lengths, turned into a natural log with ln 2. kappa rises with
            // precision and falls as the argument shrinks; its divisor is clamped at 0.65.
            var b = precision.BinaryPrecision * 0.3010299956639812;
            var kappa = 1 + ((int)System.Math.Ceiling(2.7 * b / System.Math.Max(.65, System.Math.Log(b) - l * 0.6931471805599453 - 1.0)) + 1) / 2;

            // When the estimate is at most one term, both outputs are set to zero without summing
            // the series.
            if (kappa <= 1)
            {
                result = rest = BigFloat.Zero;
                return;
            }

            // Cache of powers of −n² keyed by exponent, shared with the splitting routine; key 2
            // must be present because the two- and four-term cases read it with no lookup check.
            var powerOfX = new Dictionary<int, BigInteger>();
            var X2_ = n * n;
            powerOfX[1] = -X2_;
            if (kappa > 1)
                powerOfX[2] = X2_ * X2_;

            result = Compute(n, m, 0, kappa, precision, powerOfX);

            // Cosine minus one comes from the sine as −s²/(√(1−s²)+1), which equals √(1−s²) − 1
            // without subtracting nearly equal numbers when s is small; it gives the
            // nonnegative-cosine root.
            var sine2 = result * result;
            rest = -sine2 / (BigFloat.Sqrt(1 - sine2) + 1);
        }

        /// <summary>
        /// For sin(y), term k over term k−1 is −y²/(2k(2k+1)); k = 1 gives 2·3 = 6. The long cast
        /// keeps the product from overflowing int.
        /// </summary>
        private static long computeSineFactor(int k)
        {
            return (2 * k) * (long)(2 * k + 1);
        }

        /// <summary>
        /// Computes the sine of x/m from the first n terms of its series, or, for nonzero k,
        /// the sum of the terms k to n-1 relative to the term k-1.
        /// </summary>
        /// <param name="x">The numerator of the argument.</param>
        /// <param name="m">The denominator of the argument.</param>
        /// <param name="k">The index.</param>
        /// <param name="n">The index past the last term.</param>
        /// <param name="precision">The precision.</param>
        /// <param name="powerOfX">A cache of powers of the square of the argument.</param>
        /// <returns>The value of the series.</returns>
        public static BigFloat Compute(BigInteger x, BigInteger m, int k, int n, AccuracyGoal precision, Dictionary<int, BigInteger> powerOfX)
        {
            // For k = 0 the first term x/m is factored out: the sum starts at index 1, and the
            // result is (x/m)(1 + T/Q) = x(T+Q)/(mQ).
            bool kk = k == 0;
            if (kk) k = k + 1;
            if (k == n)
            {
                if (!kk) return BigFloat.One;
                else return BigFloat.Zero;
            }

            Terms g = default(Terms);
            // Passing −x² and m² makes each term ratio −x²/(m²·2k(2k+1)), as the sine series
            // needs.
            Compute(-x * x, m * m, computeSineFactor, k, n, ref g, powerOfX);

            if (kk)
                return BigFloat.FromRational(
                    x * (g.T + g.Q), m * g.Q, precision, RoundingMode.TowardsNearest);
            else
                return BigFloat.FromRational(
                    g.T, g.Q, precision, RoundingMode.TowardsNearest);
        }

        /// <summary>
        /// Sine splitter; x is already the negated square and m the squared denominator. A range's
        /// P is x raised to the range length, so it is cached in powerOfX by length; T is written
        /// out directly for up to four terms.
        /// </summary>
        private static void Compute(BigInteger x, BigInteger m, Func<int, long> A,
            int n, int t, ref Terms g, Dictionary<int, BigInteger> powerOfX)
        {
            int len = t - n;
            g.R = 1;
            switch (len)
            {
                case 1:
                    g.P = x;
                    g.Q = A(n) * m;
                    g.T = g.P;
                    break;
                case 2:
                    BigInteger TOfN = m * A(n);
                    BigInteger TOfN1 = m * A(n + 1);
                    g.P = powerOfX[2];
                    g.Q = TOfN * TOfN1;
                    g.R = 1;
                    // Two terms by the merge rule: TOfN1·x + x·x.
                    g.T = (TOfN1 + x) * x;
                    break;
                case 3:
                    BigInteger Tn = m * A(n);
                    BigInteger Tn1 = m * A(n + 1);
                    BigInteger Tn2 = m * A(n + 2);
                    if (powerOfX.TryGetValue(3, out g.P))
                    {
                        // done
                    }
                    else g.P = powerOfX[3] = x * powerOfX[2];
                    g.Q = Tn * Tn1 * Tn2;
                    // Expands to x³ + x²·Tn2 + x·Tn1·Tn2, the three term ratios over the common
                    // denominator Tn·Tn1·Tn2.
                    g.T = g.P + x * Tn2 * (x + Tn1);
                    break;
                case 4:
                    BigInteger Tn0 = m * A(n);
                    BigInteger Tn11 = m * A(n + 1);
                    BigInteger Tn20 = m * A(n + 2);
                    BigInteger Tn3 = m * A(n + 3);
                    BigInteger XX = powerOfX[2];
                    if (powerOfX.TryGetValue(4, out g.P))
                    {
                        // done
                    }
                    else g.P = powerOfX[4] = XX * XX;
                    g.Q = Tn0 * Tn11 * Tn20 * Tn3;
                    // Horner form of x⁴ + x³·Tn3 + x²·Tn20·Tn3 + x·Tn11·Tn20·Tn3.
                    g.T = g.P + x * Tn3 * (XX + Tn20 * (x + Tn11));
                    break;
                case 0:
                    break;
                default:
                    int mid = (n + t) / 2;
                    Terms gL = default(Terms), gR = default(Terms);
                    Compute(x, m, A, n, mid, ref gL, powerOfX);
                    Compute(x, m, A, mid, t, ref gR, powerOfX);
                    // Both halves' P are powers of x, so their product is x^len and is reused by
                    // every later range of the same length.
                    if (powerOfX.TryGetValue(len, out g.P))
                    {
                        // done
                    }
                    else g.P = powerOfX[len] = gL.P * gR.P;
                    g.Q = gL.Q * gR.Q;
                    g.R = 1;
                    g.T = gR.Q * gL.T + gL.P * gR.T;
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Partial result of one term range: P is the product of term numerators, Q the product of
        /// denominators, and T/Q the range's sum relative to the term before it; every routine sets
        /// R to 1.
        /// </summary>
        private struct Terms
        {
            public BigInteger P;
            public BigInteger Q;
            public BigInteger R;
            public BigInteger T;
        }
    }
}
