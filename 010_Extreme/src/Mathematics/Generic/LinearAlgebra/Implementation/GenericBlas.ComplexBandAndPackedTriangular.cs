#if !PORTABLE
using System;
using Extreme.Collections;


namespace Extreme.Mathematics.Generic.LinearAlgebra.Implementation
{
    /// <summary>
    /// Provides an implementation of the BLAS primitives using simple data types.
    /// </summary>
    /// <remarks>
    /// <para>This is a generic BLAS.</para>
    /// </remarks>
    public partial class GenericBlas<T> :
        Mathematics.Implementation.LinearAlgebraOperations<T, Complex<T>>
    {
        #region ComplexLinearAlgebraOperations methods

        public override void BandTriangularMultiplyInPlace(
            MatrixTriangle uplo, TransposeOperation trans, 
            MatrixDiagonal diag, int n, int k, 
            Collections.Array2D<Complex<T>> a, ArraySlice<Complex<T>> x)
        {
            Complex<T> temp = Complex<T>.Zero;
            int i;
            int info;
            int ix;
            int j;
            int jx;
            int kplus1;
            int kx = 0;
            int l;
            bool noconj;
            bool nounit;
            int incx;

            int lda = a.LeadingDimension;

            var arrX = x.AsArray1D();
            incx = x.Stride;

            info = 0;
            if (!((uplo == MatrixTriangle.Upper) ||
                (uplo == MatrixTriangle.Lower)))
            {
                info = 1;
            }
            else if (!((trans == TransposeOperation.None) ||
                (trans == TransposeOperation.Transpose) ||
                (trans == TransposeOperation.ConjugateTranspose)))
            {
                info = 2;
            }
            else if (!((diag == MatrixDiagonal.UnitDiagonal) ||
                     (diag == MatrixDiagonal.NonUnitDiagonal)))
            {
                info = 3;
            }
            else if (n < 0)
            {
                info = 4;
            }
            else if (k < 0)
            {
                info = 5;
            }
            else if (lda < (k + 1))
            {
                info = 7;
            }
            else if (incx == 0)
            {
                info = 9;
            }

            if (info != 0)
            {
                WH("ZTBMV ", info);
                return;
            }

            // Quick return if possible.
            if (n == 0)
            {
                return;
            }

            noconj = (trans == TransposeOperation.Transpose);
            nounit = (diag == MatrixDiagonal.NonUnitDiagonal);

            // Set up the start point in X if the increment is not unity. This
            // will be ( N - 1 )*INCX too small for descending loops.
            if (incx <= 0)
            {
                kx = 1 - (n - 1) * incx;
            }
            else if (incx != 1)
            {
                kx = 1;
            }

            // Start the operations. In this version the elements of A are
            // accessed sequentially with one pass through A.
            if ((trans == TransposeOperation.None))
            {
                // Form  x := A*x.
                if ((uplo == MatrixTriangle.Upper))
                {
                    kplus1 = k + 1;
                    if (incx == 1)
                    {
                        for (j = 0; j < n; j++)
                        {
                            var colj = a.Column(j);
                            if (!(Complex<T>.Equals(arrX[j], Complex<T>.Zero)))
                            {
                                temp = arrX[j];
                                l = kplus1 - j - 1;
                                for (i = System.Math.Max(1, j - k + 1) - 1; 
                                    i < j; i++)
                                {
                                    arrX[i] = arrX[i] + temp * colj[l + i];
                                }
                                if (nounit)
                                {
                                    arrX[j] = arrX[j] * a[kplus1 - 1, j];
                                }
                            }
                        }
                    }
                    else
                    {
                        jx = kx;
                        for (j = 0; j < n; j++)
                        {
                            ix = kx;
                            var colj = a.Column(j);
                            if (!(Complex<T>.Equals(arrX[jx - 1], Complex<T>.Zero)))
                            {
                                temp = arrX[jx - 1];
                                l = kplus1 - j - 1;
                                for (i = System.Math.Max(1, j - k + 1) - 1; i < j; i++)
                                {
                                    arrX[ix - 1] = arrX[ix - 1] + temp * colj[l + i];
                                    ix = ix + incx;
                                }
                                if (nounit)
                                {
                                    arrX[jx - 1] = arrX[jx - 1] * a[kplus1 - 1, j];
                                }
                            }
                            jx = jx + incx;
                            if ((j + 1) > k)
                            {
                                kx = kx + incx;
                            }
                        }
                    }
                }
                else
                {
                    if ((incx == 1))
                    {
                        for (j = (n - 1); j >= 0; j--)
                        {
                            var colj = a.Column(j);
                            if (!(Complex<T>.Equals(arrX[j], Complex<T>.Zero)))
                            {
                                temp = arrX[j];
                                l = 1 - j - 1;
                                for (i = System.Math.Min(n, j + k + 1) - 1; i >= (j + 1); i--)
                                {
                                    arrX[i] = arrX[i] + temp * colj[l + i];
                                }
                                if (nounit)
                                {
                                    arrX[j] = arrX[j] * a[0, j];
                                }
                            }
                        }
                    }
                    else
                    {
                        kx = kx + (n - 1) * incx;
                        jx = kx;
                        for (j = n - 1; j >= 0; j--)
                        {
                            ix = kx;
                            var colj = a.Column(j);
                            if ((arrX[jx - 1] != Complex<T>.Zero))
                            {
                                temp = arrX[jx - 1];
                                l = 1 - j - 1;
                                for (i = System.Math.Min(n, j + k + 1) - 1; i >= (j + 1); i--)
                                {
                                    arrX[ix - 1] = arrX[ix - 1] + temp * colj[l + i];
                                    ix = ix - incx;
                                }
                                if (nounit)
                                {
                                    arrX[jx - 1] = arrX[jx - 1] * a[0, j];
                                }
                            }
                            jx = jx - incx;
                            if ((n - j) > k)
                            {
                                kx = kx - incx;
                            }
                        }
                    }
                }
            }
            else
            {
                // Form  x := A**T*x  or  x := A**H*x.
                if ((uplo == MatrixTriangle.Upper))
                {
                    kplus1 = k + 1;

                    if (incx == 1)
                    {
                        for (j = n - 1; j >= 0; j--)
                        {
                            var colj = a.Column(j);
                            temp = arrX[j];
                            l = kplus1 - j - 1;
                            if (noconj)
                            {
                                if (nounit)
                                {
                                    temp *= a[kplus1 - 1, j];
                                }
                                for (i = j - 1; i >= (System.Math.Max(1, j - k + 1) - 1); i--)
                                {
                                    temp = temp + colj[l + i] * arrX[i];
                                }
                            }
                            else
                            {
                                if (nounit)
                                {
                                    temp = Complex<T>.Conjugate(a[kplus1 - 1, j]) * temp;
                                }
                                for (i = (j - 1); i >= (System.Math.Max(1, j - k + 1) - 1); i = i + -1)
                                {
                                    temp = temp + Complex<T>.Conjugate(colj[l + i])
                                        * arrX[i];
                                }
                            }
                            arrX[j] = temp;
                        }
                    }
                    else
                    {
                        kx = kx + (n - 1) * incx;
                        jx = kx;
                        for (j = n - 1; j >= 0; j--)
                        {
                            var colj = a.Column(j);
                            temp = arrX[jx - 1];
                            kx = kx - incx;
                            ix = kx;
                            l = kplus1 - j - 1;
                            if (noconj)
                            {
                                if (nounit)
                                {
                                    temp *= a[kplus1 - 1, j];
                                }
                                for (i = j - 1; i >= (System.Math.Max(1, j - k + 1) - 1); i--)
                                {
                                    temp = temp + colj[l + i] * arrX[ix - 1];
                                    ix = ix - incx;
                                }
                            }
                            else
                            {
                                if (nounit)
                                {
                                    temp = Complex<T>.Conjugate(a[kplus1 - 1, j]) * temp;
                                }
                                for (i = j - 1; i >= (System.Math.Max(1, j - k + 1) - 1); i--)
                                {
                                    temp = temp + Complex<T>.Conjugate(colj[l + i])
                                        * arrX[ix - 1];
                                    ix = ix - incx;
                                }
                            }
                            arrX[jx - 1] = temp;
                            jx = jx - incx;
                        }
                    }
                }
                else
                {
                    if ((incx == 1))
                    {
                        for (j = 0; j < n; j++)
                        {
                            var colj = a.Column(j);
                            temp = arrX[j];
                            l = 1 - j - 1;
                            if (noconj)
                            {
                                if (nounit)
                                {
                                    temp *= a[0, j];
                                }
                                for (i = j + 1; i < (System.Math.Min(n, j + k + 1)); i++)
                                {
                                    temp = temp + colj[l + i] * arrX[i];
                                }
                            }
                            else
                            {
                                if (nounit)
                                {
                                    temp = Complex<T>.Conjugate(a[0, j]) * temp;
                                }
                                for (i = j + 1; i < (System.Math.Min(n, j + k + 1)); i++)
                                {
                                    temp = temp + Complex<T>.Conjugate(colj[l + i])
                                        * arrX[i];
                                }
                            }
                            arrX[j] = temp;
                        }
                    }
                    else
                    {
                        jx = kx;
                        for (j = 0; j < n; j++)
                        {
                            var colj = a.Column(j);
                            temp = arrX[jx - 1];
                            kx = kx + incx;
                            ix = kx;
                            l = 1 - j - 1;
                            if (noconj)
                            {
                                if (nounit)
                                {
                                    temp = temp * a[0, j];
                                }
                                for (i = j + 1; i < (System.Math.Min(n, j + k + 1)); i++)
                                {
                                    temp = temp + colj[l + i] * arrX[ix - 1];
                                    ix = ix + incx;
                                }
                            }
                            else
                            {
                                if (nounit)
                                {
                                    temp = Complex<T>.Conjugate(a[0, j]) * temp;
                                }
                                for (i = j + 1; i < (System.Math.Min(n, j + k + 1)); i++)
                                {
                                    temp = temp + Complex<T>.Conjugate(colj[l + i])
                                        * arrX[ix - 1];
                                    ix = ix + incx;
                                }
                            }
                            arrX[jx - 1] = temp;
                            jx = jx + incx;
                        }
                    }
                }
            }
        }

        public override void BandTriangularSolveInPlace(
            MatrixTriangle uplo, TransposeOperation trans, 
            MatrixDiagonal diag, int n, int k, 
            Collections.Array2D<Complex<T>> a, ArraySlice<Complex<T>> x)
        {
            Complex<T> temp = Complex<T>.Zero;
            int i;
            int info;
            int ix;
            int j;
            int jx;
            int kplus1;
            int kx = 0;
            int l;
            bool noconj;
            bool nounit;
            int incx;

            int lda = a.LeadingDimension;
            var arrX = x.AsArray1D();
            incx = x.Stride;

            // Test the input parameters.
            info = 0;
            if (!((uplo == MatrixTriangle.Upper) || (uplo == MatrixTriangle.Lower)))
            {
                info = 1;
            }
            else if (!((trans == TransposeOperation.None) || 
                (trans == TransposeOperation.Transpose) || 
                (trans == TransposeOperation.ConjugateTranspose)))
            {
                info = 2;
            }
            else if (!((diag == MatrixDiagonal.UnitDiagonal) ||
                     (diag == MatrixDiagonal.NonUnitDiagonal)))
            {
                info = 3;
            }
            else if (n < 0)
            {
                info = 4;
            }
            else if (k < 0)
            {
                info = 5;
            }
            else if (lda < (k + 1))
            {
                info = 7;
            }
            else if (incx == 0)
            {
                info = 9;
            }
            if (info != 0)
            {
                WH("ZTBSV ", info);
                return;
            }

            // Quick return if possible.
            if (n == 0)
            {
                return;
            }

            noconj = (trans == TransposeOperation.Transpose);
            nounit = (diag == MatrixDiagonal.NonUnitDiagonal);

            // Set up the start point in X if the increment is not unity. This
            // will be ( N - 1 )*INCX too small for descending loops.
            if (incx <= 0)
            {
                kx = 1 - (n - 1) * incx;
            }
            else if (incx != 1)
            {
                kx = 1;
            }

            // Start the operations. In this version the elements of A are
            // accessed by sequentially with one pass through A.
            if ((trans == TransposeOperation.None))
            {
                // Form  x := inv( A )*x.
                if ((uplo == MatrixTriangle.Upper))
                {
                    kplus1 = k + 1;
                    if ((incx == 1))
                    {
                        for (j = (n - 1); j >= 0; j--)
                        {
                            var colj = a.Column(j);
                            if ((arrX[j] != Complex<T>.Zero))
                            {
                                l = kplus1 - j - 1;
                                if (nounit)
                                {
                                    arrX[j] = arrX[j] / a[kplus1 - 1, j];
                                }
                                temp = arrX[j];
                                for (i = j - 1; i >= (System.Math.Max(1, j - k + 1) - 1); 
                                    i += -1)
                                {
                                    arrX[i] = arrX[i] - temp * colj[l + i];
                                }
                            }
                        }
                    }
                    else
                    {
                        kx = kx + (n - 1) * incx;
                        jx = kx;
                        for (j = (n - 1); j >= 0; j--)
                        {
                            var colj = a.Column(j);
                            kx = kx - incx;
                            if ((arrX[jx - 1] != Complex<T>.Zero))
                            {
                                ix = kx;
                                l = kplus1 - j - 1;
                                if (nounit)
                                {
                                    arrX[jx - 1] = arrX[jx - 1] / a[kplus1 - 1, j];
                                }
                                temp = arrX[jx - 1];
                                for (i = (j - 1); i >= (System.Math.Max(1, j - k + 1) - 1);
                                    i += -1)
                                {
                                    arrX[ix - 1] = arrX[ix - 1] - temp * colj[l + i];
                                    ix = ix - incx;
                                }
                            }
                            jx = jx - incx;
                        }
                    }
                }
                else
                {
                    if ((incx == 1))
                    {
                        for (j = 0; j < n; j++)
                        {
                            var colj = a.Column(j);
                            if ((arrX[j] != Complex<T>.Zero))
                            {
                                l = 1 - j - 1;
                                if (nounit)
                                {
                                    arrX[j] = arrX[j] / a[0, j];
                                }
                                temp = arrX[j];
                                for (i = j + 1; i < (System.Math.Min(n, j + k + 1)); i++)
                                {
                                    arrX[i] = arrX[i] - temp * colj[l + i];
                                }
                            }
                        }
                    }
                    else
                    {
                        jx = kx;
                        for (j = 0; j < n; j++)
                        {
                            var colj = a.Column(j);
                            kx = kx + incx;
                            if ((arrX[jx - 1] != Complex<T>.Zero))
                            {
                                ix = kx;
                                l = 1 - j - 1;
                                if (nounit)
                                {
                                    arrX[jx - 1] = arrX[jx - 1] / a[0, j];
                                }
                                temp = arrX[jx - 1];
                                for (i = j + 1;i < (System.Math.Min(n, j + k + 1)); i++)
                                {
                                    arrX[ix - 1] = arrX[ix - 1] - temp * colj[l + i];
                                    ix = ix + incx;
                                }
                            }
                            jx = jx + incx;
                        }
                    }
                }
            }
            else
            {
                // Form  x := inv( A**T )*x  or  x := inv( A**H )*x.
                if ((uplo == MatrixTriangle.Upper))
                {
                    kplus1 = k + 1;
                    if ((incx == 1))
                    {
                        for (j = 0; j < n; j++)
                        {
                            var colj = a.Column(j);
                            temp = arrX[j];
                            l = kplus1 - j - 1;
                            if (noconj)
                            {
                                for (i = System.Math.Max(1, j - k + 1) - 1; i < j; i++)
                                {
                                    temp = temp - colj[l + i] * arrX[i];
                                }
                                if (nounit)
                                {
                                    temp = temp / a[kplus1 - 1, j];
                                }
                            }
                            else
                            {
                                for (i = (System.Math.Max(1, j - k + 1) - 1); i < j; i++)
                                {
                                    temp = temp - Complex<T>.Conjugate(colj[l + i]) * arrX[i];
                                }
                                if (nounit)
                                {
                                    temp = temp / Complex<T>.Conjugate(a[kplus1 - 1, j]);
                                }
                            }
                            arrX[j] = temp;
                        }
                    }
                    else
                    {
                        jx = kx;
                        for (j = 0; j < n; j++)
                        {
                            var colj = a.Column(j);
                            temp = arrX[jx - 1];
                            l = kplus1 - j - 1;
                            ix = kx;
                            if (noconj)
                            {
                                for (i = (System.Math.Max(1, j - k + 1) - 1); i < j; i++)
                                {
                                    temp = temp - colj[l + i] * arrX[ix - 1];
                                    ix = ix + incx;
                                }
                                if (nounit)
                                {
                                    temp = temp / a[kplus1 - 1, j];
                                }
                            }
                            else
                            {
                                for (i = (System.Math.Max(1, j - k + 1) - 1); i < j; i++)
                                {
                                    temp = temp - Complex<T>.Conjugate(colj[l + i])
                                        * arrX[ix - 1];
                                    ix = ix + incx;
                                }
                                if (nounit)
                                {
                                    temp = temp / Complex<T>.Conjugate(a[kplus1 - 1, j]);
                                }
                            }
                            arrX[jx - 1] = temp;
                            jx = jx + incx;
                            if ((j + 1) > k)
                            {
                                kx = kx + incx;
                            }
                        }
                    }
                }
                else
                {
                    if ((incx == 1))
                    {
                        for (j = (n - 1); j >= 0; j--)
                        {
                            var colj = a.Column(j);
                            temp = arrX[j];
                            l = 1 - j - 1;
                            if (noconj)
                            {
                                for (i = (System.Math.Min(n, j + k + 1) - 1); i >= (j + 1);
                                    i += -1)
                                {
                                    temp = temp - colj[l + i] * arrX[i];
                                }
                                if (nounit)
                                {
                                    temp = temp / a[0, j];
                                }
                            }
                            else
                            {
                                for (i = (System.Math.Min(n, j + k + 1) - 1); i >= (j + 1);
                                    i += -1)
                                {
                                    temp = temp - Complex<T>.Conjugate(colj[l + i])
                                        * arrX[i];
                                }
                                if (nounit)
                                {
                                    temp = temp / Complex<T>.Conjugate(a[0, j]);
                                }
                            }
                            arrX[j] = temp;
                        }
                    }
                    else
                    {
                        kx = kx + (n - 1) * incx;
                        jx = kx;
                        for (j = (n - 1); j >= 0; j--)
                        {
                            var colj = a.Column(j);
                            temp = arrX[jx - 1];
                            l = 1 - j - 1;
                            ix = kx;
                            if (noconj)
                            {
                                for (i = (System.Math.Min(n, j + k + 1) - 1); i >= (j + 1);
                                    i += -1)
                                {
                                    temp = temp - colj[l + i] * arrX[ix - 1];
                                    ix = ix - incx;
                                }
                                if (nounit)
                                {
                                    temp = temp / a[0, j];
                                }
                            }
                            else
                            {
                                for (i = (System.Math.Min(n, j + k + 1) - 1); i >= (j + 1); 
                                    i += -1)
                                {
                                    temp = temp - Complex<T>.Conjugate(colj[l + i])
                                        * arrX[ix - 1];
                                    ix = ix - incx;
                                }
                                if (nounit)
                                {
                                    temp = temp / Complex<T>.Conjugate(a[0, j]);
                                }
                            }
                            arrX[jx - 1] = temp;
                            jx = jx - incx;
                            if ((n - j) > k)
                            {
                                kx = kx - incx;
                            }
                        }
                    }
                }
            }
        }

        public void PackedTriangularMultiplyInPlace(
            MatrixTriangle uplo, TransposeOperation trans, 
            MatrixDiagonal diag, int n,
            Array1D<Complex<T>> ap, ArraySlice<Complex<T>> x)
        {
            Complex<T> temp = Complex<T>.Zero;
            int i;
            int info;
            int ix;
            int j;
            int jx;
            int k;
            int kk;
            int kx = 0;
            bool noconj;
            bool nounit;
            int incx;
            var arrX = x.AsArray1D();
            incx = x.Stride;

            // Test the input parameters.
            info = 0;
            switch (uplo)
            {
                case MatrixTriangle.Upper:
                case MatrixTriangle.Lower:
                    if (!((trans == TransposeOperation.None) || 
                        (trans == TransposeOperation.Transpose) || 
                        (trans == TransposeOperation.ConjugateTranspose)))
                    {
                        info = 2;
                    }
                    else if (!((diag == MatrixDiagonal.UnitDiagonal) || 
                             (diag == MatrixDiagonal.NonUnitDiagonal)))
                    {
                        info = 3;
                    }
                    else if (n < 0)
                    {
                        info = 4;
                    }
                    else if (incx == 0)
                    {
                        info = 7;
                    }
                    break;
                default:
                    info = 1;
                    break;
            }
            if (info != 0)
            {
                WH("ZTPMV ", info);
                return;
            }

            // Quick return if possible.
            if (n == 0)
            {
                return;
            }

            noconj = (trans == TransposeOperation.Transpose);
            nounit = (diag == MatrixDiagonal.NonUnitDiagonal);

            // Set up the start point in X if the increment is not unity. This
            // will be ( N - 1 )*INCX too small for descending loops.
            if (incx <= 0)
            {
                kx = 1 - (n - 1) * incx;
            }
            else if (incx != 1)
            {
                kx = 1;
            }

            // Start the operations. In this version the elements of AP are
            // accessed sequentially with one pass through AP.
            if ((trans == TransposeOperation.None))
            {
                // Form  x:= A*x.
                if ((uplo == MatrixTriangle.Upper))
                {
                    kk = 0;
                    if (incx == 1)
                    {
                        for (j = 0; j < n; j++)
                        {
                            if (!(Complex<T>.Equals(arrX[j], Complex<T>.Zero)))
                            {
                                temp = arrX[j];
                                k = kk;
                                for (i = 0; i < j; i++)
                                {
                                    arrX[i] = arrX[i] + temp * ap[k];
                                    ++k;
                                }
                                if (nounit)
                                {
                                    arrX[j] = arrX[j] * ap[kk + j];
                                }
                            }
                            kk = kk + (j + 1);
                        }
                    }
                    else
                    {
                        jx = kx;
                        for (j = 0; j < n; j++)
                        {
                            if (!(Complex<T>.Equals(arrX[jx - 1], Complex<T>.Zero)))
                            {
                                temp = arrX[jx - 1];
                                ix = kx;
                                for (k = kk; k < (kk + j); k++)
                                {
                                    arrX[ix - 1] = arrX[ix - 1] + temp * ap[k];
                                    ix = ix + incx;
                                }
                                if (nounit)
                                {
                                    arrX[jx - 1] = arrX[jx - 1] * ap[kk + j];
                                }
                            }
                            jx = jx + incx;
                            kk = kk + (j + 1);
                        }
                    }
                }
                else
                {
                    kk = ((n * (n + 1)) / 2) - 1;
                    if (incx == 1)
                    {
                        for (j = (n - 1); j >= 0; j += -1)
                        {
                            if (!(Complex<T>.Equals(arrX[j], Complex<T>.Zero)))
                            {
                                temp = arrX[j];
                                k = kk;
                                for (i = (n - 1); i >= (j + 1); i += -1)
                                {
                                    arrX[i] = arrX[i] + temp * ap[k];
                                    --k;
                                }
                                if (nounit)
                                {
                                    arrX[j] = arrX[j] * ap[kk - n + j + 1];
                                }
                            }
                            kk = kk - (n - j);
                        }
                    }
                    else
                    {
                        kx = kx + (n - 1) * incx;
                        jx = kx;
                        for (j = (n - 1); j >= 0; j += -1)
                        {
                            if (!(Complex<T>.Equals(arrX[jx - 1], Complex<T>.Zero)))
                            {
                                temp = arrX[jx - 1];
                                ix = kx;
                                for (k = kk; k >= (kk - (n - j) + 2); k += -1)
                                {
                                    arrX[ix - 1] = arrX[ix - 1] + temp * ap[k];
                                    ix = ix - incx;
                                }
                                if (nounit)
                                {
                                    arrX[jx - 1] = arrX[jx - 1] * ap[kk - n + j + 1];
                                }
                            }
                            jx = jx - incx;
                            kk = kk - (n - j);
                        }
                    }
                }
            }
            else
            {
                // Form  x := A**T*x  or  x := A**H*x.
                if ((uplo == MatrixTriangle.Upper))
                {
                    kk = ((n * (n + 1)) / 2) - 1;
                    if (incx == 1)
                    {
                        for (j = (n - 1); j >= 0; j += -1)
                        {
                            temp = arrX[j];
                            k = kk - 1;
                            if (noconj)
                            {
                                if (nounit)
                                {
                                    temp *= ap[kk];
                                }
                                for (i = (j - 1); i >= 0; i += -1)
                                {
                                    temp = temp + ap[k] * arrX[i];
                                    k = k - 1;
                                }
                            }
                            else
                            {
                                if (nounit)
                                {
                                    temp = Complex<T>.Conjugate(ap[kk]) * temp;
                                }
                                for (i = (j - 1); i >= 0; i += -1)
                                {
                                    temp = temp + Complex<T>.Conjugate(ap[k]) * arrX[i];
                                    k = k - 1;
                                }
                            }
                            arrX[j] = temp;
                            kk = kk - (j + 1);
                        }
                    }
                    else
                    {
                        jx = kx + (n - 1) * incx;
                        for (j = (n - 1); j >= 0; j += -1)
                        {
                            temp = arrX[jx - 1];
                            ix = jx;
                            if (noconj)
                            {
                                if (nounit)
                                {
                                    temp *= ap[kk];
                                }
                                for (k = (kk - 1); k >= (kk - j); k += -1)
                                {
                                    ix = ix - incx;
                                    temp = temp + ap[k] * arrX[ix - 1];
                                }
                            }
                            else
                            {
                                if (nounit)
                                {
                                    temp = Complex<T>.Conjugate(ap[kk]) * temp;
                                }
                                for (k = kk - 1; k >= (kk - j); k += -1)
                                {
                                    ix = ix - incx;
                                    temp = temp + Complex<T>.Conjugate(ap[k])
                                        * arrX[ix - 1];
                                }
                            }
                            arrX[jx - 1] = temp;
                            jx = jx - incx;
                            kk = kk - (j + 1);
                        }
                    }
                }
                else
                {
                    kk = 0;
                    if (incx == 1)
                    {
                        for (j = 0; j < n; j++)
                        {
                            temp = arrX[j];
                            k = kk + 1;
                            if (noconj)
                            {
                                if (nounit)
                                {
                                    temp *= ap[kk];
                                }
                                for (i = j + 1; i < n; i++)
                                {
                                    temp = temp + ap[k] * arrX[i];
                                    ++k;
                                }
                            }
                            else
                            {
                                if (nounit)
                                {
                                    temp = Complex<T>.Conjugate(ap[kk]) * temp;
                                }
                                for (i = j + 1; i < n; i++)
                                {
                                    temp = temp + Complex<T>.Conjugate(ap[k]) * arrX[i];
                                    ++k;
                                }
                            }
                            arrX[j] = temp;
                            kk = kk + (n - j);
                        }
                    }
                    else
                    {
                        jx = kx;
                        for (j = 0; j < n; j++)
                        {
                            temp = arrX[jx - 1];
                            ix = jx;
                            if (noconj)
                            {
                                if (nounit)
                                {
                                    temp *= ap[kk];
                                }
                                for (k = kk + 1; k < (kk + n - j); k++)
                                {
                                    ix = ix + incx;
                                    temp = temp + ap[k] * arrX[ix - 1];
                                }
                            }
                            else
                            {
                                if (nounit)
                                {
                                    temp = Complex<T>.Conjugate(ap[kk]) * temp;
                                }
                                for (k = kk + 1; k < (kk + n - j); k++)
                                {
                                    ix = ix + incx;
                                    temp = temp + Complex<T>.Conjugate(ap[k])
                                        * arrX[ix - 1];
                                }
                            }
                            arrX[jx - 1] = temp;
                            jx = jx + incx;
                            kk = kk + (n - j);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
#endif
