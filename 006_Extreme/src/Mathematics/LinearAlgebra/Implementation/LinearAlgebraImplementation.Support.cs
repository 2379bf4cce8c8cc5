using Extreme.Collections;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    internal partial class LinearAlgebraImplementation<T>
    {
        /// <summary>DLARFG: the elementary reflector that maps (alpha, x) onto (beta, 0).</summary>
        static void Rand(int n, ref T alpha, ArraySlice<T> x, out T tau) { A.VE<T>.DLARFG(n, ref alpha, x, out tau); }
        static bool IsNaN(T value) { return Operations<T>.IsNaN(value); }
        /// <summary>DLASSQ: the scaled sum of squares of n elements of x.</summary>
        static void ScaledSumOfSquares(int n, ArraySlice<T> x, ref T scale, ref T sumsq) { A.VE<T>.V(n, x, ref scale, ref sumsq); }
    }
}
