/*
 * Multiplies complex data in place by a triangular matrix, in the style of the BLAS triangular
 * multiply routines. The first overload overwrites an m-by-n block B with alpha·op(A)·B or
 * alpha·B·op(A), where A is the square triangle on the chosen side. The second overwrites a
 * strided vector x with op(A)·x. Both first check their arguments, pass the routine name and the
 * code of the first bad argument to ManagedLapack.Xerbla, and then return without touching the
 * data. Each branch walks rows or columns in the one order that lets results overwrite the input
 * without reading a value already replaced. Only the triangle named by uplo is read, and a unit
 * diagonal is never read.
 */
using System;
using Extreme.Collections;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    public partial class GenericLinearAlgebraOperations<T>
        : LinearAlgebraOperations<T>
    {
        /// <summary>
        /// Overwrites B (m rows, n columns) with alpha·op(A)·B when side is Left, or with
        /// alpha·B·op(A) when side is Right. A is m-by-m on the left and n-by-n on the right, and
        /// op is identity, transpose or conjugate transpose as transa says. The work runs column by
        /// column over B, and every branch reads an entry of B before the step that overwrites it.
        /// </summary>
        public override void TriangularMultiplyInPlace(MatrixOperationSide side, MatrixTriangle uplo, TransposeOperation transa, MatrixDiagonal diag, int m, int n, Complex<T> alpha, Array2D<Complex<T>> a, Array2D<Complex<T>> b)
        {
            Complex<T> temp = Complex<T>.Zero;
            int k = 0;
            int info = 0;
            int j = 0;
            int elements = 0;
            bool lside = false;
            bool noconj = false;
            bool nounit = false;
            bool upper = false;
            // Leading dimensions are the strides between stored columns; the checks below require
            // them to be at least the number of rows each matrix needs.
            int lda = a.LeadingDimension;
            int ldb = b.LeadingDimension;
            lside = (side == MatrixOperationSide.Left);
            // elements is the order of the square A: m when A multiplies from the left and n when
            // it multiplies from the right; it bounds the lda check.
            if (lside)
            {
                elements = m;
            }
            else
            {
                elements = n;
            }
            // noconj is true only for a plain transpose, so ConjugateTranspose sends the
            // transposed branches through ConjugateMultiply and SCDot; the non-transposed branches
            // never consult it.
            noconj = transa == TransposeOperation.Transpose;
            nounit = (diag == MatrixDiagonal.NonUnit);
            upper = (uplo == MatrixTriangle.Upper);
            info = 0;
            // The checks run in argument order and only the first failure sets info. The codes are
            // 1 to 6 for side, uplo, transa, diag, m and n, 9 for lda and 11 for ldb.
            if ((!lside) && (side != MatrixOperationSide.Right))
            {
                info = 1;
            }
            else if ((!upper) && (uplo != MatrixTriangle.Lower))
            {
                info = 2;
            }
            else if ((transa != TransposeOperation.None) && (transa != TransposeOperation.Transpose) && (transa != TransposeOperation.ConjugateTranspose))
            {
                info = 3;
            }
            else if ((diag != MatrixDiagonal.Unit) && (diag != MatrixDiagonal.NonUnit))
            {
                info = 4;
            }
            else if (m < 0)
            {
                info = 5;
            }
            else if (n < 0)
            {
                info = 6;
            }
            else if (lda < Math.Max(1, elements))
            {
                info = 9;
            }
            else if (ldb < Math.Max(1, m))
            {
                info = 11;
            }
            if (info != 0)
            {
                ManagedLapack.Xerbla(StringTable.Get(332), info);
                return;
            }
            // An empty B needs no work, and returning here also skips the alpha test.
            if (m == 0 || n == 0)
            {
                return;
            }
            // With alpha zero the product is zero whatever A holds, so B is cleared column by
            // column and A is never read.
            if (alpha.Equals(Complex<T>.Zero))
            {
                for (j = 0; j < n; j++)
                {
                    Array1D<Complex<T>> b_column = b.Column(j);
                    ArrayOperations<Complex<T>>.Initialize(m, Complex<T>.Zero, b_column);
                }
                return;
            }
            if (lside)
            {
                if (transa == TransposeOperation.None)
                {
                    if (upper)
                    {
                        // Left, upper, no transpose: row i of the result is alpha times the sum of
                        // A(i,k)·B(k,j) over k ≥ i. Step k reads the original row k and adds into
                        // rows 0..k-1, and later steps k' > k add into row k. k therefore has to
                        // ascend, so that row k is consumed before anything is added to it.
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> b_column = b.Column(j);
                            for (k = 0; k < m; k++)
                            {
                                Array1D<Complex<T>> a_column = a.Column(k);
                                // A zero entry adds nothing, and scaling it leaves zero, so the
                                // whole step is skipped.
                                if (!b_column[k].Equals(Complex<T>.Zero))
                                {
                                    temp = Operations<Complex<T>>.Multiply(alpha, b_column[k]);
                                    // Adds temp = alpha·B(k,j) times the first k entries of A's
                                    // column k into the first k entries of B's column j.
                                    ManagedBlas.SAxpy<T>(k, b_column, temp, a_column);
                                    if (nounit)
                                    {
                                        // The diagonal factor is applied after the axpy, so the
                                        // rows above receive alpha·B(k,j) without it.
                                        temp = Operations<Complex<T>>.Multiply(temp, a[k, k]);
                                    }
                                    b_column[k] = temp;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Left, lower, no transpose: row i sums A(i,k)·B(k,j) over k ≤ i, so
                        // contributions flow downward. k descends so that row k is read before any
                        // smaller k adds into it.
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> b_column = b.Column(j);
                            for (k = (m - 1); k >= 0; k--)
                            {
                                Array1D<Complex<T>> a_column = a.Column(k);
                                if (!b_column[k].Equals(Complex<T>.Zero))
                                {
                                    temp = Operations<Complex<T>>.Multiply(alpha, b_column[k]);
                                    // temp keeps alpha·B(k,j) without the diagonal factor, and
                                    // this is the value the axpy below spreads into rows k+1..m-1.
                                    // The From(k+1) views start just below the diagonal.
                                    b_column[k] = temp;
                                    if (nounit)
                                    {
                                        b_column[k] = Operations<Complex<T>>.Multiply(b_column[k], a[k, k]);
                                    }
                                    ManagedBlas.SAxpy<T>(m - k - 1, b_column.From(k + 1), temp, a_column.From(k + 1));
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (upper)
                    {
                        // Left, upper, transposed: op(A) is lower here, so row k of the result
                        // needs the original rows 0..k. k descends, and each row is finished with
                        // one dot product over the untouched rows above it.
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> b_column = b.Column(j);
                            for (k = (m - 1); k >= 0; k--)
                            {
                                Array1D<Complex<T>> a_column = a.Column(k);
                                // Example for k = 2: temp = B(2,j)·A(2,2) + A(0,2)·B(0,j) +
                                // A(1,2)·B(1,j), and the sum is then multiplied by alpha.
                                temp = b_column[k];
                                if (noconj)
                                {
                                    if (nounit)
                                    {
                                        temp = Operations<Complex<T>>.Multiply(temp, a[k, k]);
                                    }
                                    temp = Operations<Complex<T>>.Add(temp, ManagedBlas.SDot<T>(k, a_column, b_column));
                                }
                                else
                                {
                                    // For ConjugateTranspose both the diagonal term and the dot
                                    // product go through the conjugating variants.
                                    if (nounit)
                                    {
                                        temp = Operations<Complex<T>>.ConjugateMultiply(a[k, k], temp);
                                    }
                                    temp = Operations<Complex<T>>.Add(temp, ManagedBlas.SCDot<T>(k, a_column, b_column));
                                }
                                // alpha is applied once, to the full sum, as the row is stored.
                                b_column[k] = Operations<Complex<T>>.Multiply(alpha, temp);
                            }
                        }
                    }
                    else
                    {
                        // Left, lower, transposed: row k reads rows k+1..m-1, so k ascends to keep
                        // those rows original while row k is written.
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> b_column = b.Column(j);
                            for (k = 0; k < m; k++)
                            {
                                Array1D<Complex<T>> a_column = a.Column(k);
                                temp = b_column[k];
                                if (noconj)
                                {
                                    if (nounit)
                                    {
                                        temp = Operations<Complex<T>>.Multiply(temp, a[k, k]);
                                    }
                                    temp = Operations<Complex<T>>.Add(temp, ManagedBlas.SDot<T>(m - k - 1, a_column.From(k + 1), b_column.From(k + 1)));
                                }
                                else
                                {
                                    if (nounit)
                                    {
                                        temp = Operations<Complex<T>>.ConjugateMultiply(a[k, k], temp);
                                    }
                                    temp = Operations<Complex<T>>.Add(temp, ManagedBlas.SCDot<T>(m - k - 1, a_column.From(k + 1), b_column.From(k + 1)));
                                }
                                b_column[k] = Operations<Complex<T>>.Multiply(alpha, temp);
                            }
                        }
                    }
                }
            }
            else
            {
                if (transa == TransposeOperation.None)
                {
                    if (upper)
                    {
                        // Right, upper, no transpose: result column j is the sum of B(:,k)·A(k,j)
                        // over k ≤ j. j descends, so the columns k < j it reads have not yet been
                        // overwritten.
                        for (j = (n - 1); j >= 0; j--)
                        {
                            Array1D<Complex<T>> b_column = b.Column(j);
                            Array1D<Complex<T>> a_column = a.Column(j);
                            // Column j is first scaled by alpha times the diagonal, or by alpha
                            // alone for a unit diagonal. Each earlier column is then added into it
                            // with weight alpha·A(k,j).
                            temp = alpha;
                            if (nounit)
                            {
                                temp = Operations<Complex<T>>.Multiply(temp, a[j, j]);
                            }
                            ManagedBlas.SScal<T>(m, temp, b_column);
                            for (k = 0; k < j; k++)
                            {
                                Array1D<Complex<T>> b_column_k = b.Column(k);
                                // A zero entry of A skips an m-length axpy.
                                if (!a_column[k].Equals(Complex<T>.Zero))
                                {
                                    temp = Operations<Complex<T>>.Multiply(alpha, a_column[k]);
                                    ManagedBlas.SAxpy<T>(m, b_column, temp, b_column_k);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Right, lower, no transpose: column j draws on the columns k > j, so j
                        // ascends.
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> b_column = b.Column(j);
                            Array1D<Complex<T>> a_column = a.Column(j);
                            temp = alpha;
                            if (nounit)
                            {
                                temp = Operations<Complex<T>>.Multiply(temp, a[j, j]);
                            }
                            ManagedBlas.SScal<T>(m, temp, b_column);
                            for (k = j + 1; k < n; k++)
                            {
                                Array1D<Complex<T>> b_column_k = b.Column(k);
                                if (!a_column[k].Equals(Complex<T>.Zero))
                                {
                                    temp = Operations<Complex<T>>.Multiply(alpha, a_column[k]);
                                    ManagedBlas.SAxpy<T>(m, b_column, temp, b_column_k);
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (upper)
                    {
                        // Right, upper, transposed: column j of the result sums B(:,k)·A(j,k) over
                        // k ≥ j. Here k is the source column and it ascends. The still-original
                        // column k is first added into each earlier column j with weight
                        // alpha·A(j,k), and then scaled in place; after that, later steps only add
                        // into it.
                        for (k = 0; k < n; k++)
                        {
                            Array1D<Complex<T>> a_column = a.Column(k);
                            Array1D<Complex<T>> b_column = b.Column(k);
                            for (j = 0; j < k; j++)
                            {
                                Array1D<Complex<T>> b_column_j = b.Column(j);
                                if (!a_column[j].Equals(Complex<T>.Zero))
                                {
                                    if (noconj)
                                    {
                                        temp = Operations<Complex<T>>.Multiply(alpha, a_column[j]);
                                    }
                                    else
                                    {
                                        // For ConjugateTranspose the entry of A is combined with
                                        // alpha through ConjugateMultiply instead of Multiply.
                                        temp = Operations<Complex<T>>.ConjugateMultiply(a_column[j], alpha);
                                    }
                                    ManagedBlas.SAxpy<T>(m, b_column_j, temp, b_column);
                                }
                            }
                            temp = alpha;
                            if (nounit)
                            {
                                if (noconj)
                                {
                                    temp = Operations<Complex<T>>.Multiply(temp, a[k, k]);
                                }
                                else
                                {
                                    temp = Operations<Complex<T>>.ConjugateMultiply(a[k, k], temp);
                                }
                            }
                            // Scaling by exactly one is skipped, as with a unit diagonal and alpha
                            // equal to one.
                            if (!(temp.Equals(Complex<T>.One)))
                            {
                                ManagedBlas.SScal<T>(m, temp, b_column);
                            }
                        }
                    }
                    else
                    {
                        // Right, lower, transposed: column k feeds the columns j > k, so k
                        // descends and each source column is consumed before it is scaled.
                        for (k = (n - 1); k >= 0; k--)
                        {
                            Array1D<Complex<T>> a_column = a.Column(k);
                            Array1D<Complex<T>> b_column = b.Column(k);
                            for (j = k + 1; j < n; j++)
                            {
                                Array1D<Complex<T>> b_column_j = b.Column(j);
                                if (!a_column[j].Equals(Complex<T>.Zero))
                                {
                                    if (noconj)
                                    {
                                        temp = Operations<Complex<T>>.Multiply(alpha, a_column[j]);
                                    }
                                    else
                                    {
                                        temp = Operations<Complex<T>>.ConjugateMultiply(a_column[j], alpha);
                                    }
                                    ManagedBlas.SAxpy<T>(m, b_column_j, temp, b_column);
                                }
                            }
                            temp = alpha;
                            if (nounit)
                            {
                                if (noconj)
                                {
                                    temp = Operations<Complex<T>>.Multiply(temp, a[k, k]);
                                }
                                else
                                {
                                    temp = Operations<Complex<T>>.ConjugateMultiply(a[k, k], temp);
                                }
                            }
                            if (!(temp.Equals(Complex<T>.One)))
                            {
                                ManagedBlas.SScal<T>(m, temp, b_column);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites the n-element vector x, read through its stride, with op(A)·x for the n-by-n
        /// triangle A. The unit-stride branches index xbase directly and pass x itself to SAxpy,
        /// SDot and SCDot. The strided branches walk element positions by hand from a start offset.
        /// </summary>
        public override void TriangularMultiplyInPlace(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, int n, Array2D<Complex<T>> a, ArraySlice<Complex<T>> x)
        {
            Complex<T> temp = Complex<T>.Zero;
            int i = 0;
            int info = 0;
            int kx = 0;
            int j = 0;
            int jx = 0;
            int ix = 0;
            bool nounit = false;
            bool noconj = false;
            int lda = a.LeadingDimension;
            // xbase is x viewed as a plain array and incx is its stride; the strided branches
            // address element positions in xbase directly.
            Array1D<Complex<T>> xbase = x.AsArray1D();
            int incx = x.Stride;
            info = 0;
            // The codes 1, 2, 3, 4, 6 and 8 flag uplo, trans, diag, n, lda and the stride, and
            // only the first failure is reported. A zero stride is rejected because every element
            // would share one position.
            if (uplo != MatrixTriangle.Upper && uplo != MatrixTriangle.Lower)
            {
                info = 1;
            }
            else if (trans != TransposeOperation.None && trans != TransposeOperation.Transpose && trans != TransposeOperation.ConjugateTranspose)
            {
                info = 2;
            }
            else if ((diag != MatrixDiagonal.Unit) && (diag != MatrixDiagonal.NonUnit))
            {
                info = 3;
            }
            else if (n < 0)
            {
                info = 4;
            }
            else if (lda < Math.Max(1, n))
            {
                info = 6;
            }
            else if (incx == 0)
            {
                info = 8;
            }
            if (info != 0)
            {
                ManagedLapack.Xerbla(StringTable.Get(345), info);
                return;
            }
            if (n == 0)
            {
                return;
            }
            noconj = trans == TransposeOperation.Transpose;
            nounit = (diag == MatrixDiagonal.NonUnit);
            // kx is a one-based start position, made zero-based by subtracting one later. With a
            // negative stride the first element sits at the far end: for n = 3 and incx = -2, kx =
            // 1 + 2·2 = 5, and element j sits at position 4 - 2j (4, 2, 0). For unit stride kx
            // stays 0 and is not used.
            if (incx <= 0)
            {
                kx = 1 - (n - 1) * incx;
            }
            else if (incx != 1)
            {
                kx = 1;
            }
            if ((trans == TransposeOperation.None))
            {
                if (uplo == MatrixTriangle.Upper)
                {
                    if (incx == 1)
                    {
                        // Upper, no transpose: result x(i) sums A(i,j)·x(j) over j ≥ i. j ascends
                        // so that x(j) is read at step j, before any later step adds into it, and
                        // its contribution goes to entries 0..j-1.
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> a_column_j = a.Column(j);
                            if (!(xbase[j].Equals(Complex<T>.Zero)))
                            {
                                temp = xbase[j];
                                ManagedBlas.SAxpy<T>(j, x, temp, a_column_j);
                                if (nounit)
                                {
                                    // The diagonal scaling comes after the spread, so the entries
                                    // above receive the unscaled x(j).
                                    xbase[j] = Operations<Complex<T>>.Multiply(xbase[j], a[j, j]);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Strided form of the same loop: jx is element j's position, and ix
                        // restarts at element 0 for each column.
                        jx = kx - 1;
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> a_column_j = a.Column(j);
                            if (!(xbase[jx].Equals(Complex<T>.Zero)))
                            {
                                temp = xbase[jx];
                                ix = kx - 1;
                                for (i = 0; i < j; i++)
                                {
                                    xbase[ix] = Operations<Complex<T>>.Add(xbase[ix], Operations<Complex<T>>.Multiply(temp, a_column_j[i]));
                                    ix += incx;
                                }
                                if (nounit)
                                {
                                    xbase[jx] = Operations<Complex<T>>.Multiply(xbase[jx], a[j, j]);
                                }
                            }
                            jx += incx;
                        }
                    }
                }
                else
                {
                    // Lower, no transpose: contributions go to entries below j, so j descends.
                    if (incx == 1)
                    {
                        for (j = n - 1; j >= 0; j--)
                        {
                            Array1D<Complex<T>> a_column_j = a.Column(j);
                            if (!(xbase[j].Equals(Complex<T>.Zero)))
                            {
                                temp = xbase[j];
                                for (i = n - 1; i >= (j + 1); i--)
                                {
                                    xbase[i] = Operations<Complex<T>>.Add(xbase[i], Operations<Complex<T>>.Multiply(temp, a_column_j[i]));
                                }
                                if (nounit)
                                {
                                    xbase[j] = Operations<Complex<T>>.Multiply(xbase[j], a[j, j]);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Moves kx to element n-1, where j starts. For n = 3 and incx = 2, kx goes
                        // from 1 to 5 and jx becomes 4, and ix then steps back through 4, 2, 0.
                        kx += (n - 1) * incx;
                        jx = kx - 1;
                        for (j = n - 1; j >= 0; j--)
                        {
                            Array1D<Complex<T>> a_column_j = a.Column(j);
                            if (!(xbase[jx].Equals(Complex<T>.Zero)))
                            {
                                temp = xbase[jx];
                                ix = kx - 1;
                                for (i = n - 1; i >= (j + 1); i--)
                                {
                                    xbase[ix] = Operations<Complex<T>>.Add(xbase[ix], Operations<Complex<T>>.Multiply(temp, a_column_j[i]));
                                    ix -= incx;
                                }
                                if (nounit)
                                {
                                    xbase[jx] = Operations<Complex<T>>.Multiply(xbase[jx], a[j, j]);
                                }
                            }
                            jx -= incx;
                        }
                    }
                }
            }
            else
            {
                if (uplo == MatrixTriangle.Upper)
                {
                    if (incx == 1)
                    {
                        // Transposed upper: the new x(j) is the diagonal term plus the sum of
                        // A(i,j)·x(i) over i < j. j descends, so x(0..j-1) are still original when
                        // column j is summed.
                        for (j = (n - 1); j >= 0; j--)
                        {
                            Array1D<Complex<T>> a_column_j = a.Column(j);
                            temp = xbase[j];
                            if (noconj)
                            {
                                if (nounit)
                                {
                                    temp = Operations<Complex<T>>.Multiply(temp, a[j, j]);
                                }
                                for (i = (j - 1); i >= 0; i--)
                                {
                                    temp = Operations<Complex<T>>.Add(temp, Operations<Complex<T>>.Multiply(a_column_j[i], xbase[i]));
                                }
                            }
                            else
                            {
                                if (nounit)
                                {
                                    temp = Operations<Complex<T>>.ConjugateMultiply(a[j, j], temp);
                                }
                                for (i = (j - 1); i >= 0; i--)
                                {
                                    temp = Operations<Complex<T>>.Add(temp, Operations<Complex<T>>.ConjugateMultiply(a_column_j[i], xbase[i]));
                                }
                            }
                            xbase[j] = temp;
                        }
                    }
                    else
                    {
                        // jx starts at element n-1, that is kx - 1 + (n-1)·incx. For n = 4 and
                        // incx = 3 this gives kx = 1 and jx = 9, and for j = 3 ix steps back
                        // before each read to 6, 3 and 0.
                        jx = kx + (n - 1) * incx - 1;
                        for (j = (n - 1); j >= 0; j--)
                        {
                            Array1D<Complex<T>> a_column_j = a.Column(j);
                            temp = xbase[jx];
                            ix = jx;
                            if (noconj)
                            {
                                if (nounit)
                                {
                                    temp = Operations<Complex<T>>.Multiply(temp, a[j, j]);
                                }
                                for (i = (j - 1); i >= 0; i--)
                                {
                                    ix -= incx;
                                    temp = Operations<Complex<T>>.Add(temp, Operations<Complex<T>>.Multiply(a_column_j[i], xbase[ix]));
                                }
                            }
                            else
                            {
                                if (nounit)
                                {
                                    temp = Operations<Complex<T>>.ConjugateMultiply(a[j, j], temp);
                                }
                                for (i = (j - 1); i >= 0; i--)
                                {
                                    ix -= incx;
                                    temp = Operations<Complex<T>>.Add(temp, Operations<Complex<T>>.ConjugateMultiply(a_column_j[i], xbase[ix]));
                                }
                            }
                            xbase[jx] = temp;
                            jx -= incx;
                        }
                    }
                }
                else
                {
                    if (incx == 1)
                    {
                        // Transposed lower: the sums run over i > j, so j ascends and the entries
                        // below j are still original. With unit stride the sum is one dot product
                        // over the part of column j below the diagonal.
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> a_column_j = a.Column(j);
                            temp = xbase[j];
                            if (noconj)
                            {
                                if (nounit)
                                {
                                    temp = Operations<Complex<T>>.Multiply(temp, a[j, j]);
                                }
                                temp = Operations<Complex<T>>.Add(temp, ManagedBlas.SDot<T>(n - j - 1, a_column_j.From(j + 1), x.From(j + 1)));
                            }
                            else
                            {
                                if (nounit)
                                {
                                    temp = Operations<Complex<T>>.ConjugateMultiply(a[j, j], temp);
                                }
                                temp = Operations<Complex<T>>.Add(temp, ManagedBlas.SCDot<T>(n - j - 1, a_column_j.From(j + 1), x.From(j + 1)));
                            }
                            xbase[j] = temp;
                        }
                    }
                    else
                    {
                        // ix starts at element j's position and moves forward one stride before
                        // each read, which matches i = j+1 .. n-1.
                        jx = kx - 1;
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> a_column_j = a.Column(j);
                            temp = xbase[jx];
                            ix = jx;
                            if (noconj)
                            {
                                if (nounit)
                                {
                                    temp = Operations<Complex<T>>.Multiply(temp, a[j, j]);
                                }
                                for (i = j + 1; i < n; i++)
                                {
                                    ix += incx;
                                    temp = Operations<Complex<T>>.Add(temp, Operations<Complex<T>>.Multiply(a_column_j[i], xbase[ix]));
                                }
                            }
                            else
                            {
                                if (nounit)
                                {
                                    temp = Operations<Complex<T>>.ConjugateMultiply(a[j, j], temp);
                                }
                                for (i = j + 1; i < n; i++)
                                {
                                    ix += incx;
                                    temp = Operations<Complex<T>>.Add(temp, Operations<Complex<T>>.ConjugateMultiply(a_column_j[i], xbase[ix]));
                                }
                            }
                            xbase[jx] = temp;
                            jx += incx;
                        }
                    }
                }
            }
        }
    }
}
