/*
 * Implements two symmetric (not conjugated) updates of a complex n×n matrix C in place, touching
 * only the triangle that uplo selects. The first overload is the rank-2k form C = alpha·(A·Bᵀ +
 * B·Aᵀ) + beta·C, or with trans set C = alpha·(Aᵀ·B + Bᵀ·A) + beta·C. The second is the rank-k
 * form C = alpha·A·Aᵀ + beta·C, or alpha·Aᵀ·A + beta·C. Both follow the same sequence: validate
 * the arguments, take quick exits, handle alpha = 0 by only scaling C, then run the column loops
 * for the chosen transpose and triangle.
 */
using System;
using Extreme.Collections;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    public partial class GenericLinearAlgebraOperations<T>
    {
        #region SymmetricRankUpdate<T>

        /// <summary>
        /// With NoTranspose, A and B are n×k; with Transpose they are k×n. C is read and written
        /// only in rows 0..j of column j for Upper, or rows j..n-1 for Lower, so the other triangle
        /// keeps whatever it held.
        /// </summary>
        public override void SymmetricRankUpdate(MatrixTriangle uplo, TransposeOperation trans, int n, int k, Complex<T> alpha, Array2D<Complex<T>> a, Array2D<Complex<T>> b, Complex<T> beta, Array2D<Complex<T>> c)
        {
            Complex<T> temp1 = Complex<T>.Zero;
            Complex<T> temp2 = Complex<T>.Zero;
            int i = 0;
            int info = 0;
            int j = 0;
            int l = 0;
            // The leading dimensions are read once and used only by the argument checks below.
            int lda = a.LeadingDimension;
            int ldb = b.LeadingDimension;
            int ldc = c.LeadingDimension;
            int nrowa = 0;
            bool upper = false;

            // nrowa is the number of rows A and B must have for this transpose, so it sets the
            // minimum leading dimension; for example n = 3, k = 2 with NoTranspose requires lda
            // and ldb of at least 3.
            if (trans == TransposeOperation.NoTranspose)
            {
                nrowa = n;
            }
            else
            {
                nrowa = k;
            }

            upper = uplo == MatrixTriangle.Upper;

            // The checks run in order and only the first failure is recorded, so info identifies a
            // single bad argument; ConjugateTranspose fails the trans check with code 2.
            info = 0;
            if (!upper && uplo != MatrixTriangle.Lower)
            {
                info = 1;
            }
            else if (trans != TransposeOperation.NoTranspose && trans != TransposeOperation.Transpose)
            {
                info = 2;
            }
            else if (n < 0)
            {
                info = 3;
            }
            else if (k < 0)
            {
                info = 4;
            }
            else if (lda < Math.Max(1, nrowa))
            {
                info = 7;
            }
            else if (ldb < Math.Max(1, nrowa))
            {
                info = 9;
            }
            else if (ldc < Math.Max(1, n))
            {
                info = 12;
            }
            // On a failed check the error is reported with this routine's resource name and code,
            // and the method returns before C is read or written.
            if (info != 0)
            {
                ManagedLapack.XERBLA(Properties.Resources.ZSYR2K, info);
                return;
            }

            // Nothing changes C when n is 0, or when the product term vanishes (alpha zero or k
            // zero) and beta is exactly one; the comparison is exact equality.
            if ((n == 0) || ((object.Equals(alpha, Complex<T>.Zero) || k == 0) && object.Equals(beta, Complex<T>.One)))
            {
                return;
            }
            // With alpha zero only the beta scaling remains; beta zero writes explicit zeros
            // rather than multiplying, so NaN or infinity already in C does not survive.
            if (object.Equals(alpha, Complex<T>.Zero))
            {
                if (upper)
                {
                    if (object.Equals(beta, Complex<T>.Zero))
                    {

                        // Upper triangle: column j covers rows 0..j, hence j + 1 entries starting
                        // at the top of the column.
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> col = c.Column(j);
                            ArrayOperations<Complex<T>>.Fill(j + 1, Complex<T>.Zero, col);
                        }
                    }
                    else
                    {
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> col = c.Column(j);
                            BLAS1<T>.Operations.MultiplyFill(j + 1, beta, col);
                        }
                    }
                }
                else
                {
                    if (object.Equals(beta, Complex<T>.Zero))
                    {
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> col = c.Column(j);
                            // Lower triangle: column j covers rows j..n-1, which is n - j entries
                            // starting at the diagonal via From(j).
                            ArrayOperations<Complex<T>>.Fill(n - j, Complex<T>.Zero, col.From(j));
                        }
                    }
                    else
                    {
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> col = c.Column(j);
                            BLAS1<T>.Operations.MultiplyFill(n - j, beta, col.From(j));
                        }
                    }
                }
                return;
            }
            // NoTranspose path: each column of C is scaled first and then accumulates rank-2
            // contributions column by column of A and B.
            if (trans == TransposeOperation.NoTranspose)
            {
                if (upper)
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<T>> col = c.Column(j);
                        ArraySlice<Complex<T>> arow = a.Row(j);
                        ArraySlice<Complex<T>> brow = b.Row(j);
                        // Beta one leaves the column untouched, beta zero clears it, and any other
                        // value scales it; this must happen before the accumulation loop, which
                        // adds onto the existing values.
                        if (object.Equals(beta, Complex<T>.Zero))
                        {
                            ArrayOperations<Complex<T>>.Fill(j + 1, Complex<T>.Zero, col);
                        }
                        else if (!object.Equals(beta, Complex<T>.One))
                        {
                            BLAS1<T>.Operations.MultiplyFill(j + 1, beta, col);
                        }
                        for (l = 0; l < k; l++)
                        {
                            Array1D<Complex<T>> colj = a.Column(l);
                            Array1D<Complex<T>> colja = b.Column(l);
                            // Row j of A and of B provides the multipliers for column j of C; when
                            // both entries at l are zero, step l adds nothing and is skipped.
                            if (!object.Equals(arow[l], Complex<T>.Zero) || !object.Equals(brow[l], Complex<T>.Zero))
                            {
                                // Cross pairing gives C[i,j] += alpha·(A[i,l]·B[j,l] +
                                // B[i,l]·A[j,l]). For example, n = 2, k = 1, j = 1 adds
                                // alpha·(A[0,0]·B[1,0] + B[0,0]·A[1,0]) to C[0,1].
                                temp1 = Operations<Complex<T>>.Multiply(alpha, brow[l]);
                                temp2 = Operations<Complex<T>>.Multiply(alpha, arow[l]);
                                for (i = 0; i <= j; i++)
                                {
                                    col[i] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Add(col[i], Operations<Complex<T>>.Multiply(colj[i], temp1)), Operations<Complex<T>>.Multiply(colja[i], temp2));
                                }
                            }
                        }
                    }
                }
                else
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<T>> col = c.Column(j);
                        ArraySlice<Complex<T>> arow = a.Row(j);
                        ArraySlice<Complex<T>> brow = b.Row(j);
                        if (object.Equals(beta, Complex<T>.Zero))
                        {
                            ArrayOperations<Complex<T>>.Fill(n - j, Complex<T>.Zero, col.From(j));
                        }
                        else if (!object.Equals(beta, Complex<T>.One))
                        {
                            BLAS1<T>.Operations.MultiplyFill(n - j, beta, col.From(j));
                        }
                        for (l = 0; l < k; l++)
                        {
                            Array1D<Complex<T>> colj = a.Column(l);
                            Array1D<Complex<T>> colja = b.Column(l);
                            if (!object.Equals(arow[l], Complex<T>.Zero) || !object.Equals(brow[l], Complex<T>.Zero))
                            {
                                temp1 = Operations<Complex<T>>.Multiply(alpha, brow[l]);
                                temp2 = Operations<Complex<T>>.Multiply(alpha, arow[l]);
                                // Lower case: the same update, restricted to rows j..n-1 of column
                                // j.
                                for (i = j; i < n; i++)
                                {
                                    col[i] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Add(col[i], Operations<Complex<T>>.Multiply(colj[i], temp1)), Operations<Complex<T>>.Multiply(colja[i], temp2));
                                }
                            }
                        }
                    }
                }
                return;
            }
            // Transposed path: each stored entry is computed directly as C[i,j] = beta·C[i,j] +
            // alpha·(Σ A[l,i]·B[l,j] + Σ B[l,i]·A[l,j]), with sums over l from 0 to k-1.
            if (upper)
            {
                for (j = 0; j < n; j++)
                {
                    Array1D<Complex<T>> cola = b.Column(j);
                    Array1D<Complex<T>> colb = a.Column(j);
                    Array1D<Complex<T>> col = c.Column(j);
                    // Upper triangle: i runs from 0 to j, so each column of C is filled down to
                    // and including the diagonal.
                    for (i = 0; i <= j; i++)
                    {
                        Array1D<Complex<T>> coli = a.Column(i);
                        Array1D<Complex<T>> colia = b.Column(i);
                        temp1 = Complex<T>.Zero;
                        temp2 = Complex<T>.Zero;
                        // temp1 and temp2 are reset to zero for each (i, j) pair, so they
                        // accumulate over l only; with k = 0 both stay zero and the entry reduces
                        // to beta·C[i,j].
                        for (l = 0; l < k; l++)
                        {
                            temp1 = Operations<Complex<T>>.Add(temp1, Operations<Complex<T>>.Multiply(coli[l], cola[l]));
                            temp2 = Operations<Complex<T>>.Add(temp2, Operations<Complex<T>>.Multiply(colia[l], colb[l]));
                        }
                        // Beta zero drops the old C[i,j] rather than multiplying it by zero, so C
                        // may hold arbitrary values on entry in that case.
                        if (object.Equals(beta, Complex<T>.Zero))
                        {
                            col[i] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(alpha, temp1), Operations<Complex<T>>.Multiply(alpha, temp2));
                        }
                        else
                        {
                            col[i] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(beta, col[i]), Operations<Complex<T>>.Multiply(alpha, temp1)), Operations<Complex<T>>.Multiply(alpha, temp2));
                        }
                    }
                }
            }
            else
            {
                for (j = 0; j < n; j++)
                {
                    Array1D<Complex<T>> cola = b.Column(j);
                    Array1D<Complex<T>> colb = a.Column(j);
                    Array1D<Complex<T>> col = c.Column(j);
                    // Lower triangle: i runs from the diagonal j down to n-1, mirroring the upper
                    // loop.
                    for (i = j; i < n; i++)
                    {
                        Array1D<Complex<T>> coli = a.Column(i);
                        Array1D<Complex<T>> colia = b.Column(i);
                        temp1 = Complex<T>.Zero;
                        temp2 = Complex<T>.Zero;
                        for (l = 0; l < k; l++)
                        {
                            temp1 = Operations<Complex<T>>.Add(temp1, Operations<Complex<T>>.Multiply(coli[l], cola[l]));
                            temp2 = Operations<Complex<T>>.Add(temp2, Operations<Complex<T>>.Multiply(colia[l], colb[l]));
                        }
                        if (object.Equals(beta, Complex<T>.Zero))
                        {
                            col[i] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(alpha, temp1), Operations<Complex<T>>.Multiply(alpha, temp2));
                        }
                        else
                        {
                            col[i] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(beta, col[i]), Operations<Complex<T>>.Multiply(alpha, temp1)), Operations<Complex<T>>.Multiply(alpha, temp2));
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Rank-k form with a single matrix A: n×k for NoTranspose, k×n for Transpose; only the
        /// uplo triangle of C is read or written.
        /// </summary>
        public override void SymmetricRankUpdate(MatrixTriangle uplo, TransposeOperation trans, int n, int k, Complex<T> alpha, Array2D<Complex<T>> a, Complex<T> beta, Array2D<Complex<T>> c)
        {
            Complex<T> temp = Complex<T>.Zero;
            int i = 0;
            int info = 0;
            int j = 0;
            int l = 0;
            int lda = a.LeadingDimension;
            int ldc = c.LeadingDimension;
            int nrowa = 0;
            bool upper = false;

            // nrowa is n or k as in the rank-2k overload; with no B there are fewer checks, so the
            // code for a bad ldc is 10 instead of 12.
            if (trans == TransposeOperation.NoTranspose)
            {
                nrowa = n;
            }
            else
            {
                nrowa = k;
            }
            upper = uplo == MatrixTriangle.Upper;
            info = 0;
            if (!upper && uplo != MatrixTriangle.Lower)
            {
                info = 1;
            }
            else if (trans != TransposeOperation.NoTranspose && trans != TransposeOperation.Transpose)
            {
                info = 2;
            }
            else if (n < 0)
            {
                info = 3;
            }
            else if (k < 0)
            {
                info = 4;
            }
            else if (lda < Math.Max(1, nrowa))
            {
                info = 7;
            }
            else if (ldc < Math.Max(1, n))
            {
                info = 10;
            }
            if (info != 0)
            {
                ManagedLapack.XERBLA(Properties.Resources.ZSYRK, info);
                return;
            }
            // Same quick exits as the rank-2k form: n zero, or alpha or k zero together with beta
            // exactly one, leaves C unchanged.
            if ((n == 0) || ((object.Equals(alpha, Complex<T>.Zero) || k == 0) && object.Equals(beta, Complex<T>.One)))
            {
                return;
            }
            // With alpha zero only the triangle is cleared or scaled by beta, using the j + 1 or n
            // - j extents described above.
            if (object.Equals(alpha, Complex<T>.Zero))
            {
                if (upper)
                {
                    if (object.Equals(beta, Complex<T>.Zero))
                    {
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> col = c.Column(j);
                            ArrayOperations<Complex<T>>.Fill(j + 1, Complex<T>.Zero, col);
                        }
                    }
                    else
                    {
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> col = c.Column(j);
                            BLAS1<T>.Operations.MultiplyFill(j + 1, beta, col);
                        }
                    }
                }
                else
                {
                    if (object.Equals(beta, Complex<T>.Zero))
                    {
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> col = c.Column(j);
                            ArrayOperations<Complex<T>>.Fill(n - j, Complex<T>.Zero, col.From(j));
                        }
                    }
                    else
                    {
                        for (j = 0; j < n; j++)
                        {
                            Array1D<Complex<T>> col = c.Column(j);
                            BLAS1<T>.Operations.MultiplyFill(n - j, beta, col.From(j));
                        }
                    }
                }
                return;
            }
            // NoTranspose path: each column is scaled by beta first, then for each l a multiple of
            // column l of A is added in, giving C[i,j] += alpha·A[j,l]·A[i,l].
            if (trans == TransposeOperation.NoTranspose)
            {
                if (upper)
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<T>> col = c.Column(j);
                        ArraySlice<Complex<T>> arow = a.Row(j);
                        if (object.Equals(beta, Complex<T>.Zero))
                        {
                            ArrayOperations<Complex<T>>.Fill(j + 1, Complex<T>.Zero, col);
                        }
                        else if (!object.Equals(beta, Complex<T>.One))
                        {
                            BLAS1<T>.Operations.MultiplyFill(j + 1, beta, col);
                        }
                        for (l = 0; l < k; l++)
                        {
                            Array1D<Complex<T>> colj = a.Column(l);
                            // A[j,l] zero contributes nothing to column j, so that l is skipped.
                            if (!object.Equals(arow[l], Complex<T>.Zero))
                            {
                                temp = Operations<Complex<T>>.Multiply(alpha, arow[l]);
                                // The extent j + 1 limits the added multiple of column l of A to
                                // rows 0..j, matching the upper triangle of column j of C.
                                BLAS1<T>.Operations.AddProductFill(j + 1, col, temp, colj);
                            }
                        }
                    }
                }
                else
                {
                    for (j = 0; j < n; j++)
                    {
                        Array1D<Complex<T>> col = c.Column(j);
                        ArraySlice<Complex<T>> arow = a.Row(j);
                        if (object.Equals(beta, Complex<T>.Zero))
                        {
                            ArrayOperations<Complex<T>>.Fill(n - j, Complex<T>.Zero, col.From(j));
                        }
                        else if (!object.Equals(beta, Complex<T>.One))
                        {
                            BLAS1<T>.Operations.MultiplyFill(n - j, beta, col.From(j));
                        }
                        for (l = 0; l < k; l++)
                        {
                            Array1D<Complex<T>> colj = a.Column(l);
                            if (!object.Equals(arow[l], Complex<T>.Zero))
                            {
                                temp = Operations<Complex<T>>.Multiply(alpha, arow[l]);
                                // Both column views start at row j so the rows line up, and n - j
                                // entries cover rows j..n-1 of the lower triangle.
                                BLAS1<T>.Operations.AddProductFill(n - j, col.From(j), temp, colj.From(j));
                            }
                        }
                    }
                }
                return;
            }
            // Transposed path: C[i,j] is alpha times the dot product of columns i and j of A over
            // their first k entries, plus beta·C[i,j] unless beta is zero.
            if (upper)
            {
                for (j = 0; j < n; j++)
                {
                    Array1D<Complex<T>> cola = a.Column(j);
                    Array1D<Complex<T>> col = c.Column(j);
                    for (i = 0; i <= j; i++)
                    {
                        Array1D<Complex<T>> coli = a.Column(i);
                        temp = Complex<T>.Zero;
                        // temp is reset for each (i, j) pair before the dot product is added, so
                        // no value carries over from the previous entry.
                        temp = Operations<Complex<T>>.Add(temp, BLAS1<T>.Operations.DotProduct(k, coli, cola));
                        l = k;
                        // As in the rank-2k form, beta zero overwrites the entry without reading
                        // the old value.
                        if (object.Equals(beta, Complex<T>.Zero))
                        {
                            col[i] = Operations<Complex<T>>.Multiply(alpha, temp);
                        }
                        else
                        {
                            col[i] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(alpha, temp), Operations<Complex<T>>.Multiply(beta, col[i]));
                        }
                    }
                }
            }
            else
            {
                for (j = 0; j < n; j++)
                {
                    Array1D<Complex<T>> cola = a.Column(j);
                    Array1D<Complex<T>> col = c.Column(j);
                    // Lower triangle: entries from the diagonal down, i = j..n-1, for each column
                    // j.
                    for (i = j; i < n; i++)
                    {
                        Array1D<Complex<T>> coli = a.Column(i);
                        temp = Complex<T>.Zero;
                        temp = Operations<Complex<T>>.Add(temp, BLAS1<T>.Operations.DotProduct(k, coli, cola));
                        l = k;
                        if (object.Equals(beta, Complex<T>.Zero))
                        {
                            col[i] = Operations<Complex<T>>.Multiply(alpha, temp);
                        }
                        else
                        {
                            col[i] = Operations<Complex<T>>.Add(Operations<Complex<T>>.Multiply(alpha, temp), Operations<Complex<T>>.Multiply(beta, col[i]));
                        }
                    }
                }
            }

        }

        #endregion
      
    }
}
