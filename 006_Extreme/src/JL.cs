/*
 * Declares the managed side of a native numeric library. Every member of the class is an extern
 * entry point bound by platform invoke to one DLL. The entries cover dense BLAS levels one to
 * three, matrix norms and copies, library settings, one- and two-dimensional FFT handles and
 * transforms, LAPACK-named factorizations, solves, condition estimates, eigenvalue and singular
 * value routines, sparse kernels and element-wise vector math. Real routines take managed double[]
 * arrays, which the runtime pins only for the length of a call, while complex routines take IntPtr
 * addresses whose memory the caller must keep fixed. A few short names are reused across dozens of
 * overloads, so the compiler picks the native export from the argument types alone, and several
 * pairs share one exact signature and differ only in name. FFT work runs in a fixed order: create
 * a handle, run transforms with it, then release it.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;
using Extreme.Providers.Mkl;

namespace Extreme
{
    /// <summary>
    /// Has no instance members and no state beyond the library name. With no access modifier it is
    /// internal, so only code in its own assembly can reach these entry points. Each extern is
    /// resolved lazily: the DLL loads on the first call to any member, and a member whose export
    /// string the DLL lacks fails with EntryPointNotFoundException only when that member is called.
    /// ExactSpelling stops the runtime from trying suffixed variants of each export name, and Cdecl
    /// makes the caller pop the arguments, which must match how the native exports were built.
    /// </summary>
    class JL
    {
        /// <summary>
        /// Library file name shared by every DllImport in the class; as a const it is compiled into
        /// each attribute. On first use the runtime searches its usual probing locations for this
        /// file and throws DllNotFoundException if the file, or a native dependency it needs,
        /// cannot be loaded. Changing it redirects every entry at once, so the replacement file
        /// must export every xo-prefixed name used here.
        /// </summary>
        public const string os = "Extreme.Numerics.Native.Mkl.dll";

        #region DOUBLE REAL

        #region LEVEL 1 BLAS

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDSCAL", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]int p0,
            [In]double p1,
            [In][Out]double[] p2,
            [In]int p3,
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDAXPY", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]int p0,
            [In]double p1,
            [In]double[] p2,
            [In]int p3,
            [In]int p4,
            [In][Out]double[] p5,
            [In]int p6,
            [In]int p7);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDDOT", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern double O(
            [In]int p0,
            [In]double[] p1,
            [In]int p2,
            [In]int p3,
            [In]double[] p4,
            [In]int p5,
            [In]int p6);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDSWAP", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void fon(
            [In]int p0,
            [In][Out]double[] p1,
            [In]int p2,
            [In]int p3,
            [In][Out]double[] p4,
            [In]int p5,
            [In]int p6);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDCOPY", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
            [In]int p0,
            [In]double[] p1,
            [In]int p2,
            [In]int p3,
            [In][Out]double[] p4,
            [In]int p5,
            [In]int p6);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDNRM2", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern double O(
            [In]int p0,
            [In]double[] p1,
            [In]int p2,
            [In]int p3);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDASUM", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern double Z(
            [In]int p0,
            [In]double[] p1,
            [In]int p2,
            [In]int p3);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoIDAMAX", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int foo(
            [In]int p0,
            [In]double[] p1,
            [In]int p2,
            [In]int p3);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDROTG", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In][Out]ref double p0,
            [In][Out]ref double p1,
            [In][Out]ref double p2,
            [In][Out]ref double p3);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDROT", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void AB(
            [In]int p0,
            [In][Out]double[] p1,
            [In]int p2,
            [In]int p3,
            [In][Out]double[] p4,
            [In]int p5,
            [In]int p6,
            [In]double p7,
            [In]double p8);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDROTMG", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In][Out]ref double p0,
            [In][Out]ref double p1,
            [In][Out]ref double p2,
            [In]double p3,
            [In]double[] p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDROTM", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]int p0,
            [In][Out]double[] p1,
            [In]int p2,
            [In]int p3,
            [In][Out]double[] p4,
            [In]int p5,
            [In]int p6,
            [In]double[] p7);

        #endregion

        #region LEVEL 2 BLAS

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDGEMV", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]char p0,
            [In]int p1,
            [In]int p2,
            [In]double p3,
            [In]double[] p4,
            [In]int p5,
            [In]int p6,
            [In]double[] p7,
            [In]int p8,
            [In]int p9,
            [In]double p10,
            [In][Out]double[] p11,
            [In]int p12,
            [In]int p13);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDTRMV", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]char p0,
            [In]char p1,
            [In]char p2,
            [In]int p3,
            [In]double[] p4,
            [In]int p5,
            [In]int p6,
            [In][Out]double[] p7,
            [In]int p8,
            [In]int p9);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDTRSV", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
            [In]char p0,
            [In]char p1,
            [In]char p2,
            [In]int p3,
            [In]double[] p4,
            [In]int p5,
            [In]int p6,
            [In][Out]double[] p7,
            [In]int p8,
            [In]int p9);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDSYMV", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]char p0,
            [In]int p1,
            [In]double p2,
            [In]double[] p3,
            [In]int p4,
            [In]int p5,
            [In]double[] p6,
            [In]int p7,
            [In]int p8,
            [In]double p9,
            [In][Out]double[] p10,
            [In]int p11,
            [In]int p12);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDGER", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]int p0,
            [In]int p1,
            [In]double p2,
            [In]double[] p3,
            [In]int p4,
            [In]int p5,
            [In]double[] p6,
            [In]int p7,
            [In]int p8,
            [In][Out]double[] p9,
            [In]int p10,
            [In]int p11);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDSYR", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]char p0,
            [In]int p1,
            [In]double p2,
            [In]double[] p3,
            [In]int p4,
            [In]int p5,
            [In][Out]double[] p6,
            [In]int p7,
            [In]int p8);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDSYR2", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]char p0,
            [In]int p1,
            [In]double p2,
            [In]double[] p3,
            [In]int p4,
            [In]int p5,
            [In]double[] p6,
            [In]int p7,
            [In]int p8,
            [In][Out]double[] p9,
            [In]int p10,
            [In]int p11);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDGBMV", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
            [In]char p0,
            [In]int p1,
            [In]int p2,
            [In]int p3,
            [In]int p4,
            [In]double p5,
            [In]double[] p6,
            [In]int p7,
            [In]int p8,
            [In]double[] p9,
            [In]int p10,
            [In]int p11,
            [In]double p12,
            [In][Out]double[] p13,
            [In]int p14,
            [In]int p15);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDTBMV", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]char p0,
            [In]char p1,
            [In]char p2,
            [In]int p3,
            [In]int p4,
            [In]double[] p5,
            [In]int p6,
            [In]int p7,
            [In][Out]double[] p8,
            [In]int p9,
            [In]int p10);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDTBSV", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
            [In]char p0,
            [In]char p1,
            [In]char p2,
            [In]int p3,
            [In]int p4,
            [In]double[] p5,
            [In]int p6,
            [In]int p7,
            [In][Out]double[] p8,
            [In]int p9,
            [In]int p10);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDSBMV", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void AB(
            [In]char p0,
            [In]int p1,
            [In]int p2,
            [In]double p3,
            [In]double[] p4,
            [In]int p5,
            [In]int p6,
            [In]double[] p7,
            [In]int p8,
            [In]int p9,
            [In]double p10,
            [In][Out]double[] p11,
            [In]int p12,
            [In]int p13);

        #endregion

        #region LEVEL 3 BLAS

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDGEMM", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
            [In]char p0,
            [In]char p1,
            [In]int p2,
            [In]int p3,
            [In]int p4,
            [In]double p5,
            [In]double[] p6,
            [In]int p7,
            [In]int p8,
            [In]double[] p9,
            [In]int p10,
            [In]int p11,
            [In]double p12,
            [In][Out]double[] p13,
            [In]int p14,
            [In]int p15);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDSYMM", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]char p0,
            [In]char p1,
            [In]int p2,
            [In]int p3,
            [In]double p4,
            [In]double[] p5,
            [In]int p6,
            [In]int p7,
            [In]double[] p8,
            [In]int p9,
            [In]int p10,
            [In]double p11,
            [In][Out]double[] p12,
            [In]int p13,
            [In]int p14);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDTRMM", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]char p0,
            [In]char p1,
            [In]char p2,
            [In]char p3,
            [In]int p4,
            [In]int p5,
            [In]double p6,
            [In]double[] p7,
            [In]int p8,
            [In]int p9,
            [In][Out]double[] p10,
            [In]int p11,
            [In]int p12);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDTRSM", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
            [In]char p0,
            [In]char p1,
            [In]char p2,
            [In]char p3,
            [In]int p4,
            [In]int p5,
            [In]double p6,
            [In]double[] p7,
            [In]int p8,
            [In]int p9,
            [In][Out]double[] p10,
            [In]int p11,
            [In]int p12);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDSYRK", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
            [In]char p0,
            [In]char p1,
            [In]int p2,
            [In]int p3,
            [In]double p4,
            [In]double[] p5,
            [In]int p6,
            [In]int p7,
            [In]double p8,
            [In][Out]double[] p9,
            [In]int p10,
            [In]int p11);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDSYR2K", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
            [In]char p0,
            [In]char p1,
            [In]int p2,
            [In]int p3,
            [In]double p4,
            [In]double[] p5,
            [In]int p6,
            [In]int p7,
            [In]double[] p8,
            [In]int p9,
            [In]int p10,
            [In]double p11,
            [In][Out]double[] p12,
            [In]int p13,
            [In]int p14);
        #endregion

        #endregion

        #region DOUBLE COMPLEX

        #region LEVEL 1 BLAS

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZDSCAL", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]int p0,
            [In]double p1,
            [In]IntPtr p2,
            [In]int p3,
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZSCAL", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]int p0,
            [In]BlittableComplex p1,
            [In]IntPtr p2,
            [In]int p3,
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZAXPY", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]int p0,
            [In]BlittableComplex p1,
            [In]IntPtr p2,
            [In]int p3,
            [In]int p4,
            [In]IntPtr p5,
            [In]int p6,
            [In]int p7);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZDOTC", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern BlittableComplex O(
            [In]int p0,
            [In]IntPtr p1,
            [In]int p2,
            [In]int p3,
            [In]IntPtr p4,
            [In]int p5,
            [In]int p6);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZDOTU", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern BlittableComplex Z(
            [In]int p0,
            [In]IntPtr p1,
            [In]int p2,
            [In]int p3,
            [In]IntPtr p4,
            [In]int p5,
            [In]int p6);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZSWAP", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void BB(
            [In]int p0,
            [In]IntPtr p1,
            [In]int p2,
            [In]int p3,
            [In]IntPtr p4,
            [In]int p5,
            [In]int p6);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZCOPY", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void CB(
            [In]int p0,
            [In]IntPtr p1,
            [In]int p2,
            [In]int p3,
            [In]IntPtr p4,
            [In]int p5,
            [In]int p6);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDZNRM2", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern double O(
            [In]int p0,
            [In]IntPtr p1,
            [In]int p2,
            [In]int p3);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDZASUM", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern double Z(
            [In]int p0,
            [In]IntPtr p1,
            [In]int p2,
            [In]int p3);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoIZAMAX", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int fop(
            [In]int p0,
            [In]IntPtr p1,
            [In]int p2,
            [In]int p3);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZDROT", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void DB(
            [In]int p0,
            [In]IntPtr p1,
            [In]int p2,
            [In]int p3,
            [In]IntPtr p4,
            [In]int p5,
            [In]int p6,
            [In]double p7,
            [In]double p8);

        #endregion

        #region LEVEL 2 BLAS

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZGEMV", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]char p0,
            [In]int p1,
            [In]int p2,
            [In]BlittableComplex p3,
            [In]IntPtr p4,
            [In]int p5,
            [In]int p6,
            [In]IntPtr p7,
            [In]int p8,
            [In]int p9,
            [In]BlittableComplex p10,
            [In]IntPtr p11,
            [In]int p12,
            [In]int p13);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZHEMV", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]char p0,
            [In]int p1,
            [In]BlittableComplex p2,
            [In]IntPtr p3,
            [In]int p4,
            [In]int p5,
            [In]IntPtr p6,
            [In]int p7,
            [In]int p8,
            [In]BlittableComplex p9,
            [In]IntPtr p10,
            [In]int p11,
            [In]int p12);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZTRMV", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void AB(
            [In]char p0,
            [In]char p1,
            [In]char p2,
            [In]int p3,
            [In]IntPtr p4,
            [In]int p5,
            [In]int p6,
            [In]IntPtr p7,
            [In]int p8,
            [In]int p9);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZTRSV", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void BB(
            [In]char p0,
            [In]char p1,
            [In]char p2,
            [In]int p3,
            [In]IntPtr p4,
            [In]int p5,
            [In]int p6,
            [In]IntPtr p7,
            [In]int p8,
            [In]int p9);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZGERU", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]int p0,
            [In]int p1,
            [In]BlittableComplex p2,
            [In]IntPtr p3,
            [In]int p4,
            [In]int p5,
            [In]IntPtr p6,
            [In]int p7,
            [In]int p8,
            [In]IntPtr p9,
            [In]int p10,
            [In]int p11);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZGERC", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
            [In]int p0,
            [In]int p1,
            [In]BlittableComplex p2,
            [In]IntPtr p3,
            [In]int p4,
            [In]int p5,
            [In]IntPtr p6,
            [In]int p7,
            [In]int p8,
            [In]IntPtr p9,
            [In]int p10,
            [In]int p11);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZHER", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
            [In]char p0,
            [In]int p1,
            [In]double p2,
            [In]IntPtr p3,
            [In]int p4,
            [In]int p5,
            [In]IntPtr p6,
            [In]int p7,
            [In]int p8);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZHER2", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]char p0,
            [In]int p1,
            [In]BlittableComplex p2,
            [In]IntPtr p3,
            [In]int p4,
            [In]int p5,
            [In]IntPtr p6,
            [In]int p7,
            [In]int p8,
            [In]IntPtr p9,
            [In]int p10,
            [In]int p11);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZTBMV", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void AB(
            [In]char p0,
            [In]char p1,
            [In]char p2,
            [In]int p3,
            [In]int p4,
            [In]IntPtr p5,
            [In]int p6,
            [In]int p7,
            [In]IntPtr p8,
            [In]int p9,
            [In]int p10);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZTBSV", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void BB(
            [In]char p0,
            [In]char p1,
            [In]char p2,
            [In]int p3,
            [In]int p4,
            [In]IntPtr p5,
            [In]int p6,
            [In]int p7,
            [In]IntPtr p8,
            [In]int p9,
            [In]int p10);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZGBMV", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
            [In]char p0,
            [In]int p1,
            [In]int p2,
            [In]int p3,
            [In]int p4,
            [In]BlittableComplex p5,
            [In]IntPtr p6,
            [In]int p7,
            [In]int p8,
            [In]IntPtr p9,
            [In]int p10,
            [In]int p11,
            [In]BlittableComplex p12,
            [In]IntPtr p13,
            [In]int p14,
            [In]int p15);

        #endregion

        #region LEVEL 3 BLAS

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZGEMM", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]char p0,
            [In]char p1,
            [In]int p2,
            [In]int p3,
            [In]int p4,
            [In]BlittableComplex p5,
            [In]IntPtr p6,
            [In]int p7,
            [In]int p8,
            [In]IntPtr p9,
            [In]int p10,
            [In]int p11,
            [In]BlittableComplex p12,
            [In]IntPtr p13,
            [In]int p14,
            [In]int p15);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZSYMM", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]char p0,
            [In]char p1,
            [In]int p2,
            [In]int p3,
            [In]BlittableComplex p4,
            [In]IntPtr p5,
            [In]int p6,
            [In]int p7,
            [In]IntPtr p8,
            [In]int p9,
            [In]int p10,
            [In]BlittableComplex p11,
            [In]IntPtr p12,
            [In]int p13,
            [In]int p14);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZHEMM", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
            [In]char p0,
            [In]char p1,
            [In]int p2,
            [In]int p3,
            [In]BlittableComplex p4,
            [In]IntPtr p5,
            [In]int p6,
            [In]int p7,
            [In]IntPtr p8,
            [In]int p9,
            [In]int p10,
            [In]BlittableComplex p11,
            [In]IntPtr p12,
            [In]int p13,
            [In]int p14);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZTRMM", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]char p0,
            [In]char p1,
            [In]char p2,
            [In]char p3,
            [In]int p4,
            [In]int p5,
            [In]BlittableComplex p6,
            [In]IntPtr p7,
            [In]int p8,
            [In]int p9,
            [In]IntPtr p10,
            [In]int p11,
            [In]int p12);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZTRSM", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
            [In]char p0,
            [In]char p1,
            [In]char p2,
            [In]char p3,
            [In]int p4,
            [In]int p5,
            [In]BlittableComplex p6,
            [In]IntPtr p7,
            [In]int p8,
            [In]int p9,
            [In]IntPtr p10,
            [In]int p11,
            [In]int p12);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZSYRK", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void AB(
            [In]char p0,
            [In]char p1,
            [In]int p2,
            [In]int p3,
            [In]BlittableComplex p4,
            [In]IntPtr p5,
            [In]int p6,
            [In]int p7,
            [In]BlittableComplex p8,
            [In]IntPtr p9,
            [In]int p10,
            [In]int p11);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZSYR2K", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void AB(
            [In]char p0,
            [In]char p1,
            [In]int p2,
            [In]int p3,
            [In]BlittableComplex p4,
            [In]IntPtr p5,
            [In]int p6,
            [In]int p7,
            [In]IntPtr p8,
            [In]int p9,
            [In]int p10,
            [In]BlittableComplex p11,
            [In]IntPtr p12,
            [In]int p13,
            [In]int p14);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZHERK", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void BB(
            [In]char p0,
            [In]char p1,
            [In]int p2,
            [In]int p3,
            [In]double p4,
            [In]IntPtr p5,
            [In]int p6,
            [In]int p7,
            [In]double p8,
            [In]IntPtr p9,
            [In]int p10,
            [In]int p11);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZHER2K", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]char p0,
            [In]char p1,
            [In]int p2,
            [In]int p3,
            [In]BlittableComplex p4,
            [In]IntPtr p5,
            [In]int p6,
            [In]int p7,
            [In]IntPtr p8,
            [In]int p9,
            [In]int p10,
            [In]double p11,
            [In]IntPtr p12,
            [In]int p13,
            [In]int p14);
        #endregion

        #endregion

        #region DOUBLE MISC
        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDLANGE", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern double O(
            [In]char p0,
            [In]int p1,
            [In]int p2,
            [In]double[] p3,
            [In]int p4,
            [In]int p5);


        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDLANTR", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern double AB(
            [In]char p0,
            [In]char p1,
            [In]int p2,
            [In]int p3,
            [In]int p4,
            [In]double[] p5,
            [In]int p6,
            [In]int p7);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDLANSY", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern double BB(
            [In]char p0,
            [In]char p1,
            [In]int p2,
            [In]double[] p3,
            [In]int p4,
            [In]int p5);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDLACPY", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void CB(
            [In]char p0,
            [In]int p1,
            [In]int p2,
            [In]double[] p3,
            [In]int p4,
            [In]int p5,
            [In][Out]double[] p6,
            [In]int p7,
            [In]int p8);
        #endregion

        #region COMPLEX MISC
        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZLANGE", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern double O(
            [In]char p0,
            [In]int p1,
            [In]int p2,
            [In]IntPtr p3,
            [In]int p4,
            [In]int p5);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZLANTR", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern double AB(
            [In]char p0,
            [In]char p1,
            [In]int p2,
            [In]int p3,
            [In]int p4,
            [In]IntPtr p5,
            [In]int p6,
            [In]int p7);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZLANSY", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern double BB(
            [In]char p0,
            [In]char p1,
            [In]int p2,
            [In]IntPtr p3,
            [In]int p4,
            [In]int p5);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZLANHE", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern double CB(
            [In]char p0,
            [In]char p1,
            [In]int p2,
            [In]IntPtr p3,
            [In]int p4,
            [In]int p5);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZLACPY", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void DB(
            [In]char p0,
            [In]int p1,
            [In]int p2,
            [In]IntPtr p3,
            [In]int p4,
            [In]int p5,
            [In]IntPtr p6,
            [In]int p7,
            [In]int p8);
        #endregion

        #region INFO
        /// <summary>
        /// Returns three integers through out parameters. The marshaler passes the addresses of
        /// three locals and copies back what the native side wrote, with no input values sent. It
        /// is the only overload of O made of three out ints, so no other O call can bind to it by
        /// accident.
        /// </summary>
        [DllImport(os, EntryPoint = "xoVersion", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(out int p0, out int p1, out int p2);

        /// <summary>
        /// Parameterless getter that returns an int straight from the native export, so a call to O
        /// with empty parentheses always binds here. Its export name pairs it with the setter EB
        /// declared next. Neither value is cached in this class, so every call goes to the native
        /// side.
        /// </summary>
        [DllImport(os, EntryPoint = "xoGetCbwr", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int O();

        /// <summary>
        /// Passes one int by value and returns nothing, so there is no status to check here;
        /// reading the value back through the parameterless O() is the only way to observe it from
        /// this class. EB is also the name of a complex LAPACK-named entry further down, but that
        /// overload's parameter list is entirely different, so the two cannot be confused at a call
        /// site.
        /// </summary>
        [DllImport(os, EntryPoint = "xoSetCbwr", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void EB(int p0);

        /// <summary>
        /// Returns an int for one MklDomain value. The enum is marshaled as its underlying integer,
        /// so the numeric values of MklDomain members must match what the native export expects.
        /// Renumbering or reordering that enum changes which domain the native side is asked about,
        /// with no compile error.
        /// </summary>
        [DllImport(os, EntryPoint = "xoGetMaxThreads", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int O(MklDomain p0);

        /// <summary>
        /// Setter counterpart of the getter above: the same MklDomain followed by an int, both
        /// passed by value. The two overloads differ only by that trailing int, so a call that
        /// drops it compiles as the getter and its int result can be silently discarded.
        /// </summary>
        [DllImport(os, EntryPoint = "xoSetMaxThreads", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(MklDomain p0, int p1);
        #endregion

        #region FFT
        /// <summary>
        /// Frees a native FFT handle obtained from either get-handle overload below. The IntPtr is
        /// passed by value, so the caller's copy keeps its old value after the call and must not be
        /// handed to a transform again. Call it once for each handle, after the last transform that
        /// uses it. This is the only BB overload with a single IntPtr parameter.
        /// </summary>
        [DllImport(os, EntryPoint = "xoFftReleaseHandle", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void BB(
            [In]IntPtr p0);

        #region 1D
        /// <summary>
        /// Creates a one-dimensional FFT handle, writes it to p0 and returns an int status; every
        /// 1D transform below takes this handle as its first argument. By default the two bools
        /// marshal as 4-byte Win32 BOOL values, and the two doubles and two ints go by value. The
        /// transforms take no doubles, so these two values reach the native side only here. Check
        /// the returned int before using p0, which holds whatever the native side wrote.
        /// </summary>
        [DllImport(os, EntryPoint = "xoFftGetHandle", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int O(
            [Out]out IntPtr p0,
            [In]bool p1,
            [In]bool p2,
            [In]int p3,
            [In]double p4,
            [In]double p5,
            [In]int p6,
            [In]int p7);

        /// <summary>
        /// Forward 1D transform from the managed double[] p1 to complex output at address p4, using
        /// handle p0. p1 is pinned only for the call, but p4 must already point at fixed memory
        /// large enough for the result. Each buffer is followed by two ints passed through
        /// unchanged. The status is a 64-bit long, not the int returned by handle creation. If p1
        /// is given as an IntPtr instead, the call binds to the complex-to-complex overload.
        /// </summary>
        [DllImport(os, EntryPoint = "xoFftForwardTransformRealToComplex", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern long O(
    [In]IntPtr p0,
    [In]double[] p1,
    [In]int p2,
    [In]int p3,
    [In]IntPtr p4,
    [In]int p5,
    [In]int p6);

        /// <summary>
        /// Complex-to-complex forward 1D transform between two caller-owned buffers. Both are raw
        /// addresses, so the marshaler pins neither and the caller must keep both fixed until the
        /// call returns. It differs from the real-input overload above only in the type of p1.
        /// </summary>
        [DllImport(os, EntryPoint = "xoFftForwardTransformComplexToComplex", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern long O(
            [In]IntPtr p0,
            [In]IntPtr p1,
            [In]int p2,
            [In]int p3,
            [In]IntPtr p4,
            [In]int p5,
            [In]int p6);

        /// <summary>
        /// In-place forward 1D transform: one buffer address p1 with its two ints, so the output
        /// overwrites the input. Its four-argument shape keeps it apart from the out-of-place
        /// overloads. The returned long is the only status; nothing here throws when the native
        /// work fails.
        /// </summary>
        [DllImport(os, EntryPoint = "xoFftForwardTransformInPlace", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern long O(
            [In]IntPtr p0,
            [In]IntPtr p1,
            [In]int p2,
            [In]int p3);

        /// <summary>
        /// Backward 1D transform from complex data at p1 into the managed double[] p4, which is
        /// pinned for the call and overwritten with the output. The name Z is shared with the two
        /// backward overloads after it and with many BLAS and LAPACK entries; the leading IntPtr
        /// and the trailing double[] select this one.
        /// </summary>
        [DllImport(os, EntryPoint = "xoFftBackwardTransformComplexToReal", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern long Z(
            [In]IntPtr p0,
            [In]IntPtr p1,
            [In]int p2,
            [In]int p3,
            [In][Out]double[] p4,
            [In]int p5,
            [In]int p6);

        /// <summary>
        /// Backward complex-to-complex 1D transform between two caller-fixed buffers. Its parameter
        /// list is exactly that of the forward complex-to-complex overload of O, so forward and
        /// backward are told apart only by the name O or Z.
        /// </summary>
        [DllImport(os, EntryPoint = "xoFftBackwardTransformComplexToComplex", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern long Z(
            [In]IntPtr p0,
            [In]IntPtr p1,
            [In]int p2,
            [In]int p3,
            [In]IntPtr p4,
            [In]int p5,
            [In]int p6);

        /// <summary>
        /// In-place backward 1D transform on the buffer at p1. It has the same four-parameter shape
        /// as the forward in-place O, so only the name Z selects the backward direction.
        /// </summary>
        [DllImport(os, EntryPoint = "xoFftBackwardTransformInPlace", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern long Z(
            [In]IntPtr p0,
            [In]IntPtr p1,
            [In]int p2,
            [In]int p3);
        #endregion

        #region 2D
        /// <summary>
        /// Creates a two-dimensional FFT handle. Compared with the 1D creator it takes one more int
        /// before the two doubles, and that extra argument is what routes a call here. The 2D
        /// transforms are the AB and BB overloads below. The 1D transforms accept an IntPtr handle
        /// of the same type, so the compiler cannot stop a handle made here from reaching them. The
        /// handle is freed through the same one-argument BB release entry.
        /// </summary>
        [DllImport(os, EntryPoint = "xoFftGetHandle2D", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int O(
                                  [Out]out IntPtr p0,
                                  [In]bool p1,
                                  [In]bool p2,
                                  [In]int p3,
                                  [In]int p4,
                                  [In]double p5,
                                  [In]double p6,
                                  [In]int p7,
                                  [In]int p8);

        /// <summary>
        /// Forward 2D transform from the pinned double[] p1 into complex output at p4, using a 2D
        /// handle. The double[] in second position separates it from the complex-to-complex AB
        /// overload that follows.
        /// </summary>
        [DllImport(os, EntryPoint = "xoFftForwardTransformRealToComplex2D", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern long AB(
            [In]IntPtr p0,
            [In]double[] p1,
            [In]int p2,
            [In]int p3,
            [In]IntPtr p4,
            [In]int p5,
            [In]int p6);

        /// <summary>
        /// Forward 2D complex-to-complex transform between two caller-fixed buffers. It has the
        /// same parameter shape as the backward 2D BB overload and the 1D O and Z overloads, so the
        /// name alone decides both dimension and direction.
        /// </summary>
        [DllImport(os, EntryPoint = "xoFftForwardTransformComplexToComplex2D", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern long AB(
            [In]IntPtr p0,
            [In]IntPtr p1,
            [In]int p2,
            [In]int p3,
            [In]IntPtr p4,
            [In]int p5,
            [In]int p6);

        /// <summary>
        /// In-place forward 2D transform on one buffer. The four-argument shape matches the 1D
        /// in-place overloads, so pairing a handle with the wrong name still compiles.
        /// </summary>
        [DllImport(os, EntryPoint = "xoFftForwardTransformInPlace2D", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern long AB(
            [In]IntPtr p0,
            [In]IntPtr p1,
            [In]int p2,
            [In]int p3);

        /// <summary>
        /// Backward 2D transform from complex data at p1 into the pinned double[] p4, which is
        /// overwritten. It mirrors the forward real-to-complex AB overload with the input and
        /// output types swapped.
        /// </summary>
        [DllImport(os, EntryPoint = "xoFftBackwardTransformComplexToReal2D", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern long BB(
            [In]IntPtr p0,
            [In]IntPtr p1,
            [In]int p2,
            [In]int p3,
            [In][Out]double[] p4,
            [In]int p5,
            [In]int p6);

        /// <summary>
        /// Backward 2D complex-to-complex transform; the IntPtr in place of a double[] for p4
        /// selects it over the complex-to-real BB overload.
        /// </summary>
        [DllImport(os, EntryPoint = "xoFftBackwardTransformComplexToComplex2D", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern long BB(
            [In]IntPtr p0,
            [In]IntPtr p1,
            [In]int p2,
            [In]int p3,
            [In]IntPtr p4,
            [In]int p5,
            [In]int p6);

        /// <summary>
        /// In-place backward 2D transform. This four-argument BB is distinct from the one-argument
        /// release BB, so the two cannot bind to each other's calls.
        /// </summary>
        [DllImport(os, EntryPoint = "xoFftBackwardTransformInPlace2D", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern long BB(
            [In]IntPtr p0,
            [In]IntPtr p1,
            [In]int p2,
            [In]int p3);
        #endregion

        #endregion

        #region LAPACK Double Real
        /// <summary>
        /// The export mirrors LAPACK's DGETRF, which replaces a general matrix with its LU factors
        /// and fills a pivot array. Here the matrix is the pinned double[] p2 followed by two ints,
        /// the pivots go into int[] p5 followed by one int, and the status comes back in p7. Both
        /// arrays are overwritten, so any norm needed later by the condition estimate must be
        /// computed before this call. The runtime does not check that the ints keep the native side
        /// inside the arrays' bounds.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDGETRF", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
                                    [In]int p0,
                                    [In]int p1,
                                    [In][Out]double[] p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [In][Out]int[] p5,
                                    [In]int p6,
                                    [Out]out int p7);

        /// <summary>
        /// Mirrors LAPACK's DGEQRF: p2 is overwritten with R and the Householder vectors, and the
        /// scalar factors go into double[] p5. The signature differs from the LU overload above
        /// only in p5 being double[] rather than int[], so passing the wrong array type silently
        /// runs the other factorization. The RQ, QL and LQ entries below use this exact shape under
        /// the names Z, AB and BB.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDGEQRF", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
                                    [In]int p0,
                                    [In]int p1,
                                    [In][Out]double[] p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [In][Out]double[] p5,
                                    [In]int p6,
                                    [Out]out int p7);

        /// <summary>
        /// Mirrors LAPACK's DGEQP3, QR with column pivoting. The int[] p5 is marked In and Out: in
        /// that routine, a nonzero entry on input fixes its column to the front, so the array must
        /// be filled before the call, with all zeros letting every column pivot freely. The scalar
        /// factors land in p7 and the status in p9.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDGEQP3", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
                                    [In]int p0,
                                    [In]int p1,
                                    [In][Out]double[] p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [In][Out]int[] p5,
                                    [In]int p6,
                                    [In][Out]double[] p7,
                                    [In]int p8,
                                    [Out]out int p9);

        /// <summary>
        /// Mirrors LAPACK's DORMQR: multiplies p10 by the orthogonal factor that the QR overload of
        /// O left in its matrix and scalar-factor arrays, passed here as p5 and p8. The two leading
        /// chars choose side and transpose. p5 and p8 are only read; p10 is overwritten with the
        /// product. The RQ, QL and LQ multiply entries have this exact signature under Z, AB and
        /// BB, so factors from another decomposition would also compile here.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDORMQR", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
                                    [In]char p0,
                                    [In]char p1,
                                    [In]int p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [In]double[] p5,
                                    [In]int p6,
                                    [In]int p7,
                                    [In]double[] p8,
                                    [In]int p9,
                                    [In][Out]double[] p10,
                                    [In]int p11,
                                    [In]int p12,
                                    [Out]out int p13);

        /// <summary>
        /// RQ counterpart of the QR factorization, with the same argument shape under the name Z;
        /// its outputs p2 and p5 are the inputs p5 and p8 of the Z multiply entry declared next.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDGERQF", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
                                    [In]int p0,
                                    [In]int p1,
                                    [In][Out]double[] p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [In][Out]double[] p5,
                                    [In]int p6,
                                    [Out]out int p7);

        /// <summary>
        /// Applies the RQ factor produced by the Z factorization just above to p10. Its parameter
        /// list is the same as the QR multiply O, so the name Z is all that selects the RQ
        /// convention.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDORMRQ", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
                                    [In]char p0,
                                    [In]char p1,
                                    [In]int p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [In]double[] p5,
                                    [In]int p6,
                                    [In]int p7,
                                    [In]double[] p8,
                                    [In]int p9,
                                    [In][Out]double[] p10,
                                    [In]int p11,
                                    [In]int p12,
                                    [Out]out int p13);

        /// <summary>
        /// QL factorization under the name AB, again with the QR overload's signature; its results
        /// pair with the AB multiply entry below.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDGEQLF", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void AB(
                                    [In]int p0,
                                    [In]int p1,
                                    [In][Out]double[] p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [In][Out]double[] p5,
                                    [In]int p6,
                                    [Out]out int p7);

        /// <summary>
        /// Applies the QL factor from the AB factorization above to p10. Factors from any of the
        /// other three factorizations fit these parameters as well and would give a wrong product
        /// with no error.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDORMQL", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void AB(
                                    [In]char p0,
                                    [In]char p1,
                                    [In]int p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [In]double[] p5,
                                    [In]int p6,
                                    [In]int p7,
                                    [In]double[] p8,
                                    [In]int p9,
                                    [In][Out]double[] p10,
                                    [In]int p11,
                                    [In]int p12,
                                    [Out]out int p13);

        /// <summary>
        /// LQ factorization under the name BB; its p2 and p5 outputs become inputs p5 and p8 of the
        /// BB multiply entry declared next.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDGELQF", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void BB(
                                    [In]int p0,
                                    [In]int p1,
                                    [In][Out]double[] p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [In][Out]double[] p5,
                                    [In]int p6,
                                    [Out]out int p7);

        /// <summary>
        /// Applies the LQ factor from the BB factorization above. This completes four
        /// factorization-and-multiply pairs, and each pair shares one name.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDORMLQ", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void BB(
                                    [In]char p0,
                                    [In]char p1,
                                    [In]int p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [In]double[] p5,
                                    [In]int p6,
                                    [In]int p7,
                                    [In]double[] p8,
                                    [In]int p9,
                                    [In][Out]double[] p10,
                                    [In]int p11,
                                    [In]int p12,
                                    [Out]out int p13);

        /// <summary>
        /// Mirrors LAPACK's DGETRS. It solves with the LU factors in p3 and the pivots in p6, used
        /// exactly as the LU overload of O left them, and overwrites the right-hand sides in p8
        /// with the solution. p0 chooses the plain or transposed system. The symmetric indefinite
        /// solve Z below has the identical signature, so calling Z with these arguments reads
        /// factors of the wrong kind.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDGETRS", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]char p0,
            [In]int p1,
            [In]int p2,
            [In]double[] p3,
            [In]int p4,
            [In]int p5,
            [In]int[] p6,
            [In]int p7,
            [In][Out]double[] p8,
            [In]int p9,
            [In]int p10,
            [Out]out int p11);

        /// <summary>
        /// Mirrors LAPACK's DGETRI: turns the LU factors in p1 into the inverse in place, reading
        /// the pivots from p4. Only factors from an LU call that reported zero are valid here; in
        /// LAPACK a positive LU status marks a zero on U's diagonal, and then no inverse exists.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDGETRI", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
                                    [In]int p0,
                                    [In][Out]double[] p1,
                                    [In]int p2,
                                    [In]int p3,
                                    [In]int[] p4,
                                    [In]int p5,
                                    [Out]out int p6);

        /// <summary>
        /// Mirrors LAPACK's DGECON. It writes a reciprocal condition estimate to p6 from the LU
        /// factors in p2 and from p5, the norm of the matrix before factoring, which the
        /// DLANGE-named O overload in this class can supply. p0 must name the same norm that was
        /// used for p5. The positive-definite estimate Z below has this exact signature, so only
        /// the name picks which kind of factor is read.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDGECON", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
                                    [In]char p0,
                                    [In]int p1,
                                    [In]double[] p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [In]double p5,
                                    [Out]out double p6,
                                    [Out]out int p7);

        /// <summary>
        /// Mirrors LAPACK's DTRTRS: solves a triangular system, reading the matrix p5 and
        /// overwriting the right-hand sides p8. The three leading chars choose upper or lower
        /// triangle, transpose, and unit or non-unit diagonal. Under the default ANSI marshaling
        /// each char crosses as a single byte. No pivots are involved.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDTRTRS", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]char p0,
            [In]char p1,
            [In]char p2,
            [In]int p3,
            [In]int p4,
            [In]double[] p5,
            [In]int p6,
            [In]int p7,
            [In][Out]double[] p8,
            [In]int p9,
            [In]int p10,
            [Out]out int p11);

        /// <summary>
        /// Inverts the triangular matrix in p3 in place, with p0 and p1 choosing the triangle and
        /// the diagonal kind, mirroring LAPACK's DTRTRI; p6 reports the status.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDTRTRI", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
                                    [In]char p0,
                                    [In]char p1,
                                    [In]int p2,
                                    [In][Out]double[] p3,
                                    [In]int p4,
                                    [In]int p5,
                                    [Out]out int p6);

        /// <summary>
        /// Mirrors LAPACK's DTRCON: estimates the reciprocal condition number of the triangular p4
        /// directly. Unlike the general, symmetric and band estimates, it needs no norm computed
        /// beforehand. Results come back through p7 and p8.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDTRCON", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]char p0,
            [In]char p1,
            [In]char p2,
            [In]int p3,
            [In]double[] p4,
            [In]int p5,
            [In]int p6,
            [Out]out double p7,
            [Out]out int p8);

        /// <summary>
        /// Mirrors LAPACK's DPOTRF: overwrites the triangle of p2 chosen by p0 with its Cholesky
        /// factor. In LAPACK a positive status means the matrix is not positive definite, and the
        /// partial result must not go on to the solve, inverse or condition entries. The inverse
        /// entry Z declared next has the identical signature.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDPOTRF", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
                                    [In]char p0,
                                    [In]int p1,
                                    [In][Out]double[] p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [Out]out int p5);

        /// <summary>
        /// Forms the inverse from the Cholesky factor already in p2, in place, mirroring LAPACK's
        /// DPOTRI. Its parameters match the Cholesky factorization O exactly, so swapping O and Z
        /// at a call site compiles and runs the wrong step.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDPOTRI", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
                                    [In]char p0,
                                    [In]int p1,
                                    [In][Out]double[] p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [Out]out int p5);

        /// <summary>
        /// Solves with the Cholesky factor in p3 and overwrites the right-hand sides p6, mirroring
        /// LAPACK's DPOTRS. p0 must name the same triangle that was used when factoring.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDPOTRS", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
            [In]char p0,
            [In]int p1,
            [In]int p2,
            [In]double[] p3,
            [In]int p4,
            [In]int p5,
            [In][Out]double[] p6,
            [In]int p7,
            [In]int p8,
            [Out]out int p9);

        /// <summary>
        /// Reciprocal condition estimate from the Cholesky factor p2 and the original matrix's norm
        /// p5, mirroring LAPACK's DPOCON. The norm must be taken before the factorization
        /// overwrites the array. Same signature as the general estimate O above.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDPOCON", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
                                    [In]char p0,
                                    [In]int p1,
                                    [In]double[] p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [In]double p5,
                                    [Out]out double p6,
                                    [Out]out int p7);

        /// <summary>
        /// Mirrors LAPACK's DSYTRF: factors the symmetric indefinite matrix in p2 with pivoting and
        /// writes pivot data to p5. In LAPACK these pivots encode 1-by-1 and 2-by-2 blocks, so they
        /// mean something only to the symmetric solve, inverse and condition entries, not to the LU
        /// ones. The Z entry declared next has the identical signature.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDSYTRF", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
                                    [In]char p0,
                                    [In]int p1,
                                    [In][Out]double[] p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [In][Out]int[] p5,
                                    [In]int p6,
                                    [Out]out int p7);

        /// <summary>
        /// Inverse from the symmetric indefinite factors in p2 and the pivots in p5, in place. It
        /// shares its signature with the factorization O, so the name alone separates factoring
        /// from inverting.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDSYTRI", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
                                    [In]char p0,
                                    [In]int p1,
                                    [In][Out]double[] p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [In][Out]int[] p5,
                                    [In]int p6,
                                    [Out]out int p7);

        /// <summary>
        /// Solves with the symmetric indefinite factors p3 and pivots p6, overwriting p8, mirroring
        /// LAPACK's DSYTRS. Its parameter list is identical to the LU solve named O, so the name is
        /// the only thing keeping these pivots away from the LU solver.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDSYTRS", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
                                    [In]char p0,
                                    [In]int p1,
                                    [In]int p2,
                                    [In]double[] p3,
                                    [In]int p4,
                                    [In]int p5,
                                    [In]int[] p6,
                                    [In]int p7,
                                    [In][Out]double[] p8,
                                    [In]int p9,
                                    [In]int p10,
                                    [Out]out int p11);

        /// <summary>
        /// Condition estimate for the symmetric indefinite factors p2 with pivots p5 and the
        /// pre-factoring norm p7, which the DLANSY-named BB overload in this class can compute.
        /// Mirrors LAPACK's DSYCON; the reciprocal estimate goes to p8 and the status to p9.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDSYCON", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
                                    [In]char p0,
                                    [In]int p1,
                                    [In]double[] p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [In]int[] p5,
                                    [In]int p6,
                                    [In]double p7,
                                    [Out]out double p8,
                                    [Out]out int p9);

        /// <summary>
        /// Mirrors LAPACK's DGBTRF: LU of a band matrix with p2 sub-diagonals and p3
        /// super-diagonals, stored in band form in p4. LAPACK needs room for p2 extra rows above
        /// the band to hold fill-in from pivoting, so the leading dimension must be at least
        /// 2*p2+p3+1. With p2=1 and p3=2 that is 5 rows, not the 4 the band alone uses.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDGBTRF", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
                                    [In]int p0,
                                    [In]int p1,
                                    [In]int p2,
                                    [In]int p3,
                                    [In][Out]double[] p4,
                                    [In]int p5,
                                    [In]int p6,
                                    [In][Out]int[] p7,
                                    [In]int p8,
                                    [Out]out int p9);

        /// <summary>
        /// Solves with the band LU from the Z factorization above, reading the factors p5 and
        /// pivots p8 and overwriting the right-hand sides p10. p2 and p3 must repeat the band
        /// widths used when factoring, because the layout of the factors depends on them.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDGBTRS", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void AB(
            [In]char p0,
            [In]int p1,
            [In]int p2,
            [In]int p3,
            [In]int p4,
            [In]double[] p5,
            [In]int p6,
            [In]int p7,
            [In]int[] p8,
            [In]int p9,
            [In][Out]double[] p10,
            [In]int p11,
            [In]int p12,
            [Out]out int p13);

        /// <summary>
        /// Band condition estimate from the band LU p4, pivots p7 and the original matrix's norm
        /// p9, mirroring LAPACK's DGBCON. The norm must be computed before the band factorization
        /// overwrites p4.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDGBCON", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
                                    [In]char p0,
                                    [In]int p1,
                                    [In]int p2,
                                    [In]int p3,
                                    [In]double[] p4,
                                    [In]int p5,
                                    [In]int p6,
                                    [In]int[] p7,
                                    [In]int p8,
                                    [In]double p9,
                                    [Out]out double p10,
                                    [Out]out int p11);

        /// <summary>
        /// Mirrors LAPACK's DTBTRS: solves a triangular band system with p4 diagonals off the main
        /// one and p5 right-hand sides, reading p6 and overwriting p9. No factorization is needed
        /// first, since the band matrix is already triangular.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDTBTRS", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]char p0,
            [In]char p1,
            [In]char p2,
            [In]int p3,
            [In]int p4,
            [In]int p5,
            [In]double[] p6,
            [In]int p7,
            [In]int p8,
            [In][Out]double[] p9,
            [In]int p10,
            [In]int p11,
            [Out]out int p12);

        /// <summary>
        /// In-place Cholesky factorization of a positive-definite band matrix stored in p3, with p2
        /// off-diagonals in the triangle named by p0; mirrors LAPACK's DPBTRF. Unlike the general
        /// band LU, it needs no extra rows for fill-in.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDPBTRF", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
                                    [In]char p0,
                                    [In]int p1,
                                    [In]int p2,
                                    [In][Out]double[] p3,
                                    [In]int p4,
                                    [In]int p5,
                                    [Out]out int p6);

        /// <summary>
        /// Solves using the band Cholesky factor p4 from the O overload above and overwrites the
        /// right-hand sides p7. p0 and p2 must match the values used when factoring.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDPBTRS", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
                                    [In]char p0,
                                    [In]int p1,
                                    [In]int p2,
                                    [In]int p3,
                                    [In]double[] p4,
                                    [In]int p5,
                                    [In]int p6,
                                    [In][Out]double[] p7,
                                    [In]int p8,
                                    [In]int p9,
                                    [Out]out int p10);

        /// <summary>
        /// Condition estimate for the band Cholesky factor p3, given the original matrix's norm p6;
        /// results go to p7 and p8. Mirrors LAPACK's DPBCON.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDPBCON", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
                                    [In]char p0,
                                    [In]int p1,
                                    [In]int p2,
                                    [In]double[] p3,
                                    [In]int p4,
                                    [In]int p5,
                                    [In]double p6,
                                    [Out]out double p7,
                                    [Out]out int p8);

        /// <summary>
        /// Mirrors LAPACK's DGESDD, a divide-and-conquer singular value decomposition. p0 chooses
        /// how much of U and V-transpose is computed, and p3 is overwritten whatever the choice.
        /// The singular values go to p6, in descending order as LAPACK returns them, and U and
        /// V-transpose go to p8 and p11. The signature has no work arrays, so any workspace is
        /// handled on the native side.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDGESDD", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void AB(
                                    [In]char p0,
                                    [In]int p1,
                                    [In]int p2,
                                    [In][Out]double[] p3,
                                    [In]int p4,
                                    [In]int p5,
                                    [In][Out]double[] p6,
                                    [In]int p7,
                                    [In][Out]double[] p8,
                                    [In]int p9,
                                    [In]int p10,
                                    [In][Out]double[] p11,
                                    [In]int p12,
                                    [In]int p13,
                                    [Out]out int p14);

        /// <summary>
        /// Mirrors LAPACK's DGGSVD3, the generalized SVD of the pair p8 and p11. As in that
        /// routine, p3 and p5 are their row counts and p4 is their shared column count. The out
        /// ints p6 and p7 return the sizes that split the result, and they are needed to read p14,
        /// p16 and the transforms p18, p21 and p24. Both input matrices are overwritten, and the
        /// int[] p27 may also be written.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDGGSVD3", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void AB(
            [In]char p0,
            [In]char p1,
            [In]char p2,
            [In]int p3,
            [In]int p4,
            [In]int p5,
            [Out]out int p6,
            [Out]out int p7,
            [In][Out]double[] p8,
            [In]int p9,
            [In]int p10,
            [In][Out]double[] p11,
            [In]int p12,
            [In]int p13,
            [In][Out]double[] p14,
            [In]int p15,
            [In][Out]double[] p16,
            [In]int p17,
            [In][Out]double[] p18,
            [In]int p19,
            [In]int p20,
            [In][Out]double[] p21,
            [In]int p22,
            [In]int p23,
            [In][Out]double[] p24,
            [In]int p25,
            [In]int p26,
            [In][Out]int[] p27,
            [In]int p28,
            [Out]out int p29);

        /// <summary>
        /// Mirrors LAPACK's DSYEVD: the eigenvalues of the symmetric p3 go to p6 in ascending
        /// order, as that routine returns them. When p0 asks for vectors they overwrite p3 itself;
        /// otherwise p3's contents are destroyed anyway. p1 chooses which triangle is read.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDSYEVD", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
            [In]char p0,
            [In]char p1,
            [In]int p2,
            [In][Out]double[] p3,
            [In]int p4,
            [In]int p5,
            [In][Out]double[] p6,
            [In]int p7,
            [Out]out int p8);

        /// <summary>
        /// Mirrors LAPACK's DGEEV for the general real matrix p3, which is overwritten. Eigenvalues
        /// come back split into real parts p6 and imaginary parts p8. In LAPACK a complex pair
        /// takes two consecutive slots with the positive imaginary part first, and its vectors
        /// share two columns of p10 or p13 as real and imaginary parts. p0 and p1 choose whether
        /// left and right vectors are computed.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDGEEV", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
            [In]char p0,
            [In]char p1,
            [In]int p2,
            [In][Out]double[] p3,
            [In]int p4,
            [In]int p5,
            [In][Out]double[] p6,
            [In]int p7,
            [In][Out]double[] p8,
            [In]int p9,
            [In][Out]double[] p10,
            [In]int p11,
            [In]int p12,
            [In][Out]double[] p13,
            [In]int p14,
            [In]int p15,
            [Out]out int p16);

        /// <summary>
        /// Mirrors LAPACK's DGGEV for the pencil formed by p3 and p6, both overwritten. Each
        /// generalized eigenvalue is a ratio: real part p9 and imaginary part p11 over p13. A zero
        /// in p13 stands for an infinite eigenvalue, so results must be read without dividing
        /// blindly. Left and right vectors go to p15 and p18.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDGGEV", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void CB(
            [In]char p0,
            [In]char p1,
            [In]int p2,
            [In][Out]double[] p3,
            [In]int p4,
            [In]int p5,
            [In][Out]double[] p6,
            [In]int p7,
            [In]int p8,
            [In][Out]double[] p9,
            [In]int p10,
            [In][Out]double[] p11,
            [In]int p12,
            [In][Out]double[] p13,
            [In]int p14,
            [In][Out]double[] p15,
            [In]int p16,
            [In]int p17,
            [In][Out]double[] p18,
            [In]int p19,
            [In]int p20,
            [Out]out int p21);

        /// <summary>
        /// Mirrors LAPACK's DSYGVD. The leading int p0 chooses the problem form, 1 to 3 in that
        /// routine. p4 and p7 are both overwritten, p7 with its Cholesky factor, and the
        /// eigenvalues go to p10. In LAPACK a status greater than the order p3 means p7 was not
        /// positive definite.
        /// </summary>
        [DllImport(os, EntryPoint = "xoDSYGVD", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void AB(
            [In]int p0,
            [In]char p1,
            [In]char p2,
            [In]int p3,
            [In][Out]double[] p4,
            [In]int p5,
            [In]int p6,
            [In][Out]double[] p7,
            [In]int p8,
            [In]int p9,
            [In][Out]double[] p10,
            [In]int p11,
            [Out]out int p12);
        #endregion

        #region LAPACK Complex Double
        /// <summary>
        /// Complex LU factorization mirroring LAPACK's ZGETRF. The matrix is passed as a raw
        /// address, so the marshaler neither pins nor copies it, and the caller must keep that
        /// memory fixed until the call returns. The pivots still travel as a managed int[] and are
        /// pinned automatically. Results appear in the caller's memory because the native side
        /// writes through the address, not because of the In and Out marks on the IntPtr.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZGETRF", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
                                    [In]int p0,
                                    [In]int p1,
                                    [In][Out]IntPtr p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [In][Out]int[] p5,
                                    [In]int p6,
                                    [Out]out int p7);

        /// <summary>
        /// Solves with the complex LU factors at p3 and pivots p6 and overwrites the right-hand
        /// sides at p8. It is named BB while the complex LU factorization is O, so complex factor
        /// and solve pairs do not share names. Same signature as the Hermitian solve CB below.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZGETRS", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void BB(
            [In]char p0,
            [In]int p1,
            [In]int p2,
            [In]IntPtr p3,
            [In]int p4,
            [In]int p5,
            [In]int[] p6,
            [In]int p7,
            [In][Out]IntPtr p8,
            [In]int p9,
            [In]int p10,
            [Out]out int p11);

        /// <summary>
        /// In-place inverse from the complex LU factors at p1 and pivots p4, mirroring LAPACK's
        /// ZGETRI; p6 carries the status.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZGETRI", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
                                    [In]int p0,
                                    [In][Out]IntPtr p1,
                                    [In]int p2,
                                    [In]int p3,
                                    [In]int[] p4,
                                    [In]int p5,
                                    [Out]out int p6);

        /// <summary>
        /// Complex LU condition estimate. p5 is a real double because a matrix norm is real even
        /// for complex data, and the ZLANGE-named O overload with an IntPtr matrix in this class
        /// returns that norm as a double. p6 receives the reciprocal estimate. Same signature as
        /// the complex positive-definite estimate Z below.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZGECON", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
                                    [In]char p0,
                                    [In]int p1,
                                    [In]IntPtr p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [In]double p5,
                                    [Out]out double p6,
                                    [Out]out int p7);

        /// <summary>
        /// Complex QR factorization, with the matrix and the scalar factors both at caller-fixed
        /// addresses p2 and p5. It is named CB while its multiply entry, xoZUNMQR, is overload O,
        /// unlike the real QR pair, which both use O.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZGEQRF", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void CB(
                                    [In]int p0,
                                    [In]int p1,
                                    [In][Out]IntPtr p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [In][Out]IntPtr p5,
                                    [In]int p6,
                                    [Out]out int p7);

        /// <summary>
        /// Complex RQ factorization named DB; its p2 and p5 outputs are the inputs of the xoZUNMRQ
        /// entry, which is overload Z.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZGERQF", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void DB(
                                    [In]int p0,
                                    [In]int p1,
                                    [In][Out]IntPtr p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [In][Out]IntPtr p5,
                                    [In]int p6,
                                    [Out]out int p7);

        /// <summary>
        /// Complex QL factorization named EB; its outputs pair with the xoZUNMQL entry, overload
        /// AB.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZGEQLF", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void EB(
                                    [In]int p0,
                                    [In]int p1,
                                    [In][Out]IntPtr p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [In][Out]IntPtr p5,
                                    [In]int p6,
                                    [Out]out int p7);

        /// <summary>
        /// Complex LQ factorization named FB; its outputs pair with the xoZUNMLQ entry, overload
        /// BB. The four complex factorizations have distinct names, unlike their real counterparts.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZGELQF", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void FB(
                                    [In]int p0,
                                    [In]int p1,
                                    [In][Out]IntPtr p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [In][Out]IntPtr p5,
                                    [In]int p6,
                                    [Out]out int p7);

        /// <summary>
        /// Complex triangular solve named AB. It reads the triangular matrix at p5 and overwrites
        /// the right-hand sides at p8, with the same three option chars as the real triangular
        /// solve.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZTRTRS", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void AB(
            [In]char p0,
            [In]char p1,
            [In]char p2,
            [In]int p3,
            [In]int p4,
            [In]IntPtr p5,
            [In]int p6,
            [In]int p7,
            [In][Out]IntPtr p8,
            [In]int p9,
            [In]int p10,
            [Out]out int p11);

        /// <summary>
        /// In-place inverse of the complex triangular matrix at p3, with p0 and p1 choosing the
        /// triangle and the diagonal kind; mirrors LAPACK's ZTRTRI.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZTRTRI", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
                                    [In]char p0,
                                    [In]char p1,
                                    [In]int p2,
                                    [In][Out]IntPtr p3,
                                    [In]int p4,
                                    [In]int p5,
                                    [Out]out int p6);

        /// <summary>
        /// Condition estimate for the complex triangular matrix at p4, written as a real reciprocal
        /// value to p7. Like the real version, it needs no norm computed beforehand.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZTRCON", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]char p0,
            [In]char p1,
            [In]char p2,
            [In]int p3,
            [In]IntPtr p4,
            [In]int p5,
            [In]int p6,
            [Out]out double p7,
            [Out]out int p8);

        /// <summary>
        /// Complex Cholesky factorization in place, mirroring LAPACK's ZPOTRF, which factors a
        /// Hermitian positive-definite matrix using the conjugate transpose. A positive status
        /// means the matrix was not positive definite. Its name O differs from the identically
        /// shaped inverse Z declared next.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZPOTRF", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
                                    [In]char p0,
                                    [In]int p1,
                                    [In][Out]IntPtr p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [Out]out int p5);

        /// <summary>
        /// Inverse from the complex Cholesky factor at p2, in place. It has the same signature as
        /// the factorization O above, so the name alone picks the step.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZPOTRI", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
                                    [In]char p0,
                                    [In]int p1,
                                    [In][Out]IntPtr p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [Out]out int p5);

        /// <summary>
        /// Solves with the complex Cholesky factor at p3 and overwrites the right-hand sides at p6;
        /// p0 must name the triangle used when factoring.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZPOTRS", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void BB(
            [In]char p0,
            [In]int p1,
            [In]int p2,
            [In]IntPtr p3,
            [In]int p4,
            [In]int p5,
            [In][Out]IntPtr p6,
            [In]int p7,
            [In]int p8,
            [Out]out int p9);

        /// <summary>
        /// Complex positive-definite condition estimate from the factor at p2 and the original
        /// matrix's real norm p5. Same signature as the complex LU estimate O, so swapping the
        /// names reads the wrong kind of factor.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZPOCON", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
                                    [In]char p0,
                                    [In]int p1,
                                    [In]IntPtr p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [In]double p5,
                                    [Out]out double p6,
                                    [Out]out int p7);

        /// <summary>
        /// Mirrors LAPACK's ZHETRF, factoring a Hermitian indefinite matrix with block pivots
        /// written to the managed p5. These pivots belong to the Hermitian inverse, solve and
        /// condition entries that follow. The inverse Z declared next has the identical signature.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZHETRF", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
                                    [In]char p0,
                                    [In]int p1,
                                    [In][Out]IntPtr p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [In][Out]int[] p5,
                                    [In]int p6,
                                    [Out]out int p7);

        /// <summary>
        /// In-place inverse from the Hermitian factors at p2 and pivots p5; told apart from the
        /// factorization O only by its name.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZHETRI", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
                                    [In]char p0,
                                    [In]int p1,
                                    [In][Out]IntPtr p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [In][Out]int[] p5,
                                    [In]int p6,
                                    [Out]out int p7);

        /// <summary>
        /// Solves with the Hermitian factors at p3 and pivots p6 and overwrites p8. It has the same
        /// parameter list as the complex LU solve BB, so Hermitian pivots passed to BB would
        /// compile and be misread.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZHETRS", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void CB(
            [In]char p0,
            [In]int p1,
            [In]int p2,
            [In]IntPtr p3,
            [In]int p4,
            [In]int p5,
            [In]int[] p6,
            [In]int p7,
            [In][Out]IntPtr p8,
            [In]int p9,
            [In]int p10,
            [Out]out int p11);

        /// <summary>
        /// Hermitian condition estimate from the factors at p2, pivots p5 and the real
        /// pre-factoring norm p7, which the ZLANHE-named CB overload in this class can compute. The
        /// reciprocal estimate goes to p8.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZHECON", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
                                    [In]char p0,
                                    [In]int p1,
                                    [In]IntPtr p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [In]int[] p5,
                                    [In]int p6,
                                    [In]double p7,
                                    [Out]out double p8,
                                    [Out]out int p9);

        /// <summary>
        /// Complex band LU, mirroring LAPACK's ZGBTRF. As with the real band version, the storage
        /// at p4 needs p2 extra rows for fill-in, so the leading dimension must be at least
        /// 2*p2+p3+1.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZGBTRF", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
                                    [In]int p0,
                                    [In]int p1,
                                    [In]int p2,
                                    [In]int p3,
                                    [In][Out]IntPtr p4,
                                    [In]int p5,
                                    [In]int p6,
                                    [In][Out]int[] p7,
                                    [In]int p8,
                                    [Out]out int p9);

        /// <summary>
        /// Solves with the complex band LU at p5 and pivots p8 and overwrites p10; p2 and p3 must
        /// repeat the band widths used when factoring.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZGBTRS", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void DB(
            [In]char p0,
            [In]int p1,
            [In]int p2,
            [In]int p3,
            [In]int p4,
            [In]IntPtr p5,
            [In]int p6,
            [In]int p7,
            [In]int[] p8,
            [In]int p9,
            [In][Out]IntPtr p10,
            [In]int p11,
            [In]int p12,
            [Out]out int p13);

        /// <summary>
        /// Complex band condition estimate from the factors at p4, pivots p7 and the original real
        /// norm p9. The norm must be taken before factoring overwrites the band storage.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZGBCON", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
                                    [In]char p0,
                                    [In]int p1,
                                    [In]int p2,
                                    [In]int p3,
                                    [In]IntPtr p4,
                                    [In]int p5,
                                    [In]int p6,
                                    [In]int[] p7,
                                    [In]int p8,
                                    [In]double p9,
                                    [Out]out double p10,
                                    [Out]out int p11);

        /// <summary>
        /// Complex triangular band solve, reading p6 and overwriting p9, with the same option chars
        /// and widths as the real band triangular solve.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZTBTRS", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void BB(
            [In]char p0,
            [In]char p1,
            [In]char p2,
            [In]int p3,
            [In]int p4,
            [In]int p5,
            [In]IntPtr p6,
            [In]int p7,
            [In]int p8,
            [In][Out]IntPtr p9,
            [In]int p10,
            [In]int p11,
            [Out]out int p12);

        /// <summary>
        /// In-place complex band Cholesky factorization of the data at p3, with p2 off-diagonals in
        /// the triangle chosen by p0.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZPBTRF", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
                                    [In]char p0,
                                    [In]int p1,
                                    [In]int p2,
                                    [In][Out]IntPtr p3,
                                    [In]int p4,
                                    [In]int p5,
                                    [Out]out int p6);

        /// <summary>
        /// Solves with the complex band Cholesky factor at p4 and overwrites p7; p0 and p2 must
        /// match the factoring call.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZPBTRS", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void CB(
            [In]char p0,
            [In]int p1,
            [In]int p2,
            [In]int p3,
            [In]IntPtr p4,
            [In]int p5,
            [In]int p6,
            [In][Out]IntPtr p7,
            [In]int p8,
            [In]int p9,
            [Out]out int p10);

        /// <summary>
        /// Complex band Cholesky condition estimate from the factor at p3 and the real norm p6,
        /// with the results in p7 and p8.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZPBCON", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
                                    [In]char p0,
                                    [In]int p1,
                                    [In]int p2,
                                    [In]IntPtr p3,
                                    [In]int p4,
                                    [In]int p5,
                                    [In]double p6,
                                    [Out]out double p7,
                                    [Out]out int p8);

        /// <summary>
        /// Mirrors LAPACK's ZUNMQR: multiplies p10 by the unitary factor left by the complex QR
        /// factorization CB, read from p5 and p8. The trans char in that routine takes 'C' for the
        /// conjugate transpose rather than the real 'T'. The RQ, QL and LQ multiplies share this
        /// exact signature under Z, AB and BB.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZUNMQR", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
                                    [In]char p0,
                                    [In]char p1,
                                    [In]int p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [In]IntPtr p5,
                                    [In]int p6,
                                    [In]int p7,
                                    [In]IntPtr p8,
                                    [In]int p9,
                                    [In]IntPtr p10,
                                    [In]int p11,
                                    [In]int p12,
                                    [Out]out int p13);

        /// <summary>
        /// Applies the complex RQ factor from the DB factorization; the name Z alone separates it
        /// from the QR multiply.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZUNMRQ", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
                                    [In]char p0,
                                    [In]char p1,
                                    [In]int p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [In]IntPtr p5,
                                    [In]int p6,
                                    [In]int p7,
                                    [In]IntPtr p8,
                                    [In]int p9,
                                    [In]IntPtr p10,
                                    [In]int p11,
                                    [In]int p12,
                                    [Out]out int p13);

        /// <summary>
        /// Applies the complex QL factor from the EB factorization to p10; same parameters as the
        /// other three complex multiply entries.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZUNMQL", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void AB(
                                    [In]char p0,
                                    [In]char p1,
                                    [In]int p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [In]IntPtr p5,
                                    [In]int p6,
                                    [In]int p7,
                                    [In]IntPtr p8,
                                    [In]int p9,
                                    [In]IntPtr p10,
                                    [In]int p11,
                                    [In]int p12,
                                    [Out]out int p13);

        /// <summary>
        /// Applies the complex LQ factor from the FB factorization, completing the four complex
        /// multiply entries.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZUNMLQ", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void BB(
                                    [In]char p0,
                                    [In]char p1,
                                    [In]int p2,
                                    [In]int p3,
                                    [In]int p4,
                                    [In]IntPtr p5,
                                    [In]int p6,
                                    [In]int p7,
                                    [In]IntPtr p8,
                                    [In]int p9,
                                    [In]IntPtr p10,
                                    [In]int p11,
                                    [In]int p12,
                                    [Out]out int p13);

        /// <summary>
        /// Mirrors LAPACK's ZGEEV for the complex matrix at p3, which is overwritten. Unlike the
        /// real version, the eigenvalues come back in one complex array at p6, with no split into
        /// real and imaginary arrays. Left and right vectors go to p8 and p11 when p0 and p1 ask
        /// for them.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZGEEV", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void AB(
            [In]char p0,
            [In]char p1,
            [In]int p2,
            [In][Out]IntPtr p3,
            [In]int p4,
            [In]int p5,
            [In][Out]IntPtr p6,
            [In]int p7,
            [In][Out]IntPtr p8,
            [In]int p9,
            [In]int p10,
            [In][Out]IntPtr p11,
            [In]int p12,
            [In]int p13,
            [Out]out int p14);

        /// <summary>
        /// Complex generalized eigenproblem for the matrices at p3 and p6, both overwritten,
        /// mirroring LAPACK's ZGGEV. Each eigenvalue is the ratio of p9 to p11, and a zero
        /// denominator stands for an infinite value. This is the only GB overload with this
        /// parameter list.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZGGEV", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GB(
            [In]char p0,
            [In]char p1,
            [In]int p2,
            [In][Out]IntPtr p3,
            [In]int p4,
            [In]int p5,
            [In][Out]IntPtr p6,
            [In]int p7,
            [In]int p8,
            [In][Out]IntPtr p9,
            [In]int p10,
            [In][Out]IntPtr p11,
            [In]int p12,
            [In][Out]IntPtr p13,
            [In]int p14,
            [In]int p15,
            [In][Out]IntPtr p16,
            [In]int p17,
            [In]int p18,
            [Out]out int p19);

        /// <summary>
        /// Hermitian eigenvalues, real and ascending in LAPACK's ZHEEVD, go to the managed double[]
        /// p6, which is pinned automatically. The matrix at p3 is a raw address that the caller
        /// must keep fixed, and it receives the vectors when p0 asks for them.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZHEEVD", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]char p0,
            [In]char p1,
            [In]int p2,
            [In][Out]IntPtr p3,
            [In]int p4,
            [In]int p5,
            [In][Out]double[] p6,
            [In]int p7,
            [Out]out int p8);

        /// <summary>
        /// Hermitian generalized eigenproblem mirroring LAPACK's ZHEGVD. The leading int chooses
        /// the problem form, both matrices are overwritten at their addresses, and the real
        /// eigenvalues go to the managed p10.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZHEGVD", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void BB(
                                    [In]int p0,
                                    [In]char p1,
                                    [In]char p2,
                                    [In]int p3,
                                    [In][Out]IntPtr p4,
                                    [In]int p5,
                                    [In]int p6,
                                    [In][Out]IntPtr p7,
                                    [In]int p8,
                                    [In]int p9,
                                    [In][Out]double[] p10,
                                    [In]int p11,
                                    [Out]out int p12);

        /// <summary>
        /// Complex divide-and-conquer SVD mirroring LAPACK's ZGESDD. The singular values are real
        /// and go to the managed double[] p6, while U and V-conjugate-transpose go to the
        /// caller-fixed p8 and p11, and the input at p3 is overwritten.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZGESDD", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
                                    [In]char p0,
                                    [In]int p1,
                                    [In]int p2,
                                    [In][Out]IntPtr p3,
                                    [In]int p4,
                                    [In]int p5,
                                    [In][Out]double[] p6,
                                    [In]int p7,
                                    [In][Out]IntPtr p8,
                                    [In]int p9,
                                    [In]int p10,
                                    [In][Out]IntPtr p11,
                                    [In]int p12,
                                    [In]int p13,
                                    [Out]out int p14);

        /// <summary>
        /// Complex generalized SVD mirroring LAPACK's ZGGSVD3. It uses the same argument order as
        /// the real version, except that the real alpha and beta values go to the managed arrays
        /// p14 and p16 while the matrices and transforms are raw addresses. The out ints p6 and p7
        /// give the sizes needed to read those results.
        /// </summary>
        [DllImport(os, EntryPoint = "xoZGGSVD3", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void AB(
            [In]char p0,
            [In]char p1,
            [In]char p2,
            [In]int p3,
            [In]int p4,
            [In]int p5,
            [Out]out int p6,
            [Out]out int p7,
            [In][Out]IntPtr p8,
            [In]int p9,
            [In]int p10,
            [In][Out]IntPtr p11,
            [In]int p12,
            [In]int p13,
            [In][Out]double[] p14,
            [In]int p15,
            [In][Out]double[] p16,
            [In]int p17,
            [In][Out]IntPtr p18,
            [In]int p19,
            [In]int p20,
            [In][Out]IntPtr p21,
            [In]int p22,
            [In]int p23,
            [In][Out]IntPtr p24,
            [In]int p25,
            [In]int p26,
            [In][Out]int[] p27,
            [In]int p28,
            [Out]out int p29);
        #endregion

        #region SPARSE
        #region BLAS
        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDGTHR", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]int p0,
            [In]double[] p1,
            [In]int p2,
            [In]int p3,
            [In][Out]double[] p4,
            [In]int p5,
            [In]int[] p6,
            [In]int p7);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDGTHRZ", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
            [In]int p0,
            [In]double[] p1,
            [In]int p2,
            [In]int p3,
            [In][Out]double[] p4,
            [In]int p5,
            [In]int[] p6,
            [In]int p7);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDCSCMV", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]IntPtr p0,
            [In]char p1,
            [In]int p2,
            [In]int p3,
            [In]double p4,
            [In]char p5,
            [In]char p6,
            [In]char p7,
            [In]double[] p8,
            [In]int[] p9,
            [In]int[] p10,
            [In]int[] p11,
            [In]double[] p12,
            [In]int p13,
            [In]double p14,
            [In][Out]double[] p15,
            [In]int p16);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDCSCSV", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]IntPtr p0,
            [In]char p1,
            [In]int p2,
            [In]double p3,
            [In]char p4,
            [In]char p5,
            [In]char p6,
            [In]double[] p7,
            [In]int[] p8,
            [In]int[] p9,
            [In]int[] p10,
            [In]double[] p11,
            [In]int p12,
            [In][Out]double[] p13,
            [In]int p14);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDCSCSM", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]IntPtr p0,
            [In]char p1,
            [In]int p2,
            [In]int p3,
            [In]double p4,
            [In]char p5,
            [In]char p6,
            [In]char p7,
            [In]double[] p8,
            [In]int[] p9,
            [In]int[] p10,
            [In]int[] p11,
            [In]double[] p12,
            [In]int p13,
            [In]int p14,
            [In][Out]double[] p15,
            [In]int p16,
            [In]int p17);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDCSCMM", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]IntPtr p0,
            [In]char p1,
            [In]int p2,
            [In]int p3,
            [In]int p4,
            [In]double p5,
            [In]char p6,
            [In]char p7,
            [In]char p8,
            [In]double[] p9,
            [In]int[] p10,
            [In]int[] p11,
            [In]int[] p12,
            [In]double[] p13,
            [In]int p14,
            [In]int p15,
            [In]double p16,
            [In][Out]double[] p17,
            [In]int p18,
            [In]int p19);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZGTHR", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void AB(
            [In]int p0,
            [In]IntPtr p1,
            [In]int p2,
            [In]int p3,
            [In][Out]IntPtr p4,
            [In]int p5,
            [In]int[] p6,
            [In]int p7);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZGTHRZ", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void BB(
            [In]int p0,
            [In]IntPtr p1,
            [In]int p2,
            [In]int p3,
            [In][Out]IntPtr p4,
            [In]int p5,
            [In]int[] p6,
            [In]int p7);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZCSCMV", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]IntPtr p0,
            [In]char p1,
            [In]int p2,
            [In]int p3,
            [In]BlittableComplex p4,
            [In]char p5,
            [In]char p6,
            [In]char p7,
            [In][Out]IntPtr p8,
            [In]int[] p9,
            [In]int[] p10,
            [In]int[] p11,
            [In]IntPtr p12,
            [In]int p13,
            [In]BlittableComplex p14,
            [In][Out]IntPtr p15,
            [In]int p16);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZCSCSV", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]IntPtr p0,
            [In]char p1,
            [In]int p2,
            [In]BlittableComplex p3,
            [In]char p4,
            [In]char p5,
            [In]char p6,
            [In][Out]IntPtr p7,
            [In]int[] p8,
            [In]int[] p9,
            [In]int[] p10,
            [In][Out]IntPtr p11,
            [In]int p12,
            [In][Out]IntPtr p13,
            [In]int p14);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZCSCSM", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void O(
            [In]IntPtr p0,
            [In]char p1,
            [In]int p2,
            [In]int p3,
            [In]BlittableComplex p4,
            [In]char p5,
            [In]char p6,
            [In]char p7,
            [In][Out]IntPtr p8,
            [In]int[] p9,
            [In]int[] p10,
            [In]int[] p11,
            [In][Out]IntPtr p12,
            [In]int p13,
            [In]int p14,
            [In][Out]IntPtr p15,
            [In]int p16,
            [In]int p17);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZCSCMM", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void CB(
            [In]IntPtr p0,
            [In]char p1,
            [In]int p2,
            [In]int p3,
            [In]int p4,
            [In]BlittableComplex p5,
            [In]char p6,
            [In]char p7,
            [In]char p8,
            [In][Out]IntPtr p9,
            [In]int[] p10,
            [In]int[] p11,
            [In]int[] p12,
            [In]IntPtr p13,
            [In]int p14,
            [In]int p15,
            [In]BlittableComplex p16,
            [In][Out]IntPtr p17,
            [In]int p18,
            [In]int p19);
        #endregion
        #endregion

        #region VML
        #region BOUNDED
        #region double
        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDMultiply", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void AB(
            [In]int p0, 
            [In]double[] p1, 
            [In]int p2,
            [In]double[] p3, 
            [In]int p4, 
            [In][Out]double[] p5, 
            [In]int p6);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDDivide", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void BB(
            [In]int p0,
            [In]double[] p1,
            [In]int p2,
            [In]double[] p3,
            [In]int p4,
            [In][Out]double[] p5,
            [In]int p6);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDAbs", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void FB(
            [In]int p0,
            [In]double[] p1,
            [In]int p2,
            [In][Out]double[] p3,
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDExp", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GB(
            [In]int p0,
            [In]double[] p1,
            [In]int p2,
            [In][Out]double[] p3,
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDLog", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void HB(
            [In]int p0,
            [In]double[] p1,
            [In]int p2,
            [In][Out]double[] p3,
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDSqrt", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void IB(
            [In]int p0,
            [In]double[] p1,
            [In]int p2,
            [In][Out]double[] p3,
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDPown", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void CB(
            [In]int p0,
            [In]double[] p1,
            [In]int p2,
            [In]int p3,
            [In][Out]double[] p4,
            [In]int p5);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDPowx", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
            [In]int p0,
            [In]double[] p1,
            [In]int p2,
            [In]double p3,
            [In][Out]double[] p4,
            [In]int p5);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDHypot", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void CB(
            [In]int p0,
            [In]double[] p1,
            [In]int p2,
            [In]double[] p3,
            [In]int p4,
            [In][Out]double[] p5,
            [In]int p6);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDSin", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void JB(
            [In]int p0,
            [In]double[] p1,
            [In]int p2,
            [In][Out]double[] p3,
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDCos", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void KB(
            [In]int p0,
            [In]double[] p1,
            [In]int p2,
            [In][Out]double[] p3,
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDTan", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void LB(
            [In]int p0,
            [In]double[] p1,
            [In]int p2,
            [In][Out]double[] p3,
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDSinh", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void MB(
            [In]int p0,
            [In]double[] p1,
            [In]int p2,
            [In][Out]double[] p3,
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDCosh", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void NB(
            [In]int p0,
            [In]double[] p1,
            [In]int p2,
            [In][Out]double[] p3,
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDTanh", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void OB(
            [In]int p0,
            [In]double[] p1,
            [In]int p2,
            [In][Out]double[] p3,
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDAsin", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void PB(
            [In]int p0,
            [In]double[] p1,
            [In]int p2,
            [In][Out]double[] p3,
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDAcos", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void QB(
            [In]int p0,
            [In]double[] p1,
            [In]int p2,
            [In][Out]double[] p3,
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDAtan", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void RB(
            [In]int p0,
            [In]double[] p1,
            [In]int p2,
            [In][Out]double[] p3,
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDAtan2", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void DB(
            [In]int p0,
            [In]double[] p1,
            [In]int p2,
            [In]double[] p3,
            [In]int p4,
            [In][Out]double[] p5,
            [In]int p6);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDAsinh", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SB(
            [In]int p0,
            [In]double[] p1,
            [In]int p2,
            [In][Out]double[] p3,
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDAcosh", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void TB(
            [In]int p0,
            [In]double[] p1,
            [In]int p2,
            [In][Out]double[] p3,
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDAtanh", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void UB(
            [In]int p0,
            [In]double[] p1,
            [In]int p2,
            [In][Out]double[] p3,
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDFloor", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void VB(
            [In]int p0,
            [In]double[] p1,
            [In]int p2,
            [In][Out]double[] p3,
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoDCeiling", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void WB(
            [In]int p0,
            [In]double[] p1,
            [In]int p2,
            [In][Out]double[] p3,
            [In]int p4);
        #endregion

        #region complex
        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZMultiply", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void CB(
            [In]int p0, 
            [In]IntPtr p1, 
            [In]int p2,
            [In]IntPtr p3, 
            [In]int p4, 
            [In][Out]IntPtr p5, 
            [In]int p6);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZDivide", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void DB(
            [In]int p0,
            [In]IntPtr p1,
            [In]int p2,
            [In]IntPtr p3,
            [In]int p4,
            [In][Out]IntPtr p5,
            [In]int p6);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZExp", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void XB(
            [In]int p0,
            [In]IntPtr p1,
            [In]int p2,
            [In][Out]IntPtr p3,
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZLog", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void YB(
            [In]int p0,
            [In]IntPtr p1,
            [In]int p2,
            [In][Out]IntPtr p3,
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZSqrt", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void ZB(
            [In]int p0,
            [In]IntPtr p1,
            [In]int p2,
            [In][Out]IntPtr p3,
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZPown", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void DB(
            [In]int p0,
            [In]IntPtr p1,
            [In]int p2,
            [In]int p3,
            [In][Out]IntPtr p4,
            [In]int p5);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZPowx", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void Z(
            [In]int p0,
            [In]IntPtr p1,
            [In]int p2,
            [In]BlittableComplex p3,
            [In][Out]IntPtr p4,
            [In]int p5);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZSin", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void AC(
            [In]int p0, 
            [In]IntPtr p1, 
            [In]int p2, 
            [In][Out]IntPtr p3, 
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZCos", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void BC(
            [In]int p0, 
            [In]IntPtr p1, 
            [In]int p2, 
            [In][Out]IntPtr p3, 
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZTan", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void CC(
            [In]int p0, 
            [In]IntPtr p1, 
            [In]int p2,
            [In][Out]IntPtr p3, 
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZSinh", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void DC(
            [In]int p0, 
            [In]IntPtr p1, 
            [In]int p2, 
            [In][Out]IntPtr p3, 
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZCosh", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void EC(
            [In]int p0, 
            [In]IntPtr p1, 
            [In]int p2, 
            [In][Out]IntPtr p3, 
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZTanh", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void FC(
            [In]int p0, 
            [In]IntPtr p1, 
            [In]int p2, 
            [In][Out]IntPtr p3, 
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZAsin", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void GC(
            [In]int p0, 
            [In]IntPtr p1, 
            [In]int p2, 
            [In][Out]IntPtr p3, 
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZAcos", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void HC(
            [In]int p0, 
            [In]IntPtr p1, 
            [In]int p2, 
            [In][Out]IntPtr p3, 
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZAtan", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void IC(
            [In]int p0, 
            [In]IntPtr p1, 
            [In]int p2, 
            [In][Out]IntPtr p3, 
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZAsinh", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void JC(
            [In]int p0, 
            [In]IntPtr p1, 
            [In]int p2, 
            [In][Out]IntPtr p3, 
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZAcosh", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void KC(
            [In]int p0, 
            [In]IntPtr p1, 
            [In]int p2, 
            [In][Out]IntPtr p3, 
            [In]int p4);

        /// <exclude/>
        [DllImport(os, EntryPoint = "xoZAtanh", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern void LC(
            [In]int p0, 
            [In]IntPtr p1, 
            [In]int p2, 
            [In][Out]IntPtr p3, 
            [In]int p4);
        #endregion
        #endregion
        #endregion
    }
}
