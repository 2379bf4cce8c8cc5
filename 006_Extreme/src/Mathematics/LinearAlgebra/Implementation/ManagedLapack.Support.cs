using System;

// The small helpers the LAPACK ports call on ManagedLapack: the error report of an invalid argument (XERBLA, which the
// ports name in several ways), the Fortran intrinsics SIGN and NINT, the one-letter codes of the option enums, a
// character replaced in an option string, and ILAENV, the block sizes and crossover points the blocked routines ask for.
namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    public sealed partial class ManagedLapack
    {
        /// <summary>
        /// XERBLA, which the ports call under several names: reports that argument <paramref name="info"/> of routine
        /// <paramref name="srname"/> had an illegal value, through the LAPACK error report.
        /// </summary>
        public static void Xerbla(string srname, int info) { ReportError(srname, info); }
        public static void XERBLA(string srname, int info) { Xerbla(srname, info); }
        public static void WH(string srname, int info) { Xerbla(srname, info); }
        public static void GG(string srname, int info) { Xerbla(srname, info); }
        public static void EG(string srname, int info) { Xerbla(srname, info); }
        public static void ReportInvalidArgument(string srname, int info) { Xerbla(srname, info); }
        public static void ReportInvalidParameter(string srname, int info) { Xerbla(srname, info); }

        /// <summary>SIGN(a, b): |a| with the sign of b.</summary>
        public static double DSIGN(double a, double b) { return Fortran.Sign(a, b); }
        public static double EG(double a, double b) { return Fortran.Sign(a, b); }
        public static double EG(int a, double b) { return Fortran.Sign(a, b); }
        public static T Sign<T>(T a, T b) { return Fortran.Sign(a, b); }
        public static T GG<T>(T a, T b) { return Fortran.Sign(a, b); }

        /// <summary>NINT(x): the nearest integer.</summary>
        public static int EG(double x) { return Fortran.Nint(x); }
        public static int GG<T>(T x) { return Fortran.Nint(x); }

        /// <summary>The option string with the character at <paramref name="index"/> replaced by <paramref name="c"/>.</summary>
        public static string EG(string s, int index, char c) { return Fortran.ReplaceChar(s, index, c); }
        public static string GG(string s, int index, char c) { return Fortran.ReplaceChar(s, index, c); }

        /// <summary>
        /// ILAENV: the tuning parameter <paramref name="ispec"/> of routine <paramref name="name"/> for the given problem
        /// dimensions (1 block size, 2 minimum block size, 3 crossover point, 4 shifts, 5 minimum column dimension,
        /// 6 SVD crossover, 7 processors, 8 multishift QR crossover, 9 size of the leaf problems of divide and conquer,
        /// 10 and 11 IEEE arithmetic, 12 to 16 the parameters of the multishift QR iteration).
        /// </summary>
        public static int ILAENV(int ispec, string name, string opts, int n1, int n2, int n3, int n4)
        {
            switch (ispec)
            {
                case 1: case 2: case 3:
                    break;
                case 4: return 6;
                case 5: return 2;
                case 6: return (int)(Math.Min(n1, n2) * 1.6f);
                case 7: return 1;
                case 8: return 50;
                case 9: return 25;
                case 10: case 11: return 1;
                case 12: case 13: case 14: case 15: case 16:
                    return Iparmq(ispec, n2, n3);
                default: return -1;
            }
            string subnam = (name ?? string.Empty).ToUpperInvariant().PadRight(6);
            char c1 = subnam[0];
            bool real = c1 == 'S' || c1 == 'D' || c1 == '?';
            bool complex = c1 == 'C' || c1 == 'Z';
            if (!(real || complex))
                return 1;
            string c2 = subnam.Substring(1, 2), c3 = subnam.Substring(3, 3), c4 = c3.Substring(1, 2);
            bool orthogonal = (real && c2 == "OR") || (complex && c2 == "UN");
            bool symmetricTrd = (real && c2 == "SY") || (complex && c2 == "HE");
            if (ispec == 1)
            {
                if (c2 == "GE")
                {
                    if (c3 == "TRF" || c3 == "TRI") return 64;
                    if (c3 == "QRF" || c3 == "RQF" || c3 == "LQF" || c3 == "QLF" || c3 == "HRD" || c3 == "BRD" || c3 == "QP3") return 32;
                }
                else if (c2 == "PO" || c2 == "SY" || c2 == "HE")
                {
                    if (c3 == "TRF" || c3 == "GST") return 64;
                    if (symmetricTrd && c3 == "TRD") return 32;
                }
                else if (orthogonal && (c3[0] == 'G' || c3[0] == 'M'))
                {
                    if (c4 == "QR" || c4 == "RQ" || c4 == "LQ" || c4 == "QL" || c4 == "HR" || c4 == "TR" || c4 == "BR") return 32;
                }
                else if (c2 == "GB" || c2 == "PB")
                {
                    if (c3 == "TRF") return (c2 == "GB" ? n4 : n2) <= 64 ? 1 : 32;
                }
                else if (c2 == "TR")
                {
                    if (c3 == "TRI" || c3 == "EVC") return 64;
                }
                else if (c2 == "LA" && c3 == "UUM") return 64;
                else if (c2 == "GG" && c3 == "HD3") return 32;
                return 1;
            }
            if (ispec == 2)
            {
                if (c2 == "GE" && (c3 == "QRF" || c3 == "RQF" || c3 == "LQF" || c3 == "QLF" || c3 == "HRD" || c3 == "BRD" || c3 == "TRI" || c3 == "QP3")) return 2;
                if ((c2 == "SY" || c2 == "HE") && c3 == "TRF") return 8;
                if (symmetricTrd && c3 == "TRD") return 2;
                if (c2 == "TR" && c3 == "TRI") return 2;
                if (orthogonal && (c3[0] == 'G' || c3[0] == 'M')) return 2;
                if (c2 == "GG" && c3 == "HD3") return 2;
                return 2;
            }
            // ispec == 3
            if (c2 == "GE" && (c3 == "QRF" || c3 == "RQF" || c3 == "LQF" || c3 == "QLF" || c3 == "HRD" || c3 == "BRD" || c3 == "QP3")) return 128;
            if (symmetricTrd && c3 == "TRD") return 32;
            if (orthogonal && c3[0] == 'G') return 128;
            if (c2 == "GG" && c3 == "HD3") return 128;
            return 0;
        }

        /// <summary>IPARMQ: the parameters of the multishift QR iteration on rows ilo..ihi.</summary>
        static int Iparmq(int ispec, int ilo, int ihi)
        {
            int nh = ihi - ilo + 1;
            int ns = 2;
            if (nh >= 30) ns = 4;
            if (nh >= 60) ns = 10;
            if (nh >= 150) ns = Math.Max(10, nh / (int)Math.Round(Math.Log(nh) / Math.Log(2.0)));
            if (nh >= 590) ns = 64;
            if (nh >= 3000) ns = 128;
            if (nh >= 6000) ns = 256;
            ns = Math.Max(2, ns - ns % 2);
            switch (ispec)
            {
                case 12: return 75;
                case 14: return 14;
                case 15: return ns;
                case 13: return nh <= 500 ? ns : 3 * ns / 2;
                default: return ns >= 14 ? 2 : 0;
            }
        }
    }
}
