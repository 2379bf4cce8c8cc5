using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    /// <summary>
    /// The single-precision LAPACK auxiliary routines that the ports call and no file holds (machine constants, 2×2
    /// kernels, norms, scaling, sorting, block sizes), and the names the ports call routines by that another part
    /// holds under a readable name. Indices that LAPACK returns (SLAMRG, ILASLC...) stay one-based, as the callers read
    /// them.
    /// </summary>
    internal partial class FUB
    {
        #region Machine constants and scalar helpers

        /// <summary>SLAMCH: single-precision machine parameters, chosen by the first letter of cmach.</summary>
        public static float O(string cmach) { return O(cmach[0]); }

        /// <summary>SLAMCH: single-precision machine parameters, chosen by cmach.</summary>
        public static float O(char cmach)
        {
            switch (char.ToUpperInvariant(cmach))
            {
                case 'E': return 5.96046448e-08f;      // relative machine precision (rounding)
                case 'S': return 1.17549435e-38f;      // safe minimum: 1/sfmin does not overflow
                case 'B': return 2f;                   // base
                case 'P': return 1.1920929e-07f;       // eps * base
                case 'N': return 24f;                  // digits in the mantissa
                case 'R': return 1f;                   // rounding
                case 'M': return -125f;                // minimum exponent
                case 'U': return 1.17549435e-38f;      // underflow threshold
                case 'L': return 128f;                 // maximum exponent
                case 'O': return float.MaxValue;       // overflow threshold
                default: return 0f;
            }
        }

        /// <summary>SISNAN.</summary>
        public static bool O(float value) { return IsNaN(value); }

        /// <summary>SLAMC3: a + b, kept apart so the sum is rounded to single precision.</summary>
        public static float O(float a, float b) { return a + b; }

        /// <summary>SLAPY2.</summary>
        public static float Z(float x, float y) { return Hypotenuse(x, y); }

        /// <summary>SLAPY3: sqrt(x² + y² + z²) without needless overflow.</summary>
        public static float BB(float x, float y, float z)
        {
            float xa = Math.Abs(x), ya = Math.Abs(y), za = Math.Abs(z);
            float w = Math.Max(xa, Math.Max(ya, za));
            if (w == 0f)
                return xa + ya + za;
            return w * (float)Math.Sqrt((xa / w) * (xa / w) + (ya / w) * (ya / w) + (za / w) * (za / w));
        }

        /// <summary>CLADIV: x / y without needless overflow.</summary>
        public static Complex<float> O(Complex<float> x, Complex<float> y) { return Complex<float>.Divide(x, y); }

        static float Sign(float a, float b) { return b >= 0f ? Math.Abs(a) : -Math.Abs(a); }

        /// <summary>SLARTG: a plane rotation with cs·f + sn·g = r and −sn·f + cs·g = 0 (the generic DLARTG).</summary>
        public static void Z(float f, float g, out float cs, out float sn, out float r) { A.VE<float>.V(f, g, out cs, out sn, out r); }

        /// <summary>SLAE2: the eigenvalues rt1 (larger in absolute value) and rt2 of [[a, b], [b, c]] (the generic DLAE2).</summary>
        public static void O(float a, float b, float c, out float rt1, out float rt2) { A.VE<float>.Z(a, b, c, out rt1, out rt2); }

        /// <summary>SLAEV2: the eigen-decomposition of [[a, b], [b, c]], (cs1, sn1) the unit eigenvector of rt1 (the generic DLAEV2).</summary>
        public static void Z(float a, float b, float c, out float rt1, out float rt2, out float cs1, out float sn1) { A.VE<float>.AB(a, b, c, out rt1, out rt2, out cs1, out sn1); }

        /// <summary>SLANV2: the standardized Schur factorization of a real 2×2 nonsymmetric matrix (the generic DLANV2).</summary>
        public static void Z(ref float a, ref float b, ref float c, ref float d, out float rt1r, out float rt1i,
            out float rt2r, out float rt2i, out float cs, out float sn)
        {
            A.VE<float>.V(ref a, ref b, ref c, ref d, out rt1r, out rt1i, out rt2r, out rt2i, out cs, out sn);
        }

        #endregion

        #region Sorting, merging, block sizes

        /// <summary>SLASRT: sorts d increasingly ('I') or decreasingly ('D') (the generic DLASRT).</summary>
        public static void Z(char id, int n, Array1D<float> d, out int info) { A.VE<float>.O(id, n, d, out info); }

        /// <summary>SLAMRG: the one-based permutation that merges two sorted runs of a into one increasing list (the generic DLAMRG).</summary>
        public static void O(int n1, int n2, Array1D<float> a, int dtrd1, int dtrd2, Array1D<int> index) { A.VE<float>.O(n1, n2, a, dtrd1, dtrd2, index); }

        /// <summary>ILAENV: the block sizes and other tuning parameters of the single and single-complex routines.</summary>
        public static int AB(int ispec, string name, string opts, int n1, int n2, int n3, int n4)
        {
            return ManagedLapack.ILAENV(ispec, name, opts, n1, n2, n3, n4);
        }

        /// <summary>ILASLC: the number of the last nonzero column of a (0 if none).</summary>
        public static int Z(int m, int n, Array2D<float> a) { return A.VE<float>.V(m, n, a); }

        /// <summary>ILASLR: the number of the last nonzero row of a (0 if none).</summary>
        public static int O(int m, int n, Array2D<float> a) { return A.VE<float>.O(m, n, a); }

        /// <summary>ILACLC: the number of the last nonzero column of a (0 if none).</summary>
        public static int Z(int m, int n, Array2D<Complex<float>> a) { return A.VE<float>.V(m, n, a); }

        /// <summary>ILACLR: the number of the last nonzero row of a (0 if none).</summary>
        public static int O(int m, int n, Array2D<Complex<float>> a) { return A.VE<float>.O(m, n, a); }

        #endregion

        #region Norms and scaling

        /// <summary>SLANST: the norm of the symmetric tridiagonal matrix (d, e) (the generic DLANST).</summary>
        public static float O(MatrixNorm norm, int n, Array1D<float> d, Array1D<float> e) { return A.VE<float>.O(norm, n, d, e); }

        /// <summary>SLANSY: the norm of a symmetric matrix from its stored triangle (the generic DLANSY).</summary>
        public static float O(MatrixNorm norm, MatrixTriangle uplo, int n, Array2D<float> a, Array1D<float> work) { return A.VE<float>.O(norm, uplo, n, a, work); }

        /// <summary>SLASCL: multiplies the stored part of a by cto/cfrom without overflow or underflow (the generic DLASCL).</summary>
        public static void O(char type, int kl, int ku, float cfrom, float cto, int m, int n, Array2D<float> a, out int info)
        {
            A.VE<float>.O(type, kl, ku, cfrom, cto, m, n, a, out info);
        }

        /// <summary>CLASCL.</summary>
        public static void O(char type, int kl, int ku, float cfrom, float cto, int m, int n, Array2D<Complex<float>> a, out int info)
        {
            ScaleMatrix(type, kl, ku, cfrom, cto, m, n, a, out info);
        }

        /// <summary>CSRSCL: x = x / sa, without overflow or underflow when sa is very large or small.</summary>
        public static void O(int n, float sa, ArraySlice<Complex<float>> x)
        {
            if (n <= 0)
                return;
            float smlnum = O('S'), bignum = 1f / smlnum;
            float cden = sa, cnum = 1f;
            bool done;
            do
            {
                float cden1 = cden * smlnum, cnum1 = cnum / bignum;
                float mul;
                if (Math.Abs(cden1) > Math.Abs(cnum) && cnum != 0f)
                {
                    mul = smlnum;
                    done = false;
                    cden = cden1;
                }
                else if (Math.Abs(cnum1) > Math.Abs(cden))
                {
                    mul = bignum;
                    done = false;
                    cnum = cnum1;
                }
                else
                {
                    mul = cnum / cden;
                    done = true;
                }
                for (int i = 0; i < n; i++)
                    x[i] = new Complex<float>(x[i].Re * mul, x[i].Im * mul);
            }
            while (!done);
        }

        /// <summary>CLACGV: conjugates the first n elements of x.</summary>
        public static void gf(int n, ArraySlice<Complex<float>> x) { A.VE<float>.O(n, x); }

        /// <summary>CLASET: the off-diagonal elements of the given part of a set to alpha, the diagonal to beta.</summary>
        public static void O(MatrixTriangle uplo, int m, int n, Complex<float> alpha, Complex<float> beta, Array2D<Complex<float>> a) { A.VE<float>.O(uplo, m, n, alpha, beta, a); }

        #endregion

        #region Routines that other parts hold under readable names

        /// <summary>SLACPY.</summary>
        public static void Z(MatrixTriangle uplo, int m, int n, Array2D<float> a, Array2D<float> b) { CopyMatrix(uplo, m, n, a, b); }

        /// <summary>SLARF.</summary>
        public static void O(MatrixOperationSide side, int m, int n, ArraySlice<float> v, float tau, Array2D<float> c, Array1D<float> work)
        {
            ApplyReflector(side, m, n, v, tau, c, work);
        }

        /// <summary>SLARFG.</summary>
        public static void O(int n, ref float alpha, ArraySlice<float> x, out float tau) { GenerateReflector(n, ref alpha, x, out tau); }

        /// <summary>SLATRS.</summary>
        public static void O(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, MatrixNorm normin, int n,
            Array2D<float> a, Array1D<float> x, out float scale, Array1D<float> cnorm, out int info)
        {
            SolveTriangularWithScaling(uplo, trans, diag, normin, n, a, x, out scale, cnorm, out info);
        }

        /// <summary>CLANGE.</summary>
        public static float O(MatrixNorm norm, int m, int n, Array2D<Complex<float>> a, Array1D<float> work) { return GeneralNorm(norm, m, n, a, work); }

        /// <summary>CLANHE.</summary>
        public static float O(MatrixNorm norm, MatrixTriangle uplo, int n, Array2D<Complex<float>> a, Array1D<float> work) { return HermitianNorm(norm, uplo, n, a, work); }

        /// <summary>CLATRD.</summary>
        public static void O(MatrixTriangle uplo, int n, int nb, Array2D<Complex<float>> a, Array1D<float> e, Array1D<Complex<float>> tau, Array2D<Complex<float>> w)
        {
            ReduceToTridiagonal(uplo, n, nb, a, e, tau, w);
        }

        /// <summary>CLASSQ.</summary>
        public static void AB(int n, ArraySlice<Complex<float>> x, ref float scale, ref float sumsq) { SumOfSquares(n, x, ref scale, ref sumsq); }

        /// <summary>STRTRI.</summary>
        public static void Z(MatrixTriangle uplo, MatrixDiagonal diag, int n, Array2D<float> a, out int info) { STRTRI(uplo, diag, n, a, out info); }

        #endregion
    

        /// <summary>
        /// CLATBS: solves op(A)·x = scale·b in place in x for the n×n complex triangular band matrix A with kd
        /// off-diagonals (band storage in ab), choosing scale ≤ 1 so that no element of x overflows. The column
        /// norms of the off-diagonal part are computed into cnorm (normin must be the one-norm); the solve is the
        /// careful, rescaling one of the routine.
        /// </summary>
        public static void O(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, MatrixNorm normin, int n, int kd,
            Array2D<Complex<float>> ab, Array1D<Complex<float>> x, out float scale, Array1D<float> cnorm, out int info)
        {
            bool upper = uplo == MatrixTriangle.Upper, notran = trans == TransposeOperation.None;
            bool nounit = diag == MatrixDiagonal.NonUnitDiagonal, conj = trans == TransposeOperation.ConjugateTranspose;
            scale = 1f;
            info = !upper && uplo != MatrixTriangle.Lower ? -1 : !notran && !conj && trans != TransposeOperation.Transpose ? -2
                : !nounit && diag != MatrixDiagonal.UnitDiagonal ? -3 : normin != MatrixNorm.OneNorm ? -4 : n < 0 ? -5 : kd < 0 ? -6
                : ab.LeadingDimension < kd + 1 ? -8 : 0;
            if (info != 0)
            {
                ManagedLapack.ReportError("CLATBS", -info);
                return;
            }
            if (n == 0)
                return;
            // op(A)(i, j) for a stored element; the off-diagonal rows of column j are first(j)..last(j)-1.
            Func<int, int, Complex<float>> a = (i, j) =>
            {
                Complex<float> v = upper ? ab[kd + i - j, j] : ab[i - j, j];
                return conj ? Complex<float>.Conjugate(v) : v;
            };
            Func<int, int> first = j => upper ? Math.Max(0, j - kd) : j + 1;
            Func<int, int> last = j => upper ? j : Math.Min(n, j + kd + 1);
            float smlnum = O('S') / O('P'), bignum = 1f / smlnum, tmax = 0f, xmax = 0f, tscal = 1f;
            for (int j = 0; j < n; j++)
            {
                float sum = 0f;
                for (int i = first(j); i < last(j); i++)
                    sum += Complex<float>.Abs(a(i, j));
                cnorm[j] = sum;
                tmax = Math.Max(tmax, sum);
            }
            if (tmax > bignum)
            {
                tscal = 1f / (smlnum * tmax);
                for (int j = 0; j < n; j++)
                    cnorm[j] *= tscal;
            }
            for (int i = 0; i < n; i++)
                xmax = Math.Max(xmax, Complex<float>.Abs(x[i]));
            float localScale = 1f;
            Action<float> rescale = f =>
            {
                for (int i = 0; i < n; i++)
                    x[i] = f * x[i];
                localScale *= f;
                xmax *= f;
            };
            if (xmax > bignum)
                rescale(bignum / xmax);
            // The elimination runs backward for an upper solve and forward for a lower one; transposing reverses it.
            bool backward = upper == notran;
            for (int k = 0; k < n; k++)
            {
                int j = backward ? n - 1 - k : k;
                if (!notran)
                {
                    // x[j] -= Σ op(A)(i, j)·x[i], guarded so that the sum cannot overflow.
                    float growth = cnorm[j] * xmax;
                    if (growth > bignum)
                        rescale(0.5f * bignum / growth);
                    Complex<float> sum = Complex<float>.Zero;
                    for (int i = first(j); i < last(j); i++)
                        sum += tscal * a(i, j) * x[i];
                    x[j] -= sum;
                    xmax = Math.Max(xmax, Complex<float>.Abs(x[j]));
                }
                Complex<float> tjjs = nounit ? tscal * a(j, j) : (Complex<float>)tscal;
                float tjj = Complex<float>.Abs(tjjs), xj = Complex<float>.Abs(x[j]);
                if (tjj > smlnum)
                {
                    if (tjj < 1f && xj > tjj * bignum)
                        rescale(1f / xj);
                    x[j] /= tjjs;
                }
                else if (tjj > 0f)
                {
                    if (xj > tjj * bignum)
                        rescale(tjj * bignum / xj / Math.Max(1f, cnorm[j]));
                    x[j] /= tjjs;
                }
                else
                {
                    // A(j, j) = 0: x becomes a null vector of op(A) and scale 0.
                    for (int i = 0; i < n; i++)
                        x[i] = Complex<float>.Zero;
                    x[j] = Complex<float>.One;
                    localScale = 0f;
                    xmax = 0f;
                }
                if (notran)
                {
                    // The update of the remaining elements must not overflow either.
                    xj = Complex<float>.Abs(x[j]);
                    if (xj > 1f ? cnorm[j] > (bignum - xmax) / xj : xj * cnorm[j] > bignum - xmax)
                        rescale(xj > 1f ? 0.5f / xj : 0.5f);
                    for (int i = first(j); i < last(j); i++)
                        x[i] -= tscal * a(i, j) * x[j];
                    xmax = 0f;
                    for (int i = 0; i < n; i++)
                        xmax = Math.Max(xmax, Complex<float>.Abs(x[i]));
                }
                else
                    xmax = Math.Max(xmax, Complex<float>.Abs(x[j]));
            }
            scale = localScale / tscal;
            if (tscal != 1f)
                for (int j = 0; j < n; j++)
                    cnorm[j] /= tscal;
        }
    }
}
