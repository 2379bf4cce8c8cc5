using System;
using Extreme.Collections;
using HY = Extreme.HY;
using SKB = Extreme.SKB;
using ManagedImplementation = Extreme.ManagedImplementation;

// The LAPACK entry points the managed decomposition operations call (Routines.dgetrf and so on): each is the port
// another class holds under another name (SKB, HY, ManagedImplementation, A.VE), or, for the drivers and steps no file
// holds, written here and in the other ManagedLapack.Routines files.
namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    public sealed partial class ManagedLapack
    {
        internal static partial class Routines
        {
            public static int ilaenv(int ispec, string name, string opts, int n1, int n2, int n3, int n4) { return ILAENV(ispec, name, opts, n1, n2, n3, n4); }

            // Real general matrices.
            public static void dgetrf(int m, int n, Array2D<double> a, Array1D<int> ipiv, out int info) { HY.Dgetrf(m, n, a, ipiv, out info); }
            public static void dgetrs(TransposeOperation trans, int n, int nrhs, Array2D<double> a, Array1D<int> ipiv, Array2D<double> b, out int info) { HY.Dgetrs(trans, n, nrhs, a, ipiv, b, out info); }
            public static void dgetri(int n, Array2D<double> a, Array1D<int> ipiv, Array1D<double> work, int lwork, out int info) { HY.Dgetri(n, a, ipiv, work, lwork, out info); }
            public static void dgecon(MatrixNorm norm, int n, Array2D<double> a, double anorm, out double rcond, Array1D<double> work, Array1D<int> iwork, out int info) { HY.O(norm, n, a, anorm, out rcond, work, iwork, out info); }
            public static void dgeqrf(int m, int n, Array2D<double> a, Array1D<double> tau, Array1D<double> work, int lwork, out int info) { Factor("DGEQRF", m, n, n, a, tau, work, lwork, A.VE<double>.V, out info); }
            public static void dgerqf(int m, int n, Array2D<double> a, Array1D<double> tau, Array1D<double> work, int lwork, out int info) { Factor("DGERQF", m, n, m, a, tau, work, lwork, A.VE<double>.AB, out info); }
            public static void dgeqlf(int m, int n, Array2D<double> a, Array1D<double> tau, Array1D<double> work, int lwork, out int info) { Factor("DGEQLF", m, n, n, a, tau, work, lwork, DGEQL2, out info); }
            public static void dgelqf(int m, int n, Array2D<double> a, Array1D<double> tau, Array1D<double> work, int lwork, out int info) { Factor("DGELQF", m, n, m, a, tau, work, lwork, DGELQ2, out info); }
            public static void dgeqp3(int m, int n, Array2D<double> a, Array1D<int> jpvt, Array1D<double> tau, Array1D<double> work, int lwork, out int info) { SKB.O(m, n, a, jpvt, tau, work, lwork, out info); }
            public static void dormqr(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<double> a, Array1D<double> tau, Array2D<double> c, Array1D<double> work, int lwork, out int info) { HY.AB(side, trans, m, n, k, a, tau, c, work, lwork, out info); }
            public static void dormql(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<double> a, Array1D<double> tau, Array2D<double> c, Array1D<double> work, int lwork, out int info) { HY.CB(side, trans, m, n, k, a, tau, c, work, lwork, out info); }
            public static void dormrq(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<double> a, Array1D<double> tau, Array2D<double> c, Array1D<double> work, int lwork, out int info) { Multiply("DORMRQ", false, TransposeOperation.Transpose, side, trans, m, n, k, a, tau, c, work, lwork, A.VE<double>.FB, out info); }
            public static void dormlq(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<double> a, Array1D<double> tau, Array2D<double> c, Array1D<double> work, int lwork, out int info) { Multiply("DORMLQ", false, TransposeOperation.Transpose, side, trans, m, n, k, a, tau, c, work, lwork, DORML2, out info); }

            // Real symmetric, triangular and positive definite matrices.
            public static void dsytrf(MatrixTriangle uplo, int n, Array2D<double> a, Array1D<int> ipiv, Array1D<double> work, int lwork, out int info) { HY.O(uplo, n, a, ipiv, work, lwork, out info); }
            public static void dsytrs(MatrixTriangle uplo, int n, int nrhs, Array2D<double> a, Array1D<int> ipiv, Array2D<double> b, out int info) { HY.V(uplo, n, nrhs, a, ipiv, b, out info); }
            public static void dsytri(MatrixTriangle uplo, int n, Array2D<double> a, Array1D<int> ipiv, Array1D<double> work, out int info) { HY.O(uplo, n, a, ipiv, work, out info); }
            public static void dsycon(MatrixTriangle uplo, int n, Array2D<double> a, Array1D<int> ipiv, double anorm, out double rcond, Array1D<double> work, Array1D<int> iwork, out int info) { HY.O(uplo, n, a, ipiv, anorm, out rcond, work, iwork, out info); }
            public static void dtrtri(MatrixTriangle uplo, MatrixDiagonal diag, int n, Array2D<double> a, out int info) { HY.DTRTRI(uplo, diag, n, a, out info); }
            public static void dtrtrs(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, int n, int nrhs, Array2D<double> a, Array2D<double> b, out int info) { SKB.Z(uplo, trans, diag, n, nrhs, a, b, out info); }
            public static void dtrcon(MatrixNorm norm, MatrixTriangle uplo, MatrixDiagonal diag, int n, Array2D<double> a, out double rcond, Array1D<double> work, Array1D<int> iwork, out int info) { SKB.O(norm, uplo, diag, n, a, out rcond, work, iwork, out info); }
            public static void dtbtrs(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, int n, int kd, int nrhs, Array2D<double> ab, Array2D<double> b, out int info) { SKB.Z(uplo, trans, diag, n, kd, nrhs, ab, b, out info); }
            public static void dpotrf(MatrixTriangle uplo, int n, Array2D<double> a, out int info) { HY.AB(uplo, n, a, out info); }
            public static void dpotri(MatrixTriangle uplo, int n, Array2D<double> a, out int info) { HY.BB(uplo, n, a, out info); }
            public static void dpotrs(MatrixTriangle uplo, int n, int nrhs, Array2D<double> a, Array2D<double> b, out int info) { HY.V(uplo, n, nrhs, a, b, out info); }
            public static void dpocon(MatrixTriangle uplo, int n, Array2D<double> a, double anorm, out double rcond, Array1D<double> work, Array1D<int> iwork, out int info) { HY.O(uplo, n, a, anorm, out rcond, work, iwork, out info); }

            // Real band matrices.
            public static void dgbtrf(int m, int n, int kl, int ku, Array2D<double> ab, Array1D<int> ipiv, out int info) { HY.BB(m, n, kl, ku, ab, ipiv, out info); }
            public static void dgbtrs(TransposeOperation trans, int n, int kl, int ku, int nrhs, Array2D<double> ab, Array1D<int> ipiv, Array2D<double> b, out int info) { HY.AB(trans, n, kl, ku, nrhs, ab, ipiv, b, out info); }
            public static void dgbcon(MatrixNorm norm, int n, int kl, int ku, Array2D<double> ab, Array1D<int> ipiv, double anorm, out double rcond, Array1D<double> work, Array1D<int> iwork, out int info) { HY.O(norm, n, kl, ku, ab, ipiv, anorm, out rcond, work, iwork, out info); }
            public static void dpbtrf(MatrixTriangle uplo, int n, int kd, Array2D<double> ab, out int info) { HY.V(uplo, n, kd, ab, out info); }
            public static void dpbtrs(MatrixTriangle uplo, int n, int kd, int nrhs, Array2D<double> ab, Array2D<double> b, out int info) { HY.V(uplo, n, kd, nrhs, ab, b, out info); }
            public static void dpbcon(MatrixTriangle uplo, int n, int kd, Array2D<double> ab, double anorm, out double rcond, Array1D<double> work, Array1D<int> iwork, out int info) { HY.O(uplo, n, kd, ab, anorm, out rcond, work, iwork, out info); }

            // Real eigenvalue problems and singular values.
            public static void dsyevd(char jobz, MatrixTriangle uplo, int n, Array2D<double> a, Array1D<double> w, Array1D<double> work, int lwork, Array1D<int> iwork, int liwork, out int info) { HY.O(jobz, uplo, n, a, w, work, lwork, iwork, liwork, out info); }
            public static void dsygvd(int itype, char jobz, MatrixTriangle uplo, int n, Array2D<double> a, Array2D<double> b, Array1D<double> w, Array1D<double> work, int lwork, Array1D<int> iwork, int liwork, out int info) { SKB.O(itype, jobz, uplo, n, a, b, w, work, lwork, iwork, liwork, out info); }
            public static void dggsvd(char jobu, char jobv, char jobq, int m, int n, int p, out int k, out int l, Array2D<double> a, Array2D<double> b, Array1D<double> alpha, Array1D<double> beta, Array2D<double> u, Array2D<double> v, Array2D<double> q, Array1D<double> work, int lwork, Array1D<int> iwork, out int info) { SKB.O(jobu, jobv, jobq, m, n, p, out k, out l, a, b, alpha, beta, u, v, q, work, lwork, iwork, out info); }

            // Complex general matrices.
            public static void zgetrf(int m, int n, Array2D<Complex<double>> a, Array1D<int> ipiv, out int info) { HY.O(m, n, a, ipiv, out info); }
            public static void zgecon(MatrixNorm norm, int n, Array2D<Complex<double>> a, double anorm, out double rcond, Array1D<Complex<double>> work, Array1D<double> rwork, out int info) { HY.O(norm, n, a, anorm, out rcond, work, rwork, out info); }
            public static void zgeqrf(int m, int n, Array2D<Complex<double>> a, Array1D<Complex<double>> tau, Array1D<Complex<double>> work, int lwork, out int info) { HY.V(m, n, a, tau, work, lwork, out info); }
            public static void zgerqf(int m, int n, Array2D<Complex<double>> a, Array1D<Complex<double>> tau, Array1D<Complex<double>> work, int lwork, out int info) { SKB.BB(m, n, a, tau, work, lwork, out info); }
            public static void zgeqlf(int m, int n, Array2D<Complex<double>> a, Array1D<Complex<double>> tau, Array1D<Complex<double>> work, int lwork, out int info) { SKB.CB(m, n, a, tau, work, lwork, out info); }
            public static void zgelqf(int m, int n, Array2D<Complex<double>> a, Array1D<Complex<double>> tau, Array1D<Complex<double>> work, int lwork, out int info) { HY.Z(m, n, a, tau, work, lwork, out info); }
            public static void zunmqr(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<Complex<double>> a, Array1D<Complex<double>> tau, Array2D<Complex<double>> c, Array1D<Complex<double>> work, int lwork, out int info) { HY.O(side, trans, m, n, k, a, tau, c, work, lwork, out info); }
            public static void zunmrq(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<Complex<double>> a, Array1D<Complex<double>> tau, Array2D<Complex<double>> c, Array1D<Complex<double>> work, int lwork, out int info) { Multiply("ZUNMRQ", false, TransposeOperation.ConjugateTranspose, side, trans, m, n, k, a, tau, c, work, lwork, SKB.CB, out info); }
            public static void zunmql(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<Complex<double>> a, Array1D<Complex<double>> tau, Array2D<Complex<double>> c, Array1D<Complex<double>> work, int lwork, out int info) { Multiply("ZUNMQL", true, TransposeOperation.ConjugateTranspose, side, trans, m, n, k, a, tau, c, work, lwork, A.VE<double>.BB, out info); }
            public static void zunmlq(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<Complex<double>> a, Array1D<Complex<double>> tau, Array2D<Complex<double>> c, Array1D<Complex<double>> work, int lwork, out int info) { Multiply("ZUNMLQ", false, TransposeOperation.ConjugateTranspose, side, trans, m, n, k, a, tau, c, work, lwork, HY.Z, out info); }

            // Complex Hermitian, triangular and positive definite matrices.
            public static void zhetrf(MatrixTriangle uplo, int n, Array2D<Complex<double>> a, Array1D<int> ipiv, Array1D<Complex<double>> work, int lwork, out int info) { ManagedImplementation.ZHETRF(uplo, n, a, ipiv, work, lwork, out info); }
            public static void zhetrs(MatrixTriangle uplo, int n, int nrhs, Array2D<Complex<double>> a, Array1D<int> ipiv, Array2D<Complex<double>> b, out int info) { ManagedImplementation.ZHETRS(uplo, n, nrhs, a, ipiv, b, out info); }
            public static void zhetri(MatrixTriangle uplo, int n, Array2D<Complex<double>> a, Array1D<int> ipiv, Array1D<Complex<double>> work, out int info) { ManagedImplementation.ZHETRI(uplo, n, a, ipiv, work, out info); }
            public static void zhecon(MatrixTriangle uplo, int n, Array2D<Complex<double>> a, Array1D<int> ipiv, double anorm, out double rcond, Array1D<Complex<double>> work, out int info) { ManagedImplementation.ZHECON(uplo, n, a, ipiv, anorm, out rcond, work, out info); }
            public static void ztrtrs(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, int n, int nrhs, Array2D<Complex<double>> a, Array2D<Complex<double>> b, out int info) { SKB.O(uplo, trans, diag, n, nrhs, a, b, out info); }
            public static void ztrtri(MatrixTriangle uplo, MatrixDiagonal diag, int n, Array2D<Complex<double>> a, out int info) { SKB.Z(uplo, diag, n, a, out info); }
            public static void ztrcon(MatrixNorm norm, MatrixTriangle uplo, MatrixDiagonal diag, int n, Array2D<Complex<double>> a, out double rcond, Array1D<Complex<double>> work, Array1D<double> rwork, out int info) { SKB.O(norm, uplo, diag, n, a, out rcond, work, rwork, out info); }
            public static void zpotrf(MatrixTriangle uplo, int n, Array2D<Complex<double>> a, out int info) { SKB.CB(uplo, n, a, out info); }
            public static void zpotri(MatrixTriangle uplo, int n, Array2D<Complex<double>> a, out int info) { SKB.DB(uplo, n, a, out info); }
            public static void zpotrs(MatrixTriangle uplo, int n, int nrhs, Array2D<Complex<double>> a, Array2D<Complex<double>> b, out int info) { SKB.AB(uplo, n, nrhs, a, b, out info); }
            public static void zpocon(MatrixTriangle uplo, int n, Array2D<Complex<double>> a, double anorm, out double rcond, Array1D<Complex<double>> work, Array1D<double> rwork, out int info) { SKB.O(uplo, n, a, anorm, out rcond, work, rwork, out info); }

            // Complex band matrices.
            public static void zgbtrf(int m, int n, int kl, int ku, Array2D<Complex<double>> ab, Array1D<int> ipiv, out int info) { SKB.BB(m, n, kl, ku, ab, ipiv, out info); }
            public static void zgbtrs(TransposeOperation trans, int n, int kl, int ku, int nrhs, Array2D<Complex<double>> ab, Array1D<int> ipiv, Array2D<Complex<double>> b, out int info) { SKB.Z(trans, n, kl, ku, nrhs, ab, ipiv, b, out info); }
            public static void zgbcon(MatrixNorm norm, int n, int kl, int ku, Array2D<Complex<double>> ab, Array1D<int> ipiv, double anorm, out double rcond, Array1D<Complex<double>> work, Array1D<double> rwork, out int info) { SKB.O(norm, n, kl, ku, ab, ipiv, anorm, out rcond, work, rwork, out info); }
            public static void zpbtrf(MatrixTriangle uplo, int n, int kd, Array2D<Complex<double>> ab, out int info) { SKB.AB(uplo, n, kd, ab, out info); }
            public static void zpbtrs(MatrixTriangle uplo, int n, int kd, int nrhs, Array2D<Complex<double>> ab, Array2D<Complex<double>> b, out int info) { SKB.O(uplo, n, kd, nrhs, ab, b, out info); }
            public static void zpbcon(MatrixTriangle uplo, int n, int kd, Array2D<Complex<double>> ab, double anorm, out double rcond, Array1D<Complex<double>> work, Array1D<double> rwork, out int info) { HY.O(uplo, n, kd, ab, anorm, out rcond, work, rwork, out info); }

            // Complex eigenvalue problems and singular values.
            public static void zgeev(char jobvl, char jobvr, int n, Array2D<Complex<double>> a, Array1D<Complex<double>> w, Array2D<Complex<double>> vl, Array2D<Complex<double>> vr, Array1D<Complex<double>> work, int lwork, Array1D<double> rwork, out int info) { HY.O(jobvl, jobvr, n, a, w, vl, vr, work, lwork, rwork, out info); }
            public static void zheevd(char jobz, MatrixTriangle uplo, int n, Array2D<Complex<double>> a, Array1D<double> w, Array1D<Complex<double>> work, int lwork, Array1D<double> rwork, int lrwork, Array1D<int> iwork, int liwork, out int info) { HY.O(jobz, uplo, n, a, w, work, lwork, rwork, lrwork, iwork, liwork, out info); }
            public static void zggsvd(char jobu, char jobv, char jobq, int m, int n, int p, out int k, out int l, Array2D<Complex<double>> a, Array2D<Complex<double>> b, Array1D<double> alpha, Array1D<double> beta, Array2D<Complex<double>> u, Array2D<Complex<double>> v, Array2D<Complex<double>> q, Array1D<Complex<double>> work, int lwork, Array1D<double> rwork, Array1D<int> iwork, out int info) { SKB.O(jobu, jobv, jobq, m, n, p, out k, out l, a, b, alpha, beta, u, v, q, work, lwork, rwork, iwork, out info); }

            delegate void Unblocked<T>(int m, int n, Array2D<T> a, Array1D<T> tau, Array1D<T> work, out int info);
            delegate void UnblockedMultiply<T>(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<T> a, Array1D<T> tau, Array2D<T> c, Array1D<T> work, out int info);

            /// <summary>
            /// The blocked factorizations (xGEQRF, xGERQF, xGEQLF, xGELQF) by their unblocked step: the same arguments,
            /// workspace query (n·nb, or m·nb for the row-wise ones) and error codes; minWork is the dimension the
            /// workspace must reach.
            /// </summary>
            static void Factor<T>(string name, int m, int n, int minWork, Array2D<T> a, Array1D<T> tau, Array1D<T> work, int lwork, Unblocked<T> unblocked, out int info)
            {
                info = 0;
                int nb = ILAENV(1, name, " ", m, n, -1, -1);
                work[0] = Operations<T>.FromInt32(Math.Max(1, minWork * nb));
                bool query = lwork == -1;
                if (m < 0)
                    info = -1;
                else if (n < 0)
                    info = -2;
                else if (a.LeadingDimension < Math.Max(1, m))
                    info = -4;
                else if (lwork < Math.Max(1, minWork) && !query)
                    info = -7;
                if (info != 0)
                {
                    ReportError(name, -info);
                    return;
                }
                if (query)
                    return;
                if (Math.Min(m, n) == 0)
                {
                    work[0] = Operations<T>.One;
                    return;
                }
                unblocked(m, n, a, tau, work, out info);
                work[0] = Operations<T>.FromInt32(Math.Max(1, minWork));
            }

            /// <summary>
            /// The blocked products with an orthogonal or unitary factor (xORMRQ, xORMLQ, xUNMRQ, xUNMQL, xUNMLQ) by
            /// their unblocked step: the same arguments, workspace query and error codes. The reflectors are stored by
            /// columns (QL: a is nq by k) or by rows (RQ, LQ: a is k by nq).
            /// </summary>
            static void Multiply<T>(string name, bool byColumns, TransposeOperation transposed, MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<T> a, Array1D<T> tau, Array2D<T> c, Array1D<T> work, int lwork, UnblockedMultiply<T> unblocked, out int info)
            {
                info = 0;
                bool left = side == MatrixOperationSide.Left, notran = trans == TransposeOperation.None;
                bool query = lwork == -1;
                int nq = left ? m : n, nw = Math.Max(1, left ? n : m);
                if (!left && side != MatrixOperationSide.Right)
                    info = -1;
                else if (!notran && trans != transposed)
                    info = -2;
                else if (m < 0)
                    info = -3;
                else if (n < 0)
                    info = -4;
                else if (k < 0 || k > nq)
                    info = -5;
                else if (a.LeadingDimension < Math.Max(1, byColumns ? nq : k))
                    info = -7;
                else if (c.LeadingDimension < Math.Max(1, m))
                    info = -10;
                else if (lwork < nw && !query)
                    info = -12;
                if (info == 0)
                {
                    int nb = Math.Min(64, ILAENV(1, name, EncodeSide(side) + EncodeTranspose(trans), m, n, k, -1));
                    work[0] = Operations<T>.FromInt32(nw * nb);
                }
                if (info != 0)
                {
                    ReportError(name, -info);
                    return;
                }
                if (query)
                    return;
                if (m == 0 || n == 0 || k == 0)
                {
                    work[0] = Operations<T>.One;
                    return;
                }
                unblocked(side, trans, m, n, k, a, tau, c, work, out info);
                work[0] = Operations<T>.FromInt32(nw);
            }

            static string EncodeSide(MatrixOperationSide side) { return side == MatrixOperationSide.Left ? "L" : "R"; }
            static string EncodeTranspose(TransposeOperation trans) { return trans == TransposeOperation.None ? "N" : trans == TransposeOperation.Transpose ? "T" : "C"; }
        }
    }
}
