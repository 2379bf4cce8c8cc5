using Extreme.Collections;
using Extreme.Mathematics;
using A;

// The LAPACK routines the double-precision ports of SKB call under names no file declares with those arguments. Each
// one is the routine another class already holds (the generic ports of A.VE, the complex routines of HY, the named
// routines of SKB itself); the routines no file holds are written in SKB.DivideAndConquer.cs and
// SKB.Auxiliary.cs.
namespace Extreme
{
    internal partial class SKB
    {
        /// <summary>ILAENV.</summary>
        public static int AB(int ispec, string name, string opts, int n1, int n2, int n3, int n4) { return Mathematics.LinearAlgebra.Implementation.ManagedLapack.ILAENV(ispec, name, opts, n1, n2, n3, n4); }
        /// <summary>DLAMCH, by the first letter of the constant's name ("Epsilon", "Safe minimum", "Precision"...).</summary>
        public static double O(string name) { return VE<double>.cc(string.IsNullOrEmpty(name) ? ' ' : name[0]); }
        /// <summary>DLAMCH.</summary>
        public static double O(char code) { return VE<double>.cc(code); }
        /// <summary>DLAMC3: a + b, kept out of registers.</summary>
        public static double O(double a, double b) { return VE<double>.V(a, b); }
        /// <summary>DISNAN.</summary>
        public static bool O(double value) { return VE<double>.O(value); }
        /// <summary>DLAPY2.</summary>
        public static double Z(double x, double y) { return VE<double>.bu(x, y); }
        /// <summary>DLAPY3.</summary>
        public static double BB(double x, double y, double z) { return HY.AB(x, y, z); }
        /// <summary>DLABAD.</summary>
        public static void O(ref double small, ref double large) { VE<double>.O(ref small, ref large); }
        /// <summary>ZLADIV.</summary>
        public static Complex<double> O(Complex<double> x, Complex<double> y) { return Complex<double>.Divide(x, y); }

        /// <summary>DLAE2.</summary>
        public static void O(double a, double b, double c, out double rt1, out double rt2) { VE<double>.Z(a, b, c, out rt1, out rt2); }
        /// <summary>DLAEV2.</summary>
        public static void Z(double a, double b, double c, out double rt1, out double rt2, out double cs1, out double sn1) { VE<double>.AB(a, b, c, out rt1, out rt2, out cs1, out sn1); }
        /// <summary>DLAS2.</summary>
        public static void AB(double f, double g, double h, out double ssmin, out double ssmax) { VE<double>.O(f, g, h, out ssmin, out ssmax); }
        /// <summary>DLASV2.</summary>
        public static void BB(double f, double g, double h, out double ssmin, out double ssmax, out double snr, out double csr, out double snl, out double csl) { VE<double>.SingularValues2x2(f, g, h, out ssmin, out ssmax, out snr, out csr, out snl, out csl); }
        /// <summary>DLARTG.</summary>
        public static void Z(double f, double g, out double cs, out double sn, out double r) { VE<double>.V(f, g, out cs, out sn, out r); }

        /// <summary>DLASSQ.</summary>
        public static void Z(int n, ArraySlice<double> x, ref double scale, ref double sumsq) { VE<double>.V(n, x, ref scale, ref sumsq); }
        /// <summary>DRSCL.</summary>
        public static void O(int n, double sa, Array1D<double> x) { VE<double>.O(n, sa, (ArraySlice<double>)x); }
        /// <summary>ZDRSCL.</summary>
        public static void O(int n, double sa, Array1D<Complex<double>> x) { HY.O(n, sa, (ArraySlice<Complex<double>>)x); }
        /// <summary>ZLACGV.</summary>
        public static void ftz(int n, ArraySlice<Complex<double>> x) { VE<double>.O(n, x); }
        public static void ftz(int n, Array1D<Complex<double>> x) { VE<double>.O(n, x); }

        /// <summary>DLACPY.</summary>
        public static void Z(MatrixTriangle uplo, int m, int n, Array2D<double> a, Array2D<double> b) { VE<double>.DLACPY(uplo, m, n, a, b); }
        /// <summary>ZLACPY.</summary>
        public static void O(MatrixTriangle uplo, int m, int n, Array2D<Complex<double>> a, Array2D<Complex<double>> b) { CopyMatrix(uplo, m, n, a, b); }
        /// <summary>DLASET.</summary>
        public static void O(MatrixTriangle uplo, int m, int n, double alpha, double beta, Array2D<double> a) { VE<double>.O(uplo, m, n, alpha, beta, a); }
        /// <summary>DLASR.</summary>
        public static void O(MatrixOperationSide side, char pivot, char direct, int m, int n, Array1D<double> c, Array1D<double> s, Array2D<double> a) { VE<double>.O(side, pivot, direct, m, n, c, s, a); }
        /// <summary>DLAPMT.</summary>
        public static void O(bool forward, int m, int n, Array2D<double> x, Array1D<int> k) { VE<double>.O(forward, m, n, x, k); }
        /// <summary>ILAZLR.</summary>
        public static int O(int m, int n, Array2D<Complex<double>> a) { return VE<double>.O(m, n, a); }
        /// <summary>ILAZLC.</summary>
        public static int Z(int m, int n, Array2D<Complex<double>> a) { return VE<double>.V(m, n, a); }
        /// <summary>ZLASWP.</summary>
        public static void O(int n, Array2D<Complex<double>> a, int k1, int k2, Array1D<int> ipiv, int incx) { HY.O(n, a, k1, k2, ipiv, incx); }

        /// <summary>DLANGE.</summary>
        public static double O(MatrixNorm norm, int m, int n, Array2D<double> a, Array1D<double> work) { return VE<double>.O(norm, m, n, a, work); }
        /// <summary>DLANTR.</summary>
        public static double O(MatrixNorm norm, MatrixTriangle uplo, MatrixDiagonal diag, int m, int n, Array2D<double> a, Array1D<double> work) { return VE<double>.O(norm, uplo, diag, m, n, a, work); }
        /// <summary>DLANTB.</summary>
        public static double Z(MatrixNorm norm, MatrixTriangle uplo, MatrixDiagonal diag, int n, int k, Array2D<double> ab, Array1D<double> work) { return HY.V(norm, uplo, diag, n, k, ab, work); }
        /// <summary>ZLANTR.</summary>
        public static double O(MatrixNorm norm, MatrixTriangle uplo, MatrixDiagonal diag, int m, int n, Array2D<Complex<double>> a, Array1D<double> work) { return Mathematics.LinearAlgebra.Implementation.ManagedBlas.LapackAuxiliary<double>.Norm(norm, uplo, diag, m, n, a, work); }

        /// <summary>DLARFG.</summary>
        public static void O(int n, ref double alpha, ArraySlice<double> x, out double tau) { VE<double>.O(n, ref alpha, x, out tau); }
        /// <summary>ZLARFG.</summary>
        public static void Z(int n, ref Complex<double> alpha, ArraySlice<Complex<double>> x, out Complex<double> tau) { GenerateReflector(n, ref alpha, x, out tau); }
        public static void Z(int n, ref Complex<double> alpha, Array1D<Complex<double>> x, out Complex<double> tau) { GenerateReflector(n, ref alpha, (ArraySlice<Complex<double>>)x, out tau); }
        /// <summary>ZLARF.</summary>
        public static void O(MatrixOperationSide side, int m, int n, ArraySlice<Complex<double>> v, Complex<double> tau, Array2D<Complex<double>> c, Array1D<Complex<double>> work) { ApplyReflector(side, m, n, v, tau, c, work); }
        public static void O(MatrixOperationSide side, int m, int n, Array1D<Complex<double>> v, Complex<double> tau, Array2D<Complex<double>> c, Array1D<Complex<double>> work) { ApplyReflector(side, m, n, (ArraySlice<Complex<double>>)v, tau, c, work); }

        /// <summary>ZLATRS.</summary>
        public static void O(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, MatrixNorm normin, int n, Array2D<Complex<double>> a, Array1D<Complex<double>> x, out double scale, Array1D<double> cnorm, out int info) { SolveTriangularScaled(uplo, trans, diag, normin, n, a, x, out scale, cnorm, out info); }
        /// <summary>ZLATBS.</summary>
        public static void O(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, MatrixNorm normin, int n, int kd, Array2D<Complex<double>> ab, Array1D<Complex<double>> x, out double scale, Array1D<double> cnorm, out int info) { HY.O(uplo, trans, diag, normin, n, kd, ab, x, out scale, cnorm, out info); }
        /// <summary>DLATRS.</summary>
        public static void O(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, MatrixNorm normin, int n, Array2D<double> a, Array1D<double> x, out double scale, Array1D<double> cnorm, out int info) { VE<double>.O(uplo, trans, diag, normin, n, a, x, out scale, cnorm, out info); }
        /// <summary>DLATBS.</summary>
        public static void O(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, MatrixNorm normin, int n, int kd, Array2D<double> ab, Array1D<double> x, out double scale, Array1D<double> cnorm, out int info) { VE<double>.O(uplo, trans, diag, normin, n, kd, ab, x, out scale, cnorm, out info); }
        /// <summary>DLACN2.</summary>
        public static void O(int n, Array1D<double> v, Array1D<double> x, Array1D<int> isgn, ref double est, ref int kase, Array1D<int> isave) { VE<double>.O(n, v, x, isgn, ref est, ref kase, isave); }
        /// <summary>ZLACN2.</summary>
        public static void O(int n, Array1D<Complex<double>> v, Array1D<Complex<double>> x, ref double est, ref int kase, Array1D<int> isave) { HY.O(n, v, x, ref est, ref kase, isave); }

        /// <summary>ZLAUUM.</summary>
        public static void Z(MatrixTriangle uplo, int n, Array2D<Complex<double>> a, out int info) { VE<double>.V(uplo, n, a, out info); }
        /// <summary>ZPBTF2.</summary>
        public static void Z(MatrixTriangle uplo, int n, int kd, Array2D<Complex<double>> ab, out int info) { HY.V(uplo, n, kd, ab, out info); }
        /// <summary>DPOTRF.</summary>
        public static void CB(MatrixTriangle uplo, int n, Array2D<double> a, out int info) { HY.AB(uplo, n, a, out info); }

        /// <summary>DGEQR2.</summary>
        public static void AB(int m, int n, Array2D<double> a, Array1D<double> tau, Array1D<double> work, out int info) { VE<double>.V(m, n, a, tau, work, out info); }
        /// <summary>DGERQ2.</summary>
        public static void BB(int m, int n, Array2D<double> a, Array1D<double> tau, Array1D<double> work, out int info) { VE<double>.AB(m, n, a, tau, work, out info); }
        /// <summary>DORG2R.</summary>
        public static void DB(int m, int n, int k, Array2D<double> a, Array1D<double> tau, Array1D<double> work, out int info) { VE<double>.AB(m, n, k, a, tau, work, out info); }
        /// <summary>DORM2R.</summary>
        public static void DB(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<double> a, Array1D<double> tau, Array2D<double> c, Array1D<double> work, out int info) { VE<double>.CB(side, trans, m, n, k, a, tau, c, work, out info); }
        /// <summary>DORMR2.</summary>
        public static void HB(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<double> a, Array1D<double> tau, Array2D<double> c, Array1D<double> work, out int info) { VE<double>.FB(side, trans, m, n, k, a, tau, c, work, out info); }
        /// <summary>ZGEQR2.</summary>
        public static void AB(int m, int n, Array2D<Complex<double>> a, Array1D<Complex<double>> tau, Array1D<Complex<double>> work, out int info) { HY.V(m, n, a, tau, work, out info); }
        /// <summary>ZGEQRF.</summary>
        public static void AB(int m, int n, Array2D<Complex<double>> a, Array1D<Complex<double>> tau, Array1D<Complex<double>> work, int lwork, out int info) { HY.V(m, n, a, tau, work, lwork, out info); }
        /// <summary>ZUNG2R.</summary>
        public static void DB(int m, int n, int k, Array2D<Complex<double>> a, Array1D<Complex<double>> tau, Array1D<Complex<double>> work, out int info) { HY.AB(m, n, k, a, tau, work, out info); }
        /// <summary>ZUNMR2.</summary>
        public static void CB(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<Complex<double>> a, Array1D<Complex<double>> tau, Array2D<Complex<double>> c, Array1D<Complex<double>> work, out int info) { UnitaryRQMultiply(side, trans, m, n, k, a, tau, c, work, out info); }
        /// <summary>ZUNMQR.</summary>
        public static void O(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<Complex<double>> a, Array1D<Complex<double>> tau, Array2D<Complex<double>> c, Array1D<Complex<double>> work, int lwork, out int info) { HY.O(side, trans, m, n, k, a, tau, c, work, lwork, out info); }
        /// <summary>ZUNMHR.</summary>
        public static void Z(MatrixOperationSide side, TransposeOperation trans, int m, int n, int ilo, int ihi, Array2D<Complex<double>> a, Array1D<Complex<double>> tau, Array2D<Complex<double>> c, Array1D<Complex<double>> work, int lwork, out int info) { VE<double>.V(side, trans, m, n, ilo, ihi, a, tau, c, work, lwork, out info); }
        /// <summary>ZGEHRD.</summary>
        public static void O(int n, int ilo, int ihi, Array2D<Complex<double>> a, Array1D<Complex<double>> tau, Array1D<Complex<double>> work, int lwork, out int info) { VE<double>.O(n, ilo, ihi, a, tau, work, lwork, out info); }
        /// <summary>DGEQP3.</summary>
        public static void O(int m, int n, Array2D<double> a, Array1D<int> jpvt, Array1D<double> tau, Array1D<double> work, int lwork, out int info) { PivotedQR(m, n, a, jpvt, tau, work, lwork, out info); }
        /// <summary>ZLAQPS.</summary>
        public static void O(int m, int n, int offset, int nb, out int kb, Array2D<Complex<double>> a, Array1D<int> jpvt, Array1D<Complex<double>> tau, Array1D<double> vn1, Array1D<double> vn2, Array1D<Complex<double>> auxv, Array2D<Complex<double>> f) { VE<double>.O(m, n, offset, nb, out kb, a, jpvt, tau, vn1, vn2, auxv, f); }
        /// <summary>ZLAQP2.</summary>
        public static void O(int m, int n, int offset, Array2D<Complex<double>> a, Array1D<int> jpvt, Array1D<Complex<double>> tau, Array1D<double> vn1, Array1D<double> vn2, Array1D<Complex<double>> work) { VE<double>.O(m, n, offset, a, jpvt, tau, vn1, vn2, work); }

        /// <summary>ZLAQR1.</summary>
        public static void Z(int n, Array2D<Complex<double>> h, Complex<double> s1, Complex<double> s2, Array1D<Complex<double>> v) { VE<double>.V(n, h, s1, s2, v); }
        /// <summary>DLAQR0.</summary>
        public static void Z(bool wantt, bool wantz, int n, int ilo, int ihi, Array2D<double> h, Array1D<double> wr, Array1D<double> wi, int iloz, int ihiz, Array2D<double> z, Array1D<double> work, int lwork, out int info) { VE<double>.V(wantt, wantz, n, ilo, ihi, h, wr, wi, iloz, ihiz, z, work, lwork, out info); }
        /// <summary>DLAHQR.</summary>
        public static void Z(bool wantt, bool wantz, int n, int ilo, int ihi, Array2D<double> h, Array1D<double> wr, Array1D<double> wi, int iloz, int ihiz, Array2D<double> z, out int info) { VE<double>.O(wantt, wantz, n, ilo, ihi, h, wr, wi, iloz, ihiz, z, out info); }

        /// <summary>DTGSJA.</summary>
        public static void O(char jobu, char jobv, char jobq, int m, int p, int n, int k, int l, Array2D<double> a, Array2D<double> b, double tola, double tolb, Array1D<double> alpha, Array1D<double> beta, Array2D<double> u, Array2D<double> v, Array2D<double> q, Array1D<double> work, out int ncycle, out int info) { VE<double>.O(jobu, jobv, jobq, m, p, n, k, l, a, b, tola, tolb, alpha, beta, u, v, q, work, out ncycle, out info); }
        /// <summary>DSYEVD.</summary>
        public static void O(char jobz, MatrixTriangle uplo, int n, Array2D<double> a, Array1D<double> w, Array1D<double> work, int lwork, Array1D<int> iwork, int liwork, out int info) { HY.O(jobz, uplo, n, a, w, work, lwork, iwork, liwork, out info); }
    }
}
