using System;
using System.Collections.Generic;

namespace Extreme.Mathematics.Random
{
    /// <summary>
    /// Generates the points of a Sobol sequence in Gray-code order, as 32-bit binary fractions. The
    /// first coordinate is the van der Corput sequence in base 2; each other coordinate has the next
    /// primitive polynomial over GF(2) (by degree, then by its coefficients), its initial direction
    /// numbers all 1.
    /// </summary>
    internal sealed class SobolSequenceGenerator
    {
        const int Bits = 32;
        readonly uint[][] directions;

        internal SobolSequenceGenerator(int dimension, int length)
        {
            if (dimension < 1) throw new ArgumentOutOfRangeException("dimension");
            if (length < 0) throw new ArgumentOutOfRangeException("length");
            directions = new uint[dimension][];
            directions[0] = new uint[Bits];
            for (int k = 0; k < Bits; k++) directions[0][k] = 1u << (Bits - 1 - k);
            int degree = 1;
            uint coefficients = 0;
            for (int j = 1; j < dimension; j++)
            {
                // The next primitive polynomial x^degree + a1 x^(degree-1) + ... + 1, with the middle
                // coefficients a1..a(degree-1) as the bits of coefficients.
                while (true)
                {
                    if (coefficients >= 1u << (degree - 1)) { degree++; coefficients = 0; }
                    uint polynomial = (1u << degree) | (coefficients << 1) | 1u;
                    coefficients++;
                    if (IsPrimitive(polynomial, degree)) break;
                }
                directions[j] = Directions(degree, coefficients - 1);
            }
        }

        /// <summary>The direction numbers of the polynomial of <paramref name="degree"/> with middle coefficients <paramref name="a"/>.</summary>
        static uint[] Directions(int degree, uint a)
        {
            var m = new uint[Bits];
            for (int k = 0; k < Bits; k++)
            {
                if (k < degree) { m[k] = 1; continue; }
                uint value = m[k - degree] ^ (m[k - degree] << degree);
                for (int i = 1; i < degree; i++)
                    if (((a >> (degree - 1 - i)) & 1) != 0) value ^= m[k - i] << i;
                m[k] = value;
            }
            var v = new uint[Bits];
            for (int k = 0; k < Bits; k++) v[k] = m[k] << (Bits - 1 - k);
            return v;
        }

        /// <summary>Whether the polynomial (its coefficients as bits) of <paramref name="degree"/> is primitive over GF(2).</summary>
        static bool IsPrimitive(uint polynomial, int degree)
        {
            ulong order = (1UL << degree) - 1;
            if (PowerOfX(order, polynomial, degree) != 1) return false;
            ulong rest = order;
            for (ulong q = 2; q * q <= rest; q++)
            {
                if (rest % q != 0) continue;
                if (PowerOfX(order / q, polynomial, degree) == 1) return false;
                while (rest % q == 0) rest /= q;
            }
            return rest == 1 || PowerOfX(order / rest, polynomial, degree) != 1;
        }

        /// <summary>x^e modulo the polynomial, over GF(2).</summary>
        static ulong PowerOfX(ulong e, uint polynomial, int degree)
        {
            ulong result = 1, power = degree == 1 ? (2UL ^ polynomial) : 2UL;
            while (e > 0)
            {
                if ((e & 1) != 0) result = MultiplyMod(result, power, polynomial, degree);
                power = MultiplyMod(power, power, polynomial, degree);
                e >>= 1;
            }
            return result;
        }

        static ulong MultiplyMod(ulong a, ulong b, uint polynomial, int degree)
        {
            ulong product = 0;
            while (b != 0)
            {
                if ((b & 1) != 0) product ^= a;
                b >>= 1;
                a <<= 1;
                if ((a & (1UL << degree)) != 0) a ^= polynomial;
            }
            return product;
        }

        /// <summary>The <paramref name="length"/> points after the first <paramref name="skip"/>, the sequence starting at the origin.</summary>
        internal IEnumerable<Vector<double>> Generate(int length, int skip)
        {
            int dimension = directions.Length;
            var x = new uint[dimension];
            const double scale = 1.0 / 4294967296.0;
            for (long n = 0; n < (long)skip + length; n++)
            {
                if (n >= skip)
                {
                    var point = new double[dimension];
                    for (int j = 0; j < dimension; j++) point[j] = x[j] * scale;
                    yield return Vector.Create(point);
                }
                // Gray code: the next point changes the direction number of the lowest zero bit of n.
                int c = 0;
                for (long t = n; (t & 1) != 0; t >>= 1) c++;
                if (c >= Bits) yield break;
                for (int j = 0; j < dimension; j++) x[j] ^= directions[j][c];
            }
        }
    }
}
