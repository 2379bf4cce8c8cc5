using System;
using Extreme.Collections;
using A;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <summary>
    /// The LAPACK drivers of <see cref="GenericDecompositionOperations{T}"/> for any real element type
    /// <typeparamref name="T"/> (double, Quad, BigFloat...) and its complex counterpart, in T's own arithmetic. Each
    /// forwards to the library's generic port of the routine (A.VE{T0}) where one exists and otherwise to the
    /// element-generic routines of <see cref="Kernel{E}"/>; argument checks, workspace queries (a length of -1) and
    /// info codes are LAPACK's.
    /// </summary>
    internal static partial class GenericLapack<T>
    {
        /// <summary>ILAENV: the block sizes and tuning parameters the drivers size their workspace by.</summary>
        public static int Ilaenv(int ispec, string name, string opts, int n1, int n2, int n3, int n4)
        {
            return ManagedLapack.ILAENV(ispec, name, opts, n1, n2, n3, n4);
        }

        static bool Query<E>(Array1D<E> work, int lwork, int size)
        {
            work[0] = Operations<E>.FromInt32(Math.Max(1, size));
            return lwork == -1;
        }

        #region Real

        public static void Getrf(int m, int n, Array2D<T> a, Array1D<int> ipiv, out int info) { Kernel<T>.Getrf(m, n, a, ipiv, out info); }
        public static void Getrs(TransposeOperation trans, int n, int nrhs, Array2D<T> a, Array1D<int> ipiv, Array2D<T> b, out int info) { Kernel<T>.Getrs(trans, n, nrhs, a, ipiv, b, out info); }
        public static void Getri(int n, Array2D<T> a, Array1D<int> ipiv, Array1D<T> work, int lwork, out int info) { Kernel<T>.Getri(n, a, ipiv, work, lwork, out info); }
        public static void Gecon(MatrixNorm norm, int n, Array2D<T> a, T anorm, out T rcond, Array1D<T> work, Array1D<int> iwork, out int info) { Kernel<T>.Gecon(norm, n, a, anorm, out rcond, out info); }

        /// <summary>DGEQRF through the generic DGEQR2.</summary>
        public static void Geqrf(int m, int n, Array2D<T> a, Array1D<T> tau, Array1D<T> work, int lwork, out int info)
        {
            info = 0;
            if (Query(work, lwork, n)) return;
            VE<T>.V(m, n, a, tau, work.Length >= Math.Max(1, n) ? work : new Array1D<T>(Math.Max(1, n)), out info);
        }

        /// <summary>DGEQP3: QR with column pivoting, through the generic DGEQPF.</summary>
        public static void Geqp3(int m, int n, Array2D<T> a, Array1D<int> jpvt, Array1D<T> tau, Array1D<T> work, int lwork, out int info)
        {
            info = 0;
            if (Query(work, lwork, 3 * n)) return;
            VE<T>.Z(m, n, a, jpvt, tau, work.Length >= 3 * n ? work : new Array1D<T>(Math.Max(1, 3 * n)), out info);
        }

        public static void Ormqr(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<T> a, Array1D<T> tau, Array2D<T> c, Array1D<T> work, int lwork, out int info)
        {
            info = 0;
            if (Query(work, lwork, side == MatrixOperationSide.Left ? n : m)) return;
            Kernel<T>.Unmqr(side, trans, m, n, k, a, tau, c, out info);
        }

        /// <summary>DSYTRF through the generic blocked DSYTRF.</summary>
        public static void Sytrf(MatrixTriangle uplo, int n, Array2D<T> a, Array1D<int> ipiv, Array1D<T> work, int lwork, out int info) { VE<T>.O(uplo, n, a, ipiv, work, lwork, out info); }
        public static void Sytrs(MatrixTriangle uplo, int n, int nrhs, Array2D<T> a, Array1D<int> ipiv, Array2D<T> b, out int info) { VE<T>.V(uplo, n, nrhs, a, ipiv, b, out info); }
        public static void Sytri(MatrixTriangle uplo, int n, Array2D<T> a, Array1D<int> ipiv, Array1D<T> work, out int info) { Kernel<T>.Hetri(uplo, n, a, ipiv, out info); }
        public static void Sycon(MatrixTriangle uplo, int n, Array2D<T> a, Array1D<int> ipiv, T anorm, out T rcond, Array1D<T> work, Array1D<int> iwork, out int info) { Kernel<T>.Hecon(uplo, n, a, ipiv, anorm, out rcond, out info); }

        public static void Trtri(MatrixTriangle uplo, MatrixDiagonal diag, int n, Array2D<T> a, out int info) { Kernel<T>.Trtri(uplo, diag, n, a, out info); }
        /// <summary>DTRTRS and DTRCON through the generic ports.</summary>
        public static void Trtrs(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, int n, int nrhs, Array2D<T> a, Array2D<T> b, out int info) { VE<T>.V(uplo, trans, diag, n, nrhs, a, b, out info); }
        public static void Trcon(MatrixNorm norm, MatrixTriangle uplo, MatrixDiagonal diag, int n, Array2D<T> a, out T rcond, T[] work, int[] iwork, out int info) { VE<T>.O(norm, uplo, diag, n, a, out rcond, work, iwork, out info); }

        public static void Potrf(MatrixTriangle uplo, int n, Array2D<T> a, out int info) { Kernel<T>.Potrf(uplo, n, a, out info); }
        public static void Potri(MatrixTriangle uplo, int n, Array2D<T> a, out int info) { Kernel<T>.Potri(uplo, n, a, out info); }
        public static void Potrs(MatrixTriangle uplo, int n, int nrhs, Array2D<T> a, Array2D<T> b, out int info) { Kernel<T>.Potrs(uplo, n, nrhs, a, b, out info); }
        public static void Pocon(MatrixTriangle uplo, int n, Array2D<T> a, T anorm, out T rcond, T[] work, int[] iwork, out int info) { Kernel<T>.Pocon(uplo, n, a, anorm, out rcond, out info); }

        public static void Gesdd(char jobz, int m, int n, Array2D<T> a, Array1D<T> s, Array2D<T> u, Array2D<T> vt, Array1D<T> work, int lwork, Array1D<int> iwork, out int info) { Kernel<T>.Gesdd(jobz, m, n, a, s, u, vt, work, lwork, out info); }

        public static void Gbtrf(int m, int n, int kl, int ku, Array2D<T> ab, Array1D<int> ipiv, out int info) { Kernel<T>.Gbtrf(m, n, kl, ku, ab, ipiv, out info); }
        public static void Gbtrs(TransposeOperation trans, int n, int kl, int ku, int nrhs, Array2D<T> ab, Array1D<int> ipiv, Array2D<T> b, out int info) { Kernel<T>.Gbtrs(trans, n, kl, ku, nrhs, ab, ipiv, b, out info); }
        public static void Gbcon(MatrixNorm norm, int n, int kl, int ku, Array2D<T> ab, Array1D<int> ipiv, T anorm, out T rcond, T[] work, int[] iwork, out int info) { Kernel<T>.Gbcon(norm, n, kl, ku, ab, ipiv, anorm, out rcond, out info); }
        /// <summary>DTBTRS through the generic port.</summary>
        public static void Tbtrs(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, int n, int kd, int nrhs, Array2D<T> ab, Array2D<T> b, out int info) { VE<T>.V(uplo, trans, diag, n, kd, nrhs, ab, b, out info); }
        public static void Pbtrf(MatrixTriangle uplo, int n, int kd, Array2D<T> ab, out int info) { Kernel<T>.Pbtrf(uplo, n, kd, ab, out info); }
        public static void Pbtrs(MatrixTriangle uplo, int n, int kd, int nrhs, Array2D<T> ab, Array2D<T> b, out int info) { Kernel<T>.Pbtrs(uplo, n, kd, nrhs, ab, b, out info); }
        public static void Pbcon(MatrixTriangle uplo, int n, int kd, Array2D<T> ab, T anorm, out T rcond, T[] work, int[] iwork, out int info) { Kernel<T>.Pbcon(uplo, n, kd, ab, anorm, out rcond, out info); }

        #endregion

        #region Complex

        public static void Getrf(int m, int n, Array2D<Complex<T>> a, Array1D<int> ipiv, out int info) { Kernel<Complex<T>>.Getrf(m, n, a, ipiv, out info); }
        public static void Getrs(TransposeOperation trans, int n, int nrhs, Array2D<Complex<T>> a, Array1D<int> ipiv, Array2D<Complex<T>> b, out int info) { Kernel<Complex<T>>.Getrs(trans, n, nrhs, a, ipiv, b, out info); }
        public static void Getri(int n, Array2D<Complex<T>> a, Array1D<int> ipiv, Array1D<Complex<T>> work, int lwork, out int info) { Kernel<Complex<T>>.Getri(n, a, ipiv, work, lwork, out info); }
        public static void Gecon(MatrixNorm norm, int n, Array2D<Complex<T>> a, T anorm, out T rcond, Array1D<Complex<T>> work, Array1D<T> rwork, out int info) { Kernel<Complex<T>>.Gecon(norm, n, a, anorm, out rcond, out info); }

        public static void Geqrf(int m, int n, Array2D<Complex<T>> a, Array1D<Complex<T>> tau, Array1D<Complex<T>> work, int lwork, out int info)
        {
            info = 0;
            if (Query(work, lwork, n)) return;
            Kernel<Complex<T>>.Geqrf(m, n, a, tau, out info);
        }

        /// <summary>ZUNMQR through the generic port.</summary>
        public static void Unmqr(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<Complex<T>> a, Array1D<Complex<T>> tau, Array2D<Complex<T>> c, Array1D<Complex<T>> work, int lwork, out int info) { VE<T>.O(side, trans, m, n, k, a, tau, c, work, lwork, out info); }

        public static void Trtrs(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, int n, int nrhs, Array2D<Complex<T>> a, Array2D<Complex<T>> b, out int info)
        {
            info = 0;
            if (uplo != MatrixTriangle.Upper && uplo != MatrixTriangle.Lower) info = -1;
            else if (trans != TransposeOperation.None && !Kernel<Complex<T>>.Transposed(trans)) info = -2;
            else if (diag != MatrixDiagonal.UnitDiagonal && diag != MatrixDiagonal.NonUnitDiagonal) info = -3;
            else if (n < 0) info = -4;
            else if (nrhs < 0) info = -5;
            else if (a.LeadingDimension < Math.Max(1, n)) info = -7;
            else if (b.LeadingDimension < Math.Max(1, n)) info = -9;
            if (info != 0) { Kernel<Complex<T>>.Report("ZTRTRS", info); return; }
            if (diag == MatrixDiagonal.NonUnitDiagonal)
                for (int i = 0; i < n; i++)
                    if (a[i, i].IsZero) { info = i + 1; return; }
            Kernel<Complex<T>>.TriangularSolve(uplo, trans, diag, n, nrhs, a, b);
        }

        public static void Trtri(MatrixTriangle uplo, MatrixDiagonal diag, int n, Array2D<Complex<T>> a, out int info) { Kernel<Complex<T>>.Trtri(uplo, diag, n, a, out info); }
        public static void Trcon(MatrixNorm norm, MatrixTriangle uplo, MatrixDiagonal diag, int n, Array2D<Complex<T>> a, out T rcond, Array1D<Complex<T>> work, Array1D<T> rwork, out int info) { Kernel<Complex<T>>.Trcon(norm, uplo, diag, n, a, out rcond, out info); }

        public static void Potrf(MatrixTriangle uplo, int n, Array2D<Complex<T>> a, out int info) { Kernel<Complex<T>>.Potrf(uplo, n, a, out info); }
        public static void Potri(MatrixTriangle uplo, int n, Array2D<Complex<T>> a, out int info) { Kernel<Complex<T>>.Potri(uplo, n, a, out info); }
        public static void Potrs(MatrixTriangle uplo, int n, int nrhs, Array2D<Complex<T>> a, Array2D<Complex<T>> b, out int info) { Kernel<Complex<T>>.Potrs(uplo, n, nrhs, a, b, out info); }
        public static void Pocon(MatrixTriangle uplo, int n, Array2D<Complex<T>> a, T anorm, out T rcond, Array1D<Complex<T>> work, Array1D<T> rwork, out int info) { Kernel<Complex<T>>.Pocon(uplo, n, a, anorm, out rcond, out info); }

        public static void Hetrf(MatrixTriangle uplo, int n, Array2D<Complex<T>> a, Array1D<int> ipiv, Array1D<Complex<T>> work, int lwork, out int info)
        {
            info = 0;
            if (Query(work, lwork, n)) return;
            Kernel<Complex<T>>.Hetrf(uplo, n, a, ipiv, out info);
        }
        public static void Hetrs(MatrixTriangle uplo, int n, int nrhs, Array2D<Complex<T>> a, Array1D<int> ipiv, Array2D<Complex<T>> b, out int info) { Kernel<Complex<T>>.Hetrs(uplo, n, nrhs, a, ipiv, b, out info); }
        public static void Hetri(MatrixTriangle uplo, int n, Array2D<Complex<T>> a, Array1D<int> ipiv, Array1D<Complex<T>> work, out int info) { Kernel<Complex<T>>.Hetri(uplo, n, a, ipiv, out info); }
        public static void Hecon(MatrixTriangle uplo, int n, Array2D<Complex<T>> a, Array1D<int> ipiv, T anorm, out T rcond, Array1D<Complex<T>> work, out int info) { Kernel<Complex<T>>.Hecon(uplo, n, a, ipiv, anorm, out rcond, out info); }

        public static void Gesdd(char jobz, int m, int n, Array2D<Complex<T>> a, Array1D<T> s, Array2D<Complex<T>> u, Array2D<Complex<T>> vt, Array1D<Complex<T>> work, int lwork, Array1D<T> rwork, Array1D<int> iwork, out int info) { Kernel<Complex<T>>.Gesdd(jobz, m, n, a, s, u, vt, work, lwork, out info); }

        public static void Gbtrf(int m, int n, int kl, int ku, Array2D<Complex<T>> ab, Array1D<int> ipiv, out int info) { Kernel<Complex<T>>.Gbtrf(m, n, kl, ku, ab, ipiv, out info); }
        public static void Gbtrs(TransposeOperation trans, int n, int kl, int ku, int nrhs, Array2D<Complex<T>> ab, Array1D<int> ipiv, Array2D<Complex<T>> b, out int info) { Kernel<Complex<T>>.Gbtrs(trans, n, kl, ku, nrhs, ab, ipiv, b, out info); }
        public static void Gbcon(MatrixNorm norm, int n, int kl, int ku, Array2D<Complex<T>> ab, Array1D<int> ipiv, T anorm, out T rcond, Array1D<Complex<T>> work, Array1D<T> rwork, out int info) { Kernel<Complex<T>>.Gbcon(norm, n, kl, ku, ab, ipiv, anorm, out rcond, out info); }
        public static void Pbtrf(MatrixTriangle uplo, int n, int kd, Array2D<Complex<T>> ab, out int info) { Kernel<Complex<T>>.Pbtrf(uplo, n, kd, ab, out info); }
        public static void Pbtrs(MatrixTriangle uplo, int n, int kd, int nrhs, Array2D<Complex<T>> ab, Array2D<Complex<T>> b, out int info) { Kernel<Complex<T>>.Pbtrs(uplo, n, kd, nrhs, ab, b, out info); }
        public static void Pbcon(MatrixTriangle uplo, int n, int kd, Array2D<Complex<T>> ab, T anorm, out T rcond, Array1D<Complex<T>> work, Array1D<T> rwork, out int info) { Kernel<Complex<T>>.Pbcon(uplo, n, kd, ab, anorm, out rcond, out info); }

        #endregion
    }
}
