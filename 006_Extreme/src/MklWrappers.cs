using System;
using Extreme.Providers.Mkl;

namespace Extreme
{
    /// <summary>
    /// The double-precision native vector math and sparse BLAS routines (JL, MKL's VML and sparse BLAS) by the names the
    /// native array functions and sparse operations call.
    /// Each forwards to the import at the same place in the table as the single-precision one it is named after.
    /// </summary>
    internal static class MklWrapper
    {
        public static void Abs(int p0, double[] p1, int p2, double[] p3, int p4) { JL.FB(p0, p1, p2, p3, p4); }
        public static void Acos(int p0, double[] p1, int p2, double[] p3, int p4) { JL.QB(p0, p1, p2, p3, p4); }
        public static void Acosh(int p0, double[] p1, int p2, double[] p3, int p4) { JL.TB(p0, p1, p2, p3, p4); }
        public static void Asin(int p0, double[] p1, int p2, double[] p3, int p4) { JL.PB(p0, p1, p2, p3, p4); }
        public static void Asinh(int p0, double[] p1, int p2, double[] p3, int p4) { JL.SB(p0, p1, p2, p3, p4); }
        public static void Atan(int p0, double[] p1, int p2, double[] p3, int p4) { JL.RB(p0, p1, p2, p3, p4); }
        public static void Atan2(int p0, double[] p1, int p2, double[] p3, int p4, double[] p5, int p6) { JL.DB(p0, p1, p2, p3, p4, p5, p6); }
        public static void Atanh(int p0, double[] p1, int p2, double[] p3, int p4) { JL.UB(p0, p1, p2, p3, p4); }
        public static void Ceiling(int p0, double[] p1, int p2, double[] p3, int p4) { JL.WB(p0, p1, p2, p3, p4); }
        public static void Cos(int p0, double[] p1, int p2, double[] p3, int p4) { JL.KB(p0, p1, p2, p3, p4); }
        public static void Cosh(int p0, double[] p1, int p2, double[] p3, int p4) { JL.NB(p0, p1, p2, p3, p4); }
        public static void Divide(int p0, double[] p1, int p2, double[] p3, int p4, double[] p5, int p6) { JL.BB(p0, p1, p2, p3, p4, p5, p6); }
        public static void Exp(int p0, double[] p1, int p2, double[] p3, int p4) { JL.GB(p0, p1, p2, p3, p4); }
        public static void Floor(int p0, double[] p1, int p2, double[] p3, int p4) { JL.VB(p0, p1, p2, p3, p4); }
        public static void Hypot(int p0, double[] p1, int p2, double[] p3, int p4, double[] p5, int p6) { JL.CB(p0, p1, p2, p3, p4, p5, p6); }
        public static void Log(int p0, double[] p1, int p2, double[] p3, int p4) { JL.HB(p0, p1, p2, p3, p4); }
        public static void Multiply(int p0, double[] p1, int p2, double[] p3, int p4, double[] p5, int p6) { JL.AB(p0, p1, p2, p3, p4, p5, p6); }
        public static void Pow(int p0, double[] p1, int p2, int p3, double[] p4, int p5) { JL.CB(p0, p1, p2, p3, p4, p5); }
        public static void Pow(int p0, double[] p1, int p2, double p3, double[] p4, int p5) { JL.Z(p0, p1, p2, p3, p4, p5); }
        public static void Sin(int p0, double[] p1, int p2, double[] p3, int p4) { JL.JB(p0, p1, p2, p3, p4); }
        public static void Sinh(int p0, double[] p1, int p2, double[] p3, int p4) { JL.MB(p0, p1, p2, p3, p4); }
        public static void Sqrt(int p0, double[] p1, int p2, double[] p3, int p4) { JL.IB(p0, p1, p2, p3, p4); }
        public static void Tan(int p0, double[] p1, int p2, double[] p3, int p4) { JL.LB(p0, p1, p2, p3, p4); }
        public static void Tanh(int p0, double[] p1, int p2, double[] p3, int p4) { JL.OB(p0, p1, p2, p3, p4); }

        // The sparse BLAS (compressed sparse columns) and the dense copies and gathers around it.
        public static void Copy(int p0, double[] p1, int p2, int p3, double[] p4, int p5, int p6) { JL.Z(p0, p1, p2, p3, p4, p5, p6); }
        public static void Copy(int p0, IntPtr p1, int p2, int p3, IntPtr p4, int p5, int p6) { JL.CB(p0, p1, p2, p3, p4, p5, p6); }
        public static void Gather(int p0, double[] p1, int p2, int p3, double[] p4, int p5, int[] p6, int p7) { JL.O(p0, p1, p2, p3, p4, p5, p6, p7); }
        public static void Gather(int p0, IntPtr p1, int p2, int p3, IntPtr p4, int p5, int[] p6, int p7) { JL.AB(p0, p1, p2, p3, p4, p5, p6, p7); }
        public static void GatherAndZero(int p0, double[] p1, int p2, int p3, double[] p4, int p5, int[] p6, int p7) { JL.Z(p0, p1, p2, p3, p4, p5, p6, p7); }
        public static void GatherAndZero(int p0, IntPtr p1, int p2, int p3, IntPtr p4, int p5, int[] p6, int p7) { JL.BB(p0, p1, p2, p3, p4, p5, p6, p7); }
        public static void MultiplyAndAddInPlace(IntPtr p0, char p1, int p2, int p3, double p4, char p5, char p6, char p7, double[] p8, int[] p9, int[] p10, int[] p11, double[] p12, int p13, double p14, double[] p15, int p16) { JL.O(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, p14, p15, p16); }
        public static void MultiplyAndAddInPlace(IntPtr p0, char p1, int p2, int p3, BlittableComplex p4, char p5, char p6, char p7, IntPtr p8, int[] p9, int[] p10, int[] p11, IntPtr p12, int p13, BlittableComplex p14, IntPtr p15, int p16) { JL.O(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, p14, p15, p16); }
        public static void MultiplyAndAddInPlace(IntPtr p0, char p1, int p2, int p3, int p4, double p5, char p6, char p7, char p8, double[] p9, int[] p10, int[] p11, int[] p12, double[] p13, int p14, int p15, double p16, double[] p17, int p18, int p19) { JL.O(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, p14, p15, p16, p17, p18, p19); }
        public static void MultiplyAndAddInPlace(IntPtr p0, char p1, int p2, int p3, int p4, BlittableComplex p5, char p6, char p7, char p8, IntPtr p9, int[] p10, int[] p11, int[] p12, IntPtr p13, int p14, int p15, BlittableComplex p16, IntPtr p17, int p18, int p19) { JL.CB(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, p14, p15, p16, p17, p18, p19); }
        public static void TriangularSolve(IntPtr p0, char p1, int p2, double p3, char p4, char p5, char p6, double[] p7, int[] p8, int[] p9, int[] p10, double[] p11, int p12, double[] p13, int p14) { JL.O(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, p14); }
        public static void TriangularSolve(IntPtr p0, char p1, int p2, BlittableComplex p3, char p4, char p5, char p6, IntPtr p7, int[] p8, int[] p9, int[] p10, IntPtr p11, int p12, IntPtr p13, int p14) { JL.O(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, p14); }
        public static void TriangularSolveInPlace(IntPtr p0, char p1, int p2, int p3, double p4, char p5, char p6, char p7, double[] p8, int[] p9, int[] p10, int[] p11, double[] p12, int p13, int p14, double[] p15, int p16, int p17) { JL.O(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, p14, p15, p16, p17); }
        public static void TriangularSolveInPlace(IntPtr p0, char p1, int p2, int p3, BlittableComplex p4, char p5, char p6, char p7, IntPtr p8, int[] p9, int[] p10, int[] p11, IntPtr p12, int p13, int p14, IntPtr p15, int p16, int p17) { JL.O(p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11, p12, p13, p14, p15, p16, p17); }
    }

    /// <summary>
    /// The double-precision native complex vector math, FFT and service routines (JL) by the names the native
    /// wrappers call; the FFT descriptor calls are MKL's DFTI through the library's native shim.
    /// </summary>
    internal static class MklFunctions
    {
        public static void Acos(int p0, IntPtr p1, int p2, IntPtr p3, int p4) { JL.HC(p0, p1, p2, p3, p4); }
        public static void Acosh(int p0, IntPtr p1, int p2, IntPtr p3, int p4) { JL.KC(p0, p1, p2, p3, p4); }
        public static void Asin(int p0, IntPtr p1, int p2, IntPtr p3, int p4) { JL.GC(p0, p1, p2, p3, p4); }
        public static void Asinh(int p0, IntPtr p1, int p2, IntPtr p3, int p4) { JL.JC(p0, p1, p2, p3, p4); }
        public static void Atan(int p0, IntPtr p1, int p2, IntPtr p3, int p4) { JL.IC(p0, p1, p2, p3, p4); }
        public static void Atanh(int p0, IntPtr p1, int p2, IntPtr p3, int p4) { JL.LC(p0, p1, p2, p3, p4); }
        public static void Cos(int p0, IntPtr p1, int p2, IntPtr p3, int p4) { JL.BC(p0, p1, p2, p3, p4); }
        public static void Cosh(int p0, IntPtr p1, int p2, IntPtr p3, int p4) { JL.EC(p0, p1, p2, p3, p4); }
        public static void Divide(int p0, IntPtr p1, int p2, IntPtr p3, int p4, IntPtr p5, int p6) { JL.DB(p0, p1, p2, p3, p4, p5, p6); }
        public static void Exp(int p0, IntPtr p1, int p2, IntPtr p3, int p4) { JL.XB(p0, p1, p2, p3, p4); }
        public static void Ln(int p0, IntPtr p1, int p2, IntPtr p3, int p4) { JL.YB(p0, p1, p2, p3, p4); }
        public static void Multiply(int p0, IntPtr p1, int p2, IntPtr p3, int p4, IntPtr p5, int p6) { JL.CB(p0, p1, p2, p3, p4, p5, p6); }
        public static void Pow(int p0, IntPtr p1, int p2, int p3, IntPtr p4, int p5) { JL.DB(p0, p1, p2, p3, p4, p5); }
        public static void Pow(int p0, IntPtr p1, int p2, BlittableComplex p3, IntPtr p4, int p5) { JL.Z(p0, p1, p2, p3, p4, p5); }
        public static void Sin(int p0, IntPtr p1, int p2, IntPtr p3, int p4) { JL.AC(p0, p1, p2, p3, p4); }
        public static void Sinh(int p0, IntPtr p1, int p2, IntPtr p3, int p4) { JL.DC(p0, p1, p2, p3, p4); }
        public static void Sqrt(int p0, IntPtr p1, int p2, IntPtr p3, int p4) { JL.ZB(p0, p1, p2, p3, p4); }
        public static void Tan(int p0, IntPtr p1, int p2, IntPtr p3, int p4) { JL.CC(p0, p1, p2, p3, p4); }
        public static void Tanh(int p0, IntPtr p1, int p2, IntPtr p3, int p4) { JL.FC(p0, p1, p2, p3, p4); }
        public static int Dfti5InitDescriptor(out IntPtr p0, bool p1, bool p2, int p3, double p4, double p5, int p6, int p7) { return JL.O(out p0, p1, p2, p3, p4, p5, p6, p7); }
        public static int Dfti5InitDescriptor(out IntPtr p0, bool p1, bool p2, int p3, int p4, double p5, double p6, int p7, int p8) { return JL.O(out p0, p1, p2, p3, p4, p5, p6, p7, p8); }
        public static long DfiExecuteD(IntPtr p0, double[] p1, int p2, int p3, IntPtr p4, int p5, int p6) { return JL.O(p0, p1, p2, p3, p4, p5, p6); }
        public static long DfiExecuteD(IntPtr p0, IntPtr p1, int p2, int p3, IntPtr p4, int p5, int p6) { return JL.O(p0, p1, p2, p3, p4, p5, p6); }
        public static long DfiExecuteD(IntPtr p0, IntPtr p1, int p2, int p3) { return JL.O(p0, p1, p2, p3); }
        public static long DfiExecuteBackwardD(IntPtr p0, IntPtr p1, int p2, int p3, double[] p4, int p5, int p6) { return JL.Z(p0, p1, p2, p3, p4, p5, p6); }
        public static long DfiExecuteBackwardD(IntPtr p0, IntPtr p1, int p2, int p3, IntPtr p4, int p5, int p6) { return JL.Z(p0, p1, p2, p3, p4, p5, p6); }
        public static long DfiExecuteBackwardD(IntPtr p0, IntPtr p1, int p2, int p3) { return JL.Z(p0, p1, p2, p3); }
        public static long DfiExecute2DD(IntPtr p0, double[] p1, int p2, int p3, IntPtr p4, int p5, int p6) { return JL.AB(p0, p1, p2, p3, p4, p5, p6); }
        public static long DfiExecute2DD(IntPtr p0, IntPtr p1, int p2, int p3, IntPtr p4, int p5, int p6) { return JL.AB(p0, p1, p2, p3, p4, p5, p6); }
        public static long DfiExecute2DD(IntPtr p0, IntPtr p1, int p2, int p3) { return JL.AB(p0, p1, p2, p3); }
        public static long DfiExecuteBackward2DD(IntPtr p0, IntPtr p1, int p2, int p3, double[] p4, int p5, int p6) { return JL.BB(p0, p1, p2, p3, p4, p5, p6); }
        public static long DfiExecuteBackward2DD(IntPtr p0, IntPtr p1, int p2, int p3, IntPtr p4, int p5, int p6) { return JL.BB(p0, p1, p2, p3, p4, p5, p6); }
        public static long DfiExecuteBackward2DD(IntPtr p0, IntPtr p1, int p2, int p3) { return JL.BB(p0, p1, p2, p3); }
        public static void DfiFreeDescriptor(IntPtr p0) { JL.BB(p0); }
        public static void GetVersion(out int p0, out int p1, out int p2) { JL.O(out p0, out p1, out p2); }
        public static int GetMaxThreads(MklDomain p0) { return JL.O(p0); }
        public static void SetMaxThreads(MklDomain p0, int p1) { JL.O(p0, p1); }

        /// <summary>MKL's conditional numerical reproducibility (CBWR) setting.</summary>
        public static int ConditionalNumericalReproducibility
        {
            get { return JL.O(); }
            set { JL.EB(value); }
        }
    }

    /// <summary>The native library's version and thread settings, as the native providers report and change them.</summary>
    internal static class MklRuntime
    {
        public static string GetMklVersionStringManaged()
        {
            MklFunctions.GetVersion(out int major, out int minor, out int update);
            return string.Format("Intel® Math Kernel Library v{0}.{1} update {2}", major, minor, update);
        }

        public static int GetMaxDegreeOfParallelism(MklDomain domain) { return MklFunctions.GetMaxThreads(domain); }

        public static void SetMaxDegreeOfParallelism(MklDomain domain, int value) { MklFunctions.SetMaxThreads(domain, value); }
    }
}
