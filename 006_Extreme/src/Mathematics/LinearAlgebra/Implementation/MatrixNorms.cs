using System;
using Extreme.Collections;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <summary>
    /// The LAPACK matrix norms (xLANGE, xLANTR, xLANSY, xLANHE) for elements E with real magnitudes T: the largest
    /// magnitude, the one norm, the infinity norm (row sums kept in work) and the Frobenius norm (a scaled sum of
    /// squares). NaN entries propagate as in LAPACK.
    /// </summary>
    internal static class MatrixNorms<T>
    {
        /// <summary>A scaled sum of squares, scale²·sum, as DLASSQ keeps it.</summary>
        internal struct SumOfSquares
        {
            public T Scale, Sum;
            public void Add(T magnitude)
            {
                if (Operations<T>.IsZero(magnitude)) return;
                if (Operations<T>.LessThan(Scale, magnitude))
                {
                    T r = Operations<T>.Divide(Scale, magnitude);
                    Sum = Operations<T>.Add(Operations<T>.One, Operations<T>.Multiply(Sum, Operations<T>.Multiply(r, r)));
                    Scale = magnitude;
                }
                else
                {
                    T r = Operations<T>.Divide(magnitude, Scale);
                    Sum = Operations<T>.Add(Sum, Operations<T>.Multiply(r, r));
                }
            }
            public T Value { get { return Operations<T>.Multiply(Scale, Operations<T>.Sqrt(Sum)); } }
        }

        static bool Exceeds(T value, T current) { return Operations<T>.LessThan(current, value) || Operations<T>.IsNaN(value); }

        /// <summary>
        /// The norm of an m-by-n matrix (Both) or of its upper or lower trapezoid, with a unit diagonal taken as ones
        /// when asked. <paramref name="squares"/> adds the squared parts of one element.
        /// </summary>
        public static T Trapezoidal<E>(MatrixNorm norm, MatrixTriangle triangle, MatrixDiagonal diag, int m, int n, Array2D<E> a,
            Array1D<T> work, Func<E, T> abs, Action<E, Action<T>> squares)
        {
            T zero = Operations<T>.Zero, one = Operations<T>.One;
            if (Math.Min(m, n) == 0)
                return zero;
            bool unit = diag == MatrixDiagonal.UnitDiagonal && triangle != MatrixTriangle.Both;
            Func<int, int> first = j => triangle == MatrixTriangle.Lower ? (unit ? j + 1 : j) : 0;
            Func<int, int> last = j => triangle == MatrixTriangle.Upper ? Math.Min(m, unit ? j : j + 1) : m;
            T value = zero;
            if (norm == MatrixNorm.Maximum)
            {
                if (unit) value = one;
                for (int j = 0; j < n; j++)
                    for (int i = first(j); i < last(j); i++)
                    {
                        T t = abs(a[i, j]);
                        if (Exceeds(t, value)) value = t;
                    }
            }
            else if (norm == MatrixNorm.OneNorm)
            {
                for (int j = 0; j < n; j++)
                {
                    T sum = unit && j < m ? one : zero;
                    for (int i = first(j); i < last(j); i++)
                        sum = Operations<T>.Add(sum, abs(a[i, j]));
                    if (Exceeds(sum, value)) value = sum;
                }
            }
            else if (norm == MatrixNorm.InfinityNorm)
            {
                for (int i = 0; i < m; i++)
                    work[i] = unit && i < n ? one : zero;
                for (int j = 0; j < n; j++)
                    for (int i = first(j); i < last(j); i++)
                        work[i] = Operations<T>.Add(work[i], abs(a[i, j]));
                for (int i = 0; i < m; i++)
                    if (Exceeds(work[i], value)) value = work[i];
            }
            else
            {
                var ssq = new SumOfSquares { Scale = unit ? one : zero, Sum = unit ? Operations<T>.FromInt32(Math.Min(m, n)) : one };
                for (int j = 0; j < n; j++)
                    for (int i = first(j); i < last(j); i++)
                        squares(a[i, j], ssq.Add);
                value = ssq.Value;
            }
            return value;
        }

        /// <summary>
        /// The norm of an n-by-n symmetric (or Hermitian) matrix stored in one triangle. <paramref name="diagonalAbs"/>
        /// and <paramref name="diagonalSquares"/> read a diagonal element (the real part only, for a Hermitian matrix).
        /// </summary>
        public static T Symmetric<E>(MatrixNorm norm, MatrixTriangle triangle, int n, Array2D<E> a, Array1D<T> work,
            Func<E, T> abs, Action<E, Action<T>> squares, Func<E, T> diagonalAbs, Action<E, Action<T>> diagonalSquares)
        {
            T zero = Operations<T>.Zero;
            if (n == 0)
                return zero;
            bool upper = triangle == MatrixTriangle.Upper;
            T value = zero;
            if (norm == MatrixNorm.Maximum)
            {
                for (int j = 0; j < n; j++)
                    for (int i = upper ? 0 : j; i < (upper ? j + 1 : n); i++)
                    {
                        T t = i == j ? diagonalAbs(a[i, j]) : abs(a[i, j]);
                        if (Exceeds(t, value)) value = t;
                    }
            }
            else if (norm == MatrixNorm.OneNorm || norm == MatrixNorm.InfinityNorm)
            {
                for (int i = 0; i < n; i++) work[i] = zero;
                for (int j = 0; j < n; j++)
                    for (int i = upper ? 0 : j; i < (upper ? j + 1 : n); i++)
                    {
                        if (i == j)
                        {
                            work[j] = Operations<T>.Add(work[j], diagonalAbs(a[i, j]));
                            continue;
                        }
                        T t = abs(a[i, j]);
                        work[j] = Operations<T>.Add(work[j], t);
                        work[i] = Operations<T>.Add(work[i], t);
                    }
                for (int i = 0; i < n; i++)
                    if (Exceeds(work[i], value)) value = work[i];
            }
            else
            {
                var ssq = new SumOfSquares { Scale = zero, Sum = Operations<T>.One };
                for (int j = 0; j < n; j++)
                    for (int i = upper ? 0 : j + 1; i < (upper ? j : n); i++)
                        squares(a[i, j], ssq.Add);
                ssq.Sum = Operations<T>.Add(ssq.Sum, ssq.Sum);
                for (int j = 0; j < n; j++)
                    diagonalSquares(a[j, j], ssq.Add);
                value = ssq.Value;
            }
            return value;
        }

        /// <summary>Copies the upper or lower triangle (trapezoid), or for any other value the whole m-by-n matrix a, into b.</summary>
        public static void Copy<E>(MatrixTriangle triangle, int m, int n, Array2D<E> a, Array2D<E> b)
        {
            for (int j = 0; j < n; j++)
            {
                int start = triangle == MatrixTriangle.Lower ? j : 0;
                int end = triangle == MatrixTriangle.Upper ? Math.Min(j + 1, m) : m;
                for (int i = start; i < end; i++)
                    b[i, j] = a[i, j];
            }
        }

        internal static readonly Func<T, T> RealAbs = x => Operations<T>.Abs(x);
        internal static readonly Action<T, Action<T>> RealSquares = (x, add) => add(Operations<T>.Abs(x));
        internal static readonly Func<Complex<T>, T> ComplexAbs = z => Complex<T>.Abs(z);
        internal static readonly Action<Complex<T>, Action<T>> ComplexSquares = (z, add) => { add(Operations<T>.Abs(z.Re)); add(Operations<T>.Abs(z.Im)); };
        internal static readonly Func<Complex<T>, T> RealPartAbs = z => Operations<T>.Abs(z.Re);
        internal static readonly Action<Complex<T>, Action<T>> RealPartSquares = (z, add) => add(Operations<T>.Abs(z.Re));
    }

    /// <summary>The copy and the norms of real matrices that the generic BLAS asks the generic LAPACK for.</summary>
    internal static class ManagedLapack<T>
    {
        public static void CopyTriangle(MatrixTriangle storedTriangle, int m, int n, Array2D<T> a, Array2D<T> b) { MatrixNorms<T>.Copy(storedTriangle, m, n, a, b); }
        /// <summary>DLANGE.</summary>
        public static T Norm(MatrixNorm norm, int m, int n, Array2D<T> a, Array1D<T> work)
        {
            return MatrixNorms<T>.Trapezoidal(norm, MatrixTriangle.Both, MatrixDiagonal.NonUnitDiagonal, m, n, a, work, MatrixNorms<T>.RealAbs, MatrixNorms<T>.RealSquares);
        }
        /// <summary>DLANTR.</summary>
        public static T Norm(MatrixNorm norm, MatrixTriangle storedTriangle, MatrixDiagonal diag, int m, int n, Array2D<T> a, Array1D<T> work)
        {
            return MatrixNorms<T>.Trapezoidal(norm, storedTriangle, diag, m, n, a, work, MatrixNorms<T>.RealAbs, MatrixNorms<T>.RealSquares);
        }
        /// <summary>DLANSY.</summary>
        public static T Norm(MatrixNorm norm, MatrixTriangle storedTriangle, int n, Array2D<T> a, Array1D<T> work)
        {
            return MatrixNorms<T>.Symmetric(norm, storedTriangle, n, a, work, MatrixNorms<T>.RealAbs, MatrixNorms<T>.RealSquares, MatrixNorms<T>.RealAbs, MatrixNorms<T>.RealSquares);
        }
    }

    internal static partial class ManagedBlas
    {
        /// <summary>The copy and the norms of complex matrices that the generic BLAS offers (ZLACPY, ZLANGE, ZLANTR, ZLANSY, ZLANHE).</summary>
        internal static class LapackAuxiliary<T>
        {
            public static void Copy(MatrixTriangle storedTriangle, int m, int n, Array2D<Complex<T>> a, Array2D<Complex<T>> b) { MatrixNorms<T>.Copy(storedTriangle, m, n, a, b); }
            public static T Norm(MatrixNorm norm, int m, int n, Array2D<Complex<T>> a, Array1D<T> work)
            {
                return MatrixNorms<T>.Trapezoidal(norm, MatrixTriangle.Both, MatrixDiagonal.NonUnitDiagonal, m, n, a, work, MatrixNorms<T>.ComplexAbs, MatrixNorms<T>.ComplexSquares);
            }
            public static T Norm(MatrixNorm norm, MatrixTriangle storedTriangle, MatrixDiagonal diag, int m, int n, Array2D<Complex<T>> a, Array1D<T> work)
            {
                return MatrixNorms<T>.Trapezoidal(norm, storedTriangle, diag, m, n, a, work, MatrixNorms<T>.ComplexAbs, MatrixNorms<T>.ComplexSquares);
            }
            public static T Norm(MatrixNorm norm, MatrixTriangle storedTriangle, int n, Array2D<Complex<T>> a, Array1D<T> work)
            {
                return MatrixNorms<T>.Symmetric(norm, storedTriangle, n, a, work, MatrixNorms<T>.ComplexAbs, MatrixNorms<T>.ComplexSquares, MatrixNorms<T>.ComplexAbs, MatrixNorms<T>.ComplexSquares);
            }
            public static T HermitianNorm(MatrixNorm norm, MatrixTriangle storedTriangle, int n, Array2D<Complex<T>> a, Array1D<T> work)
            {
                return MatrixNorms<T>.Symmetric(norm, storedTriangle, n, a, work, MatrixNorms<T>.ComplexAbs, MatrixNorms<T>.ComplexSquares, MatrixNorms<T>.RealPartAbs, MatrixNorms<T>.RealPartSquares);
            }
        }
    }
}
