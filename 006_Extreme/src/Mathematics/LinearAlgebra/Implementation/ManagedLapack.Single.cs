using System.Collections.Generic;
using Extreme.Collections;
using Extreme.Mathematics;

// The single-precision LAPACK entry points ManagedLapackOfSingle calls (LUDecompose, QRDecompose, ... with float and
// Complex<float> arrays), which no file holds. Each is the routine of its name in single precision (SGETRF, CGETRF,
// SGEEV, ...): same argument order, results in place, same info codes and workspace queries (lwork = -1 leaves the
// optimal size in work[0]). Where the library's own single-precision LAPACK (FUB) holds the routine, the entry runs it,
// and an invalid argument is reported under the single-precision routine's name. The others run the double-precision
// routine of ManagedLapack.Routines on widened copies of their arrays and round the results back, so an invalid argument
// is reported under the double-precision routine's name.
namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    public sealed partial class ManagedLapack
    {
        /// <summary>
        /// Double-precision copies of the single-precision arrays of one call. Each backing array is widened once, so
        /// views that share storage keep sharing it; Narrow rounds every copy back into its array.
        /// </summary>
        sealed class Widening
        {
            readonly List<System.Action> narrow = new List<System.Action>();
            readonly Dictionary<object, object> copies = new Dictionary<object, object>(ReferenceComparer.Instance);

            sealed class ReferenceComparer : IEqualityComparer<object>
            {
                public static readonly ReferenceComparer Instance = new ReferenceComparer();
                public new bool Equals(object x, object y) { return ReferenceEquals(x, y); }
                public int GetHashCode(object obj) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj); }
            }

            double[] Wide(float[] values)
            {
                if (values == null) return null;
                object copy;
                if (copies.TryGetValue(values, out copy)) return (double[])copy;
                var wide = new double[values.Length];
                for (int i = 0; i < values.Length; i++) wide[i] = values[i];
                copies.Add(values, wide);
                narrow.Add(() => { for (int i = 0; i < values.Length; i++) values[i] = (float)wide[i]; });
                return wide;
            }

            Complex<double>[] Wide(Complex<float>[] values)
            {
                if (values == null) return null;
                object copy;
                if (copies.TryGetValue(values, out copy)) return (Complex<double>[])copy;
                var wide = new Complex<double>[values.Length];
                for (int i = 0; i < values.Length; i++) wide[i] = new Complex<double>(values[i].Re, values[i].Im);
                copies.Add(values, wide);
                narrow.Add(() => { for (int i = 0; i < values.Length; i++) values[i] = new Complex<float>((float)wide[i].Re, (float)wide[i].Im); });
                return wide;
            }

            public Array1D<double> Of(Array1D<float> x) { return x.Values == null ? default(Array1D<double>) : new Array1D<double>(Wide(x.Values), x.Offset); }
            public Array2D<double> Of(Array2D<float> x) { return x.Values == null ? default(Array2D<double>) : new Array2D<double>(Wide(x.Values), x.Offset, x.LeadingDimension); }
            public Array1D<Complex<double>> Of(Array1D<Complex<float>> x) { return x.Values == null ? default(Array1D<Complex<double>>) : new Array1D<Complex<double>>(Wide(x.Values), x.Offset); }
            public Array2D<Complex<double>> Of(Array2D<Complex<float>> x) { return x.Values == null ? default(Array2D<Complex<double>>) : new Array2D<Complex<double>>(Wide(x.Values), x.Offset, x.LeadingDimension); }

            /// <summary>Rounds the results back into the single-precision arrays.</summary>
            public void Narrow() { foreach (var action in narrow) action(); }
        }

        /// <summary>CGETRF: LUDecompose in single precision.</summary>
        internal static void LUDecompose(int m, int n, Array2D<Complex<float>> a, Array1D<int> ipiv, out int info)
        {
            var wide = new Widening();
            Routines.zgetrf(m, n, wide.Of(a), ipiv, out info);
            wide.Narrow();
        }

        /// <summary>CGETRS: LUSolve in single precision.</summary>
        internal static void LUSolve(TransposeOperation trans, int n, int nrhs, Array2D<Complex<float>> a, Array1D<int> ipiv, Array2D<Complex<float>> b, out int info)
        {
            var wide = new Widening();
            Routines.zgetrs(trans, n, nrhs, wide.Of(a), ipiv, wide.Of(b), out info);
            wide.Narrow();
        }

        /// <summary>CGETRI: LUInvert in single precision, by the library's own single-precision routine.</summary>
        internal static void LUInvert(int n, Array2D<Complex<float>> a, Array1D<int> ipiv, Array1D<Complex<float>> work, int lwork, out int info)
        {
            FUB.O(n, a, ipiv, work, lwork, out info);
        }

        /// <summary>CGECON: LUEstimateCondition in single precision.</summary>
        internal static void LUEstimateCondition(MatrixNorm norm, int n, Array2D<Complex<float>> a, float anorm, out float rcond, Array1D<Complex<float>> work, Array1D<float> rwork, out int info)
        {
            var wide = new Widening();
            double rcondWide;
            Routines.zgecon(norm, n, wide.Of(a), anorm, out rcondWide, wide.Of(work), wide.Of(rwork), out info);
            wide.Narrow();
            rcond = (float)rcondWide;
        }

        /// <summary>CGEQRF: QRDecompose in single precision, by the library's own single-precision routine.</summary>
        internal static void QRDecompose(int m, int n, Array2D<Complex<float>> a, Array1D<Complex<float>> tau, Array1D<Complex<float>> work, int lwork, out int info)
        {
            FUB.AB(m, n, a, tau, work, lwork, out info);
        }

        /// <summary>CGERQF: RQDecompose in single precision, by the library's own single-precision routine.</summary>
        internal static void RQDecompose(int m, int n, Array2D<Complex<float>> a, Array1D<Complex<float>> tau, Array1D<Complex<float>> work, int lwork, out int info)
        {
            FUB.BB(m, n, a, tau, work, lwork, out info);
        }

        /// <summary>CGEQLF: QLDecompose in single precision, by the library's own single-precision routine.</summary>
        internal static void QLDecompose(int m, int n, Array2D<Complex<float>> a, Array1D<Complex<float>> tau, Array1D<Complex<float>> work, int lwork, out int info)
        {
            FUB.CB(m, n, a, tau, work, lwork, out info);
        }

        /// <summary>CGELQF: LQDecompose in single precision.</summary>
        internal static void LQDecompose(int m, int n, Array2D<Complex<float>> a, Array1D<Complex<float>> tau, Array1D<Complex<float>> work, int lwork, out int info)
        {
            var wide = new Widening();
            Routines.zgelqf(m, n, wide.Of(a), wide.Of(tau), wide.Of(work), lwork, out info);
            wide.Narrow();
        }

        /// <summary>CUNMQR: QRUnitaryMultiply in single precision, by the library's own single-precision routine.</summary>
        internal static void QRUnitaryMultiply(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<Complex<float>> a, Array1D<Complex<float>> tau, Array2D<Complex<float>> c, Array1D<Complex<float>> work, int lwork, out int info)
        {
            FUB.O(side, trans, m, n, k, a, tau, c, work, lwork, out info);
        }

        /// <summary>CUNMRQ: RQUnitaryMultiply in single precision, by the library's own single-precision routine.</summary>
        internal static void RQUnitaryMultiply(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<Complex<float>> a, Array1D<Complex<float>> tau, Array2D<Complex<float>> c, Array1D<Complex<float>> work, int lwork, out int info)
        {
            FUB.BB(side, trans, m, n, k, a, tau, c, work, lwork, out info);
        }

        /// <summary>CUNMQL: QLUnitaryMultiply in single precision, by the library's own single-precision routine.</summary>
        internal static void QLUnitaryMultiply(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<Complex<float>> a, Array1D<Complex<float>> tau, Array2D<Complex<float>> c, Array1D<Complex<float>> work, int lwork, out int info)
        {
            FUB.Z(side, trans, m, n, k, a, tau, c, work, lwork, out info);
        }

        /// <summary>CUNMLQ: LQUnitaryMultiply in single precision, by the library's own single-precision routine.</summary>
        internal static void LQUnitaryMultiply(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<Complex<float>> a, Array1D<Complex<float>> tau, Array2D<Complex<float>> c, Array1D<Complex<float>> work, int lwork, out int info)
        {
            FUB.AB(side, trans, m, n, k, a, tau, c, work, lwork, out info);
        }

        /// <summary>CTRTRS: TriangularSolve in single precision.</summary>
        internal static void TriangularSolve(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, int n, int nrhs, Array2D<Complex<float>> a, Array2D<Complex<float>> b, out int info)
        {
            var wide = new Widening();
            Routines.ztrtrs(uplo, trans, diag, n, nrhs, wide.Of(a), wide.Of(b), out info);
            wide.Narrow();
        }

        /// <summary>CTRTRI: TriangularInvert in single precision, by the library's own single-precision routine.</summary>
        internal static void TriangularInvert(MatrixTriangle uplo, MatrixDiagonal diag, int n, Array2D<Complex<float>> a, out int info)
        {
            FUB.Z(uplo, diag, n, a, out info);
        }

        /// <summary>CTRCON: TriangularEstimateCondition in single precision.</summary>
        internal static void TriangularEstimateCondition(MatrixNorm norm, MatrixTriangle uplo, MatrixDiagonal diag, int n, Array2D<Complex<float>> a, out float rcond, Array1D<Complex<float>> work, Array1D<float> rwork, out int info)
        {
            var wide = new Widening();
            double rcondWide;
            Routines.ztrcon(norm, uplo, diag, n, wide.Of(a), out rcondWide, wide.Of(work), wide.Of(rwork), out info);
            wide.Narrow();
            rcond = (float)rcondWide;
        }

        /// <summary>CPOTRF: CholeskyDecompose in single precision.</summary>
        internal static void CholeskyDecompose(MatrixTriangle uplo, int n, Array2D<Complex<float>> a, out int info)
        {
            var wide = new Widening();
            Routines.zpotrf(uplo, n, wide.Of(a), out info);
            wide.Narrow();
        }

        /// <summary>CPOTRI: CholeskyInvert in single precision.</summary>
        internal static void CholeskyInvert(MatrixTriangle uplo, int n, Array2D<Complex<float>> a, out int info)
        {
            var wide = new Widening();
            Routines.zpotri(uplo, n, wide.Of(a), out info);
            wide.Narrow();
        }

        /// <summary>CPOTRS: CholeskySolve in single precision.</summary>
        internal static void CholeskySolve(MatrixTriangle uplo, int n, int nrhs, Array2D<Complex<float>> a, Array2D<Complex<float>> b, out int info)
        {
            var wide = new Widening();
            Routines.zpotrs(uplo, n, nrhs, wide.Of(a), wide.Of(b), out info);
            wide.Narrow();
        }

        /// <summary>CPOCON: CholeskyEstimateCondition in single precision.</summary>
        internal static void CholeskyEstimateCondition(MatrixTriangle uplo, int n, Array2D<Complex<float>> a, float anorm, out float rcond, Array1D<Complex<float>> work, Array1D<float> rwork, out int info)
        {
            var wide = new Widening();
            double rcondWide;
            Routines.zpocon(uplo, n, wide.Of(a), anorm, out rcondWide, wide.Of(work), wide.Of(rwork), out info);
            wide.Narrow();
            rcond = (float)rcondWide;
        }

        /// <summary>CHETRF: HermitianDecompose in single precision, by the library's own single-precision routine.</summary>
        internal static void HermitianDecompose(MatrixTriangle uplo, int n, Array2D<Complex<float>> a, Array1D<int> ipiv, Array1D<Complex<float>> work, int lwork, out int info)
        {
            FUB.O(uplo, n, a, ipiv, work, lwork, out info);
        }

        /// <summary>CHETRS: HermitianSolve in single precision, by the library's own single-precision routine.</summary>
        internal static void HermitianSolve(MatrixTriangle uplo, int n, int nrhs, Array2D<Complex<float>> a, Array1D<int> ipiv, Array2D<Complex<float>> b, out int info)
        {
            FUB.O(uplo, n, nrhs, a, ipiv, b, out info);
        }

        /// <summary>CHETRI: HermitianInvert in single precision, by the library's own single-precision routine.</summary>
        internal static void HermitianInvert(MatrixTriangle uplo, int n, Array2D<Complex<float>> a, Array1D<int> ipiv, Array1D<Complex<float>> work, out int info)
        {
            FUB.O(uplo, n, a, ipiv, work, out info);
        }

        /// <summary>CHECON: HermitianEstimateCondition in single precision, by the library's own single-precision routine.</summary>
        internal static void HermitianEstimateCondition(MatrixTriangle uplo, int n, Array2D<Complex<float>> a, Array1D<int> ipiv, float anorm, out float rcond, Array1D<Complex<float>> work, out int info)
        {
            FUB.O(uplo, n, a, ipiv, anorm, out rcond, work, out info);
        }

        /// <summary>CGESDD: SingularValueDecompose in single precision.</summary>
        internal static void SingularValueDecompose(char jobz, int m, int n, Array2D<Complex<float>> a, Array1D<float> s, Array2D<Complex<float>> u, Array2D<Complex<float>> vt, Array1D<Complex<float>> work, int lwork, Array1D<float> rwork, Array1D<int> iwork, out int info)
        {
            var wide = new Widening();
            Routines.zgesdd(jobz, m, n, wide.Of(a), wide.Of(s), wide.Of(u), wide.Of(vt), wide.Of(work), lwork, wide.Of(rwork), iwork, out info);
            wide.Narrow();
        }

        /// <summary>CGGSVD: GeneralizedSingularValueDecompose in single precision.</summary>
        internal static void GeneralizedSingularValueDecompose(char jobu, char jobv, char jobq, int m, int n, int p, out int k, out int l, Array2D<Complex<float>> a, Array2D<Complex<float>> b, Array1D<float> alpha, Array1D<float> beta, Array2D<Complex<float>> u, Array2D<Complex<float>> v, Array2D<Complex<float>> q, Array1D<Complex<float>> work, int lwork, Array1D<float> rwork, Array1D<int> iwork, out int info)
        {
            var wide = new Widening();
            Routines.zggsvd(jobu, jobv, jobq, m, n, p, out k, out l, wide.Of(a), wide.Of(b), wide.Of(alpha), wide.Of(beta), wide.Of(u), wide.Of(v), wide.Of(q), wide.Of(work), lwork, wide.Of(rwork), iwork, out info);
            wide.Narrow();
        }

        /// <summary>CHEEVD: HermitianEigenvalueDecompose in single precision, by the library's own single-precision routine.</summary>
        internal static void HermitianEigenvalueDecompose(char jobz, MatrixTriangle uplo, int n, Array2D<Complex<float>> a, Array1D<float> w, Array1D<Complex<float>> work, int lwork, Array1D<float> rwork, int lrwork, Array1D<int> iwork, int liwork, out int info)
        {
            FUB.O(jobz, uplo, n, a, w, work, lwork, rwork, lrwork, iwork, liwork, out info);
        }

        /// <summary>CHEGVD: HermitianGeneralizedEigenvalueDecompose in single precision.</summary>
        internal static void HermitianGeneralizedEigenvalueDecompose(int itype, char jobz, MatrixTriangle uplo, int n, Array2D<Complex<float>> a, Array2D<Complex<float>> b, Array1D<float> w, Array1D<Complex<float>> work, int lwork, Array1D<float> rwork, int lrwork, Array1D<int> iwork, int liwork, out int info)
        {
            var wide = new Widening();
            Routines.zhegvd(itype, jobz, uplo, n, wide.Of(a), wide.Of(b), wide.Of(w), wide.Of(work), lwork, wide.Of(rwork), lrwork, iwork, liwork, out info);
            wide.Narrow();
        }

        /// <summary>CGEEV: EigenvalueDecompose in single precision, by the library's own single-precision routine.</summary>
        internal static void EigenvalueDecompose(char jobvl, char jobvr, int n, Array2D<Complex<float>> a, Array1D<Complex<float>> w, Array2D<Complex<float>> vl, Array2D<Complex<float>> vr, Array1D<Complex<float>> work, int lwork, Array1D<float> rwork, out int info)
        {
            FUB.O(jobvl, jobvr, n, a, w, vl, vr, work, lwork, rwork, out info);
        }

        /// <summary>CGGEV: GeneralizedEigenvalueDecompose in single precision.</summary>
        internal static void GeneralizedEigenvalueDecompose(char jobvl, char jobvr, int n, Array2D<Complex<float>> a, Array2D<Complex<float>> b, Array1D<Complex<float>> alpha, Array1D<Complex<float>> beta, Array2D<Complex<float>> vl, Array2D<Complex<float>> vr, Array1D<Complex<float>> work, int lwork, Array1D<float> rwork, out int info)
        {
            var wide = new Widening();
            Routines.zggev(jobvl, jobvr, n, wide.Of(a), wide.Of(b), wide.Of(alpha), wide.Of(beta), wide.Of(vl), wide.Of(vr), wide.Of(work), lwork, wide.Of(rwork), out info);
            wide.Narrow();
        }

        /// <summary>CGBTRF: BandLUDecompose in single precision, by the library's own CGBTF2 (the same factorization, unblocked).</summary>
        internal static void BandLUDecompose(int m, int n, int kl, int ku, Array2D<Complex<float>> ab, Array1D<int> ipiv, out int info)
        {
            FUB.AB(m, n, kl, ku, ab, ipiv, out info);
        }

        /// <summary>CGBTRS: BandLUSolve in single precision.</summary>
        internal static void BandLUSolve(TransposeOperation trans, int n, int kl, int ku, int nrhs, Array2D<Complex<float>> ab, Array1D<int> ipiv, Array2D<Complex<float>> b, out int info)
        {
            var wide = new Widening();
            Routines.zgbtrs(trans, n, kl, ku, nrhs, wide.Of(ab), ipiv, wide.Of(b), out info);
            wide.Narrow();
        }

        /// <summary>CGBCON: BandLUEstimateCondition in single precision, by the library's own single-precision routine.</summary>
        internal static void BandLUEstimateCondition(MatrixNorm norm, int n, int kl, int ku, Array2D<Complex<float>> ab, Array1D<int> ipiv, float anorm, out float rcond, Array1D<Complex<float>> work, Array1D<float> rwork, out int info)
        {
            FUB.O(norm, n, kl, ku, ab, ipiv, anorm, out rcond, work, rwork, out info);
        }

        /// <summary>CPBTRF: BandCholeskyDecompose in single precision.</summary>
        internal static void BandCholeskyDecompose(MatrixTriangle uplo, int n, int kd, Array2D<Complex<float>> ab, out int info)
        {
            var wide = new Widening();
            Routines.zpbtrf(uplo, n, kd, wide.Of(ab), out info);
            wide.Narrow();
        }

        /// <summary>CPBTRS: BandCholeskySolve in single precision.</summary>
        internal static void BandCholeskySolve(MatrixTriangle uplo, int n, int kd, int nrhs, Array2D<Complex<float>> ab, Array2D<Complex<float>> b, out int info)
        {
            var wide = new Widening();
            Routines.zpbtrs(uplo, n, kd, nrhs, wide.Of(ab), wide.Of(b), out info);
            wide.Narrow();
        }

        /// <summary>CPBCON: BandCholeskyEstimateCondition in single precision.</summary>
        internal static void BandCholeskyEstimateCondition(MatrixTriangle uplo, int n, int kd, Array2D<Complex<float>> ab, float anorm, out float rcond, Array1D<Complex<float>> work, Array1D<float> rwork, out int info)
        {
            var wide = new Widening();
            double rcondWide;
            Routines.zpbcon(uplo, n, kd, wide.Of(ab), anorm, out rcondWide, wide.Of(work), wide.Of(rwork), out info);
            wide.Narrow();
            rcond = (float)rcondWide;
        }

        /// <summary>SGETRF: LUDecompose in single precision.</summary>
        internal static void LUDecompose(int m, int n, Array2D<float> a, Array1D<int> ipiv, out int info)
        {
            var wide = new Widening();
            Routines.dgetrf(m, n, wide.Of(a), ipiv, out info);
            wide.Narrow();
        }

        /// <summary>SGETRS: LUSolve in single precision.</summary>
        internal static void LUSolve(TransposeOperation trans, int n, int nrhs, Array2D<float> a, Array1D<int> ipiv, Array2D<float> b, out int info)
        {
            var wide = new Widening();
            Routines.dgetrs(trans, n, nrhs, wide.Of(a), ipiv, wide.Of(b), out info);
            wide.Narrow();
        }

        /// <summary>SGETRI: LUInvert in single precision.</summary>
        internal static void LUInvert(int n, Array2D<float> a, Array1D<int> ipiv, Array1D<float> work, int lwork, out int info)
        {
            var wide = new Widening();
            Routines.dgetri(n, wide.Of(a), ipiv, wide.Of(work), lwork, out info);
            wide.Narrow();
        }

        /// <summary>SGECON: LUEstimateCondition in single precision.</summary>
        internal static void LUEstimateCondition(MatrixNorm norm, int n, Array2D<float> a, float anorm, out float rcond, Array1D<float> work, Array1D<int> iwork, out int info)
        {
            var wide = new Widening();
            double rcondWide;
            Routines.dgecon(norm, n, wide.Of(a), anorm, out rcondWide, wide.Of(work), iwork, out info);
            wide.Narrow();
            rcond = (float)rcondWide;
        }

        /// <summary>SGEQRF: QRDecompose in single precision, by the library's own single-precision routine.</summary>
        internal static void QRDecompose(int m, int n, Array2D<float> a, Array1D<float> tau, Array1D<float> work, int lwork, out int info)
        {
            FUB.AB(m, n, a, tau, work, lwork, out info);
        }

        /// <summary>SGERQF: RQDecompose in single precision.</summary>
        internal static void RQDecompose(int m, int n, Array2D<float> a, Array1D<float> tau, Array1D<float> work, int lwork, out int info)
        {
            var wide = new Widening();
            Routines.dgerqf(m, n, wide.Of(a), wide.Of(tau), wide.Of(work), lwork, out info);
            wide.Narrow();
        }

        /// <summary>SGEQLF: QLDecompose in single precision.</summary>
        internal static void QLDecompose(int m, int n, Array2D<float> a, Array1D<float> tau, Array1D<float> work, int lwork, out int info)
        {
            var wide = new Widening();
            Routines.dgeqlf(m, n, wide.Of(a), wide.Of(tau), wide.Of(work), lwork, out info);
            wide.Narrow();
        }

        /// <summary>SGELQF: LQDecompose in single precision.</summary>
        internal static void LQDecompose(int m, int n, Array2D<float> a, Array1D<float> tau, Array1D<float> work, int lwork, out int info)
        {
            var wide = new Widening();
            Routines.dgelqf(m, n, wide.Of(a), wide.Of(tau), wide.Of(work), lwork, out info);
            wide.Narrow();
        }

        /// <summary>SGEQP3: QRDecompose in single precision, by the library's own single-precision routine.</summary>
        internal static void QRDecompose(int m, int n, Array2D<float> a, Array1D<int> jpvt, Array1D<float> tau, Array1D<float> work, int lwork, out int info)
        {
            FUB.O(m, n, a, jpvt, tau, work, lwork, out info);
        }

        /// <summary>SORMQR: QROrthogonalMultiply in single precision, by the library's own single-precision routine.</summary>
        internal static void QROrthogonalMultiply(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<float> a, Array1D<float> tau, Array2D<float> c, Array1D<float> work, int lwork, out int info)
        {
            FUB.CB(side, trans, m, n, k, a, tau, c, work, lwork, out info);
        }

        /// <summary>SORMRQ: RQOrthogonalMultiply in single precision.</summary>
        internal static void RQOrthogonalMultiply(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<float> a, Array1D<float> tau, Array2D<float> c, Array1D<float> work, int lwork, out int info)
        {
            var wide = new Widening();
            Routines.dormrq(side, trans, m, n, k, wide.Of(a), wide.Of(tau), wide.Of(c), wide.Of(work), lwork, out info);
            wide.Narrow();
        }

        /// <summary>SORMQL: QLOrthogonalMultiply in single precision.</summary>
        internal static void QLOrthogonalMultiply(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<float> a, Array1D<float> tau, Array2D<float> c, Array1D<float> work, int lwork, out int info)
        {
            var wide = new Widening();
            Routines.dormql(side, trans, m, n, k, wide.Of(a), wide.Of(tau), wide.Of(c), wide.Of(work), lwork, out info);
            wide.Narrow();
        }

        /// <summary>SORMLQ: LQOrthogonalMultiply in single precision.</summary>
        internal static void LQOrthogonalMultiply(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<float> a, Array1D<float> tau, Array2D<float> c, Array1D<float> work, int lwork, out int info)
        {
            var wide = new Widening();
            Routines.dormlq(side, trans, m, n, k, wide.Of(a), wide.Of(tau), wide.Of(c), wide.Of(work), lwork, out info);
            wide.Narrow();
        }

        /// <summary>SSYTRF: SymmetricDecompose in single precision, by the library's own single-precision routine.</summary>
        internal static void SymmetricDecompose(MatrixTriangle uplo, int n, Array2D<float> a, Array1D<int> ipiv, Array1D<float> work, int lwork, out int info)
        {
            FUB.O(uplo, n, a, ipiv, work, lwork, out info);
        }

        /// <summary>SSYTRS: SymmetricSolve in single precision.</summary>
        internal static void SymmetricSolve(MatrixTriangle uplo, int n, int nrhs, Array2D<float> a, Array1D<int> ipiv, Array2D<float> b, out int info)
        {
            var wide = new Widening();
            Routines.dsytrs(uplo, n, nrhs, wide.Of(a), ipiv, wide.Of(b), out info);
            wide.Narrow();
        }

        /// <summary>SSYTRI: SymmetricInvert in single precision.</summary>
        internal static void SymmetricInvert(MatrixTriangle uplo, int n, Array2D<float> a, Array1D<int> ipiv, Array1D<float> work, out int info)
        {
            var wide = new Widening();
            Routines.dsytri(uplo, n, wide.Of(a), ipiv, wide.Of(work), out info);
            wide.Narrow();
        }

        /// <summary>SSYCON: SymmetricEstimateCondition in single precision.</summary>
        internal static void SymmetricEstimateCondition(MatrixTriangle uplo, int n, Array2D<float> a, Array1D<int> ipiv, float anorm, out float rcond, Array1D<float> work, Array1D<int> iwork, out int info)
        {
            var wide = new Widening();
            double rcondWide;
            Routines.dsycon(uplo, n, wide.Of(a), ipiv, anorm, out rcondWide, wide.Of(work), iwork, out info);
            wide.Narrow();
            rcond = (float)rcondWide;
        }

        /// <summary>STRTRI: TriangularInvert in single precision, by the library's own single-precision routine.</summary>
        internal static void TriangularInvert(MatrixTriangle uplo, MatrixDiagonal diag, int n, Array2D<float> a, out int info)
        {
            FUB.STRTRI(uplo, diag, n, a, out info);
        }

        /// <summary>STRTRS: TriangularSolve in single precision, by the library's own single-precision routine.</summary>
        internal static void TriangularSolve(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, int n, int nrhs, Array2D<float> a, Array2D<float> b, out int info)
        {
            FUB.Z(uplo, trans, diag, n, nrhs, a, b, out info);
        }

        /// <summary>STRCON: TriangularEstimateCondition in single precision, by the library's own single-precision routine.</summary>
        internal static void TriangularEstimateCondition(MatrixNorm norm, MatrixTriangle uplo, MatrixDiagonal diag, int n, Array2D<float> a, out float rcond, Array1D<float> work, Array1D<int> iwork, out int info)
        {
            FUB.O(norm, uplo, diag, n, a, out rcond, work, iwork, out info);
        }

        /// <summary>SPOCON: CholeskyEstimateCondition in single precision.</summary>
        internal static void CholeskyEstimateCondition(MatrixTriangle uplo, int n, Array2D<float> a, float anorm, out float rcond, Array1D<float> work, Array1D<int> iwork, out int info)
        {
            var wide = new Widening();
            double rcondWide;
            Routines.dpocon(uplo, n, wide.Of(a), anorm, out rcondWide, wide.Of(work), iwork, out info);
            wide.Narrow();
            rcond = (float)rcondWide;
        }

        /// <summary>SPOTRF: CholeskyDecompose in single precision, by the library's own single-precision routine.</summary>
        internal static void CholeskyDecompose(MatrixTriangle uplo, int n, Array2D<float> a, out int info)
        {
            FUB.CB(uplo, n, a, out info);
        }

        /// <summary>SPOTRI: CholeskyInvert in single precision, by the library's own single-precision routine.</summary>
        internal static void CholeskyInvert(MatrixTriangle uplo, int n, Array2D<float> a, out int info)
        {
            FUB.DB(uplo, n, a, out info);
        }

        /// <summary>SPOTRS: CholeskySolve in single precision, by the library's own single-precision routine.</summary>
        internal static void CholeskySolve(MatrixTriangle uplo, int n, int nrhs, Array2D<float> a, Array2D<float> b, out int info)
        {
            FUB.BB(uplo, n, nrhs, a, b, out info);
        }

        /// <summary>SGESDD: SingularValueDecompose in single precision.</summary>
        internal static void SingularValueDecompose(char jobz, int m, int n, Array2D<float> a, Array1D<float> s, Array2D<float> u, Array2D<float> vt, Array1D<float> work, int lwork, Array1D<int> iwork, out int info)
        {
            var wide = new Widening();
            Routines.dgesdd(jobz, m, n, wide.Of(a), wide.Of(s), wide.Of(u), wide.Of(vt), wide.Of(work), lwork, iwork, out info);
            wide.Narrow();
        }

        /// <summary>SGGSVD: GeneralizedSingularValueDecompose in single precision, by the library's own single-precision routine.</summary>
        internal static void GeneralizedSingularValueDecompose(char jobu, char jobv, char jobq, int m, int n, int p, out int k, out int l, Array2D<float> a, Array2D<float> b, Array1D<float> alpha, Array1D<float> beta, Array2D<float> u, Array2D<float> v, Array2D<float> q, Array1D<float> work, int lwork, Array1D<int> iwork, out int info)
        {
            FUB.O(jobu, jobv, jobq, m, n, p, out k, out l, a, b, alpha, beta, u, v, q, work, lwork, iwork, out info);
        }

        /// <summary>SGBTRF: BandLUDecompose in single precision.</summary>
        internal static void BandLUDecompose(int m, int n, int kl, int ku, Array2D<float> ab, Array1D<int> ipiv, out int info)
        {
            var wide = new Widening();
            Routines.dgbtrf(m, n, kl, ku, wide.Of(ab), ipiv, out info);
            wide.Narrow();
        }

        /// <summary>SGBTRS: BandLUSolve in single precision, by the library's own single-precision routine.</summary>
        internal static void BandLUSolve(TransposeOperation trans, int n, int kl, int ku, int nrhs, Array2D<float> ab, Array1D<int> ipiv, Array2D<float> b, out int info)
        {
            FUB.BB(trans, n, kl, ku, nrhs, ab, ipiv, b, out info);
        }

        /// <summary>SGBCON: BandLUEstimateCondition in single precision.</summary>
        internal static void BandLUEstimateCondition(MatrixNorm norm, int n, int kl, int ku, Array2D<float> ab, Array1D<int> ipiv, float anorm, out float rcond, Array1D<float> work, Array1D<int> iwork, out int info)
        {
            var wide = new Widening();
            double rcondWide;
            Routines.dgbcon(norm, n, kl, ku, wide.Of(ab), ipiv, anorm, out rcondWide, wide.Of(work), iwork, out info);
            wide.Narrow();
            rcond = (float)rcondWide;
        }

        /// <summary>STBTRS: BandTriangularSolve in single precision, by the library's own single-precision routine.</summary>
        internal static void BandTriangularSolve(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, int n, int kd, int nrhs, Array2D<float> ab, Array2D<float> b, out int info)
        {
            FUB.Z(uplo, trans, diag, n, kd, nrhs, ab, b, out info);
        }

        /// <summary>SPBTRF: BandCholeskyDecompose in single precision.</summary>
        internal static void BandCholeskyDecompose(MatrixTriangle uplo, int n, int kd, Array2D<float> ab, out int info)
        {
            var wide = new Widening();
            Routines.dpbtrf(uplo, n, kd, wide.Of(ab), out info);
            wide.Narrow();
        }

        /// <summary>SPBTRS: BandCholeskySolve in single precision.</summary>
        internal static void BandCholeskySolve(MatrixTriangle uplo, int n, int kd, int nrhs, Array2D<float> ab, Array2D<float> b, out int info)
        {
            var wide = new Widening();
            Routines.dpbtrs(uplo, n, kd, nrhs, wide.Of(ab), wide.Of(b), out info);
            wide.Narrow();
        }

        /// <summary>SPBCON: BandCholeskyEstimateCondition in single precision.</summary>
        internal static void BandCholeskyEstimateCondition(MatrixTriangle uplo, int n, int kd, Array2D<float> ab, float anorm, out float rcond, Array1D<float> work, Array1D<int> iwork, out int info)
        {
            var wide = new Widening();
            double rcondWide;
            Routines.dpbcon(uplo, n, kd, wide.Of(ab), anorm, out rcondWide, wide.Of(work), iwork, out info);
            wide.Narrow();
            rcond = (float)rcondWide;
        }

        /// <summary>SSYEVD: SymmetricEigenvalueDecompose in single precision, by the library's own single-precision routine.</summary>
        internal static void SymmetricEigenvalueDecompose(char jobz, MatrixTriangle uplo, int n, Array2D<float> a, Array1D<float> w, Array1D<float> work, int lwork, Array1D<int> iwork, int liwork, out int info)
        {
            FUB.O(jobz, uplo, n, a, w, work, lwork, iwork, liwork, out info);
        }

        /// <summary>SSYGVD: SymmetricGeneralizedEigenvalueDecompose in single precision, by the library's own single-precision routine.</summary>
        internal static void SymmetricGeneralizedEigenvalueDecompose(int itype, char jobz, MatrixTriangle uplo, int n, Array2D<float> a, Array2D<float> b, Array1D<float> w, Array1D<float> work, int lwork, Array1D<int> iwork, int liwork, out int info)
        {
            FUB.O(itype, jobz, uplo, n, a, b, w, work, lwork, iwork, liwork, out info);
        }

        /// <summary>SGEEV: EigenvalueDecompose in single precision.</summary>
        internal static void EigenvalueDecompose(char jobvl, char jobvr, int n, Array2D<float> a, Array1D<float> wr, Array1D<float> wi, Array2D<float> vl, Array2D<float> vr, Array1D<float> work, int lwork, out int info)
        {
            var wide = new Widening();
            Routines.dgeev(jobvl, jobvr, n, wide.Of(a), wide.Of(wr), wide.Of(wi), wide.Of(vl), wide.Of(vr), wide.Of(work), lwork, out info);
            wide.Narrow();
        }

        /// <summary>SGGEV: GeneralizedEigenvalueDecompose in single precision, by the library's own single-precision routine.</summary>
        internal static void GeneralizedEigenvalueDecompose(char jobvl, char jobvr, int n, Array2D<float> a, Array2D<float> b, Array1D<float> alphar, Array1D<float> alphai, Array1D<float> beta, Array2D<float> vl, Array2D<float> vr, Array1D<float> work, int lwork, out int info)
        {
            FUB.BB(jobvl, jobvr, n, a, b, alphar, alphai, beta, vl, vr, work, lwork, out info);
        }
    }
}
