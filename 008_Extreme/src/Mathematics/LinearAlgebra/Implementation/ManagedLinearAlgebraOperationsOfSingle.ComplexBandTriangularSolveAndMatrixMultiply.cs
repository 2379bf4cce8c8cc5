/*
 * Two complex single-precision routines are implemented here: solving a triangular band system in
 * place, and forming a scaled general matrix product added into a scaled result matrix. Each
 * checks its arguments first, passes a routine name and a nonzero error code to
 * ManagedLapack.ReportError on failure, and returns without touching the data. Matrices are
 * reached through column views from Column(j), plus row views from Row(j) when B is transposed.
 * The two methods share no state, and neither relies on anything set by an earlier call.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics.Generic;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    /// <summary>
    /// Provides linear algebra operations implemented in .NET managed code.
    /// </summary>
    public partial class ManagedLinearAlgebraOperationsOfSingle : LinearAlgebraOperations<float>
    {
        /// <summary>
        /// Overwrites x with the solution of op(A)*y = x, where A is an n by n upper or lower
        /// triangular band matrix with k off-diagonals stored column by column in k+1 rows of a,
        /// and op is none, transpose or conjugate transpose. Lower op(A) systems are solved by
        /// forward substitution and upper ones by back substitution. When x.Stride is 1, x is
        /// indexed by j directly; otherwise running offsets step by x.Stride.
        /// </summary>
        public override void BandTriangularSolveInPlace(MatrixTriangle storedTriangle, TransposeOperation trans,
            MatrixDiagonal diag, int n, int k, Array2D<Complex<float>> a, ArraySlice<Complex<float>> x)
        {
            // Variables
            Complex<float> temp = Complex<float>.Zero;
            // kplus1 is assigned k, the zero-based band row that holds the diagonal in upper
            // storage; kx, jC and lC track positions in xArray for strided x.
            int info = 0, i = 0, j = 0, l = 0, jC = 0, lC = 0, kplus1 = 0, kx = 0;
            // noconj and nounit are set only after validation and only matter on the paths that
            // test them.
            bool noconj = false, nounit = false;

            // Executable Statements

            // Test the input parameters.
            info = 0;
            // The codes are not this method's parameter positions: 7 flags a leading dimension
            // below k+1 and 9 flags a zero stride, while 1 to 5 cover the leading enum and size
            // arguments.
            if (storedTriangle != MatrixTriangle.Upper && storedTriangle != MatrixTriangle.Lower)
            { info = 1; }
            else if (trans != TransposeOperation.NoTranspose && trans != TransposeOperation.Transpose
                && trans != TransposeOperation.ConjugateTranspose)
            { info = 2; }
            else if (diag != MatrixDiagonal.NonUnitTriangular && diag != MatrixDiagonal.UnitTriangular)
            { info = 3; }
            else if (n < 0)
            { info = 4; }
            else if (k < 0)
            { info = 5; }
            else if (a.LeadingDimension < (k + 1))
            { info = 7; }
            else if (x.Stride == 0)
            { info = 9; }
            // The return follows the report, so an invalid call leaves x as it was whenever
            // ReportError returns.
            if (info != 0)
            {
                ManagedLapack.ReportError("ZTBSV ", info);
                return;
            }

            // Quick return if possible.
            if (n == 0)
            { return; }

            // Only Transpose sets noconj; in the transposed branches a false value therefore means
            // ConjugateTranspose, which conjugates both the off-diagonal products and the divisor.
            noconj = (trans == TransposeOperation.Transpose);
            // With a unit-triangular diagonal the diagonal band row is never read or divided by.
            nounit = (diag == MatrixDiagonal.NonUnitTriangular);

            // Set up the start point in X if the increment is not unity. This
            // will be  ( N - 1 ) * INCX   too small for descending loops.

            if (x.Stride <= 0)
            { kx = 1 - (n - 1) * x.Stride; }
            else if (x.Stride != 1)
            { kx = 1; }
            // kx is a one-based start position, so kx-1 is the offset of logical element 0: with a
            // negative stride it is 1-(n-1)*stride, e.g. n=4, stride=-2 gives kx=7 and offset 6;
            // with stride above 1 it is 1, offset 0; with stride 1 it stays 0 and is never used.
            var xArray = x.AsArray1D();

            // Start the operations. In this version the elements of A are
            // accessed sequentially with one pass through A.

            if (trans == TransposeOperation.NoTranspose)
            {
                //
                // Form  x := inv( A )*x.
                //
                if (storedTriangle == MatrixTriangle.Upper)
                {
                    // In upper band storage A(i,j) sits in row k+i-j, read below as aColj[l+i]
                    // with l = k-j. With k=2 and j=5, l is -3, so A(4,5) is aColj[1], A(3,5) is
                    // aColj[0], and the diagonal is a[2,5].
                    kplus1 = k;
                    if (x.Stride == 1)
                    {
                        {
                            // Back substitution starts at the last unknown because, in an upper
                            // triangle, x[j] is final once every later unknown has been subtracted
                            // out of it.
                            for (j = n - 1; j >= 0; j--)
                            {
                                var aColj = a.Column(j);
                                // A zero x[j] would subtract nothing from the rows above, so the
                                // whole column update is skipped.
                                if (xArray[j] != Complex<float>.Zero)
                                {
                                    l = kplus1 - j;
                                    if (nounit)
                                    {
                                        // x[j] becomes its final value here, before it is used to
                                        // update the rows above.
                                        xArray[j] /= a[kplus1, j];
                                    }
                                    temp = xArray[j];
                                    // Only band rows max(0, j-k) through j-1 are touched: with
                                    // k=2, j=5 gives i=4,3; j=1 gives only i=0.
                                    for (i = j - 1; i >= Math.Max(1, j - k + 1) - 1; i--)
                                    {
                                        xArray[i] -= ComplexSingleOperations.Multiply(temp, aColj[l + i]);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // kx moves to the one-based position of logical element n-1. With n=4,
                        // stride=-2, kx goes from 7 to 1, so jC is offset 0, where the last
                        // element of a negatively strided vector lives.
                        kx += (n - 1) * x.Stride;
                        jC = kx - 1;
                        {
                            for (j = n - 1; j >= 0; j--)
                            {
                                var aColj = a.Column(j);
                                // kx is decremented every iteration, even when the column is
                                // skipped, so that kx-1 always points at element j-1, the first
                                // row updated below.
                                kx -= x.Stride;
                                if (xArray[jC] != Complex<float>.Zero)
                                {
                                    lC = kx - 1;
                                    l = kplus1 - j;
                                    if (nounit)
                                    {
                                        xArray[jC] /= a[kplus1, j];
                                    }
                                    temp = xArray[jC];
                                    for (i = j - 1; i >= Math.Max(1, j - k + 1) - 1; i--)
                                    {
                                        xArray[lC] -= ComplexSingleOperations.Multiply(temp, aColj[l + i]);
                                        lC -= x.Stride;
                                    }
                                }
                                // jC steps to element j-1 for the next iteration regardless of the
                                // skip above.
                                jC -= x.Stride;
                            }
                        }
                    }
                }
                else
                {
                    // Lower storage puts the diagonal in row 0 and A(i,j) in row i-j, so l is -j;
                    // lower systems are solved forward from the first unknown.
                    if (x.Stride == 1)
                    {
                        {
                            for (j = 0; j < n; j++)
                            {
                                var aColj = a.Column(j);
                                if (xArray[j] != Complex<float>.Zero)
                                {
                                    // With k=2, n=6 and j=2, l is -2 and the loop reads aColj[1]
                                    // and aColj[2] for rows 3 and 4.
                                    l = 1 - j - 1;
                                    if (nounit)
                                    {
                                        xArray[j] /= a[0, j];
                                    }
                                    temp = xArray[j];
                                    // The upper bound min(n, j+k+1) stops at the matrix edge: with
                                    // n=6, k=2, j=5 the loop does not run.
                                    for (i = j + 1; i < Math.Min(n, j + k + 1); i++)
                                    {
                                        xArray[i] -= ComplexSingleOperations.Multiply(temp, aColj[l + i]);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // jC starts at logical element 0, and kx is advanced at the top of each
                        // iteration so that lC = kx-1 lands on element j+1.
                        jC = kx - 1;
                        {
                            for (j = 0; j < n; j++)
                            {
                                var aColj = a.Column(j);
                                kx += x.Stride;
                                if (xArray[jC] != Complex<float>.Zero)
                                {
                                    lC = kx - 1;
                                    l = 1 - j - 1;
                                    if (nounit)
                                    {
                                        xArray[jC] /= a[0, j];
                                    }
                                    temp = xArray[jC];
                                    for (i = j + 1; i < Math.Min(n, j + k + 1); i++)
                                    {
                                        xArray[lC] -= ComplexSingleOperations.Multiply(temp, aColj[l + i]);
                                        lC += x.Stride;
                                    }
                                }
                                jC += x.Stride;
                            }
                        }
                    }
                }
            }
            else
            {
                //
                // Form  x := inv( A' )*x
                // or    x := inv( conjg( A' ) )*x.
                //
                if (storedTriangle == MatrixTriangle.Upper)
                {
                    // With op(A) the transpose of an upper band, the system is lower, so unknowns
                    // are finished in increasing j, each as a short sum over already final x[i]
                    // above the diagonal of column j.
                    kplus1 = k;
                    if (x.Stride == 1)
                    {
                        {
                            for (j = 0; j < n; j++)
                            {
                                var aColj = a.Column(j);
                                // temp starts as the right-hand value and is written back once,
                                // after the whole sum and the division.
                                temp = xArray[j];
                                l = kplus1 - j;
                                // Transpose uses the plain product and plain diagonal; the else
                                // branch is ConjugateTranspose and uses ConjugateMultiply and the
                                // conjugated diagonal.
                                if (noconj)
                                {
                                    // For k=2, j=4 the sum runs over i=2,3, reading aColj[0] and
                                    // aColj[1] since l = 2-4 = -2.
                                    for (i = Math.Max(1, j - k + 1) - 1; i < j; i++)
                                    {
                                        temp -= ComplexSingleOperations.Multiply(aColj[l + i], xArray[i]);
                                    }
                                    if (nounit)
                                    {
                                        temp /= a[kplus1, j];
                                    }
                                }
                                else
                                {
                                    for (i = Math.Max(1, j - k + 1) - 1; i < j; i++)
                                    {
                                        temp -= ComplexSingleOperations.ConjugateMultiply(aColj[l + i], xArray[i]);
                                    }
                                    if (nounit)
                                    {
                                        temp /= Complex<float>.Conjugate(a[kplus1, j]);
                                    }
                                }
                                xArray[j] = temp;
                            }
                        }
                    }
                    else
                    {
                        // jC follows element j, while kx is left at the start of x and only
                        // advanced below.
                        jC = kx - 1;
                        {
                            for (j = 0; j < n; j++)
                            {
                                var aColj = a.Column(j);
                                temp = xArray[jC];
                                // lC starts at element max(0, j-k), the first band row of column
                                // j.
                                lC = kx - 1;
                                l = kplus1 - j;
                                if (noconj)
                                {
                                    for (i = Math.Max(1, j - k + 1) - 1; i < j; i++)
                                    {
                                        temp -= ComplexSingleOperations.Multiply(aColj[l + i], xArray[lC]);
                                        lC += x.Stride;
                                    }
                                    if (nounit)
                                    {
                                        temp /= a[kplus1, j];
                                    }
                                }
                                else
                                {
                                    for (i = Math.Max(1, j - k + 1) - 1; i < j; i++)
                                    {
                                        temp -= ComplexSingleOperations.ConjugateMultiply(aColj[l + i], xArray[lC]);
                                        lC += x.Stride;
                                    }
                                    if (nounit)
                                    {
                                        temp /= Complex<float>.Conjugate(a[kplus1, j]);
                                    }
                                }
                                xArray[jC] = temp;
                                jC += x.Stride;
                                // kx advances only after j reaches k, keeping lC on element max(0,
                                // j-k): with k=2 no advance happens after j=0 or 1, one after j=2
                                // and one after j=3, so at j=4 lC is element 2.
                                if (j + 1 > k)
                                { kx += x.Stride; }
                            }
                        }
                    }
                }
                else
                {
                    // The transpose of a lower band is upper, so unknowns are finished from the
                    // last one backwards.
                    if (x.Stride == 1)
                    {
                        {
                            for (j = n - 1; j >= 0; j--)
                            {
                                var aColj = a.Column(j);
                                temp = xArray[j];
                                l = 1 - j - 1;
                                if (noconj)
                                {
                                    // With n=6, k=2, j=2 the sum runs i=4,3, reading aColj[2] and
                                    // aColj[1] since l is -2.
                                    for (i = Math.Min(n, j + k + 1) - 1; i >= j + 1; i--)
                                    {
                                        temp -= ComplexSingleOperations.Multiply(aColj[l + i], xArray[i]);
                                    }
                                    if (nounit)
                                    {
                                        temp /= a[0, j];
                                    }
                                }
                                else
                                {
                                    for (i = Math.Min(n, j + k + 1) - 1; i >= j + 1; i--)
                                    {
                                        temp -= ComplexSingleOperations.ConjugateMultiply(aColj[l + i], xArray[i]);
                                    }
                                    if (nounit)
                                    {
                                        temp /= Complex<float>.Conjugate(a[0, j]);
                                    }
                                }
                                xArray[j] = temp;
                            }
                        }
                    }
                    else
                    {
                        // As in the untransposed upper case, kx and jC move to logical element
                        // n-1.
                        kx += (n - 1) * x.Stride;
                        jC = kx - 1;
                        {
                            for (j = n - 1; j >= 0; j--)
                            {
                                var aColj = a.Column(j);
                                temp = xArray[jC];
                                // lC starts at element min(n-1, j+k), the last band row of column
                                // j, and walks upward.
                                lC = kx - 1;
                                l = 1 - j - 1;
                                if (noconj)
                                {
                                    for (i = Math.Min(n, j + k + 1) - 1; i >= j + 1; i--)
                                    {
                                        temp -= ComplexSingleOperations.Multiply(aColj[l + i], xArray[lC]);
                                        lC -= x.Stride;
                                    }
                                    if (nounit)
                                    {
                                        temp /= a[0, j];
                                    }
                                }
                                else
                                {
                                    for (i = Math.Min(n, j + k + 1) - 1; i >= j + 1; i--)
                                    {
                                        temp -= ComplexSingleOperations.ConjugateMultiply(aColj[l + i], xArray[lC]);
                                        lC -= x.Stride;
                                    }
                                    if (nounit)
                                    {
                                        temp /= Complex<float>.Conjugate(a[0, j]);
                                    }
                                }
                                xArray[jC] = temp;
                                jC -= x.Stride;
                                // kx is decremented only once n-j exceeds k: with n=6 and k=2
                                // nothing happens after j=5 or 4, and one step after j=3, so at
                                // j=2 lC is element 4 = j+k.
                                if ((n - j) > k)
                                { kx -= x.Stride; }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Computes C := alpha*op(A)*op(B) + beta*C in place, where op(A) is m by k, op(B) is k by
        /// n and C is m by n, and each op is none, transpose or conjugate transpose. When A is
        /// untransposed, each column of C is built from a sweep over the k columns of A weighted by
        /// entries of B. Otherwise each C[i,j] comes from a k-term sum over column i of A.
        /// </summary>
        public override void MultiplyAndAddInPlace(TransposeOperation transA, TransposeOperation transB,
            int m, int n, int k, Complex<float> alpha, Array2D<Complex<float>> a, Array2D<Complex<float>> b,
            Complex<float> beta, Array2D<Complex<float>> c)
        {
            // Variables
            Complex<float> temp = Complex<float>.Zero;
            // nrowa and nrowb are the stored row counts of A and B, used only for the leading
            // dimension checks.
            int i = 0, info = 0, j = 0, l = 0, nrowa = 0, nrowb = 0;
            bool conja = false, conjb = false, nota = false, notb = false;

            // Executable Statements

            // Set  NOTA  and  NOTB  as  true  if  A  and  B  respectively are not
            // conjugated or transposed, set  CONJA and CONJB  as true if  A  and
            // B  respectively are to be conjugated and transposed, and set  NROWA and
            // NROWB  as the number of rows of  A  and  B respectively.
            nota = (transA == TransposeOperation.NoTranspose);
            notb = (transB == TransposeOperation.NoTranspose);
            // conja and conjb separate ConjugateTranspose from plain Transpose once nota or notb
            // is false.
            conja = (transA == TransposeOperation.ConjugateTranspose);
            conjb = (transB == TransposeOperation.ConjugateTranspose);
            // Stored A is m by k untransposed and k by m otherwise: with m=3, k=5 and transA
            // Transpose, nrowa is 5, so a needs a leading dimension of at least 5.
            if (nota)
            { nrowa = m; }
            else
            { nrowa = k; }
            if (notb)
            { nrowb = k; }
            else
            { nrowb = n; }

            // Test the input parameters.
            info = 0;
            // Codes 1 to 5 flag the operation and size arguments; 8, 10 and 13 flag the leading
            // dimensions of a, b and c, and do not match this method's parameter positions.
            if (((!nota) && (!conja)) && (transA != TransposeOperation.Transpose))
            { info = 1; }
            else if (((!notb) && (!conjb)) && (transB != TransposeOperation.Transpose))
            { info = 2; }
            else if (m < 0)
            { info = 3; }
            else if (n < 0)
            { info = 4; }
            else if (k < 0)
            { info = 5; }
            else if (a.LeadingDimension < Math.Max(1, nrowa))
            { info = 8; }
            else if (b.LeadingDimension < Math.Max(1, nrowb))
            { info = 10; }
            else if (c.LeadingDimension < Math.Max(1, m))
            { info = 13; }
            // The return follows the report, so an invalid call leaves C as it was whenever
            // ReportError returns.
            if (info != 0)
            {
                ManagedLapack.ReportError("ZGEMM ", info);
                return;
            }

            // Quick return if possible.
            if (m == 0 || n == 0 || ((alpha == Complex<float>.Zero || k == 0) && beta == Complex<float>.One))
            { return; }

            // And if  alpha.Equals(new[]{ 0.0e+0,0.0e+0 } ).
            if (alpha == Complex<float>.Zero)
            {
                // Beyond the quick return above, a zero alpha here means beta is not one, so only
                // the beta*C part is applied; a zero beta takes its own branch with Complex Zero
                // in place of beta.
                if (beta == Complex<float>.Zero)
                {
                    for (j = 0; j < n; j++)
                    {
                        var cColj = c.Column(j);
                        ETB.O<Complex<float>>(m, Complex<float>.Zero, cColj);
                    }
                }
                else
                {
                    for (j = 0; j < n; j++)
                    {
                        var cColj = c.Column(j);
                        ETB.O(m, beta, cColj);
                    }
                }
                // Returning here keeps A and B from being read at all when alpha is zero.
                return;
            }

            // Start the operations.
            if (notb)
            {
                // Both untransposed: for each column j of C, column l of A is folded in with
                // weight alpha*B[l,j].
                if (nota)
                {
                    //
                    //           Form  C := alpha*A*B + beta*C.
                    //
                    for (j = 0; j < n; j++)
                    {
                        var cColj = c.Column(j);
                        var bColj = b.Column(j);
                        // A beta of one needs no call, so column j of C enters the accumulation
                        // unchanged.
                        if (beta == Complex<float>.Zero)
                        {
                            ETB.O<Complex<float>>(m, Complex<float>.Zero, cColj);
                        }
                        else if (beta != Complex<float>.One)
                        {
                            ETB.O(m, beta, cColj);
                        }
                        // With k=0 this loop does not run and column j only receives its beta
                        // handling.
                        for (l = 0; l < k; l++)
                        {
                            var aColl = a.Column(l);
                            // A zero B[l,j] adds nothing, so the pass over column l of A is
                            // skipped; otherwise alpha*B[l,j] is formed once per column of A.
                            if (bColj[l] != Complex<float>.Zero)
                            {
                                temp = ComplexSingleOperations.Multiply(alpha, bColj[l]);
                                ETB.O(m, cColj, temp, aColl);
                            }
                        }
                    }                   
                }
                else
                {
                    // op(A) is the conjugate transpose: row i of op(A) is column i of A
                    // conjugated, so column i of A is passed with column j of B.
                    if (conja)
                    {
                        //
                        //           Form  C := alpha*A'*B + beta*C
                        //
                        for (j = 0; j < n; j++)
                        {
                            var bColj = b.Column(j);
                            var cColj = c.Column(j);
                            for (i = 0; i < m; i++)
                            {
                                var aCol = a.Column(i);
                                temp = Complex<float>.Zero;
                                temp += ETB.AB(k, aCol, bColj);
                                // With beta zero, C[i,j] is overwritten without reading its old
                                // value, so whatever C held before, including NaN, does not reach
                                // the result.
                                if (beta == Complex<float>.Zero)
                                {
                                    cColj[i] = ComplexSingleOperations.Multiply(alpha, temp);
                                }
                                else
                                {
                                    cColj[i] = ComplexSingleOperations.Add(
                                        ComplexSingleOperations.Multiply(alpha, temp),
                                        ComplexSingleOperations.Multiply(beta, cColj[i]));
                                }
                            }
                        }
                    }
                    else
                    {
                        //
                        //           Form  C := alpha*A'*B + beta*C
                        //
                        for (j = 0; j < n; j++)
                        {
                            var bColj = b.Column(j);
                            var cColj = c.Column(j);
                            // This branch is plain Transpose of A with untransposed B; C[i,j]
                            // again combines column i of A with column j of B.
                            for (i = 0; i < m; i++)
                            {
                                var aCol = a.Column(i);
                                temp = Complex<float>.Zero;
                                temp += ETB.O(k, aCol, bColj);
                                if (beta == Complex<float>.Zero)
                                {
                                    cColj[i] = ComplexSingleOperations.Multiply(alpha, temp);
                                }
                                else
                                {
                                    cColj[i] = ComplexSingleOperations.Add(
                                        ComplexSingleOperations.Multiply(alpha, temp),
                                        ComplexSingleOperations.Multiply(beta, cColj[i]));
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // B is transposed here, so column j of op(B) comes from row j of B via Row(j).
                if (nota)
                {
                    if (conjb)
                    {
                        //
                        //           Form  C := alpha*A*B' + beta*C
                        //
                        for (j = 0; j < n; j++)
                        {
                            var cColj = c.Column(j);
                            var bRowj = b.Row(j);
                            if (beta == Complex<float>.Zero)
                            {
                                ETB.O<Complex<float>>(m, Complex<float>.Zero, cColj);
                            }
                            else if (beta != Complex<float>.One)
                            {
                                ETB.O(m, beta, cColj);
                            }
                            for (l = 0; l < k; l++)
                            {
                                var aCol = a.Column(l);
                                if (bRowj[l] != Complex<float>.Zero)
                                {
                                    // op(B) is the conjugate transpose, so op(B)[l,j] is the
                                    // conjugate of B[j,l]; ConjugateMultiply pairs that entry with
                                    // alpha.
                                    temp = ComplexSingleOperations.ConjugateMultiply(bRowj[l], alpha);
                                    ETB.O(m, cColj, temp, aCol);
                                }
                            }
                        }
                    }
                    else
                    {
                        //
                        //           Form  C := alpha*A*B' + beta*C
                        //
                        for (j = 0; j < n; j++)
                        {
                            var cColj = c.Column(j);
                            var bRowj = b.Row(j);
                            if (beta == Complex<float>.Zero)
                            {
                                ETB.O<Complex<float>>(m, Complex<float>.Zero, cColj);
                            }
                            else if (beta != Complex<float>.One)
                            {
                                ETB.O(m, beta, cColj);
                            }
                            // Same sweep as above for plain Transpose of B, weighting column l of
                            // A by alpha*B[j,l].
                            for (l = 0; l < k; l++)
                            {
                                var aCol = a.Column(l);
                                if (bRowj[l] != Complex<float>.Zero)
                                {
                                    temp = ComplexSingleOperations.Multiply(alpha, bRowj[l]);
                                    ETB.O(m, cColj, temp, aCol);
                                }
                            }
                        }
                    }
                }
                else if (conja)
                {
                    // Both conjugate transposed: op(A)[i,l] comes from A[l,i] conjugated and
                    // op(B)[l,j] from B[j,l] conjugated.
                    if (conjb)
                    {
                        //
                        //           Form  C := alpha*A'*B' + beta*C
                        //
                        for (j = 0; j < n; j++)
                        {
                            var bRowj = b.Row(j);
                            var cColj = c.Column(j);
                            for (i = 0; i < m; i++)
                            {
                                var aCol = a.Column(i);
                                temp = Complex<float>.Zero;
                                for (l = 0; l < k; l++)
                                {
                                    // ConjugateMultiply receives the already conjugated B entry,
                                    // so both factors of each term end up conjugated.
                                    temp += ComplexSingleOperations.ConjugateMultiply(aCol[l],
                                        Complex<float>.Conjugate(bRowj[l]));
                                }
                                if (beta == Complex<float>.Zero)
                                {
                                    cColj[i] = ComplexSingleOperations.Multiply(alpha, temp);
                                }
                                else
                                {
                                    cColj[i] = ComplexSingleOperations.Add(
                                        ComplexSingleOperations.Multiply(alpha, temp),
                                        ComplexSingleOperations.Multiply(beta,
                                        cColj[i]));
                                }
                            }
                        }
                    }
                    else
                    {
                        //
                        //           Form  C := alpha*A'*B' + beta*C
                        //
                        for (j = 0; j < n; j++)
                        {
                            // A conjugate transposed and B plain transposed; the k-term sum over
                            // column i of A and row j of B comes from ETB.BB.
                            var bRowj = b.Row(j);
                            var cColj = c.Column(j);
                            for (i = 0; i < m; i++)
                            {
                                var aCol = a.Column(i);
                                temp = Complex<float>.Zero;
                                temp += ETB.BB(k, aCol, bRowj);                                
                                if (beta == Complex<float>.Zero)
                                {
                                    cColj[i] = ComplexSingleOperations.Multiply(alpha, temp);
                                }
                                else
                                {
                                    cColj[i] = ComplexSingleOperations.Add(
                                        ComplexSingleOperations.Multiply(alpha, temp),
                                        ComplexSingleOperations.Multiply(beta, cColj[i]));
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A plain transposed and B conjugate transposed: only the B entry is
                    // conjugated in each term.
                    if (conjb)
                    {
                        //
                        //           Form  C := alpha*A'*B' + beta*C
                        //
                        for (j = 0; j < n; j++)
                        {
                            var bRowj = b.Row(j);
                            var cColj = c.Column(j);
                            for (i = 0; i < m; i++)
                            {
                                var aCol = a.Column(i);
                                temp = Complex<float>.Zero;
                                for (l = 0; l < k; l++)
                                {
                                    // Each term is A[l,i] times the conjugate of B[j,l], summed
                                    // over l from 0 to k-1.
                                    temp += ComplexSingleOperations.Multiply(aCol[l],
                                        Complex<float>.Conjugate(bRowj[l]));
                                }
                                if (beta == Complex<float>.Zero)
                                {
                                    cColj[i] = ComplexSingleOperations.Multiply(alpha, temp);
                                }
                                else
                                {
                                    cColj[i] = ComplexSingleOperations.Add(
                                        ComplexSingleOperations.Multiply(alpha, temp),
                                        ComplexSingleOperations.Multiply(beta,
                                        cColj[i]));
                                }
                            }
                        }
                    }
                    else
                    {
                        //
                        //           Form  C := alpha*A'*B' + beta*C
                        //
                        for (j = 0; j < n; j++)
                        {
                            // Both plain transposed; column i of A and row j of B feed the k-term
                            // sum, followed by the same alpha and beta handling as the other
                            // sum-based branches.
                            var bRowj = b.Row(j);
                            var cColj = c.Column(j);
                            for (i = 0; i < m; i++)
                            {
                                var aCol = a.Column(i);
                                temp = Complex<float>.Zero;
                                temp += ETB.Z(k, aCol, bRowj);
                                if (beta == Complex<float>.Zero)
                                {
                                    cColj[i] = ComplexSingleOperations.Multiply(alpha, temp);
                                }
                                else
                                {
                                    cColj[i] = ComplexSingleOperations.Add(
                                        ComplexSingleOperations.Multiply(alpha, temp),
                                        ComplexSingleOperations.Multiply(beta, cColj[i]));
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
