using System;
using System.Reflection;

using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.Implementation;

namespace Extreme.Mathematics.Generic.LinearAlgebra.Implementation
{
    /// <summary>
  /// Generic implementation of the core linear algebra routines.
  /// </summary>
	public partial class GenericBlas<T> : LinearAlgebraOperations<T, Complex<T>>, ILinearAlgebraOperations<T>, ILinearAlgebraOperations<Complex<T>>, IImplementation, IParallelized
	{
		/// <summary>
    /// Solves a system of equations with a triangular coefficient matrix, and overwrites the
    /// input right hand side.
    /// </summary>
		/// <param name="side">
    /// Indicates whether the matrix of the system appears on the left or the right side in the equation.
    /// </param>
		/// <param name="uplo">Indicates the matrix storage triangle.</param>
		/// <param name="transa">
    /// Indicates whether system's matrix should be taken as it is (<see cref="TransposeOperation.NonTranspose"/>), 
    /// transposed (<see cref="TransposeOperation.Transpose"/>), or conjugate transposed (<see cref="TransposeOperation.ConjugateTranspose"/>).
    /// </param>
		/// <param name="diag">Indicates whether the matrix diagonal is a unit or non-unit diagonal.</param>
		/// <param name="m">The number of rows.</param>
		/// <param name="n">The number of columns.</param>
		/// <param name="alpha">
    /// Indicates the scalar by which the solution matrix is multiplied before being returned. 
    /// If alpha is zero, the right-hand-side matrix b is not accessed.
    /// </param>
		/// <param name="a">Triangular system coefficient matrix.</param>
		/// <param name="b">Right-hand side on input, overwritten by the solution on output.</param>
		public override void TriangularSolveInPlace(MatrixOperationSide side, MatrixTriangle uplo, TransposeOperation transa, MatrixDiagonal diag, int m, int n, Complex<T> alpha, Array2D<Complex<T>> a, Array2D<Complex<T>> b)
		{
			// Local variables
      Complex<T> tem = Complex<T>.Zero;
      int j = 0;
      int i = 0;
      int k = 0;
      int nrowa = 0;
      int INFO = 0;
      bool lside = false;
      bool noconj = false;
      bool nounit = false;
      bool upper = false;
      int lda = a.LeadingDimension;
      int ldb = b.LeadingDimension;

      // Test the input parameters.
      lside = side == MatrixOperationSide.Left;
      if (lside)
      {
        nrowa = m;
      }
      else
      {
        nrowa = n;
      }
      // noconj is true only for a plain transpose; ConjugateTranspose leaves it false, which
      // selects the conjugated paths below.
      noconj = transa == TransposeOperation.Transpose;
      nounit = diag == MatrixDiagonal.NonUnitDiagonal;
      upper = uplo == MatrixTriangle.Upper;

              INFO = 0;
      // Validation order matters: INFO holds the position of the first bad argument (alpha and a
      // are 7 and 8, b is 10), and only the first failure is reported.
      if (!lside && (side != MatrixOperationSide.Right))
              {
                  INFO = 1;
              }
              else if ((!upper) && (uplo != MatrixTriangle.Lower))
              {
                  INFO = 2;
              }
              else if ((transa != TransposeOperation.NonTranspose) && (transa != TransposeOperation.Transpose) && (transa != TransposeOperation.ConjugateTranspose))
              {
                  INFO = 3;
              }
              else if ((diag != MatrixDiagonal.UnitDiagonal) && (diag != MatrixDiagonal.NonUnitDiagonal))
              {
                  INFO = 4;
              }
              else if (m < 0)
              {
                  INFO = 5;
              }
              else if (n < 0)
              {
                  INFO = 6;
              }
              else if (lda < Math.Max(1, nrowa))
              {
                  INFO = 9;
              }
              else if (ldb < Math.Max(1, m))
              {
                  INFO = 11;
              }

              // Perform error check
              if (INFO != 0)
              {
                  // After XERBLA reports the bad argument the method returns without touching b.
                  XERBLA("ZTRSM ", INFO);
                  return;
              }

              // Quick return if possible.
              if ((m == 0) || (n == 0))
              {
                  return;
              }

              // And when alpha.eq.zero.
              if (object.Equals(alpha, Complex<T>.Zero))
              {
                  for (j = 0; j < n; j++)
                  {
                      var Bcol = b.Column(j);
                      BlasKernels<Complex<T>>.Fill(m, Complex<T>.Zero, Bcol);
                  }
                  return;
              }

              // Start the operations.
              if (lside)
              {
                  if ((transa == TransposeOperation.NonTranspose))
                  {
                      // Form  B := alpha*inv( A )*B.
                      if (upper)
                      {
                          for (j = 0; j < n; j++)
                          {
                              var Bj = b.Column(j);
                              // Scaling by alpha first is the same as scaling the solution, since
                              // the solve is linear in b.
                              if (!object.Equals(alpha, Complex<T>.One))
                              {
                                  BlasKernels<T>.Scale(m, alpha, Bj);
                              }
                              // Upper triangle, no transpose: back substitution from the last row
                              // up, since row k of the solution needs only rows above k to be
                              // eliminated later.
                              for (k = m - 1; k >= 0; k--)
                              {
                                  var Ak = a.Column(k);
                                  // A zero entry contributes nothing to the rows above, so the
                                  // division and update are skipped; a zero diagonal is then never
                                  // divided by in this column.
                                  if (!object.Equals(Bj[k], Complex<T>.Zero))
                                  {
                                      if (nounit)
                                      {
                                          Bj[k] = Bj[k]/a[k, k];
                                      }
                                      // Removes x[k] times column k of A from rows 0 to k-1, which
                                      // are still unsolved.
                                      BlasKernels<T>.MultiplyAndAdd(k, Bj, -Bj[k], Ak);
                                  }
                              }
                          }
                      }
                      else 
                      {
                          for (j = 0; j < n; j++)
                          {
                              var Bj = b.Column(j);
                              if (!object.Equals(alpha, Complex<T>.One))
                              {
                                  BlasKernels<T>.Scale(m, alpha, Bj);
                              }
                              // Lower triangle: forward substitution from the top, updating only
                              // rows below k.
                              for (k = 0; k < m; k++)
                              {
                                  var Ak = a.Column(k);
                                  if (!object.Equals(Bj[k], Complex<T>.Zero))
                                  {
                                      if (nounit)
                                      {
                                          Bj[k] = Bj[k]/a[k, k];
                                      }
                                      BlasKernels<T>.MultiplyAndAdd(m - k - 1, Bj.From(k + 1), -Bj[k], Ak.From(k + 1));
                                  }
                              }
                          }
                      }
                  }
                  else
                  {
                      // Form  B := alpha*inv( A' )*B
                      // or    B := alpha*inv( conjg( A' ) )*B.
                      if (upper)
                      {
                          for (j = 0; j < n; j++)
                          {
                              var Bj = b.Column(j);
                              // Transposed solve with the upper triangle: row i of A' is column i
                              // of A, so each unknown is alpha*b[i] minus the dot product with the
                              // i already-solved entries above it.
                              for (i = 0; i < m; i++)
                              {
                                  var Ai = a.Column(i);
                                  // alpha is applied per element here instead of scaling the
                                  // column up front, since each b[i] is read once.
                                  tem = alpha*Bj[i];
                                  if (noconj)
                                  {
                                      tem = tem - BlasKernels<T>.Dot(i, Ai, Bj);
                                      if(nounit)
                                      {
                                          tem = tem/a[i, i];
                                      }
                                  }
                                  else
                                  {
                                      tem = tem - BlasKernels<T>.ConjugateDot(i, Ai, Bj);
                                      if (nounit)
                                      {
                                          tem = tem/Complex<T>.Conjugate(a[i, i]);
                                      }
                                  }
                                  Bj[i] = tem;
                              }
                          }
                      }
                      else
                      {
                          for (j = 0; j < n; j++)
                          {
                              var Bj = b.Column(j);
                              // Transposed lower triangle runs bottom-up because column i of A
                              // below the diagonal pairs with the already-solved entries i+1 to
                              // m-1.
                              for (i = m - 1; i >= 0; i--)
                              {
                                  var Ai = a.Column(i);
                                  tem = alpha*Bj[i];
                                  if (noconj)
                                  {
                                      tem = tem - BlasKernels<T>.Dot(m - i - 1, Ai.From(i + 1), Bj.From(i + 1));
                                      if (nounit)
                                      {
                                          tem = tem/a[i, i];
                                      }
                                  }
                                  else
                                  {
                                      tem = tem - BlasKernels<T>.ConjugateDot(m - i - 1, Ai.From(i + 1), Bj.From(i + 1));
                                      if (nounit)
                                      {
                                          tem = tem/Complex<T>.Conjugate(a[i, i]);
                                      }
                                  }
                                  Bj[i] = tem;
                              }
                          }
                      }
                  }
              }
              else
              {
                  if (transa == TransposeOperation.NonTranspose)
                  {
                      // Form  B := alpha*B*inv( A ).
                      if (upper)
                      {
                          // Right side, upper triangle: column j of the solution depends on
                          // columns 0 to j-1, so columns are finished left to right.
                          for (j = 0; j < n; j++)
                          {
                              var Aj = a.Column(j);
                              var Bj = b.Column(j);
                              if (!object.Equals(alpha, Complex<T>.One))
                              {
                                  BlasKernels<T>.Scale(m, alpha, Bj);
                              }
                              for (k = 0; k < j; k++)
                              {
                                  var Bk = b.Column(k);
                                  if (!object.Equals(Aj[k], Complex<T>.Zero))
                                  {
                                      BlasKernels<T>.MultiplyAndAdd(m, Bj, -Aj[k], Bk);
                                  }
                              }
                              if (nounit)
                              {
                                  // Dividing the whole column by the diagonal is done as one
                                  // reciprocal and one scale; a zero diagonal here is divided with
                                  // no check.
                                  tem = Complex<T>.One/a[j, j];
                                  BlasKernels<T>.Scale(m, tem, Bj);
                              }
                          }
                      }
                      else
                      {
                          // Right side, lower triangle: column j depends on later columns, so the
                          // loop runs from the last column back.
                          for (j = n - 1; j >= 0; j--)
                          {
                              var Aj = a.Column(j);
                              var Bj = b.Column(j);
                              if (!object.Equals(alpha, Complex<T>.One))
                              {
                                  BlasKernels<T>.Scale(m, alpha, Bj);
                              }
                              for (k = j + 1; k < n; k++)
                              {
                                  var Bk = b.Column(k);
                                  if (!object.Equals(Aj[k], Complex<T>.Zero))
                                  {
                                      BlasKernels<T>.MultiplyAndAdd(m, Bj, -Aj[k], Bk);
                                  }
                              }
                              if (nounit)
                              {
                                  tem = Complex<T>.One/a[j, j];
                                  BlasKernels<T>.Scale(m, tem, Bj);
                              }
                          }
                      }
                  }
                  else
                  {
                      // Form  B := alpha*B*inv( A' )
                      // or    B := alpha*B*inv( conjg( A' ) ).
                      if (upper)
                      {
                          // Right side with A transposed: column k is finished first (divided by
                          // its diagonal), then pushed into earlier columns, and alpha is applied
                          // to column k only after its value has been used for those updates.
                          for (k = n - 1; k >= 0; k--)
                          {
                              var Bk = b.Column(k);
                              var Ak = a.Column(k);
                              if (nounit)
                              {
                                  if (noconj)
                                  {
                                      tem = Complex<T>.One/a[k, k];
                                  }
                                  else
                                  {
                                      tem = Complex<T>.One/Complex<T>.Conjugate(a[k, k]);
                                  }

                                  BlasKernels<T>.Scale(m, tem, Bk);
                              }
                              for (j = 0; j < k; j++)
                              {
                                  var Bj = b.Column(j);
                                  if (!object.Equals(Ak[j], Complex<T>.Zero))
                                  {
                                      if (noconj)
                                      {
                                          tem = Ak[j];
                                      }
                                      else
                                      {
                                          tem = Complex<T>.Conjugate(Ak[j]);
                                      }
                                      BlasKernels<T>.MultiplyAndAdd(m, Bj, -tem, Bk);
                                  }
                              }
                              // alpha is applied last here, because the unscaled column k was
                              // needed by the updates just above.
                              if (!object.Equals(alpha, Complex<T>.One))
                              {
                                  BlasKernels<T>.Scale(m, alpha, Bk);
                              }
                          }
                      }
                      else
                      {
                          // Lower-triangle transposed case mirrors the upper one, finishing
                          // columns left to right and updating later columns.
                          for (k = 0; k < n; k++)
                          {
                              var Bk = b.Column(k);
                              var Ak = a.Column(k);
                              if (nounit)
                              {
                                  if (noconj)
                                  {
                                      tem = Complex<T>.One/a[k, k];
                                  }
                                  else
                                  {
                                      tem = Complex<T>.One/Complex<T>.Conjugate(a[k, k]);
                                  }
                                  BlasKernels<T>.Scale(m, tem, Bk);
                              }
                              for (j = k + 1; j < n; j++)
                              {
                                  var Bj = b.Column(j);
                                  if (!object.Equals(Ak[j], Complex<T>.Zero))
                                  {
                                      if (noconj)
                                      {
                                          tem = Ak[j];
                                      }
                                      else
                                      {
                                          tem = Complex<T>.Conjugate(Ak[j]);
                                      }
                                      BlasKernels<T>.MultiplyAndAdd(m, Bj, -tem, Bk);
                                  }
                              }
                              if (!object.Equals(alpha, Complex<T>.One))
                              {
                                  BlasKernels<T>.Scale(m, alpha, Bk);
                              }
                          }
                      }
                  }
              }

		}

    /// <summary>
    /// Solves a system of equations with a triangular coefficient matrix, and overwrites the
    /// input right hand side.
    /// </summary>
    /// <param name="n">Number of unknowns.</param>
    /// <param name="a">Triangular system coefficient matrix.</param>
    /// <param name="uplo">Indicates whether the system matrix is a lower or an upper triangle.</param>
    /// <param name="trans">Indicates whether the system matrix should be transposed.</param>
    /// <param name="diag">Indicates whether the system matrix has a unit or non-unit diagonal.</param>
    /// <param name="x">
    /// On entry, the right hand side b; on exit, the solution of A·x = b.
    /// </param>
    public override void TriangularSolveInPlace(MatrixTriangle uplo, TransposeOperation trans, MatrixDiagonal diag, int n, Array2D<Complex<T>> a, ArraySlice<Complex<T>> x)
		{
			// Local variables
      Complex<T> tem = Complex<T>.Zero;
      int c = 0;
      int info = 0;
      int j = 0;
      int jx = 0;
      int kx = 0;
      bool noconj = false;
      bool nounit = false;
      int lda = a.LeadingDimension;
      var xvec = x.AsArray1D();
      int incx = x.Stride;

      // Test the input parameters.
      info = 0;
      if ((uplo != MatrixTriangle.Upper) && (uplo != MatrixTriangle.Lower))
      {
        info = 1;
      }
      else if ((trans != TransposeOperation.NonTranspose) && (trans != TransposeOperation.Transpose) && (trans != TransposeOperation.ConjugateTranspose))
      {
        info = 2;
      }
      else if ((diag != MatrixDiagonal.UnitDiagonal) && (diag != MatrixDiagonal.NonUnitDiagonal))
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
        XERBLA("ZTRSV ", info);
        return;
      }

      // Quick return if possible.
      if (n == 0)
      {
        return;
      }

      // Set noconj, nounit
      noconj = (trans == TransposeOperation.Transpose);
      nounit = (diag == MatrixDiagonal.NonUnitDiagonal);

      // set up start points.
      if (incx <= 0)
      {
        // A negative stride starts at the far end so element 0 of the logical vector is at the
        // highest array position; kx is 1-based, e.g. n = 4, incx = -2 gives kx = 7, array index
        // 6.
        kx = 1 - (n - 1)*incx;
      }
      else if (incx != 1)
      {
        kx = 1;
      }

      //
      // Start the operations. In this version the elements of A are
      // accessed sequentially with one pass through A.
      if (trans == TransposeOperation.NonTranspose)
      {
        // Form  x := inv( A )*x.
        if (uplo == MatrixTriangle.Upper)
        {
          if (incx == 1)
          {
            // Linear solver for unit stride.
            for (j = n - 1; j >= 0; j--)
            {
              var Aj = a.Column(j);
              if (!object.Equals(xvec[j], Complex<T>.Zero))
              {
                if (nounit)
                {
                  xvec[j] = xvec[j]/a[j, j];
                }
                tem = xvec[j];
                for (int i = j - 1; i >= 0; i--)
                {
                  // Unit-stride upper solve: subtract the solved value times column j from all
                  // rows above j.
                  xvec[i] = xvec[i] - tem*Aj[i];
                }
              }
            }
          }
          else 
          {
            // Linear solver for unknown stride.
            jx = kx + (n - 1)*incx - 1;
            for (j = n - 1; j >= 0; j--)
            {
              var Aj = a.Column(j);
              if (!object.Equals(xvec[jx], Complex<T>.Zero))
              {
                if (nounit)
                {
                  xvec[jx] = xvec[jx]/a[j, j];
                }
                tem = xvec[jx];
                c = jx;
                for (int i = j - 1; i >= 0; i--)
                {
                  c = c - incx;
                  xvec[c] = xvec[c] - tem*Aj[i];
                }
              }
              jx = jx - incx;
            }
          }
        }
        else 
        {
          if (incx == 1)
          {
            // Linear solver for unit stride.
            for (j = 0; j < n; j++)
            {
              var Aj = a.Column(j);
              if (!object.Equals(xvec[j], Complex<T>.Zero))
              {
                if (nounit)
                {
                  xvec[j] = xvec[j]/a[j, j];
                }
                tem = xvec[j];
                // Unit-stride lower solve: the rest of column j below the diagonal updates the
                // unsolved tail of x.
                BlasKernels<T>.MultiplyAndAdd(n - j - 1, x.From(j + 1), -tem, Aj.From(j + 1));
              }
            }
          }
          else {
            // Linear solver for unknown stride.
            jx = kx - 1;
            for (j = 0; j < n; j++)
            {
              var Aj = a.Column(j);
              if (!object.Equals(xvec[jx], Complex<T>.Zero))
              {
                if (nounit)
                {
                  xvec[jx] = xvec[jx]/a[j, j];
                }
                tem = xvec[jx];
                c = jx;
                for (int i = j + 1; i < n; i++)
                {
                  c = c + incx;
                  xvec[c] = xvec[c] - tem*Aj[i];
                }
              }
              jx = jx + incx;
            }
          }
        }
      }
      else
      {
        // Form  x := inv( A')*x  or  x := inv( conjg(A') )*x.
        if (uplo == MatrixTriangle.Upper)
        {
          if (incx == 1)
          {
            for (j = 0; j < n; j++)
            {
              var Aj = a.Column(j);
              tem = xvec[j];
              if (noconj)
              {
                // Dot with the first j entries of x, which are already solved when working
                // top-down.
                tem = tem - BlasKernels<T>.Dot(j, Aj, x);
                if (nounit)
                {
                  tem = tem/a[j, j];
                }
              }
              else
              {
                tem = tem - BlasKernels<T>.ConjugateDot(j, Aj, x);
                if (nounit)
                {
                  tem = tem/Complex<T>.Conjugate(a[j, j]);
                }
              }
              xvec[j] = tem;
            }
          }
          else 
          {
            // Unknown stride
            jx = kx - 1;
            for (j = 0; j < n; j++)
            {
              var Aj = a.Column(j);
              // Each column restarts c at the first logical element because the dot product with
              // column j covers rows 0 to j-1.
              c = kx - 1;
              tem = xvec[jx];
              if (noconj)
              {
                for (int i = 0; i < j; i++)
                {
                    tem = tem - Aj[i]*xvec[c];
                    c = c + incx;
                }
                if (nounit)
                {
                  tem = tem/a[j, j];
                }
              }
              else
              {
                for (int i = 0; i < j; i++)
                {
                    tem = tem - Complex<T>.Conjugate(Aj[i])*xvec[c];
                    c = c + incx;
                }
                if (nounit)
                {
                  tem = tem/Complex<T>.Conjugate(a[j, j]);
                }
              }
              xvec[jx] = tem;
              jx = jx + incx;
            }
          }
        }
        else 
        {
          if (incx == 1)
          {
            for (j = n - 1; j >= 0; j--)
            {
              var Aj = a.Column(j);
              tem = xvec[j];
              if (noconj)
              {
                // Rows below j hold already-solved unknowns in this bottom-up pass.
                for (int i = n - 1; i >= j + 1; i--)
                {
                  tem = tem - Aj[i]*xvec[i];
                }
                if (nounit)
                {
                  tem = tem/a[j, j];
                }
              }
              else 
              {
                for (int i = n - 1; i >= j + 1; i--)
                {
                  tem = tem - Complex<T>.Conjugate(Aj[i])*xvec[i];
                }
                if (nounit)
                {
                  tem = tem/Complex<T>.Conjugate(a[j, j]);
                }
              }
              xvec[j] = tem;
            }
          }
          else 
          {
            // The lower-triangular transposed solve walks backwards, so kx is moved to the last
            // element; c restarts from there for each column and steps down by incx.
            kx = kx + (n - 1)*incx;
            jx = kx - 1;
            for (j = n - 1; j >= 0; j--)
            {
              var Aj = a.Column(j);
              c = kx - 1;
              tem = xvec[jx];
              if (noconj)
              {
                for (int i = n - 1; i >= j + 1; i--)
                {
                  tem = tem - Aj[i]*xvec[c];
                  c = c - incx;
                }
                if (nounit)
                {
                  tem = tem/a[j, j];
                }
              }
              else 
              {
                for (int i = n - 1; i >= j + 1; i--)
                {
                  tem = tem - Complex<T>.Conjugate(Aj[i])*xvec[c];
                  c = c - incx;
                }
                if (nounit)
                {
                  tem = tem/Complex<T>.Conjugate(a[j, j]);
                }
              }
              xvec[jx] = tem;
              jx = jx - incx;
            }
          }
        }
      }
		}

    /// <summary>
    /// Copies the specified part of a matrix.
    /// </summary>
    /// <param name="storageTriangle">Indicates which part of the matrix should be copied.</param>
    /// <param name="m">The number of rows.</param>
    /// <param name="n">The number of columns.</param>
    /// <param name="a">Source matrix.</param>
    /// <param name="b">Target matrix.</param>
    public override void Copy(MatrixTriangle storageTriangle, int m, int n, Array2D<Complex<T>> a, Array2D<Complex<T>> b)
		{
      LapackKernels<T>.CopyTriangle(storageTriangle, m, n, a, b);
		}

    /// <summary>
    /// Calculates the norm of the specified matrix.
    /// </summary>
    /// <param name="norm">The matrix norm selector.</param>
    /// <param name="m">The number of rows.</param>
    /// <param name="n">The number of columns.</param>
    /// <param name="a">The matrix.</param>
    /// <returns>
    /// The norm of the specified matrix.
    /// </returns>
    public override T FullMatrixNorm(MatrixNorm norm, int m, int n, Array2D<Complex<T>> a)
    {
      Array1D<T> work = null;
      if (norm == MatrixNorm.InfinityNorm)
      {
        // Only the infinity norm needs a per-row work array of length m; at least one element is
        // allocated so m = 0 still gives a valid array.
        work = new Array1D<T>(Math.Max(m, 1));
      }

      return LapackKernels<T>.FullNorm(norm, m, n, a, work);
    }

    /// <summary>
    /// Calculates the norm of the specified triangular matrix.
    /// </summary>
    /// <param name="norm">The matrix norm selector.</param>
    /// <param name="storageTriangle">Indicates which matrix triangle is provided.</param>
    /// <param name="diag">Indicates whether the matrix has a unit or non-unit diagonal.</param>
    /// <param name="m">The number of rows.</param>
    /// <param name="n">The number of columns.</param>
    /// <param name="a">The matrix.</param>
    /// <returns>
    /// The norm of the specified matrix.
    /// </returns>
    public override T TriangularMatrixNorm(MatrixNorm norm, MatrixTriangle storageTriangle, MatrixDiagonal diag, int m, int n, Array2D<Complex<T>> a)
    {
      Array1D<T> work = null;
      if (norm == MatrixNorm.InfinityNorm)
      {
        work = new Array1D<T>(Math.Max(m, 1));
      }

      return LapackKernels<T>.TriangularNorm(norm, storageTriangle, diag, m, n, a, work);
    }

    /// <summary>
    /// Calculates the norm of the specified symmetric matrix.
    /// </summary>
    /// <param name="norm">The matrix norm selector.</param>
    /// <param name="storageTriangle">Indicates which matrix triangle is provided.</param>
    /// <param name="n">The number of columns and rows.</param>
    /// <param name="a">The matrix.</param>
    /// <returns>
    /// The norm of the specified matrix.
    /// </returns>
    public override T SymmetricMatrixNorm(MatrixNorm norm, MatrixTriangle storageTriangle, int n, Array2D<Complex<T>> a)
    {
      Array1D<T> work = null;
      if (norm == MatrixNorm.InfinityNorm)
      {
        work = new Array1D<T>(Math.Max(n, 1));
      }

      return LapackKernels<T>.SymmetricNorm(norm, storageTriangle, n, a, work);
    }

    /// <summary>
    /// Calculates the norm of the specified Hermitian matrix.
    /// </summary>
    /// <param name="norm">The matrix norm selector.</param>
    /// <param name="storageTriangle">Indicates which matrix triangle is provided.</param>
    /// <param name="n">The number of columns and rows.</param>
    /// <param name="a">The matrix.</param>
    /// <returns>
    /// The norm of the specified matrix.
    /// </returns>
    public override T HermitianMatrixNorm(MatrixNorm norm, MatrixTriangle storageTriangle, int n, Array2D<Complex<T>> a)
    {
      Array1D<T> work = null;
      // For a Hermitian matrix the one-norm and infinity norm are equal, and both need the per-row
      // work array.
      if (norm == MatrixNorm.InfinityNorm || norm == MatrixNorm.OneNorm)
      {
        work = new Array1D<T>(Math.Max(n, 1));
      }

      return LapackKernels<T>.HermitianNorm(norm, storageTriangle, n, a, work);
    }

    #region ILinearAlgebraOperations<Complex<T>> Members

    Complex<T> ILinearAlgebraOperations<Complex<T>>.FullMatrixNorm(MatrixNorm value, int m, int n, Array2D<Complex<T>> a)
    {
      // The real-valued norm is returned as a complex number with the norm as its real part, to
      // satisfy the complex interface.
      return (Complex<T>)FullMatrixNorm(value, m, n, a);
    }

    Complex<T> ILinearAlgebraOperations<Complex<T>>.TriangularMatrixNorm(MatrixNorm value, MatrixTriangle storageTriangle, MatrixDiagonal diag, int m, int n, Array2D<Complex<T>> a)
    {
      return (Complex<T>)TriangularMatrixNorm(value, storageTriangle, diag, m, n, a);
    }

    Complex<T> ILinearAlgebraOperations<Complex<T>>.SymmetricMatrixNorm(MatrixNorm value, MatrixTriangle storageTriangle, int n, Array2D<Complex<T>> a)
    {
      return (Complex<T>)SymmetricMatrixNorm(value, storageTriangle, n, a);
    }

    Complex<T> ILinearAlgebraOperations<Complex<T>>.HermitianMatrixNorm(MatrixNorm value, MatrixTriangle storageTriangle, int n, Array2D<Complex<T>> a)
    {
      return (Complex<T>)HermitianMatrixNorm(value, storageTriangle, n, a);
    }

    #endregion
    #region IImplementation Members

    public override string Name
    {
      // The name includes the element type, so each instantiation reports a different name.
      get { return "Generic implementation for " + typeof(T).ToString(); }
    }

    public override ProcessorArchitecture Platform
    {
      get { return ProcessorArchitecture.MSIL; }
    }

    #endregion
    /// <summary>
    /// Returns the 1-norm (manhattan norm, sum of absolute values) of the n first elements of x.
    /// </summary>
    /// <param name="n">The number of elements.</param>
    /// <param name="dx">The vector.</param>
    /// <returns>The sum of the absolute values of the elements.</returns>
    public override T OneNorm(int n, ArraySlice<T> dx)
    {
      T dasum = default(T);
			T dtemp = default(T);
			int i = 0;
			int m = 0;
			int mp1 = 0;
      int nincx = 0;

      var dxvec = dx.AsArray1D();
      int incdx = dx.Stride;

      /* Function Body */
      dasum = Operations<T>.Zero;
      dtemp = Operations<T>.Zero;
      // A zero or negative stride gives 0, as does n <= 0.
      if (n <= 0 || incdx <= 0)
      {
        return dasum;
      }
      if (incdx == 1)
      {
        /* code for increment equal to 1 */
        m = n % 6;
        if (m != 0)
        {
          for (i = 0; i < m; i++)
          {
            dtemp = Operations<T>.Add.Invoke(dtemp, Operations<T>.Abs(dxvec[i]));
          }
          if (n < 6)
          {
            dasum = dtemp;
            return dasum;
          }
        }
        mp1 = m + 1;
        for (i = mp1 - 1; i < n; i += 6)
        {
          dtemp = Operations<T>.Add.Invoke(Operations<T>.Add.Invoke(Operations<T>.Add.Invoke(Operations<T>.Add.Invoke(Operations<T>.Add.Invoke(Operations<T>.Add.Invoke(dtemp, Operations<T>.Abs(dxvec[i])), Operations<T>.Abs(dxvec[i + 1])), Operations<T>.Abs(dxvec[i + 2])), Operations<T>.Abs(dxvec[i + 3])), Operations<T>.Abs(dxvec[i + 4])), Operations<T>.Abs(dxvec[i + 5]));
        }
      }
      else
      {
        /* code for increment not equal to 1 */
        nincx = n*incdx;
        for (i = 0; incdx > 0 ? i <= nincx - 1 : i >= nincx - 1; i += incdx)
        {
          dtemp = Operations<T>.Add.Invoke(dtemp, Operations<T>.Abs(dxvec[i]));
        }
      }
      dasum = dtemp;
      return dasum;
    }
    /// <summary>
    /// constant times a vector plus a vector: dy[i] = da*dx[i]+dy[i].
    /// </summary>
    /// <param name="n">The number of elements.</param>
    /// <param name="da">The scale factor.</param>
    /// <param name="dx">The vector that is scaled.</param>
    /// <param name="dy">The vector that is added to and overwritten.</param>
    public override void MultiplyAndAddInPlace(int n, T da, ArraySlice<T> dx, ArraySlice<T> dy)
    {
			int i = 0;
			int ix = 0;
			int iy = 0;
			int m = 0;
			int mp1 = 0;

      var dxvec = dx.AsArray1D();
      int incdx = dx.Stride;
      var dyvec = dy.AsArray1D();
      int incdy = dy.Stride;

      if (n <= 0)
      {
        return;
      }
      // Adding zero times dx would leave dy unchanged, so dy is not touched at all.
      if (Operations<T>.EqualTo.Invoke(da, Operations<T>.Zero))
      {
        return;
      }

      if (incdx == 1 && incdy == 1)
      {
        // The n % 4 leftovers go through the kernel first; the unrolled loop then starts at index
        // m, e.g. n = 10 does 2 then blocks at 2 and 6.
        m = n % 4;
        if (m != 0)
        {
          BlasKernels<T>.MultiplyAndAdd(m, dy, da, dx);
        }
        if (n < 4)
        {
          return;
        }
        mp1 = m + 1;
        for (i = mp1 - 1; i < n; i += 4)
        {
          dyvec[i] = Operations<T>.Add.Invoke(dyvec[i], Operations<T>.Multiply.Invoke(da, dxvec[i]));
          dyvec[i + 1] = Operations<T>.Add.Invoke(dyvec[i + 1], Operations<T>.Multiply.Invoke(da, dxvec[i + 1]));
          dyvec[i + 2] = Operations<T>.Add.Invoke(dyvec[i + 2], Operations<T>.Multiply.Invoke(da, dxvec[i + 2]));
          dyvec[i + 3] = Operations<T>.Add.Invoke(dyvec[i + 3], Operations<T>.Multiply.Invoke(da, dxvec[i + 3]));
        }
        return;
      }
      else
      {
        /* code for unequal increments or equal increments not equal to
             1 */
        ix = 0;
        iy = 0;
        if (incdx < 0)
        {
          // A negative stride starts at the far end: for n = 3, stride -2, ix = 4, then 2, then 0,
          // so logical element 0 pairs with the highest position.
          ix = (-n + 1)*incdx;
        }
        if (incdy < 0)
        {
          iy = (-n + 1)*incdy;
        }
        for (i = 0; i < n; i++)
        {
          dyvec[iy] = Operations<T>.Add.Invoke(dyvec[iy], Operations<T>.Multiply.Invoke(da, dxvec[ix]));
          ix = ix + incdx;
          iy = iy + incdy;
        }
      }
    }

    /// <summary>
    /// Returns the sum of the absolute values of the real and imaginary parts of a complex number.
    /// </summary>
    /// <param name="z">The complex number.</param>
    /// <returns>|Re(z)| + |Im(z)|.</returns>
    public T Dcabs1(Complex<T> z)
    {
      // This is the cheaper magnitude |Re| + |Im|, not the modulus; e.g. 3 + 4i gives 7.
      return Operations<T>.Add.Invoke(Operations<T>.Abs(z.Re), Operations<T>.Abs(z.Im));
    }

    /// <summary>
    /// copies x into y.
    /// </summary>
    /// <param name="n">the number of elements in `x`</param>
    /// <param name="dx">the vector to be copied</param>
    /// <param name="dy">copy target</param>
    public override void Copy(int n, ArraySlice<T> dx, ArraySlice<T> dy)
    {
      int i = 0;
      int ix = 0;
      int iy = 0;
      int m = 0;
      int mp1 = 0;
      var dxvec = dx.AsArray1D();
      int incdx = dx.Stride;
      var dyvec = dy.AsArray1D();
      int incdy = dy.Stride;
      
      if (n <= 0)
      {
        return;
      }
      if (incdx == 1 && incdy == 1)
      {
        // Copies the n % 7 leftovers first so the main loop works in blocks of seven; e.g. n = 9
        // copies 2 then indices 2 to 8.
        m = n % 7;
        if (m != 0)
        {
          BlasKernels<T>.Copy(m, dx, dy);
          if (n < 7)
          {
            return;
          }
        }
        mp1 = m + 1;
        for (i = mp1 - 1; i < n; i += 7)
        {
          dyvec[i] = dxvec[i];
          dyvec[i + 1] = dxvec[i + 1];
          dyvec[i + 2] = dxvec[i + 2];
          dyvec[i + 3] = dxvec[i + 3];
          dyvec[i + 4] = dxvec[i + 4];
          dyvec[i + 5] = dxvec[i + 5];
          dyvec[i + 6] = dxvec[i + 6];
        }
        return;
      }
      else 
      {
        /* code for unequal increments or equal increments not equal to
             1 */

        ix = 0;
        iy = 0;
        if (incdx < 0)
        {
          // Same far-end start for negative strides as in the other strided loops, so the copy
          // keeps the logical order.
          ix = (-n + 1)*incdx;
        }
        if (incdy < 0)
        {
          iy = (-n + 1)*incdy;
        }
        for (i = 0; i < n; i++)
        {
          dyvec[iy] = dxvec[ix];
          ix = ix + incdx;
          iy = iy + incdy;
        }
      }
    }

    /// <summary>
    /// forms the dot product of two vectors.
    /// </summary>
    /// <param name="n">The number of elements.</param>
    /// <param name="dx">The first vector.</param>
    /// <param name="dy">The second vector.</param>
    /// <returns>The dot product of the two vectors.</returns>
    public override T DotProduct(int n, ArraySlice<T> dx, ArraySlice<T> dy)
    {
      T dtemp = Operations<T>.Zero;
      int i = 0;
      int m = 0;
      int mp1 = 0;
      int ix = 0;
      int iy = 0;

      var dxvec = dx.AsArray1D();
      int incdx = dx.Stride;
      var dyvec = dy.AsArray1D();
      int incdy = dy.Stride;

      // Returns the dot product of dx and dy.
      // (DDOT algorithm from the BLAS library)

      dtemp = Operations<T>.Zero;

      // Exit if N <= 0.
      if (n <= 0)
      {
        return dtemp;
      }

      // Code for both increments equal to 1 (highly optimized)
      if (incdx == 1 && incdy == 1)
      {
        // The n % 5 leftovers are summed through the kernel first; the rest go in blocks of five
        // from index m, e.g. n = 12 gives 2 then blocks at 2 and 7.
        m = n % 5;
        if (m != 0)
        {
          dtemp = Operations<T>.Add.Invoke(dtemp, BlasKernels<T>.Dot(m, dx, dy));
          if (n < 5)
          {
            return dtemp;
          }
        }
        mp1 = m + 1;

        // Clean-up loop
        //Do all the work necessary to complete the blocks of five elements. 
        for (i = mp1 - 1; i < n; i += 5)
        {
          // x[ i ] * y[ i ];
          dtemp = Operations<T>.Add.Invoke(dtemp, Operations<T>.Multiply.Invoke(dxvec[i], dyvec[i]));
          // x[ i + 1 ] * y[ i + 1 ];
          dtemp = Operations<T>.Add.Invoke(dtemp, Operations<T>.Multiply.Invoke(dxvec[i + 1], dyvec[i + 1]));
          // x[ i + 2 ] * y[ i + 2 ];
          dtemp = Operations<T>.Add.Invoke(dtemp, Operations<T>.Multiply.Invoke(dxvec[i + 2], dyvec[i + 2]));
          // x[ i + 3 ] * y[ i + 3 ];
          dtemp = Operations<T>.Add.Invoke(dtemp, Operations<T>.Multiply.Invoke(dxvec[i + 3], dyvec[i + 3]));
          // x[ i + 4 ] * y[ i + 4 ];
          dtemp = Operations<T>.Add.Invoke(dtemp, Operations<T>.Multiply.Invoke(dxvec[i + 4], dyvec[i + 4])); 
        }
      }
      else
      {
        // code for unequal increments or equal increments not equal to 1 (not highly optimized)
        ix=0;
        iy=0;
        if (incdx < 0)
        {
          // A negative stride starts at the far end so both vectors are paired in logical order;
          // e.g. n = 4, stride -1 gives ix = 3.
          ix = (-n + 1)*incdx;
        }
        if (incdy < 0)
        {
          iy = (-n + 1)*incdy;
        }
        for (i = 0; i < n; i++)
        {
          dtemp = Operations<T>.Add.Invoke(dtemp, Operations<T>.Multiply.Invoke(dxvec[ix], dyvec[iy]));
          ix = ix + incdx;
          iy = iy + incdy;
        }
      }
      return dtemp;
    }
  }
}
