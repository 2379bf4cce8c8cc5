using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Generic.LinearAlgebra.Providers
{
    /// <summary>
    /// Defines BLAS operations on vector-vector interaction.
    /// </summary>
    /// <typeparam name="T">The numeric type of the vectors.</typeparam>
    /// <remarks>
    /// <para>Vector indexing is 1-based. Matrices are always column-major and 1-based.</para>
    /// <para>This interface is for internal use by the framework. User code generally should
    /// be independent of internal infrastructure.</para>
    /// </remarks>
    public interface IBlasLevel1<T>
    {
        /// <summary>
        /// Every vector is a strided view: element i (from 1) lives at x[xOffset + (i - 1) * incx];
        /// with n = 3, xOffset = 2, incx = 2 this touches x[2], x[4], x[6].
        /// </summary>
        void Scal(
            int n,
            T alpha,
            T[] x, int xOffset, int incx);

        void Axpy(int n,
                  T alpha,
                  T[] x, int xOffset, int incx,
                  T[] y, int yOffset, int incy);

        T Dot(int n,
                T[] x, int xOffset, int incx,
                T[] y, int yOffset, int incy);

        void Swap(int n,
                  T[] x, int xOffset, int incx,
                  T[] y, int yOffset, int incy);

        /// <summary>
        /// The same strided layout holds for y, so x and y may be separate arrays or interleaved
        /// slices of one array.
        /// </summary>
        void Copy(int n,
                  T[] x, int xOffset, int incx,
                  T[] y, int yOffset, int incy);

        T Nrm2(int n,
            T[] x, int xOffset, int incx);

        T Asum(int n,
            T[] x, int xOffset, int incx);

        /// <summary>
        /// The result is an element position, not a value, and is 1-based like all vector indexing
        /// here.
        /// </summary>
        int Amax(int n,
                    T[] x, int xOffset, int incx);

        /// <summary>
        /// All four arguments are by reference, so a and b are overwritten in place; c and s are
        /// outputs.
        /// </summary>
        void Rotg(
            ref T a, ref T b, ref T c, ref T s);

        void Rot(int n,
                 T[] x, int xOffset, int incx,
                 T[] y, int yOffset, int incy,
                 T c, T s);

        /// <summary>
        /// Only y1 is passed by value; d1, d2 and x1 are updated in place and param receives the
        /// result that Rotm consumes.
        /// </summary>
        void Rotmg(
                    ref T d1, ref T d2, ref T x1, T y1, T[] param);

        void Rotm(int n,
                  T[] x, int xOffset, int incx,
                  T[] y, int yOffset, int incy,
                  T[] param);
    }
}
