using System;
using System.Runtime.InteropServices;
using Extreme.Mathematics;

namespace Extreme
{
    /// <summary>
    /// The LAPACK routines of the native library (the imports of JL, named xoDGETRF ... xoZUNMLQ) by the names the native
    /// decomposition operations PL call: each passes its arrays with an offset and leading dimension. The generalized singular
    /// value decompositions are the library's xoDGGSVD3 and xoZGGSVD3.
    /// </summary>
    internal static class Lapack64F
    {
        public static void dgbcon(char p0, int p1, int p2, int p3, double[] p4, int p5, int p6, int[] p7, int p8, double p9, out double p10, out int p11) { JL.Z(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, out p10, out p11); }
        public static void dgbtrf(int p0, int p1, int p2, int p3, double[] p4, int p5, int p6, int[] p7, int p8, out int p9) { JL.Z(p0, p1, p2, p3, p4, p5, p6, p7, p8, out p9); }
        public static void dgbtrs(char p0, int p1, int p2, int p3, int p4, double[] p5, int p6, int p7, int[] p8, int p9, double[] p10, int p11, int p12, out int p13) { JL.AB(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, out p13); }
        public static void dgecon(char p0, int p1, double[] p2, int p3, int p4, double p5, out double p6, out int p7) { JL.O(p0, p1, p2, p3, p4, p5, out p6, out p7); }
        public static void dgeev(char p0, char p1, int p2, double[] p3, int p4, int p5, double[] p6, int p7, double[] p8, int p9, double[] p10, int p11, int p12, double[] p13, int p14, int p15, out int p16) { JL.Z(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, p14, p15, out p16); }
        public static void dgelqf(int p0, int p1, double[] p2, int p3, int p4, double[] p5, int p6, out int p7) { JL.BB(p0, p1, p2, p3, p4, p5, p6, out p7); }
        public static void dgeqlf(int p0, int p1, double[] p2, int p3, int p4, double[] p5, int p6, out int p7) { JL.AB(p0, p1, p2, p3, p4, p5, p6, out p7); }
        public static void dgeqp3(int p0, int p1, double[] p2, int p3, int p4, int[] p5, int p6, double[] p7, int p8, out int p9) { JL.O(p0, p1, p2, p3, p4, p5, p6, p7, p8, out p9); }
        public static void dgeqrf(int p0, int p1, double[] p2, int p3, int p4, double[] p5, int p6, out int p7) { JL.O(p0, p1, p2, p3, p4, p5, p6, out p7); }
        public static void dgerqf(int p0, int p1, double[] p2, int p3, int p4, double[] p5, int p6, out int p7) { JL.Z(p0, p1, p2, p3, p4, p5, p6, out p7); }
        public static void dgesdd(char p0, int p1, int p2, double[] p3, int p4, int p5, double[] p6, int p7, double[] p8, int p9, int p10, double[] p11, int p12, int p13, out int p14) { JL.AB(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, out p14); }
        public static void dgetrf(int p0, int p1, double[] p2, int p3, int p4, int[] p5, int p6, out int p7) { JL.O(p0, p1, p2, p3, p4, p5, p6, out p7); }
        public static void dgetri(int p0, double[] p1, int p2, int p3, int[] p4, int p5, out int p6) { JL.O(p0, p1, p2, p3, p4, p5, out p6); }
        public static void dgetrs(char p0, int p1, int p2, double[] p3, int p4, int p5, int[] p6, int p7, double[] p8, int p9, int p10, out int p11) { JL.O(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, out p11); }
        public static void dggev(char p0, char p1, int p2, double[] p3, int p4, int p5, double[] p6, int p7, int p8, double[] p9, int p10, double[] p11, int p12, double[] p13, int p14, double[] p15, int p16, int p17, double[] p18, int p19, int p20, out int p21) { JL.CB(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, p14, p15, p16, p17, p18, p19, p20, out p21); }
        public static void dggsvd(char p0, char p1, char p2, int p3, int p4, int p5, out int p6, out int p7, double[] p8, int p9, int p10, double[] p11, int p12, int p13, double[] p14, int p15, double[] p16, int p17, double[] p18, int p19, int p20, double[] p21, int p22, int p23, double[] p24, int p25, int p26, int[] p27, int p28, out int p29) { JL.AB(p0, p1, p2, p3, p4, p5, out p6, out p7, p8, p9, p10, p11, p12, p13, p14, p15, p16, p17, p18, p19, p20, p21, p22, p23, p24, p25, p26, p27, p28, out p29); }
        public static void dormlq(char p0, char p1, int p2, int p3, int p4, double[] p5, int p6, int p7, double[] p8, int p9, double[] p10, int p11, int p12, out int p13) { JL.BB(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, out p13); }
        public static void dormql(char p0, char p1, int p2, int p3, int p4, double[] p5, int p6, int p7, double[] p8, int p9, double[] p10, int p11, int p12, out int p13) { JL.AB(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, out p13); }
        public static void dormqr(char p0, char p1, int p2, int p3, int p4, double[] p5, int p6, int p7, double[] p8, int p9, double[] p10, int p11, int p12, out int p13) { JL.O(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, out p13); }
        public static void dormrq(char p0, char p1, int p2, int p3, int p4, double[] p5, int p6, int p7, double[] p8, int p9, double[] p10, int p11, int p12, out int p13) { JL.Z(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, out p13); }
        public static void dpbcon(char p0, int p1, int p2, double[] p3, int p4, int p5, double p6, out double p7, out int p8) { JL.O(p0, p1, p2, p3, p4, p5, p6, out p7, out p8); }
        public static void dpbtrf(char p0, int p1, int p2, double[] p3, int p4, int p5, out int p6) { JL.O(p0, p1, p2, p3, p4, p5, out p6); }
        public static void dpbtrs(char p0, int p1, int p2, int p3, double[] p4, int p5, int p6, double[] p7, int p8, int p9, out int p10) { JL.Z(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, out p10); }
        public static void dpocon(char p0, int p1, double[] p2, int p3, int p4, double p5, out double p6, out int p7) { JL.Z(p0, p1, p2, p3, p4, p5, out p6, out p7); }
        public static void dpotrf(char p0, int p1, double[] p2, int p3, int p4, out int p5) { JL.O(p0, p1, p2, p3, p4, out p5); }
        public static void dpotri(char p0, int p1, double[] p2, int p3, int p4, out int p5) { JL.Z(p0, p1, p2, p3, p4, out p5); }
        public static void dpotrs(char p0, int p1, int p2, double[] p3, int p4, int p5, double[] p6, int p7, int p8, out int p9) { JL.Z(p0, p1, p2, p3, p4, p5, p6, p7, p8, out p9); }
        public static void dsycon(char p0, int p1, double[] p2, int p3, int p4, int[] p5, int p6, double p7, out double p8, out int p9) { JL.O(p0, p1, p2, p3, p4, p5, p6, p7, out p8, out p9); }
        public static void dsyevd(char p0, char p1, int p2, double[] p3, int p4, int p5, double[] p6, int p7, out int p8) { JL.Z(p0, p1, p2, p3, p4, p5, p6, p7, out p8); }
        public static void dsygvd(int p0, char p1, char p2, int p3, double[] p4, int p5, int p6, double[] p7, int p8, int p9, double[] p10, int p11, out int p12) { JL.AB(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, out p12); }
        public static void dsytrf(char p0, int p1, double[] p2, int p3, int p4, int[] p5, int p6, out int p7) { JL.O(p0, p1, p2, p3, p4, p5, p6, out p7); }
        public static void dsytri(char p0, int p1, double[] p2, int p3, int p4, int[] p5, int p6, out int p7) { JL.Z(p0, p1, p2, p3, p4, p5, p6, out p7); }
        public static void dsytrs(char p0, int p1, int p2, double[] p3, int p4, int p5, int[] p6, int p7, double[] p8, int p9, int p10, out int p11) { JL.Z(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, out p11); }
        public static void dtbtrs(char p0, char p1, char p2, int p3, int p4, int p5, double[] p6, int p7, int p8, double[] p9, int p10, int p11, out int p12) { JL.O(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, out p12); }
        public static void dtrcon(char p0, char p1, char p2, int p3, double[] p4, int p5, int p6, out double p7, out int p8) { JL.O(p0, p1, p2, p3, p4, p5, p6, out p7, out p8); }
        public static void dtrtri(char p0, char p1, int p2, double[] p3, int p4, int p5, out int p6) { JL.O(p0, p1, p2, p3, p4, p5, out p6); }
        public static void dtrtrs(char p0, char p1, char p2, int p3, int p4, double[] p5, int p6, int p7, double[] p8, int p9, int p10, out int p11) { JL.O(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, out p11); }
        public static void zgbcon(char p0, int p1, int p2, int p3, IntPtr p4, int p5, int p6, int[] p7, int p8, double p9, out double p10, out int p11) { JL.Z(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, out p10, out p11); }
        public static void zgbtrf(int p0, int p1, int p2, int p3, IntPtr p4, int p5, int p6, int[] p7, int p8, out int p9) { JL.Z(p0, p1, p2, p3, p4, p5, p6, p7, p8, out p9); }
        public static void zgbtrs(char p0, int p1, int p2, int p3, int p4, IntPtr p5, int p6, int p7, int[] p8, int p9, IntPtr p10, int p11, int p12, out int p13) { JL.DB(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, out p13); }
        public static void zgecon(char p0, int p1, IntPtr p2, int p3, int p4, double p5, out double p6, out int p7) { JL.O(p0, p1, p2, p3, p4, p5, out p6, out p7); }
        public static void zgeev(char p0, char p1, int p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, IntPtr p8, int p9, int p10, IntPtr p11, int p12, int p13, out int p14) { JL.AB(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, out p14); }
        public static void zgelqf(int p0, int p1, IntPtr p2, int p3, int p4, IntPtr p5, int p6, out int p7) { JL.FB(p0, p1, p2, p3, p4, p5, p6, out p7); }
        public static void zgeqlf(int p0, int p1, IntPtr p2, int p3, int p4, IntPtr p5, int p6, out int p7) { JL.EB(p0, p1, p2, p3, p4, p5, p6, out p7); }
        public static void zgeqrf(int p0, int p1, IntPtr p2, int p3, int p4, IntPtr p5, int p6, out int p7) { JL.CB(p0, p1, p2, p3, p4, p5, p6, out p7); }
        public static void zgerqf(int p0, int p1, IntPtr p2, int p3, int p4, IntPtr p5, int p6, out int p7) { JL.DB(p0, p1, p2, p3, p4, p5, p6, out p7); }
        public static void zgesdd(char p0, int p1, int p2, IntPtr p3, int p4, int p5, double[] p6, int p7, IntPtr p8, int p9, int p10, IntPtr p11, int p12, int p13, out int p14) { JL.O(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, out p14); }
        public static void zgetrf(int p0, int p1, IntPtr p2, int p3, int p4, int[] p5, int p6, out int p7) { JL.O(p0, p1, p2, p3, p4, p5, p6, out p7); }
        public static void zgetri(int p0, IntPtr p1, int p2, int p3, int[] p4, int p5, out int p6) { JL.O(p0, p1, p2, p3, p4, p5, out p6); }
        public static void zgetrs(char p0, int p1, int p2, IntPtr p3, int p4, int p5, int[] p6, int p7, IntPtr p8, int p9, int p10, out int p11) { JL.BB(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, out p11); }
        public static void zggev(char p0, char p1, int p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, int p8, IntPtr p9, int p10, IntPtr p11, int p12, IntPtr p13, int p14, int p15, IntPtr p16, int p17, int p18, out int p19) { JL.GB(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, p14, p15, p16, p17, p18, out p19); }
        public static void zggsvd(char p0, char p1, char p2, int p3, int p4, int p5, out int p6, out int p7, IntPtr p8, int p9, int p10, IntPtr p11, int p12, int p13, double[] p14, int p15, double[] p16, int p17, IntPtr p18, int p19, int p20, IntPtr p21, int p22, int p23, IntPtr p24, int p25, int p26, int[] p27, int p28, out int p29) { JL.AB(p0, p1, p2, p3, p4, p5, out p6, out p7, p8, p9, p10, p11, p12, p13, p14, p15, p16, p17, p18, p19, p20, p21, p22, p23, p24, p25, p26, p27, p28, out p29); }
        public static void zhecon(char p0, int p1, IntPtr p2, int p3, int p4, int[] p5, int p6, double p7, out double p8, out int p9) { JL.O(p0, p1, p2, p3, p4, p5, p6, p7, out p8, out p9); }
        public static void zheevd(char p0, char p1, int p2, IntPtr p3, int p4, int p5, double[] p6, int p7, out int p8) { JL.O(p0, p1, p2, p3, p4, p5, p6, p7, out p8); }
        public static void zhegvd(int p0, char p1, char p2, int p3, IntPtr p4, int p5, int p6, IntPtr p7, int p8, int p9, double[] p10, int p11, out int p12) { JL.BB(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, out p12); }
        public static void zhetrf(char p0, int p1, IntPtr p2, int p3, int p4, int[] p5, int p6, out int p7) { JL.O(p0, p1, p2, p3, p4, p5, p6, out p7); }
        public static void zhetri(char p0, int p1, IntPtr p2, int p3, int p4, int[] p5, int p6, out int p7) { JL.Z(p0, p1, p2, p3, p4, p5, p6, out p7); }
        public static void zhetrs(char p0, int p1, int p2, IntPtr p3, int p4, int p5, int[] p6, int p7, IntPtr p8, int p9, int p10, out int p11) { JL.CB(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, out p11); }
        public static void zpbcon(char p0, int p1, int p2, IntPtr p3, int p4, int p5, double p6, out double p7, out int p8) { JL.O(p0, p1, p2, p3, p4, p5, p6, out p7, out p8); }
        public static void zpbtrf(char p0, int p1, int p2, IntPtr p3, int p4, int p5, out int p6) { JL.O(p0, p1, p2, p3, p4, p5, out p6); }
        public static void zpbtrs(char p0, int p1, int p2, int p3, IntPtr p4, int p5, int p6, IntPtr p7, int p8, int p9, out int p10) { JL.CB(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, out p10); }
        public static void zpocon(char p0, int p1, IntPtr p2, int p3, int p4, double p5, out double p6, out int p7) { JL.Z(p0, p1, p2, p3, p4, p5, out p6, out p7); }
        public static void zpotrf(char p0, int p1, IntPtr p2, int p3, int p4, out int p5) { JL.O(p0, p1, p2, p3, p4, out p5); }
        public static void zpotri(char p0, int p1, IntPtr p2, int p3, int p4, out int p5) { JL.Z(p0, p1, p2, p3, p4, out p5); }
        public static void zpotrs(char p0, int p1, int p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, int p8, out int p9) { JL.BB(p0, p1, p2, p3, p4, p5, p6, p7, p8, out p9); }
        public static void ztbtrs(char p0, char p1, char p2, int p3, int p4, int p5, IntPtr p6, int p7, int p8, IntPtr p9, int p10, int p11, out int p12) { JL.BB(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, out p12); }
        public static void ztrcon(char p0, char p1, char p2, int p3, IntPtr p4, int p5, int p6, out double p7, out int p8) { JL.O(p0, p1, p2, p3, p4, p5, p6, out p7, out p8); }
        public static void ztrtri(char p0, char p1, int p2, IntPtr p3, int p4, int p5, out int p6) { JL.O(p0, p1, p2, p3, p4, p5, out p6); }
        public static void ztrtrs(char p0, char p1, char p2, int p3, int p4, IntPtr p5, int p6, int p7, IntPtr p8, int p9, int p10, out int p11) { JL.AB(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, out p11); }
        public static void zunmlq(char p0, char p1, int p2, int p3, int p4, IntPtr p5, int p6, int p7, IntPtr p8, int p9, IntPtr p10, int p11, int p12, out int p13) { JL.BB(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, out p13); }
        public static void zunmql(char p0, char p1, int p2, int p3, int p4, IntPtr p5, int p6, int p7, IntPtr p8, int p9, IntPtr p10, int p11, int p12, out int p13) { JL.AB(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, out p13); }
        public static void zunmqr(char p0, char p1, int p2, int p3, int p4, IntPtr p5, int p6, int p7, IntPtr p8, int p9, IntPtr p10, int p11, int p12, out int p13) { JL.O(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, out p13); }
        public static void zunmrq(char p0, char p1, int p2, int p3, int p4, IntPtr p5, int p6, int p7, IntPtr p8, int p9, IntPtr p10, int p11, int p12, out int p13) { JL.Z(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, out p13); }
    }

    /// <summary>
    /// A native copy of the whole storage array of a complex array view, for one native call: the elements keep their
    /// positions, so the view's offset still applies. Disposing writes the copy back into the array and frees it.
    /// </summary>
    internal sealed class ScopedNativeArray : IDisposable
    {
        readonly Complex<double>[] values;
        IntPtr pointer;

        internal ScopedNativeArray(Complex<double>[] values)
        {
            this.values = values ?? new Complex<double>[0];
            var parts = new double[2 * this.values.Length];
            for (int i = 0; i < this.values.Length; i++) { parts[2 * i] = this.values[i].Re; parts[2 * i + 1] = this.values[i].Im; }
            pointer = Marshal.AllocHGlobal(Math.Max(1, parts.Length) * sizeof(double));
            Marshal.Copy(parts, 0, pointer, parts.Length);
        }

        /// <summary>The address of the native copy.</summary>
        internal static IntPtr GetPointer(ScopedNativeArray array) { return array.pointer; }

        public void Dispose()
        {
            if (pointer == IntPtr.Zero) return;
            var parts = new double[2 * values.Length];
            Marshal.Copy(pointer, parts, 0, parts.Length);
            for (int i = 0; i < values.Length; i++) values[i] = new Complex<double>(parts[2 * i], parts[2 * i + 1]);
            Marshal.FreeHGlobal(pointer);
            pointer = IntPtr.Zero;
        }
    }

    /// <summary>Native copies of complex arrays for the native LAPACK routines.</summary>
    internal static class MklUtil
    {
        internal static ScopedNativeArray ConvertToNative(Extreme.Collections.Array2D<Complex<double>> array) { return new ScopedNativeArray(array.Values); }
        internal static ScopedNativeArray ConvertToNative(Extreme.Collections.Array1D<Complex<double>> array) { return new ScopedNativeArray(array.Values); }
    }
}
