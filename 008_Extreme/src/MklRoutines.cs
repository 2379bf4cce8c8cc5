using System;
using Extreme.Mathematics;

namespace Extreme
{
    /// <summary>
    /// The single-precision sparse, gather and vector-math routines of the native library, by the short names the native
    /// operations call them; each forwards to its import in <see cref="SingleNativeMethods"/>.
    /// </summary>
    internal static class MklRoutines
    {
        public static void Abs(int p0, Single[] p1, int p2, Single[] p3, int p4) { SingleNativeMethods.SAbs(p0, p1, p2, p3, p4); }
        public static void Acos(int p0, Single[] p1, int p2, Single[] p3, int p4) { SingleNativeMethods.SAcos(p0, p1, p2, p3, p4); }
        public static void Acosh(int p0, Single[] p1, int p2, Single[] p3, int p4) { SingleNativeMethods.SAcosh(p0, p1, p2, p3, p4); }
        public static void Asin(int p0, Single[] p1, int p2, Single[] p3, int p4) { SingleNativeMethods.SAsin(p0, p1, p2, p3, p4); }
        public static void Asinh(int p0, Single[] p1, int p2, Single[] p3, int p4) { SingleNativeMethods.SAsinh(p0, p1, p2, p3, p4); }
        public static void Atan(int p0, Single[] p1, int p2, Single[] p3, int p4) { SingleNativeMethods.SAtan(p0, p1, p2, p3, p4); }
        public static void Atan2(int p0, Single[] p1, int p2, Single[] p3, int p4, Single[] p5, int p6) { SingleNativeMethods.SAtan2(p0, p1, p2, p3, p4, p5, p6); }
        public static void Atanh(int p0, Single[] p1, int p2, Single[] p3, int p4) { SingleNativeMethods.SAtanh(p0, p1, p2, p3, p4); }
        public static void Ceiling(int p0, Single[] p1, int p2, Single[] p3, int p4) { SingleNativeMethods.SCeiling(p0, p1, p2, p3, p4); }
        public static void Copy(int p0, IntPtr p1, int p2, int p3, IntPtr p4, int p5, int p6) { SingleNativeMethods.Ccopy(p0, p1, p2, p3, p4, p5, p6); }
        public static void Copy(int p0, Single[] p1, int p2, int p3, Single[] p4, int p5, int p6) { SingleNativeMethods.Scopy(p0, p1, p2, p3, p4, p5, p6); }
        public static void Cos(int p0, Single[] p1, int p2, Single[] p3, int p4) { SingleNativeMethods.SCos(p0, p1, p2, p3, p4); }
        public static void Cosh(int p0, Single[] p1, int p2, Single[] p3, int p4) { SingleNativeMethods.SCosh(p0, p1, p2, p3, p4); }
        public static void Div(int p0, Single[] p1, int p2, Single[] p3, int p4, Single[] p5, int p6) { SingleNativeMethods.SDivide(p0, p1, p2, p3, p4, p5, p6); }
        public static void Exp(int p0, Single[] p1, int p2, Single[] p3, int p4) { SingleNativeMethods.SExp(p0, p1, p2, p3, p4); }
        public static void Floor(int p0, Single[] p1, int p2, Single[] p3, int p4) { SingleNativeMethods.SFloor(p0, p1, p2, p3, p4); }
        public static void Gthr(int p0, IntPtr p1, int p2, int p3, IntPtr p4, int p5, int[] p6, int p7) { SingleNativeMethods.Cgthr(p0, p1, p2, p3, p4, p5, p6, p7); }
        public static void Gthr(int p0, Single[] p1, int p2, int p3, Single[] p4, int p5, int[] p6, int p7) { SingleNativeMethods.Sgthr(p0, p1, p2, p3, p4, p5, p6, p7); }
        public static void Gthrz(int p0, IntPtr p1, int p2, int p3, IntPtr p4, int p5, int[] p6, int p7) { SingleNativeMethods.Cgthrz(p0, p1, p2, p3, p4, p5, p6, p7); }
        public static void Gthrz(int p0, Single[] p1, int p2, int p3, Single[] p4, int p5, int[] p6, int p7) { SingleNativeMethods.Sgthrz(p0, p1, p2, p3, p4, p5, p6, p7); }
        public static void Hypot(int p0, Single[] p1, int p2, Single[] p3, int p4, Single[] p5, int p6) { SingleNativeMethods.SHypot(p0, p1, p2, p3, p4, p5, p6); }
        public static void Ipowx(int p0, Single[] p1, int p2, int p3, Single[] p4, int p5) { SingleNativeMethods.SPown(p0, p1, p2, p3, p4, p5); }
        public static void Ln(int p0, Single[] p1, int p2, Single[] p3, int p4) { SingleNativeMethods.SLog(p0, p1, p2, p3, p4); }
        public static void Mm(IntPtr p0, Char p1, int p2, int p3, int p4, Complex<float> p5, Char p6, Char p7, Char p8, IntPtr p9, int[] p10, int[] p11, int[] p12, IntPtr p13, int p14, int p15, Complex<float> p16, IntPtr p17, int p18, int p19) { SingleNativeMethods.Ccscmm(p0, p1, p2, p3, p4, NativeComplexOfSingle.FromComplex(p5), p6, p7, p8, p9, p10, p11, p12, p13, p14, p15, NativeComplexOfSingle.FromComplex(p16), p17, p18, p19); }
        public static void Mm(IntPtr p0, Char p1, int p2, int p3, int p4, Single p5, Char p6, Char p7, Char p8, Single[] p9, int[] p10, int[] p11, int[] p12, Single[] p13, int p14, int p15, Single p16, Single[] p17, int p18, int p19) { SingleNativeMethods.Scscmm(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, p14, p15, p16, p17, p18, p19); }
        public static void Mul(int p0, Single[] p1, int p2, Single[] p3, int p4, Single[] p5, int p6) { SingleNativeMethods.SMultiply(p0, p1, p2, p3, p4, p5, p6); }
        public static void Mv(IntPtr p0, Char p1, int p2, int p3, Complex<float> p4, Char p5, Char p6, Char p7, IntPtr p8, int[] p9, int[] p10, int[] p11, IntPtr p12, int p13, Complex<float> p14, IntPtr p15, int p16) { SingleNativeMethods.Ccscmv(p0, p1, p2, p3, NativeComplexOfSingle.FromComplex(p4), p5, p6, p7, p8, p9, p10, p11, p12, p13, NativeComplexOfSingle.FromComplex(p14), p15, p16); }
        public static void Mv(IntPtr p0, Char p1, int p2, int p3, Single p4, Char p5, Char p6, Char p7, Single[] p8, int[] p9, int[] p10, int[] p11, Single[] p12, int p13, Single p14, Single[] p15, int p16) { SingleNativeMethods.Scscmv(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, p14, p15, p16); }
        public static void Powx(int p0, Single[] p1, int p2, Single p3, Single[] p4, int p5) { SingleNativeMethods.SPowx(p0, p1, p2, p3, p4, p5); }
        public static void Sin(int p0, Single[] p1, int p2, Single[] p3, int p4) { SingleNativeMethods.SSin(p0, p1, p2, p3, p4); }
        public static void Sinh(int p0, Single[] p1, int p2, Single[] p3, int p4) { SingleNativeMethods.SSinh(p0, p1, p2, p3, p4); }
        public static void Sm(IntPtr p0, Char p1, int p2, int p3, Complex<float> p4, Char p5, Char p6, Char p7, IntPtr p8, int[] p9, int[] p10, int[] p11, IntPtr p12, int p13, int p14, IntPtr p15, int p16, int p17) { SingleNativeMethods.Ccscsm(p0, p1, p2, p3, NativeComplexOfSingle.FromComplex(p4), p5, p6, p7, p8, p9, p10, p11, p12, p13, p14, p15, p16, p17); }
        public static void Sm(IntPtr p0, Char p1, int p2, int p3, Single p4, Char p5, Char p6, Char p7, Single[] p8, int[] p9, int[] p10, int[] p11, Single[] p12, int p13, int p14, Single[] p15, int p16, int p17) { SingleNativeMethods.Scscsm(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, p14, p15, p16, p17); }
        public static void Sqrt(int p0, Single[] p1, int p2, Single[] p3, int p4) { SingleNativeMethods.SSqrt(p0, p1, p2, p3, p4); }
        public static void Sv(IntPtr p0, Char p1, int p2, Complex<float> p3, Char p4, Char p5, Char p6, IntPtr p7, int[] p8, int[] p9, int[] p10, IntPtr p11, int p12, IntPtr p13, int p14) { SingleNativeMethods.Ccscsv(p0, p1, p2, NativeComplexOfSingle.FromComplex(p3), p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, p14); }
        public static void Sv(IntPtr p0, Char p1, int p2, Single p3, Char p4, Char p5, Char p6, Single[] p7, int[] p8, int[] p9, int[] p10, Single[] p11, int p12, Single[] p13, int p14) { SingleNativeMethods.Scscsv(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, p14); }
        public static void Tan(int p0, Single[] p1, int p2, Single[] p3, int p4) { SingleNativeMethods.STan(p0, p1, p2, p3, p4); }
        public static void Tanh(int p0, Single[] p1, int p2, Single[] p3, int p4) { SingleNativeMethods.STanh(p0, p1, p2, p3, p4); }
    }
}
