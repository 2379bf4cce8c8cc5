using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    /// <summary>
    /// Single-precision LAPACK routines of the factorizations (QR, RQ, Cholesky, the symmetric-definite reduction, the
    /// tridiagonal panel, triangular inverses) and of applying or forming blocks of Householder reflectors, which the
    /// ports call and no file holds.
    /// </summary>
    internal partial class FUB
    {
        static LinearAlgebraOperations<float> Blas => CoreImplementations<float>.LinearAlgebra;

        /// <summary>CABS1: |Re z| + |Im z|.</summary>
        static float ab(Complex<float> z) { return Math.Abs(z.Re) + Math.Abs(z.Im); }

        /// <summary>STRTI2.</summary>
        static void STRTI2(MatrixTriangle uplo, MatrixDiagonal diag, int n, Array2D<float> a, out int info) { O(uplo, diag, n, a, out info); }

        /// <summary>ILAENV.</summary>
        static int ILAENV(int ispec, string name, string opts, int n1, int n2, int n3, int n4) { return AB(ispec, name, opts, n1, n2, n3, n4); }

        #region QR and RQ

        /// <summary>SGEQR2: the unblocked QR factorization A = Q·R (the generic DGEQR2).</summary>
        public static void AB(int m, int n, Array2D<float> a, Array1D<float> tau, Array1D<float> work, out int info) { A.VE<float>.V(m, n, a, tau, work, out info); }

        /// <summary>SGERQ2: the unblocked RQ factorization A = R·Q (the generic DGERQ2).</summary>
        public static void BB(int m, int n, Array2D<float> a, Array1D<float> tau, Array1D<float> work, out int info) { A.VE<float>.AB(m, n, a, tau, work, out info); }

        /// <summary>SGEQRF: the QR factorization A = Q·R. With lwork = −1 only the workspace size is returned in work[0].</summary>
        public static void AB(int m, int n, Array2D<float> a, Array1D<float> tau, Array1D<float> work, int lwork, out int info)
        {
            int nb = AB(1, "SGEQRF", " ", m, n, -1, -1);
            work[0] = Math.Max(1, n) * nb;
            bool query = lwork == -1;
            info = m < 0 ? -1 : n < 0 ? -2 : a.LeadingDimension < Math.Max(1, m) ? -4 : (lwork < Math.Max(1, n) && !query) ? -7 : 0;
            if (info != 0)
            {
                ManagedLapack.ReportError("SGEQRF", -info);
                return;
            }
            if (query || Math.Min(m, n) == 0)
                return;
            AB(m, n, a, tau, work.Length >= n ? work : new Array1D<float>(n), out info);
        }

        /// <summary>
        /// SGEQP3: the QR factorization with column pivoting A·P = Q·R. Columns with a nonzero jpvt entry are moved to
        /// the front and factored first; on exit jpvt[j] is the one-based original index of column j of A·P. The free
        /// columns are pivoted by SLAQP2; lwork = −1 returns the workspace size in work[0].
        /// </summary>
        public static void O(int m, int n, Array2D<float> a, Array1D<int> jpvt, Array1D<float> tau, Array1D<float> work, int lwork, out int info)
        {
            LinearAlgebraOperations<float> ops = CoreImplementations<float>.LinearAlgebra;
            int minmn = Math.Min(m, n);
            int iws = minmn == 0 ? 1 : 3 * n + 1;
            int lwkopt = minmn == 0 ? 1 : Math.Max(iws, (n + 1) * AB(1, "SGEQRF", " ", m, n, -1, -1));
            info = m < 0 ? -1 : n < 0 ? -2 : a.LeadingDimension < Math.Max(1, m) ? -4 : (lwork < iws && lwork != -1) ? -8 : 0;
            if (info != 0)
            {
                ManagedLapack.ReportError("SGEQP3", -info);
                return;
            }
            work[0] = lwkopt;
            if (lwork == -1 || minmn == 0)
                return;
            int nfxd = 0;
            for (int j = 0; j < n; j++)
            {
                if (jpvt[j] != 0 && j != nfxd)
                {
                    ops.Swap(m, a.Column(j), a.Column(nfxd));
                    jpvt[j] = jpvt[nfxd];
                    jpvt[nfxd++] = j + 1;
                }
                else
                {
                    if (jpvt[j] != 0)
                        nfxd++;
                    jpvt[j] = j + 1;
                }
            }
            if (nfxd > 0)
            {
                int na = Math.Min(m, nfxd);
                AB(m, na, a, tau, work, lwork, out info);
                if (na < n)
                    CB(MatrixOperationSide.Left, TransposeOperation.Transpose, m, n - na, na, a, tau, a.From(0, na), work, lwork, out info);
            }
            if (nfxd < minmn)
            {
                for (int j = nfxd; j < n; j++)
                {
                    work[j] = ops.TwoNorm(m - nfxd, a.ColumnFrom(nfxd, j));
                    work[n + j] = work[j];
                }
                O(m, n - nfxd, nfxd, a.From(0, nfxd), jpvt.From(nfxd), tau.From(nfxd), work.From(nfxd), work.From(n + nfxd), work.From(2 * n));
            }
            work[0] = lwkopt;
        }

        /// <summary>CLAQP2: the unblocked pivoted QR step of CGEQP3 on the columns after offset (the generic ZLAQP2).</summary>
        public static void O(int m, int n, int offset, Array2D<Complex<float>> a, Array1D<int> jpvt, Array1D<Complex<float>> tau,
            Array1D<float> vn1, Array1D<float> vn2, Array1D<Complex<float>> work)
        {
            A.VE<float>.O(m, n, offset, a, jpvt, tau, vn1, vn2, work);
        }

        /// <summary>CLAQPS: the blocked pivoted QR step of CGEQP3, kb columns at a time (the generic ZLAQPS).</summary>
        public static void O(int m, int n, int offset, int nb, out int kb, Array2D<Complex<float>> a, Array1D<int> jpvt,
            Array1D<Complex<float>> tau, Array1D<float> vn1, Array1D<float> vn2, Array1D<Complex<float>> auxv, Array2D<Complex<float>> f)
        {
            A.VE<float>.O(m, n, offset, nb, out kb, a, jpvt, tau, vn1, vn2, auxv, f);
        }

        /// <summary>SLASYF: nb columns of the Bunch-Kaufman factorization of a symmetric matrix (the generic DLASYF).</summary>
        public static void Z(MatrixTriangle uplo, int n, int nb, out int kb, Array2D<float> a, Array1D<int> ipiv, Array2D<float> w, out int info)
        {
            A.VE<float>.V(uplo, n, nb, out kb, a, ipiv, w, out info);
        }

        /// <summary>CGEQRF: the QR factorization A = Q·R. With lwork = −1 only the workspace size is returned in work[0].</summary>
        public static void AB(int m, int n, Array2D<Complex<float>> a, Array1D<Complex<float>> tau, Array1D<Complex<float>> work, int lwork, out int info)
        {
            int nb = AB(1, "CGEQRF", " ", m, n, -1, -1);
            work[0] = Math.Max(1, n) * nb;
            bool query = lwork == -1;
            info = m < 0 ? -1 : n < 0 ? -2 : a.LeadingDimension < Math.Max(1, m) ? -4 : (lwork < Math.Max(1, n) && !query) ? -7 : 0;
            if (info != 0)
            {
                ManagedLapack.ReportError("CGEQRF", -info);
                return;
            }
            if (query || Math.Min(m, n) == 0)
                return;
            var w = work.Length >= n ? work : new Array1D<Complex<float>>(n);
            int k = Math.Min(m, n);
            for (int i = 0; i < k; i++)
            {
                // CGEQR2: H(i) annihilates A(i+1:m, i); it is applied to A(i:m, i+1:n) from the left as H(i)ᴴ.
                Complex<float> alpha = a[i, i];
                Complex<float> t;
                Z(m - i, ref alpha, a.ColumnFrom(Math.Min(i + 1, m - 1), i), out t);
                tau[i] = t;
                if (i < n - 1)
                {
                    a[i, i] = Complex<float>.One;
                    O(MatrixOperationSide.Left, m - i, n - i - 1, a.ColumnFrom(i, i), Complex<float>.Conjugate(t), a.From(i, i + 1), w);
                }
                a[i, i] = alpha;
            }
        }

        /// <summary>SORMR2: C = Q·C, Qᵀ·C, C·Q or C·Qᵀ for the Q of an RQ factorization (the generic DORMR2).</summary>
        public static void HB(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<float> a,
            Array1D<float> tau, Array2D<float> c, Array1D<float> work, out int info)
        {
            A.VE<float>.FB(side, trans, m, n, k, a, tau, c, work, out info);
        }

        /// <summary>CUNM2R: C = Q·C, Qᴴ·C, C·Q or C·Qᴴ for the Q of a QR factorization (the unblocked form).</summary>
        public static void O(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<Complex<float>> a,
            Array1D<Complex<float>> tau, Array2D<Complex<float>> c, Array1D<Complex<float>> work, out int info)
        {
            bool left = side == MatrixOperationSide.Left, notran = trans == TransposeOperation.None;
            int nq = left ? m : n;
            info = m < 0 ? -3 : n < 0 ? -4 : (k < 0 || k > nq) ? -5 : a.LeadingDimension < Math.Max(1, nq) ? -7 : c.LeadingDimension < Math.Max(1, m) ? -10 : 0;
            if (info != 0)
            {
                ManagedLapack.ReportError("CUNM2R", -info);
                return;
            }
            if (m == 0 || n == 0 || k == 0)
                return;
            bool forward = (left && !notran) || (!left && notran);
            for (int step = 0; step < k; step++)
            {
                int i = forward ? step : k - 1 - step;
                int mi = left ? m - i : m, ni = left ? n : n - i;
                int ic = left ? i : 0, jc = left ? 0 : i;
                Complex<float> taui = notran ? tau[i] : Complex<float>.Conjugate(tau[i]);
                Complex<float> aii = a[i, i];
                a[i, i] = Complex<float>.One;
                O(side, mi, ni, a.ColumnFrom(i, i), taui, c.From(ic, jc), work);
                a[i, i] = aii;
            }
        }

        /// <summary>SORMTR: C = Q·C, Qᵀ·C, C·Q or C·Qᵀ for the Q of the tridiagonal reduction by SSYTRD.</summary>
        public static void Z(MatrixOperationSide side, MatrixTriangle uplo, TransposeOperation trans, int m, int n, Array2D<float> a,
            Array1D<float> tau, Array2D<float> c, Array1D<float> work, int lwork, out int info)
        {
            bool left = side == MatrixOperationSide.Left;
            int nq = left ? m : n, nw = Math.Max(1, left ? n : m);
            bool query = lwork == -1;
            info = m < 0 ? -4 : n < 0 ? -5 : a.LeadingDimension < Math.Max(1, nq) ? -7 : c.LeadingDimension < Math.Max(1, m) ? -10
                : (lwork < nw && !query) ? -12 : 0;
            work[0] = nw * 32;
            if (info != 0)
            {
                ManagedLapack.ReportError("SORMTR", -info);
                return;
            }
            if (query || m == 0 || n == 0 || nq == 1)
                return;
            int mi = left ? m - 1 : m, ni = left ? n : n - 1;
            var w = work.Length >= nw ? work : new Array1D<float>(nw);
            int iinfo;
            if (uplo == MatrixTriangle.Upper)
            {
                // Q was determined by SSYTRD as a product of nq−1 reflectors stored in the columns above the diagonal.
                FB(side, trans, mi, ni, nq - 1, a.From(0, 1), tau, c, w, out iinfo);
            }
            else
            {
                CB(side, trans, mi, ni, nq - 1, a.From(1, 0), tau, left ? c.From(1, 0) : c.From(0, 1), w, w.Length, out iinfo);
            }
        }

        #endregion

        #region Blocks of reflectors

        /// <summary>SLARFB: applies the block reflector H = I − V·T·Vᵀ (or its transpose) to c from the left or right (the generic DLARFB).</summary>
        public static void Z(MatrixOperationSide side, TransposeOperation trans, char direct, char storev, int m, int n, int k,
            Array2D<float> v, Array2D<float> t, Array2D<float> c, Array2D<float> work)
        {
            A.VE<float>.V(side, trans, direct, storev, m, n, k, v, t, c, work);
        }

        /// <summary>CLARFT: the triangular factor T of the block reflector of k elementary reflectors (the generic ZLARFT).</summary>
        public static void O(char direct, char storev, int n, int k, Array2D<Complex<float>> v, Array1D<Complex<float>> tau, Array2D<Complex<float>> t)
        {
            A.VE<float>.O(direct, storev, n, k, v, tau, t);
        }

        #endregion

        #region Cholesky and the symmetric-definite problem

        /// <summary>SPOTRF: the Cholesky factorization A = Uᵀ·U or L·Lᵀ of a symmetric positive definite matrix.</summary>
        public static void CB(MatrixTriangle uplo, int n, Array2D<float> a, out int info)
        {
            bool upper = uplo == MatrixTriangle.Upper;
            info = (!upper && uplo != MatrixTriangle.Lower) ? -1 : n < 0 ? -2 : a.LeadingDimension < Math.Max(1, n) ? -4 : 0;
            if (info != 0)
            {
                ManagedLapack.ReportError("SPOTRF", -info);
                return;
            }
            for (int j = 0; j < n; j++)
            {
                float ajj = a[j, j];
                for (int l = 0; l < j; l++)
                    ajj -= upper ? a[l, j] * a[l, j] : a[j, l] * a[j, l];
                if (ajj <= 0f || O(ajj))
                {
                    a[j, j] = ajj;
                    info = j + 1;
                    return;
                }
                ajj = (float)Math.Sqrt(ajj);
                a[j, j] = ajj;
                for (int i = j + 1; i < n; i++)
                {
                    float sum = upper ? a[j, i] : a[i, j];
                    for (int l = 0; l < j; l++)
                        sum -= upper ? a[l, j] * a[l, i] : a[i, l] * a[j, l];
                    if (upper)
                        a[j, i] = sum / ajj;
                    else
                        a[i, j] = sum / ajj;
                }
            }
        }

        /// <summary>SLAUUM: U·Uᵀ or Lᵀ·L from the triangle of a.</summary>
        public static void Z(MatrixTriangle uplo, int n, Array2D<float> a, out int info) { O(uplo, n, a, out info); }

        /// <summary>
        /// SSYGST: reduces the symmetric-definite problem to standard form with the Cholesky factor in b: for itype 1
        /// A := inv(Uᵀ)·A·inv(U) or inv(L)·A·inv(Lᵀ); for itype 2 or 3 A := U·A·Uᵀ or Lᵀ·A·L.
        /// </summary>
        public static void DB(int itype, MatrixTriangle uplo, int n, Array2D<float> a, Array2D<float> b, out int info)
        {
            bool upper = uplo == MatrixTriangle.Upper;
            info = (itype < 1 || itype > 3) ? -1 : (!upper && uplo != MatrixTriangle.Lower) ? -2 : n < 0 ? -3
                : a.LeadingDimension < Math.Max(1, n) ? -5 : b.LeadingDimension < Math.Max(1, n) ? -7 : 0;
            if (info != 0)
            {
                ManagedLapack.ReportError("SSYGST", -info);
                return;
            }
            var ops = Blas;
            for (int k = 0; k < n; k++)
            {
                if (itype == 1)
                {
                    if (upper)
                    {
                        // Update the upper triangle of A(k:n, k:n).
                        float bkk = b[k, k], akk = a[k, k] / (bkk * bkk);
                        a[k, k] = akk;
                        if (k < n - 1)
                        {
                            ArraySlice<float> ak = a.RowFrom(k, k + 1), bk = b.RowFrom(k, k + 1);
                            ETB.O(n - k - 1, 1f / bkk, ak);
                            float ct = -0.5f * akk;
                            ETB.O(n - k - 1, ak, ct, bk);
                            ops.SymmetricRankUpdate(MatrixTriangle.Upper, n - k - 1, -1f, ak, bk, a.From(k + 1, k + 1));
                            ETB.O(n - k - 1, ak, ct, bk);
                            ops.TriangularSolveInPlace(MatrixTriangle.Upper, TransposeOperation.Transpose, MatrixDiagonal.NonUnitDiagonal, n - k - 1, b.From(k + 1, k + 1), ak);
                        }
                    }
                    else
                    {
                        // Update the lower triangle of A(k:n, k:n).
                        float bkk = b[k, k], akk = a[k, k] / (bkk * bkk);
                        a[k, k] = akk;
                        if (k < n - 1)
                        {
                            ArraySlice<float> ak = a.ColumnFrom(k + 1, k), bk = b.ColumnFrom(k + 1, k);
                            ETB.O(n - k - 1, 1f / bkk, ak);
                            float ct = -0.5f * akk;
                            ETB.O(n - k - 1, ak, ct, bk);
                            ops.SymmetricRankUpdate(MatrixTriangle.Lower, n - k - 1, -1f, ak, bk, a.From(k + 1, k + 1));
                            ETB.O(n - k - 1, ak, ct, bk);
                            ops.TriangularSolveInPlace(MatrixTriangle.Lower, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, n - k - 1, b.From(k + 1, k + 1), ak);
                        }
                    }
                }
                else if (upper)
                {
                    // Update the upper triangle of A(0:k, 0:k).
                    float akk = a[k, k], bkk = b[k, k];
                    ArraySlice<float> ak = a.Column(k), bk = b.Column(k);
                    ops.TriangularMultiplyInPlace(MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, k, b, ak);
                    float ct = 0.5f * akk;
                    ETB.O(k, ak, ct, bk);
                    ops.SymmetricRankUpdate(MatrixTriangle.Upper, k, 1f, ak, bk, a);
                    ETB.O(k, ak, ct, bk);
                    ETB.O(k, bkk, ak);
                    a[k, k] = akk * bkk * bkk;
                }
                else
                {
                    // Update the lower triangle of A(0:k, 0:k).
                    float akk = a[k, k], bkk = b[k, k];
                    ArraySlice<float> ak = a.Row(k), bk = b.Row(k);
                    ops.TriangularMultiplyInPlace(MatrixTriangle.Lower, TransposeOperation.Transpose, MatrixDiagonal.NonUnitDiagonal, k, b, ak);
                    float ct = 0.5f * akk;
                    ETB.O(k, ak, ct, bk);
                    ops.SymmetricRankUpdate(MatrixTriangle.Lower, k, 1f, ak, bk, a);
                    ETB.O(k, ak, ct, bk);
                    ETB.O(k, bkk, ak);
                    a[k, k] = akk * bkk * bkk;
                }
            }
        }

        /// <summary>
        /// SLATRD: reduces nb rows and columns of a symmetric matrix to tridiagonal form by an orthogonal similarity and
        /// returns in w the matrix needed to update the rest (the last nb columns for the upper triangle, the first nb
        /// for the lower one).
        /// </summary>
        public static void AB(MatrixTriangle uplo, int n, int nb, Array2D<float> a, Array1D<float> e, Array1D<float> tau, Array2D<float> w)
        {
            if (n <= 0)
                return;
            var ops = Blas;
            if (uplo == MatrixTriangle.Upper)
            {
                for (int i = n - 1; i >= n - nb; i--)
                {
                    int iw = i - n + nb;
                    if (i + 1 < n)
                    {
                        // Update A(0:i, i).
                        ops.MultiplyAndAddInPlace(TransposeOperation.None, i + 1, n - i - 1, -1f, a.From(0, i + 1), w.RowFrom(i, iw + 1), 1f, a.Column(i));
                        ops.MultiplyAndAddInPlace(TransposeOperation.None, i + 1, n - i - 1, -1f, w.From(0, iw + 1), a.RowFrom(i, i + 1), 1f, a.Column(i));
                    }
                    if (i > 0)
                    {
                        // Generate the reflector H(i) that annihilates A(0:i-2, i).
                        GenerateReflector(i, ref a.Values[a.GetIndex(i - 1, i)], a.Column(i), out tau.Values[tau.GetIndex(i - 1)]);
                        e[i - 1] = a[i - 1, i];
                        a[i - 1, i] = 1f;
                        // Compute W(0:i-1, iw).
                        ops.SymmetricMultiplyAndAddInPlace(MatrixTriangle.Upper, i, 1f, a, a.Column(i), 0f, w.Column(iw));
                        if (i + 1 < n)
                        {
                            ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, i, n - i - 1, 1f, w.From(0, iw + 1), a.Column(i), 0f, w.ColumnFrom(i + 1, iw));
                            ops.MultiplyAndAddInPlace(TransposeOperation.None, i, n - i - 1, -1f, a.From(0, i + 1), w.ColumnFrom(i + 1, iw), 1f, w.Column(iw));
                            ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, i, n - i - 1, 1f, a.From(0, i + 1), a.Column(i), 0f, w.ColumnFrom(i + 1, iw));
                            ops.MultiplyAndAddInPlace(TransposeOperation.None, i, n - i - 1, -1f, w.From(0, iw + 1), w.ColumnFrom(i + 1, iw), 1f, w.Column(iw));
                        }
                        ops.MultiplyInPlace(i, tau[i - 1], w.Column(iw));
                        float alpha = -0.5f * tau[i - 1] * ops.DotProduct(i, w.Column(iw), a.Column(i));
                        ops.MultiplyAndAddInPlace(i, alpha, a.Column(i), w.Column(iw));
                    }
                }
                return;
            }
            for (int i = 0; i < nb; i++)
            {
                // Update A(i:n, i).
                ops.MultiplyAndAddInPlace(TransposeOperation.None, n - i, i, -1f, a.From(i, 0), w.Row(i), 1f, a.ColumnFrom(i, i));
                ops.MultiplyAndAddInPlace(TransposeOperation.None, n - i, i, -1f, w.From(i, 0), a.Row(i), 1f, a.ColumnFrom(i, i));
                if (i + 1 < n)
                {
                    // Generate the reflector H(i) that annihilates A(i+2:n, i).
                    GenerateReflector(n - i - 1, ref a.Values[a.GetIndex(i + 1, i)], a.ColumnFrom(Math.Min(i + 2, n - 1), i), out tau.Values[tau.GetIndex(i)]);
                    e[i] = a[i + 1, i];
                    a[i + 1, i] = 1f;
                    // Compute W(i+1:n, i).
                    ops.SymmetricMultiplyAndAddInPlace(MatrixTriangle.Lower, n - i - 1, 1f, a.From(i + 1, i + 1), a.ColumnFrom(i + 1, i), 0f, w.ColumnFrom(i + 1, i));
                    ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, n - i - 1, i, 1f, w.From(i + 1, 0), a.ColumnFrom(i + 1, i), 0f, w.Column(i));
                    ops.MultiplyAndAddInPlace(TransposeOperation.None, n - i - 1, i, -1f, a.From(i + 1, 0), w.Column(i), 1f, w.ColumnFrom(i + 1, i));
                    ops.MultiplyAndAddInPlace(TransposeOperation.Transpose, n - i - 1, i, 1f, a.From(i + 1, 0), a.ColumnFrom(i + 1, i), 0f, w.Column(i));
                    ops.MultiplyAndAddInPlace(TransposeOperation.None, n - i - 1, i, -1f, w.From(i + 1, 0), w.Column(i), 1f, w.ColumnFrom(i + 1, i));
                    ops.MultiplyInPlace(n - i - 1, tau[i], w.ColumnFrom(i + 1, i));
                    float alpha = -0.5f * tau[i] * ops.DotProduct(n - i - 1, w.ColumnFrom(i + 1, i), a.ColumnFrom(i + 1, i));
                    ops.MultiplyAndAddInPlace(n - i - 1, alpha, a.ColumnFrom(i + 1, i), w.ColumnFrom(i + 1, i));
                }
            }
        }

        #endregion

        #region Triangular inverses and norms

        /// <summary>CTRTRI: the inverse of a triangular matrix, in place; info = i when A(i, i) is exactly zero.</summary>
        public static void Z(MatrixTriangle uplo, MatrixDiagonal diag, int n, Array2D<Complex<float>> a, out int info)
        {
            bool upper = uplo == MatrixTriangle.Upper, nounit = diag == MatrixDiagonal.NonUnitDiagonal;
            info = (!upper && uplo != MatrixTriangle.Lower) ? -1 : (!nounit && diag != MatrixDiagonal.UnitDiagonal) ? -2 : n < 0 ? -3
                : a.LeadingDimension < Math.Max(1, n) ? -5 : 0;
            if (info != 0)
            {
                ManagedLapack.ReportError("CTRTRI", -info);
                return;
            }
            if (nounit)
                for (int i = 0; i < n; i++)
                    if (a[i, i].IsZero)
                    {
                        info = i + 1;
                        return;
                    }
            if (upper)
            {
                for (int j = 0; j < n; j++)
                {
                    Complex<float> ajj;
                    if (nounit)
                    {
                        a[j, j] = Complex<float>.One / a[j, j];
                        ajj = -a[j, j];
                    }
                    else
                        ajj = -Complex<float>.One;
                    // A(0:j, j) = ajj · A(0:j, 0:j)·A(0:j, j), the leading block already inverted.
                    for (int i = 0; i < j; i++)
                    {
                        Complex<float> sum = nounit ? a[i, i] * a[i, j] : a[i, j];
                        for (int l = i + 1; l < j; l++)
                            sum += a[i, l] * a[l, j];
                        a[i, j] = sum;
                    }
                    for (int i = 0; i < j; i++)
                        a[i, j] = ajj * a[i, j];
                }
            }
            else
            {
                for (int j = n - 1; j >= 0; j--)
                {
                    Complex<float> ajj;
                    if (nounit)
                    {
                        a[j, j] = Complex<float>.One / a[j, j];
                        ajj = -a[j, j];
                    }
                    else
                        ajj = -Complex<float>.One;
                    for (int i = n - 1; i > j; i--)
                    {
                        Complex<float> sum = nounit ? a[i, i] * a[i, j] : a[i, j];
                        for (int l = j + 1; l < i; l++)
                            sum += a[i, l] * a[l, j];
                        a[i, j] = sum;
                    }
                    for (int i = j + 1; i < n; i++)
                        a[i, j] = ajj * a[i, j];
                }
            }
        }

        /// <summary>SLANTB: the max-abs, one, infinity or Frobenius norm of a triangular band matrix with k off-diagonals.</summary>
        public static float Z(MatrixNorm norm, MatrixTriangle uplo, MatrixDiagonal diag, int n, int k, Array2D<float> ab, Array1D<float> work)
        {
            if (n == 0)
                return 0f;
            bool upper = uplo == MatrixTriangle.Upper, unit = diag == MatrixDiagonal.UnitDiagonal;
            // Rows of column j in band storage: upper k−j+i for i in max(0, j−k)..j, lower i−j for i in j..min(n−1, j+k).
            Func<int, int> first = j => upper ? Math.Max(0, j - k) : j;
            Func<int, int> last = j => upper ? j : Math.Min(n - 1, j + k);
            Func<int, int, float> element = (i, j) => upper ? ab[k + i - j, j] : ab[i - j, j];
            float value = 0f;
            if (norm == MatrixNorm.Maximum)
            {
                value = unit ? 1f : 0f;
                for (int j = 0; j < n; j++)
                    for (int i = first(j); i <= last(j); i++)
                    {
                        if (unit && i == j) continue;
                        float t = Math.Abs(element(i, j));
                        if (value < t || O(t)) value = t;
                    }
            }
            else if (norm == MatrixNorm.OneNorm)
            {
                for (int j = 0; j < n; j++)
                {
                    float sum = unit ? 1f : 0f;
                    for (int i = first(j); i <= last(j); i++)
                        if (!(unit && i == j))
                            sum += Math.Abs(element(i, j));
                    if (value < sum || O(sum)) value = sum;
                }
            }
            else if (norm == MatrixNorm.InfinityNorm)
            {
                for (int i = 0; i < n; i++)
                    work[i] = unit ? 1f : 0f;
                for (int j = 0; j < n; j++)
                    for (int i = first(j); i <= last(j); i++)
                        if (!(unit && i == j))
                            work[i] += Math.Abs(element(i, j));
                for (int i = 0; i < n; i++)
                    if (value < work[i] || O(work[i])) value = work[i];
            }
            else if (norm == MatrixNorm.Frobenius)
            {
                float scale = unit ? 1f : 0f, sum = unit ? n : 1f;
                for (int j = 0; j < n; j++)
                    for (int i = first(j); i <= last(j); i++)
                        if (!(unit && i == j))
                        {
                            float t = Math.Abs(element(i, j));
                            if (t == 0f) continue;
                            if (scale < t)
                            {
                                sum = 1f + sum * (scale / t) * (scale / t);
                                scale = t;
                            }
                            else
                                sum += (t / scale) * (t / scale);
                        }
                value = scale * (float)Math.Sqrt(sum);
            }
            return value;
        }

        #endregion

        #region Permutations, rotations, norm estimation

        /// <summary>SLAPMT: permutes the columns of x by the one-based k (the generic DLAPMT).</summary>
        public static void O(bool forward, int m, int n, Array2D<float> x, Array1D<int> k) { A.VE<float>.O(forward, m, n, x, k); }

        /// <summary>SLASR: applies the plane rotations (c[k], s[k]) to a from the left or right (the generic DLASR).</summary>
        public static void O(MatrixOperationSide side, char pivot, char direct, int m, int n, Array1D<float> c, Array1D<float> s, Array2D<float> a)
        {
            A.VE<float>.O(side, pivot, direct, m, n, c, s, a);
        }

        /// <summary>
        /// CLACN2: estimates the one-norm of a square complex matrix by reverse communication: call with kase = 0, then
        /// overwrite x by A·x (kase 1) or Aᴴ·x (kase 2) and call again until kase is 0; est then holds the estimate.
        /// </summary>
        public static void O(int n, Array1D<Complex<float>> v, Array1D<Complex<float>> x, ref float est, ref int kase, Array1D<int> isave)
        {
            const int itmax = 5;
            float safmin = O('S');
            if (kase == 0)
            {
                for (int i = 0; i < n; i++)
                    x[i] = new Complex<float>(1f / n, 0f);
                kase = 1;
                isave[0] = 1;
                return;
            }
            switch (isave[0])
            {
                case 1:
                    // x has been overwritten by A·x.
                    if (n == 1)
                    {
                        v[0] = x[0];
                        est = Complex<float>.Abs(v[0]);
                        kase = 0;
                        return;
                    }
                    est = SumOfModuli(n, x);
                    NormalizeToUnitModulus(n, x, safmin);
                    kase = 2;
                    isave[0] = 2;
                    return;
                case 2:
                    // x has been overwritten by Aᴴ·x.
                    isave[1] = IndexOfLargestModulus(n, x);
                    isave[2] = 2;
                    UnitVector(n, x, isave, ref kase);
                    return;
                case 3:
                    {
                        for (int i = 0; i < n; i++)
                            v[i] = x[i];
                        float estold = est;
                        est = SumOfModuli(n, v);
                        if (est <= estold)
                            break;
                        NormalizeToUnitModulus(n, x, safmin);
                        kase = 2;
                        isave[0] = 4;
                        return;
                    }
                case 4:
                    {
                        int jlast = isave[1];
                        isave[1] = IndexOfLargestModulus(n, x);
                        if (Complex<float>.Abs(x[jlast - 1]) != Complex<float>.Abs(x[isave[1] - 1]) && isave[2] < itmax)
                        {
                            isave[2]++;
                            UnitVector(n, x, isave, ref kase);
                            return;
                        }
                        break;
                    }
                case 5:
                    {
                        float temp = 2f * (SumOfModuli(n, x) / (3 * n));
                        if (temp > est)
                        {
                            for (int i = 0; i < n; i++)
                                v[i] = x[i];
                            est = temp;
                        }
                        kase = 0;
                        return;
                    }
            }
            // The iteration has converged or stalled: try the vector of alternating signs.
            float altsgn = 1f;
            for (int i = 0; i < n; i++)
            {
                x[i] = new Complex<float>(altsgn * (1f + (float)i / (n - 1)), 0f);
                altsgn = -altsgn;
            }
            kase = 1;
            isave[0] = 5;
        }

        static void UnitVector(int n, Array1D<Complex<float>> x, Array1D<int> isave, ref int kase)
        {
            for (int i = 0; i < n; i++)
                x[i] = Complex<float>.Zero;
            x[isave[1] - 1] = Complex<float>.One;
            kase = 1;
            isave[0] = 3;
        }

        static float SumOfModuli(int n, Array1D<Complex<float>> x)
        {
            float sum = 0f;
            for (int i = 0; i < n; i++)
                sum += Complex<float>.Abs(x[i]);
            return sum;
        }

        static int IndexOfLargestModulus(int n, Array1D<Complex<float>> x)
        {
            int index = 0;
            float max = Complex<float>.Abs(x[0]);
            for (int i = 1; i < n; i++)
            {
                float t = Complex<float>.Abs(x[i]);
                if (t > max)
                {
                    max = t;
                    index = i;
                }
            }
            return index + 1;
        }

        static void NormalizeToUnitModulus(int n, Array1D<Complex<float>> x, float safmin)
        {
            for (int i = 0; i < n; i++)
            {
                float absxi = Complex<float>.Abs(x[i]);
                x[i] = absxi > safmin ? new Complex<float>(x[i].Re / absxi, x[i].Im / absxi) : Complex<float>.One;
            }
        }

        /// <summary>
        /// SLAQR1: a multiple of the first column of (H − (sr1 + i·si1)·I)·(H − (sr2 + i·si2)·I) for a 2×2 or 3×3
        /// Hessenberg h; the shifts are a real pair or a complex conjugate pair.
        /// </summary>
        public static void AB(int n, Array2D<float> h, float sr1, float si1, float sr2, float si2, Array1D<float> v)
        {
            if (n != 2 && n != 3)
                return;
            if (n == 2)
            {
                float s = Math.Abs(h[0, 0] - sr2) + Math.Abs(si2) + Math.Abs(h[1, 0]);
                if (s == 0f)
                {
                    v[0] = 0f;
                    v[1] = 0f;
                    return;
                }
                float h21s = h[1, 0] / s;
                v[0] = h21s * h[0, 1] + (h[0, 0] - sr1) * ((h[0, 0] - sr2) / s) - si1 * (si2 / s);
                v[1] = h21s * (h[0, 0] + h[1, 1] - sr1 - sr2);
            }
            else
            {
                float s = Math.Abs(h[0, 0] - sr2) + Math.Abs(si2) + Math.Abs(h[1, 0]) + Math.Abs(h[2, 0]);
                if (s == 0f)
                {
                    v[0] = 0f;
                    v[1] = 0f;
                    v[2] = 0f;
                    return;
                }
                float h21s = h[1, 0] / s, h31s = h[2, 0] / s;
                v[0] = (h[0, 0] - sr1) * ((h[0, 0] - sr2) / s) - si1 * (si2 / s) + h[0, 1] * h21s + h[0, 2] * h31s;
                v[1] = h21s * (h[0, 0] + h[1, 1] - sr1 - sr2) + h[1, 2] * h31s;
                v[2] = h31s * (h[0, 0] + h[2, 2] - sr1 - sr2) + h21s * h[2, 1];
            }
        }

        #endregion
    }
}
