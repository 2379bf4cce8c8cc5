/*
 * Gathers generic helpers for LAPACK-style dense linear algebra over an element type T whose ring
 * operations are registered under "Arithmetic". They are max and min by the registered comparison,
 * a tuning-parameter query driven by routine name and sizes, row interchanges on a column-major
 * array, an error raiser and a sign transfer. The tuning query is pure table lookup, the
 * interchange routine changes the caller's array in place from a pivot list, and the error routine
 * never returns normally. The only state is the static arithmetic object shared by every member.
 */
using System;
using Extreme.Mathematics.Generic;
using Extreme.Mathematics.LinearAlgebra;
using System.Globalization;
using Extreme.Statistics;
namespace Extreme.Mathematics
{
    /// <summary>
    /// Has only static members and a private constructor, so it is never instantiated.
    /// </summary>
    internal sealed class VFB<T>
    {
        private VFB() 
        { }
        /// <summary>
        /// Looked up once for each closed type VFB&lt;T&gt; on first use, then shared by the
        /// comparisons, the zero used in the swap routine and the sign transfer.
        /// </summary>
        static private IRingOperations<T> arithmetic = (IRingOperations<T>)Extreme.Mathematics.Generic.TypeAssociationRegistry.GetInstance(typeof(T), "Arithmetic");
        /// <summary>
        /// Returns the larger argument by the registered comparison, and b on a tie.
        /// </summary>
        public static T O(T a, T b) { if (arithmetic.Compare(a, b) <= 0) return b; else return a; }
        /// <summary>
        /// Returns the smaller argument, and a on a tie, so O and V applied to the same pair always
        /// return different arguments.
        /// </summary>
        public static T V(T a, T b) { if (arithmetic.Compare(a, b) <= 0) return a; else return b; }
        /// <summary>
        /// Returns a tuning value chosen by ispec: 1 is the optimal block size, 2 the minimum block
        /// size, 3 the crossover point, 4 to 11 are fixed settings, and any other ispec gives -1.
        /// For ispec 1 to 3 the answer comes from the routine name, which follows the LAPACK scheme
        /// of type letter, two-letter matrix code and three-letter operation; only the band
        /// factorizations also look at a size.
        /// </summary>
        public static int O(int ispec, string name, string opts, int n1, int n2, int n3, int n4)
        {
            // Only ispec 1, 2 and 3 leave the switch and reach the name parsing below; every other
            // value returns inside it.
            switch (ispec)
            {
                case 1:
                case 2:
                case 3:
                    break;
                case 4:
                    // Number of shifts used in the nonsymmetric eigenvalue routines
                    return 6;
                case 5:
                    // Minimum column dimension for blocking
                    return 2;
                case 6:
                    // Crossover point for SVD
                    return (int)((float)System.Math.Min(n1, n2) * 1.6);
                case 7:
                    // Number of processors
                    return 1;
                case 8:
                    // Crossover point for multi-shift QR and QZ methods for
                    // nonsymmetric eigenvalue problems.
                    return 50;
                case 9:
                    // Maximum size of the subproblems at the bottom of the
                    // computation tree in the divide-and-conquer algorithm
                    return 25;
                case 10:
                case 11:
                    // NaN and infinity arithmetic can be trusted
                    return 1;
                default:
                    // Invalid value for ISPEC
                    return -1;
            }

            // Convert NAME to upper case.
            string subnam = CultureInfo.CurrentCulture.TextInfo.ToUpper(name);

            // The first letter sets the flags: S or D sets upper and C or Z sets lower, so past
            // the check below exactly one is true. Upper gates the OR and ST branches and lower
            // the HE and UN branches. An empty name fails on this index.
            bool upper = subnam[0] == 'S' || subnam[0] == 'D';
            bool lower = subnam[0] == 'C' || subnam[0] == 'Z';
            if (!(lower || upper))
            {
                // A name with any other first letter gets 1 for ispec 1, 2 and 3 without the rest
                // being parsed.
                return 1;
            }
            // c2 is characters 2 to 3 and sub3 characters 4 to 6, so the name needs at least six
            // characters here or Substring throws; for DGEQRF, c2 is GE and sub3 is QRF.
            string c2 = subnam.Substring(1, 2);
            string sub3 = subnam.Substring(3, 3);
            // c4 is the last two letters of sub3 and is used only by the OR and UN branches; for
            // DORMQR, sub3 is MQR, so its first letter is M and c4 is QR.
            string c4 = sub3.Substring(1, 2);

            // Examples: DGETRF gives 64, DGEQRF 32, ZHETRD 32 and DSTEBZ 1; any combination not
            // listed keeps the default of 1.
            if (ispec == 1)
            {
                // Optimal block size
                int NB = 1;
                // The matrix codes form an else-if chain, so the first match wins. Within GE the
                // upper and lower arms give equal values, so only the operation decides the
                // result.
                if ((c2.StartsWith("GE")))
                {
                    if (sub3.StartsWith("TRF"))
                    {
                        if (upper)
                        {
                            NB = 64;
                        }
                        else
                        {
                            NB = 64;
                        }
                    }
                    else if (sub3.StartsWith("QRF") || sub3.StartsWith("RQF") || sub3.StartsWith("LQF") || sub3.StartsWith("QLF"))
                    {
                        if (upper)
                        {
                            NB = 32;
                        }
                        else
                        {
                            NB = 32;
                        }
                    }
                    else if (sub3.StartsWith("HRD"))
                    {
                        if (upper)
                        {
                            NB = 32;
                        }
                        else
                        {
                            NB = 32;
                        }
                    }
                    else if (sub3.StartsWith("BRD"))
                    {
                        if (upper)
                        {
                            NB = 32;
                        }
                        else
                        {
                            NB = 32;
                        }
                    }
                    else if (sub3.StartsWith("TRI"))
                    {
                        if (upper)
                        {
                            NB = 64;
                        }
                        else
                        {
                            NB = 64;
                        }
                    }
                }
                else if ((c2.StartsWith("PO")))
                {
                    // Only TRF is listed for PO, so other PO operations keep 1.
                    if (sub3.StartsWith("TRF"))
                    {
                        if (upper)
                        {
                            NB = 64;
                        }
                        else
                        {
                            NB = 64;
                        }
                    }
                }
                else if ((c2.StartsWith("SY")))
                {
                    if (sub3.StartsWith("TRF"))
                    {
                        if (upper)
                        {
                            NB = 64;
                        }
                        else
                        {
                            NB = 64;
                        }
                    }
                    else if (upper && sub3.StartsWith("TRD"))
                    {
                        // This is reached only for S or D names; a C or Z name such as CSYTRD
                        // keeps 1.
                        NB = 32;
                    }
                    else if (upper && sub3.StartsWith("GST"))
                    {
                        NB = 64;
                    }
                }
                else if (lower && c2.StartsWith("HE"))
                {
                    // HE is tried only for C or Z names; an S or D name with HE matches no later
                    // branch and keeps 1.
                    if (sub3.StartsWith("TRF"))
                    {
                        NB = 64;
                    }
                    else if (sub3.StartsWith("TRD"))
                    {
                        NB = 32;
                    }
                    else if (sub3.StartsWith("GST"))
                    {
                        NB = 64;
                    }
                }
                else if (upper && c2.StartsWith("OR"))
                {
                    // The first letter of sub3 must be G or M, and c4 must be one of the seven
                    // listed codes. For example DORGQR and DORMTR give 32, while DORGXY keeps 1.
                    if (sub3[0] == 'G')
                    {
                        if (c4.StartsWith("QR") || c4.StartsWith("RQ") || c4.StartsWith("LQ") || c4.StartsWith("QL") || c4.StartsWith("HR") || c4.StartsWith("TR") || c4.StartsWith("BR"))
                        {
                            NB = 32;
                        }
                    }
                    else if (sub3[0] == 'M')
                    {
                        if (c4.StartsWith("QR") || c4.StartsWith("RQ") || c4.StartsWith("LQ") || c4.StartsWith("QL") || c4.StartsWith("HR") || c4.StartsWith("TR") || c4.StartsWith("BR"))
                        {
                            NB = 32;
                        }
                    }
                }
                else if (lower && c2.StartsWith("UN"))
                {
                    if (sub3[0] == 'G')
                    {
                        if (c4.StartsWith("QR") || c4.StartsWith("RQ") || c4.StartsWith("LQ") || c4.StartsWith("QL") || c4.StartsWith("HR") || c4.StartsWith("TR") || c4.StartsWith("BR"))
                        {
                            NB = 32;
                        }
                    }
                    else if (sub3[0] == 'M')
                    {
                        if (c4.StartsWith("QR") || c4.StartsWith("RQ") || c4.StartsWith("LQ") || c4.StartsWith("QL") || c4.StartsWith("HR") || c4.StartsWith("TR") || c4.StartsWith("BR"))
                        {
                            NB = 32;
                        }
                    }
                }
                else if (c2.StartsWith("GB"))
                {
                    if (sub3.StartsWith("TRF"))
                    {
                        if (upper)
                        {
                            // For the GB band case NB depends on n4: it is 1 up to 64 and 32
                            // above, so n4 = 65 gives 32.
                            if (n4 <= 64)
                            {
                                NB = 1;
                            }
                            else
                            {
                                NB = 32;
                            }
                        }
                        else
                        {
                            if (n4 <= 64)
                            {
                                NB = 1;
                            }
                            else
                            {
                                NB = 32;
                            }
                        }
                    }
                }
                else if (c2.StartsWith("PB"))
                {
                    if (sub3.StartsWith("TRF"))
                    {
                        if (upper)
                        {
                            // Here the threshold uses n2 instead: n2 = 64 gives 1 and n2 = 100
                            // gives 32.
                            if (n2 <= 64)
                            {
                                NB = 1;
                            }
                            else
                            {
                                NB = 32;
                            }
                        }
                        else
                        {
                            if (n2 <= 64)
                            {
                                NB = 1;
                            }
                            else
                            {
                                NB = 32;
                            }
                        }
                    }
                }
                else if (c2.StartsWith("TR"))
                {
                    if (sub3.StartsWith("TRI"))
                    {
                        if (upper)
                        {
                            NB = 64;
                        }
                        else
                        {
                            NB = 64;
                        }
                    }
                }
                else if (c2.StartsWith("LA"))
                {
                    if (sub3.StartsWith("UUM"))
                    {
                        if (upper)
                        {
                            NB = 64;
                        }
                        else
                        {
                            NB = 64;
                        }
                    }
                }
                else if (upper && c2.StartsWith("ST"))
                {
                    if (sub3.StartsWith("EBZ"))
                    {
                        NB = 1;
                    }
                }
                return NB;
            }

            // The minimum block size is 2 for every name except SY with TRF, which gets 8. That
            // check does not test upper, so CSYTRF also gets 8.
            if (ispec == 2)
            {
                // Minimum block size
                int NBMIN = 2;
                if ((c2.StartsWith("GE")))
                {
                    if (sub3.StartsWith("QRF") || sub3.StartsWith("RQF") || sub3.StartsWith("LQF") || sub3.StartsWith("QLF"))
                    {
                        if (upper)
                        {
                            NBMIN = 2;
                        }
                        else
                        {
                            NBMIN = 2;
                        }
                    }
                    else if (sub3.StartsWith("HRD"))
                    {
                        if (upper)
                        {
                            NBMIN = 2;
                        }
                        else
                        {
                            NBMIN = 2;
                        }
                    }
                    else if (sub3.StartsWith("BRD"))
                    {
                        if (upper)
                        {
                            NBMIN = 2;
                        }
                        else
                        {
                            NBMIN = 2;
                        }
                    }
                    else if (sub3.StartsWith("TRI"))
                    {
                        if (upper)
                        {
                            NBMIN = 2;
                        }
                        else
                        {
                            NBMIN = 2;
                        }
                    }
                }
                else if ((c2.StartsWith("SY")))
                {
                    if (sub3.StartsWith("TRF"))
                    {
                        if (upper)
                        {
                            NBMIN = 8;
                        }
                        else
                        {
                            NBMIN = 8;
                        }
                    }
                    else if (upper && sub3.StartsWith("TRD"))
                    {
                        NBMIN = 2;
                    }
                }
                else if ((lower && (c2.StartsWith("HE"))))
                {
                    if (sub3.StartsWith("TRD"))
                    {
                        NBMIN = 2;
                    }
                }
                else if ((upper && (c2.StartsWith("OR"))))
                {
                    if (sub3[0] == 'G')
                    {
                        if (c4.StartsWith("QR") || c4.StartsWith("RQ") || c4.StartsWith("LQ") || c4.StartsWith("QL") || c4.StartsWith("HR") || c4.StartsWith("TR") || c4.StartsWith("BR"))
                        {
                            NBMIN = 2;
                        }
                    }
                    else if (sub3[0] == 'M')
                    {
                        if (c4.StartsWith("QR") || c4.StartsWith("RQ") || c4.StartsWith("LQ") || c4.StartsWith("QL") || c4.StartsWith("HR") || c4.StartsWith("TR") || c4.StartsWith("BR"))
                        {
                            NBMIN = 2;
                        }
                    }
                }
                else if ((lower && (c2.StartsWith("UN"))))
                {
                    if (sub3[0] == 'G')
                    {
                        if (c4.StartsWith("QR") || c4.StartsWith("RQ") || c4.StartsWith("LQ") || c4.StartsWith("QL") || c4.StartsWith("HR") || c4.StartsWith("TR") || c4.StartsWith("BR"))
                        {
                            NBMIN = 2;
                        }
                    }
                    else if (sub3[0] == 'M')
                    {
                        if (c4.StartsWith("QR") || c4.StartsWith("RQ") || c4.StartsWith("LQ") || c4.StartsWith("QL") || c4.StartsWith("HR") || c4.StartsWith("TR") || c4.StartsWith("BR"))
                        {
                            NBMIN = 2;
                        }
                    }
                }
                return NBMIN;
            }

            // Crossover point
            int NX = 0;
            // Reached only for ispec 3. NX is 128 for GE with QRF, RQF, LQF, QLF, HRD or BRD, and
            // for OR or UN with G and a listed c4. It is 32 for real SYTRD and complex HETRD, and
            // 0 otherwise. Only the G form of OR and UN is listed, so DORMQR gives 0.
            if ((c2.StartsWith("GE")))
            {
                if (sub3.StartsWith("QRF") || sub3.StartsWith("RQF") || sub3.StartsWith("LQF") || sub3.StartsWith("QLF"))
                {
                    if (upper)
                    {
                        NX = 128;
                    }
                    else
                    {
                        NX = 128;
                    }
                }
                else if (sub3.StartsWith("HRD"))
                {
                    if (upper)
                    {
                        NX = 128;
                    }
                    else
                    {
                        NX = 128;
                    }
                }
                else if (sub3.StartsWith("BRD"))
                {
                    if (upper)
                    {
                        NX = 128;
                    }
                    else
                    {
                        NX = 128;
                    }
                }
            }
            else if ((c2.StartsWith("SY")))
            {
                if (upper)
                {
                    if (sub3.StartsWith("TRD"))
                    {
                        NX = 32;
                    }
                }
            }
            else if ((lower && (c2.StartsWith("HE"))))
            {
                if (sub3.StartsWith("TRD"))
                {
                    NX = 32;
                }
            }
            else if ((upper && (c2.StartsWith("OR"))))
            {
                if (sub3[0] == 'G')
                {
                    if (c4.StartsWith("QR") || c4.StartsWith("RQ") || c4.StartsWith("LQ") || c4.StartsWith("QL") || c4.StartsWith("HR") || c4.StartsWith("TR") || c4.StartsWith("BR"))
                    {
                        NX = 128;
                    }
                }
            }
            else if ((lower && (c2.StartsWith("UN"))))
            {
                if (sub3[0] == 'G')
                {
                    if (c4.StartsWith("QR") || c4.StartsWith("RQ") || c4.StartsWith("LQ") || c4.StartsWith("QL") || c4.StartsWith("HR") || c4.StartsWith("TR") || c4.StartsWith("BR"))
                    {
                        NX = 128;
                    }
                }
            }
            return NX;
        }
        /// <summary>
        /// Applies the row interchanges recorded in ipiv to n columns of a column-major matrix
        /// starting at aOffset, where 1-based element (r, c) sits at a[r - 1 + (c - 1) * lda +
        /// aOffset]. Each row i from k1 to k2 is swapped with the row its pivot entry names, and
        /// pivot entries are read incx apart. The swaps run in sequence, so order matters: a pass
        /// with incx = -1 walks from k2 back to k1 and undoes a pass with incx = 1 over the same
        /// pivots.
        /// </summary>
        public static void O(int n, T[] a, int aOffset, int lda, int k1, int k2, int[] ipiv, int ipivOffset, int incx)
        {
            int i = 0;
            int i1 = 0;
            int i2 = 0;
            int inc = 0;
            int ip = 0;
            int ix = 0;
            int ix0 = 0;
            int j = 0;
            int k = 0;
            int n32 = 0;
            T temp = arithmetic.Zero;

            if (incx > 0)
            {
                ix0 = k1;
                i1 = k1;
                i2 = k2;
                inc = 1;
            }
            else if (incx < 0)
            {
                // For a negative incx the pivot list is read from its far end; for example k2 = 3
                // and incx = -1 give ix0 = 3, so row 3 is paired with ipiv[2 + ipivOffset] first.
                ix0 = 1 + (1 - k2) * incx;
                i1 = k2;
                i2 = k1;
                inc = -1;
            }
            else
            {
                // An incx of zero leaves a unchanged.
                return;
            }

            // Interchange 32 columns at a time
            n32 = n / 32 * 32;
            // n32 is n rounded down to a multiple of 32. For n = 70 it is 64, so the blocked loop
            // covers columns 1 to 64 in two passes and the tail handles 65 to 70. Every column
            // sees the same swaps in the same order, so the blocking does not change the result.
            if (n32 != 0)
            {
                j = 1;
                while (j <= n32)
                {
                    ix = ix0;
                    i = i1;

                    // The test follows the walk direction, so i runs inclusively from i1 to i2
                    // either way while ix steps by incx alongside it.
                    while (inc < 0 ? i >= i2 : i <= i2)
                    {
                        // Pivots are 1-based row numbers that must lie within the matrix; an entry
                        // equal to i means that row is left in place.
                        ip = ipiv[ix - 1 + ipivOffset];
                        if (ip != i)
                        {
                            k = j;
                            while (k <= j + 31)
                            {
                                temp = a[i - 1 + (k - 1) * lda + aOffset];
                                a[i - 1 + (k - 1) * lda + aOffset] = a[ip - 1 + (k - 1) * lda + aOffset];
                                a[ip - 1 + (k - 1) * lda + aOffset] = temp;
                                k++;
                            }
                        }
                        ix += incx;

                        i += inc;
                    }
                    j += 32;
                }
            }

            // Interchange the remaining columns
            if (n32 != n)
            {
                // n32 becomes the first column not covered by the blocks, e.g. 65 when n = 70;
                // when n is under 32 it becomes 1 and the tail handles every column.
                n32++;

                // The pivot walk restarts from ix0, so the tail columns get the same interchanges
                // in the same order as the blocked ones.
                ix = ix0;
                i = i1;

                while (inc < 0 ? i >= i2 : i <= i2)
                {
                    ip = ipiv[ix - 1 + ipivOffset];
                    if (ip != i)
                    {
                        k = n32;
                        while (k <= n)
                        {
                            temp = a[i - 1 + (k - 1) * lda + aOffset];
                            a[i - 1 + (k - 1) * lda + aOffset] = a[ip - 1 + (k - 1) * lda + aOffset];
                            a[ip - 1 + (k - 1) * lda + aOffset] = temp;
                            k++;
                        }
                    }
                    ix += incx;

                    i += inc;
                }
            }

        }

        /// <summary>
        /// Always throws and never returns normally; the routine name and info code are formatted
        /// with the current culture's number format.
        /// </summary>
        public static void O(string name, int info)
        {
            IFormatProvider ifp = System.Globalization.NumberFormatInfo.CurrentInfo;
            throw new ArithmeticException(string.Format(ifp, "LAPACK error in routine '{0}', error code {1}", name, info));
        }
        /// <summary>
        /// Returns |a| if b is positive; otherwise -|a|
        /// </summary>
        public static T AB(T a, T b) { if (arithmetic.Compare(b, arithmetic.Zero) <= 0) return arithmetic.Negate(arithmetic.Abs(a)); else return arithmetic.Abs(a); }
    }
}
