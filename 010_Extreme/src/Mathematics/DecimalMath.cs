using System;

namespace Extreme.Mathematics
{
    /// <summary>
    /// Provides mathematical methods for decimal floating point types.
    /// </summary>
    public static class DecimalMath
    {
        /// <summary>
        /// Represents the natural logarithmic base, specified by the constant, e.
        /// </summary>
        public const decimal E = 2.71828182845904523536028747m;

        /// <summary>
        /// Represents the ratio of the circumference of a circle to its diameter,
        /// specified by the constant, π.
        /// </summary>
        public const decimal Pi = 3.1415926535897932384626433833m;

        private const decimal TwoPi = 6.2831853071795864769252867666m;
        private const decimal TwoPiHigh = 6.283185307179586476m;
        private const decimal TwoPiMiddle = 0.925286766559005768m;
        private const decimal TwoPiLow = 0.394338798750211641m;
        private const decimal TwoPiLowest = 0.9498m;
        private const decimal HalfPi = 1.5707963267948966192313216916m;
        private const decimal AngleToIndex = 25.464790894703253723021402140m;
        private const decimal IndexToAngle = 0.0392699081698724154807830423m;
        private const decimal Ln10 = 2.3025850929940456840179914547m;
        private const decimal LnOnePointOne = 0.0953101798043248600439521233m;

        private static decimal[] SineTable = new decimal[41] { 0.0m,
new decimal(-827245722, -993505760, 21282788, false, 28),
new decimal(-1537181284, 84562857, 42532761, false, 28),
new decimal(1076633708, -704203311, 63717150, false, 28),
new decimal(175023883, 1821551469, 84803293, false, 28),
new decimal(1437911981, 2063265574, 105758675, false, 28),
new decimal(146418894, 1394235938, 126550985, false, 28),
new decimal(-1193975971, -1193665570, 147148162, false, 28),
new decimal(-747225956, 1366355584, 167518448, false, 28),
new decimal(363442237, -1679960946, 187630432, false, 28),
new decimal(575174688, 1598672578, 207453104, false, 28),
new decimal(365832659, 2083683244, 226955898, false, 28),
new decimal(-31898672, 226337187, 246108743, false, 28),
new decimal(137410190, -958716448, 264882105, false, 28),
new decimal(219824370, 2116537748, 283247039, false, 28),
new decimal(-558777173, -841532996, 301175226, false, 28),
new decimal(756678746, -1094272429, 318639023, false, 28),
new decimal(-163933966, 1748809250, 335611502, false, 28),
new decimal(1133673757, 1967215280, 352066492, false, 28),
new decimal(566143638, 2129435133, 367978621, false, 28),
new decimal(-1380938011, 733767332, 383323354, false, 28),
new decimal(-2139896690, 75543291, 398077030, false, 28),
new decimal(3220576, -269527893, 412216899, false, 28),
new decimal(-2117609691, 1182302223, 425721161, false, 28),
new decimal(1534475420, 1887662001, 438568991, false, 28),
new decimal(1233967872, 30278769, 450740580, false, 28),
new decimal(-1098189739, 1162012730, 462217159, false, 28),
new decimal(-2134056592, 758608635, 472981033, false, 28),
new decimal(1625320226, -1666905602, 483015604, false, 28),
new decimal(-159534594, -23548812, 492305400, false, 28),
new decimal(-1548598314, 566139664, 500836098, false, 28),
new decimal(1912563859, 1319059566, 508594542, false, 28),
new decimal(-1786688650, -1881837663, 515568770, false, 28),
new decimal(-1160314508, 607940275, 521748029, false, 28),
new decimal(902432357, 332254339, 527122790, false, 28),
new decimal(-807434855, -526161216, 531684765, false, 28),
new decimal(101257005, 1313940370, 535426922, false, 28),
new decimal(-1782730626, 982170404, 538343489, false, 28),
new decimal(-1816562745, -2100423679, 540429969, false, 28),
new decimal(-53108085, -208759789, 541683145, false, 28),
1.0m };

        private static readonly decimal[] PowersOfTen = new decimal[29] { 1e0m,
1e1m, 1e2m, 1e3m, 1e4m, 1e5m, 1e6m, 1e7m, 1e8m, 1e9m,
1e10m, 1e11m, 1e12m, 1e13m, 1e14m,
1e15m, 1e16m, 1e17m, 1e18m,
1e19m, 1e20m, 1e21m,
1e22m, 1e23m, 1e24m,
1e25m, 1e26m, 1e27m,
1e28m };

        /// <summary>
        /// Evaluates the Taylor series of sine (into r) and cosine (into q) together for a small
        /// reduced angle. Each term comes from the previous one, so no factorials are formed. The
        /// loop stops only when the cosine term rounds to zero in decimal. Callers pass |v| of at
        /// most about half a table step (about 0.0196), so only a few terms are needed.
        /// </summary>
        private static void SinCosSeries(decimal v, out decimal r, out decimal q)
        {
            decimal d = v;
            v *= v;
            decimal c = -0.5m * v;
            // The sign is folded into v so both recurrences alternate sign without a separate
            // flag.
            v = -v;
            r = d;
            q = 1.0m + c;
            int i = 1;
            do
            {
                // Sine term k is the previous term times -v² / ((2i)(2i+1)). For example, the
                // second term is d·(-v²)/6.
                d *= v / (decimal)(2 * i * (2 * i + 1));
                r = r + d;
                i++;
                // The cosine term uses (2i)(2i-1) after the increment, so it stays one order
                // behind the sine term, as in 1 - v²/2 + v⁴/24.
                c *= v / (decimal)(2 * i * (2 * i - 1));
                q = q + c;
            } while (Math.Abs(c) > 0.0m);
        }

        /// <summary>
        /// Maps an angle onto a 160-step grid over one full turn. L receives the nearest grid index
        /// (0..159). The return value is the signed leftover angle in radians, within about half a
        /// step of that grid point. For example, v = 1 gives 1·AngleToIndex ≈ 25.46, so L = 25 and
        /// the result is ≈ 0.4648·IndexToAngle ≈ 0.01825.
        /// </summary>
        private static decimal ReduceAngle(decimal v, out int L)
        {
            bool flag = v < 0.0m;
            v = Math.Abs(v);
            decimal hi;
            decimal lo;
            decimal m;
            // m is the number of whole turns. Reduction works on |v|, and the sign is restored at
            // the end.
            m = Math.Truncate(v / TwoPi);
            hi = 0.0m;
            lo = 0.0m;
            // For up to two turns, the modulo on the index scale below is precise enough. Larger
            // multiples subtract m·2π explicitly, so the 160-step grid keeps the leftover
            // fraction.
            if (Math.Abs(m) > 2.0m)
            {
                // A turn count above 1e9 is split into 1e9-sized chunks (lo, hi, m). Each product
                // with a piece of 2π then stays within the digits a decimal can hold exactly.
                if (Math.Abs(m) > 1.0e9m)
                {
                    hi = Math.Truncate(m * 1.0e-9m);
                    m -= hi * 1.0e+9m;
                    if (Math.Abs(hi) > 1.0e+9m)
                    {
                        lo = Math.Truncate(hi * 1.0e-9m);
                        hi -= lo * 1.0e+9m;
                        // The largest chunk is subtracted first. The big terms then cancel before
                        // the small correction terms are applied, and those corrections keep their
                        // digits.
                        v -= lo * TwoPiHigh * 1.0e+9m * 1.0e+9m;
                    }
                    v -= hi * TwoPiHigh * 1.0e+9m;
                    if (lo != 0.0m) {
                        v -= lo * TwoPiMiddle;
                    }
                    // lo and hi are rescaled so they line up with TwoPiMiddle, TwoPiLow and
                    // TwoPiLowest. Each of these holds the next digits of 2π scaled up by 1e18.
                    hi *= 1.0e-9m;
                    lo *= 1.0e-18m;
                }
                v -= m * TwoPiHigh;
                // After each piece of 2π is applied, m shifts down by 1e-18, matching the scale of
                // the next, smaller piece.
                m *= 1.0e-18m;
                if (hi != 0.0m) {
                    v -= hi * TwoPiMiddle;
                    hi *= 1.0e-18m;
                }
                v -= m * TwoPiMiddle;
                m *= 1.0e-18m;
                if (lo != 0.0m) {
                    v -= lo * TwoPiLow;
                    lo *= 1.0e-18m;
                }
                if (hi != 0.0m) {
                    v -= hi * TwoPiLow;
                }
                if (lo != 0.0m) {
                    v -= lo * TwoPiLowest;
                }
                v -= m * TwoPiLow;
            }
            // AngleToIndex is 160/(2π) and IndexToAngle is 2π/160. The % 160 keeps the index
            // within one turn.
            v = v * AngleToIndex % 160.0m;
            // Rounding to the nearest index keeps the leftover within ±0.5 step, which keeps the
            // series in SinCosSeries short.
            L = (int)(v + 0.5m);
            v = (v - (decimal)L) * IndexToAngle;
            if (flag)
            {
                // A negative angle is mirrored: index L becomes 160 - L, and the leftover changes
                // sign.
                L = 160 - L;
                v = -v;
            }
            // L can reach 160 after rounding up or after mirroring L = 0. This folds it back to 0.
            L %= 160;
            return v;
        }

        /// <summary>
        /// Computes sine (Y) and cosine (Z) together. The angle is reduced to a grid point plus a
        /// small leftover. Table values for the grid point are combined with the series for the
        /// leftover through the angle-addition formulas.
        /// </summary>
        private static void SinCos(decimal X, out decimal Y, out decimal Z)
        {
            // Zero is returned exactly, without going through the reduction.
            if (X == 0.0m)
            {
                Y = 0.0m;
                Z = 1.0m;
            }
            else
            {
                int n;
                X = ReduceAngle(X, out n);
                decimal p, q;
                SinCosSeries(X, out p, out q);
                // s is the quarter turn (40 steps each) nearest to n. After the subtraction n lies
                // in -20..19, so k = |n| is at most 20 and both SineTable[k] and SineTable[40 - k]
                // stay in range. For example, n = 25 gives s = 1, n = -15, k = 15, m = -1.
                int s = (n + 20) / 40;
                n -= 40 * s;
                // s can be 4 when n is 140..159. The mask wraps that back to quarter 0.
                s &= 3;
                int k = Math.Abs(n);
                int m = n < 0 ? -1 : 1;
                // Each case rotates the table pair into the right quarter. SineTable[k] is used as
                // the sine of k steps and SineTable[40 - k] as its cosine, with m restoring the
                // sign of the offset.
                switch (s)
                {
                    case 0:
                        Z = SineTable[40 - k];
                        Y = (decimal)m * SineTable[k];
                        break;
                    case 1:
                        Z = (decimal)(-m) * SineTable[k];
                        Y = SineTable[40 - k];
                        break;
                    case 2:
                        Z = -SineTable[40 - k];
                        Y = (decimal)(-m) * SineTable[k];
                        break;
                    case 3:
                        Z = (decimal)m * SineTable[k];
                        Y = -SineTable[40 - k];
                        break;
                    default:
                        throw new InvalidOperationException();
                }
                // Angle addition: sin(a+b) = sin a·cos b + cos a·sin b, and cos(a+b) = cos a·cos b
                // - sin a·sin b. r holds the new sine so Y is not overwritten before Z uses it.
                decimal r = Y * q + Z * p;
                Z = Z * q - Y * p;
                Y = r;
            }
        }

        /// <summary>
        /// Returns the absolute value of a decimal-precision floating point number.
        /// </summary>
        /// <param name="value">A decimal-precision floating point number.</param>
        /// <returns>
        /// A decimal-precision floating point number, x, such that 0 ≤ x ≤ 
        /// <see cref="T:System.Decimal.MaxValue"/>.
        ///</returns>
        public static decimal Abs(decimal value)
        {
            return Math.Abs(value);
        }

        /// <summary>
        /// Returns the inverse cosine (arc cosine) of the specified number.
        /// </summary>
        /// <param name="value">A number representing a cosine.</param>
        /// <returns>
        /// The angle whose cosine is the specified value.
        /// </returns>
        public static decimal Acos(decimal value)
        {
            decimal V;
            decimal D;
            decimal DC;
            // Near ±1 the Newton step below divides by a sine close to zero. This branch uses
            // acos|v| = asin(√(1 - v²)) instead.
            if (Math.Abs(value) >= 0.99m)
            {
                if (value == 1.0m)
                {
                    return 0.0m;
                }
                else if (value == -1.0m)
                {
                    return Pi;
                }
                else if (Math.Abs(value) > 1.0m)
                {
                    throw new System.ArgumentOutOfRangeException("value");
                }
                decimal w = 1.0m - Abs(value);
                // √(w(2 - w)) equals √(1 - v²). Forming it from w = 1 - |v| avoids cancelling 1 -
                // v² directly. With |v| ≥ 0.99 the argument is at most about 0.141, so the inner
                // Asin never takes this branch again.
                decimal x = Sqrt(w * (2.0m - w));
                decimal z = Asin(x);
                if (value > 0.0m)
                {
                    return z;
                }
                else
                {
                    // For negative inputs, acos(-x) = π - acos(x).
                    return Pi - z;
                }
            }
            if (value == 0.0m)
            {
                return HalfPi;
            }
            // Starts from a double estimate and applies one Newton step on cos V = value: V -
            // (value - cos V)/sin V. This restores decimal precision from a double start.
            V = (decimal)Math.Acos((double)value);
            SinCos(V, out D, out DC);
            return V - (value - DC) / D;
        }

        /// <summary>
        /// Returns the inverse sine (arc sine) of the specified number.
        /// </summary>
        /// <param name="value">A number representing a sine.</param>
        /// <returns>
        /// The angle whose sine is the specified value.
        /// </returns>
        public static decimal Asin(decimal value)
        {
            decimal V;
            decimal D;
            decimal DC;
            // Same near-±1 rewrite as Acos: asin|v| = π/2 - asin(√(1 - v²)). The inner argument is
            // at most about 0.141, so recursion stops after one level.
            if (Math.Abs(value) >= 0.99m)
            {
                if (value == 1.0m)
                {
                    return HalfPi;
                }
                else if (value == -1.0m)
                {
                    return -HalfPi;
                }
                else if (Math.Abs(value) > 1.0m)
                {
                    throw new System.ArgumentOutOfRangeException("value");
                }
                decimal w = 1.0m - Abs(value);
                decimal x = Sqrt(w * (2.0m - w));
                decimal z = Asin(x);
                if (value > 0.0m)
                {
                    return HalfPi - z;
                }
                else
                {
                    return z - HalfPi;
                }
            }
            if (value == 0.0m)
            {
                return 0.0m;
            }
            // One Newton step on sin V = value from the double estimate: V + (value - sin V)/cos
            // V.
            V = (decimal)Math.Asin((double)value);
            SinCos(V, out D, out DC);
            return V + (value - D) / DC;
        }

        /// <summary>
        /// Returns the angle whose tangent is the specified number.
        /// </summary>
        /// <param name="value">A number representing a tangent.</param>
        /// <returns>
        /// The angle whose tangent is the specified value.
        /// </returns>
        public static decimal Atan(decimal value)
        {
            decimal V;
            decimal D;
            decimal DC;
            decimal t;

            // For |value| > 1e6, atan(x) = ±π/2 - atan(1/x). The iteration below is then always
            // started from a moderate argument.
            if (Math.Abs(value) > 1000000.0m)
            {
                decimal om = Atan(1.0m / value);
                if (value > 0.0m)
                {
                    return HalfPi - om;
                }
                else
                {
                    return -(HalfPi + om);
                }
            }
            // Iterates from the double estimate. The step cos²V·(value - tan V) is a Newton step
            // for tan V = value. It converges quadratically, so the 1e-15 stop leaves the next
            // step's error well below decimal resolution.
            V = (decimal)Math.Atan((double)value);
            do
            {
                SinCos(V, out D, out DC);
                t = DC * (DC * value - D);
                V = V + t;
            } while (Math.Abs(t) > 1.0e-15m);
            return V;
        }

        /// <summary>
        /// Returns the angle whose tangent is the quotient of two specified
        /// numbers.
        /// </summary>
        /// <param name="yValue">The y coordinate of the point to form the angle with.</param>
        /// <param name="xValue">The x coordinate of the point to form the angle with.</param>
        /// <returns>
        /// An angle, θ, measured in radians, such that -π ≤ θ ≤ π, and 
        /// tan(θ) = y / x, where
        /// (x, y) is a point in the Cartesian plane. Observe the following:
        /// <list type="bullet">
        /// <item>For (x, y) in quadrant 1, 0 ≤ θ ≤ π/2.</item>
        /// <item>For (x, y) in quadrant 2, π/2 &lt; θ ≤  π.</item>
        /// <item>For (x, y) in quadrant 3, -π &lt; θ ≤ -π/2.</item>
        /// <item>For (x, y) in quadrant 4, -π/2 &lt; θ ≤ 0.</item>
        /// <item>For points on the boundaries of the quadrants, the return value
        ///    is the close approximation of the exact value.</item>
        /// </list>
        /// </returns>
        public static decimal Atan2(decimal yValue, decimal xValue)
        {
            decimal Q, V;

            // (0, 0) has no angle and is rejected. A zero x with nonzero y reaches the first
            // branch, where Q = 0 gives ±π/2.
            if (xValue == 0.0m)
            {
                if (yValue == 0.0m)
                {
                    throw new System.ArgumentOutOfRangeException();
                }
            }

            // The ratio is taken with the larger magnitude in the denominator, so Q is at most 1
            // in magnitude. A Q that rounds to zero means the point lies on, or indistinguishably
            // close to, an axis.
            if (Abs(xValue) < Abs(yValue))
            {
                Q = xValue / yValue;
                if (Q == 0.0m)
                {
                    if (yValue > 0.0m)
                    {
                        return HalfPi;
                    }
                    else
                    {
                        return -HalfPi;
                    }
                }
                V = Atan(yValue / xValue);
                // Atan returns values in (-π/2, π/2). For x < 0 the result is moved by ±π into the
                // left half-plane so the range stays -π..π.
                if (xValue < 0.0m)
                {
                    if (yValue > 0.0m)
                    {
                        return Pi + V;
                    }
                    else
                    {
                        return V - Pi;
                    }
                }
                else
                {
                    return V;
                }
            }
            else
            {
                // y = 0 makes Q zero, which gives 0 for positive x and π for negative x.
                Q = yValue / xValue;
                if (Q == 0.0m)
                {
                    if (xValue > 0.0m)
                    {
                        return 0.0m;
                    }
                    else
                    {
                        return Pi;
                    }
                }
                else
                {
                    // The angle is taken from the y axis: θ = ±π/2 - atan(x/y).
                    decimal S = Atan(xValue / yValue);
                    if (yValue > 0.0m)
                    {
                        return HalfPi - S;
                    }
                    else
                    {
                        return -S - HalfPi;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the smallest integer greater than or equal to the specified
        /// decimal-precision floating-point number.
        /// </summary>
        /// <param name="value">A decimal-precision floating-point number.</param>
        /// <returns>
        /// The smallest integer greater than or equal to <paramref name="value"/>.
        /// </returns>
        public static decimal Ceiling(decimal value)
        {
            return Math.Ceiling(value);
        }

        /// <summary>
        /// Returns the cosine of the specified angle.
        /// </summary>
        /// <param name="value">An angle, measured in radians.</param>
        /// <returns>The cosine of <paramref name="value"/>.</returns>
        public static decimal Cos(decimal value)
        {
            decimal S, C;
            SinCos(value, out S, out C);
            return C;
        }

        /// <summary>
        /// Returns the hyperbolic cosine of a specified angle.
        /// </summary>
        /// <param name="value">An angle, measured in radians.</param>
        /// <returns>
        /// The hyperbolic cosine of <paramref name="value"/>.
        /// </returns>
        public static decimal Cosh(decimal value)
        {
            decimal exp = Exp(Math.Abs(value));

            // Exp returns 0 only below its underflow limit. Exp(|value|) is never negative, so
            // this guard covers a zero result before 1/exp is formed.
            if (exp == 0.0m)
            {
                throw new System.OverflowException();
            }

            return 0.5m * (exp + 1.0m / exp);
        }

        /// <summary>
        /// Returns e raised to the specified power.
        /// </summary>
        /// <param name="value">A decimal-precision floating-point number that specifies 
        /// a power.</param>
        /// <returns>
        /// A decimal-precision floating-point number that indicates the result of raising e
        /// to the indicated power.
        /// </returns>
        public static decimal Exp(decimal value)
        {
            // Above this bound Exp throws OverflowException. Below the negative bound it returns
            // 0.
            if (value > 66.542129333754749704054283660m)
            {
                throw new OverflowException();
            }
            if (value < -66.774967696827324836521752186m)
            {
                return 0.0m;
            }

            if (value == 0.0m)
            {
                return 1.0m;
            }
            if (value == 1.0m)
            {
                return E;
            }

            // The series runs on |value|, and a negative input is inverted at the end.
            bool rev = value < 0.0m;
            if (rev)
            {
                value = -value;
            }

            // Range reduction: value = iv·ln10 + jv·ln1.1 + r. iv is ln10 rounded to the nearest
            // multiple, capped at 28 so 10^iv fits a decimal, which leaves |value| ≤ ln10. jv is
            // floored, so 0 ≤ r < ln1.1 and the
            // series terms stay positive and shrink fast. jv can be negative. For example, value =
            // 3 gives iv = 1, leftover ≈ 0.697, jv = 7 and r ≈ 0.030.
            int iv = Math.Min(28, (int)Math.Floor(value / Ln10 + 0.5m));
            value -= (decimal)iv * Ln10;
            int jv = (int)Math.Floor(value / LnOnePointOne);
            value -= (decimal)jv * LnOnePointOne;

            decimal sum = 1.0m;
            decimal a = value;
            int k = 1;
            // The loop ends when a term rounds to zero. An exact r = 0 skips the loop and leaves
            // sum = 1.
            while (a > 0.0m)
            {
                sum += a;
                k++;
                a *= value / (decimal)k;
            }

            // Pow(10, iv) and Pow(1.1m, jv) take the integer-exponent overload, which handles a
            // negative jv by inversion. A negative input divides by 10^iv last, so the result is
            // rounded once.
            if (rev)
            {
                return 1.0m / (sum * Pow(1.1m, jv)) / Pow(10, iv);
            }
            return sum * Pow(10, iv) * Pow(1.1m, jv);
        }

        /// <summary>
        /// Returns the largest integer less than or equal to the specified 
        /// decimal-precision floating-point number.
        /// </summary>
        /// <param name="value">A decimal-precision floating-point number.</param>
        /// <returns>
        /// The largest integer less than or equal to <paramref name="value"/>.
        /// </returns>
        public static decimal Floor(decimal value)
        {
            return Math.Floor(value);
        }

        /// <summary>
        /// Returns the natural (base <see cref="DecimalMath.E"/>) logarithm of a 
        /// specified number.
        /// </summary>
        /// <param name="value">A number whose logarithm is to be found.</param>
        /// <returns>
        /// The natural logarithm of <paramref name="value"/>.
        /// </returns>
        public static decimal Log(decimal value)
        {
            // 1 returns an exact 0. Zero throws OverflowException and negatives throw
            // ArgumentOutOfRangeException.
            if (value == 1.0m)
            {
                return 0.0m;
            }

            if (value <= 0.0m)
            {
                if (value == 0.0m)
                {
                    throw new System.OverflowException();
                }
                else
                {
                    throw new System.ArgumentOutOfRangeException("value");
                }
            }

            // Starts from the double logarithm and applies one Newton step on e^y = value: y +
            // (value - e^y)/e^y.
            decimal y = (decimal)Math.Log((double)value);
            decimal a = Exp(y);
            return y + (value - a) / a;
        }

        /// <summary>
        /// Returns the logarithm of a specified number in a
        /// specified base.
        /// </summary>
        /// <param name="value">A number whose logarithm is to be found.</param>
        /// <param name="newBase">The base of the logarithm.</param>
        /// <returns>
        /// The logarithm of <paramref name="value"/> using <paramref name="newBase"/> 
        /// as the base.
        /// </returns>
        public static decimal Log(decimal value, decimal newBase)
        {
            // The checks run in this order. A value of 1 returns 0 even for base 1, zero input
            // throws, and a value equal to the base returns exactly 1.
            if (newBase <= 0.0m)
            {
                throw new System.ArgumentOutOfRangeException("newBase");
            }
            if (value == 1.0m)
            {
                return 0.0m;
            }
            if (newBase == 1.0m)
            {
                throw new System.OverflowException();
            }
            if (value == 0.0m)
            {
                throw new System.OverflowException();
            }
            if (newBase == 10.0m)
            {
                return Log10(value);
            }
            if (value == newBase)
            {
                return 1.0m;
            }
            return Log(value) / Log(newBase);
        }

        /// <summary>
        /// Returns the base 10 logarithm of a specified number.
        /// </summary>
        /// <param name="value">A number whose logarithm is to be found.</param>
        /// <returns>
        /// The base 10 logarithm of <paramref name="value"/>.
        /// </returns>
        public static decimal Log10(decimal value)
        {
            int sgn = Math.Sign(value);

            if (sgn == 0)
            {
                throw new System.OverflowException();
            }
            else if (sgn < 0)
            {
                throw new System.ArgumentOutOfRangeException("value");
            }

            // Exact powers of ten return an exact integer result. Integers are looked up directly
            // in the sorted PowersOfTen table. For non-integers below 1 the reciprocal is looked
            // up, so 0.001 → 1000 → -3. Any other value falls through to Log(value)/ln10.
            if (value == Round(value))
            {
                int k = System.Array.BinarySearch(PowersOfTen, value);
                if (k >= 0)
                {
                    return k;
                }
            }
            else if (value < 1.0m)
            {
                decimal w = 1.0m / value;
                int k = System.Array.BinarySearch(PowersOfTen, w);
                if (k >= 0)
                {
                    return -k;
                }
            }

            return Log(value) / Ln10;
        }

        /// <summary>
        /// Returns the larger of two decimal-precision floating-point numbers.
        /// </summary>
        /// <param name="value1">The first of two decimal-precision floating-point 
        /// numbers to compare.</param>
        /// <param name="value2">The second of two decimal-precision floating-point 
        /// numbers to compare.</param>
        /// <returns>
        /// The larger of <paramref name="value1"/> or <paramref name="value2"/>.
        /// </returns>
        public static decimal Max(decimal value1, decimal value2)
        {
            return Math.Max(value1, value2);
        }

        /// <summary>
        /// Returns the smaller of two decimal-precision floating-point numbers.
        /// </summary>
        /// <param name="value1">The first of two decimal-precision floating-point 
        /// numbers to compare.</param>
        /// <param name="value2">The second of two decimal-precision floating-point 
        /// numbers to compare.</param>
        /// <returns>
        /// The smaller of <paramref name="value1"/> or <paramref name="value2"/>.
        /// </returns>
        public static decimal Min(decimal value1, decimal value2)
        {
            return Math.Min(value1, value2);
        }

        /// <summary>
        /// Returns a specified decimal-precision floating-point number raised to the 
        /// specified power.
        /// </summary>
        /// <param name="value">A decimal-precision floating-point number to be raised to a 
        /// power.</param>
        /// <param name="exponent">A decimal-precision floating-point number that specifies a 
        /// power.</param>
        /// <returns>
        /// The number <paramref name="value"/> raised to the power 
        /// <paramref name="exponent"/>.
        /// </returns>
        public static decimal Pow(decimal value, decimal exponent)
        {
            // The cast to int throws OverflowException for exponents outside the Int32 range.
            // Integral exponents go to the repeated-multiplication overload, so negative bases are
            // allowed there.
            int iexp = (int)exponent;
            if (exponent == iexp)
            {
                return Pow(value, iexp);
            }
            else if (value == 0.0m)
            {
                if (exponent < 0.0m)
                {
                    throw new System.DivideByZeroException();
                }
                else
                {
                    return 0.0m;
                }
            }
            else if (value == 1.0m)
            {
                return 1.0m;
            }
            else if (value < 0.0m)
            {
                throw new System.ArgumentOutOfRangeException("value");
            }
            else
            {
                decimal exp_trunc = Truncate(exponent);
                if (exp_trunc == (int)exp_trunc)
                {
                    // The exponent is split into an integer part done by multiplication and a
                    // fractional part done by Exp(f·Log(value)). Exp then sees a smaller argument.
                    // For example, 2^3.5 = 2³·e^(0.5·ln 2).
                    return Pow(value, iexp) * Exp((exponent - exp_trunc) * Log(value));
                }
                else
                {
                    return Exp(exponent * Log(value));
                }
            }
        }

        /// <summary>
        /// Returns a specified decimal-precision floating-point number raised to the 
        /// specified signed integer power
        /// </summary>
        /// <param name="value">A decimal-precision floating-point number to be raised to a 
        /// power.</param>
        /// <param name="exponent">A signed integer that specifies a power.</param>
        /// <returns>
        /// The number <paramref name="value"/> raised to the power 
        /// <paramref name="exponent"/>.
        /// </returns>
        public static decimal Pow(decimal value, int exponent)
        {
            if (exponent == 2)
            {
                return value * value;
            }
            else if (exponent == 3)
            {
                return value * value * value;
            }
            else
            {
                return PowInternal(value, exponent);
            }
        }

        /// <summary>
        /// Integer power by square-and-multiply. Small exponents are handled directly, and the
        /// general loop uses O(log n) multiplications.
        /// </summary>
        private static decimal PowInternal(decimal value, int exponent)
        {
            switch (exponent)
            {
                case 0:
                    return 1.0m;
                case 1:
                    return value;
                case 4:
                    {
                        value *= value;
                        return value * value;
                    }
                case 5:
                    {
                        decimal sqr = value * value;
                        return sqr * sqr * value;
                    }
            }

            if (value == 1.0m)
            {
                return value;
            }

            bool inverse = false;
            // Math.Abs throws OverflowException for int.MinValue.
            if (exponent < 0)
            {
                inverse = true;
                exponent = Math.Abs(exponent);
            }

            if (value == 0.0m)
            {
                if (inverse)
                {
                    throw new DivideByZeroException();
                }
                else
                {
                    return 0.0m;
                }
            }

            if (value == 1.0m)
            {
                return value;
            }
            else if (value == -1.0m)
            {
                if ((exponent & 1) != 0)
                {
                    return -1.0m;
                }
                else
                {
                    return 1.0m;
                }
            }

            if (inverse)
            {
                // A negative exponent inverts the base once up front, so the loop always works
                // with a positive exponent.
                value = 1.0m / value;
            }
            decimal S = value;
            decimal P = 1.0m;
            // The exponent is read bit by bit from the lowest. S holds value^(2^i), and P collects
            // S for each set bit. For example, 13 = 1101b gives P = v·v⁴·v⁸.
            for (; ; )
            {
                if ((exponent & 1) != 0)
                {
                    P *= S;
                }
                exponent >>= 1;
                // Squaring stops once the last bit is used, which avoids an extra S·S that could
                // overflow.
                if (exponent == 0)
                {
                    break;
                }
                else
                {
                    S *= S;
                }
            }
            return P;
        }

        /// <summary>
        /// Rounds a decimal-precision floating-point value to the nearest integral 
        /// value.
        /// </summary>
        /// <param name="value">A decimal-precision floating-point number to be rounded.</param>
        /// <returns>
        /// The integer nearest <paramref name="value"/>. If the fractional component of
        /// <paramref name="value"/> is halfway between two integers, one of which is
        /// even and the other odd, the even number is returned.
        /// </returns>
        public static decimal Round(decimal value)
        {
            return Math.Round(value);
        }

        /// <summary>
        /// Rounds a decimal-precision floating-point value to a specified number of 
        /// fractional digits.
        /// </summary>
        /// <param name="value">A decimal-precision floating-point number to be rounded.</param>
        /// <param name="decimals">The number of fractional digits in the return value.</param>
        /// <returns>
        /// The number nearest to <paramref name="value"/> that contains a number of
        /// fractional digits equal to <paramref name="decimals"/>. If the fractional 
        /// component of <paramref name="value"/> is halfway between two numbers, one of
        /// which is even and the other odd, the even number is returned.
        /// </returns>
        public static decimal Round(decimal value, int decimals)
        {
            return Math.Round(value, decimals);
        }

        /// <summary>
        /// Rounds a decimal-precision floating-point value to the nearest integral 
        /// value, and rounds midpoint values according to an argument.
        /// </summary>
        /// <param name="value">A decimal-precision floating-point number to be rounded.</param>
        /// <param name="mode">A value that specifies how to round 
        /// <paramref name="value"/> if it is midway between two other numbers.</param>
        /// <returns>
        /// The integer nearest <paramref name="value"/>. If <paramref name="value"/> is
        /// halfway between two integers, one of which is even and the other odd, then
        /// <paramref name="mode"/> determines which of the two is returned.
        /// </returns>
        public static decimal Round(decimal value, MidpointRounding mode)
        {
            return Math.Round(value, mode);
        }

        /// <summary>
        /// Rounds a decimal-precision floating-point value to the nearest integral 
        /// value, and rounds midpoint values according to an argument.
        /// </summary>
        /// <param name="decimals">The number of fractional digits in the return value.</param>        
        /// <param name="mode">A value that specifies how to round 
        /// <paramref name="value"/> if it is midway between two other numbers.</param>
        /// <param name="value">A decimal-precision floating-point number to be rounded.</param>
        /// <returns>
        /// The number nearest to <paramref name="value"/> that contains a number of
        /// fractional digits equal to <paramref name="decimals"/>. If <paramref name="value"/>
        /// is halfway between two numbers, one of which is even and the other odd, then
        /// <paramref name="mode"/> determines which of the two is returned.
        /// </returns>
        public static decimal Round(decimal value, int decimals, MidpointRounding mode)
        {
            return Math.Round(value, decimals, mode);
        }

        /// <summary>
        /// Returns an <see cref="T:System.Int32"/> indicating the sign of a 
        /// decimal-precision floating-point number.
        /// </summary>
        /// <param name="value">A decimal-precision floating-point number.</param>
        /// <returns>
        /// A number that indicates the sign of <paramref name="value"/>, as described in
        /// the following table.
        /// <list type="table">
        /// <listheader>
        /// <description>Return value</description>
        /// <description>Condition</description>
        /// </listheader>
        /// <item>
        /// <description>-1</description>
        /// <description><paramref name="value"/> is less than zero.</description>
        /// </item>
        /// <item>
        /// <description>0</description>
        /// <description><paramref name="value"/> is equal to zero.</description>
        /// </item>
        /// <item>
        /// <description>1</description>
        /// <description><paramref name="value"/> is greater than zero.</description>
        /// </item>
        /// </list>
        /// </returns>
        public static int Sign(decimal value)
        {
            return Math.Sign(value);
        }

        /// <summary>
        /// Returns the sine of a specified angle.
        /// </summary>
        /// <param name="angle">An angle, measured in radians.</param>
        /// <returns>The sine of <paramref name="angle"/>.</returns>
        public static decimal Sin(decimal angle)
        {
            decimal S, C;
            SinCos(angle, out S, out C);
            return S;
        }

        /// <summary>
        /// Returns the hyperbolic sine of the specified angle.
        /// </summary>
        /// <param name="value">An angle, measured in radians.</param>
        /// <returns>
        /// The hyperbolic sine of <paramref name="value"/>.
        /// </returns>
        public static decimal Sinh(decimal value)
        {
            decimal exp;
            if (value == 0.0m)
            {
                return 0.0m;
            }
            else if (value > 0.0m)
            {
                exp = Exp(value);
                return 0.5m * (exp - 1.0m / exp);
            }
            else
            {
                exp = Exp(-value);
                return 0.5m * (-exp + 1.0m / exp);
            }
        }

        /// <summary>
        /// Returns the square root of a specified number.
        /// </summary>
        /// <param name="value">A decimal-precision floating-point number.</param>
        /// <returns>
        /// The positive square root of <paramref name="value"/>. 
        /// </returns>
        public static decimal Sqrt(decimal value)
        {
            if (value < 0.0m)
            {
                throw new System.ArgumentOutOfRangeException("value");
            }
            else if (value == 0.0m)
            {
                return 0.0m;
            }

            // One Newton (Heron) step from the double estimate, (y + value/y)/2, restores decimal
            // precision.
            decimal y = (decimal)Math.Sqrt((double)value);
            return 0.5m * (y + value / y);
        }

        /// <summary>
        /// Returns sqrt(a^2 + b^2) without undue overflow or underflow at intermediate 
        /// stages of the computation.
        /// </summary>
        /// <param name="a">A decimal-precision floating-point number.</param>
        /// <param name="b">A decimal-precision floating-point number.</param>
        /// <returns>The value of sqrt(a^2 + b^2).</returns>
        public static decimal Hypot(decimal a, decimal b)
        {
            decimal div;

            if (a == 0.0m)
            {
                return Math.Abs(b);
            }
            else if (b == 0.0m)
            {
                return Math.Abs(a);
            }
            else
            {
                a = Math.Abs(a);
                b = Math.Abs(b);

                // The larger magnitude is factored out, so div ≤ 1 and div² cannot overflow. For
                // example, (3, 4) gives 4·√(1 + 0.5625) = 5.
                if (a > b)
                {
                    div = b / a;
                    return a * Sqrt(1.0e+0m + div * div);
                }
                else
                {
                    div = a / b;
                    return b * Sqrt(1.0e+0m + div * div);
                }
            }
        }

        /// <summary>
        /// Returns the tangent of the specified angle.
        /// </summary>
        /// <param name="angle">An angle, measured in radians.</param>
        /// <returns>The tangent of <paramref name="angle"/>.</returns>
        public static decimal Tan(decimal angle)
        {
            decimal S, C;
            SinCos(angle, out S, out C);
            // Divides by the cosine, so angles where the cosine rounds to exactly zero throw
            // DivideByZeroException.
            return S / C;
        }

        /// <summary>
        /// Returns the hyperbolic tangent of the specified angle.
        /// </summary>
        /// <param name="value">An angle, measured in radians.</param>
        /// <returns>
        /// The hyperbolic tangent of <paramref name="value"/>.
        /// </returns>
        public static decimal Tanh(decimal value)
        {
            if (value == 0.0m)
            {
                return 0.0m;
            }

            decimal exp;

            // For |value| > 10, tanh is formed from e^(-2|x|), which stays small. The general form
            // would divide values that differ in only their lowest digits.
            if (value < -10m)
            {
                exp = Exp(2.0m * value);
                return (exp - 1.0m) / (exp + 1.0m);
            }
            else if (value > 10m)
            {
                exp = Exp(-2.0m * value);
                return (1.0m - exp) / (1.0m + exp);
            }
            else
            {
                decimal exp_p, exp_n;
                // Exp is evaluated on |value| and the reciprocal gives the other exponential, so
                // Exp always receives a non-negative argument here.
                if (value < 0.0m)
                {
                    exp_n = Exp(-value);
                    exp_p = 1 / exp_n;
                    return (exp_p - exp_n) / (exp_p + exp_n);
                }
                else
                {
                    exp_p = Exp(value);
                    exp_n = 1 / exp_p;
                    return (exp_p - exp_n) / (exp_p + exp_n);
                }
            }
        }

        /// <summary>
        /// Calculates the integral part of a specified decimal-precision floating-point 
        /// number.
        /// </summary>
        /// <param name="value">A number to truncate.</param>
        /// <returns>
        /// The integral part of <paramref name="value"/>; that is, the number that 
        /// remains after any fractional digits have been discarded.
        /// </returns>
        public static decimal Truncate(decimal value)
        {
            return Math.Truncate(value);
        }
    }
}
