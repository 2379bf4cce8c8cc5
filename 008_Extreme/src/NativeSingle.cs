using System;
using Extreme.Collections;
using Extreme.Providers.Mkl;
using RSB = Extreme.NativeComplexOfSingle;

namespace Extreme
{
    /// <summary>
    /// The single-precision native routines (SingleNativeMethods: MKL's BLAS, LAPACK norms and copies, FFT, vector
    /// math and service calls) by the overloaded names the native wrappers call them by. Each forwards to the import
    /// named in it; the native library is loaded on the first call.
    /// </summary>
    internal static class GSB
    {
        public static void O(int p0, float p1, float[] p2, int p3, int p4) { SingleNativeMethods.Sscal(p0, p1, p2, p3, p4); }
        public static void O(int p0, float p1, float[] p2, int p3, int p4, float[] p5, int p6, int p7) { SingleNativeMethods.Saxpy(p0, p1, p2, p3, p4, p5, p6, p7); }
        public static float O(int p0, float[] p1, int p2, int p3, float[] p4, int p5, int p6) { return SingleNativeMethods.Sdot(p0, p1, p2, p3, p4, p5, p6); }
        public static void fv(int p0, float[] p1, int p2, int p3, float[] p4, int p5, int p6) { SingleNativeMethods.Sswap(p0, p1, p2, p3, p4, p5, p6); }
        public static void Z(int p0, float[] p1, int p2, int p3, float[] p4, int p5, int p6) { SingleNativeMethods.Scopy(p0, p1, p2, p3, p4, p5, p6); }
        public static float O(int p0, float[] p1, int p2, int p3) { return SingleNativeMethods.Snrm2(p0, p1, p2, p3); }
        public static float Z(int p0, float[] p1, int p2, int p3) { return SingleNativeMethods.Sasum(p0, p1, p2, p3); }
        public static int fw(int p0, float[] p1, int p2, int p3) { return SingleNativeMethods.Isamax(p0, p1, p2, p3); }
        public static void O(ref float p0, ref float p1, ref float p2, ref float p3) { SingleNativeMethods.Srotg(ref p0, ref p1, ref p2, ref p3); }
        public static void AB(int p0, float[] p1, int p2, int p3, float[] p4, int p5, int p6, float p7, float p8) { SingleNativeMethods.Srot(p0, p1, p2, p3, p4, p5, p6, p7, p8); }
        public static void O(ref float p0, ref float p1, ref float p2, float p3, float[] p4) { SingleNativeMethods.Srotmg(ref p0, ref p1, ref p2, p3, p4); }
        public static void O(int p0, float[] p1, int p2, int p3, float[] p4, int p5, int p6, float[] p7) { SingleNativeMethods.Srotm(p0, p1, p2, p3, p4, p5, p6, p7); }
        public static void O(char p0, int p1, int p2, float p3, float[] p4, int p5, int p6, float[] p7, int p8, int p9, float p10, float[] p11, int p12, int p13) { SingleNativeMethods.Sgemv(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13); }
        public static void O(char p0, char p1, char p2, int p3, float[] p4, int p5, int p6, float[] p7, int p8, int p9) { SingleNativeMethods.Strmv(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9); }
        public static void Z(char p0, char p1, char p2, int p3, float[] p4, int p5, int p6, float[] p7, int p8, int p9) { SingleNativeMethods.Strsv(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9); }
        public static void O(char p0, int p1, float p2, float[] p3, int p4, int p5, float[] p6, int p7, int p8, float p9, float[] p10, int p11, int p12) { SingleNativeMethods.Ssymv(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12); }
        public static void O(int p0, int p1, float p2, float[] p3, int p4, int p5, float[] p6, int p7, int p8, float[] p9, int p10, int p11) { SingleNativeMethods.Sger(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11); }
        public static void O(char p0, int p1, float p2, float[] p3, int p4, int p5, float[] p6, int p7, int p8) { SingleNativeMethods.Ssyr(p0, p1, p2, p3, p4, p5, p6, p7, p8); }
        public static void O(char p0, int p1, float p2, float[] p3, int p4, int p5, float[] p6, int p7, int p8, float[] p9, int p10, int p11) { SingleNativeMethods.Ssyr2(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11); }
        public static void Z(char p0, int p1, int p2, int p3, int p4, float p5, float[] p6, int p7, int p8, float[] p9, int p10, int p11, float p12, float[] p13, int p14, int p15) { SingleNativeMethods.Sgbmv(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, p14, p15); }
        public static void O(char p0, char p1, char p2, int p3, int p4, float[] p5, int p6, int p7, float[] p8, int p9, int p10) { SingleNativeMethods.Stbmv(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10); }
        public static void Z(char p0, char p1, char p2, int p3, int p4, float[] p5, int p6, int p7, float[] p8, int p9, int p10) { SingleNativeMethods.Stbsv(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10); }
        public static void AB(char p0, int p1, int p2, float p3, float[] p4, int p5, int p6, float[] p7, int p8, int p9, float p10, float[] p11, int p12, int p13) { SingleNativeMethods.Ssbmv(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13); }
        public static void Z(char p0, char p1, int p2, int p3, int p4, float p5, float[] p6, int p7, int p8, float[] p9, int p10, int p11, float p12, float[] p13, int p14, int p15) { SingleNativeMethods.Sgemm(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, p14, p15); }
        public static void O(char p0, char p1, int p2, int p3, float p4, float[] p5, int p6, int p7, float[] p8, int p9, int p10, float p11, float[] p12, int p13, int p14) { SingleNativeMethods.Ssymm(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, p14); }
        public static void O(char p0, char p1, char p2, char p3, int p4, int p5, float p6, float[] p7, int p8, int p9, float[] p10, int p11, int p12) { SingleNativeMethods.Strmm(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12); }
        public static void Z(char p0, char p1, char p2, char p3, int p4, int p5, float p6, float[] p7, int p8, int p9, float[] p10, int p11, int p12) { SingleNativeMethods.Strsm(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12); }
        public static void Z(char p0, char p1, int p2, int p3, float p4, float[] p5, int p6, int p7, float p8, float[] p9, int p10, int p11) { SingleNativeMethods.Ssyrk(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11); }
        public static void Z(char p0, char p1, int p2, int p3, float p4, float[] p5, int p6, int p7, float[] p8, int p9, int p10, float p11, float[] p12, int p13, int p14) { SingleNativeMethods.Ssyr2k(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, p14); }
        public static void O(int p0, float p1, IntPtr p2, int p3, int p4) { SingleNativeMethods.Csscal(p0, p1, p2, p3, p4); }
        public static void O(int p0, RSB p1, IntPtr p2, int p3, int p4) { SingleNativeMethods.Cscal(p0, p1, p2, p3, p4); }
        public static void O(int p0, RSB p1, IntPtr p2, int p3, int p4, IntPtr p5, int p6, int p7) { SingleNativeMethods.Caxpy(p0, p1, p2, p3, p4, p5, p6, p7); }
        public static RSB O(int p0, IntPtr p1, int p2, int p3, IntPtr p4, int p5, int p6) { return SingleNativeMethods.Cdotc(p0, p1, p2, p3, p4, p5, p6); }
        public static RSB Z(int p0, IntPtr p1, int p2, int p3, IntPtr p4, int p5, int p6) { return SingleNativeMethods.Cdotu(p0, p1, p2, p3, p4, p5, p6); }
        public static void BB(int p0, IntPtr p1, int p2, int p3, IntPtr p4, int p5, int p6) { SingleNativeMethods.Cswap(p0, p1, p2, p3, p4, p5, p6); }
        public static void CB(int p0, IntPtr p1, int p2, int p3, IntPtr p4, int p5, int p6) { SingleNativeMethods.Ccopy(p0, p1, p2, p3, p4, p5, p6); }
        public static float O(int p0, IntPtr p1, int p2, int p3) { return SingleNativeMethods.Scnrm2(p0, p1, p2, p3); }
        public static float Z(int p0, IntPtr p1, int p2, int p3) { return SingleNativeMethods.Scasum(p0, p1, p2, p3); }
        public static int fx(int p0, IntPtr p1, int p2, int p3) { return SingleNativeMethods.Icamax(p0, p1, p2, p3); }
        public static void DB(int p0, IntPtr p1, int p2, int p3, IntPtr p4, int p5, int p6, float p7, float p8) { SingleNativeMethods.Csrot(p0, p1, p2, p3, p4, p5, p6, p7, p8); }
        public static void O(char p0, int p1, int p2, RSB p3, IntPtr p4, int p5, int p6, IntPtr p7, int p8, int p9, RSB p10, IntPtr p11, int p12, int p13) { SingleNativeMethods.Cgemv(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13); }
        public static void O(char p0, int p1, RSB p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, int p8, RSB p9, IntPtr p10, int p11, int p12) { SingleNativeMethods.Chemv(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12); }
        public static void AB(char p0, char p1, char p2, int p3, IntPtr p4, int p5, int p6, IntPtr p7, int p8, int p9) { SingleNativeMethods.Ctrmv(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9); }
        public static void BB(char p0, char p1, char p2, int p3, IntPtr p4, int p5, int p6, IntPtr p7, int p8, int p9) { SingleNativeMethods.Ctrsv(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9); }
        public static void O(int p0, int p1, RSB p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, int p8, IntPtr p9, int p10, int p11) { SingleNativeMethods.Cgeru(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11); }
        public static void Z(int p0, int p1, RSB p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, int p8, IntPtr p9, int p10, int p11) { SingleNativeMethods.Cgerc(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11); }
        public static void Z(char p0, int p1, float p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, int p8) { SingleNativeMethods.Cher(p0, p1, p2, p3, p4, p5, p6, p7, p8); }
        public static void O(char p0, int p1, RSB p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, int p8, IntPtr p9, int p10, int p11) { SingleNativeMethods.Cher2(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11); }
        public static void AB(char p0, char p1, char p2, int p3, int p4, IntPtr p5, int p6, int p7, IntPtr p8, int p9, int p10) { SingleNativeMethods.Ctbmv(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10); }
        public static void BB(char p0, char p1, char p2, int p3, int p4, IntPtr p5, int p6, int p7, IntPtr p8, int p9, int p10) { SingleNativeMethods.Ctbsv(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10); }
        public static void Z(char p0, int p1, int p2, int p3, int p4, RSB p5, IntPtr p6, int p7, int p8, IntPtr p9, int p10, int p11, RSB p12, IntPtr p13, int p14, int p15) { SingleNativeMethods.Cgbmv(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, p14, p15); }
        public static void O(char p0, char p1, int p2, int p3, int p4, RSB p5, IntPtr p6, int p7, int p8, IntPtr p9, int p10, int p11, RSB p12, IntPtr p13, int p14, int p15) { SingleNativeMethods.Cgemm(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, p14, p15); }
        public static void O(char p0, char p1, int p2, int p3, RSB p4, IntPtr p5, int p6, int p7, IntPtr p8, int p9, int p10, RSB p11, IntPtr p12, int p13, int p14) { SingleNativeMethods.Csymm(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, p14); }
        public static void Z(char p0, char p1, int p2, int p3, RSB p4, IntPtr p5, int p6, int p7, IntPtr p8, int p9, int p10, RSB p11, IntPtr p12, int p13, int p14) { SingleNativeMethods.Chemm(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, p14); }
        public static void O(char p0, char p1, char p2, char p3, int p4, int p5, RSB p6, IntPtr p7, int p8, int p9, IntPtr p10, int p11, int p12) { SingleNativeMethods.Ctrmm(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12); }
        public static void Z(char p0, char p1, char p2, char p3, int p4, int p5, RSB p6, IntPtr p7, int p8, int p9, IntPtr p10, int p11, int p12) { SingleNativeMethods.Ctrsm(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12); }
        public static void AB(char p0, char p1, int p2, int p3, RSB p4, IntPtr p5, int p6, int p7, RSB p8, IntPtr p9, int p10, int p11) { SingleNativeMethods.Csyrk(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11); }
        public static void AB(char p0, char p1, int p2, int p3, RSB p4, IntPtr p5, int p6, int p7, IntPtr p8, int p9, int p10, RSB p11, IntPtr p12, int p13, int p14) { SingleNativeMethods.Csyr2k(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, p14); }
        public static void BB(char p0, char p1, int p2, int p3, float p4, IntPtr p5, int p6, int p7, float p8, IntPtr p9, int p10, int p11) { SingleNativeMethods.Cherk(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11); }
        public static void O(char p0, char p1, int p2, int p3, RSB p4, IntPtr p5, int p6, int p7, IntPtr p8, int p9, int p10, float p11, IntPtr p12, int p13, int p14) { SingleNativeMethods.Cher2k(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, p14); }
        public static float O(char p0, int p1, int p2, float[] p3, int p4, int p5) { return SingleNativeMethods.Slange(p0, p1, p2, p3, p4, p5); }
        public static float AB(char p0, char p1, int p2, int p3, int p4, float[] p5, int p6, int p7) { return SingleNativeMethods.Slantr(p0, p1, p2, p3, p4, p5, p6, p7); }
        public static float BB(char p0, char p1, int p2, float[] p3, int p4, int p5) { return SingleNativeMethods.Slansy(p0, p1, p2, p3, p4, p5); }
        public static void CB(char p0, int p1, int p2, float[] p3, int p4, int p5, float[] p6, int p7, int p8) { SingleNativeMethods.Slacpy(p0, p1, p2, p3, p4, p5, p6, p7, p8); }
        public static float O(char p0, int p1, int p2, IntPtr p3, int p4, int p5) { return SingleNativeMethods.Clange(p0, p1, p2, p3, p4, p5); }
        public static float AB(char p0, char p1, int p2, int p3, int p4, IntPtr p5, int p6, int p7) { return SingleNativeMethods.Clantr(p0, p1, p2, p3, p4, p5, p6, p7); }
        public static float BB(char p0, char p1, int p2, IntPtr p3, int p4, int p5) { return SingleNativeMethods.Clansy(p0, p1, p2, p3, p4, p5); }
        public static float CB(char p0, char p1, int p2, IntPtr p3, int p4, int p5) { return SingleNativeMethods.Clanhe(p0, p1, p2, p3, p4, p5); }
        public static void DB(char p0, int p1, int p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, int p8) { SingleNativeMethods.Clacpy(p0, p1, p2, p3, p4, p5, p6, p7, p8); }
        public static void O(out int p0, out int p1, out int p2) { SingleNativeMethods.GetVersion(out p0, out p1, out p2); }
        public static int O() { return SingleNativeMethods.GetCbwr(); }
        public static void EB(int p0) { SingleNativeMethods.SetCbwr(p0); }
        public static int O(MklDomain p0) { return SingleNativeMethods.GetMaxThreads(p0); }
        public static void O(MklDomain p0, int p1) { SingleNativeMethods.SetMaxThreads(p0, p1); }
        public static void HC(int p0, IntPtr p1, int p2, IntPtr p3, int p4) { SingleNativeMethods.CAcos(p0, p1, p2, p3, p4); }
        public static void KC(int p0, IntPtr p1, int p2, IntPtr p3, int p4) { SingleNativeMethods.CAcosh(p0, p1, p2, p3, p4); }
        public static void GC(int p0, IntPtr p1, int p2, IntPtr p3, int p4) { SingleNativeMethods.CAsin(p0, p1, p2, p3, p4); }
        public static void JC(int p0, IntPtr p1, int p2, IntPtr p3, int p4) { SingleNativeMethods.CAsinh(p0, p1, p2, p3, p4); }
        public static void IC(int p0, IntPtr p1, int p2, IntPtr p3, int p4) { SingleNativeMethods.CAtan(p0, p1, p2, p3, p4); }
        public static void LC(int p0, IntPtr p1, int p2, IntPtr p3, int p4) { SingleNativeMethods.CAtanh(p0, p1, p2, p3, p4); }
        public static void BC(int p0, IntPtr p1, int p2, IntPtr p3, int p4) { SingleNativeMethods.CCos(p0, p1, p2, p3, p4); }
        public static void EC(int p0, IntPtr p1, int p2, IntPtr p3, int p4) { SingleNativeMethods.CCosh(p0, p1, p2, p3, p4); }
        public static void DB(int p0, IntPtr p1, int p2, IntPtr p3, int p4, IntPtr p5, int p6) { SingleNativeMethods.CDivide(p0, p1, p2, p3, p4, p5, p6); }
        public static void XB(int p0, IntPtr p1, int p2, IntPtr p3, int p4) { SingleNativeMethods.CExp(p0, p1, p2, p3, p4); }
        public static void YB(int p0, IntPtr p1, int p2, IntPtr p3, int p4) { SingleNativeMethods.CLog(p0, p1, p2, p3, p4); }
        public static void CB(int p0, IntPtr p1, int p2, IntPtr p3, int p4, IntPtr p5, int p6) { SingleNativeMethods.CMultiply(p0, p1, p2, p3, p4, p5, p6); }
        public static void DB(int p0, IntPtr p1, int p2, int p3, IntPtr p4, int p5) { SingleNativeMethods.CPown(p0, p1, p2, p3, p4, p5); }
        public static void Z(int p0, IntPtr p1, int p2, RSB p3, IntPtr p4, int p5) { SingleNativeMethods.CPowx(p0, p1, p2, p3, p4, p5); }
        public static void AC(int p0, IntPtr p1, int p2, IntPtr p3, int p4) { SingleNativeMethods.CSin(p0, p1, p2, p3, p4); }
        public static void DC(int p0, IntPtr p1, int p2, IntPtr p3, int p4) { SingleNativeMethods.CSinh(p0, p1, p2, p3, p4); }
        public static void ZB(int p0, IntPtr p1, int p2, IntPtr p3, int p4) { SingleNativeMethods.CSqrt(p0, p1, p2, p3, p4); }
        public static void CC(int p0, IntPtr p1, int p2, IntPtr p3, int p4) { SingleNativeMethods.CTan(p0, p1, p2, p3, p4); }
        public static void FC(int p0, IntPtr p1, int p2, IntPtr p3, int p4) { SingleNativeMethods.CTanh(p0, p1, p2, p3, p4); }
    }

    /// <summary>A pinned array, by the name the native single-precision wrappers use; dispose it to release the array.</summary>
    internal struct WL : IDisposable
    {
        readonly PinnedArray pinned;

        internal WL(object array) { pinned = new PinnedArray(array); }

        /// <summary>The address of the first element of the pinned array.</summary>
        public static IntPtr O(WL handle) { return handle.pinned.Object; }

        public static implicit operator IntPtr(WL handle) { return handle.pinned.Object; }

        public void Dispose() { pinned.Dispose(); }
    }

    /// <summary>Pins the storage of an array view for a native call (its offset and stride are passed separately).</summary>
    internal static class BM
    {
        public static WL O<T>(ArraySlice<T> array) { return new WL(array.Values); }
        public static WL O<T>(Array1D<T> array) { return new WL(array.Values); }
        public static WL O<T>(Array2D<T> array) { return new WL(array.Values); }
    }

    /// <summary>The native library's description and thread settings, by the names the wrappers use (MklInfo).</summary>
    internal static class HSB
    {
        public static string O() { return MklInfo.GetName(); }
        public static int O(MklDomain domain) { return MklInfo.GetMaxThreads(domain); }
        public static void O(MklDomain domain, int threadCount) { MklInfo.SetMaxThreads(domain, threadCount); }
    }
}

namespace Extreme.Providers.InteropServices
{
    /// <summary>Facts about the process the native providers load into.</summary>
    internal static class RuntimeServices
    {
        public static bool Is64BitProcess { get { return IntPtr.Size == 8; } }
    }
}
