/*
 * Applies two in-place Hermitian updates to one triangle of a column-stored complex matrix `a`.
 * The first overload is rank-1: A_ij += alpha·x_i·conj(x_j), with real alpha. The second is
 * rank-2: A_ij += x_i·temp1 + y_i·temp2, where temp1 and temp2 come from alpha, y_j and x_j. Each
 * overload first validates its arguments and passes an error code to `ManagedLapack.GG`. It then
 * returns early when there is nothing to do and computes start offsets for strided vectors.
 * Finally it makes one column-by-column pass over the triangle chosen by `uplo`, leaving every
 * diagonal entry purely real.
 */
using System;
using Extreme.Mathematics.LinearAlgebra.Lapack;

namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    public partial class GenericLinearAlgebraOperations<T> : LinearAlgebraOperations<T>
    {
        /// <summary>
        /// Only the triangle selected by uplo is read or written. For each column j, temp =
        /// alpha·conj(x_j), and rows of that triangle gain x_i·temp. For example, x_i = i and x_j =
        /// 1 + i with alpha = 2 give 2·i·(1 − i) = 2 + 2i.
        /// </summary>
        public override void HermitianRankUpdate(MatrixTriangle uplo, int n, T alpha, Collections.ArraySlice<Complex<T>> x, Collections.Array2D<Complex<T>> a)
        {
            Complex<T> temp = Complex<T>.Zero;
            int i = 0;
            int info = 0;
            int j = 0;
            int jx = 0;
            int kx = 0;
            int ix = 0;

            // Dereference array arguments.
            Collections.Array1D<Complex<T>> x2 = x.AsArray1D();
            // The stride may be negative, which walks x backwards; a stride of zero is rejected
            // below.
            int _IncrementX = x.Stride;
            int lda = a.LeadingDimension;

            //   Test the input parameters.

            info = 0;
            // The codes count x's stride and a's leading dimension as separate arguments, which
            // gives 5 and 7 rather than this method's parameter positions.
            if (uplo != MatrixTriangle.UpperTriangle && uplo != MatrixTriangle.LowerTriangle)
                info = 1;
            else if (n < 0)
                info = 2;
            else if (_IncrementX == 0)
                info = 5;
            else if (lda < Math.Max(1, n))
                info = 7;
            if (info != 0)
            {
                // On a bad argument the method returns before `a` is modified.
                ManagedLapack.GG(A.AF.O(150), info);
                return;
            }

            //   Quick return if possible.

            if (n == 0 || object.Equals(alpha, Complex<T>.Zero.Re))
                return;

            //   Set the start point in X if the increment is not unity.

            if (_IncrementX <= 0)
                kx = 1 - (n - 1) * _IncrementX;
            else if (_IncrementX != 1)
                kx = 1;

            //   Start the operations. In this version the elements of A are
            //   accessed sequentially with one pass through the triangular part
            //   of A.

            if (uplo == MatrixTriangle.UpperTriangle)
            {
                //   Form  A  when A is stored in upper triangle.

                if (_IncrementX == 1)
                {
                    // Unit stride: x_j sits at index j, so no start offset is needed.
                    for (j = 0; j < n; j++)
                    {
                        var acol = a.Column(j);
                        // A zero x_j contributes nothing to column j, so only the diagonal cleanup
                        // in the else branch runs.
                        if (!x2[j].Equals(Complex<T>.Zero))
                        {
                            temp = Operations<Complex<T>>.Multiply.Invoke((Complex<T>)alpha, Complex<T>.Conjugate(x2[j]));
                            A.SE<Complex<T>>.O(j, (Collections.ArraySlice<Complex<T>>)acol, temp, x);

                            i = j;
                            // x_j·alpha·conj(x_j) = alpha·|x_j|² is real, so only its real part is
                            // added. The diagonal's imaginary part is dropped so the stored
                            // triangle stays Hermitian.
                            a[j, j] = new Complex<T>(Operations<T>.Add.Invoke(a[j, j].Re, Operations<Complex<T>>.Multiply.Invoke(x2[j], temp).Re));
                        }
                        else
                            a[j, j] = new Complex<T>(a[j, j].Re);
                    }
                }
                else
                {
                    // kx is 1-based. With a negative stride it is 1 − (n − 1)·inc, so the walk
                    // ends at element 0. For n = 4 and inc = −2, kx = 7 and ix visits 6, 4, 2, 0.
                    ix = kx - 1;
                    for (j = 0; j < n; j++)
                    {
                        var acol = a.Column(j);
                        if (!x2[ix].Equals(Complex<T>.Zero))
                        {
                            temp = Operations<Complex<T>>.Multiply.Invoke((Complex<T>)alpha, Complex<T>.Conjugate(x2[ix]));
                            // Rows 0..j−1 pair with the first j logical elements of x, so jx
                            // restarts at the start point for every column.
                            jx = kx - 1;
                            for (i = 0; i < j; i++)
                            {
                                acol[i] = Operations<Complex<T>>.Add.Invoke(acol[i], Operations<Complex<T>>.Multiply.Invoke(x2[jx], temp));
                                jx += _IncrementX;
                            }
                            a[j, j] = new Complex<T>(Operations<T>.Add.Invoke(a[j, j].Re, Operations<Complex<T>>.Multiply.Invoke(x2[ix], temp).Re));
                        }
                        else
                            a[j, j] = new Complex<T>(a[j, j].Re);
                        // ix advances even when x_j is zero, keeping it aligned with column j.
                        ix += _IncrementX;
                    }
                }
            }
            else
            {
                //   Form  A  when A is stored in lower triangle.

                if (_IncrementX == 1)
                {
                    for (j = 0; j < n; j++)
                    {
                        var acol = a.Column(j);
                        if (!x2[j].Equals(Complex<T>.Zero))
                        {
                            temp = Operations<Complex<T>>.Multiply.Invoke((Complex<T>)alpha, Complex<T>.Conjugate(x2[j]));
                            // For the lower triangle the diagonal is updated first, then the rows
                            // below it.
                            a[j, j] = new Complex<T>(Operations<T>.Add.Invoke(a[j, j].Re, Operations<Complex<T>>.Multiply.Invoke(temp, x2[j]).Re));
                            // The call receives the n − j − 1 rows below the diagonal and the
                            // matching tail of x starting at j + 1.
                            A.SE<T>.V(n - j - 1, acol.From(j + 1), temp, x.From(j + 1));
                            i = n;
                        }
                        else
                            a[j, j] = new Complex<T>(a[j, j].Re);
                    }
                }
                else
                {
                    // jx tracks x_j for the current column, starting from the 0-based start point.
                    jx = kx - 1;
                    for (j = 0; j < n; j++)
                    {
                        var acol = a.Column(j);
                        if (!x2[jx].Equals(Complex<T>.Zero))
                        {
                            temp = Operations<Complex<T>>.Multiply.Invoke((Complex<T>)alpha, Complex<T>.Conjugate(x2[jx]));
                            a[j, j] = new Complex<T>(Operations<T>.Add.Invoke(a[j, j].Re, Operations<Complex<T>>.Multiply.Invoke(temp, x2[jx]).Re));
                            // ix starts at x_j and is incremented before each use, so row j + 1
                            // reads the element one stride after x_j.
                            ix = jx;
                            i = j + 1;
                            for (; i < n; i++)
                            {
                                ix += _IncrementX;
                                acol[i] = Operations<Complex<T>>.Add.Invoke(acol[i], Operations<Complex<T>>.Multiply.Invoke(x2[ix], temp));
                            }
                        }
                        else
                            a[j, j] = new Complex<T>(a[j, j].Re);
                        // Advanced for every column, including those skipped because x_j is zero.
                        jx += _IncrementX;
                    }
                }
            }
        }

        /// <summary>
        /// Rank-2 form: each column gains x·temp1 + y·temp2. Here temp2 = conj(alpha)·conj(x_j),
        /// and temp1 comes from `ConjugateMultiply` on y_j and alpha. x and y have independent
        /// strides, and only the triangle named by uplo is touched.
        /// </summary>
        public override void HermitianRankUpdate(MatrixTriangle uplo, int n, Complex<T> alpha, Collections.ArraySlice<Complex<T>> x,
            Collections.ArraySlice<Complex<T>> y, Collections.Array2D<Complex<T>> a)
        {
            Complex<T> temp1 = Complex<T>.Zero;
            Complex<T> temp2 = Complex<T>.Zero;
            int i = 0;
            int info = 0;
            int j = 0;
            int jx = 0;
            int jy = 0;
            int kx = 0;
            int ky = 0;
            int ix = 0;
            int iy = 0;

            // Dereference array arguments.
            Collections.Array1D<Complex<T>> x2 = x.AsArray1D();
            int incrementX = x.Stride;
            Collections.Array1D<Complex<T>> y2 = y.AsArray1D();
            int incrementY = y.Stride;
            int lda = a.LeadingDimension;

            //   Test the input parameters.

            info = 0;
            // uplo is checked first, and the remaining checks run only when it is valid. This
            // reports the earliest failing argument's code.
            switch (uplo)
            {
                case MatrixTriangle.UpperTriangle:
                case MatrixTriangle.LowerTriangle:
                    break;
                default:
                    info = 1;
                    break;
            }

            if (info == 0)
            {
                // The codes 5, 7 and 9 count each vector stride and the leading dimension as
                // separate arguments.
                if (n < 0)
                    info = 2;
                else if (incrementX == 0)
                    info = 5;
                else if (incrementY == 0)
                    info = 7;
                else if (lda < Math.Max(1, n))
                    info = 9;
            }
            if (info != 0)
            {
                // After reporting the code the method returns without modifying `a`.
                ManagedLapack.GG(A.AF.O(163), info);
                return;
            }

            //   Quick return if possible.

            if (n == 0 || alpha.Equals(Complex<T>.Zero))
                return;

            //   Set up the start points in  X and  Y  if the increments are not both
            //   unity.

            if ((incrementX != 1) || (incrementY != 1))
            {
                // Both start points are computed whenever either stride is not 1, because the
                // strided branches index x and y through them together. For n = 3 with incX = 1
                // and incY = −1, kx = 1 and ky = 3, so jx starts at 0 and jy at 2.
                if (incrementX > 0)
                    kx = 1;
                else
                    kx = 1 - (n - 1) * incrementX;
                if (incrementY > 0)
                    ky = 1;
                else
                    ky = 1 - (n - 1) * incrementY;
                // The 1-based start points are converted to 0-based indices for the strided loops.
                jx = kx - 1;
                jy = ky - 1;
            }

            //   Start the operations. In this version the elements of A are
            //   accessed sequentially with one pass through the triangular part
            //   of A.

            if (uplo == MatrixTriangle.UpperTriangle)
            {
                //   Form  A  when A is stored in the upper triangle.

                if ((incrementX == 1) && (incrementY == 1))
                {
                    for (j = 0; j < n; j++)
                    {
                        var acol = a.Column(j);
                        // The column is skipped only when both x_j and y_j are zero, since either
                        // alone makes a nonzero contribution.
                        if (!x2[j].Equals(Complex<T>.Zero) || !y2[j].Equals(Complex<T>.Zero))
                        {
                            // temp1 and temp2 depend only on column j and are reused for every row
                            // of that column.
                            temp1 = Operations<Complex<T>>.ConjugateMultiply.Invoke(y2[j], alpha);
                            temp2 = Complex<T>.Conjugate(Operations<Complex<T>>.Multiply.Invoke(alpha, x2[j]));
                            for (i = 0; i < j; i++)
                            {
                                acol[i] = Operations<Complex<T>>.Add.Invoke(Operations<Complex<T>>.Add.Invoke(acol[i], Operations<Complex<T>>.Multiply.Invoke(x2[i], temp1)), Operations<Complex<T>>.Multiply.Invoke(y2[i], temp2));
                            }
                            // Only the real part of x_j·temp1 + y_j·temp2 is added. The diagonal's
                            // imaginary part is discarded either way.
                            a[j, j] = new Complex<T>(Operations<T>.Add.Invoke(a[j, j].Re, Operations<Complex<T>>.Add.Invoke(Operations<Complex<T>>.Multiply.Invoke(x2[j], temp1), Operations<Complex<T>>.Multiply.Invoke(y2[j], temp2)).Re));
                        }
                        else
                            a[j, j] = new Complex<T>(a[j, j].Re);
                    }
                }
                else
                {
                    // jx and jy advance after every column, including skipped ones, so they stay
                    // in step with j.
                    for (j = 0; j < n; jx += incrementX, jy += incrementY, j++)
                    {
                        var acol = a.Column(j);
                        if (!x2[jx].Equals(Complex<T>.Zero) || !y2[jy].Equals(Complex<T>.Zero))
                        {
                            temp1 = Operations<Complex<T>>.ConjugateMultiply.Invoke(y2[jy], alpha);
                            temp2 = Complex<T>.Conjugate(Operations<Complex<T>>.Multiply.Invoke(alpha, x2[jx]));
                            // Rows above the diagonal pair with x and y from their first logical
                            // element, so both indices restart each column.
                            ix = kx - 1;
                            iy = ky - 1;
                            for (i = 0; i < j; i++)
                            {
                                acol[i] = Operations<Complex<T>>.Add.Invoke(Operations<Complex<T>>.Add.Invoke(acol[i], Operations<Complex<T>>.Multiply.Invoke(x2[ix], temp1)), Operations<Complex<T>>.Multiply.Invoke(y2[iy], temp2));
                                ix += incrementX;
                                iy += incrementY;
                            }
                            a[j, j] = new Complex<T>(Operations<T>.Add.Invoke(a[j, j].Re, Operations<Complex<T>>.Add.Invoke(Operations<Complex<T>>.Multiply.Invoke(x2[jx], temp1), Operations<Complex<T>>.Multiply.Invoke(y2[jy], temp2)).Re));

                        }
                        else
                            a[j, j] = new Complex<T>(a[j, j].Re);
                    }
                }
            }
            else
            {
                //   Form  A  when A is stored in the lower triangle.

                if ((incrementX == 1) && (incrementY == 1))
                {
                    for (j = 0; j < n; j++)
                    {
                        var acol = a.Column(j);
                        if (!x2[j].Equals(Complex<T>.Zero) || !y2[j].Equals(Complex<T>.Zero))
                        {
                            temp1 = Operations<Complex<T>>.ConjugateMultiply.Invoke(y2[j], alpha);
                            temp2 = Complex<T>.Conjugate(Operations<Complex<T>>.Multiply.Invoke(alpha, x2[j]));

                            a[j, j] = new Complex<T>(Operations<T>.Add.Invoke(a[j, j].Re, Operations<Complex<T>>.Add.Invoke(Operations<Complex<T>>.Multiply.Invoke(x2[j], temp1), Operations<Complex<T>>.Multiply.Invoke(y2[j], temp2)).Re));

                            // Rows below the diagonal use the same unit-stride index i for x, y
                            // and the column.
                            for (i = j + 1; i < n; i++)
                            {
                                acol[i] = Operations<Complex<T>>.Add.Invoke(Operations<Complex<T>>.Add.Invoke(acol[i], Operations<Complex<T>>.Multiply.Invoke(x2[i], temp1)), Operations<Complex<T>>.Multiply.Invoke(y2[i], temp2));
                            }
                        }
                        else
                            a[j, j] = new Complex<T>(a[j, j].Re);
                    }
                }
                else
                {
                    for (j = 0; j < n; jx += incrementX, jy += incrementY, ++j)
                    {
                        var acol = a.Column(j);
                        if (!x2[jx].Equals(Complex<T>.Zero) || !y2[jy].Equals(Complex<T>.Zero))
                        {
                            temp1 = Operations<Complex<T>>.ConjugateMultiply.Invoke(y2[jy], alpha);
                            temp2 = Complex<T>.Conjugate(Operations<Complex<T>>.Multiply.Invoke(alpha, x2[jx]));

                            a[j, j] = new Complex<T>(Operations<T>.Add.Invoke(a[j, j].Re, Operations<Complex<T>>.Add.Invoke(Operations<Complex<T>>.Multiply.Invoke(x2[jx], temp1), Operations<Complex<T>>.Multiply.Invoke(y2[jy], temp2)).Re));

                            // Both indices start at the diagonal's elements and are incremented
                            // before each row, so row j + 1 reads one stride past x_j and y_j.
                            ix = jx;
                            iy = jy;
                            for (i = j + 1; i < n; i++)
                            {
                                ix += incrementX;
                                iy += incrementY;
                                acol[i] = Operations<Complex<T>>.Add.Invoke(Operations<Complex<T>>.Add.Invoke(acol[i], Operations<Complex<T>>.Multiply.Invoke(x2[ix], temp1)), Operations<Complex<T>>.Multiply.Invoke(y2[iy], temp2));
                            }
                        }
                        else
                            a[j, j] = new Complex<T>(a[j, j].Re);
                    }
                }
            }
        }
    }
}
