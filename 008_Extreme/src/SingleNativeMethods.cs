/*
 * Declares the managed entry points into one native single-precision math library. It covers BLAS
 * levels 1 to 3; LAPACK-style factorizations, solves, inverses, norms, condition estimates,
 * eigenvalue and singular value routines; FFT descriptors and transforms; compressed-column sparse
 * kernels; and element-wise vector functions, for real and complex data. Every method is a static
 * extern P/Invoke stub with no managed body, so all behaviour beyond marshalling happens natively.
 * Real data travels as Single arrays, complex data as raw IntPtr buffers, and complex scalars as
 * the RSB struct by value. Several groups must be called in sequence, such as taking a norm, then
 * factoring, then solving, inverting or estimating a condition number from the factorization's
 * outputs.
 */
using System;
using Extreme.Providers.Mkl;
using RSB = Extreme.NativeComplexOfSingle;

namespace Extreme
{
    /// <summary>
    /// Holds no instance state, only a constant and static extern declarations. Because it has no
    /// access modifier, it is internal to its assembly.
    /// </summary>
    class SingleNativeMethods
    {
        /// <summary>
        /// Shared by every DllImport below, and it has to be a const because attribute arguments
        /// must be compile-time constants. The runtime loads this module on the first call to any
        /// method here. A missing module or export therefore shows up at that first call, as
        /// DllNotFoundException or EntryPointNotFoundException, not at startup.
        /// </summary>
        public const string LibraryName = "Extreme.Numerics.Native.Mkl.SinglePrecision.dll";

        /// <summary>
        /// ExactSpelling makes the runtime look up each xo-prefixed export exactly as written,
        /// without trying A- or W-suffixed names. Cdecl means the caller removes the arguments from
        /// the stack, and this must match the native export or the stack is corrupted on 32-bit
        /// x86. Sscal scales a real vector in place: factor 2 turns [1, -3] into [2, -6]. Two ints
        /// follow the array where standard BLAS takes only an increment.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSSCAL", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Sscal(int p0, Single p1, Single[] p2, int p3, int p4);
		/// <summary>
		/// Computes y := a*x + y on a real vector. The destination is both read and written because
		/// its old values are part of the sum: with a = 2, x = [1, 2] and y = [10, 10], y becomes
		/// [12, 14].
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSAXPY", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Saxpy(int p0, Single p1, Single[] p2, int p3, int p4, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p5, int p6, int p7);
		/// <summary>
		/// Returns the real dot product directly as a Single instead of through an output array.
		/// For [1, 2, 3] and [4, 5, 6] it is 4 + 10 + 18 = 32.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSDOT", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern Single Sdot(int p0, Single[] p1, int p2, int p3, Single[] p4, int p5, int p6);
		/// <summary>
		/// Exchanges two real vectors element by element, so both arrays are declared as read and
		/// written. Swapping [1, 2] with [3, 4] leaves them holding [3, 4] and [1, 2].
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSSWAP", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Sswap(int p0, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p1, int p2, int p3, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p4, int p5, int p6);
		/// <summary>
		/// Copies a real vector into the destination array; only the destination is written. Under
		/// BLAS rules, a length of zero or less returns without touching either array.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSCOPY", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Scopy(int p0, Single[] p1, int p2, int p3, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p4, int p5, int p6);
		/// <summary>
		/// Returns the Euclidean norm, the square root of the sum of squares, as a Single; [3, 4]
		/// gives 5.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSNRM2", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern Single Snrm2(int p0, Single[] p1, int p2, int p3);
		/// <summary>
		/// Returns the sum of absolute values, not the plain sum: [1, -2, 3] gives 6, where the
		/// plain sum would be 2.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSASUM", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern Single Sasum(int p0, Single[] p1, int p2, int p3);
		/// <summary>
		/// Returns the position of the first entry with the largest absolute value; for [1, -7, 7]
		/// that is the -7, because ties go to the earlier index. Standard BLAS counts this index
		/// from 1, so a caller must know which base the xo export uses before indexing an array
		/// with it.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoISAMAX", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern int Isamax(int p0, Single[] p1, int p2, int p3);
		/// <summary>
		/// All four arguments are by reference because BLAS overwrites the first two inputs and
		/// writes the rotation cosine and sine into the last two. For a = 3 and b = 4 the rotation
		/// has r = 5, c = 0.6 and s = 0.8, which zeroes b when applied to the pair.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSROTG", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Srotg(ref Single p0, ref Single p1, ref Single p2, ref Single p3);
		/// <summary>
		/// Applies a plane rotation to paired real vectors, with the two trailing Single values as
		/// c and s. Each x becomes c*x + s*y and each y becomes c*y - s*x, so with c = 0 and s = 1
		/// the pair (1, 2) becomes (2, -1).
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSROT", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Srot(int p0, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p1, int p2, int p3, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p4, int p5, int p6, Single p7, Single p8);
		/// <summary>
		/// Builds a modified Givens transformation. The three ref values are the scale factors and
		/// first coordinate, which BLAS overwrites, and the plain Single is the second coordinate.
		/// The array receives the five-entry parameter block whose first entry selects the matrix
		/// form; Srotm consumes that block.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSROTMG", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Srotmg(ref Single p0, ref Single p1, ref Single p2, Single p3, Single[] p4);
		/// <summary>
		/// Applies the modified rotation described by the five-entry block from Srotmg to two real
		/// vectors in place. The block must not change between the two calls, because its flag
		/// entry decides which of its other entries are read.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSROTM", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Srotm(int p0, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p1, int p2, int p3, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p4, int p5, int p6, Single[] p7);
		/// <summary>
		/// Computes y := alpha*op(A)*x + beta*y for a general real matrix. The leading Char selects
		/// op as 'N', 'T' or 'C', and for real data the last two act alike. Under BLAS rules y is
		/// not read when beta is zero, so its old contents may be anything. Char arguments here and
		/// below are marshaled as one-byte ANSI characters because no CharSet is given.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSGEMV", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Sgemv(Char p0, int p1, int p2, Single p3, Single[] p4, int p5, int p6, Single[] p7, int p8, int p9, Single p10, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p11, int p12, int p13);
		/// <summary>
		/// Overwrites x with op(A)*x for a triangular A. The three Chars are uplo, trans and diag
		/// in BLAS order. With diag 'U' the diagonal is taken as ones and never read, so the stored
		/// diagonal may hold anything.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSTRMV", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Strmv(Char p0, Char p1, Char p2, int p3, Single[] p4, int p5, int p6, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p7, int p8, int p9);
		/// <summary>
		/// Solves op(A)*x = b for a triangular A; b goes in and the solution comes back in the same
		/// array. BLAS performs no singularity test here, so a zero on the diagonal produces
		/// infinities or NaN instead of an error. Strtrs reports that case through its status
		/// output.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSTRSV", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Strsv(Char p0, Char p1, Char p2, int p3, Single[] p4, int p5, int p6, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p7, int p8, int p9);
		/// <summary>
		/// Symmetric counterpart of Sgemv that reads only the triangle named by the leading Char,
		/// so the other triangle may hold unrelated data. For A = [[2, 1], [1, 3]], alpha = 1, beta
		/// = 0 and x = [1, 1], y becomes [3, 4].
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSSYMV", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Ssymv(Char p0, int p1, Single p2, Single[] p3, int p4, int p5, Single[] p6, int p7, int p8, Single p9, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p10, int p11, int p12);
		/// <summary>
		/// Performs the rank-one update A := alpha*x*y^T + A on a general real matrix, in place.
		/// With alpha = 1, x = [1, 2] and y = [3, 4], A gains [[3, 4], [6, 8]].
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSGER", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Sger(int p0, int p1, Single p2, Single[] p3, int p4, int p5, Single[] p6, int p7, int p8, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p9, int p10, int p11);
		/// <summary>
		/// Performs the symmetric rank-one update A := alpha*x*x^T + A but writes only the triangle
		/// chosen by the leading Char. The other triangle keeps its old values, so code that later
		/// reads the full matrix has to mirror the written half.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSSYR", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Ssyr(Char p0, int p1, Single p2, Single[] p3, int p4, int p5, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p6, int p7, int p8);
		/// <summary>
		/// Performs the symmetric rank-two update A := alpha*x*y^T + alpha*y*x^T + A, again in one
		/// triangle only. The two vector terms are added together so the result stays symmetric,
		/// although neither term alone is.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSSYR2", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Ssyr2(Char p0, int p1, Single p2, Single[] p3, int p4, int p5, Single[] p6, int p7, int p8, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p9, int p10, int p11);
		/// <summary>
		/// Multiplies a vector by a general band matrix held in band storage; the two ints after m
		/// and n are the sub- and superdiagonal counts kl and ku. BLAS keeps element (i, j) in row
		/// ku + i - j (counting from 1) of column j. A tridiagonal matrix, with kl = ku = 1,
		/// therefore needs three stored rows.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSGBMV", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Sgbmv(Char p0, int p1, int p2, int p3, int p4, Single p5, Single[] p6, int p7, int p8, Single[] p9, int p10, int p11, Single p12, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p13, int p14, int p15);
		/// <summary>
		/// Multiplies a vector in place by a triangular band matrix. The int after the three Chars
		/// is the order and the next is the number k of off-diagonals, so the band array holds k +
		/// 1 rows, for example two for a bidiagonal matrix.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSTBMV", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Stbmv(Char p0, Char p1, Char p2, int p3, int p4, Single[] p5, int p6, int p7, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p8, int p9, int p10);
		/// <summary>
		/// Solves in place with a triangular band matrix. Like Strsv it does not check for a zero
		/// diagonal; Stbtrs reports that case through a status value.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSTBSV", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Stbsv(Char p0, Char p1, Char p2, int p3, int p4, Single[] p5, int p6, int p7, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p8, int p9, int p10);
		/// <summary>
		/// Multiplies a vector by a symmetric band matrix, reading only the k + 1 stored rows of
		/// the triangle chosen by the leading Char. Beta and the output array play the same roles
		/// as in Ssymv.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSSBMV", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Ssbmv(Char p0, int p1, int p2, Single p3, Single[] p4, int p5, int p6, Single[] p7, int p8, int p9, Single p10, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p11, int p12, int p13);
		/// <summary>
		/// Computes C := alpha*op(A)*op(B) + beta*C. The three ints after the two Chars are m, n
		/// and k, so op(A) is m by k, op(B) is k by n and C is m by n. With m = 2, n = 3 and k = 4,
		/// C has 6 entries, each a sum of 4 products. As with Sgemv, a beta of zero means C is
		/// written without being read.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSGEMM", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Sgemm(Char p0, Char p1, int p2, int p3, int p4, Single p5, Single[] p6, int p7, int p8, Single[] p9, int p10, int p11, Single p12, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p13, int p14, int p15);
		/// <summary>
		/// Multiplies by a symmetric A from the side given by the first Char: 'L' gives alpha*A*B +
		/// beta*C and 'R' gives alpha*B*A + beta*C. Only the triangle named by the second Char is
		/// read. A must be m by m for 'L' and n by n for 'R'.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSSYMM", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Ssymm(Char p0, Char p1, int p2, int p3, Single p4, Single[] p5, int p6, int p7, Single[] p8, int p9, int p10, Single p11, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p12, int p13, int p14);
		/// <summary>
		/// Overwrites B with alpha*op(A)*B or alpha*B*op(A) for a triangular A; the four Chars are
		/// side, uplo, transa and diag. The product replaces B, so a caller that still needs the
		/// original B must copy it first.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSTRMM", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Strmm(Char p0, Char p1, Char p2, Char p3, int p4, int p5, Single p6, Single[] p7, int p8, int p9, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p10, int p11, int p12);
		/// <summary>
		/// Solves op(A)*X = alpha*B or X*op(A) = alpha*B for a triangular A and writes X over B,
		/// with arguments laid out as in Strmm. There is no singularity test, and with alpha = 0
		/// BLAS sets B to zero without reading A.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSTRSM", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Strsm(Char p0, Char p1, Char p2, Char p3, int p4, int p5, Single p6, Single[] p7, int p8, int p9, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p10, int p11, int p12);
		/// <summary>
		/// Computes the symmetric rank-k update C := alpha*A*A^T + beta*C, or alpha*A^T*A + beta*C
		/// when the second Char asks for a transpose. Only the triangle named by the first Char is
		/// written. A 3 by 5 A with trans 'N' yields a 3 by 3 result.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSSYRK", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Ssyrk(Char p0, Char p1, int p2, int p3, Single p4, Single[] p5, int p6, int p7, Single p8, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p9, int p10, int p11);
		/// <summary>
		/// Rank-2k form of Ssyrk, C := alpha*A*B^T + alpha*B*A^T + beta*C. It follows the same
		/// triangle and trans rules and takes two input matrices of identical shape.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSSYR2K", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Ssyr2k(Char p0, Char p1, int p2, int p3, Single p4, Single[] p5, int p6, int p7, Single[] p8, int p9, int p10, Single p11, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p12, int p13, int p14);
		/// <summary>
		/// First of the single-precision complex routines, which pass arrays as IntPtr. The caller
		/// must supply memory that stays fixed and alive for the whole call, because the garbage
		/// collector does not track a raw pointer. This one scales by a real Single, so 2 times (1
		/// + i) gives 2 + 2i.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCSSCAL", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Csscal(int p0, Single p1, IntPtr p2, int p3, int p4);
		/// <summary>
		/// Scales a complex vector by a complex scalar passed by value as the RSB struct.
		/// Multiplying 1 + i by i gives -1 + i, which a real factor such as Csscal's cannot
		/// produce.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCSCAL", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cscal(int p0, RSB p1, IntPtr p2, int p3, int p4);
		/// <summary>
		/// Computes the complex update y := a*x + y in the destination buffer. With a = i, x = [1]
		/// and y = [1], y becomes [1 + i].
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCAXPY", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Caxpy(int p0, RSB p1, IntPtr p2, int p3, int p4, IntPtr p5, int p6, int p7);
		/// <summary>
		/// Conjugates the first vector before multiplying and returns the sum of conj(x_i)*y_i as
		/// an RSB struct by value. For x = [i] and y = [i] this gives conj(i)*i = 1. This
		/// conjugated form is the one an inner product or a squared norm needs.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCDOTC", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern RSB Cdotc(int p0, IntPtr p1, int p2, int p3, IntPtr p4, int p5, int p6);
		/// <summary>
		/// Returns the unconjugated sum of x_i*y_i. The same inputs, x = [i] and y = [i], give i*i
		/// = -1, so choosing Cdotu where Cdotc is meant changes results.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCDOTU", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern RSB Cdotu(int p0, IntPtr p1, int p2, int p3, IntPtr p4, int p5, int p6);
		/// <summary>
		/// Exchanges two complex vectors in place through their pointers. Both buffers are written,
		/// so neither may be read-only memory.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCSWAP", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cswap(int p0, IntPtr p1, int p2, int p3, IntPtr p4, int p5, int p6);
		/// <summary>
		/// Copies a complex vector from the first buffer into the second; only the second buffer is
		/// written.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCCOPY", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Ccopy(int p0, IntPtr p1, int p2, int p3, IntPtr p4, int p5, int p6);
		/// <summary>
		/// Returns the Euclidean norm of a complex vector as a real Single, the square root of the
		/// summed squared moduli; [3 + 4i] gives 5.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSCNRM2", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern Single Scnrm2(int p0, IntPtr p1, int p2, int p3);
		/// <summary>
		/// Sums |re| + |im| over the entries instead of the moduli, as BLAS defines it: [3 + 4i]
		/// gives 7, not 5.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSCASUM", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern Single Scasum(int p0, IntPtr p1, int p2, int p3);
		/// <summary>
		/// Picks the entry with the largest |re| + |im|, not the largest modulus. For [3 + 4i, 6]
		/// it chooses 3 + 4i (7 against 6), although its modulus 5 is smaller. The same base
		/// question as for Isamax applies to the returned index.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoICAMAX", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern int Icamax(int p0, IntPtr p1, int p2, int p3);
		/// <summary>
		/// Applies a real plane rotation to a pair of complex vectors, with the two trailing Single
		/// values as c and s. Real and imaginary parts are mixed separately, so c and s from Srotg
		/// can be reused here.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCSROT", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Csrot(int p0, IntPtr p1, int p2, int p3, IntPtr p4, int p5, int p6, Single p7, Single p8);
		/// <summary>
		/// Computes the complex y := alpha*op(A)*x + beta*y with alpha and beta as RSB values. Here
		/// 'T' and 'C' differ because 'C' also conjugates A: A = [[i]] and x = [1] give i for 'T'
		/// but -i for 'C'.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCGEMV", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cgemv(Char p0, int p1, int p2, RSB p3, IntPtr p4, int p5, int p6, IntPtr p7, int p8, int p9, RSB p10, IntPtr p11, int p12, int p13);
		/// <summary>
		/// Multiplies a vector by a Hermitian matrix, reading the triangle named by the leading
		/// Char. The diagonal is assumed real, so any imaginary parts stored there are ignored.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCHEMV", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Chemv(Char p0, int p1, RSB p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, int p8, RSB p9, IntPtr p10, int p11, int p12);
		/// <summary>
		/// Complex triangular multiply in place, with the same uplo, trans and diag Chars as Strmv;
		/// trans 'C' multiplies by the conjugate transpose.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCTRMV", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Ctrmv(Char p0, Char p1, Char p2, int p3, IntPtr p4, int p5, int p6, IntPtr p7, int p8, int p9);
		/// <summary>
		/// Complex triangular solve in place with no singularity check, the complex twin of Strsv;
		/// Ctrtrs is the checked alternative.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCTRSV", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Ctrsv(Char p0, Char p1, Char p2, int p3, IntPtr p4, int p5, int p6, IntPtr p7, int p8, int p9);
		/// <summary>
		/// Performs the unconjugated rank-one update A := alpha*x*y^T + A on a complex matrix.
		/// Cgerc conjugates y instead.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCGERU", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cgeru(int p0, int p1, RSB p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, int p8, IntPtr p9, int p10, int p11);
		/// <summary>
		/// Performs the conjugated rank-one update A := alpha*x*y^H + A. For x = [1], y = [i] and
		/// alpha = 1 it adds -i to A, where Cgeru would add i.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCGERC", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cgerc(int p0, int p1, RSB p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, int p8, IntPtr p9, int p10, int p11);
		/// <summary>
		/// Performs the Hermitian rank-one update A := alpha*x*x^H + A. Alpha is a real Single
		/// rather than RSB because only a real multiple of x*x^H keeps A Hermitian. BLAS sets the
		/// imaginary parts of the diagonal to zero.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCHER", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cher(Char p0, int p1, Single p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, int p8);
		/// <summary>
		/// Performs the Hermitian rank-two update A := alpha*x*y^H + conj(alpha)*y*x^H + A. Alpha
		/// may be complex because the second term uses its conjugate, which keeps the sum
		/// Hermitian.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCHER2", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cher2(Char p0, int p1, RSB p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, int p8, IntPtr p9, int p10, int p11);
		/// <summary>
		/// Complex triangular band multiply in place; the band storage and the k + 1 row count
		/// follow Stbmv.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCTBMV", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Ctbmv(Char p0, Char p1, Char p2, int p3, int p4, IntPtr p5, int p6, int p7, IntPtr p8, int p9, int p10);
		/// <summary>
		/// Complex triangular band solve in place, with no check for a zero diagonal, like Stbsv;
		/// Ctbtrs reports that case.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCTBSV", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Ctbsv(Char p0, Char p1, Char p2, int p3, int p4, IntPtr p5, int p6, int p7, IntPtr p8, int p9, int p10);
		/// <summary>
		/// Computes the complex C := alpha*op(A)*op(B) + beta*C with m, n and k after the two
		/// Chars, as in Sgemm. Each Char may independently be 'N', 'T' or 'C', so A^H*B needs 'C'
		/// then 'N'.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCGEMM", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cgemm(Char p0, Char p1, int p2, int p3, int p4, RSB p5, IntPtr p6, int p7, int p8, IntPtr p9, int p10, int p11, RSB p12, IntPtr p13, int p14, int p15);
		/// <summary>
		/// Complex symmetric, not Hermitian, multiply: A equals its plain transpose, so the
		/// mirrored triangle is used without conjugation. Chemm handles Hermitian matrices.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCSYMM", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Csymm(Char p0, Char p1, int p2, int p3, RSB p4, IntPtr p5, int p6, int p7, IntPtr p8, int p9, int p10, RSB p11, IntPtr p12, int p13, int p14);
		/// <summary>
		/// Hermitian multiply from the side given by the first Char. Only one triangle of A is
		/// read, and its diagonal is taken as real.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCHEMM", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Chemm(Char p0, Char p1, int p2, int p3, RSB p4, IntPtr p5, int p6, int p7, IntPtr p8, int p9, int p10, RSB p11, IntPtr p12, int p13, int p14);
		/// <summary>
		/// Complex triangular product written over B, with side, uplo, transa and diag as in Strmm
		/// and a complex alpha passed as RSB.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCTRMM", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Ctrmm(Char p0, Char p1, Char p2, Char p3, int p4, int p5, RSB p6, IntPtr p7, int p8, int p9, IntPtr p10, int p11, int p12);
		/// <summary>
		/// Complex triangular solve for many right-hand sides at once, with the result written over
		/// B. Like Strsm, it does not check for singularity.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCTRSM", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Ctrsm(Char p0, Char p1, Char p2, Char p3, int p4, int p5, RSB p6, IntPtr p7, int p8, int p9, IntPtr p10, int p11, int p12);
		/// <summary>
		/// Complex symmetric rank-k update C := alpha*A*A^T + beta*C with both scalars complex. No
		/// conjugation takes place, so the result is symmetric, not Hermitian.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCSYRK", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Csyrk(Char p0, Char p1, int p2, int p3, RSB p4, IntPtr p5, int p6, int p7, RSB p8, IntPtr p9, int p10, int p11);
		/// <summary>
		/// Complex symmetric rank-2k update with complex alpha and beta and no conjugation,
		/// following the triangle rule of Ssyr2k.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCSYR2K", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Csyr2k(Char p0, Char p1, int p2, int p3, RSB p4, IntPtr p5, int p6, int p7, IntPtr p8, int p9, int p10, RSB p11, IntPtr p12, int p13, int p14);
		/// <summary>
		/// Hermitian rank-k update C := alpha*A*A^H + beta*C. Both scalars are Single because only
		/// real multiples keep C Hermitian, and BLAS sets the imaginary parts of C's diagonal to
		/// zero.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCHERK", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cherk(Char p0, Char p1, int p2, int p3, Single p4, IntPtr p5, int p6, int p7, Single p8, IntPtr p9, int p10, int p11);
		/// <summary>
		/// Hermitian rank-2k update C := alpha*A*B^H + conj(alpha)*B*A^H + beta*C, so alpha is
		/// complex but beta is a real Single. The conjugate pairing keeps the result Hermitian.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCHER2K", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cher2k(Char p0, Char p1, int p2, int p3, RSB p4, IntPtr p5, int p6, int p7, IntPtr p8, int p9, int p10, Single p11, IntPtr p12, int p13, int p14);
		/// <summary>
		/// Multiplies a vector by a complex band matrix. The kl, ku and band layout match Sgbmv,
		/// and alpha and beta are RSB values.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCGBMV", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cgbmv(Char p0, int p1, int p2, int p3, int p4, RSB p5, IntPtr p6, int p7, int p8, IntPtr p9, int p10, int p11, RSB p12, IntPtr p13, int p14, int p15);
		/// <summary>
		/// Returns a norm of a general real matrix chosen by LAPACK's letter in the Char: 'M'
		/// largest absolute entry, '1' or 'O' largest column sum, 'I' largest row sum, 'F' or 'E'
		/// Frobenius. For [[1, -2], [3, 4]] these give 4, 6, 7 and sqrt(30), about 5.48.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSLANGE", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern Single Slange(Char p0, int p1, int p2, Single[] p3, int p4, int p5);
		/// <summary>
		/// Returns a norm of a triangular or trapezoidal real matrix; the Chars after the norm
		/// letter are uplo and diag. With diag 'U' the diagonal counts as ones. The '1' norm of
		/// upper [[5, 2], [0, 3]] is therefore 5 normally but 3 with a unit diagonal.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSLANTR", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern Single Slantr(Char p0, Char p1, int p2, int p3, int p4, Single[] p5, int p6, int p7);
		/// <summary>
		/// Returns a norm of a symmetric real matrix from one stored triangle. Because the matrix
		/// is symmetric, the '1' and 'I' results are equal, for example 5 for [[2, -3], [-3, 1]].
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSLANSY", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern Single Slansy(Char p0, Char p1, int p2, Single[] p3, int p4, int p5);
		/// <summary>
		/// Copies all or part of a real matrix into the destination. 'U' or 'L' copies only that
		/// triangle, and any other letter copies the whole matrix; destination entries outside the
		/// copied part keep their values.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSLACPY", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Slacpy(Char p0, int p1, int p2, Single[] p3, int p4, int p5, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p6, int p7, int p8);
		/// <summary>
		/// Complex form of Slange in which entry sizes are moduli, so [[3 + 4i]] has an 'M' norm of
		/// 5.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCLANGE", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern Single Clange(Char p0, int p1, int p2, IntPtr p3, int p4, int p5);
		/// <summary>
		/// Returns a norm of a complex triangular or trapezoidal matrix, using the same norm, uplo
		/// and diag letters as Slantr.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCLANTR", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern Single Clantr(Char p0, Char p1, int p2, int p3, int p4, IntPtr p5, int p6, int p7);
		/// <summary>
		/// Returns a norm of a complex symmetric matrix from one triangle, mirrored without
		/// conjugation; Clanhe is the Hermitian variant.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCLANSY", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern Single Clansy(Char p0, Char p1, int p2, IntPtr p3, int p4, int p5);
		/// <summary>
		/// Returns a norm of a complex Hermitian matrix from one triangle. The diagonal is treated
		/// as real, so imaginary parts stored there do not contribute.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCLANHE", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern Single Clanhe(Char p0, Char p1, int p2, IntPtr p3, int p4, int p5);
		/// <summary>
		/// Copies a complex matrix, or one triangle of it, between two buffers, following the same
		/// letter rule as Slacpy.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCLACPY", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Clacpy(Char p0, int p1, int p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, int p8);
		/// <summary>
		/// Returns three ints through out parameters, so a caller needs no preallocated array;
		/// their meaning is defined by the native export.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoVersion", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void GetVersion(out int p0, out int p1, out int p2);
        /// <summary>
        /// Reads a native setting as a raw int with no managed mapping, so interpreting the number
        /// is up to the caller; SetCbwr writes the same setting.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoGetCbwr", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int GetCbwr();
        /// <summary>
        /// Counterpart of GetCbwr, passing the int through unchanged. A caller can read the current
        /// value first and restore it afterwards.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSetCbwr", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void SetCbwr(int p0);
        /// <summary>
        /// Queries a per-domain thread limit. MklDomain is marshaled as its underlying integer, so
        /// its numeric values must line up with what the native export expects.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoGetMaxThreads", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int GetMaxThreads(MklDomain p0);
        /// <summary>
        /// Sets the thread limit for one MklDomain. The int is passed through unchanged, so any
        /// check on zero or negative counts happens natively.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSetMaxThreads", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void SetMaxThreads(MklDomain p0, int p1);
        /// <summary>
        /// Frees a native FFT descriptor obtained from FftGetHandle or FftGetHandle2D. The handle
        /// is a plain IntPtr, with no finalizer or SafeHandle, so nothing releases it
        /// automatically. Release each handle exactly once and do not use it afterwards.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoFftReleaseHandle", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void FftReleaseHandle(IntPtr p0);
        /// <summary>
        /// Creates a native FFT descriptor, returns it through the out IntPtr and reports an int
        /// status as the result. The two bool arguments use default bool marshaling as a four-byte
        /// value, so the native side must take an int-sized flag. The handle is passed to every
        /// transform call below until FftReleaseHandle frees it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoFftGetHandle", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int FftGetHandle(out IntPtr p0, bool p1, bool p2, int p3, Single p4, Single p5, int p6, int p7);
        /// <summary>
        /// Forward transform from a real Single array into a complex buffer. It returns a 64-bit
        /// status, since a C# long is always eight bytes. A real input of length n has a
        /// conjugate-symmetric transform, so only n/2 + 1 of its values are independent, five for n
        /// = 8.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoFftForwardTransformRealToComplex", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern long FftForwardTransformRealToComplex(IntPtr p0, Single[] p1, int p2, int p3, IntPtr p4, int p5, int p6);
        /// <summary>
        /// Forward complex-to-complex transform between two separate complex buffers, leaving the
        /// input buffer unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoFftForwardTransformComplexToComplex", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern long FftForwardTransformComplexToComplex(IntPtr p0, IntPtr p1, int p2, int p3, IntPtr p4, int p5, int p6);
        /// <summary>
        /// Forward transform that overwrites its single data buffer with the result. That buffer
        /// must be large enough for the output layout the descriptor produces.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoFftForwardTransformInPlace", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern long FftForwardTransformInPlace(IntPtr p0, IntPtr p1, int p2, int p3);
		/// <summary>
		/// Backward transform from complex data into a real Single array. It consumes the
		/// conjugate-symmetric half that the real-to-complex forward call produces.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoFftBackwardTransformComplexToReal", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern long FftBackwardTransformComplexToReal(IntPtr p0, IntPtr p1, int p2, int p3, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p4, int p5, int p6);
		/// <summary>
		/// Backward complex-to-complex transform between separate buffers. Without scaling, a
		/// forward transform followed by this one multiplies the data by the length, for example by
		/// 8 when n = 8.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoFftBackwardTransformComplexToComplex", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern long FftBackwardTransformComplexToComplex(IntPtr p0, IntPtr p1, int p2, int p3, IntPtr p4, int p5, int p6);
		/// <summary>
		/// Backward transform in place, the inverse direction of FftForwardTransformInPlace on the
		/// same descriptor.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoFftBackwardTransformInPlace", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern long FftBackwardTransformInPlace(IntPtr p0, IntPtr p1, int p2, int p3);
		/// <summary>
		/// Two-dimensional counterpart of FftGetHandle that takes one more int. Its handle is also
		/// freed with FftReleaseHandle.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoFftGetHandle2D", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern int FftGetHandle2D(out IntPtr p0, bool p1, bool p2, int p3, int p4, Single p5, Single p6, int p7, int p8);
        /// <summary>
        /// 2D forward transform from real input to complex output. Conjugate symmetry again halves
        /// one dimension, so an 8 by 8 real input has 8 by 5 independent values.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoFftForwardTransformRealToComplex2D", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern long FftForwardTransformRealToComplex2D(IntPtr p0, Single[] p1, int p2, int p3, IntPtr p4, int p5, int p6);
        /// <summary>
        /// 2D forward complex-to-complex transform between separate buffers.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoFftForwardTransformComplexToComplex2D", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern long FftForwardTransformComplexToComplex2D(IntPtr p0, IntPtr p1, int p2, int p3, IntPtr p4, int p5, int p6);
        /// <summary>
        /// 2D forward transform in place in one complex buffer.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoFftForwardTransformInPlace2D", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern long FftForwardTransformInPlace2D(IntPtr p0, IntPtr p1, int p2, int p3);
		/// <summary>
		/// 2D backward transform from complex data into a real Single array, the inverse of the
		/// real-to-complex forward call.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoFftBackwardTransformComplexToReal2D", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern long FftBackwardTransformComplexToReal2D(IntPtr p0, IntPtr p1, int p2, int p3, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p4, int p5, int p6);
		/// <summary>
		/// 2D backward complex-to-complex transform between separate buffers.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoFftBackwardTransformComplexToComplex2D", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern long FftBackwardTransformComplexToComplex2D(IntPtr p0, IntPtr p1, int p2, int p3, IntPtr p4, int p5, int p6);
		/// <summary>
		/// 2D backward transform in place. As in one dimension, an unscaled forward and backward
		/// pair multiplies the data by the element count, 64 for an 8 by 8 grid.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoFftBackwardTransformInPlace2D", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern long FftBackwardTransformInPlace2D(IntPtr p0, IntPtr p1, int p2, int p3);
		/// <summary>
		/// Computes the LU factorization with partial pivoting, A = P*L*U, over A and records the
		/// row interchanges in the int array. The trailing out int follows LAPACK's status
		/// convention: 0 for success, -i when argument i was invalid, and i &gt; 0 when U(i,i) is
		/// exactly zero. In the last case the factors are complete but a later solve would divide
		/// by zero. Take any norm Sgecon needs with Slange first, because A is overwritten.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSGETRF", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Sgetrf(int p0, int p1, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p2, int p3, int p4, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] int[] p5, int p6, out int p7);
		/// <summary>
		/// Computes the QR factorization A = Q*R. R ends up on and above the diagonal, and Q is
		/// kept as min(m, n) Householder reflectors below the diagonal, with their scalars in the
		/// second array. For a 5 by 3 A that array needs 3 entries. Sormqr applies Q from these
		/// pieces without forming it.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSGEQRF", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Sgeqrf(int p0, int p1, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p2, int p3, int p4, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p5, int p6, out int p7);
		/// <summary>
		/// Computes QR with column pivoting, A*P = Q*R, and stores the permutation in the int
		/// array. Under LAPACK rules a nonzero entry on input fixes that column to the front and a
		/// zero lets it move. The array must therefore be set before the call, not merely
		/// allocated.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSGEQP3", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Sgeqp3(int p0, int p1, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p2, int p3, int p4, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] int[] p5, int p6, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p7, int p8, out int p9);
		/// <summary>
		/// Multiplies a matrix in place by Q or Q^T from a Sgeqrf result; the two Chars are side
		/// and trans. The reflector matrix and the scalar array must be the unchanged output of one
		/// Sgeqrf call. The int after m and n is the reflector count, at most the smaller original
		/// dimension.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSORMQR", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Sormqr(Char p0, Char p1, int p2, int p3, int p4, Single[] p5, int p6, int p7, Single[] p8, int p9, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p10, int p11, int p12, out int p13);
		/// <summary>
		/// Computes the RQ factorization A = R*Q. Its reflectors and scalars sit in different
		/// positions than Sgeqrf's, so the result works only with Sormrq.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSGERQF", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Sgerqf(int p0, int p1, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p2, int p3, int p4, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p5, int p6, out int p7);
		/// <summary>
		/// Applies the Q of an Sgerqf factorization. Pairing it with a QR, QL or LQ result gives
		/// wrong numbers without any error status, because the storage patterns differ.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSORMRQ", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Sormrq(Char p0, Char p1, int p2, int p3, int p4, Single[] p5, int p6, int p7, Single[] p8, int p9, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p10, int p11, int p12, out int p13);
		/// <summary>
		/// Computes the QL factorization A = Q*L, stored in its own pattern; pair it with Sormql.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSGEQLF", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Sgeqlf(int p0, int p1, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p2, int p3, int p4, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p5, int p6, out int p7);
		/// <summary>
		/// Applies Q from Sgeqlf to a matrix in place, with side and trans as in Sormqr.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSORMQL", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Sormql(Char p0, Char p1, int p2, int p3, int p4, Single[] p5, int p6, int p7, Single[] p8, int p9, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p10, int p11, int p12, out int p13);
		/// <summary>
		/// Computes the LQ factorization A = L*Q, the transposed pattern of QR, suited to matrices
		/// with more columns than rows; pair it with Sormlq.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSGELQF", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void Sgelqf(int p0, int p1, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p2, int p3, int p4, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p5, int p6, out int p7);
        /// <summary>
        /// Applies Q from Sgelqf in place. For an underdetermined system, a minimum-norm solution
        /// follows from a triangular solve with L and then Q^T from this call.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSORMLQ", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void Sormlq(Char p0, Char p1, int p2, int p3, int p4, Single[] p5, int p6, int p7, Single[] p8, int p9, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p10, int p11, int p12, out int p13);
        /// <summary>
        /// Solves op(A)*X = B from Sgetrf's factors and pivots and overwrites B with X. The Char
        /// picks 'N', 'T' or 'C', and the int after the order is the number of right-hand sides.
        /// The factor array and the pivots must be exactly as Sgetrf left them.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSGETRS", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Sgetrs(Char p0, int p1, int p2, Single[] p3, int p4, int p5, int[] p6, int p7, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p8, int p9, int p10, out int p11);
		/// <summary>
		/// Replaces Sgetrf's factors with the inverse of the original matrix. A positive status
		/// means U(i,i) is zero and no inverse exists. For a single system, solving with Sgetrs
		/// avoids forming the inverse.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSGETRI", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Sgetri(int p0, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p1, int p2, int p3, int[] p4, int p5, out int p6);
		/// <summary>
		/// Estimates the reciprocal condition number from Sgetrf's factors and the original
		/// matrix's norm, passed as the Single before the out result. The Char must name the norm,
		/// '1'/'O' or 'I', that Slange used. A result near 1e-8 means about eight digits may be
		/// lost, more than single precision holds.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSGECON", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Sgecon(Char p0, int p1, Single[] p2, int p3, int p4, Single p5, out Single p6, out int p7);
		/// <summary>
		/// Solves a triangular system in place for several right-hand sides but, unlike Strsm,
		/// checks the diagonal first. A status i &gt; 0 means A(i,i) is zero and no solution was
		/// computed.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSTRTRS", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Strtrs(Char p0, Char p1, Char p2, int p3, int p4, Single[] p5, int p6, int p7, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p8, int p9, int p10, out int p11);
		/// <summary>
		/// Inverts a triangular matrix in place. A zero diagonal entry is reported as a positive
		/// status, and the array then does not hold an inverse.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSTRTRI", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Strtri(Char p0, Char p1, int p2, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p3, int p4, int p5, out int p6);
		/// <summary>
		/// Estimates the reciprocal condition number of a triangular matrix. Unlike Sgecon it takes
		/// no norm argument, because the norm is computed from the triangle itself.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSTRCON", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Strcon(Char p0, Char p1, Char p2, int p3, Single[] p4, int p5, int p6, out Single p7, out int p8);
		/// <summary>
		/// Computes the Cholesky factorization of a symmetric positive definite matrix into the
		/// triangle named by the Char. A positive status i means the leading minor of order i is
		/// not positive definite. For [[1, 2], [2, 1]], whose determinant is -3, i is 2.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSPOTRF", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Spotrf(Char p0, int p1, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p2, int p3, int p4, out int p5);
		/// <summary>
		/// Turns a Spotrf factor into the inverse of the original matrix, written only to the same
		/// triangle.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSPOTRI", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Spotri(Char p0, int p1, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p2, int p3, int p4, out int p5);
		/// <summary>
		/// Solves with a Spotrf factor and overwrites the right-hand sides. The Char must match the
		/// one used to factor, or the wrong triangle is read.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSPOTRS", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Spotrs(Char p0, int p1, int p2, Single[] p3, int p4, int p5, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p6, int p7, int p8, out int p9);
		/// <summary>
		/// Estimates the condition number from a Cholesky factor and the original matrix's 1-norm.
		/// That norm must be taken with Slansy before Spotrf overwrites the matrix.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSPOCON", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Spocon(Char p0, int p1, Single[] p2, int p3, int p4, Single p5, out Single p6, out int p7);
		/// <summary>
		/// Computes the symmetric indefinite factorization with Bunch-Kaufman pivoting. In LAPACK's
		/// pivot array a negative entry marks a 2 by 2 diagonal block. A positive status means a
		/// diagonal block is exactly singular.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSSYTRF", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Ssytrf(Char p0, int p1, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p2, int p3, int p4, int[] p5, int p6, out int p7);
		/// <summary>
		/// Computes the inverse from a Ssytrf factorization and needs its unchanged pivot array.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSSYTRI", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Ssytri(Char p0, int p1, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p2, int p3, int p4, int[] p5, int p6, out int p7);
		/// <summary>
		/// Solves with Ssytrf's factor and pivots and overwrites the right-hand sides; the Char
		/// must match the factorization.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSSYTRS", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Ssytrs(Char p0, int p1, int p2, Single[] p3, int p4, int p5, int[] p6, int p7, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p8, int p9, int p10, out int p11);
		/// <summary>
		/// Estimates the condition number from Ssytrf's factor and pivots plus the original
		/// matrix's 1-norm, taken with Slansy before factoring.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSSYCON", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Ssycon(Char p0, int p1, Single[] p2, int p3, int p4, int[] p5, int p6, Single p7, out Single p8, out int p9);
		/// <summary>
		/// Computes the LU factorization of a band matrix with kl sub- and ku superdiagonals.
		/// Partial pivoting causes fill-in, so LAPACK needs 2*kl + ku + 1 stored rows instead of kl
		/// + ku + 1. A tridiagonal matrix therefore needs 4 rows, and the extra kl rows must be
		/// present on input.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSGBTRF", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Sgbtrf(int p0, int p1, int p2, int p3, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p4, int p5, int p6, int[] p7, int p8, out int p9);
		/// <summary>
		/// Solves with Sgbtrf's band factors and pivots. The kl and ku values must be the ones used
		/// to factor.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSGBTRS", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Sgbtrs(Char p0, int p1, int p2, int p3, int p4, Single[] p5, int p6, int p7, int[] p8, int p9, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p10, int p11, int p12, out int p13);
		/// <summary>
		/// Estimates the condition number of a band matrix. The Single before the out result is the
		/// original band matrix's norm, which must be taken before Sgbtrf overwrites it.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSGBCON", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Sgbcon(Char p0, int p1, int p2, int p3, Single[] p4, int p5, int p6, int[] p7, int p8, Single p9, out Single p10, out int p11);
		/// <summary>
		/// Solves a triangular band system and checks the diagonal, reporting a zero entry as a
		/// positive status.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSTBTRS", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Stbtrs(Char p0, Char p1, Char p2, int p3, int p4, int p5, Single[] p6, int p7, int p8, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p9, int p10, int p11, out int p12);
		/// <summary>
		/// Computes the Cholesky factorization of a symmetric positive definite band matrix with kd
		/// off-diagonals in kd + 1 rows. Without pivoting there is no fill-in, so unlike Sgbtrf it
		/// needs no extra rows.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSPBTRF", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Spbtrf(Char p0, int p1, int p2, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p3, int p4, int p5, out int p6);
		/// <summary>
		/// Solves with the Spbtrf factor and overwrites the right-hand sides. The uplo and kd
		/// values must match the factorization.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSPBTRS", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Spbtrs(Char p0, int p1, int p2, int p3, Single[] p4, int p5, int p6, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p7, int p8, int p9, out int p10);
		/// <summary>
		/// Estimates the condition number from a band Cholesky factor and the original matrix's
		/// 1-norm.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSPBCON", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Spbcon(Char p0, int p1, int p2, Single[] p3, int p4, int p5, Single p6, out Single p7, out int p8);
		/// <summary>
		/// Computes the singular value decomposition by divide and conquer. The leading Char
		/// chooses which singular vectors are formed: 'A' all, 'S' the leading min(m, n), 'O'
		/// overwriting A, 'N' none. Singular values come back in descending order, so for diag(3,
		/// 5) the array holds 5 then 3.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSGESDD", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Sgesdd(Char p0, int p1, int p2, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p3, int p4, int p5, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p6, int p7, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p8, int p9, int p10, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p11, int p12, int p13, out int p14);
		/// <summary>
		/// Computes the generalized SVD of the pair (A, B). The two out ints after the dimensions
		/// are LAPACK's k and l, which set how many leading entries of the two value arrays and of
		/// the factor blocks carry meaning.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSGGSVD3", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Sggsvd3(Char p0, Char p1, Char p2, int p3, int p4, int p5, out int p6, out int p7, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p8, int p9, int p10, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p11, int p12, int p13, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p14, int p15, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p16, int p17, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p18, int p19, int p20, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p21, int p22, int p23, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p24, int p25, int p26, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] int[] p27, int p28, out int p29);
		/// <summary>
		/// Computes the eigenvalues, and with 'V' the eigenvectors, of a symmetric matrix by divide
		/// and conquer. Eigenvalues come back in ascending order, so [[2, 1], [1, 2]] yields 1 then
		/// 3, and the eigenvectors replace A.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSSYEVD", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Ssyevd(Char p0, Char p1, int p2, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p3, int p4, int p5, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p6, int p7, out int p8);
		/// <summary>
		/// Computes the eigenvalues of a general real matrix into separate real and imaginary
		/// arrays, with left and right eigenvectors chosen by the two Chars. A complex pair
		/// occupies consecutive positions, positive imaginary part first: [[0, -1], [1, 0]] gives i
		/// then -i.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSGEEV", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Sgeev(Char p0, Char p1, int p2, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p3, int p4, int p5, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p6, int p7, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p8, int p9, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p10, int p11, int p12, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p13, int p14, int p15, out int p16);
		/// <summary>
		/// Solves the generalized eigenproblem A*x = lambda*B*x. Each eigenvalue comes back as a
		/// ratio of alpha (real and imaginary arrays) to beta. A beta of zero stands for an
		/// infinite eigenvalue instead of causing a division by zero.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSGGEV", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Sggev(Char p0, Char p1, int p2, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p3, int p4, int p5, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p6, int p7, int p8, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p9, int p10, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p11, int p12, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p13, int p14, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p15, int p16, int p17, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p18, int p19, int p20, out int p21);
		/// <summary>
		/// Solves a symmetric-definite generalized eigenproblem where the leading int picks the
		/// form: 1 for A*x = lambda*B*x, 2 for A*B*x = lambda*x, 3 for B*A*x = lambda*x. B must be
		/// positive definite. A status above n signals that B failed its Cholesky factorization.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSSYGVD", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Ssygvd(int p0, Char p1, Char p2, int p3, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p4, int p5, int p6, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p7, int p8, int p9, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p10, int p11, out int p12);
		/// <summary>
		/// Computes the complex LU factorization with partial pivoting in the caller's buffer; its
		/// status values follow Sgetrf.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCGETRF", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cgetrf(int p0, int p1, IntPtr p2, int p3, int p4, int[] p5, int p6, out int p7);
		/// <summary>
		/// Solves with Cgetrf's factors. Here 'T' and 'C' differ, and 'C' solves with the conjugate
		/// transpose.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCGETRS", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cgetrs(Char p0, int p1, int p2, IntPtr p3, int p4, int p5, int[] p6, int p7, IntPtr p8, int p9, int p10, out int p11);
		/// <summary>
		/// Computes the complex inverse from Cgetrf's factors and its unchanged pivots.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCGETRI", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cgetri(int p0, IntPtr p1, int p2, int p3, int[] p4, int p5, out int p6);
		/// <summary>
		/// Estimates the complex condition number. It needs the original matrix's norm, taken with
		/// Clange before Cgetrf overwrites the matrix.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCGECON", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cgecon(Char p0, int p1, IntPtr p2, int p3, int p4, Single p5, out Single p6, out int p7);
		/// <summary>
		/// Computes the complex QR factorization. The reflector scalars go to a second complex
		/// buffer of min(m, n) entries and are applied with Cunmqr.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCGEQRF", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cgeqrf(int p0, int p1, IntPtr p2, int p3, int p4, IntPtr p5, int p6, out int p7);
		/// <summary>
		/// Computes the complex RQ factorization; pair it with Cunmrq.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCGERQF", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cgerqf(int p0, int p1, IntPtr p2, int p3, int p4, IntPtr p5, int p6, out int p7);
		/// <summary>
		/// Computes the complex QL factorization; pair it with Cunmql.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCGEQLF", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cgeqlf(int p0, int p1, IntPtr p2, int p3, int p4, IntPtr p5, int p6, out int p7);
		/// <summary>
		/// Computes the complex LQ factorization; pair it with Cunmlq.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCGELQF", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cgelqf(int p0, int p1, IntPtr p2, int p3, int p4, IntPtr p5, int p6, out int p7);
		/// <summary>
		/// Solves a complex triangular system with the diagonal check of Strtrs.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCTRTRS", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Ctrtrs(Char p0, Char p1, Char p2, int p3, int p4, IntPtr p5, int p6, int p7, IntPtr p8, int p9, int p10, out int p11);
		/// <summary>
		/// Inverts a complex triangular matrix in place, reporting a zero diagonal as a positive
		/// status.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCTRTRI", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Ctrtri(Char p0, Char p1, int p2, IntPtr p3, int p4, int p5, out int p6);
		/// <summary>
		/// Estimates the condition number of a complex triangular matrix; the estimate is a real
		/// Single.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCTRCON", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Ctrcon(Char p0, Char p1, Char p2, int p3, IntPtr p4, int p5, int p6, out Single p7, out int p8);
		/// <summary>
		/// Computes the Cholesky factorization of a Hermitian positive definite matrix, A = U^H*U
		/// or L*L^H. Its positive status means the same as in Spotrf.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCPOTRF", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cpotrf(Char p0, int p1, IntPtr p2, int p3, int p4, out int p5);
		/// <summary>
		/// Computes the inverse of the original matrix from a Cpotrf factor, in one triangle.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCPOTRI", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cpotri(Char p0, int p1, IntPtr p2, int p3, int p4, out int p5);
		/// <summary>
		/// Solves with a Cpotrf factor; the uplo Char must match the factorization.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCPOTRS", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cpotrs(Char p0, int p1, int p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, int p8, out int p9);
		/// <summary>
		/// Estimates the condition number from a Cpotrf factor and the original matrix's 1-norm,
		/// taken with Clanhe before factoring.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCPOCON", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cpocon(Char p0, int p1, IntPtr p2, int p3, int p4, Single p5, out Single p6, out int p7);
		/// <summary>
		/// Computes the Hermitian indefinite factorization with Bunch-Kaufman pivoting; pivot
		/// encoding and status follow Ssytrf.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCHETRF", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Chetrf(Char p0, int p1, IntPtr p2, int p3, int p4, int[] p5, int p6, out int p7);
		/// <summary>
		/// Computes the inverse from a Chetrf factorization and its unchanged pivots.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCHETRI", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Chetri(Char p0, int p1, IntPtr p2, int p3, int p4, int[] p5, int p6, out int p7);
		/// <summary>
		/// Solves with Chetrf's factor and pivots and overwrites the right-hand sides.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCHETRS", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Chetrs(Char p0, int p1, int p2, IntPtr p3, int p4, int p5, int[] p6, int p7, IntPtr p8, int p9, int p10, out int p11);
		/// <summary>
		/// Estimates the condition number from Chetrf's output and the original matrix's norm.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCHECON", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Checon(Char p0, int p1, IntPtr p2, int p3, int p4, int[] p5, int p6, Single p7, out Single p8, out int p9);
		/// <summary>
		/// Computes the complex band LU factorization, which needs 2*kl + ku + 1 stored rows like
		/// Sgbtrf.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCGBTRF", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cgbtrf(int p0, int p1, int p2, int p3, IntPtr p4, int p5, int p6, int[] p7, int p8, out int p9);
		/// <summary>
		/// Solves with Cgbtrf's factors and pivots, using the same kl and ku.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCGBTRS", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cgbtrs(Char p0, int p1, int p2, int p3, int p4, IntPtr p5, int p6, int p7, int[] p8, int p9, IntPtr p10, int p11, int p12, out int p13);
		/// <summary>
		/// Estimates the condition number of a complex band matrix from its factors and the norm
		/// taken before factoring.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCGBCON", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cgbcon(Char p0, int p1, int p2, int p3, IntPtr p4, int p5, int p6, int[] p7, int p8, Single p9, out Single p10, out int p11);
		/// <summary>
		/// Solves a complex triangular band system, reporting a zero diagonal as a positive status.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCTBTRS", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Ctbtrs(Char p0, Char p1, Char p2, int p3, int p4, int p5, IntPtr p6, int p7, int p8, IntPtr p9, int p10, int p11, out int p12);
		/// <summary>
		/// Computes the Cholesky factorization of a Hermitian positive definite band matrix in kd +
		/// 1 rows, with no extra fill-in rows.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCPBTRF", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cpbtrf(Char p0, int p1, int p2, IntPtr p3, int p4, int p5, out int p6);
		/// <summary>
		/// Solves with a Cpbtrf factor, using the same uplo and kd.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCPBTRS", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cpbtrs(Char p0, int p1, int p2, int p3, IntPtr p4, int p5, int p6, IntPtr p7, int p8, int p9, out int p10);
		/// <summary>
		/// Estimates the condition number from a complex band Cholesky factor and the original
		/// 1-norm.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCPBCON", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cpbcon(Char p0, int p1, int p2, IntPtr p3, int p4, int p5, Single p6, out Single p7, out int p8);
		/// <summary>
		/// Applies the unitary Q from Cgeqrf in place. For complex data the trans letter is 'N' or
		/// 'C' under LAPACK rules.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCUNMQR", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cunmqr(Char p0, Char p1, int p2, int p3, int p4, IntPtr p5, int p6, int p7, IntPtr p8, int p9, IntPtr p10, int p11, int p12, out int p13);
		/// <summary>
		/// Applies the unitary Q from Cgerqf; only an RQ result is valid here.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCUNMRQ", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cunmrq(Char p0, Char p1, int p2, int p3, int p4, IntPtr p5, int p6, int p7, IntPtr p8, int p9, IntPtr p10, int p11, int p12, out int p13);
		/// <summary>
		/// Applies the unitary Q from Cgeqlf; only a QL result is valid here.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCUNMQL", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cunmql(Char p0, Char p1, int p2, int p3, int p4, IntPtr p5, int p6, int p7, IntPtr p8, int p9, IntPtr p10, int p11, int p12, out int p13);
		/// <summary>
		/// Applies the unitary Q from Cgelqf; only an LQ result is valid here.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCUNMLQ", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cunmlq(Char p0, Char p1, int p2, int p3, int p4, IntPtr p5, int p6, int p7, IntPtr p8, int p9, IntPtr p10, int p11, int p12, out int p13);
		/// <summary>
		/// Returns complex eigenvalues in one complex buffer instead of split real and imaginary
		/// arrays as in Sgeev. Eigenvector selection works as in Sgeev.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCGEEV", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cgeev(Char p0, Char p1, int p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, IntPtr p8, int p9, int p10, IntPtr p11, int p12, int p13, out int p14);
		/// <summary>
		/// Returns complex generalized eigenvalues as alpha/beta pairs, where a beta of zero stands
		/// for an infinite eigenvalue, as in Sggev.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCGGEV", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cggev(Char p0, Char p1, int p2, IntPtr p3, int p4, int p5, IntPtr p6, int p7, int p8, IntPtr p9, int p10, IntPtr p11, int p12, IntPtr p13, int p14, int p15, IntPtr p16, int p17, int p18, out int p19);
		/// <summary>
		/// Hermitian eigenvalues are real, so they come back in ascending order in a Single array,
		/// while the eigenvectors overwrite the complex buffer.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCHEEVD", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cheevd(Char p0, Char p1, int p2, IntPtr p3, int p4, int p5, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p6, int p7, out int p8);
		/// <summary>
		/// Solves a Hermitian-definite generalized eigenproblem with the same itype forms and
		/// status rule as Ssygvd; its eigenvalues are real Singles.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCHEGVD", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Chegvd(int p0, Char p1, Char p2, int p3, IntPtr p4, int p5, int p6, IntPtr p7, int p8, int p9, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p10, int p11, out int p12);
		/// <summary>
		/// Computes the complex SVD. Singular values are real and descending in a Single array, and
		/// the vectors go to complex buffers.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCGESDD", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cgesdd(Char p0, int p1, int p2, IntPtr p3, int p4, int p5, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p6, int p7, IntPtr p8, int p9, int p10, IntPtr p11, int p12, int p13, out int p14);
		/// <summary>
		/// Computes the complex generalized SVD. The two value arrays are real Singles, and k and l
		/// come back through out ints as in Sggsvd3.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCGGSVD3", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cggsvd3(Char p0, Char p1, Char p2, int p3, int p4, int p5, out int p6, out int p7, IntPtr p8, int p9, int p10, IntPtr p11, int p12, int p13, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p14, int p15, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p16, int p17, IntPtr p18, int p19, int p20, IntPtr p21, int p22, int p23, IntPtr p24, int p25, int p26, int[] p27, int p28, out int p29);
		/// <summary>
		/// Sparse gather: copies the dense-vector entries listed in the int index array into a
		/// compact array, one per index. With dense [10, 20, 30] and indices selecting the second
		/// and third entries, the compact array becomes [20, 30].
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSGTHR", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Sgthr(int p0, Single[] p1, int p2, int p3, Single[] p4, int p5, int[] p6, int p7);
		/// <summary>
		/// Gathers like Sgthr and then zeroes the gathered dense entries, so from [10, 20, 30] the
		/// dense vector becomes [10, 0, 0].
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSGTHRZ", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Sgthrz(int p0, Single[] p1, int p2, int p3, Single[] p4, int p5, int[] p6, int p7);
		/// <summary>
		/// Multiplies a dense vector by a sparse matrix in compressed sparse column form: values,
		/// row indices, and column start and end offsets in the three int arrays. With zero-based
		/// indices, [[1, 0], [2, 3]] is stored as values [1, 2, 3], rows [0, 1, 1], starts [0, 2]
		/// and ends [2, 3]. The leading IntPtr passes through to the native export unchanged.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSCSCMV", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Scscmv(IntPtr p0, Char p1, int p2, int p3, Single p4, Char p5, Char p6, Char p7, Single[] p8, int[] p9, int[] p10, int[] p11, Single[] p12, int p13, Single p14, Single[] p15, int p16);
		/// <summary>
		/// Solves a triangular system with a compressed-column sparse matrix whose arrays follow
		/// Scscmv's layout.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSCSCSV", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Scscsv(IntPtr p0, Char p1, int p2, Single p3, Char p4, Char p5, Char p6, Single[] p7, int[] p8, int[] p9, int[] p10, Single[] p11, int p12, Single[] p13, int p14);
		/// <summary>
		/// Solves a sparse triangular system for several right-hand sides held in a dense matrix.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSCSCSM", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Scscsm(IntPtr p0, Char p1, int p2, int p3, Single p4, Char p5, Char p6, Char p7, Single[] p8, int[] p9, int[] p10, int[] p11, Single[] p12, int p13, int p14, Single[] p15, int p16, int p17);
		/// <summary>
		/// Multiplies a dense matrix by a compressed-column sparse matrix, the multi-column form of
		/// Scscmv, with alpha and beta scaling.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSCSCMM", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Scscmm(IntPtr p0, Char p1, int p2, int p3, int p4, Single p5, Char p6, Char p7, Char p8, Single[] p9, int[] p10, int[] p11, int[] p12, Single[] p13, int p14, int p15, Single p16, Single[] p17, int p18, int p19);
		/// <summary>
		/// Complex sparse gather from a dense buffer into a compact buffer by index, like Sgthr.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCGTHR", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cgthr(int p0, IntPtr p1, int p2, int p3, IntPtr p4, int p5, int[] p6, int p7);
		/// <summary>
		/// Complex gather that also zeroes the gathered dense entries, like Sgthrz.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCGTHRZ", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Cgthrz(int p0, IntPtr p1, int p2, int p3, IntPtr p4, int p5, int[] p6, int p7);
		/// <summary>
		/// Complex compressed-column sparse matrix times a vector, with alpha and beta as RSB
		/// values.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCCSCMV", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Ccscmv(IntPtr p0, Char p1, int p2, int p3, RSB p4, Char p5, Char p6, Char p7, IntPtr p8, int[] p9, int[] p10, int[] p11, IntPtr p12, int p13, RSB p14, IntPtr p15, int p16);
		/// <summary>
		/// Complex sparse triangular solve with a single right-hand side.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCCSCSV", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Ccscsv(IntPtr p0, Char p1, int p2, RSB p3, Char p4, Char p5, Char p6, IntPtr p7, int[] p8, int[] p9, int[] p10, IntPtr p11, int p12, IntPtr p13, int p14);
		/// <summary>
		/// Complex sparse triangular solve for several right-hand sides.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCCSCSM", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Ccscsm(IntPtr p0, Char p1, int p2, int p3, RSB p4, Char p5, Char p6, Char p7, IntPtr p8, int[] p9, int[] p10, int[] p11, IntPtr p12, int p13, int p14, IntPtr p15, int p16, int p17);
		/// <summary>
		/// Complex compressed-column sparse matrix times a dense matrix.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCCSCMM", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void Ccscmm(IntPtr p0, Char p1, int p2, int p3, int p4, RSB p5, Char p6, Char p7, Char p8, IntPtr p9, int[] p10, int[] p11, int[] p12, IntPtr p13, int p14, int p15, RSB p16, IntPtr p17, int p18, int p19);
        /// <summary>
        /// Element-wise product of two real arrays into a third, not a dot product: [1, 2] times
        /// [3, 4] gives [3, 8]. An int follows each array.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSMultiply", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void SMultiply(int p0, Single[] p1, int p2, Single[] p3, int p4, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p5, int p6);
        /// <summary>
        /// Element-wise quotient; [3, 8] divided by [3, 4] gives [1, 2].
        /// </summary>
        [System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSDivide", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void SDivide(int p0, Single[] p1, int p2, Single[] p3, int p4, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p5, int p6);
        /// <summary>
        /// Element-wise absolute value; [-1.5, 2] gives [1.5, 2].
        /// </summary>
        [System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSAbs", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void SAbs(int p0, Single[] p1, int p2, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p3, int p4);
        /// <summary>
        /// Element-wise e^x; [0, 1] gives [1, about 2.718].
        /// </summary>
        [System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSExp", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void SExp(int p0, Single[] p1, int p2, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p3, int p4);
        /// <summary>
        /// Element-wise natural logarithm; [1, e] gives [0, 1].
        /// </summary>
        [System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSLog", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void SLog(int p0, Single[] p1, int p2, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p3, int p4);
        /// <summary>
        /// Element-wise square root; [4, 9] gives [2, 3].
        /// </summary>
        [System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSSqrt", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void SSqrt(int p0, Single[] p1, int p2, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p3, int p4);
        /// <summary>
        /// Raises each element to the power given by the int between the two arrays, where SPowx
        /// takes a Single. With exponent 3, [2, -1] gives [8, -1].
        /// </summary>
        [System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSPown", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void SPown(int p0, Single[] p1, int p2, int p3, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p4, int p5);
        /// <summary>
        /// Raises each element to one shared Single power; with 0.5, [4, 9] gives [2, 3].
        /// </summary>
        [System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSPowx", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void SPowx(int p0, Single[] p1, int p2, Single p3, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p4, int p5);
        /// <summary>
        /// Element-wise sqrt(a^2 + b^2) over two arrays; [3] and [4] give [5].
        /// </summary>
        [System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSHypot", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern void SHypot(int p0, Single[] p1, int p2, Single[] p3, int p4, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p5, int p6);
        /// <summary>
        /// Element-wise sine in radians; [0, pi/2] gives [0, 1].
        /// </summary>
        [System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSSin", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void SSin(int p0, Single[] p1, int p2, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p3, int p4);
		/// <summary>
		/// Element-wise cosine in radians; [0, pi] gives [1, -1].
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSCos", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void SCos(int p0, Single[] p1, int p2, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p3, int p4);
		/// <summary>
		/// Element-wise tangent in radians; [pi/4] gives [1].
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSTan", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void STan(int p0, Single[] p1, int p2, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p3, int p4);
		/// <summary>
		/// Element-wise hyperbolic sine; [0] gives [0].
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSSinh", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void SSinh(int p0, Single[] p1, int p2, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p3, int p4);
		/// <summary>
		/// Element-wise hyperbolic cosine; [0] gives [1].
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSCosh", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void SCosh(int p0, Single[] p1, int p2, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p3, int p4);
		/// <summary>
		/// Element-wise hyperbolic tangent, whose results lie strictly between -1 and 1.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSTanh", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void STanh(int p0, Single[] p1, int p2, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p3, int p4);
		/// <summary>
		/// Element-wise arcsine in radians; [1] gives [pi/2].
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSAsin", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void SAsin(int p0, Single[] p1, int p2, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p3, int p4);
		/// <summary>
		/// Element-wise arccosine in radians; [1] gives [0].
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSAcos", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void SAcos(int p0, Single[] p1, int p2, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p3, int p4);
		/// <summary>
		/// Element-wise arctangent; [1] gives [pi/4].
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSAtan", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void SAtan(int p0, Single[] p1, int p2, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p3, int p4);
		/// <summary>
		/// Element-wise atan2 of the first array over the second, using both signs to pick the
		/// quadrant. For 1 and -1 it gives 3*pi/4, about 2.356, where atan(-1) alone would give
		/// -pi/4.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSAtan2", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void SAtan2(int p0, Single[] p1, int p2, Single[] p3, int p4, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p5, int p6);
		/// <summary>
		/// Element-wise inverse hyperbolic sine; [0] gives [0].
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSAsinh", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void SAsinh(int p0, Single[] p1, int p2, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p3, int p4);
		/// <summary>
		/// Element-wise inverse hyperbolic cosine, real only for inputs of at least 1; [1] gives
		/// [0].
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSAcosh", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void SAcosh(int p0, Single[] p1, int p2, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p3, int p4);
		/// <summary>
		/// Element-wise inverse hyperbolic tangent, real only for inputs strictly between -1 and 1.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSAtanh", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void SAtanh(int p0, Single[] p1, int p2, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p3, int p4);
		/// <summary>
		/// Element-wise floor, rounding toward negative infinity: -1.5 becomes -2 and 1.5 becomes
		/// 1.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSFloor", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void SFloor(int p0, Single[] p1, int p2, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p3, int p4);
		/// <summary>
		/// Element-wise ceiling, rounding toward positive infinity: -1.5 becomes -1 and 1.5 becomes
		/// 2.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoSCeiling", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void SCeiling(int p0, Single[] p1, int p2, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.Out] Single[] p3, int p4);
		/// <summary>
		/// Element-wise complex product; (1 + 2i)(3 + 4i) = -5 + 10i.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCMultiply", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void CMultiply(int p0, IntPtr p1, int p2, IntPtr p3, int p4, IntPtr p5, int p6);
		/// <summary>
		/// Element-wise complex quotient; (-5 + 10i)/(3 + 4i) = 1 + 2i.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCDivide", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void CDivide(int p0, IntPtr p1, int p2, IntPtr p3, int p4, IntPtr p5, int p6);
		/// <summary>
		/// Element-wise complex exponential; exp(i*pi) = -1.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCExp", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void CExp(int p0, IntPtr p1, int p2, IntPtr p3, int p4);
		/// <summary>
		/// Element-wise complex logarithm; on the principal branch log(-1) = i*pi.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCLog", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void CLog(int p0, IntPtr p1, int p2, IntPtr p3, int p4);
		/// <summary>
		/// Element-wise complex square root; on the principal branch sqrt(-4) = 2i.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCSqrt", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void CSqrt(int p0, IntPtr p1, int p2, IntPtr p3, int p4);
		/// <summary>
		/// Raises each complex element to an int power; (1 + i)^2 = 2i.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCPown", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void CPown(int p0, IntPtr p1, int p2, int p3, IntPtr p4, int p5);
		/// <summary>
		/// Raises each complex element to one complex exponent passed as RSB; on the principal
		/// branch i^i = e^(-pi/2), about 0.208.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCPowx", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void CPowx(int p0, IntPtr p1, int p2, RSB p3, IntPtr p4, int p5);
		/// <summary>
		/// Element-wise complex sine.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCSin", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void CSin(int p0, IntPtr p1, int p2, IntPtr p3, int p4);
		/// <summary>
		/// Element-wise complex cosine.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCCos", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void CCos(int p0, IntPtr p1, int p2, IntPtr p3, int p4);
		/// <summary>
		/// Element-wise complex tangent.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCTan", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void CTan(int p0, IntPtr p1, int p2, IntPtr p3, int p4);
		/// <summary>
		/// Element-wise complex hyperbolic sine.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCSinh", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void CSinh(int p0, IntPtr p1, int p2, IntPtr p3, int p4);
		/// <summary>
		/// Element-wise complex hyperbolic cosine.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCCosh", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void CCosh(int p0, IntPtr p1, int p2, IntPtr p3, int p4);
		/// <summary>
		/// Element-wise complex hyperbolic tangent.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCTanh", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void CTanh(int p0, IntPtr p1, int p2, IntPtr p3, int p4);
		/// <summary>
		/// Element-wise complex arcsine, defined for all complex inputs, unlike the real SAsin.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCAsin", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void CAsin(int p0, IntPtr p1, int p2, IntPtr p3, int p4);
		/// <summary>
		/// Element-wise complex arccosine.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCAcos", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void CAcos(int p0, IntPtr p1, int p2, IntPtr p3, int p4);
		/// <summary>
		/// Element-wise complex arctangent.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCAtan", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void CAtan(int p0, IntPtr p1, int p2, IntPtr p3, int p4);
		/// <summary>
		/// Element-wise complex inverse hyperbolic sine.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCAsinh", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void CAsinh(int p0, IntPtr p1, int p2, IntPtr p3, int p4);
		/// <summary>
		/// Element-wise complex inverse hyperbolic cosine, defined below 1 as well, unlike SAcosh.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCAcosh", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void CAcosh(int p0, IntPtr p1, int p2, IntPtr p3, int p4);
		/// <summary>
		/// Element-wise complex inverse hyperbolic tangent, defined outside the interval from -1 to
		/// 1 as well, unlike SAtanh.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(SingleNativeMethods.LibraryName, EntryPoint = "xoCAtanh", ExactSpelling = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
		public static extern void CAtanh(int p0, IntPtr p1, int p2, IntPtr p3, int p4);
	}
}
