using System;
using Extreme.Collections;
using HY = Extreme.HY;
using SKB = Extreme.SKB;
using VE = A.VE<double>;

// The entry points of the managed decomposition operations that no file holds and that are assembled from the ports:
// the complex LU solve and inverse (ZGETRS, ZGETRI), the real QL and LQ steps (DGEQL2, DGELQ2, DORML2), the real
// nonsymmetric eigenvalue driver (DGEEV, with DORGHR) and the Hermitian-definite generalized one (ZHEGVD, with ZHEGST).
namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    public sealed partial class ManagedLapack
    {
        internal static partial class Routines
        {
            static LinearAlgebraOperations<double> Ops { get { return CoreImplementations<double>.LinearAlgebra; } }

            /// <summary>ZGETRS: solves op(A)·X = B with the LU factors and pivots from ZGETRF.</summary>
            public static void zgetrs(TransposeOperation trans, int n, int nrhs, Array2D<Complex<double>> a, Array1D<int> ipiv, Array2D<Complex<double>> b, out int info)
            {
                info = 0;
                bool notran = trans == TransposeOperation.None;
                if (!notran && trans != TransposeOperation.Transpose && trans != TransposeOperation.ConjugateTranspose)
                    info = -1;
                else if (n < 0)
                    info = -2;
                else if (nrhs < 0)
                    info = -3;
                else if (a.LeadingDimension < Math.Max(1, n))
                    info = -5;
                else if (b.LeadingDimension < Math.Max(1, n))
                    info = -8;
                if (info != 0)
                {
                    ReportError("ZGETRS", -info);
                    return;
                }
                if (n == 0 || nrhs == 0)
                    return;
                var ops = Ops;
                if (notran)
                {
                    HY.O(nrhs, b, 1, n, ipiv, 1);
                    ops.TriangularSolveInPlace(MatrixOperationSide.Left, MatrixTriangle.Lower, TransposeOperation.None, MatrixDiagonal.UnitDiagonal, n, nrhs, Complex<double>.One, a, b);
                    ops.TriangularSolveInPlace(MatrixOperationSide.Left, MatrixTriangle.Upper, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, n, nrhs, Complex<double>.One, a, b);
                }
                else
                {
                    ops.TriangularSolveInPlace(MatrixOperationSide.Left, MatrixTriangle.Upper, trans, MatrixDiagonal.NonUnitDiagonal, n, nrhs, Complex<double>.One, a, b);
                    ops.TriangularSolveInPlace(MatrixOperationSide.Left, MatrixTriangle.Lower, trans, MatrixDiagonal.UnitDiagonal, n, nrhs, Complex<double>.One, a, b);
                    HY.O(nrhs, b, 1, n, ipiv, -1);
                }
            }

            /// <summary>ZGETRI: the inverse of a matrix from its LU factors and pivots (ZGETRF), as inv(U)·inv(L)·P.</summary>
            public static void zgetri(int n, Array2D<Complex<double>> a, Array1D<int> ipiv, Array1D<Complex<double>> work, int lwork, out int info)
            {
                info = 0;
                int nb = ILAENV(1, "ZGETRI", " ", n, -1, -1, -1);
                work[0] = new Complex<double>(Math.Max(1, n * nb));
                bool query = lwork == -1;
                if (n < 0)
                    info = -1;
                else if (a.LeadingDimension < Math.Max(1, n))
                    info = -3;
                else if (lwork < Math.Max(1, n) && !query)
                    info = -6;
                if (info != 0)
                {
                    ReportError("ZGETRI", -info);
                    return;
                }
                if (query || n == 0)
                    return;
                SKB.Z(MatrixTriangle.Upper, MatrixDiagonal.NonUnitDiagonal, n, a, out info);
                if (info > 0)
                    return;
                var ops = Ops;
                // inv(A)·L = inv(U), one column at a time from the right.
                for (int j = n - 1; j >= 0; j--)
                {
                    for (int i = j + 1; i < n; i++)
                    {
                        work[i] = a[i, j];
                        a[i, j] = Complex<double>.Zero;
                    }
                    if (j < n - 1)
                        ops.MultiplyAndAddInPlace(TransposeOperation.None, n, n - j - 1, -Complex<double>.One, a.From(0, j + 1), work.From(j + 1), Complex<double>.One, a.Column(j));
                }
                for (int j = n - 2; j >= 0; j--)
                {
                    int jp = ipiv[j] - 1;
                    if (jp != j)
                        ops.Swap(n, a.Column(j), a.Column(jp));
                }
                work[0] = new Complex<double>(n);
            }

            /// <summary>DGEQL2: the unblocked QL factorization; the reflectors are stored above the last diagonal of a.</summary>
            static void DGEQL2(int m, int n, Array2D<double> a, Array1D<double> tau, Array1D<double> work, out int info)
            {
                info = 0;
                if (m < 0)
                    info = -1;
                else if (n < 0)
                    info = -2;
                else if (a.LeadingDimension < Math.Max(1, m))
                    info = -4;
                if (info != 0)
                {
                    ReportError("DGEQL2", -info);
                    return;
                }
                int k = Math.Min(m, n);
                for (int i = k - 1; i >= 0; i--)
                {
                    int row = m - k + i, col = n - k + i;
                    VE.O(row + 1, ref a.Values[a.GetIndex(row, col)], (ArraySlice<double>)a.Column(col), out tau.Values[tau.GetIndex(i)]);
                    double aii = a[row, col];
                    a[row, col] = 1;
                    VE.O(MatrixOperationSide.Left, row + 1, col, (ArraySlice<double>)a.Column(col), tau[i], a, work);
                    a[row, col] = aii;
                }
            }

            /// <summary>DGELQ2: the unblocked LQ factorization; the reflectors are stored in the rows of a, right of the diagonal.</summary>
            static void DGELQ2(int m, int n, Array2D<double> a, Array1D<double> tau, Array1D<double> work, out int info)
            {
                info = 0;
                if (m < 0)
                    info = -1;
                else if (n < 0)
                    info = -2;
                else if (a.LeadingDimension < Math.Max(1, m))
                    info = -4;
                if (info != 0)
                {
                    ReportError("DGELQ2", -info);
                    return;
                }
                int k = Math.Min(m, n);
                for (int i = 0; i < k; i++)
                {
                    VE.O(n - i, ref a.Values[a.GetIndex(i, i)], a.RowFrom(i, Math.Min(i + 1, n - 1)), out tau.Values[tau.GetIndex(i)]);
                    if (i < m - 1)
                    {
                        double aii = a[i, i];
                        a[i, i] = 1;
                        VE.O(MatrixOperationSide.Right, m - i - 1, n - i, a.RowFrom(i, i), tau[i], a.From(i + 1, i), work);
                        a[i, i] = aii;
                    }
                }
            }

            /// <summary>DORML2: overwrites c with Q·c, Qᵀ·c, c·Q or c·Qᵀ, Q = H(k)···H(1) from an LQ factorization.</summary>
            static void DORML2(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<double> a, Array1D<double> tau, Array2D<double> c, Array1D<double> work, out int info)
            {
                info = 0;
                bool left = side == MatrixOperationSide.Left, notran = trans == TransposeOperation.None;
                int nq = left ? m : n;
                if (!left && side != MatrixOperationSide.Right)
                    info = -1;
                else if (!notran && trans != TransposeOperation.Transpose)
                    info = -2;
                else if (m < 0)
                    info = -3;
                else if (n < 0)
                    info = -4;
                else if (k < 0 || k > nq)
                    info = -5;
                else if (a.LeadingDimension < Math.Max(1, k))
                    info = -7;
                else if (c.LeadingDimension < Math.Max(1, m))
                    info = -10;
                if (info != 0)
                {
                    ReportError("DORML2", -info);
                    return;
                }
                if (m == 0 || n == 0 || k == 0)
                    return;
                bool forward = (left && notran) || (!left && !notran);
                for (int step = 0; step < k; step++)
                {
                    int i = forward ? step : k - 1 - step;
                    double aii = a[i, i];
                    a[i, i] = 1;
                    if (left)
                        VE.O(side, m - i, n, a.RowFrom(i, i), tau[i], c.From(i, 0), work);
                    else
                        VE.O(side, m, n - i, a.RowFrom(i, i), tau[i], c.From(0, i), work);
                    a[i, i] = aii;
                }
            }

            /// <summary>
            /// DORGHR: overwrites a, holding the reflectors of DGEHRD, with the orthogonal matrix Q of the reduction
            /// to Hessenberg form (ilo, ihi one-based).
            /// </summary>
            static void DORGHR(int n, int ilo, int ihi, Array2D<double> a, Array1D<double> tau, Array1D<double> work, out int info)
            {
                info = 0;
                int nh = ihi - ilo;
                if (n < 0)
                    info = -1;
                else if (ilo < 1 || ilo > Math.Max(1, n))
                    info = -2;
                else if (ihi < Math.Min(ilo, n) || ihi > n)
                    info = -3;
                else if (a.LeadingDimension < Math.Max(1, n))
                    info = -5;
                if (info != 0)
                {
                    ReportError("DORGHR", -info);
                    return;
                }
                if (n == 0)
                    return;
                // The reflectors move one column to the right; the first ilo and the last n - ihi rows and columns
                // become those of the identity.
                for (int j = ihi - 1; j >= ilo; j--)
                {
                    for (int i = 0; i < j; i++)
                        a[i, j] = 0;
                    for (int i = j + 1; i < ihi; i++)
                        a[i, j] = a[i, j - 1];
                    for (int i = ihi; i < n; i++)
                        a[i, j] = 0;
                }
                for (int j = 0; j < ilo; j++)
                {
                    for (int i = 0; i < n; i++)
                        a[i, j] = 0;
                    a[j, j] = 1;
                }
                for (int j = ihi; j < n; j++)
                {
                    for (int i = 0; i < n; i++)
                        a[i, j] = 0;
                    a[j, j] = 1;
                }
                if (nh > 0)
                    VE.AB(nh, nh, nh, a.From(ilo, ilo), tau.From(ilo - 1), work, out info);
            }

            /// <summary>
            /// DGEEV: the eigenvalues (wr + i·wi, complex pairs with the positive imaginary part first) and, on request,
            /// the left and right eigenvectors of a real general matrix, each of unit norm with its largest component
            /// real; a complex pair's vector is held in two columns as real and imaginary parts.
            /// </summary>
            public static void dgeev(char jobvl, char jobvr, int n, Array2D<double> a, Array1D<double> wr, Array1D<double> wi, Array2D<double> vl, Array2D<double> vr, Array1D<double> work, int lwork, out int info)
            {
                info = 0;
                bool query = lwork == -1;
                bool wantvl = jobvl == 'V', wantvr = jobvr == 'V';
                if (!wantvl && jobvl != 'N')
                    info = -1;
                else if (!wantvr && jobvr != 'N')
                    info = -2;
                else if (n < 0)
                    info = -3;
                else if (a.LeadingDimension < Math.Max(1, n))
                    info = -5;
                else if (vl.LeadingDimension < 1 || (wantvl && vl.LeadingDimension < n))
                    info = -9;
                else if (vr.LeadingDimension < 1 || (wantvr && vr.LeadingDimension < n))
                    info = -11;
                int minwrk = 1, maxwrk = 1, ierr;
                if (info == 0)
                {
                    if (n > 0)
                    {
                        maxwrk = 2 * n + n * ILAENV(1, "DGEHRD", " ", n, 1, n, 0);
                        if (wantvl || wantvr)
                        {
                            minwrk = 4 * n;
                            maxwrk = Math.Max(maxwrk, 2 * n + (n - 1) * ILAENV(1, "DORGHR", " ", n, 1, n, -1));
                            SKB.BB('S', 'V', n, 1, n, a, wr, wi, wantvl ? vl : vr, work, -1, out info);
                            maxwrk = Math.Max(maxwrk, Math.Max(n + 1, n + (int)work[0]));
                            int trevcWork;
                            var noSelect = new Array1D<bool>(1);
                            SKB.O(wantvl ? MatrixOperationSide.Left : MatrixOperationSide.Right, 'B', noSelect, n, a, vl, vr, n, out trevcWork, work, -1, out ierr);
                            maxwrk = Math.Max(maxwrk, Math.Max(n + (int)work[0], 4 * n));
                        }
                        else
                        {
                            minwrk = 3 * n;
                            SKB.BB('E', 'N', n, 1, n, a, wr, wi, vr, work, -1, out info);
                            maxwrk = Math.Max(maxwrk, Math.Max(n + 1, n + (int)work[0]));
                        }
                        maxwrk = Math.Max(maxwrk, minwrk);
                    }
                    work[0] = maxwrk;
                    if (lwork < minwrk && !query)
                        info = -13;
                }
                if (info != 0)
                {
                    ReportError("DGEEV ", -info);
                    return;
                }
                if (query || n == 0)
                    return;
                var ops = Ops;
                double eps = HY.O('P'), smlnum = HY.O('S'), bignum = 1 / smlnum;
                HY.O(ref smlnum, ref bignum);
                smlnum = Math.Sqrt(smlnum) / eps;
                bignum = 1 / smlnum;
                // A is scaled when its largest element lies outside [smlnum, bignum].
                double anrm = VE.O(MatrixNorm.Maximum, n, n, a, new Array1D<double>(1)), cscale = 0;
                bool scalea = false;
                if (anrm > 0 && anrm < smlnum)
                {
                    scalea = true;
                    cscale = smlnum;
                }
                else if (anrm > bignum)
                {
                    scalea = true;
                    cscale = bignum;
                }
                if (scalea)
                    HY.DLASCL('G', 0, 0, anrm, cscale, n, n, a, out ierr);
                int ilo, ihi, ibal = 0, itau = ibal + n, iwrk = itau + n;
                HY.Dgebal('B', n, a, out ilo, out ihi, work.From(ibal), out ierr);
                HY.Dgehrd(n, ilo, ihi, a, work.From(itau), work.From(iwrk), lwork - iwrk, out ierr);
                MatrixOperationSide side = MatrixOperationSide.Left;
                if (wantvl)
                {
                    // Left vectors, and right ones too when wanted: the Schur vectors accumulate in vl.
                    VE.DLACPY(MatrixTriangle.Lower, n, n, a, vl);
                    DORGHR(n, ilo, ihi, vl, work.From(itau), work.From(iwrk), out ierr);
                    iwrk = itau;
                    SKB.BB('S', 'V', n, ilo, ihi, a, wr, wi, vl, work.From(iwrk), lwork - iwrk, out info);
                    if (wantvr)
                        VE.DLACPY(MatrixTriangle.Both, n, n, vl, vr);
                }
                else if (wantvr)
                {
                    side = MatrixOperationSide.Right;
                    VE.DLACPY(MatrixTriangle.Lower, n, n, a, vr);
                    DORGHR(n, ilo, ihi, vr, work.From(itau), work.From(iwrk), out ierr);
                    iwrk = itau;
                    SKB.BB('S', 'V', n, ilo, ihi, a, wr, wi, vr, work.From(iwrk), lwork - iwrk, out info);
                }
                else
                {
                    iwrk = itau;
                    SKB.BB('E', 'N', n, ilo, ihi, a, wr, wi, vr, work.From(iwrk), lwork - iwrk, out info);
                }
                if (info == 0)
                {
                    if (wantvl || wantvr)
                    {
                        int nout;
                        SKB.O(side, 'B', new Array1D<bool>(1), n, a, vl, vr, n, out nout, work.From(iwrk), lwork - iwrk, out ierr);
                    }
                    if (wantvl)
                    {
                        HY.Dgebak('B', MatrixOperationSide.Left, n, ilo, ihi, work.From(ibal), n, vl, out ierr);
                        NormalizeRealPairs(n, wi, vl, work.From(iwrk));
                    }
                    if (wantvr)
                    {
                        HY.Dgebak('B', MatrixOperationSide.Right, n, ilo, ihi, work.From(ibal), n, vr, out ierr);
                        NormalizeRealPairs(n, wi, vr, work.From(iwrk));
                    }
                }
                if (scalea)
                {
                    HY.DLASCL('G', 0, 0, cscale, anrm, n - info, 1, wr.AsArray2DFrom(info, Math.Max(n - info, 1)), out ierr);
                    HY.DLASCL('G', 0, 0, cscale, anrm, n - info, 1, wi.AsArray2DFrom(info, Math.Max(n - info, 1)), out ierr);
                    if (info > 0)
                    {
                        HY.DLASCL('G', 0, 0, cscale, anrm, ilo - 1, 1, wr.AsArray2DFrom(0, n), out ierr);
                        HY.DLASCL('G', 0, 0, cscale, anrm, ilo - 1, 1, wi.AsArray2DFrom(0, n), out ierr);
                    }
                }
                work[0] = maxwrk;
            }

            /// <summary>
            /// Scales each eigenvector of DGEEV to unit norm and rotates each complex pair so that its largest component
            /// is real.
            /// </summary>
            static void NormalizeRealPairs(int n, Array1D<double> wi, Array2D<double> v, Array1D<double> work)
            {
                var ops = Ops;
                for (int i = 0; i < n; i++)
                {
                    if (wi[i] == 0)
                    {
                        ops.MultiplyInPlace(n, 1 / ops.TwoNorm(n, v.Column(i)), v.Column(i));
                    }
                    else if (wi[i] > 0)
                    {
                        double scl = 1 / VE.bu(ops.TwoNorm(n, v.Column(i)), ops.TwoNorm(n, v.Column(i + 1)));
                        ops.MultiplyInPlace(n, scl, v.Column(i));
                        ops.MultiplyInPlace(n, scl, v.Column(i + 1));
                        for (int k = 0; k < n; k++)
                            work[k] = v[k, i] * v[k, i] + v[k, i + 1] * v[k, i + 1];
                        int kmax = ops.AbsoluteMaxIndex(n, work);
                        double cs, sn, r;
                        VE.V(v[kmax, i], v[kmax, i + 1], out cs, out sn, out r);
                        ops.Rotate(n, v.Column(i), v.Column(i + 1), cs, sn);
                        v[kmax, i + 1] = 0;
                    }
                }
            }

            /// <summary>
            /// ZHEGST: reduces the Hermitian-definite generalized eigenproblem to standard form, with b holding the
            /// Cholesky factor from ZPOTRF: itype 1 overwrites a with inv(Uᴴ)·A·inv(U) or inv(L)·A·inv(Lᴴ), itype 2 or 3
            /// with U·A·Uᴴ or Lᴴ·A·L.
            /// </summary>
            static void ZHEGST(int itype, MatrixTriangle uplo, int n, Array2D<Complex<double>> a, Array2D<Complex<double>> b, out int info)
            {
                info = 0;
                bool upper = uplo == MatrixTriangle.Upper;
                if (itype < 1 || itype > 3)
                    info = -1;
                else if (!upper && uplo != MatrixTriangle.Lower)
                    info = -2;
                else if (n < 0)
                    info = -3;
                else if (a.LeadingDimension < Math.Max(1, n))
                    info = -5;
                else if (b.LeadingDimension < Math.Max(1, n))
                    info = -7;
                if (info != 0)
                {
                    ReportError("ZHEGST", -info);
                    return;
                }
                var ops = Ops;
                for (int k = 0; k < n; k++)
                {
                    double akk = a[k, k].Re, bkk = b[k, k].Re;
                    if (itype == 1)
                    {
                        akk /= bkk * bkk;
                        a[k, k] = new Complex<double>(akk);
                        if (k == n - 1)
                            continue;
                        int m = n - k - 1;
                        var ct = new Complex<double>(-0.5 * akk);
                        if (upper)
                        {
                            ops.MultiplyInPlace(m, 1 / bkk, a.RowFrom(k, k + 1));
                            VE.O(m, a.RowFrom(k, k + 1));
                            VE.O(m, b.RowFrom(k, k + 1));
                            ops.MultiplyAndAddInPlace(m, ct, b.RowFrom(k, k + 1), a.RowFrom(k, k + 1));
                            ops.HermitianRankUpdate(uplo, m, -Complex<double>.One, a.RowFrom(k, k + 1), b.RowFrom(k, k + 1), a.From(k + 1, k + 1));
                            ops.MultiplyAndAddInPlace(m, ct, b.RowFrom(k, k + 1), a.RowFrom(k, k + 1));
                            VE.O(m, b.RowFrom(k, k + 1));
                            ops.TriangularSolveInPlace(uplo, TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, m, b.From(k + 1, k + 1), a.RowFrom(k, k + 1));
                            VE.O(m, a.RowFrom(k, k + 1));
                        }
                        else
                        {
                            ops.MultiplyInPlace(m, 1 / bkk, a.ColumnFrom(k + 1, k));
                            ops.MultiplyAndAddInPlace(m, ct, b.ColumnFrom(k + 1, k), a.ColumnFrom(k + 1, k));
                            ops.HermitianRankUpdate(uplo, m, -Complex<double>.One, a.ColumnFrom(k + 1, k), b.ColumnFrom(k + 1, k), a.From(k + 1, k + 1));
                            ops.MultiplyAndAddInPlace(m, ct, b.ColumnFrom(k + 1, k), a.ColumnFrom(k + 1, k));
                            ops.TriangularSolveInPlace(uplo, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, m, b.From(k + 1, k + 1), a.ColumnFrom(k + 1, k));
                        }
                    }
                    else
                    {
                        var ct = new Complex<double>(0.5 * akk);
                        if (upper)
                        {
                            ops.TriangularMultiplyInPlace(uplo, TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, k, b, a.Column(k));
                            ops.MultiplyAndAddInPlace(k, ct, b.Column(k), a.Column(k));
                            ops.HermitianRankUpdate(uplo, k, Complex<double>.One, a.Column(k), b.Column(k), a);
                            ops.MultiplyAndAddInPlace(k, ct, b.Column(k), a.Column(k));
                            ops.MultiplyInPlace(k, bkk, a.Column(k));
                        }
                        else
                        {
                            VE.O(k, a.Row(k));
                            ops.TriangularMultiplyInPlace(uplo, TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, k, b, a.Row(k));
                            VE.O(k, b.Row(k));
                            ops.MultiplyAndAddInPlace(k, ct, b.Row(k), a.Row(k));
                            ops.HermitianRankUpdate(uplo, k, Complex<double>.One, a.Row(k), b.Row(k), a);
                            ops.MultiplyAndAddInPlace(k, ct, b.Row(k), a.Row(k));
                            VE.O(k, b.Row(k));
                            ops.MultiplyInPlace(k, bkk, a.Row(k));
                            VE.O(k, a.Row(k));
                        }
                        a[k, k] = new Complex<double>(akk * bkk * bkk);
                    }
                }
            }

            /// <summary>
            /// ZHEGVD: the eigenvalues and, with jobz 'V', the eigenvectors of a Hermitian-definite generalized
            /// eigenproblem (itype 1: A·x = λ·B·x, 2: A·B·x = λ·x, 3: B·A·x = λ·x) by divide and conquer. lwork,
            /// lrwork or liwork = -1 reports the workspace sizes.
            /// </summary>
            public static void zhegvd(int itype, char jobz, MatrixTriangle uplo, int n, Array2D<Complex<double>> a, Array2D<Complex<double>> b, Array1D<double> w, Array1D<Complex<double>> work, int lwork, Array1D<double> rwork, int lrwork, Array1D<int> iwork, int liwork, out int info)
            {
                info = 0;
                bool wantz = jobz == 'V', upper = uplo == MatrixTriangle.Upper;
                bool query = lwork == -1 || lrwork == -1 || liwork == -1;
                int lwmin, lrwmin, liwmin;
                if (n <= 1)
                {
                    lwmin = 1;
                    lrwmin = 1;
                    liwmin = 1;
                }
                else if (wantz)
                {
                    lwmin = 2 * n + n * n;
                    lrwmin = 1 + 5 * n + 2 * n * n;
                    liwmin = 3 + 5 * n;
                }
                else
                {
                    lwmin = n + 1;
                    lrwmin = n;
                    liwmin = 1;
                }
                int lopt = lwmin, lropt = lrwmin, liopt = liwmin;
                if (itype < 1 || itype > 3)
                    info = -1;
                else if (!wantz && jobz != 'N')
                    info = -2;
                else if (!upper && uplo != MatrixTriangle.Lower)
                    info = -3;
                else if (n < 0)
                    info = -4;
                else if (a.LeadingDimension < Math.Max(1, n))
                    info = -6;
                else if (b.LeadingDimension < Math.Max(1, n))
                    info = -8;
                if (info == 0)
                {
                    work[0] = new Complex<double>(lopt);
                    rwork[0] = lropt;
                    iwork[0] = liopt;
                    if (lwork < lwmin && !query)
                        info = -11;
                    else if (lrwork < lrwmin && !query)
                        info = -13;
                    else if (liwork < liwmin && !query)
                        info = -15;
                }
                if (info != 0)
                {
                    ReportError("ZHEGVD", -info);
                    return;
                }
                if (query || n == 0)
                    return;
                SKB.CB(uplo, n, b, out info);
                if (info != 0)
                {
                    info = n + info;
                    return;
                }
                ZHEGST(itype, uplo, n, a, b, out info);
                HY.O(jobz, uplo, n, a, w, work, lwork, rwork, lrwork, iwork, liwork, out info);
                lopt = (int)Math.Max(lopt, work[0].Re);
                lropt = (int)Math.Max(lropt, rwork[0]);
                liopt = Math.Max(liopt, iwork[0]);
                if (wantz && info == 0)
                {
                    var ops = Ops;
                    if (itype == 1 || itype == 2)
                        ops.TriangularSolveInPlace(MatrixOperationSide.Left, uplo, upper ? TransposeOperation.None : TransposeOperation.ConjugateTranspose, MatrixDiagonal.NonUnitDiagonal, n, n, Complex<double>.One, b, a);
                    else
                        ops.TriangularMultiplyInPlace(MatrixOperationSide.Left, uplo, upper ? TransposeOperation.ConjugateTranspose : TransposeOperation.None, MatrixDiagonal.NonUnitDiagonal, n, n, Complex<double>.One, b, a);
                }
                work[0] = new Complex<double>(lopt);
                rwork[0] = lropt;
                iwork[0] = liopt;
            }
        }
    }
}
