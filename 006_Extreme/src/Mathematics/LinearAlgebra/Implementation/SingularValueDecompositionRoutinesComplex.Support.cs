using Extreme.Collections;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    // The 2-by-2 steps the complex GSVD routines call, run by the generic LAPACK ports.
    internal partial class SingularValueDecompositionRoutinesComplex<T>
    {
        /// <summary>DLASV2: the singular value decomposition of [[f, g], [0, h]].</summary>
        static void SingularValueDecomposition2x2(T f, T g, T h, out T ssmin, out T ssmax, out T snr, out T csr, out T snl, out T csl)
        {
            A.VE<T>.SingularValues2x2(f, g, h, out ssmin, out ssmax, out snr, out csr, out snl, out csl);
        }

        /// <summary>ZLARTG: the rotation [cs sn; -conj(sn) cs] that maps (f, g) onto (r, 0).</summary>
        static void Givens2(Complex<T> f, Complex<T> g, out T cs, out Complex<T> sn, out Complex<T> r) { A.VE<T>.O(f, g, out cs, out sn, out r); }

        /// <summary>ZLARFG: the elementary reflector that maps (alpha, x) onto (beta, 0).</summary>
        static void GenerateReflector(int n, ref Complex<T> alpha, ArraySlice<Complex<T>> x, out Complex<T> tau) { A.VE<T>.V(n, ref alpha, x, out tau); }

        /// <summary>DLAS2: the singular values of [[f, g], [0, h]].</summary>
        static void SingularValues2x2(T f, T g, T h, out T ssmin, out T ssmax) { A.VE<T>.O(f, g, h, out ssmin, out ssmax); }
    }
}
