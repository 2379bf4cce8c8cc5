using Extreme.Collections;
using Extreme.Mathematics;
using A;

// The LAPACK routines the double-precision ports of HY call under names no file declares with those arguments. Each
// one is the routine another class already holds (the generic ports of A.VE, the ports of SKB and LAPACK, the named
// routines of HY itself); the routines no file holds are written in HY.Auxiliary.cs.
namespace Extreme
{
    internal partial class HY
    {
        /// <summary>ILAENV.</summary>
        public static int Z(int ispec, string name, string opts, int n1, int n2, int n3, int n4) { return Mathematics.LinearAlgebra.Implementation.ManagedLapack.ILAENV(ispec, name, opts, n1, n2, n3, n4); }
        public static int ILAENV(int ispec, string name, string opts, int n1, int n2, int n3, int n4) { return Z(ispec, name, opts, n1, n2, n3, n4); }
        /// <summary>DLAMCH.</summary>
        public static double O(char code) { return VE<double>.cc(code); }
        public static double DLAMCH(char code) { return O(code); }
        /// <summary>DISNAN.</summary>
        public static bool O(double value) { return VE<double>.O(value); }
        /// <summary>DLAPY2.</summary>
        public static double V(double x, double y) { return VE<double>.bu(x, y); }
        public static double DLAPY2(double x, double y) { return V(x, y); }
        /// <summary>DLABAD.</summary>
        public static void O(ref double small, ref double large) { VE<double>.O(ref small, ref large); }
        /// <summary>ZLADIV.</summary>
        public static Complex<double> O(Complex<double> x, Complex<double> y) { return Complex<double>.Divide(x, y); }

        /// <summary>DLAE2.</summary>
        public static void DLAE2(double a, double b, double c, out double rt1, out double rt2) { VE<double>.Z(a, b, c, out rt1, out rt2); }
        /// <summary>DLAEV2.</summary>
        public static void DLAEV2(double a, double b, double c, out double rt1, out double rt2, out double cs1, out double sn1) { VE<double>.AB(a, b, c, out rt1, out rt2, out cs1, out sn1); }
        /// <summary>DLAS2.</summary>
        public static void O(double f, double g, double h, out double ssmin, out double ssmax) { VE<double>.O(f, g, h, out ssmin, out ssmax); }
        /// <summary>DLASV2.</summary>
        public static void V(double f, double g, double h, out double ssmin, out double ssmax, out double snr, out double csr, out double snl, out double csl) { VE<double>.SingularValues2x2(f, g, h, out ssmin, out ssmax, out snr, out csr, out snl, out csl); }
        /// <summary>DLARTG.</summary>
        public static void V(double f, double g, out double cs, out double sn, out double r) { VE<double>.V(f, g, out cs, out sn, out r); }
        public static void DLARTG(double f, double g, out double cs, out double sn, out double r) { V(f, g, out cs, out sn, out r); }
        /// <summary>ZLARTG.</summary>
        public static void O(Complex<double> f, Complex<double> g, out double cs, out Complex<double> sn, out Complex<double> r) { SKB.O(f, g, out cs, out sn, out r); }
        /// <summary>ZROT.</summary>
        public static void O(int n, ArraySlice<Complex<double>> x, ArraySlice<Complex<double>> y, double c, Complex<double> s) { SKB.O(n, x, y, c, s); }
        public static void O(int n, Array1D<Complex<double>> x, Array1D<Complex<double>> y, double c, Complex<double> s) { SKB.O(n, (ArraySlice<Complex<double>>)x, (ArraySlice<Complex<double>>)y, c, s); }

        /// <summary>DRSCL.</summary>
        public static void O(int n, double sa, ArraySlice<double> x) { VE<double>.O(n, sa, x); }
        public static void O(int n, double sa, Array1D<double> x) { VE<double>.O(n, sa, (ArraySlice<double>)x); }
        /// <summary>ZDRSCL.</summary>
        public static void O(int n, double sa, Array1D<Complex<double>> x) { O(n, sa, (ArraySlice<Complex<double>>)x); }

        /// <summary>DLACPY.</summary>
        public static void V(MatrixTriangle uplo, int m, int n, Array2D<double> a, Array2D<double> b) { VE<double>.DLACPY(uplo, m, n, a, b); }
        public static void DLACPY(MatrixTriangle uplo, int m, int n, Array2D<double> a, Array2D<double> b) { V(uplo, m, n, a, b); }
        /// <summary>DLASET.</summary>
        public static void DLASET(MatrixTriangle uplo, int m, int n, double alpha, double beta, Array2D<double> a) { VE<double>.O(uplo, m, n, alpha, beta, a); }
        /// <summary>ZLASET.</summary>
        public static void O(MatrixTriangle uplo, int m, int n, Complex<double> alpha, Complex<double> beta, Array2D<Complex<double>> a) { VE<double>.O(uplo, m, n, alpha, beta, a); }
        /// <summary>DLASCL.</summary>
        public static void DLASCL(char type, int kl, int ku, double cfrom, double cto, int m, int n, Array2D<double> a, out int info) { VE<double>.O(type, kl, ku, cfrom, cto, m, n, a, out info); }
        /// <summary>DLASR.</summary>
        public static void O(MatrixOperationSide side, char pivot, char direct, int m, int n, Array1D<double> c, Array1D<double> s, Array2D<double> a) { VE<double>.O(side, pivot, direct, m, n, c, s, a); }
        public static void DLASR(MatrixOperationSide side, char pivot, char direct, int m, int n, Array1D<double> c, Array1D<double> s, Array2D<double> a) { O(side, pivot, direct, m, n, c, s, a); }
        /// <summary>DLASRT.</summary>
        public static void DLASRT(char id, int n, Array1D<double> d, out int info) { VE<double>.O(id, n, d, out info); }
        /// <summary>DLANST.</summary>
        public static double DLANST(MatrixNorm norm, int n, Array1D<double> d, Array1D<double> e) { return VE<double>.O(norm, n, d, e); }
        /// <summary>ILAZLR.</summary>
        public static int O(int m, int n, Array2D<Complex<double>> a) { return VE<double>.O(m, n, a); }
        /// <summary>ILAZLC.</summary>
        public static int V(int m, int n, Array2D<Complex<double>> a) { return VE<double>.V(m, n, a); }

        /// <summary>DLARFG.</summary>
        public static void O(int n, ref double alpha, ArraySlice<double> x, out double tau) { VE<double>.O(n, ref alpha, x, out tau); }
        public static void O(int n, ref double alpha, Array1D<double> x, out double tau) { VE<double>.O(n, ref alpha, x, out tau); }
        /// <summary>DLARF.</summary>
        public static void O(MatrixOperationSide side, int m, int n, ArraySlice<double> v, double tau, Array2D<double> c, Array1D<double> work) { VE<double>.O(side, m, n, v, tau, c, work); }
        public static void O(MatrixOperationSide side, int m, int n, Array1D<double> v, double tau, Array2D<double> c, Array1D<double> work) { VE<double>.O(side, m, n, v, tau, c, work); }
        /// <summary>DLARFB.</summary>
        public static void V(MatrixOperationSide side, TransposeOperation trans, char direct, char storev, int m, int n, int k, Array2D<double> v, Array2D<double> t, Array2D<double> c, Array2D<double> work) { VE<double>.V(side, trans, direct, storev, m, n, k, v, t, c, work); }
        /// <summary>ZLARFB.</summary>
        public static void O(MatrixOperationSide side, TransposeOperation trans, char direct, char storev, int m, int n, int k, Array2D<Complex<double>> v, Array2D<Complex<double>> t, Array2D<Complex<double>> c, Array2D<Complex<double>> work) { VE<double>.O(side, trans, direct, storev, m, n, k, v, t, c, work); }
        /// <summary>DLAHR2.</summary>
        public static void O(int n, int k, int nb, Array2D<double> a, Array1D<double> tau, Array2D<double> t, Array2D<double> y) { VE<double>.DTZRZF(n, k, nb, a, tau, t, y); }

        /// <summary>DLATRS.</summary>
        public static void O(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, MatrixNorm normin, int n, Array2D<double> a, Array1D<double> x, out double scale, Array1D<double> cnorm, out int info) { VE<double>.O(uplo, trans, diag, normin, n, a, x, out scale, cnorm, out info); }
        /// <summary>DLATBS.</summary>
        public static void O(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, MatrixNorm normin, int n, int kd, Array2D<double> ab, Array1D<double> x, out double scale, Array1D<double> cnorm, out int info) { VE<double>.O(uplo, trans, diag, normin, n, kd, ab, x, out scale, cnorm, out info); }
        /// <summary>DLACN2.</summary>
        public static void O(int n, Array1D<double> v, Array1D<double> x, Array1D<int> isgn, ref double est, ref int kase, Array1D<int> isave) { VE<double>.O(n, v, x, isgn, ref est, ref kase, isave); }

        /// <summary>DGEQR2.</summary>
        public static void V(int m, int n, Array2D<double> a, Array1D<double> tau, Array1D<double> work, out int info) { VE<double>.V(m, n, a, tau, work, out info); }
        /// <summary>DTRTRI.</summary>
        public static void V(MatrixTriangle uplo, MatrixDiagonal diag, int n, Array2D<double> a, out int info) { DTRTRI(uplo, diag, n, a, out info); }
        /// <summary>ZGEHRD.</summary>
        public static void O(int n, int ilo, int ihi, Array2D<Complex<double>> a, Array1D<Complex<double>> tau, Array1D<Complex<double>> work, int lwork, out int info) { VE<double>.O(n, ilo, ihi, a, tau, work, lwork, out info); }
        /// <summary>ZUNM2R.</summary>
        public static void O(MatrixOperationSide side, TransposeOperation trans, int m, int n, int k, Array2D<Complex<double>> a, Array1D<Complex<double>> tau, Array2D<Complex<double>> c, Array1D<Complex<double>> work, out int info) { SKB.O(side, trans, m, n, k, a, tau, c, work, out info); }
        /// <summary>ZUNMTR.</summary>
        public static void O(MatrixOperationSide side, MatrixTriangle uplo, TransposeOperation trans, int m, int n, Array2D<Complex<double>> a, Array1D<Complex<double>> tau, Array2D<Complex<double>> c, Array1D<Complex<double>> work, int lwork, out int info) { VE<double>.O(side, uplo, trans, m, n, a, tau, c, work, lwork, out info); }

        /// <summary>DSTERF.</summary>
        public static void AB(int n, Array1D<double> d, Array1D<double> e, out int info) { DSTERF(n, d, e, out info); }
        /// <summary>DSTEDC.</summary>
        public static void V(char compz, int n, Array1D<double> d, Array1D<double> e, Array2D<double> z, Array1D<double> work, int lwork, Array1D<int> iwork, int liwork, out int info) { DSTEDC(compz, n, d, e, z, work, lwork, iwork, liwork, out info); }
        /// <summary>DLAED0.</summary>
        public static void DLAED0(int icompq, int qsiz, int n, Array1D<double> d, Array1D<double> e, Array2D<double> q, Array2D<double> qstore, int ldqs, Array1D<double> work, Array1D<int> iwork, out int info) { SKB.O(icompq, qsiz, n, d, e, q, qstore, ldqs, work, iwork, out info); }
        /// <summary>ZSTEDC.</summary>
        public static void O(char compz, int n, Array1D<double> d, Array1D<double> e, Array2D<Complex<double>> z, Array1D<Complex<double>> work, int lwork, Array1D<double> rwork, int lrwork, Array1D<int> iwork, int liwork, out int info) { SKB.Z(compz, n, d, e, z, work, lwork, rwork, lrwork, iwork, liwork, out info); }
        /// <summary>DLASD0.</summary>
        public static void V(int n, int sqre, Array1D<double> d, Array1D<double> e, Array2D<double> u, Array2D<double> vt, int smlsiz, Array1D<int> iwork, Array1D<double> work, out int info) { SKB.Z(n, sqre, d, e, u, vt, smlsiz, iwork, work, out info); }
        /// <summary>DLASDA.</summary>
        public static void O(int icompq, int smlsiz, int n, int sqre, Array1D<double> d, Array1D<double> e, Array2D<double> u, Array2D<double> vt, Array1D<int> k, Array2D<double> difl, Array2D<double> difr, Array2D<double> z, Array2D<double> poles, Array1D<int> givptr, Array2D<int> givcol, int ldgcol, Array2D<int> perm, Array2D<double> givnum, Array1D<double> c, Array1D<double> s, Array1D<double> work, Array1D<int> iwork, out int info) { SKB.O(icompq, smlsiz, n, sqre, d, e, u, vt, k, difl, difr, z, poles, givptr, givcol, ldgcol, perm, givnum, c, s, work, iwork, out info); }

        /// <summary>ZLAHQR.</summary>
        public static void O(bool wantt, bool wantz, int n, int ilo, int ihi, Array2D<Complex<double>> h, Array1D<Complex<double>> w, int iloz, int ihiz, Array2D<Complex<double>> z, out int info) { LAPACK.ZLAHQR(wantt, wantz, n, ilo, ihi, h, w, iloz, ihiz, z, out info); }
        /// <summary>ZLAQR4.</summary>
        public static void O(bool wantt, bool wantz, int n, int ilo, int ihi, Array2D<Complex<double>> h, Array1D<Complex<double>> w, int iloz, int ihiz, Array2D<Complex<double>> z, Array1D<Complex<double>> work, int lwork, out int info) { SKB.O(wantt, wantz, n, ilo, ihi, h, w, iloz, ihiz, z, work, lwork, out info); }
        /// <summary>ZLAQR3.</summary>
        public static void V(bool wantt, bool wantz, int n, int ktop, int kbot, int nw, Array2D<Complex<double>> h, int iloz, int ihiz, Array2D<Complex<double>> z, out int ns, out int nd, Array1D<Complex<double>> sh, Array2D<Complex<double>> v, int nh, Array2D<Complex<double>> t, int nv, Array2D<Complex<double>> wv, Array1D<Complex<double>> work, int lwork) { SKB.Z(wantt, wantz, n, ktop, kbot, nw, h, iloz, ihiz, z, out ns, out nd, sh, v, nh, t, nv, wv, work, lwork); }
        /// <summary>ZLAQR5.</summary>
        public static void O(bool wantt, bool wantz, int kacc22, int n, int ktop, int kbot, int nshfts, Array1D<Complex<double>> s, Array2D<Complex<double>> h, int iloz, int ihiz, Array2D<Complex<double>> z, Array2D<Complex<double>> v, Array2D<Complex<double>> u, int nv, Array2D<Complex<double>> wv, int nh, Array2D<Complex<double>> wh) { SKB.O(wantt, wantz, kacc22, n, ktop, kbot, nshfts, s, h, iloz, ihiz, z, v, u, nv, wv, nh, wh); }
        /// <summary>ZTREXC.</summary>
        public static void O(char compq, int n, Array2D<Complex<double>> t, Array2D<Complex<double>> q, int ifst, int ilst, out int info) { SKB.O(compq, n, t, q, ifst, ilst, out info); }
        /// <summary>ZHSEQR.</summary>
        public static void Z(char job, char compz, int n, int ilo, int ihi, Array2D<Complex<double>> h, Array1D<Complex<double>> w, Array2D<Complex<double>> z, Array1D<Complex<double>> work, int lwork, out int info) { VE<double>.Z(job, compz, n, ilo, ihi, h, w, z, work, lwork, out info); }
        /// <summary>ZTREVC: ZTREVC3 with the workspace ZTREVC is given (2n complex, n real).</summary>
        public static void O(MatrixOperationSide side, char howmny, Array1D<bool> select, int n, Array2D<Complex<double>> t, Array2D<Complex<double>> vl, Array2D<Complex<double>> vr, int mm, out int m, Array1D<Complex<double>> work, Array1D<double> rwork, out int info) { SKB.O(side, howmny, select, n, t, vl, vr, mm, out m, work, System.Math.Max(1, 2 * n), rwork, System.Math.Max(1, n), out info); }
    }
}
