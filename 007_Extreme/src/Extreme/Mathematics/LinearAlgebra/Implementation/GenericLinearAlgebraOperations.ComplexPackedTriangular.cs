/*
 * Computes, in managed code and in place, products and triangular solves for an n-by-n complex
 * triangular matrix stored packed column by column in ap. PackedTriangularMultiplyInPlace
 * overwrites x with op(A)*x. PackedTriangularSolveInPlace overwrites x with the y that satisfies
 * op(A)*y = x, where op is no transpose, transpose or conjugate transpose. Both methods validate
 * their arguments the same way, then branch on transpose mode, triangle and whether x has unit
 * stride, giving eight loop variants each. In every variant kk tracks a diagonal or column
 * boundary inside ap, while j walks the columns in an order that ensures each entry of x is read
 * before it is overwritten.
 */
namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    using System;
    using Extreme.Collections;
    using Extreme.Mathematics.LinearAlgebra;

    /// <summary>
    /// Provides the generic managed implementation of the LAPACK routines.
    /// </summary>
    /// <typeparam name="T">The data type for which the class is implemented.</typeparam>
    public partial class GenericLinearAlgebraOperations<T> : LinearAlgebraOperations<T>
    {
        /// <summary>
        /// Performs one of the matrix-vector operations
        /// <c>x = A*x</c> or <c>x = A'*x</c>.
        /// </summary>
        /// <remarks>
        /// This implementation is adapted from the Fortran 77
        /// reference LAPACK v3.2.2 implementation at
        /// <see href="http://www.netlib.org/lapack/lapack-3.2.2.tgz"/>.
        /// </remarks>
        public void PackedTriangularMultiplyInPlace(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, int n, Array1D<Complex<T>> ap, ArraySlice<Complex<T>> x)
        {
            // Local variables
            Complex<T> temp = Complex<T>.Zero;
            // kk marks a position in ap (a diagonal, column start or column bottom), kx is a
            // one-based start in x used only by the strided branches, and ix and jx are zero-based
            // positions in arrX.
            int k = 0;
            int info = 0;
            int kk = 0;
            int ix = 0;
            int j = 0;
            int jx = 0;
            int kx = 0;
            int i = 0;
            bool nounit = false;
            bool noconj = false;

            // Get the original arrays from the vector slices
            var arrX = x.AsArray1D();
            // The stride may be negative; its sign decides whether logical element 0 sits at the
            // lowest or highest touched position of arrX, and zero is rejected below.
            int incX = x.Stride;

            // Test the input parameters.
            info = 0;
            // The else-if chain reports only the first failing check; the enum tests matter
            // because an enum variable can hold an undefined value.
            if ((uplo != MatrixTriangle.UpperTriangle) && (uplo != MatrixTriangle.LowerTriangle))
            {
                info = 1;
            }

            else if ((trans != TransposeOperation.NoTranspose) && (trans != TransposeOperation.Transpose) && (trans != TransposeOperation.ConjugateTranspose))
            {
                info = 2;
            }

            else if ((diag != MatrixDiagonal.NonUnitTriangular) && (diag != MatrixDiagonal.UnitTriangular))
            {
                info = 3;
            }

            else if (n < 0)
            {
                info = 4;
            }

            else if (incX == 0)
            {
                info = 7;
            }

            if (info != 0)
            {
                // On any invalid argument the message resource and code are passed to
                // ManagedLapack.GG, and x is not modified.
                ManagedLapack.GG(Properties.Resources.ERR_PASSED_INVALID_ARGUMENT, info);
                return;
            }

            // Quick return if possible.
            if (n == 0)
            {
                // An empty matrix leaves x as is; this also keeps the n(n+1)/2 - 1 start index
                // below from becoming -1.
                return;
            }

            // Only Transpose takes the plain products; ConjugateTranspose leaves noconj false and
            // so takes the ConjugateMultiply branches.
            noconj = trans == TransposeOperation.Transpose;
            // With UnitTriangular the stored diagonal of ap is never read, which has the same
            // effect as a diagonal of ones.
            nounit = diag == MatrixDiagonal.NonUnitTriangular;

            // Set up the start point in x if the increment is not unity. This
            // will be ( N - 1 )*Incx.
            if (incX <= 0)
            {
                // For a negative stride kx is the one-based position of logical element 0 at the
                // far end: with n = 3 and incX = -2, kx = 1 + 4 = 5, so elements 0, 1, 2 sit at
                // arrX indices 4, 2, 0.
                kx = 1 - ((n - 1) * incX);
            }

            else if (incX != 1)
            {
                // A positive non-unit stride starts at arrX index 0; with incX == 1, kx stays 0,
                // but the unit-stride branches never read it.
                kx = 1;
            }

            if (trans == TransposeOperation.NoTranspose)
            {
                // Form  x := A*x.
                if (uplo == MatrixTriangle.UpperTriangle)
                {
                    kk = 0;
                    if (incX == 1)
                    {
                        // Ascending j is required: step j writes only x[0..j], so x[j] still holds
                        // its input value when it is read into temp. Upper packed storage keeps
                        // column j in ap[kk .. kk + j]; for n = 3 the column starts are 0, 1, 3
                        // and the diagonals 0, 2, 5.
                        for (j = 0; j < n; j++)
                        {
                            // A zero x[j] adds nothing to the entries above it and stays zero, so
                            // the whole column is skipped.
                            if (!object.Equals(arrX[j], Complex<T>.Zero))
                            {
                                // Matrix-vector product
                                temp = arrX[j];
                                k = kk;
                                // Adds x[j] times the strictly upper part of column j, ap[kk .. kk
                                // + j - 1], into x[0 .. j - 1].
                                for (i = 0; i < j; i++)
                                {
                                    arrX[i] = Operations<Complex<T>>.Add(arrX[i], Operations<Complex<T>>.Multiply(temp, ap[k]));
                                    k++;
                                }

                                if (nounit)
                                {
                                    // Column j's diagonal is ap[kk + j]; for j = 2 that is ap[3 +
                                    // 2] = ap[5].
                                    arrX[j] = Operations<Complex<T>>.Multiply(arrX[j], ap[kk + j]);
                                }
                            }

                            // Column j has j + 1 stored entries, so kk advances to the start of
                            // column j + 1: 0, 1, 3, 6 and so on.
                            kk += j + 1;
                        }
                    }

                    else
                    {
                        // ix follows logical element j from zero-based position kx - 1 in steps of
                        // incX, so a negative stride runs from the high end downward.
                        ix = kx - 1;
                        for (j = 0; j < n; j++)
                        {
                            if (!object.Equals(arrX[ix], Complex<T>.Zero))
                            {
                                // Matrix-vector product
                                temp = arrX[ix];
                                // jx restarts at logical element 0 for each column and visits
                                // elements 0 .. j - 1 in step with k.
                                jx = kx - 1;
                                for (k = kk; k < kk + j; k++)
                                {
                                    arrX[jx] = Operations<Complex<T>>.Add(arrX[jx], Operations<Complex<T>>.Multiply(temp, ap[k]));
                                    jx += incX;
                                }
                                if (nounit)
                                {
                                    arrX[ix] = Operations<Complex<T>>.Multiply(arrX[ix], ap[kk + j]);
                                }
                            }

                            ix += incX;
                            kk += j + 1;
                        }
                    }
                }

                else
                {
                    // Lower packed storage keeps column j as n - j entries from its diagonal
                    // downward; kk starts at the last entry of ap, A[n-1, n-1], and marks the
                    // bottom of the current column.
                    kk = ((n * (n + 1)) / 2) - 1;
                    if (incX == 1)
                    {
                        // Descending j is required: step j writes only x[j..n-1], so x[j] has not
                        // yet been changed when it is read.
                        for (j = n - 1; j >= 0; j--)
                        {
                            if (!object.Equals(arrX[j], Complex<T>.Zero))
                            {
                                // Matrix-vector product
                                temp = arrX[j];
                                k = kk;
                                // Walks column j upward from its bottom entry ap[kk], adding temp
                                // times A[i, j] into x[i] for i from n - 1 down to j + 1.
                                for (i = n - 1; i >= j + 1; i--)
                                {
                                    arrX[i] = Operations<Complex<T>>.Add(arrX[i], Operations<Complex<T>>.Multiply(temp, ap[k]));
                                    k--;
                                }

                                if (nounit)
                                {
                                    // The diagonal lies n - j - 1 entries above the bottom, at kk
                                    // - n + j + 1; for n = 3 the pairs (j, kk) are (2, 5), (1, 4),
                                    // (0, 2), giving diagonals 5, 3, 0.
                                    arrX[j] = Operations<Complex<T>>.Multiply(arrX[j], ap[kk - n + j + 1]);
                                }
                            }

                            // Moves kk from the bottom of column j to the bottom of column j - 1,
                            // the entry just before column j's diagonal.
                            kk -= n - j;
                        }
                    }

                    else
                    {
                        // kx becomes the one-based position of logical element n - 1, because this
                        // variant starts from the last column and walks backward by incX.
                        kx += (n - 1) * incX;
                        ix = kx - 1;
                        for (j = n - 1; j >= 0; j--)
                        {
                            if (!object.Equals(arrX[ix], Complex<T>.Zero))
                            {
                                // Matrix-vector product
                                temp = arrX[ix];
                                jx = kx - 1;
                                // Covers the n - j - 1 subdiagonal entries of column j, pairing
                                // ap[kk] with logical element n - 1 and stepping both back
                                // together.
                                for (k = kk; k >= kk - (n - (j + 1)) + 1; k--)
                                {
                                    arrX[jx] = Operations<Complex<T>>.Add(arrX[jx], Operations<Complex<T>>.Multiply(temp, ap[k]));
                                    jx -= incX;
                                }

                                if (nounit)
                                {
                                    arrX[ix] = Operations<Complex<T>>.Multiply(arrX[ix], ap[kk - n + j + 1]);
                                }
                            }

                            ix -= incX;
                            kk -= n - j;
                        }
                    }
                }
            }

            else
            {
                // Form  x := A'*x.
                if (uplo == MatrixTriangle.UpperTriangle)
                {
                    // kk starts at the diagonal of the last column. j descends because x[j]
                    // becomes the dot product of column j with x[0..j], and those entries must
                    // still hold input values.
                    kk = ((n * (n + 1)) / 2) - 1;
                    if (incX == 1)
                    {
                        for (j = n - 1; j >= 0; j--)
                        {
                            temp = arrX[j];
                            // k starts just above the diagonal; for n = 3 and j = 2 it reads ap[4]
                            // = A[1, 2], then ap[3] = A[0, 2].
                            k = kk - 1;
                            if (noconj)
                            {
                                if (nounit)
                                {
                                    temp = Operations<Complex<T>>.Multiply(temp, ap[kk]);
                                }

                                for (i = j - 1; i >= 0; i--)
                                {
                                    temp = Operations<Complex<T>>.Add(temp, Operations<Complex<T>>.Multiply(ap[k], arrX[i]));
                                    k--;
                                }
                            }

                            else
                            {
                                if (nounit)
                                {
                                    // For ConjugateTranspose the same sums use ConjugateMultiply
                                    // with the matrix entry as the first operand, the diagonal
                                    // factor included.
                                    temp = Operations<Complex<T>>.ConjugateMultiply(ap[kk], temp);
                                }

                                for (i = j - 1; i >= 0; i--)
                                {
                                    temp = Operations<Complex<T>>.Add(temp, Operations<Complex<T>>.ConjugateMultiply(ap[k], arrX[i]));
                                    k--;
                                }
                            }

                            // x[j] is written only after the whole dot product, because the
                            // diagonal term needed its old value.
                            arrX[j] = temp;
                            // Subtracting j + 1 lands on the diagonal of column j - 1; for n = 3,
                            // kk goes 5, 2, 0.
                            kk -= j + 1;
                        }
                    }

                    else
                    {
                        // jx is the zero-based position of logical element n - 1; for a negative
                        // stride, kx already points at the far end, so this resolves to index 0.
                        jx = kx + ((n - 1) * incX) - 1;
                        for (j = n - 1; j >= 0; j--)
                        {
                            temp = arrX[jx];
                            ix = jx;
                            if (noconj)
                            {
                                if (nounit)
                                {
                                    temp = Operations<Complex<T>>.Multiply(temp, ap[kk]);
                                }

                                // ix moves back before each read, pairing the j entries above the
                                // diagonal with logical elements j - 1 down to 0.
                                for (k = kk - 1; k >= kk - j; k--)
                                {
                                    ix -= incX;
                                    temp = Operations<Complex<T>>.Add(temp, Operations<Complex<T>>.Multiply(ap[k], arrX[ix]));
                                }
                            }

                            else
                            {
                                if (nounit)
                                {
                                    temp = Operations<Complex<T>>.ConjugateMultiply(ap[kk], temp);
                                }

                                for (k = kk - 1; k >= kk - j; k--)
                                {
                                    ix -= incX;
                                    temp = Operations<Complex<T>>.Add(temp, Operations<Complex<T>>.ConjugateMultiply(ap[k], arrX[ix]));
                                }
                            }

                            arrX[jx] = temp;
                            jx -= incX;
                            kk -= j + 1;
                        }
                    }
                }

                else
                {
                    // Form x := A'*x, where A is stored in lower triangular form.
                    kk = 0;
                    // kk marks the diagonal of column j. Ascending j works because x[j] depends
                    // only on x[j..n-1], and none of those has been written yet.
                    if (incX == 1)
                    {
                        for (j = 0; j < n; j++)
                        {
                            temp = arrX[j];
                            // k starts at the first entry below the diagonal and runs to the end
                            // of column j.
                            k = kk + 1;
                            if (noconj)
                            {
                                if (nounit)
                                {
                                    temp = Operations<Complex<T>>.Multiply(temp, ap[kk]);
                                }

                                for (i = j + 1; i < n; i++)
                                {
                                    temp = Operations<Complex<T>>.Add(temp, Operations<Complex<T>>.Multiply(ap[k], arrX[i]));
                                    k++;
                                }
                            }

                            else
                            {
                                if (nounit)
                                {
                                    temp = Operations<Complex<T>>.ConjugateMultiply(ap[kk], temp);
                                }

                                for (i = j + 1; i < n; i++)
                                {
                                    temp = Operations<Complex<T>>.Add(temp, Operations<Complex<T>>.ConjugateMultiply(ap[k], arrX[i]));
                                    k++;
                                }
                            }

                            arrX[j] = temp;
                            // Column j has n - j entries, so kk moves to the next diagonal: 0, 3,
                            // 5 for n = 3.
                            kk += n - j;
                        }
                    }

                    else
                    {
                        // jx starts at logical element 0, and ix runs forward from it through the
                        // rows below the diagonal.
                        jx = kx - 1;
                        for (j = 0; j < n; j++)
                        {
                            temp = arrX[jx];
                            ix = jx;
                            if (noconj)
                            {
                                if (nounit)
                                {
                                    temp = Operations<Complex<T>>.Multiply(temp, ap[kk]);
                                }

                                for (k = kk + 1; k < kk + (n - j); k++)
                                {
                                    ix += incX;
                                    temp = Operations<Complex<T>>.Add(temp, Operations<Complex<T>>.Multiply(ap[k], arrX[ix]));
                                }
                            }

                            else
                            {
                                if (nounit)
                                {
                                    temp = Operations<Complex<T>>.ConjugateMultiply(ap[kk], temp);
                                }

                                for (k = kk + 1; k < kk + (n - j); k++)
                                {
                                    ix += incX;
                                    temp = Operations<Complex<T>>.Add(temp, Operations<Complex<T>>.ConjugateMultiply(ap[k], arrX[ix]));
                                }
                            }

                            arrX[jx] = temp;
                            jx += incX;
                            kk += n - j;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Solves a triangular system of equations with a triangular packed coefficient matrix,
        /// overwriting the right hand side vector with the solution.
        /// </summary>
        /// <param name="uplo">Specifies whether upper or lower triangular matrix.</param>
        /// <param name="trans">Specifies whether to solve "normally" or with the transpose of the matrix.</param>
        /// <param name="diag">Specifies whether or not the matrix is unit triangular.</param>
        /// <param name="n">Size of matrix.</param>
        /// <param name="ap">Input matrix.</param>
        /// <param name="x">On entry, the right hand side vector <c>b</c>. On exit, the solution vector <c>x</c>.</param>
        /// <remarks>
        /// <para>This method solves <c>op(A) * X = B</c> where <c>A</c> is a triangular matrix 
        /// of size <c>n * n</c>, and <c>op(A)</c> is <c>A</c> (<paramref name="trans"/> is 
        /// <see cref="TransposeOperation.NoTranspose"/>) or <c>A<sup>T</sup></c> (<paramref name="trans"/> is 
        /// <see cref="TransposeOperation.Transpose"/> or <see cref="TransposeOperation.ConjugateTranspose"/>).
        /// On exit, the vector <c>x</c> is overwritten by the solution of the system of equations. No test
        /// for singularity or near singularity is included in this method.</para>
        /// <para>This implementation is adapted from the Fortran 77
        /// reference LAPACK v3.2.2 implementation at
        /// <see href="http://www.netlib.org/lapack/lapack-3.2.2.tgz"/>.</para>
        /// </remarks>
        public void PackedTriangularSolveInPlace(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, int n, Array1D<Complex<T>> ap, ArraySlice<Complex<T>> x)
        {
            // Local variables
            Complex<T> temp = Complex<T>.Zero;
            int k = 0;
            int info = 0;
            int kk = 0;
            int ix = 0;
            int j = 0;
            int jx = 0;
            int kx = 0;
            int i = 0;
            bool nounit = false;
            bool noconj = false;

            // Get the original arrays from the vector slices
            var arrX = x.AsArray1D();
            int incX = x.Stride;

            // Test the input parameters.
            info = 0;
            // Validation, error codes and stride setup follow the multiply method exactly.
            if ((uplo != MatrixTriangle.UpperTriangle) && (uplo != MatrixTriangle.LowerTriangle))
            {
                info = 1;
            }

            else if ((trans != TransposeOperation.NoTranspose) && (trans != TransposeOperation.Transpose) && (trans != TransposeOperation.ConjugateTranspose))
            {
                info = 2;
            }

            else if ((diag != MatrixDiagonal.NonUnitTriangular) && (diag != MatrixDiagonal.UnitTriangular))
            {
                info = 3;
            }

            else if (n < 0)
            {
                info = 4;
            }

            else if (incX == 0)
            {
                info = 7;
            }

            if (info != 0)
            {
                ManagedLapack.GG(Properties.Resources.ERR_PASSED_INVALID_ARGUMENT, info);
                return;
            }

            // Quick return if possible.
            if (n == 0)
            {
                return;
            }

            noconj = trans == TransposeOperation.Transpose;
            nounit = diag == MatrixDiagonal.NonUnitTriangular;

            // Set up the start point in x if the increment is not unity. This
            // will be ( N - 1 )*Incx.
            if (incX <= 0)
            {
                kx = 1 - ((n - 1) * incX);
            }

            else if (incX != 1)
            {
                kx = 1;
            }

            // NoTranspose substitutes column by column, updating the rest of the right-hand side;
            // the transpose modes instead build each unknown from a dot product with already
            // solved entries.
            if (trans == TransposeOperation.NoTranspose)
            {
                // Form  x := inv( A )*x.
                if (uplo == MatrixTriangle.UpperTriangle)
                {
                    // Back substitution: kk starts at the last diagonal and j descends, since x[j]
                    // is final once every column to its right has been eliminated.
                    kk = ((n * (n + 1)) / 2) - 1;
                    if (incX == 1)
                    {
                        for (j = n - 1; j >= 0; j--)
                        {
                            // A zero x[j] divides to zero and would subtract nothing, so the
                            // column is skipped.
                            if (!object.Equals(arrX[j], Complex<T>.Zero))
                            {
                                if (nounit)
                                {
                                    // Dividing first makes temp the solved unknown that the
                                    // elimination below subtracts.
                                    arrX[j] = Operations<Complex<T>>.Divide(arrX[j], ap[kk]);
                                }

                                temp = arrX[j];
                                k = kk - 1;
                                // Subtracts the solved x[j] times A[i, j] from each x[i] above it,
                                // reading column j upward from just above the diagonal.
                                for (i = j - 1; i >= 0; i--)
                                {
                                    arrX[i] = Operations<Complex<T>>.Subtract(arrX[i], Operations<Complex<T>>.Multiply(temp, ap[k]));
                                    k--;
                                }
                            }

                            // Column j holds j + 1 entries, so this reaches the diagonal of column
                            // j - 1.
                            kk = kk - j - 1;
                        }
                    }

                    else
                    {
                        // jx points at logical element n - 1 (index 0 for a negative stride), and
                        // ix steps back by incX before each update.
                        jx = kx + ((n - 1) * incX) - 1;
                        for (j = n - 1; j >= 0; j--)
                        {
                            if (!object.Equals(arrX[jx], Complex<T>.Zero))
                            {
                                if (nounit)
                                {
                                    arrX[jx] = Operations<Complex<T>>.Divide(arrX[jx], ap[kk]);
                                }

                                temp = arrX[jx];
                                ix = jx;
                                for (k = kk - 1; k >= kk - j; k--)
                                {
                                    ix -= incX;
                                    arrX[ix] = Operations<Complex<T>>.Subtract(arrX[ix], Operations<Complex<T>>.Multiply(temp, ap[k]));
                                }
                            }

                            jx -= incX;
                            kk = kk - j - 1;
                        }
                    }
                }

                else
                {
                    // Forward substitution: kk is the diagonal of column j, and ascending j means
                    // x[j] has received every update from columns 0..j-1 before it is divided.
                    kk = 0;
                    if (incX == 1)
                    {
                        for (j = 0; j < n; j++)
                        {
                            if (!object.Equals(arrX[j], Complex<T>.Zero))
                            {
                                if (nounit)
                                {
                                    arrX[j] = Operations<Complex<T>>.Divide(arrX[j], ap[kk]);
                                }

                                temp = arrX[j];
                                // Entries below the diagonal follow it directly, so k = kk + 1 is
                                // A[j + 1, j].
                                k = kk + 1;
                                for (i = j + 1; i < n; i++)
                                {
                                    arrX[i] = Operations<Complex<T>>.Subtract(arrX[i], Operations<Complex<T>>.Multiply(temp, ap[k]));
                                    k++;
                                }
                            }

                            // Column j holds n - j entries, so kk lands on the next diagonal.
                            kk += n - j;
                        }
                    }

                    else
                    {
                        // jx walks logical elements forward from position kx - 1, and ix follows
                        // the rows below column j's diagonal.
                        jx = kx - 1;
                        for (j = 0; j < n; j++)
                        {
                            if (!object.Equals(arrX[jx], Complex<T>.Zero))
                            {
                                if (nounit)
                                {
                                    arrX[jx] = Operations<Complex<T>>.Divide(arrX[jx], ap[kk]);
                                }

                                temp = arrX[jx];
                                ix = jx;
                                for (k = kk + 1; k < kk + (n - j); k++)
                                {
                                    ix += incX;
                                    arrX[ix] = Operations<Complex<T>>.Subtract(arrX[ix], Operations<Complex<T>>.Multiply(temp, ap[k]));
                                }
                            }

                            jx += incX;
                            kk = kk + (n - j);
                        }
                    }
                }
            }

            else
            {
                // Form  x := inv( A' )*x.
                if (uplo == MatrixTriangle.UpperTriangle)
                {
                    // kk is the start of column j. Ascending j lets each unknown subtract column
                    // j's off-diagonal entries times the already solved x[0..j-1].
                    kk = 0;
                    if (incX == 1)
                    {
                        for (j = 0; j < n; j++)
                        {
                            temp = arrX[j];
                            k = kk;
                            if (noconj)
                            {
                                for (i = 0; i < j; i++)
                                {
                                    temp = Operations<Complex<T>>.Subtract(temp, Operations<Complex<T>>.Multiply(ap[k], arrX[i]));
                                    k++;
                                }

                                if (nounit)
                                {
                                    // All subtractions must finish before the division, since x[j]
                                    // = (b[j] - sum) / A[j, j], with the diagonal at ap[kk + j].
                                    temp = Operations<Complex<T>>.Divide(temp, ap[kk + j]);
                                }
                            }

                            else
                            {
                                for (i = 0; i < j; i++)
                                {
                                    temp = Operations<Complex<T>>.Subtract(temp, Operations<Complex<T>>.ConjugateMultiply(ap[k], arrX[i]));
                                    k++;
                                }

                                if (nounit)
                                {
                                    // The conjugate-transpose path divides by the conjugated
                                    // diagonal, alongside the ConjugateMultiply terms above.
                                    temp = Operations<Complex<T>>.Divide(temp, Complex<T>.Conjugate(ap[kk + j]));
                                }
                            }

                            arrX[j] = temp;
                            // Column j holds j + 1 entries, so kk moves to the start of column j +
                            // 1.
                            kk += j + 1;
                        }
                    }

                    else
                    {
                        jx = kx - 1;
                        for (j = 0; j < n; j++)
                        {
                            temp = arrX[jx];
                            // ix restarts at logical element 0 for each j, so A[0..j-1, j] is
                            // paired with x[0..j-1].
                            ix = kx - 1;
                            if (noconj)
                            {
                                for (k = kk; k < kk + j; k++)
                                {
                                    temp = Operations<Complex<T>>.Subtract(temp, Operations<Complex<T>>.Multiply(ap[k], arrX[ix]));
                                    ix += incX;
                                }

                                if (nounit)
                                {
                                    temp = Operations<Complex<T>>.Divide(temp, ap[kk + j]);
                                }
                            }

                            else
                            {
                                for (k = kk; k < kk + j; k++)
                                {
                                    temp = Operations<Complex<T>>.Subtract(temp, Operations<Complex<T>>.ConjugateMultiply(ap[k], arrX[ix]));
                                    ix += incX;
                                }

                                if (nounit)
                                {
                                    temp = Operations<Complex<T>>.Divide(temp, Complex<T>.Conjugate(ap[kk + j]));
                                }
                            }

                            arrX[jx] = temp;
                            jx += incX;
                            kk += j + 1;
                        }
                    }
                }

                else
                {
                    // kk is the bottom entry of column j. j descends because each unknown uses
                    // only x[j+1..n-1], which are already solved.
                    kk = ((n * (n + 1)) / 2) - 1;
                    if (incX == 1)
                    {
                        for (j = n - 1; j >= 0; j--)
                        {
                            temp = arrX[j];
                            k = kk;
                            if (noconj)
                            {
                                for (i = n - 1; i >= j + 1; i--)
                                {
                                    temp = Operations<Complex<T>>.Subtract(temp, Operations<Complex<T>>.Multiply(ap[k], arrX[i]));
                                    k--;
                                }

                                if (nounit)
                                {
                                    // For n = 3, j = 1 and kk = 4, the diagonal index kk - n + j +
                                    // 1 is 3, which holds A[1, 1].
                                    temp = Operations<Complex<T>>.Divide(temp, ap[kk - n + j + 1]);
                                }
                            }

                            else
                            {
                                for (i = n - 1; i >= j + 1; i--)
                                {
                                    temp = Operations<Complex<T>>.Subtract(temp, Operations<Complex<T>>.ConjugateMultiply(ap[k], arrX[i]));
                                    k--;
                                }

                                if (nounit)
                                {
                                    temp = Operations<Complex<T>>.Divide(temp, Complex<T>.Conjugate(ap[kk - n + j + 1]));
                                }
                            }

                            arrX[j] = temp;
                            // Moves kk to the bottom entry of column j - 1.
                            kk -= n - j;
                        }
                    }

                    else
                    {
                        // kx becomes the one-based position of logical element n - 1, where both
                        // jx and each inner ix start.
                        kx += (n - 1) * incX;
                        jx = kx - 1;
                        for (j = n - 1; j >= 0; j--)
                        {
                            temp = arrX[jx];
                            ix = kx - 1;
                            if (noconj)
                            {
                                // Reads the n - j - 1 subdiagonal entries of column j from the
                                // bottom up, pairing ap[kk] with logical element n - 1.
                                for (k = kk; k >= kk - (n - (j + 1)) + 1; k--)
                                {
                                    temp = Operations<Complex<T>>.Subtract(temp, Operations<Complex<T>>.Multiply(ap[k], arrX[ix]));
                                    ix -= incX;
                                }

                                if (nounit)
                                {
                                    temp = Operations<Complex<T>>.Divide(temp, ap[kk - n + j + 1]);
                                }
                            }

                            else
                            {
                                for (k = kk; k >= kk - (n - (j + 1)) + 1; k--)
                                {
                                    temp = Operations<Complex<T>>.Subtract(temp, Operations<Complex<T>>.ConjugateMultiply(ap[k], arrX[ix]));
                                    ix -= incX;
                                }

                                if (nounit)
                                {
                                    temp = Operations<Complex<T>>.Divide(temp, Complex<T>.Conjugate(ap[kk - n + j + 1]));
                                }
                            }

                            arrX[jx] = temp;
                            jx -= incX;
                            kk -= n - j;
                        }
                    }
                }
            }
        }
    }
}
