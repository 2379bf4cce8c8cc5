using System;
using Extreme.Collections;
using Extreme.Mathematics.Implementation;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Generic.LinearAlgebra.Implementation
{
    /// <summary>
    /// Provides a fully managed binary-compatible implementation of those BLAS routines
    /// that are used by the Matrix class. </summary>
    /// <typeparam name="T">ValueType implementing the desired number type.</typeparam>
    public partial class GenericBlas<T> : LinearAlgebraOperations<T, Complex<T>>,
        ILinearAlgebraOperations<T>, ILinearAlgebraOperations<Complex<T>>, IImplementation, IParallelized
    {
        #region ILinearAlgebraOperations<T>.TriangularSolveInPlace and methods operating on it

        /// <summary>
        /// Solves a triangular system of the form A x
        /// = b, where A is a triangular matrix of order
        /// N, and b and x are N-element vectors. A must be
        /// nonsingular; that is, A must have nonzero diagonal
        /// elements.
        /// </summary>
        public override void TriangularSolveInPlace(
            MatrixTriangle uplo,
            TransposeOperation trans,
            MatrixDiagonal diag,
            int n,
            Array2D<T> a,
            ArraySlice<T> x)
        {
            // Original BLAS docu follows

            /*
               STRSV  solves one of the systems of equations
           
                  A*x = b,   or   A'*x = b,
           
               where b and x are n element vectors and A is an n by n unit, or
               non-unit, upper or lower triangular matrix.
           
               No test for singularity or near-singularity is included in this
               routine. Such tests must be performed before calling this routine.
           
               Parameters
               ==========
           
               UPLO   - CHARACTER*1.
                        On entry, UPLO specifies whether the matrix is an upper or
                        lower triangular matrix as follows:
           
                           UPLO = 'U' or 'u'   A is an upper triangular matrix.
           
                           UPLO = 'L' or 'l'   A is a lower triangular matrix.
           
                        Unchanged on exit.
           
               TRANS  - CHARACTER*1.
                        On entry, TRANS specifies the equations to be solved as
                        follows:
           
                           TRANS = 'N' or 'n'   A*x = b.
           
                           TRANS = 'T' or 't'   A'*x = b.
           
                           TRANS = 'C' or 'c'   A'*x = b.
           
                        Unchanged on exit.
           
               DIAG   - CHARACTER*1.
                        On entry, DIAG specifies whether or not A is unit
                        triangular as follows:
           
                           DIAG = 'U' or 'u'   A is assumed to be unit triangular.
           
                           DIAG = 'N' or 'n'   A is not assumed to be unit
                                               triangular.
           
                        Unchanged on exit.
           
               N      - INTEGER.
                        On entry, N specifies the order of the matrix A.
                        N must be at least zero.
                        Unchanged on exit.
           
               A      - DOUBLE PRECISION array A( LDA, N ).
                        Before entry with UPLO = 'U' or 'u', the leading n by n
                        upper triangular part of the array A must contain the upper
                        triangular matrix and the strictly lower triangular part of
                        A is not referenced.
                        Before entry with UPLO = 'L' or 'l', the leading n by n
                        lower triangular part of the array A must contain the lower
                        triangular matrix and the strictly upper triangular part of
                        A is not referenced.
                        Note that when  DIAG = 'U' or 'u', the diagonal elements of
                        A are not referenced either, but are assumed to be unity.
                        Unchanged on exit.
           
               LDA    - INTEGER.
                        On entry, LDA specifies the first dimension of A as declared
                        in the calling (sub) program. LDA must be at least
                        max( 1, n ).
                        Unchanged on exit.
           
               X      - DOUBLE PRECISION array X( 1 + ( n - 1 )*abs( INCX ) ).
                        Before entry, the incremented array X must contain the n
                        element right-hand side vector b. On exit, X is overwritten
                        with the solution vector x.
           
               INCX   - INTEGER.
                        On entry, INCX specifies the increment for the elements of
                        X. INCX must not be zero.
                        Unchanged on exit.
            */


            int info = 0;
            // These loop indices follow the BLAS reference. jx and kx are offsets into the backing
            // array of x rather than logical positions, so they move by x.Stride.
            int j = 0;
            int ix = 0;
            int jx = 0;
            int kx = 0;
            bool nounit;
         
            T temp;
            Array1D<T> xValues = x.AsArray1D();

            // Test the input parameters.
            //
            info = 0;
            // The info codes are the positions of the reference BLAS arguments (uplo=1, trans=2,
            // diag=3, n=4, lda=6, incx=8). Position 5 is A itself and position 7 is x, so those
            // numbers are skipped.
            if (uplo != MatrixTriangle.Upper && 
                uplo != MatrixTriangle.Lower)
            {
                info = 1;
            }
            else if (
                trans != TransposeOperation.NoTranspose &&
                trans != TransposeOperation.Transpose && 
                trans != TransposeOperation.ConjugateTranspose)
            {
                info = 2;
            }
            else if(diag != MatrixDiagonal.UnitDiagonal && 
                    diag != MatrixDiagonal.NonUnitDiagonal)
            {
                info = 3;
            }
            else if (n < 0)
            {
                info = 4;
            }
            else if (a.LeadingDimension < Math.Max(1, n))
            {
                info = 6;
            }
            else if (x.Stride == 0)
            {
                info = 8;
            }

            if (info != 0)
            {
                // ReportArgumentError is handed the reference routine name and argument position.
                // Nothing in x is modified before this return.
                ReportArgumentError("DTRSV ", info);
                return;
            }

            // Quick return if possible.
            if (n == 0)
                return;

            // With a unit diagonal, a[j, j] is never read and is treated as one, so whatever the
            // diagonal storage holds is ignored.
            nounit = (diag == MatrixDiagonal.NonUnitDiagonal);

            // Set up the start point in X if the increment is not unity. This
            // will be ( N - 1 )*INCX too small for descending loops.
            //
            if (x.Stride <= 0)
            {
                // A negative stride walks x backwards, so the first logical element sits at the
                // far end. With n = 3 and stride -2 the start is 1 - 2*(-2) = 5, in one-based
                // counting.
                jx = 1 - (n - 1) * x.Stride;
            }
            else if (x.Stride != 1)
            {
                // A positive stride other than one starts at the first element. The value is
                // one-based, and each non-unit branch below subtracts one before indexing.
                jx = 1;
            }

            // Start the operations. In this version the elements of A are
            // accessed sequentially with one pass through A.
            //
            if (trans == TransposeOperation.NoTranspose)
            {
                // Form x := inv( A )*x.
                //
                if (uplo == MatrixTriangle.Upper)
                {
                    // Upper
                    //
                    if (x.Stride == 1)
                    {
                        // Unit stride
                        //
                        for (j = (n - 1); j >= 0; j--)
                        {
                            // Upper, no transpose: this is back substitution from the last row up.
                            // Once x[j] is final, its contribution is subtracted from every entry
                            // above it in column j.
                            Array1D<T> column = a.Column(j);

                            // A zero x[j] contributes nothing to the rows above, so the column
                            // update is skipped. This test is exact, and a zero right-hand side
                            // never divides by the diagonal.
                            if (!Operations<T>.EqualTo(xValues[j], Operations<T>.Zero))
                            {
                                if (nounit)
                                {
                                    xValues[j] = Operations<T>.Divide(xValues[j], a[j, j]);
                                }

                                temp = xValues[j];

                                for (int i = j - 1; i >= 0; i--)
                                {
                                    xValues[i] = Operations<T>.Subtract(xValues[i], Operations<T>.Multiply(temp, column[i]));
                                }
                            }
                        }
                    }
                    else
                    {
                        // Non-unit stride
                        //
                        jx = jx + (n - 1) * x.Stride - 1;

                        for (j = (n - 1); j >= 0; j--)
                        {
                            Array1D<T> column = a.Column(j);

                            if (!Operations<T>.EqualTo(xValues[jx], Operations<T>.Zero))
                            {
                                if (nounit)
                                {
                                    xValues[jx] = Operations<T>.Divide(xValues[jx], a[j, j]);
                                }
                                temp = xValues[jx];

                                ix = jx;

                                for (int i = j - 1; i >= 0; i--)
                                {
                                    // The stride is subtracted before the update, so the first row
                                    // touched is j-1 and x[j] itself is never changed here.
                                    ix -= x.Stride;
                                    xValues[ix] = Operations<T>.Subtract(xValues[ix], Operations<T>.Multiply(temp, column[i]));
                                }
                            }

                            jx = jx - x.Stride;
                        }
                    }
                }
                else
                {
                    // Lower
                    //
                    if (x.Stride == 1)
                    {
                        // Unit stride
                        //
                        for (j = 0; j < n; j++)
                        {
                            // Lower, no transpose: this is forward substitution. Once x[j] is
                            // final it is removed from rows j+1 to n-1 by an axpy using -x[j].
                            Array1D<T> column = a.Column(j);

                            if (!Operations<T>.EqualTo(xValues[j], Operations<T>.Zero))
                            {
                                if (nounit)
                                {
                                    xValues[j] = Operations<T>.Divide(xValues[j], a[j, j]);
                                }

                                temp = xValues[j];

                                // When j = n-1 the length n-j-1 is zero, so the axpy does no work
                                // on the last row.
                                BlasKernels<T>.Axpy(n - j - 1, x.From(j + 1), Operations<T>.Negate(temp), column.From(j + 1));
                            }
                        }
                    }
                    else
                    {
                        // Non-unit stride
                        //
                        jx = jx - 1;

                        for (j = 0; j < n; j++)
                        {
                            Array1D<T> column = a.Column(j);

                            if (!Operations<T>.EqualTo(xValues[jx], Operations<T>.Zero))
                            {
                                if (nounit)
                                {
                                    xValues[jx] = Operations<T>.Divide(xValues[jx], a[j, j]);
                                }
                                temp = xValues[jx];

                                ix = jx;

                                for (int i = j + 1; i < n; i++)
                                {
                                    ix += x.Stride;
                                    xValues[ix] = Operations<T>.Subtract(xValues[ix], Operations<T>.Multiply(temp, column[i]));
                                }
                            }

                            jx = jx + x.Stride;
                        }
                    }
                }
            }
            else
            {
                // Form  x := inv( A')*x.
                //
                if (uplo == MatrixTriangle.Upper)
                {
                    // Upper
                    //
                    if (x.Stride == 1)
                    {
                        // Unit stride
                        //
                        for (j = 0; j < n; j++)
                        {
                            // For the transposed upper case, row j of A' is column j of A. x[j] is
                            // therefore b[j] minus the dot product of the first j entries of
                            // column j with the x values already solved.
                            Array1D<T> column = a.Column(j);
                            temp = xValues[j];
                            
                            // When j = 0 the dot product covers zero elements and is expected to
                            // contribute nothing.
                            temp = Operations<T>.Subtract( temp, BlasKernels<T>.Dot( j, column, x ) );

                            if (nounit)
                            {
                                temp = Operations<T>.Divide(temp, a[j, j]);
                            }

                            xValues[j] = temp;
                        }
                    }
                    else
                    {
                        // Non-unit stride
                        //
                        jx = jx - 1;
                        // kx stays fixed at the offset of logical element 0, because every inner
                        // sum starts from the first element of x.
                        kx = jx;

                        for (j = 0; j < n; j++)
                        {
                            Array1D<T> column = a.Column(j);
                            temp = xValues[jx];

                            ix = kx;
                            for (int i = 0; i < j; i++)
                            {
                                temp = Operations<T>.Subtract(temp, Operations<T>.Multiply(column[i], xValues[ix]));
                                ix += x.Stride;
                            }

                            if (nounit)
                            {
                                temp = Operations<T>.Divide(temp, a[j, j]);
                            }

                            xValues[jx] = temp;
                            jx = jx + x.Stride;
                        }
                    }
                }
                else
                {
                    // Lower
                    //
                    if (x.Stride == 1)
                    {
                        // Unit stride
                        //
                        for (j = (n - 1); j >= 0; j--)
                        {
                            // For the transposed lower case the solve runs from the last row up.
                            // Rows above j use only the entries already solved below them.
                            Array1D<T> column = a.Column(j);
                            temp = xValues[j];

                            for (int i = (n - 1); i >= j + 1; i--)
                            {
                                temp = Operations<T>.Subtract( temp, Operations<T>.Multiply( column[i], xValues[i] ) );
                            }

                            if (nounit)
                            {
                                temp = Operations<T>.Divide(temp, a[j, j]);
                            }

                            xValues[j] = temp;
                        }
                    }
                    else
                    {
                        // Non-unit stride
                        //
                        jx = jx + (n - 1) * x.Stride - 1;
                        kx = jx;

                        for (j = (n - 1); j >= 0; j--)
                        {
                            Array1D<T> column = a.Column(j);
                            temp = xValues[jx];

                            ix = kx;
                            for (int i = (n - 1); i >= j + 1; i--)
                            {
                                temp = Operations<T>.Subtract(temp, Operations<T>.Multiply(column[i], xValues[ix]));
                                ix -= x.Stride;
                            }

                            if (nounit)
                            {
                                temp = Operations<T>.Divide(temp, a[j, j]);
                            }
                            xValues[jx] = temp;

                            jx = jx - x.Stride;
                        }
                    }
                }
            }
        }
        #endregion


        #region IVectorOperations<T>.AbsoluteMaxIndex
        /// <summary>
        /// The absolute maximum index takes a vector and returns the
        /// index of the first element of the vector that has the maximum absolute value.
        /// </summary>
        public override int AbsoluteMaxIndex(int n, ArraySlice<T> dx)
        {
            // The result is zero-based, unlike the one-based reference routine. A result of -1
            // means there is no valid element.
            int result_IDAMAX = 0;

            /*
                IDAMAX finds the index of element having max. absolute value.
                based on IDAMAX from Linpack (3/11/78)

                modified 3/93 to return if incx .le. 0.
                modified 12/3/93, array(1) declarations changed to array(*)
             */

            {
                T dmax = Operations<T>.Zero;
                Array1D<T> values = dx.AsArray1D();

                int i;
                int ix;

                result_IDAMAX = -1;

                // When n < 1, or the stride is zero or negative, no index is searched and -1 is
                // returned.
                if (n < 1 || dx.Stride <= 0)
                {
                    return result_IDAMAX;
                }

                result_IDAMAX = 0;
                if (n == 1)
                {
                    return result_IDAMAX;
                }

                // Code for increment equal to 1

                if (dx.Stride == 1)
                {
                    dmax = Operations<T>.Abs(values[0]);

                    for (i = 1; i < n; i++)
                    {
                        // A strict greater-than keeps the first index when magnitudes tie, so for
                        // the values 3, -3 the result is 0.
                        if (Operations<T>.GreaterThan(Operations<T>.Abs(values[i]), dmax))
                        {
                            result_IDAMAX = i;
                            dmax = Operations<T>.Abs(values[i]);
                        }
                    }
                    return result_IDAMAX;
                }

                // Code for increment not equal to 1

                ix = 0;
                dmax = Operations<T>.Abs(values[0]);
                // In the strided path, ix is the offset in the backing array while i is the
                // logical index that is returned.
                ix = ix + dx.Stride;

                for (i = 1; i < n; i++)
                {
                    if (Operations<T>.GreaterThan(Operations<T>.Abs(values[ix]), dmax))
                    {
                        result_IDAMAX = i;
                        dmax = Operations<T>.Abs(values[ix]);
                    }
                    ix = ix + dx.Stride;
                }
                return result_IDAMAX;
            }
        }
        #endregion

        #region ILinearAlgebraOperations<T>.Copy
        /// <summary>
        /// Copies some or all of a matrix to another matrix.
        /// </summary>
        /// <overloads>Copies some or all of a matrix to another matrix.</overloads>
        public override void Copy(
            MatrixTriangle storageTriangle,
            int m,
            int n,
            Array2D<T> a,
            Array2D<T> b)
        {
            LapackKernels<T>.Copy(storageTriangle, m, n, a, b);
        }
        #endregion


        #region ILinearAlgebraOperations<T>.FullMatrixNorm
        /// <summary>
        /// Returns the value of the 1-norm, or the Frobenius norm, or
        /// the infinity norm, or the element of largest absolute value of a matrix A.
        /// </summary>
        public override T FullMatrixNorm(MatrixNorm norm, int m, int n, Array2D<T> a)
        {
            Array1D<T> work = null;

            if (norm == MatrixNorm.InfinityNorm)
            {
                // Only the infinity norm needs row sums, so the workspace holds one entry per row.
                // The minimum length of one keeps m = 0 valid.
                work = new Array1D<T>(Math.Max(m, 1));
            }

            T result_DLANGE = FullMatrixNorm(
                norm,
                m,
                n,
                a,
                work);

            return result_DLANGE;
        }
        #endregion

        #region ILinearAlgebraOperations<T>.TriangularMatrixNorm
        /// <summary>
        /// Returns the value of the 1-norm, or the Frobenius norm, or
        /// the infinity norm, or the element of largest absolute value of a
        /// trapezoidal or triangular matrix A.
        /// </summary>
        public override T TriangularMatrixNorm(
            MatrixNorm norm,
            MatrixTriangle storageTriangle,
            MatrixDiagonal diag,
            int m,
            int n,
            Array2D<T> a)
        {
            Array1D<T> work = null;

            if (norm == MatrixNorm.InfinityNorm)
            {
                work = new Array1D<T>(Math.Max(m, 1));
            }
            T result_DLANTR = TriangularMatrixNorm(norm, storageTriangle, diag, m, n, a, work);

            return result_DLANTR;
        }
        #endregion


        #region ILinearAlgebraOperations<T>.SymmetricMatrixNorm
        /// <summary>
        /// Returns the value of the 1-norm, or the Frobenius norm, or
        /// the infinity norm, or the element of largest absolute value of a
        /// real symmetric matrix A.
        /// </summary>
        public override T SymmetricMatrixNorm(
            MatrixNorm norm,
            MatrixTriangle storageTriangle,
            int n,
            Array2D<T> a)
        {
            Array1D<T> work = null;

            // For a symmetric matrix, the one-norm and the infinity norm are the same column sums,
            // so both need the n-length workspace.
            if (norm == MatrixNorm.InfinityNorm || norm == MatrixNorm.OneNorm)
            {
                work = new Array1D<T>(Math.Max(n, 1));
            }

            T result_DLANSY = SymmetricMatrixNorm(norm, storageTriangle, n, a, work);

            return result_DLANSY;
        }
        #endregion


        #region ILinearAlgebraOperations<T>.HermitianMatrixNorm
        /// <summary>
        /// For a real T, Hermitian and symmetric are the same thing, so this delegates to the
        /// symmetric norm.
        /// </summary>
        T ILinearAlgebraOperations<T>.HermitianMatrixNorm(
            MatrixNorm norm,
            MatrixTriangle storageTriangle,
            int n,
            Array2D<T> a)
        {
            return SymmetricMatrixNorm(norm, storageTriangle, n, a);
        }
        #endregion

        #region ILinearAlgebraOperations<T>.ConjugateDotProduct
        /// <summary>
        /// For a real T conjugation does nothing, so the conjugate dot product is the plain dot
        /// product.
        /// </summary>
        T ILinearAlgebraOperations<T>.ConjugateDotProduct(int n, ArraySlice<T> x, ArraySlice<T> y)
        {
            return DotProduct(n, x, y);
        }
        #endregion

        #region ILinearAlgebraOperations<T>.RealOneNorm
        T ILinearAlgebraOperations<T>.RealOneNorm(int n, ArraySlice<T> a)
        {
            return OneNorm(n, a);
        }
        #endregion


        #region ILinearAlgebraOperations<T>.ConjugateRankUpdate
        /// <summary>
        /// Computes a scalar times a vector times a conjugated vector
        /// plus a matrix.
        /// </summary>
        void ILinearAlgebraOperations<T>.ConjugateRankUpdate(
            int m,
            int n,
            T alpha,
            ArraySlice<T> x,
            ArraySlice<T> y,
            Array2D<T> a)
        {
            RankUpdate(m, n, alpha, x, y, a);
        }
        #endregion

        #region ILinearAlgebraOperations<T>.HermitianRankUpdate
        /// <summary>
        /// Computes a scalar times a vector times an adjoint vector plus a matrix.
        /// </summary>
        void ILinearAlgebraOperations<T>.HermitianRankUpdate(
            MatrixTriangle storageTriangle,
            int n,
            T alpha,
            ArraySlice<T> x,
            Array2D<T> a)
        {
            SymmetricRankUpdate(storageTriangle, n, alpha, x, a);
        }


        /// <summary>
        /// Computes a scalar times a vector times an adjoint vector plus a matrix.
        /// </summary>
        void ILinearAlgebraOperations<T>.HermitianRankUpdate(
            MatrixTriangle storageTriangle,
            int n,
            T alpha,
            ArraySlice<T> x,
            ArraySlice<T> y,
            Array2D<T> a)
        {
            SymmetricRankUpdate(
                storageTriangle,
                n,
                alpha,
                x,
                y,
                a);
        }
        #endregion



        #region ILinearAlgebraOperations.HermitianMultiplyAndAddInPlace
        /// <summary>
        /// Multiplies a real symetric matrix A by a vector x 
        /// and adds the product to another vector y.
        /// </summary>
        void ILinearAlgebraOperations<T>.HermitianMultiplyAndAddInPlace(
            MatrixTriangle storageTriangle,
            int n,
            T alpha,
            Array2D<T> a,
            ArraySlice<T> x,
            T beta,
            ArraySlice<T> y)
        {
            SymmetricMultiplyAndAddInPlace(
                storageTriangle,
                n,
                alpha,
                a,
                x,
                beta,
                y);
        }
        #endregion


        #region ILinearAlgebraOperations.HermitianMultiplyAndAddInPlace (General matrix)
        /// <summary>
        /// Performs the matrix-matrix operations C := alpha*A*B + beta*C
        /// or C := alpha*B*A + beta*C, where alpha and beta are scalars,
        /// A is a symmetric matrix and B and C are m by n matrices.
        /// </summary>
        void ILinearAlgebraOperations<T>.HermitianMultiplyAndAddInPlace(
            MatrixOperationSide side,
            MatrixTriangle storageTriangle,
            int m,
            int n,
            T alpha,
            Array2D<T> A,
            Array2D<T> b,
            T beta,
            Array2D<T> c)
        {
            this.SymmetricMultiplyAndAddInPlace(side,
                storageTriangle, m, n, alpha, A, b, beta, c);
        }
        #endregion


        #region ILinearAlgebraOperations.HermitianRankUpdate (symmetric rank update methods)
        /// <summary>
        /// Performs one of the symmetric rank k operations C := alpha*A*A' + beta*C
        /// or C := alpha*A'*A + beta*C. Alpha and beta are real scalars, C is an n by n symmetric matrix
        /// and A is an n by k matrix in the first case and a k by n matrix.
        /// In the second case.
        /// </summary>
        void ILinearAlgebraOperations<T>.HermitianRankUpdate(
            MatrixTriangle storageTriangle,
            TransposeOperation trans,
            int n,
            int k,
            T alpha,
            Array2D<T> a,
            T beta,
            Array2D<T> c)
        {
            this.SymmetricRankUpdate(
                storageTriangle, trans, n, k, alpha,
                a, beta, c);
        }
        #endregion


        #region ILinearAlgebraOperations<T>.HermitianRankUpdate(symmetric rank 2)
        void ILinearAlgebraOperations<T>.HermitianRankUpdate(
            MatrixTriangle storageTriangle,
            TransposeOperation trans,
            int n,
            int k,
            T alpha,
            Array2D<T> a,
            Array2D<T> b,
            T beta,
            Array2D<T> c)
        {
            this.SymmetricRankUpdate(
                storageTriangle, trans, n, k, alpha,
                                                     a, b, beta, c);
        }
        #endregion

        #region ILinearAlgebraOperations<Complex<T>> Members

        /// <summary>
        /// This sums the complex magnitudes |a[i]|, unlike RealOneNorm, which is the BLAS sum of
        /// |Re|+|Im|. The loop ignores the stride and indexes the slice logically.
        /// </summary>
        Complex<T> ILinearAlgebraOperations<Complex<T>>.OneNorm(int n, ArraySlice<Complex<T>> a)
        {
            T norm = Operations<T>.Zero;
            for (int i = 0; i < n; i++)
            {
                norm = Operations<T>.Add(norm, a[i].Magnitude);
            }
            return norm;
        }

        void ILinearAlgebraOperations<Complex<T>>.CreateGivensRotation(ref Complex<T> a, ref Complex<T> b, ref Complex<T> c, ref Complex<T> s)
        {
            // Complex Givens rotations always throw here.
            throw new NotSupportedException();
        }

        void ILinearAlgebraOperations<Complex<T>>.Rotate(int n, ArraySlice<Complex<T>> x, ArraySlice<Complex<T>> y, Complex<T> c, Complex<T> s)
        {
            // Only the real parts of c and s are used, and any imaginary part is dropped.
            this.Rotate(n, x, y, c.Re, s.Re);
        }

        void ILinearAlgebraOperations<Complex<T>>.SymmetricMultiplyAndAddInPlace(MatrixTriangle storageTriangle, int n, Complex<T> alpha, Array2D<Complex<T>> a, ArraySlice<Complex<T>> x, Complex<T> beta, ArraySlice<Complex<T>> y)
        {
            // The vector case is a matrix product on the right with m = 1. x and y are viewed as
            // 1-by-n matrices whose column spacing is the stride.
            this.SymmetricMultiplyAndAddInPlace(
                MatrixOperationSide.Right,
                storageTriangle, 1, n, alpha,
                a,
                x.AsArray2D(x.Stride),
                beta,
                y.AsArray2D(y.Stride));
        }

        void ILinearAlgebraOperations<Complex<T>>.SymmetricRankUpdate(MatrixTriangle storageTriangle, int n, Complex<T> alpha, ArraySlice<Complex<T>> x, Array2D<Complex<T>> a)
        {
            // A rank-1 update equals the rank-k update with k = 1, using x as a 1-by-n matrix and
            // transposed. A beta of one keeps the existing contents of a.
            this.SymmetricRankUpdate(
                storageTriangle, TransposeOperation.Transpose,
                n, 1,
                alpha,
                x.AsArray2D(x.Stride),
                Complex<T>.One, 
                a);
        }

        
        void ILinearAlgebraOperations<Complex<T>>.SymmetricRankUpdate(MatrixTriangle storageTriangle, int n, Complex<T> alpha, ArraySlice<Complex<T>> x, ArraySlice<Complex<T>> y, Array2D<Complex<T>> a)
        {
            this.SymmetricRankUpdate(storageTriangle, TransposeOperation.Transpose, n, 1, alpha, x.AsArray2D(x.Stride), y.AsArray2D(y.Stride), Complex<T>.One, a);
        }

        void ILinearAlgebraOperations<Complex<T>>.HermitianRankUpdate(MatrixTriangle storageTriangle, int n, Complex<T> alpha, ArraySlice<Complex<T>> x, Array2D<Complex<T>> a)
        {
            // A Hermitian rank update needs a real scalar, so only alpha.Re is used.
            this.HermitianRankUpdate(storageTriangle, n, alpha.Re, x, a);
        }

        void ILinearAlgebraOperations<Complex<T>>.HermitianRankUpdate(MatrixTriangle storageTriangle, TransposeOperation trans, int n, int k, Complex<T> alpha, Array2D<Complex<T>> a, Complex<T> beta, Array2D<Complex<T>> c)
        {
            // Alpha and beta are both reduced to their real parts, because C must stay Hermitian.
            this.HermitianRankUpdate(storageTriangle, trans, n, k, alpha.Re, a, beta.Re, c);
        }

        void ILinearAlgebraOperations<Complex<T>>.HermitianRankUpdate(MatrixTriangle storageTriangle, TransposeOperation trans, int n, int k, Complex<T> alpha, Array2D<Complex<T>> a, Array2D<Complex<T>> b, Complex<T> beta, Array2D<Complex<T>> c)
        {
            // In the rank-2k form alpha stays complex and only beta must be real.
            this.HermitianRankUpdate(
                storageTriangle, trans, n, k, alpha, 
                a, b, beta.Re, c);
        }


        Complex<T> ILinearAlgebraOperations<Complex<T>>.TwoNorm(int n, ArraySlice<Complex<T>> x)
        {
            return new Complex<T>( this.TwoNorm(n, x) );
        }

        Complex<T> ILinearAlgebraOperations<Complex<T>>.RealOneNorm(int n, ArraySlice<Complex<T>> cx)
        {
            return new Complex<T>( this.RealOneNorm(n, cx) );
        }
        #endregion
    }
}
