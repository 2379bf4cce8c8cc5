/*
 * Generic-type BLAS routines for real vectors and symmetric matrices: building a modified Givens
 * rotation, symmetric band and packed matrix-vector multiply-add, packed symmetric rank-1 and
 * rank-2 updates, in-place scaling, and swapping two vectors. All arithmetic goes through
 * Operations<T>, so the same code serves any numeric T. The matrix routines share one pattern.
 * They check their arguments and report failures through XERBLA, return early when the result
 * cannot change, then take a unit-stride path or a strided path. On the strided path a negative
 * stride walks the vector from its far end. The packed routines walk ap one column at a time,
 * keeping a running column start kk.
 */
using Extreme.Collections;
using Extreme.Mathematics.Implementation;
using System;

namespace Extreme.Mathematics.Generic.LinearAlgebra.Implementation
{
 /// <summary>
 /// Generic implementation of LinearAlgebraOperations.
 /// </summary>
 public partial class GenericBlas<T> : LinearAlgebraOperations<T, Complex<T>>
 {
  #region LinearAlgebraOperations<T> Members (BLAS routines)

  /// <summary>
  /// Prepares a modified Givens' rotation.
  /// </summary>
  public override void CreateModifiedGivensRotation(ref T dd1, ref T dd2, ref T dx1, T dy1, T[] dparam)
  {
   // Constructs the modified Givens transformation matrix H which zeros
   // the second component of the 2-vector (sqrt(dd1)*dx1, sqrt(dd2)*dy1).
   T one = Operations<T>.One;
   T zero = Operations<T>.Zero;

   T dtemp=zero;
   T dh11=zero;
   T dh12=zero;
   T dh21=zero;
   T dh22=zero;
   T dq1=zero;
   T dq2=zero;
   T du=zero;
   T dp2=zero;
   T dp1=zero;

   // GAM is the rescaling step. GAMSQ is 4096 squared, and RGAMSQ is about its reciprocal. The
   // weights dd1 and dd2 are kept inside the window [RGAMSQ, GAMSQ] by multiplying or dividing
   // them by GAMSQ while the matching rows of H are scaled by GAM.
   T GAM = Operations<T>.FromInt32(4096);
   T GAMSQ = Operations<T>.FromInt32(16777216);
   T RGAMSQ = Operations<T>.FromDouble(5.9604645E-8);
   T TWO = Operations<T>.FromInt32(2);
   T ZERO = zero;

   // DFLAG records the form of H and decides what is written to dparam: -1 means all four entries
   // are stored, 0 means a unit diagonal with dh21 and dh12 stored, 1 means dh11 and dh22 stored,
   // and -2 means nothing needs to be rotated out.
   T DFLAG = zero;
   // A negative first weight is not processed. H, both weights and dx1 are all zeroed, and flag -1
   // is reported, so dparam carries the zero matrix.
   if (Operations<T>.LessThan.Invoke(dd1, ZERO))
   {
    // Zero H, D and X1.
    DFLAG = Operations<T>.Negate.Invoke(one);
    dh11 = ZERO;
    dh12 = ZERO;
    dh21 = ZERO;
    dh22 = ZERO;
    dd1 = ZERO;
    dd2 = ZERO;
    dx1 = ZERO;
   }
   else
   {
    // dp2 = dd2*dy1. When dp2 is zero, the second component already vanishes: only dparam[0] = -2
    // is written, and the inputs and the rest of dparam keep their values.
    dp2 = Operations<T>.Multiply.Invoke(dd2, dy1);
    if (Operations<T>.EqualTo.Invoke(dp2, ZERO))
    {
     DFLAG = Operations<T>.Negate.Invoke(TWO);
     dparam[0] = DFLAG;
     return;
    }
    // Regular case.
    dp1 = Operations<T>.Multiply.Invoke(dd1, dx1);
    // dq1 = dd1*dx1^2 and dq2 = dd2*dy1^2 are the squared weighted sizes of the two components.
    // Whichever is larger in magnitude picks the form of H.
    dq2 = Operations<T>.Multiply.Invoke(dp2, dy1);
    dq1 = Operations<T>.Multiply.Invoke(dp1, dx1);

    // The first component dominates, so H has a unit diagonal with dh21 = -dy1/dx1 and dh12 =
    // dd2*dy1/(dd1*dx1). This gives du = 1 + dq2/dq1. Example: dd1=dd2=1, dx1=3, dy1=1 gives
    // dh21=-1/3, dh12=1/3, du=10/9, new weights 0.9 and dx1=10/3, and sqrt(0.9)*10/3 = sqrt(10),
    // the length of (3,1).
    if (Operations<T>.GreaterThan.Invoke(Operations<T>.Abs(dq1), Operations<T>.Abs(dq2)))
    {
     dh21 = Operations<T>.Negate.Invoke(Operations<T>.Divide.Invoke(dy1, dx1));
     dh12 = Operations<T>.Divide.Invoke(dp2, dp1);

     du = Operations<T>.Subtract.Invoke(one, Operations<T>.Multiply.Invoke(dh12, dh21));

     // The weights and dx1 are updated only when du is positive.
     if (Operations<T>.GreaterThan.Invoke(du, ZERO))
     {
      DFLAG = ZERO;
      dd1 = Operations<T>.Divide.Invoke(dd1, du);
      dd2 = Operations<T>.Divide.Invoke(dd2, du);
      dx1 = Operations<T>.Multiply.Invoke(dx1, du);
     }
    }
    else if (Operations<T>.LessThan.Invoke(dq2, ZERO))
    {
     // Zero H, D and X1.
     DFLAG = Operations<T>.Negate.Invoke(one);
     // dq2 can be negative only when dd2 is negative, since dy1 squared is not negative. The same
     // zeroing as for a negative dd1 is applied.
     dh11 = ZERO;
     dh12 = ZERO;
     dh21 = ZERO;
     dh22 = ZERO;
     dd1 = ZERO;
     dd2 = ZERO;
     dx1 = ZERO;
    }
    else
    {
     // The second component dominates: flag 1, with dh11 = dd1*dx1/(dd2*dy1) and dh22 = dx1/dy1.
     // The weights trade places and are divided by du = 1 + dq1/dq2, and dx1 becomes dy1*du.
     DFLAG = one;
     dh11 = Operations<T>.Divide.Invoke(dp1, dp2);
     dh22 = Operations<T>.Divide.Invoke(dx1, dy1);
     du = Operations<T>.Add.Invoke(one, Operations<T>.Multiply.Invoke(dh11, dh22));
     // dtemp keeps dd2/du because dd2 is overwritten with dd1/du before dd1 is assigned.
     dtemp = Operations<T>.Divide.Invoke(dd2, du);
     dd2 = Operations<T>.Divide.Invoke(dd1, du);
     dd1 = dtemp;
     dx1 = Operations<T>.Multiply.Invoke(dy1, du);
    }

    // Scale check for dd1.
    if (!Operations<T>.EqualTo.Invoke(dd1, ZERO))
    {
     // Each pass multiplies or divides dd1 by GAMSQ and applies the opposite factor GAM to dx1 and
     // to the first row of H. This leaves sqrt(dd1) times that row unchanged, and the loop runs
     // until dd1 lies strictly inside the window.
     while (Operations<T>.LessThanOrEqual.Invoke(dd1, RGAMSQ) || Operations<T>.GreaterThanOrEqual.Invoke(dd1, GAMSQ))
     {
      // Before H is scaled it is turned into the full form. With flag 0, the diagonal is filled
      // with one. Otherwise dh21 and dh12 are set to -1 and 1. In both cases the flag becomes -1.
      if (Operations<T>.IsZero(DFLAG))
      {
       dh11 = one;
       dh22 = one;
       DFLAG = Operations<T>.Negate.Invoke(one);
      }
      else
      {
       dh21 = Operations<T>.Negate.Invoke(one);
       dh12 = one;
       DFLAG = Operations<T>.Negate.Invoke(one);
      }
      if (Operations<T>.LessThanOrEqual.Invoke(dd1, RGAMSQ))
      {
       dd1 = Operations<T>.Multiply.Invoke(dd1, Operations<T>.Pow(GAM, 2));
       dx1 = Operations<T>.Divide.Invoke(dx1, GAM);
       dh11 = Operations<T>.Divide.Invoke(dh11, GAM);
       dh12 = Operations<T>.Divide.Invoke(dh12, GAM);
      }
      else
      {
       dd1 = Operations<T>.Divide.Invoke(dd1, Operations<T>.Pow(GAM, 2));
       dx1 = Operations<T>.Multiply.Invoke(dx1, GAM);
       dh11 = Operations<T>.Multiply.Invoke(dh11, GAM);
       dh12 = Operations<T>.Multiply.Invoke(dh12, GAM);
      }
     }
    }

    // Scale check for dd2.
    if (!Operations<T>.EqualTo.Invoke(dd2, ZERO))
    {
     // This is the same rescaling for dd2, tested by absolute value and compensated only on the
     // second row of H (dh21, dh22). dx1 is not touched because it belongs to the first component.
     while (Operations<T>.LessThanOrEqual.Invoke(Operations<T>.Abs(dd2), RGAMSQ)
      || Operations<T>.GreaterThanOrEqual.Invoke(Operations<T>.Abs(dd2), GAMSQ))
     {
      if (Operations<T>.IsZero(DFLAG))
      {
       dh11 = one;
       dh22 = one;
       DFLAG = Operations<T>.Negate.Invoke(one);
      }
      else
      {
       dh21 = Operations<T>.Negate.Invoke(one);
       dh12 = one;
       DFLAG = Operations<T>.Negate.Invoke(one);
      }
      if (Operations<T>.LessThanOrEqual.Invoke(Operations<T>.Abs(dd2), RGAMSQ))
      {
       dd2 = Operations<T>.Multiply.Invoke(dd2, Operations<T>.Pow(GAM, 2));
       dh21 = Operations<T>.Divide.Invoke(dh21, GAM);
       dh22 = Operations<T>.Divide.Invoke(dh22, GAM);
      }
      else
      {
       dd2 = Operations<T>.Divide.Invoke(dd2, Operations<T>.Pow(GAM, 2));
       dh21 = Operations<T>.Multiply.Invoke(dh21, GAM);
       dh22 = Operations<T>.Multiply.Invoke(dh22, GAM);
      }
     }
    }
   }

   // Fill the parameter vector.
   if (Operations<T>.LessThan.Invoke(DFLAG, ZERO))
   {
    // Flag -1 writes all four entries. Flag 0 writes only dh21 and dh12. Flag 1 writes only dh11
    // and dh22. Slots that are not written keep the caller's values, and dparam needs at least
    // five elements.
    dparam[1] = dh11;
    dparam[2] = dh21;
    dparam[3] = dh12;
    dparam[4] = dh22;
   }
   else if (Operations<T>.IsZero(DFLAG))
   {
    dparam[2] = dh21;
    dparam[3] = dh12;
   }
   else
   {
    dparam[1] = dh11;
    dparam[4] = dh22;
   }
   // dparam[0] is written on every path, including the early -2 return, and tells which of
   // dparam[1..4] hold values from this call.
   dparam[0] = DFLAG;
  }

  /// <summary>
  /// B = a * A * X + B
  /// </summary>
  public override void BandSymmetricMultiplyAndAddInPlace(MatrixTriangle uplo, int n, int k, T alpha, Array2D<T> a, ArraySlice<T> x, T beta, ArraySlice<T> y)
  {
   const int one = 1;
            T temp1 = Operations<T>.Zero;
            T temp2 = Operations<T>.Zero;
            int j = 0;
            int l = 0;
            int info = 0;
            int kx = 0;
            int ky = 0;
            int i = 0;
            int ix = 0;
            int iy = 0;
            int jx = 0;
            int jy = 0;
            int kplus1 = 0;

            // lda is the number of stored rows per column. It must be at least k+1 to hold the
            // diagonal plus k off-diagonals.
            int lda = a.LeadingDimension;

   // The unit-stride paths index these arrays directly by element number. The strided paths step
   // through them with incx and incy from the computed start points.
   Array1D<T> alocal = x.AsArray1D();
   int incx = x.Stride;

   Array1D<T> blocal = y.AsArray1D();
   int incy = y.Stride;

   /*    Test the input parameters. */

   info = 0;
   // The info code marks the first failing check. Its numbering counts lda as an argument, so it
   // does not match this method's parameter positions.
   if (!((uplo == MatrixTriangle.Upper) || (uplo == MatrixTriangle.Lower)))
   {
    info = 1;
   }
   else if (n < 0)
   {
    info = 2;
   }
   else if (k < 0)
   {
    info = 3;
   }
   else if (lda < k + 1)
   {
    info = 6;
   }
   else if (incx == 0)
   {
    info = 8;
   }
   else if (incy == 0)
   {
    info = 11;
   }
   if (info != 0)
   {
    // After XERBLA the method returns with y unchanged.
    XERBLA("DSBMV ", info);
    return;
   }

   /*    Quick return if possible. */

   if (n == 0 || (Operations<T>.EqualTo.Invoke(alpha, Operations<T>.Zero) && Operations<T>.EqualTo.Invoke(beta, Operations<T>.One)))
   {
    // With n zero, or with alpha zero and beta one, y = 0*A*x + 1*y is already the answer.
    return;
   }

   /*    Set up the start points in  X  and  Y. */

   if (incx > 0) {
    kx = 1;
   }
   else {
    // kx and ky are 1-based positions of the first logical element. With a negative stride the
    // walk starts at the far end: for example, n=4 and incx=-2 give kx = 1+6 = 7, which is storage
    // index 6.
    kx = 1 - (n - 1) * incx;
   }
   if (incy > 0) {
    ky = 1;
   }
   else {
    ky = 1 - (n - 1) * incy;
   }

   /*    Start the operations. In this version the elements of the array A */
   /*    are accessed sequentially with one pass through A. */

   /*    First form  y := beta*y. */


   if (Operations<T>.EqualTo.Invoke(beta, Operations<T>.One) == false)
            {

    if (incy == 1)
    {
     // For a beta of zero, y is filled with zeros rather than multiplied, so old contents, NaN
     // included, do not survive.
     if (Operations<T>.EqualTo.Invoke(beta, Operations<T>.Zero))
     {
      VectorKernels<T>.Set(n, Operations<T>.Zero, y);
     }
     else
     {
      VectorKernels<T>.ScalarMultiply(n, beta, y);
     }
    }
    else
    {
     // iy is the 0-based storage index of the first logical element of y.
     iy = ky - 1;
     if (Operations<T>.EqualTo.Invoke(beta, Operations<T>.Zero))
     {
      for(i = 0; i<n; i++)
      {
       blocal[iy] = Operations<T>.Zero;
       iy += incy;
      }
     }
     else
     {
      for (i = 0; i < n; i++)
      {
       blocal[iy] = Operations<T>.Multiply.Invoke(beta, blocal[iy]);
       iy += incy;
      }
     }
    }
   }
   // Once y has been scaled, an alpha of zero means A*x adds nothing.
   if (Operations<T>.EqualTo.Invoke(alpha, Operations<T>.Zero))
   {
    return;
   }
   if (uplo == MatrixTriangle.Upper)
   {

    /*        Form  y  when upper triangle of A is stored. */

    kplus1 = k;
    // In upper band storage the diagonal of column j sits at row k, and element (i,j) sits at row
    // k+i-j. So l = k-j makes colj[l+i] that element, for i from max(0,j-k). Example: k=2, j=3
    // reads rows 0 and 1 for i=1,2, then the diagonal at row 2.
    if (incx == one && incy == one)
    {
     for (j = 0; j < n; j++)
     {
      Array1D<T> colj = a.Column(j);
      // Each stored a(i,j) with i<j is used twice: alpha*x[j]*a(i,j) is added to y[i], and temp2
      // collects a(i,j)*x[i] for y[j]. Symmetry is thus applied without the lower half, and the
      // diagonal is added once.
      temp1 = Operations<T>.Multiply.Invoke(alpha, alocal[j]);
      temp2 = Operations<T>.Zero;
      l = kplus1 - j;
      for (i = Math.Max(0, j - k); i < j; i++)
      {
       blocal[i] = Operations<T>.Add.Invoke(blocal[i], Operations<T>.Multiply.Invoke(temp1, colj[l + i]));
       temp2 = Operations<T>.Add.Invoke(temp2, Operations<T>.Multiply.Invoke(colj[l + i], alocal[i]));
      }
      blocal[j] = Operations<T>.Add.Invoke(Operations<T>.Add.Invoke(blocal[j], Operations<T>.Multiply.Invoke(temp1, a[kplus1, j])), Operations<T>.Multiply.Invoke(alpha, temp2));
     }
     return;
    }
    else
    {
     jx = kx - 1;
     jy = ky - 1;
     for (j = 0; j < n; j++)
     {
      Array1D<T> colj = a.Column(j);
      temp1 = Operations<T>.Multiply.Invoke(alpha, alocal[jx]);
      temp2 = Operations<T>.Zero;
      // ix and iy restart at element max(0,j-k), which is where kx and ky point.
      ix = kx - 1;
      iy = ky - 1;
      l = kplus1 - j;
      for (i = Math.Max(0, j - k); i < j; i++)
      {
       blocal[iy] = Operations<T>.Add.Invoke(blocal[iy], Operations<T>.Multiply.Invoke(temp1, colj[l + i]));
       temp2 = Operations<T>.Add.Invoke(temp2, Operations<T>.Multiply.Invoke(colj[l + i], alocal[ix]));
       ix += incx;
       iy += incy;
      }
      blocal[jy] = Operations<T>.Add.Invoke(Operations<T>.Add.Invoke(blocal[jy], Operations<T>.Multiply.Invoke(temp1, a[kplus1, j])), Operations<T>.Multiply.Invoke(alpha, temp2));

      jx += incx;
      jy += incy;
      // Once j reaches k, the first band row j-k moves down by one per column, so kx and ky
      // advance with it. Before that the window starts at element 0.
      if (j + 1 > k)
      {
       kx += incx;
       ky += incy;
      }
     }
    }
   }
   else
   {

    /*        Form  y  when lower triangle of A is stored. */
    if (incx == one && incy == one)
    {
     // In lower band storage the diagonal of column j is row 0, and element (i,j) is row i-j,
     // which is why l = -j. Example: k=2, j=3, n=10 reads rows 1 and 2 for i=4,5, and the row
     // index never goes past k.
     for (j = 0; j < n; j++)
     {
      temp1 = Operations<T>.Multiply.Invoke(alpha, alocal[j]);
      temp2 = Operations<T>.Zero;
      blocal[j] = Operations<T>.Add.Invoke(blocal[j], Operations<T>.Multiply.Invoke(temp1, a[0, j]));
      Array1D<T> aptr = a.Column(j);
      l = 1 - j - 1;
      for (i = j + 1; i < Math.Min(n, j + k + 1); i++)
      {
                        blocal[i] = Operations<T>.Add.Invoke(blocal[i], Operations<T>.Multiply.Invoke(temp1, aptr[l + i]));
                        temp2 = Operations<T>.Add.Invoke(temp2, Operations<T>.Multiply.Invoke(aptr[l + i], alocal[i]));
      }
                    blocal[j] = Operations<T>.Add.Invoke(blocal[j], Operations<T>.Multiply.Invoke(alpha, temp2));
     }
     return;
    }
    else
    {
     jx = kx - 1;
     jy = ky - 1;
     for (j = 0; j < n; j++)
     {
                    Array1D<T> colj = a.Column(j);
                    /*<             TEMP1 = ALPHA*X(JX) >*/
                    temp1 = Operations<T>.Multiply.Invoke(alpha, alocal[jx]);

      /*<             TEMP2 = ZERO >*/
      temp2 = Operations<T>.Zero;

      /*<             Y(JY) = Y(JY) + TEMP1*A(1,J) >*/
      blocal[jy] = Operations<T>.Add.Invoke(blocal[jy], Operations<T>.Multiply.Invoke(temp1, (colj[0])));
                    l = 1 - j - 1;

      // ix and iy start at element j and are advanced before each use, so the first access is
      // element j+1.
      ix = jx;
      iy = jy;
      for (i = j + 1; i < Math.Min(n, j + k + 1); i++)
      {
       ix += incx;
       iy += incy;
                        /*<                Y(IY) = Y(IY) + TEMP1*A(1+I-J,J) >*/
                        blocal[iy] = Operations<T>.Add.Invoke(blocal[iy], Operations<T>.Multiply.Invoke(temp1, colj[l + i]));

       /*<                TEMP2 = TEMP2 + A(1+I-J,J)*X(IX) >*/
                        temp2 = Operations<T>.Add.Invoke(temp2, Operations<T>.Multiply.Invoke(colj[l + i], alocal[ix]));
                    }

      /*<             Y(JY) = Y(JY) + ALPHA*TEMP2 >*/
                    blocal[jy] = Operations<T>.Add.Invoke(blocal[jy], Operations<T>.Multiply.Invoke( alpha, temp2));

                    jx += incx;
      jy += incy;
     }
    }
   }
  }

  /// <summary>
  /// X = alpha * X
  /// </summary>
  public override void MultiplyInPlace(int n, T da, ArraySlice<T> dx)
  {
            int i = 0;
            int m = 0;
            int mp1 = 0;
            int nincx = 0;

            Array1D<T> slocal = dx.AsArray1D();
    int incx = dx.Stride;
   // A non-positive n or stride returns with dx unchanged, so the strided branch below only ever
   // sees a positive incx.
   if (n <= 0 || incx <= 0)
   {
    return;
   }

   if (incx == 1)
   {
    /*        code for increment equal to 1 */

    /*        clean-up loop */

    m = n % 5;
    // The first n%5 elements are scaled by the kernel so that the unrolled loop covers a multiple
    // of five. Example: n=12 gives m=2, and the loop runs at i=2 and i=7.
    if (m != 0)
    {
     VectorKernels<T>.ScalarMultiply(m, da, dx);

     // With fewer than five elements, the kernel call has already covered all of them.
     if (n < 5)
     {
      return;
     }
    }
    mp1 = m + 1;
    for (i = mp1 - 1; i < n; i = i + 5)
    {
     slocal[i] = Operations<T>.Multiply.Invoke(da, slocal[i]);
     slocal[i + 1] = Operations<T>.Multiply.Invoke(da, slocal[i + 1]);
                    slocal[i + 2] = Operations<T>.Multiply.Invoke(da, slocal[i + 2]);
                    slocal[i + 3] = Operations<T>.Multiply.Invoke(da, slocal[i + 3]);
                    slocal[i + 4] = Operations<T>.Multiply.Invoke(da, slocal[i + 4]);
    }

   }
   else
   {

    /*        code for increment not equal to 1 */
    nincx = n * incx;
    // nincx = n*incx, so the loop visits 0, incx, ..., (n-1)*incx. Example: n=3, incx=2 visits 0,
    // 2, 4.
    for (i = 0; incx < 0 ? i >= (nincx - 1) : i <= nincx - 1; i = i + incx)
    {
     slocal[i] = Operations<T>.Multiply.Invoke(da, slocal[i]);
    }
   }

  }

  // B = a * A * X + B

  public void PackedSymmetricMultiplyAndAddInPlace(MatrixTriangle uplo, int n, T alpha, Array1D<T> ap, ArraySlice<T> x, T beta, ArraySlice<T> y)
  {
            // Computes y = alpha*A*x + beta*y for a symmetric A whose chosen triangle is packed
            // column by column in ap. The setup mirrors the band version, but there is no
            // bandwidth.
            T temp1 = Operations<T>.Zero;
            T temp2 = Operations<T>.Zero;
            int j = 0;
            int k = 0;
            int kk = 0;
            int info = 0;
            int kx = 0;
            int ky = 0;
            int i = 0;
            int ix = 0;
            int iy = 0;
            int jx = 0;
            int jy = 0;

   Array1D<T> alocal = x.AsArray1D();
   int incx = x.Stride;

   Array1D<T> blocal = y.AsArray1D();
   int incy = y.Stride;
   /*    Test the input parameters. */

   info = 0;
   if (!((uplo == MatrixTriangle.Upper) || (uplo == MatrixTriangle.Lower)))
   {
    info = 1;
   }
   else if (n < 0)
   {
    info = 2;
   }
   else if (incx == 0)
   {
    info = 6;
   }
   else if (incy == 0)
   {
    info = 9;
   }
   if (info != 0)
   {
    XERBLA("DSPMV ", info);
    return;
   }

   /*    Quick return if possible. */

   if (n == 0 || (Operations<T>.EqualTo.Invoke(alpha, Operations<T>.Zero)
    && Operations<T>.EqualTo.Invoke(beta, Operations<T>.One)))
   {
    return;
   }

   /*    Set up the start points in  X  and  Y. */

   if (incx > 0) {
    kx = 1;
   }
   else {
    kx = 1 - (n - 1) * incx;
   }
   if (incy > 0) {
    ky = 1;
   }
   else {
    ky = 1 - (n - 1) * incy;
   }

   /*    Start the operations. In this version the elements of the array AP */
   /*    are accessed sequentially with one pass through AP. */

   /*    First form  y := beta*y. */

   if (Operations<T>.EqualTo.Invoke(beta, Operations<T>.One) == false)
   {
    if (incy == 1)
    {
     if (Operations<T>.EqualTo.Invoke(beta, Operations<T>.Zero))
     {
      VectorKernels<T>.Set(n, Operations<T>.Zero, y);
     }
     else
     {
      VectorKernels<T>.ScalarMultiply(n, beta, y);
     }
    }
    else
    {
     iy = ky - 1;
     if (Operations<T>.EqualTo.Invoke(beta, Operations<T>.Zero))
     {
      for(i = 0; i<n; i ++)
      {
       blocal[iy] = Operations<T>.Zero;
       iy += incy;
      }
     }
     else
     {
      for(i = 0; i<n; i ++)
      {
       blocal[iy] = Operations<T>.Multiply.Invoke(beta, blocal[iy]);
       iy += incy;
      }
     }
    }
   }

   if(Operations<T>.EqualTo.Invoke(alpha, Operations<T>.Zero))
    return;

   // kk is the ap index where column j starts. It stays 0-based in this method.
   kk = 0;
   if (uplo == MatrixTriangle.Upper)
   {
    /*        Form  y  when AP contains the upper triangle. */

    if (incx == 1 && incy == 1)
    {
     // Upper packing: column j holds j+1 entries, so kk grows by j+1 and columns start at 0, 1, 3,
     // 6. Element a(i,j) is at kk+i, and the diagonal is at kk+j.
     for(j = 0; j < n; j++)
     {
      temp1 = Operations<T>.Multiply.Invoke(alpha, alocal[j]);
      temp2 = Operations<T>.Zero;
      k = kk;
      for(i = 0; i<j; i ++)
      {
       // Each off-diagonal entry feeds both y[i] directly and y[j] through temp2, which stands in
       // for the lower half.
       blocal[i] = Operations<T>.Add.Invoke(blocal[i], Operations<T>.Multiply.Invoke(temp1, ap[k]));
       temp2 = Operations<T>.Add.Invoke(temp2, Operations<T>.Multiply.Invoke(ap[k], alocal[i]));
       k++;
      }
                    blocal[j] = Operations<T>.Add.Invoke(Operations<T>.Add.Invoke(blocal[j], Operations<T>.Multiply.Invoke(temp1, ap[kk + j])), Operations<T>.Multiply.Invoke(alpha, temp2));
      kk += j + 1;
     }
     return;
    }
    else
    {
     jx = kx - 1;
     jy = ky - 1;
     for(j = 0; j<n; j ++)
        {
      temp1 = Operations<T>.Multiply.Invoke(alpha, alocal[jx]);
      temp2 = Operations<T>.Zero;
      ix = kx - 1;
      iy = ky - 1;
      k = kk;
      for(i = 0; i<j; i ++)
      {
                        blocal[iy] = Operations<T>.Add.Invoke(blocal[iy], Operations<T>.Multiply.Invoke(temp1, ap[k]));
                        temp2 = Operations<T>.Add.Invoke(temp2, Operations<T>.Multiply.Invoke(ap[k], alocal[ix]));
       ix += incx;
       iy += incy;
       k++;
      }

                    blocal[jy] = Operations<T>.Add.Invoke(Operations<T>.Add.Invoke(blocal[jy], Operations<T>.Multiply.Invoke(temp1, ap[kk + j])), Operations<T>.Multiply.Invoke(alpha, temp2));

      jx += incx;
      jy += incy;
      kk += j + 1;
     }
    }
   }
   else
   {
    /*        Form  y  when AP contains the lower triangle. */

    if (incx == 1 && incy == 1)
    {
     // Lower packing: column j holds the n-j entries from the diagonal down, so kk grows by n-j.
     // For n=3, columns start at 0, 3, 5. The diagonal is at kk, and a(i,j) is at kk+i-j.
     for(j = 0; j<n; j ++)
     {
      temp1 = Operations<T>.Multiply.Invoke(alpha, alocal[j]);
      temp2 = Operations<T>.Zero;

      blocal[j] = Operations<T>.Add.Invoke(blocal[j], Operations<T>.Multiply.Invoke(temp1, ap[kk]));
      k = kk + 1;
      for(i = j + 1; i<n; i ++)
      {
                        blocal[i] = Operations<T>.Add.Invoke(blocal[i], Operations<T>.Multiply.Invoke(temp1, ap[k]));
                        temp2 = Operations<T>.Add.Invoke(temp2, Operations<T>.Multiply.Invoke(ap[k], alocal[i]));
       k++;
      }

      blocal[j] = Operations<T>.Add.Invoke(blocal[j], Operations<T>.Multiply.Invoke( alpha, temp2));

      kk = kk + n - j;
     }
     return;
    }
    else
    {
     jx = kx - 1;
     jy = ky - 1;
     for(j = 0; j<n; j ++)
     {
      temp1 = Operations<T>.Multiply.Invoke(alpha, alocal[jx]);
      temp2 = Operations<T>.Zero;
      blocal[jy] = Operations<T>.Add.Invoke(blocal[jy], Operations<T>.Multiply.Invoke(temp1, ap[kk]));
      // As in the band routine, ix and iy are advanced before each use, so they first read element
      // j+1.
      ix = jx;
      iy = jy;
      k = kk + 1;
      for(i = j + 1; i<n; i ++)
      {
       ix += incx;
       iy += incy;
       blocal[iy] = Operations<T>.Add.Invoke(blocal[iy], Operations<T>.Multiply.Invoke(temp1, ap[k]));
                        temp2 = Operations<T>.Add.Invoke(temp2, Operations<T>.Multiply.Invoke(ap[k], alocal[ix]));
       k++;
      }

      blocal[jy] = Operations<T>.Add.Invoke(blocal[jy], Operations<T>.Multiply.Invoke(alpha, temp2));
      jx += incx;
      jy += incy;
      kk = kk + n - j;
     }
    }
   }
    
  }

  /// <summary>
  /// Adds alpha*x*x^T to the symmetric matrix packed in ap, changing only the stored triangle.
  /// </summary>
  public void PackedSymmetricRankUpdate(MatrixTriangle uplo, int n, T alpha, ArraySlice<T> x, Array1D<T> ap)
  {
            T dtemp = Operations<T>.Zero;
            int i = 0;
            int ix = 0;
            int j = 0;
            int jx = 0;
            int k = 0;
            int kk = 0;
            int kx = 0;

   Array1D<T> xlocal = x.AsArray1D();
   int incx = x.Stride;
   /* Test the input parameters. */
   int info = 0;
   // Here the info codes are 1, 2 and 5, for the triangle flag, n and the stride.
   if( !(uplo == MatrixTriangle.Upper || uplo == MatrixTriangle.Lower) ){
    info = 1; 
   }
   else if( n < 0 ){
    info = 2;
   }
   else if( incx == 0 ){
    info = 5;
   }

   if( info != 0 ){
    XERBLA("DSPR  ", info);
    return;
   }

   /* Quick return if possible. */
   if ( (n == 0) || (Operations<T>.EqualTo.Invoke(alpha, Operations<T>.Zero) == true))
   {
    return;
   }

   /* Set the start point in X if the increment is not unity. */
   if( incx <= 0 )
     kx = 1 - (n - 1)*incx;
   else if( incx != 1 )
     kx = 1;

   /* Start the operations. In this version the elements of the array AP */
   /* are accessed sequentially with one pass through AP. */

   kk = 1;
   // kk is 1-based in this method, which is why ap is indexed from kk-1. When incx is 1, kx stays
   // 0, but those paths never read it.
   if( uplo == MatrixTriangle.Upper ) 
   {
    /* Form  A  when upper triangle is stored in AP. */
    if( incx == 1  )
    {
     for(j = 0; j < n; j++)
     {
      // A column is skipped when x[j] is zero, since every term added to it has x[j] as a factor.
      // kk still advances so the next column starts in the right place.
      if ( Operations<T>.EqualTo.Invoke(xlocal[j], Operations<T>.Zero) == false )
      {
       dtemp = Operations<T>.Multiply.Invoke(alpha, xlocal[j]);
       k = kk - 1;
       for(i = 0; i <= j; i++)
       {
        // Entry (i,j) of the upper column gets x[i]*alpha*x[j], for i from 0 through j.
        ap[k] = Operations<T>.Add.Invoke(ap[k], Operations<T>.Multiply.Invoke(xlocal[i], dtemp));
        k++;
       }
      }
      kk += j + 1;
     }
    }
    else
    {
     jx = kx - 1;
     for(j = 0; j < n; j++)
     {
      if( Operations<T>.EqualTo.Invoke(xlocal[jx], Operations<T>.Zero) == false) 
      {
       dtemp = Operations<T>.Multiply.Invoke(alpha, xlocal[jx]);
       ix = kx - 1;
       // k covers the j+1 entries from kk-1 to kk+j-1, while ix runs through x from its first
       // logical element.
       for(k = kk - 1; k < kk + j; k++)
       {
        ap[k] = Operations<T>.Add.Invoke(ap[k], Operations<T>.Multiply.Invoke(xlocal[ix], dtemp));
        ix += incx;
       }
      }
      jx += incx;
      kk += j + 1;
     }
    }
   }
   else // uplo == MatrixTriangle.Lower
   {
    /* Form  A  when lower triangle is stored in AP.*/
    if ( incx == 1 )
    {
     for(j = 0; j < n; j++)
     {
      if ( Operations<T>.EqualTo.Invoke(xlocal[j], Operations<T>.Zero) == false )
      {
       dtemp = Operations<T>.Multiply.Invoke(alpha, xlocal[j]);
       k = kk - 1;
       // In the lower triangle, column j covers rows j through n-1, which is n-j entries starting
       // at kk-1.
       for(i = j; i < n; i++)
       {
        ap[k] = Operations<T>.Add.Invoke(ap[k], Operations<T>.Multiply.Invoke(xlocal[i], dtemp));
        k++;
       }
      }
      kk += n - j;
     }
    }
    else // incx != 1
    {
     jx = kx - 1;
     for(j = 0; j < n; j++)
     {
      if( Operations<T>.EqualTo.Invoke(xlocal[jx], Operations<T>.Zero)  == false ) 
      {
       dtemp = Operations<T>.Multiply.Invoke(alpha, xlocal[jx]);
       ix = jx;
       // k runs from kk-1 to kk+n-j-2 inclusive, which is n-j entries. ix starts at jx, so rows j
       // through n-1 read the matching elements of x.
       for(k = kk - 1; k <= kk + n - j - 2; k++)
       {
        ap[k]  = Operations<T>.Add.Invoke(ap[k], Operations<T>.Multiply.Invoke(xlocal[ix], dtemp));
        ix += incx;
       }
      }
      jx += incx;
      kk += n - j;
     }
    }
   }
  }

  /// <summary>
  /// Adds alpha*(x*y^T + y*x^T) to the packed symmetric matrix. Each stored a(i,j) gets
  /// x[i]*alpha*y[j] + y[i]*alpha*x[j].
  /// </summary>
  public void PackedSymmetricRankUpdate(MatrixTriangle uplo, int n, T alpha, ArraySlice<T> x, ArraySlice<T> y, Array1D<T> ap)
  {
            T dtemp1 = Operations<T>.Zero;
            T dtemp2 = Operations<T>.Zero;
            int i = 0;
            int ix = 0;
            int iy = 0;
            int j = 0;
            int jx = 0;
            int jy = 0;
            int k = 0;
            int kk = 0;
            int kx = 0;
            int ky = 0;

   Array1D<T> xlocal = x.AsArray1D();
   int incx = x.Stride;
   
   Array1D<T> ylocal = y.AsArray1D();
   int incy = y.Stride;
   /*    Test the input parameters. */
   int info = 0;
   if (! ((uplo == MatrixTriangle.Upper) || (uplo == MatrixTriangle.Lower)))
   {
    info = 1;
   }
   else if (n < 0)
   {
    info = 2;
   }
   else if (incx == 0)
   {
    info = 5;
   }
   else if (incy == 0)
   {
    info = 7;
   }
   if (info != 0)
   {
    XERBLA("DSPR2 ", info);
    return;
   }

   /*    Quick return if possible. */

   if (n == 0 || Operations<T>.EqualTo.Invoke(alpha, Operations<T>.Zero) == true)
   {
    return;
   }

   /*    Set up the start points in X and Y if the increments are not both */
   /*    unity. */

   if (incx != 1 || incy != 1)
   {
    if (incx > 0) {
     kx = 1;
    }
    else {
     kx = 1 - (n - 1) * incx;
    }
    if (incy > 0) {
     ky = 1;
    }
    else {
     ky = 1 - (n - 1) * incy;
    }
    // jx and jy are set only when a stride is not 1. The unit-stride paths index directly by j.
    jx = kx - 1;
    jy = ky - 1;
   }

   /*    Start the operations. In this version the elements of the array AP */
   /*    are accessed sequentially with one pass through AP. */

   kk = 1;
   if (uplo == MatrixTriangle.Upper)
   {

    /*        Form  A  when upper triangle is stored in AP. */

    if (incx == 1 && incy == 1)
    {
     for(j = 0; j < n; j ++)
     {
      // A column is skipped only when both x[j] and y[j] are zero. If either one is nonzero, the
      // column changes.
      if (Operations<T>.EqualTo.Invoke(xlocal[j], Operations<T>.Zero) == false || Operations<T>.EqualTo.Invoke(ylocal[j], Operations<T>.Zero) == false) 
      {
        dtemp1 =  Operations<T>.Multiply.Invoke(alpha, ylocal[j]);
        dtemp2 =  Operations<T>.Multiply.Invoke(alpha, xlocal[j]);
       k = kk - 1;
       for(i = 0; i <= j; i ++)
       {
        ap[k] = Operations<T>.Add.Invoke(Operations<T>.Add.Invoke(ap[k], Operations<T>.Multiply.Invoke(xlocal[i], dtemp1)), Operations<T>.Multiply.Invoke(ylocal[i], dtemp2));
        k++;
       }
      }
      kk += j + 1;
     }
    }
    else
    {
     for(j = 0; j < n; j ++)
     {
      if( Operations<T>.EqualTo.Invoke(xlocal[jx], Operations<T>.Zero) == false || Operations<T>.EqualTo.Invoke(ylocal[jy], Operations<T>.Zero) == false) 
      {
       dtemp1 =  Operations<T>.Multiply.Invoke(alpha, ylocal[jy]);
       dtemp2 =  Operations<T>.Multiply.Invoke(alpha, xlocal[jx]);
       ix = kx - 1;
       iy = ky - 1;
       // As in the rank-1 upper case, k covers the j+1 entries of column j, and ix and iy restart
       // at the first logical elements.
       for(k = kk - 1; k < kk + j; k ++)
       {
        ap[k] = Operations<T>.Add.Invoke(Operations<T>.Add.Invoke(ap[k], Operations<T>.Multiply.Invoke(xlocal[ix], dtemp1)),
            Operations<T>.Multiply.Invoke(ylocal[iy], dtemp2));
        ix += incx;
        iy += incy;
       }
      }
      jx += incx;
      jy += incy;
      kk += j + 1;
     }
    }
   }
   else
   {

    /*        Form  A  when lower triangle is stored in AP. */

    if (incx == 1 && incy == 1)
    {
     for(j = 0; j < n; j ++)
     {
      if (Operations<T>.EqualTo.Invoke(xlocal[j], Operations<T>.Zero) == false || Operations<T>.EqualTo.Invoke(ylocal[j], Operations<T>.Zero)  == false) 
      {
       dtemp1 =  Operations<T>.Multiply.Invoke(alpha, ylocal[j]);
       dtemp2 =  Operations<T>.Multiply.Invoke(alpha, xlocal[j]);
       k = kk - 1;
       for(i = j; i < n; i ++)
       {
        ap[k] = Operations<T>.Add.Invoke(Operations<T>.Add.Invoke(ap[k], Operations<T>.Multiply.Invoke(xlocal[i], dtemp1)), Operations<T>.Multiply.Invoke(ylocal[i], dtemp2));
        k++;
       }
      }
      kk = kk + n - j;
     }
    }
    else
    {
     for(j = 0; j < n; j ++)
     {
      if( Operations<T>.EqualTo.Invoke(xlocal[jx], Operations<T>.Zero) == false 
         || Operations<T>.EqualTo.Invoke(ylocal[jy],Operations<T>.Zero) == false ) 
      {
       dtemp1 =  Operations<T>.Multiply.Invoke(alpha, ylocal[jy]);
       dtemp2 =  Operations<T>.Multiply.Invoke(alpha, xlocal[jx]);
       ix = jx;
       iy = jy;
       // There are n-j entries per lower column, and ix and iy start at element j.
       for(k = kk - 1; k <= kk + n - j - 2; k ++)
       {
        ap[k] = Operations<T>.Add.Invoke(Operations<T>.Add.Invoke(ap[k],Operations<T>.Multiply.Invoke(xlocal[ix], dtemp1)), Operations<T>.Multiply.Invoke(ylocal[iy] ,dtemp2));
        ix += incx;
        iy += incy;
       }
      }
      jx += incx;
      jy += incy;
      kk = kk + n - j;
     }
    }
   }
  }

  /// <summary>
  /// Exchanges the first n logical elements of dx and dy in place.
  /// </summary>
  public override void Swap(int n, ArraySlice<T> dx, ArraySlice<T> dy)
  {
   T dtemp = Operations<T>.Zero;
   int i = 0;
   int m = 0;
   int mp1 = 0;

   Array1D<T> xlocal     = dx.AsArray1D();
   int        incx       = dx.Stride;
   Array1D<T> ylocal     = dy.AsArray1D();
   int        incy       = dy.Stride;

      // A non-positive n leaves both vectors unchanged.
      if (n <= 0) return;

      if (incx  == 1 && incy  == 1)
      {
       /*    Code for both increments equal to 1   */
       /*    Clean-up loop */
       m = n % 3;
       // The first n%3 pairs go to the kernel so that the unrolled loop handles groups of three.
       // Example: n=7 gives m=1, and the loop runs at i=1 and i=4.
       if( m != 0 )
       {
        VectorKernels<T>.ExchangeVector(m, dx, dy);
        // With fewer than three elements, the kernel call has already swapped them all.
        if (n < 3) return;
       }
       mp1 = m+1;
       for (i = mp1-1; i < n; i=i+3)
       {
        dtemp = xlocal[i];
        xlocal[i] = ylocal[i];
        ylocal[i] = dtemp;
        dtemp = xlocal[i + 1];
        xlocal[i + 1] = ylocal[i + 1];
        ylocal[i + 1] = dtemp;
        dtemp = xlocal[i + 2];
        xlocal[i + 2] = ylocal[i + 2];
        ylocal[i + 2] = dtemp;
       }
      }
      else
      {
       //     code for unequal increments or equal increments not equal to 1
       int localincx = 0;
       int localincy = 0;
       if (incx < 0)
       {
              // A negative stride starts at storage index (n-1)*|incx| and walks back. Example:
              // n=4, incx=-2 visits 6, 4, 2, 0. A positive stride starts at 0.
              localincx = (-n+1)*incx;
       }
       if (incy < 0)
       {
        localincy = (-n+1)*incy;
       }
       for (i = 0; i < n; i++)
       {
        dtemp = xlocal[localincx];
        xlocal[localincx]= ylocal[localincy];
        ylocal[localincy] = dtemp;
        localincx = localincx + incx;
        localincy = localincy + incy;
       }
      }
  }


  #endregion

 }
}
