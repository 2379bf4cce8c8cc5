#region Using directives

using System;
using System.Collections.Generic;
using Extreme.Collections;
using Extreme.Mathematics.LinearAlgebra;

#endregion

namespace Extreme.Mathematics.Random
{
    /// <summary>
    /// Provides common options for quasi-random number sequences.
    /// </summary>
    public static class QuasiRandom
    {
        #region Private fields

        /// <summary>
        /// These are the reciprocals of the first 40 primes, 1/2 through 1/173, which serve as the
        /// Halton bases. The dimension therefore cannot exceed 40, or Array.Copy throws.
        /// </summary>
        static double[] neededBases = new double[]
        {
            0.5, 0.3333333333333333,
            0.2, 0.14285714285714285,
            0.09090909090909091, 0.07692307692307693,
            0.058823529411764705, 0.05263157894736842,
            0.043478260869565216, 0.034482758620689655,
            0.03225806451612903, 0.02702702702702703,
            0.024390243902439025, 0.023255813953488372,
            0.02127659574468085, 0.018867924528301886,
            0.01694915254237288, 0.01639344262295082,
            0.014925373134328358, 0.014084507042253521,
            0.0136986301369863, 0.012658227848101266,
            0.012048192771084338, 0.011235955056179775,
            0.010309278350515464, 0.009900990099009901,
            0.009708737864077669, 0.009345794392523364,
            0.009174311926605505, 0.008849557522123894,
            0.007874015748031496, 0.007633587786259542,
            0.0072992700729927005, 0.007194244604316547,
            0.006711409395973154, 0.006622516556291391,
            0.006369426751592357, 0.006134969325153374,
            0.005988023952095809, 0.005780346820809248
        };

        #endregion

        #region Static methods

        /// <summary>
        /// Generates an enumerable sequence of <see cref="Vector{Double}"/> instances 
        /// drawn from a Faure sequence over the half-open interval [0.0, 1.0).
        /// </summary>
        /// <param name="dimension">The dimension of each vector.</param>
        /// <param name="length">The number of vectors to generate.</param>
        /// <returns>
        /// An enumerable sequence of <see cref="Vector{Double}"/> instances
        /// drawn from a Faure sequence over the half-open interval [0.0, 1.0).
        /// </returns>
        public static IEnumerable<Vector<double>> FaureSequence(int dimension, int length)
        {
            // A single vector is reused and overwritten for every element, so callers must copy an
            // element before advancing the enumerator if they need to keep it.
            DenseVector<double> faureVector = Vector.Create<double>(dimension);
            ArraySlice<double> faureVectorData = faureVector.Storage;
            faureVector.Attributes = faureVector.Attributes & ~(ArrayAttributes.Sparse | ArrayAttributes.Strided);
            faureVector.ProtectInPlace(ArrayMutability.Immutable);

            // The base is the smallest prime of at least the dimension, or 2 in one dimension.
            // Every coordinate uses that base.
            int d = dimension == 1 ? 2 : IntegerMath.NextPrime(dimension - 1);

            // Generation starts at index d^4 - 1, which skips the early, poorly distributed
            // points. w + 1 is the number of base-d digits of the current index.
            int q = d * d * d * d;

            int size = 1;
            // size is an upper bound on the digit count of any index that will be reached, and it
            // sets the size of the binomial table.
            for (int remainder = length + q; d < remainder; remainder /= d)
                size++;

            int j = q - 1;
            int w = 3;

            int[,] c = new int[size + 1, size + 1];

            c[0, 0] = 1;
            for (int i = 1; i <= size; i++)
            {
                c[i, 0] = 1;
                c[i, i] = 1;
            }
            for (int i = 1; i <= size; i++)
            {
                for (int l = i + 1; l <= size; l++)
                {
                    // The Pascal triangle is built modulo d. The Faure scrambling multiplies the
                    // digit vector by this matrix once per dimension.
                    c[l, i] = (c[l - 1, i] + c[l - 1, i - 1]) % d;
                }
            }

            int[] a = new int[size + 1];
            for (int memberIndex = 0; memberIndex < length; memberIndex++)
            {
                double r1 = 1.0 / d;
                int jj = q;
                int kk = j;
                // This splits the index kk into base-d digits a[0..w], with a[0] being the least
                // significant digit.
                for (int b = w; b >= 0; b--)
                {
                    jj = jj / d;
                    int ii = kk % jj;
                    a[b] = (kk - ii) / jj;
                    kk = ii;
                }
                double hi = a[w];
                // The first coordinate is the radical inverse of the digits, evaluated by Horner's
                // method. For example, when d = 2 the digits 1, 1 give 0.11 in binary, which is
                // 0.75.
                for (int i = w - 1; i >= 0; i--)
                {
                    hi = a[i] + r1 * hi;
                }
                faureVectorData[0] = hi * r1;

                // Each further coordinate applies the Pascal matrix to the digits of the previous
                // coordinate. a is updated in place, which is valid because a[v] depends only on
                // a[x] with x >= v, none of which have been changed yet.
                for (int u = 1; u < dimension; u++)
                {
                    faureVectorData[u] = 0.0;
                    double r2 = r1;
                    for (int v = 0; v <= w; v++)
                    {
                        int temp = 0;
                        for (int x = v; x <= w; x++)
                        {
                            temp += c[x, v] * a[x];
                        }
                        a[v] = temp % d;
                        faureVectorData[u] += a[v] * r2;
                        r2 *= r1;
                    }
                }

                j++;
                // When the index reaches d^(w+1), it gains a digit, so q and w grow with it.
                if (j == q)
                {
                    q *= d;
                    w = w + 1;
                }
                
                yield return faureVector;
            }
        }

        /// <summary>
        /// Generates an enumerable sequence of <see cref="Vector{Double}"/> instances 
        /// drawn from a Halton sequence over the half-open interval [0.0, 1.0).
        /// </summary>
        /// <param name="dimension">The dimension of each vector.</param>
        /// <param name="length">The number of vectors to generate.</param>
        /// <returns>
        /// An enumerable sequence of <see cref="Vector{Double}"/> instances
        /// drawn from a Halton sequence over the half-open interval [0.0, 1.0).
        /// </returns>
        public static IEnumerable<Vector<double>> HaltonSequence(int dimension, int length)
        {
            double[] result = new double[dimension];
            // The vector wraps result directly, so each update below is visible through the single
            // yielded vector, which must be copied by any caller that keeps it.
            var resultVector = Vector.Create(result, true, ArrayMutability.Immutable);
            resultVector.Attributes = resultVector.Attributes & ~(ArrayAttributes.Sparse | ArrayAttributes.Strided);

            // This threshold lies just below 1. It shrinks as the length grows, which gives the
            // rounding error accumulated by the incremental updates room to stay under 1.
            double epsilon = 1.0 - 4.440892098500626e-16 * length;

            // The first point yielded is (1/b1, 1/b2, …), and the loop then yields length - 1 more
            // points, length in all.
            Array.Copy(neededBases, result, dimension);

            if (length > 0) yield return resultVector;

            int i;
            for (i = 1; i < length; i++)
            {
                for (int j = 0; j < dimension; j++)
                {
                    double r = neededBases[j];
                    double tmp = result[j] + r;
                    // Adding 1/b increments the lowest digit of the radical inverse. When that
                    // would reach 1, a carry is needed instead.
                    if (tmp < epsilon)
                    {
                        result[j] = tmp;
                    }
                    else
                    {
                        // The loop finds the largest power b^-k whose addition does not overflow.
                        // The update then adds b^-(k+1) and subtracts 1 - b^-k, which clears the
                        // carried digits. For example, with b = 2, 0.75 becomes 0.125.
                        double rprod = epsilon - result[j];
                        double rnxt;
                        double r2 = r;
                        do
                        {
                            rnxt = r2;
                            r2 *= r;
                        } while (rprod < r2);

                        result[j] += r2 + (rnxt - 1);
                    }
                }
                
                yield return resultVector;
            }
        }
        /// <summary>
        /// Generates an enumerable sequence of <see cref="Vector{Double}"/> instances 
        /// drawn from a Sobol sequence over the half-open interval [0.0, 1.0).
        /// </summary>
        /// <param name="dimension">The dimension of each vector.</param>
        /// <param name="length">The number of vectors to generate.</param>
        /// <param name="skip">
        /// The number of elements to skip, starting at the beginning of the sequence.
        /// </param>
        /// <returns>
        /// An enumerable sequence of <see cref="Vector{Double}"/> instances
        /// drawn from a Sobol sequence over the half-open interval [0.0, 1.0).
        /// </returns>
        public static IEnumerable<Vector<double>> SobolSequence(int dimension, int length, int skip = 0)
        {
            SobolSequenceGenerator generator = new SobolSequenceGenerator(dimension, length);
            return generator.Generate(length, skip);
        }

        /// <summary>
        /// Generates an enumerable sequence of <see cref="Double"/> instances 
        /// drawn from a van der Corput sequence over the half-open interval [0.0, 1.0).
        /// </summary>
        /// <param name="length">The number of vectors to generate.</param>
        /// <param name="basis">
        /// The basis that defines the sequence.
        /// </param>
        /// <returns>
        /// An enumerable sequence of <see cref="Double"/> instances
        /// drawn from a sequence over the half-open interval [0.0, 1.0).
        /// </returns>
        public static IEnumerable<double> VanDerCorputSequence(int length, int basis)
        {
            Guard.AtLeast(length, 0, "length");
            if (!IntegerMath.IsPrime(basis))
                throw new ArgumentException("basis");

            double reciprocalBasis = 1.0 / basis;
            double sum = 0;
            for (int i = 0; i < length; i++)
            {
                var r = reciprocalBasis;
                // Near 1, the plain addition would carry. The same digit-carry update as in the
                // Halton sequence is applied, with a fixed tolerance of 1e-15, so the first value
                // returned is 1/basis and 0 is never returned.
                if (sum + r > 0.999999999999999)
                {
                    var rnxt = reciprocalBasis;
                    var factor = 1.0;
                    while (1.0 - sum - rnxt < 1e-15)
                    {
                        factor = rnxt;
                        rnxt *= reciprocalBasis;
                    }
                    sum += factor + rnxt - 1;
                }
                else
                {
                    sum += r;
                }

                yield return sum;
            }
        }
        #endregion
    }
}
