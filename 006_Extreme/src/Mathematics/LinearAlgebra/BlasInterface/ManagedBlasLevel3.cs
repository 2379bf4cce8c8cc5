/*
 * Performs the BLAS level 3 double-precision routines as plain managed loops over column-major
 * arrays: general and symmetric matrix products, triangular products and solves, and symmetric
 * rank-k and rank-2k updates. Every routine finds element (i, j) at offset + j * ld + i, so
 * callers pass a flat array, the index of its first element and the column stride, and results are
 * written in place into c or b. Each public method checks its arrays for null and returns early
 * when the sizes or scale factors leave nothing to do. When alpha == 0 it only scales or clears
 * the output. Otherwise it runs one loop nest per combination of side, triangle, transpose and
 * diagonal options. Dmscal does whole-block scaling, Dtrsm hands its work to DtrsmLeft or
 * DtrsmRight, and the rank updates call the level 1 Dscal held by the instance.
 */
namespace Extreme.Mathematics.LinearAlgebra.BlasInterface
{
  /// <summary>
  /// Provides managed math operations of the BLAS level 3.
  /// </summary>
  public sealed class ManagedBlasLevel3 : BlasLevel3
  {
    /// <summary>
    /// Level 1 routines given at construction; Dsyrk and Dsyr2k call its Dscal to scale one
    /// triangle segment of a column of C by beta before the product terms are added.
    /// </summary>
    internal BlasLevel1 level1;
    internal BlasLevel2 level2;

    /// <summary>
    /// Internal, so only code in the same assembly creates instances, with both lower-level routine
    /// sets chosen up front; the references are stored as given, with no null check.
    /// </summary>
    internal ManagedBlasLevel3(BlasLevel1 level1, BlasLevel2 level2)
    {
      this.level1 = level1;
      this.level2 = level2;
    }

    /// <summary>
    /// Scales the m-by-n column-major block starting at aOffset in place, stepping lda between
    /// columns so that a sub-block of a larger matrix can be scaled. For alpha == 0 it writes zeros
    /// instead of multiplying, so NaN or infinite entries already in the block do not survive,
    /// since 0 * NaN is NaN in IEEE arithmetic. For alpha == 1 it touches nothing. Dgemm also calls
    /// it on a single column by passing n = 1.
    /// </summary>
    private static void Dmscal(int m, int n, double alpha, double[] a, int aOffset, int lda)
    {
      int i, j;

      if (alpha == 0.0)
      {
        for (j = 0; j < n; j++)
        {
          for (i = 0; i < m; i++)
          {
            // Example: aOffset = 3 and lda = 5 put element (2, 1) at 3 + 1 * 5 + 2 = 10; entries
            // between row m and the next column start are skipped.
            a[aOffset + j * lda + i] = 0;
          }
        }
      }
      else if (alpha != 1.0)
      {
        for (j = 0; j < n; j++)
        {
          for (i = 0; i < m; i++)
          {
            a[aOffset + j * lda + i] *= alpha;
          }
        }
      }
    }

    /// <summary>
    /// Performs matrix-matrix multiplication according to
    /// C = alpha * op(A) * op(B) + beta * C
    /// </summary>
    /// <param name="transA">Matrix operation to apply on A.</param>
    /// <param name="transB">Matrix operation to apply on B.</param>
    /// <param name="m">The number of rows of matrix op(A) and C.</param>
    /// <param name="n">The number of columns of matrix op(B) and C.</param>
    /// <param name="k">The number of columns of matrix op(A) and number of
    /// rows op(B).</param>
    /// <param name="alpha">Scale factor of the matrix-matrix product.</param>
    /// <param name="a">A rectangular matrix stored columnwise.</param>
    /// <param name="aOffset">Offset of the first element in a.</param>
    /// <param name="lda">The number of elements between successive columns of a.</param>
    /// <param name="b">A rectangular matrix stored columnwise.</param>
    /// <param name="bOffset">Offset of the first element in b.</param>
    /// <param name="ldb">the number of elements between successive columns of b.</param>
    /// <param name="beta">Scale factor of the input matrix C.</param>
    /// <param name="c">A matrix stored columnwise.
    /// This matrix is overwritten by the matrix-matrix product.</param>
    /// <param name="cOffset">Offset of the first element in c.</param>
    /// <param name="ldc">the number of elements between successive columns in c.</param>
    public override void Dgemm(TransposeOperation transA, TransposeOperation transB, int m, int n, int k, double alpha, double[] a, int aOffset, int lda, double[] b, int bOffset, int ldb, double beta, double[] c, int cOffset, int ldc)
    {
      // Only the arrays are checked here; dimensions, offsets and strides are used unchecked, and
      // an index outside an array fails at the access itself.
      if (a == null) ThrowException.ArgumentNull("a");
      if (b == null) ThrowException.ArgumentNull("b");
      if (c == null) ThrowException.ArgumentNull("c");

      // Nothing to do when C is empty, or when the product adds nothing (alpha == 0 or k == 0) and
      // beta == 1 leaves C unchanged. With k == 0 and any other beta, the loops below still run
      // and reduce to C = beta * C, because every sum stays 0.
      if ((m == 0) || (n == 0) || ((alpha == 0 || k == 0) && (beta == 1.0)))
      {
        return;
      }

      // With alpha == 0 only C = beta * C remains, and Dmscal clears C outright when beta is also
      // 0.
      if (alpha == 0.0)
      {
        Dmscal(m, n, beta, c, cOffset, ldc);
        return;
      }

      int i, j, l;
      double temp;

      // Conjugate is handled like None for both operands because the data are real; any other
      // value of transB takes the transposed branch, and transA is split the same way inside each
      // branch.
      if (transB == TransposeOperation.None || transB == TransposeOperation.Conjugate)
      {
        if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
        {
          // C = alpha * A * B + beta * C: each C(i, j) is the dot product of row i of A, read with
          // stride lda, and column j of B, read contiguously.
          for (j = 0; j < n; j++)
          {
            for (i = 0; i < m; i++)
            {
              temp = 0;
              for (l = 0; l < k; l++)
              {
                temp += a[aOffset + l * lda + i] * b[bOffset + j * ldb + l];
              }
              // For beta == 0 the old C entry is overwritten rather than multiplied, so a NaN
              // already in C does not leak into the result.
              if (beta == 0.0)
              {
                c[cOffset + j * ldc + i] = 0;
              }
              else
              {
                c[cOffset + j * ldc + i] *= beta;
              }
              c[cOffset + j * ldc + i] += alpha * temp;
            }
          }
        }
        else
        {
          // op(A) = A^T: a[aOffset + i * lda + l] is A(l, i), so the dot product runs down column
          // i of A, which is contiguous in memory.
          for (j = 0; j < n; j++)
          {
            for (i = 0; i < m; i++)
            {
              temp = 0;
              for (l = 0; l < k; l++)
              {
                temp += a[aOffset + i * lda + l] * b[bOffset + j * ldb + l];
              }
              if (beta == 0.0)
              {
                c[cOffset + j * ldc + i] = 0;
              }
              else
              {
                c[cOffset + j * ldc + i] *= beta;
              }
              c[cOffset + j * ldc + i] += alpha * temp;
            }
          }
        }
      }
      else // Transposed B
      {
        // op(B) = B^T: b[bOffset + j + l * ldb] is B(j, l), so row j of B is read with stride ldb.
        if (transA == TransposeOperation.None || transA == TransposeOperation.Conjugate)
        {
          // Column-oriented form: column j of C is first scaled by beta through Dmscal with n = 1,
          // then alpha * B(j, l) times column l of A is added for each l, so all inner accesses to
          // A and C are contiguous. The scaling must come first because the additions build on the
          // scaled column.
          for (j = 0; j < n; j++)
          {
            Dmscal(m, 1, beta, c, cOffset + j * ldc, ldc);
            for (l = 0; l < k; l++)
            {
              // alpha is folded into B(j, l) once per l, so the inner loop needs one multiply-add
              // per element of C.
              temp = alpha * b[bOffset + j + l * ldb];
              for (i = 0; i < m; i++)
              {
                c[cOffset + j * ldc + i] += a[aOffset + l * lda + i] * temp;
              }
            }
          }
        }
        else
        {
          // Both operands transposed: C(i, j) = beta * C(i, j) + alpha * sum over l of A(l, i) *
          // B(j, l), with column i of A contiguous and row j of B strided.
          for (j = 0; j < n; j++)
          {
            for (i = 0; i < m; i++)
            {
              temp = 0;
              for (l = 0; l < k; l++)
              {
                temp += a[aOffset + i * lda + l] * b[bOffset + j + l * ldb];
              }
              if (beta == 0)
              {
                c[cOffset + j * ldc + i] = 0;
              }
              else
              {
                c[cOffset + j * ldc + i] *= beta;
              }
              c[cOffset + j * ldc + i] += alpha * temp;
            }
          }
        }
      }
    }

    /// <summary>
    /// Performs matrix-matrix multiplication of a symmetric matrix according to
    /// C = alpha * A * B + beta * C     (side = Left) or
    /// C = alpha * B * A + beta * C     (side = Right)
    /// </summary>
    public override void Dsymm(MatrixOperationSide side, MatrixTriangleMode triangleMode, int m, int n, double alpha, double[] a, int aOffset, int lda, double[] b, int bOffset, int ldb, double beta, double[] c, int cOffset, int ldc)
    {
      if (a == null) ThrowException.ArgumentNull("a");
      if (b == null) ThrowException.ArgumentNull("b");
      if (c == null) ThrowException.ArgumentNull("c");

      // Early exit.
      if ((m == 0) || (n == 0) || ((alpha == 0.0) && (beta == 1.0)))
      {
        // Unlike Dgemm there is no k test, since A is square: m-by-m on the left, n-by-n on the
        // right.
        return;
      }

      // Handle special case
      if (alpha == 0.0)
      {
        // alpha == 0 leaves only C = beta * C, and A and B are not read.
        Dmscal(m, n, beta, c, cOffset, ldc);
        return;
      }

      double temp1, temp2;
      int i, j, l;
      // Left side: only the triangle of the m-by-m A named by triangleMode is read; the other half
      // comes from symmetry, with A(l, i) standing in for A(i, l).
      if (side == MatrixOperationSide.Left)
      {
        if (triangleMode == MatrixTriangleMode.UpperTriangle)
        {
          // For column j and row i, temp1 = alpha * B(i, j) spreads row i of B into rows l < i of
          // C through A(l, i). temp2 gathers the dot product of A(l, i) with B(l, j) for l < i,
          // which is row i's share of the mirrored upper triangle.
          for (j = 0; j < n; j++)
          {
            for (i = 0; i < m; i++)
            {
              temp1 = alpha * b[bOffset + j * ldb + i];
              temp2 = 0;
              for (l = 0; l < i; l++)
              {
                c[cOffset + j * ldc + l] += temp1 * a[aOffset + i * lda + l];
                temp2 += b[bOffset + j * ldb + l] * a[aOffset + i * lda + l];
              }
              // C(i, j) is scaled by beta only at its own step i. In this ascending loop, other
              // steps add to it only later, when i' > i and l == i, so the scaling always comes
              // before those additions. Example with m = 3: C(0, j) is scaled at i = 0, then gains
              // terms at i = 1 and i = 2.
              if (beta == 0)
              {
                c[cOffset + j * ldc + i] = 0;
              }
              else if (beta != 1.0)
              {
                c[cOffset + j * ldc + i] *= beta;
              }
              // Adds the diagonal term alpha * A(i, i) * B(i, j) and the mirrored part alpha *
              // temp2; the lower half of A is never read.
              c[cOffset + j * ldc + i] += temp1 * a[aOffset + i * lda + i] + alpha * temp2;
            }
          }
        }
        else
        {
          // Lower triangle: the same scheme with i descending and l > i, so each C(l, j) has
          // already been scaled at its own step l before step i adds to it.
          for (j = 0; j < n; j++)
          {
            for (i = m - 1; i >= 0; i--)
            {
              temp1 = alpha * b[bOffset + j * ldb + i];
              temp2 = 0;
              for (l = i + 1; l < m; l++)
              {
                c[cOffset + j * ldc + l] += temp1 * a[aOffset + i * lda + l];
                temp2 += b[bOffset + j * ldb + l] * a[aOffset + i * lda + l];
              }
              if (beta == 0)
              {
                c[cOffset + j * ldc + i] = 0;
              }
              else if (beta != 1.0)
              {
                c[cOffset + j * ldc + i] *= beta;
              }
              c[cOffset + j * ldc + i] += temp1 * a[aOffset + i * lda + i] + alpha * temp2;
            }
          }
        }
      }
      else // side == Right
      {
        // Right side, C = alpha * B * A + beta * C with an n-by-n A: column j of C is scaled by
        // beta and takes alpha * A(j, j) times column j of B, then alpha * A(l, j) times column l
        // of B for every other l.
        if (triangleMode == MatrixTriangleMode.UpperTriangle)
        {
          for (j = 0; j < n; j++)
          {
            // temp1 first holds alpha * A(j, j) for the diagonal term and is reused below for the
            // off-diagonal factors.
            temp1 = alpha * a[aOffset + j + j * lda];
            for (i = 0; i < m; i++)
            {
              if (beta == 0)
              {
                c[cOffset + j * ldc + i] = 0;
              }
              else if (beta != 1)
              {
                c[cOffset + j * ldc + i] *= beta;
              }
              c[cOffset + j * ldc + i] += temp1 * b[bOffset + j * ldb + i];
            }
            // For l < j, a[aOffset + j * lda + l] is A(l, j), taken directly from the stored upper
            // triangle.
            for (l = 0; l < j; l++)
            {
              temp1 = alpha * a[aOffset + j * lda + l];
              for (i = 0; i < m; i++)
              {
                c[cOffset + j * ldc + i] += temp1 * b[bOffset + l * ldb + i];
              }
            }
            // For l > j, A(l, j) lies in the unstored lower half, so its mirror A(j, l) at
            // a[aOffset + j + l * lda] is used instead.
            for (l = j + 1; l < n; l++)
            {
              temp1 = alpha * a[aOffset + j + l * lda];
              for (i = 0; i < m; i++)
              {
                c[cOffset + j * ldc + i] += temp1 * b[bOffset + l * ldb + i];
              }
            }
          }
        }
        else
        {
          // Lower triangle stored: for l < j, A(j, l) at a[aOffset + j + l * lda] replaces A(l,
          // j), and for l > j, A(l, j) at a[aOffset + l + j * lda] is read directly.
          for (j = 0; j < n; j++)
          {
            temp1 = alpha * a[aOffset + j + j * lda];
            for (i = 0; i < m; i++)
            {
              if (beta == 0)
              {
                c[cOffset + j * ldc + i] = 0;
              }
              else if (beta != 1.0)
              {
                c[cOffset + j * ldc + i] *= beta;
              }
              c[cOffset + j * ldc + i] += temp1 * b[bOffset + j * ldb + i];
            }
            for (l = 0; l < j; l++)
            {
              temp1 = alpha * a[aOffset + j + l * lda];
              for (i = 0; i < m; i++)
              {
                c[cOffset + j * ldc + i] += temp1 * b[bOffset + l * ldb + i];
              }
            }
            for (l = j + 1; l < n; l++)
            {
              temp1 = alpha * a[aOffset + l + j * lda];
              for (i = 0; i < m; i++)
              {
                c[cOffset + j * ldc + i] += temp1 * b[bOffset + l * ldb + i];
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Performs matrix-matrix multiplication for a triangular matrix according to
    /// B = alpha * op(A) * B     (side = Left) or
    /// B = alpha B * op(A)       (side = Right)
    /// </summary>
    public override void Dtrmm(MatrixOperationSide side, MatrixTriangleMode triangleMode, TransposeOperation transA, MatrixDiagonalMode diag, int m, int n, double alpha, double[] a, int aOffset, int lda, double[] b, int bOffset, int ldb)
    {
      if (a == null) ThrowException.ArgumentNull("a");
      if (b == null) ThrowException.ArgumentNull("b");

      // Early exit.
      if ((m == 0) || (n == 0))
      {
        // B is both the input and the output of this in-place product, and there is no beta, so an
        // empty B is the only early exit.
        return;
      }

      // The data is real, so Conjugate is handled like None.
      if (transA == TransposeOperation.Conjugate) transA = TransposeOperation.None;

      // A zero alpha makes the result zero whatever A holds; Dmscal with alpha == 0 writes zeros
      // into the m-by-n block of B.
      if (alpha == 0.0)
      {
        Dmscal(m, n, alpha, b, bOffset, ldb);
        return;
      }

      // Left side with an m-by-m A, one column of B at a time. In each loop nest the row order
      // lets B be overwritten in place: every row is read as input before it is changed.
      if (side == MatrixOperationSide.Left)
      {
        if (triangleMode == MatrixTriangleMode.UpperTriangle)
        {
          // B = alpha * A * B with A upper: the new B(l, j) = alpha * sum over i >= l of A(l, i) *
          // B(i, j).
          if (transA == TransposeOperation.None)
          {
            if (diag == MatrixDiagonalMode.NonUnit)
            {
              // Rows ascend so that B(i, j) still holds its input value at step i, because earlier
              // steps changed only rows above it. aj walks column i of A as i * lda, with aOffset
              // added at each access, and that column's part above the diagonal carries temp into
              // rows l < i.
              for (int j = 0; j < n; j++)
              {
                int aj = 0;
                int bj = bOffset + j * ldb;
                int bij = bj;
                for (int i = 0; i < m; i++)
                {
                  double temp = alpha * b[bij];
                  int ia = aj;
                  int k = bj;
                  for (int l = 0; l < i; l++)
                  {
                    b[k] += temp * a[aOffset + ia];
                    ia++;
                    k++;
                  }
                  // After the inner loop ia equals i * lda + i, so this reads the diagonal A(i,
                  // i). Example: i = 2, lda = 4 gives 10.
                  temp *= a[aOffset + ia];
                  b[bij] = temp;
                  aj += lda;
                  bij++;
                }
              }
            }
            else // Unit diagonal
            {
              // Unit diagonal: the same as the branch above, except that A(i, i) is taken as 1 and
              // never read.
              for (int j = 0; j < n; j++)
              {
                int aj = 0;
                int bj = bOffset + j * ldb;
                int bij = bj;
                for (int i = 0; i < m; i++)
                {
                  double temp = alpha * b[bij];
                  int ia = aj;
                  int k = bj;
                  for (int l = 0; l < i; l++)
                  {
                    b[k] += temp * a[aOffset + ia];
                    ia++;
                    k++;
                  }
                  b[bij] = temp;
                  aj += lda;
                  bij++;
                }
              }
            }
          }
          else // Transposed A
          {
            // B = alpha * A^T * B with A upper: the new B(i, j) = alpha * (A(i, i) * B(i, j) + sum
            // over l < i of A(l, i) * B(l, j)). Rows descend, so rows l < i still hold input
            // values when they are summed.
            if (diag == MatrixDiagonalMode.NonUnit)
            {
              for (int j = 0; j < n; j++)
              {
                int bj = bOffset + j * ldb;
                for (int i = m - 1; i >= 0; i--)
                {
                  int ia = i * lda;
                  int bij = i + bj;
                  double temp = b[bij];
                  temp *= a[i + ia + aOffset];
                  int k = bj;
                  for (int l = 0; l < i; l++)
                  {
                    temp += a[aOffset + ia] * b[k];
                    ia++;
                    k++;
                  }
                  // alpha is applied once to the finished sum rather than to each term.
                  b[bij] = alpha * temp;
                }
              }
            }
            else // Unit diagonal
            {
              for (int j = 0; j < n; j++)
              {
                int bj = bOffset + j * ldb;
                for (int i = m - 1; i >= 0; i--)
                {
                  int ia = i * lda;
                  int bij = i + bj;
                  double temp = b[bij];
                  int k = bj;
                  for (int l = 0; l < i; l++)
                  {
                    temp += a[aOffset + ia] * b[k];
                    ia++;
                    k++;
                  }
                  b[bij] = alpha * temp;
                }
              }
            }
          }
        }
        else // Lower triangle
        {
          // B = alpha * A * B with A lower: the new B(k, j) draws on rows i <= k. Rows descend:
          // row i's input, scaled by alpha, is written back times A(i, i), then added into rows k
          // > i through column i of A. Those rows were already set by earlier steps and are not
          // read as input again.
          if (transA == TransposeOperation.None)
          {
            if (diag == MatrixDiagonalMode.NonUnit)
            {
              for (int j = 0; j < n; j++)
              {
                for (int i = m - 1; i >= 0; i--)
                {
                  int ia = i * lda;
                  int ajj = j * ldb;
                  int bij = i + ajj + bOffset;
                  // temp keeps the alpha-scaled input so the additions below use B(i, j) before
                  // the diagonal factor is applied to it.
                  double temp = alpha * b[bij];
                  b[bij] = temp;
                  b[bij] *= a[i + ia + aOffset];
                  int k = i + 1;
                  int ka = i + 1 + ia;
                  int kb = i + 1 + ajj + bOffset;
                  for (; k < m; k++)
                  {
                    b[kb] += temp * a[aOffset + ka];
                    ka++;
                    kb++;
                  }
                }
              }
            }
            else // Unit diagonal
            {
              for (int j = 0; j < n; j++)
              {
                for (int i = m - 1; i >= 0; i--)
                {
                  int ia = i * lda;
                  int ajj = j * ldb;
                  int bij = i + ajj + bOffset;
                  double temp = alpha * b[bij];
                  b[bij] = temp;
                  int k = i + 1;
                  int ka = i + 1 + ia;
                  int kb = i + 1 + ajj + bOffset;
                  for (; k < m; k++)
                  {
                    b[kb] += temp * a[aOffset + ka];
                    ka++;
                    kb++;
                  }
                }
              }
            }
          }
          else // Transposed A
          {
            // B = alpha * A^T * B with A lower: the new B(i, j) = alpha * (A(i, i) * B(i, j) + sum
            // over k > i of A(k, i) * B(k, j)). Rows ascend, so rows k > i still hold input values
            // when they are summed.
            if (diag == MatrixDiagonalMode.NonUnit)
            {
              for (int j = 0; j < n; j++)
              {
                int aj = 0;
                int bj = bOffset + j * ldb;
                int bij = bj;
                for (int i = 0; i < m; i++)
                {
                  double temp = b[bij];
                  // aj tracks i * lda, so this reads A(i, i), and ia then starts just below it at
                  // A(i + 1, i).
                  temp *= a[i + aj + aOffset];
                  int k = i + 1;
                  int ia = i + 1 + aj;
                  int kb = i + 1 + bj;
                  for (; k < m; k++)
                  {
                    temp += a[aOffset + ia] * b[kb];
                    ia++;
                    kb++;
                  }
                  b[bij] = alpha * temp;
                  aj += lda;
                  bij++;
                }
              }
            }
            else // Unit diagonal
            {
              for (int j = 0; j < n; j++)
              {
                int aj = 0;
                int bj = bOffset + j * ldb;
                int bij = bj;
                for (int i = 0; i < m; i++)
                {
                  double temp = b[bij];
                  int k = i + 1;
                  int ia = i + 1 + aj;
                  int kb = i + 1 + bj;
                  for (; k < m; k++)
                  {
                    temp += a[aOffset + ia] * b[kb];
                    ia++;
                    kb++;
                  }
                  b[bij] = alpha * temp;
                  aj += lda;
                  bij++;
                }
              }
            }
          }
        }
      }
      else // side == MatrixOperationSide.Right
      {
        // Right side with an n-by-n A: whole columns of B are combined, and the column order makes
        // sure each column read as input is still unmodified.
        if (triangleMode == MatrixTriangleMode.UpperTriangle)
        {
          if (transA == TransposeOperation.None)
          {
            if (diag == MatrixDiagonalMode.NonUnit)
            {
              // B = alpha * B * A with A upper: the new column j = alpha * (A(j, j) * B(:, j) +
              // sum over k < j of A(k, j) * B(:, k)). Columns descend because column j needs only
              // columns k < j, which are changed later.
              for (int j = n - 1; j >= 0; j--)
              {
                int ajj = j * lda;
                int bj = j * ldb;
                double temp = alpha * a[j + ajj + aOffset];
                int ib = bj;
                for (int i = 0; i < m; i++)
                {
                  // ib starts at j * ldb, with bOffset added at each access, and the m entries of
                  // column j are contiguous.
                  b[bOffset + ib] *= temp;
                  ib++;
                }
                int ak = ajj;
                int bk = 0;
                for (int k = 0; k < j; k++)
                {
                  temp = alpha * a[aOffset + ak];
                  int kb = bj;
                  int l = bk;
                  for (int i = 0; i < m; i++)
                  {
                    b[bOffset + kb] += temp * b[bOffset + l];
                    kb++;
                    l++;
                  }
                  ak++;
                  bk += ldb;
                }
              }
            }
            else // Unit diagonal
            {
              // Unit diagonal: column j is first scaled by alpha alone.
              for (int j = n - 1; j >= 0; j--)
              {
                int ajj = j * lda;
                int bj = j * ldb;
                double temp = alpha;
                int ib = bj;
                for (int i = 0; i < m; i++)
                {
                  b[bOffset + ib] *= temp;
                  ib++;
                }
                int ak = ajj;
                int bk = 0;
                for (int k = 0; k < j; k++)
                {
                  temp = alpha * a[aOffset + ak];
                  int kb = bj;
                  int l = bk;
                  for (int i = 0; i < m; i++)
                  {
                    b[bOffset + kb] += temp * b[bOffset + l];
                    kb++;
                    l++;
                  }
                  ak++;
                  bk += ldb;
                }
              }
            }
          }
          else // Transposed A
          {
            // B = alpha * B * A^T with A upper: result column j needs A(j, k) * B(:, k) for k >=
            // j. Columns ascend in k, and each input column k is first added into the earlier
            // columns j < k, then scaled by alpha * A(k, k), so it is read before it changes.
            if (diag == MatrixDiagonalMode.NonUnit)
            {
              for (int k = 0; k < n; k++)
              {
                int ak = k * lda;
                int bk = k * ldb;
                int bj = 0;
                for (int j = 0; j < k; j++)
                {
                  double temp = alpha * a[aOffset + ak];
                  int jb = bj;
                  int l = bk;
                  for (int i = 0; i < m; i++)
                  {
                    b[bOffset + jb] += temp * b[bOffset + l];
                    jb++;
                    l++;
                  }
                  ak++;
                  bj += ldb;
                }
                double temp2 = alpha;
                // After the j loop, ak has moved from k * lda to k * lda + k, so this is the
                // diagonal A(k, k). Example: k = 2, lda = 4 gives 8 + 2 = 10.
                temp2 *= a[aOffset + ak];
                int r = bk;
                for (int l = 0; l < m; l++)
                {
                  b[bOffset + r] = temp2 * b[bOffset + r];
                  r++;
                }
              }
            }
            else // Unit diagonal
            {
              for (int k = 0; k < n; k++)
              {
                int ak = k * lda;
                int bk = k * ldb;
                int bj = 0;
                for (int j = 0; j < k; j++)
                {
                  double temp = alpha * a[aOffset + ak];
                  int jb = bj;
                  int l = bk;
                  for (int i = 0; i < m; i++)
                  {
                    b[bOffset + jb] += temp * b[bOffset + l];
                    jb++;
                    l++;
                  }
                  ak++;
                  bj += ldb;
                }
                double temp2 = alpha;
                int r = bk;
                for (int l = 0; l < m; l++)
                {
                  b[bOffset + r] = temp2 * b[bOffset + r];
                  r++;
                }
              }
            }
          }
        }
        else // Lower triangle
        {
          // B = alpha * B * A with A lower: the new column j = alpha * (A(j, j) * B(:, j) + sum
          // over k > j of A(k, j) * B(:, k)). Columns ascend, since columns k > j are still
          // unmodified when column j is built.
          if (transA == TransposeOperation.None)
          {
            if (diag == MatrixDiagonalMode.NonUnit)
            {
              for (int j = 0; j < n; j++)
              {
                int jj = j * lda;
                int jb = j * ldb;
                double temp = alpha;
                temp *= a[j + jj + aOffset];
                int ib = jb;
                for (int i = 0; i < m; i++)
                {
                  b[bOffset + ib] *= temp;
                  ib++;
                }
                // ja starts just below the diagonal at A(j + 1, j), and bk at column j + 1 of B;
                // ja moves down one row and bk on by one column per k.
                int ja = j + 1 + jj;
                int bk = (j + 1) * ldb;
                for (int k = j + 1; k < n; k++)
                {
                  temp = alpha * a[aOffset + ja];
                  int ib2 = jb;
                  int ikb = bk;
                  for (int i = 0; i < m; i++)
                  {
                    b[bOffset + ib2] += temp * b[bOffset + ikb];
                    ib2++;
                    ikb++;
                  }
                  ja++;
                  bk += ldb;
                }
              }
            }
            else // Unit diagonal
            {
              for (int j = 0; j < n; j++)
              {
                int jj = j * lda;
                int jb = j * ldb;
                double temp = alpha;
                int ib = jb;
                for (int i = 0; i < m; i++)
                {
                  b[bOffset + ib] *= temp;
                  ib++;
                }
                int ja = j + 1 + jj;
                int bk = (j + 1) * ldb;
                for (int k = j + 1; k < n; k++)
                {
                  temp = alpha * a[aOffset + ja];
                  int ib2 = jb;
                  int ikb = bk;
                  for (int i = 0; i < m; i++)
                  {
                    b[bOffset + ib2] += temp * b[bOffset + ikb];
                    ib2++;
                    ikb++;
                  }
                  ja++;
                  bk += ldb;
                }
              }
            }
          }
          else // Transposed A
          {
            // B = alpha * B * A^T with A lower: input column k feeds each column j > k through
            // A(j, k), then is scaled by alpha * A(k, k). Columns descend, so column k is used as
            // input before it is rescaled, and the columns it feeds were already set at earlier
            // steps.
            if (diag == MatrixDiagonalMode.NonUnit)
            {
              for (int k = n - 1; k >= 0; k--)
              {
                int tkk = k * lda;
                int kb = k * ldb;
                int tjk = k + 1 + tkk;
                int jb = (k + 1) * ldb;
                for (int j = k + 1; j < n; j++)
                {
                  double temp = alpha * a[aOffset + tjk];
                  int ib = jb;
                  int ik = kb;
                  for (int i = 0; i < m; i++)
                  {
                    b[bOffset + ib] += temp * b[bOffset + ik];
                    ib++;
                    ik++;
                  }
                  tjk++;
                  jb += ldb;
                }
                double temp2 = alpha;
                // tkk is k * lda, so this reads the diagonal A(k, k).
                temp2 *= a[k + tkk + aOffset];
                int r = kb;
                for (int l = 0; l < m; l++)
                {
                  b[bOffset + r] = temp2 * b[bOffset + r];
                  r++;
                }
              }
            }
            else // Unit diagonal
            {
              for (int k = n - 1; k >= 0; k--)
              {
                int tkk = k * lda;
                int kb = k * ldb;
                int tjk = k + 1 + tkk;
                int jb = (k + 1) * ldb;
                for (int j = k + 1; j < n; j++)
                {
                  double temp = alpha * a[aOffset + tjk];
                  int ib = jb;
                  int ik = kb;
                  for (int i = 0; i < m; i++)
                  {
                    b[bOffset + ib] += temp * b[bOffset + ik];
                    ib++;
                    ik++;
                  }
                  tjk++;
                  jb += ldb;
                }
                double temp2 = alpha;
                int r = kb;
                for (int l = 0; l < m; l++)
                {
                  b[bOffset + r] = temp2 * b[bOffset + r];
                  r++;
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Solves a triangular matrix equation according to
    /// op(A) * X = alpha * B     (side = MatrixOperationSide.Left) or
    /// X * op(A) = alpha * B     (side = MatrixOperationSide.Right)
    /// </summary>
    public override void Dtrsm(MatrixOperationSide side, MatrixTriangleMode triangleMode, TransposeOperation transA, MatrixDiagonalMode diag, int m, int n, double alpha, double[] a, int aOffset, int lda, double[] b, int bOffset, int ldb)
    {
      if (a == null) ThrowException.ArgumentNull("a");
      if (b == null) ThrowException.ArgumentNull("b");

      // Early exit.
      if ((m == 0) || (n == 0))
      {
        // Empty B: nothing to solve.
        return;
      }

      // The data is real, so Conjugate is handled like None.
      if (transA == TransposeOperation.Conjugate) transA = TransposeOperation.None;

      if (alpha == 0.0)
      {
        // A zero right-hand side gives the zero solution, so B is cleared and A is not read; no
        // division by a diagonal takes place.
        Dmscal(m, n, alpha, b, bOffset, ldb);
        return;
      }

      // Left solves apply the m-by-m A to the rows of each column of B; right solves apply the
      // n-by-n A across the columns of B. Both overwrite B with X.
      if (side == MatrixOperationSide.Left)
      {
        DtrsmLeft(triangleMode, transA, diag, m, n, alpha, a, aOffset, lda, b, bOffset, ldb);
      }
      else
      {
        DtrsmRight(triangleMode, transA, diag, m, n, alpha, a, aOffset, lda, b, bOffset, ldb);
      }
    }

    /// <summary>
    /// Solves op(A) * X = alpha * B one column at a time, overwriting each column of B with the
    /// matching column of X. Forward or backward substitution is chosen so that unknowns are found
    /// in dependency order: from the first row when op(A) is lower, from the last when it is upper.
    /// Non-unit branches divide by A(i, i); a zero diagonal entry produces infinite or NaN values
    /// under IEEE division rather than an exception.
    /// </summary>
    private static void DtrsmLeft(MatrixTriangleMode triangleMode, TransposeOperation transA, MatrixDiagonalMode diag, int m, int n, double alpha, double[] a, int aOffset, int lda, double[] b, int bOffset, int ldb)
    {
      double temp;
      int i, j, k;

      if (triangleMode == MatrixTriangleMode.UpperTriangle)
      {
        if (transA == TransposeOperation.None)
        {
          if (diag == MatrixDiagonalMode.NonUnit)
          {
            // A upper, no transpose: column j of B is scaled by alpha, then back substitution runs
            // from the last row up. Each solved X(i, j), times column i of A above the diagonal,
            // is subtracted from the rows k < i still to be solved.
            int jb = 0;
            for (j = 0; j < n; j++)
            {
              int kb = jb;
              for (k = 0; k < m; k++)
              {
                b[bOffset + kb++] *= alpha;
              }
              // ka and ib start at the last column of A and the last row of column j of B, and
              // each moves back by one column or one row per step.
              int ka = (m - 1) * lda;
              int ib = m - 1 + jb;
              for (i = m - 1; i >= 0; i--)
              {
                // Example with m = 2, alpha = 1, A = [[2, 1], [0, 4]] and column (6, 8): X(1) = 8
                // / 4 = 2, row 0 becomes 6 - 2 * 1 = 4, then X(0) = 4 / 2 = 2.
                b[bOffset + ib] /= a[i + ka + aOffset];
                int ia = ka;
                kb = jb;
                for (k = 0; k < i; k++)
                {
                  b[bOffset + kb++] -= b[bOffset + ib] * a[aOffset + ia++];
                }
                ka -= lda;
                ib--;
              }
              jb += ldb;
            }
          }
          else // Unit diagonal
          {
            int jb = 0;
            for (j = 0; j < n; j++)
            {
              int kb = jb;
              for (k = 0; k < m; k++)
              {
                b[bOffset + kb++] *= alpha;
              }
              // Unit diagonal: the same elimination without division, with the descending loop
              // written as a while loop.
              i = m - 1;
              int ka = (m-1) * lda;
              int ib = m - 1 + jb;
              while (i >= 0)
              {
                int ia = ka;
                kb = jb;

                for (k = 0; k < i; k++)
                {
                  b[bOffset + kb++] -= b[bOffset + ib] * a[aOffset + ia++];
                }
                i--;
                ka -= lda;
                ib--;
              }
              jb += ldb;
            }
          }
        }
        else // Transposed A
        {
          // A^T is lower, so forward substitution: X(i, j) = (alpha * B(i, j) - sum over k < i of
          // A(k, i) * X(k, j)) / A(i, i). Column i of A is read contiguously, and alpha is applied
          // as each row is read, since each row is read as input only once.
          if (diag == MatrixDiagonalMode.NonUnit)
          {
            int jb = 0;
            for (j = 0; j < n; j++)
            {
              for (i = 0; i < m; i++)
              {
                int ia = i * lda;
                int ij = i + jb + bOffset;
                temp = alpha * b[ij];
                int kb = jb;

                for (k = 0; k < i; k++)
                {
                  temp -= a[aOffset + ia] * b[bOffset + kb];
                  ia++;
                  kb++;
                }
                // The divisor is the diagonal A(i, i), computed directly as i + i * lda.
                temp /= a[i + i * lda + aOffset];
                b[ij] = temp;
              }
              jb += ldb;
            }
          }
          else // Unit diagonal
          {
            int jb = 0;
            for (j = 0; j < n; j++)
            {
              for (i = 0; i < m; i++)
              {
                int ia = i * lda;
                int ij = i + jb + bOffset;
                temp = alpha * b[ij];
                int kb = jb;

                for (k = 0; k < i; k++)
                {
                  temp -= a[aOffset + ia] * b[bOffset + kb];
                  ia++;
                  kb++;
                }
                b[ij] = temp;
              }
              jb += ldb;
            }
          }
        }
      }
      else // Lower triangle
      {
        if (transA == TransposeOperation.None)
        {
          if (diag == MatrixDiagonalMode.NonUnit)
          {
            // A lower, no transpose: column j is scaled by alpha, then forward substitution; each
            // solved X(i, j) is removed from the rows k > i through column i of A below the
            // diagonal.
            int jb = 0;
            for (j = 0; j < n; j++)
            {
              int kb = jb;
              for (k = 0; k < m; k++)
              {
                b[bOffset + kb] *= alpha;
                kb++;
              }
              int ka = 0;
              int ib = jb;
              for (i = 0; i < m; i++)
              {
                // ka is i * lda, so this divides by A(i, i) before X(i, j) is used in the updates
                // below.
                b[bOffset + ib] /= a[i + ka + aOffset];
                int ia = i + 1 + ka;
                kb = i + 1 + jb;
                for (k = i + 1; k < m; k++)
                {
                  b[bOffset + kb] -= b[bOffset + ib] * a[aOffset + ia];
                  ia++;
                  kb++;
                }
                ka += lda;
                ib++;
              }
              jb += ldb;
            }
          }
          else // Unit diagonal
          {
            // Unit diagonal: the same forward elimination with no division.
            int jb = 0;
            for (j = 0; j < n; j++)
            {
              int kb = jb;
              for (k = 0; k < m; k++)
              {
                b[bOffset + kb] *= alpha;
                kb++;
              }
              int ka = 0;
              int ib = jb;
              for (i = 0; i < m; i++)
              {
                int ia = i + 1 + ka;
                kb = i + 1 + jb;
                for (k = i + 1; k < m; k++)
                {
                  b[bOffset + kb] -= b[bOffset + ib] * a[aOffset + ia];
                  ia++;
                  kb++;
                }
                ka += lda;
                ib++;
              }
              jb += ldb;
            }
          }
        }
        else // Transposed A
        {
          // A^T is upper, so back substitution from the last row: X(i, j) = (alpha * B(i, j) - sum
          // over k > i of A(k, i) * X(k, j)) / A(i, i), where rows k > i are already solved.
          if (diag == MatrixDiagonalMode.NonUnit)
          {
            int jb = 0;
            for (j = 0; j < n; j++)
            {
              int ka = (m - 1) * lda;
              int ij = m - 1 + jb;
              for (i = m - 1; i >= 0; i--)
              {
                temp = alpha * b[bOffset + ij];
                int ia = i + 1 + ka;
                int kb = i + 1 + jb;

                for (k = i + 1; k < m; k++)
                {
                  temp -= a[aOffset + ia] * b[bOffset + kb];
                  ia++;
                  kb++;
                }
                // ka is i * lda at this point, so the divisor is A(i, i).
                temp /= a[i + ka + aOffset];
                b[bOffset + ij] = temp;
                ka -= lda;
                ij--;
              }
              jb += ldb;
            }
          }
          else // Unit diagonal
          {
            // Unit diagonal: the same back substitution without the final division.
            int jb = 0;
            for (j = 0; j < n; j++)
            {
              int ka = (m - 1) * lda;
              int ij = m - 1 + jb;
              for (i = m - 1; i >= 0; i--)
              {
                temp = alpha * b[bOffset + ij];
                int ia = i + 1 + ka;
                int kb = i + 1 + jb;

                for (k = i + 1; k < m; k++)
                {
                  temp -= a[aOffset + ia] * b[bOffset + kb];
                  ia++;
                  kb++;
                }
                b[bOffset + ij] = temp;
                ka -= lda;
                ij--;
              }
              jb += ldb;
            }
          }
        }
      }
    }

    /// <summary>
    /// Solves X * op(A) = alpha * B with an n-by-n A. Each column of X is a combination of columns
    /// of B, so every update is a whole-column multiply-subtract over the m rows. The column order
    /// follows the triangle, so each column subtracted on the right-hand side is already solved.
    /// </summary>
    private static void DtrsmRight(MatrixTriangleMode triangleMode, TransposeOperation transA, MatrixDiagonalMode diag, int m, int n, double alpha, double[] a, int aOffset, int lda, double[] b, int bOffset, int ldb)
    {
      double temp;
      int i, j, k;

      if (triangleMode == MatrixTriangleMode.UpperTriangle)
      {
        if (transA == TransposeOperation.None)
        {
          if (diag == MatrixDiagonalMode.NonUnit)
          {
            // A upper, no transpose: X(:, j) * A(j, j) = alpha * B(:, j) - sum over k < j of A(k,
            // j) * X(:, k). Columns ascend: column j is scaled by alpha, cleared of the solved
            // columns k < j, then divided by A(j, j).
            int jaj = 0;
            int j0b = 0;
            for (j = 0; j < n; j++)
            {
              int ij = j0b;
              for (i = 0; i < m; i++)
              {
                b[bOffset + ij] *= alpha;
                ij++;
              }
              int k0b = 0;
              int kj = jaj;
              for (k = 0; k < j; k++)
              {
                temp = a[aOffset + kj];
                int ib = j0b;
                int k1b = k0b;
                for (i = 0; i < m; i++)
                {
                  b[bOffset + ib] -= temp * b[bOffset + k1b];
                  ib++;
                  k1b++;
                }
                kj++;
                k0b += ldb;
              }
              // jaj is j * lda, so this reads A(j, j) once, and the loop divides each of the m
              // entries by it.
              temp = a[j + jaj + aOffset];
              ij = j0b;
              for (i = 0; i < m; i++)
              {
                b[bOffset + ij] /= temp;
                ij++;
              }
              jaj += lda;
              j0b += ldb;
            }
          }
          else // Unit diagonal
          {
            // Unit diagonal: the same column elimination without the final division.
            int jaj = 0;
            int j0b = 0;
            for (j = 0; j < n; j++)
            {
              int ij = j0b;
              for (i = 0; i < m; i++)
              {
                b[bOffset + ij] *= alpha;
                ij++;
              }
              int k0b = 0;
              int kj = jaj;
              for (k = 0; k < j; k++)
              {
                temp = a[aOffset + kj];
                int ib = j0b;
                int k1b = k0b;
                for (i = 0; i < m; i++)
                {
                  b[bOffset + ib] -= temp * b[bOffset + k1b];
                  ib++;
                  k1b++;
                }
                kj++;
                k0b += ldb;
              }
              jaj += lda;
              j0b += ldb;
            }
          }
        }
        else // Transposed A
        {
          // A upper, transposed: X * A^T = alpha * B with A^T lower, so columns are solved from
          // the last. Column k is divided by A(k, k), subtracted from columns j < k through A(j,
          // k), and only then scaled by alpha. By linearity this solves for B first and scales
          // each finished column by alpha. Each subtraction uses a column before its own scaling,
          // so no column mixes scaled and unscaled terms.
          if (diag == MatrixDiagonalMode.NonUnit)
          {
            for (k = n - 1; k >= 0; k--)
            {
              int jjj = k * lda;
              int ttj = k * ldb;
              int itj = ttj;
              for (i = 0; i < m; i++)
              {
                // jjj is k * lda, so each entry of column k is divided by A(k, k).
                b[bOffset + itj] /= a[k + jjj + aOffset];
                itj++;
              }
              int tji = jjj;
              int ti = 0;
              for (j = 0; j < k; j++)
              {
                temp = a[aOffset + tji];
                int jt = ti;
                int kt = ttj;
                for (i = 0; i < m; i++)
                {
                  b[bOffset + jt] -= temp * b[bOffset + kt];
                  jt++;
                  kt++;
                }
                tji++;
                ti += ldb;
              }
              itj = ttj;
              for (i = 0; i < m; i++)
              {
                // Deferred alpha scaling of column k, done after it has fed all columns j < k.
                b[bOffset + itj] *= alpha;
                itj++;
              }
            }
          }
          else // Unit diagonal
          {
            // Unit diagonal: no division, but the same deferred alpha scaling after the
            // subtractions.
            for (k = n - 1; k >= 0; k--)
            {
              int jjj = k * lda;
              int ttj = k * ldb;
              int tji = jjj;
              int ti = 0;
              for (j = 0; j < k; j++)
              {
                temp = a[aOffset + tji];
                int jt = ti;
                int kt = ttj;
                for (i = 0; i < m; i++)
                {
                  b[bOffset + jt] -= temp * b[bOffset + kt];
                  jt++;
                  kt++;
                }
                tji++;
                ti += ldb;
              }
              int itj = ttj;
              for (i = 0; i < m; i++)
              {
                b[bOffset + itj] *= alpha;
                itj++;
              }
            }
          }
        }
      }
      else // Lower triangle
      {
        // A lower, no transpose: X(:, j) depends on columns k > j, so columns descend. Here alpha
        // is applied first, and the columns subtracted from column j are already final.
        if (transA == TransposeOperation.None)
        {
          if (diag == MatrixDiagonalMode.NonUnit)
          {
            for (j = n - 1; j >= 0; j--)
            {
              int jaj = j * lda;
              int j0b = j * ldb;
              int ij = j0b;
              for (i = 0; i < m; i++)
              {
                b[bOffset + ij] *= alpha;
                ij++;
              }
              int kj = j + 1 + jaj;
              int k0b = (j + 1) * ldb;
              for (k = j + 1; k < n; k++)
              {
                temp = a[aOffset + kj];
                int kb = k0b;
                int ib = j0b;
                for (i = 0; i < m; i++)
                {
                  b[bOffset + ib] -= temp * b[bOffset + kb];
                  ib++;
                  kb++;
                }
                kj++;
                k0b += ldb;
              }
              // Divides column j by A(j, j) only after all subtractions, as in the upper
              // non-transposed branch.
              temp = a[j + jaj + aOffset];
              ij = j0b;
              for (i = 0; i < m; i++)
              {
                b[bOffset + ij] /= temp;
                ij++;
              }
            }
          }
          else // Unit diagonal
          {
            for (j = n - 1; j >= 0; j--)
            {
              int jaj = j * lda;
              int j0b = j * ldb;
              int ij = j0b;
              for (i = 0; i < m; i++)
              {
                b[bOffset + ij] *= alpha;
                ij++;
              }
              int kj = j + 1 + jaj;
              int k0b = (j + 1) * ldb;
              for (k = j + 1; k < n; k++)
              {
                temp = a[aOffset + kj];
                int kb = k0b;
                int ib = j0b;
                for (i = 0; i < m; i++)
                {
                  b[bOffset + ib] -= temp * b[bOffset + kb];
                  ib++;
                  kb++;
                }
                kj++;
                k0b += ldb;
              }
            }
          }
        }
        else // Transposed A
        {
          // A lower, transposed: A^T is upper, so columns ascend. As in the upper transposed
          // branch, column k is divided by A(k, k), subtracted from the later columns j > k
          // through A(j, k), then scaled by alpha.
          if (diag == MatrixDiagonalMode.NonUnit)
          {
            int kak = 0;
            int k0b = 0;
            for (k = 0; k < n; k++)
            {
              int ik = k0b;
              for (i = 0; i < m; i++)
              {
                // kak tracks k * lda, so the divisor is A(k, k).
                b[bOffset + ik] /= a[k + kak + aOffset];
                ik++;
              }
              int jk = k + 1 + kak;
              int j0b = (k + 1) * ldb;
              for (j = k + 1; j < n; j++)
              {
                temp = a[aOffset + jk];
                int ib = j0b;
                ik = k0b;
                for (i = 0; i < m; i++)
                {
                  b[bOffset + ib] -= temp * b[bOffset + ik];
                  ib++;
                  ik++;
                }
                jk++;
                j0b += ldb;
              }
              ik = k0b;
              for (i = 0; i < m; i++)
              {
                b[bOffset + ik] *= alpha;
                ik++;
              }
              kak += lda;
              k0b += ldb;
            }
          }
          else // Unit diagonal
          {
            // Unit diagonal: no division; column k feeds the later columns, then is scaled by
            // alpha.
            int kak = 0;
            int k0b = 0;
            for (k = 0; k < n; k++)
            {
              int jk = k + 1 + kak;
              int j0b = (k + 1) * ldb;
              int ik;
              for (j = k + 1; j < n; j++)
              {
                temp = a[aOffset + jk];
                int ib = j0b;
                ik = k0b;
                for (i = 0; i < m; i++)
                {
                  b[bOffset + ib] -= temp * b[bOffset + ik];
                  ib++;
                  ik++;
                }
                jk++;
                j0b += ldb;
              }
              ik = k0b;
              for (i = 0; i < m; i++)
              {
                b[bOffset + ik] *= alpha;
                ik++;
              }
              kak += lda;
              k0b += ldb;
            }
          }
        }
      }
    }

    /// <summary>
    /// Performs the operation of a rank-k update of a triangular matrix according to
    /// C = alpha * op(A) * op(A)^T + beta * C
    /// </summary>
    public override void Dsyrk(MatrixTriangleMode triangleMode, TransposeOperation trans, int n, int k, double alpha, double[] a, int aOffset, int lda, double beta, double[] c, int cOffset, int ldc)
    {
      if (a == null) ThrowException.ArgumentNull("a");
      if (c == null) ThrowException.ArgumentNull("c");

      // Early exit.
      if (n == 0)
      {
        // n == 0: C is empty.
        return;
      }
      else if (beta == 1.0 && (alpha == 0.0 || k == 0))
      {
        // Nothing is added, and beta == 1 leaves C unchanged.
        return;
      }

      int i, j;
      // alpha == 0: only the chosen triangle of C is scaled by beta; this method never reads or
      // writes the other triangle.
      if (alpha == 0.0)
      {
        if (triangleMode == MatrixTriangleMode.UpperTriangle)
        {
          // beta == 0 writes zeros rather than multiplying, so NaN values already in C are
          // cleared.
          if (beta == 0.0)
          {
            for (j = 0; j < n; j++)
            {
              for (i = 0; i <= j; i++)
              {
                c[cOffset + j * ldc + i] = 0;
              }
            }
          }
          else if (beta != 1.0)
          {
            for (j = 0; j < n; j++)
            {
              for (i = 0; i <= j; i++)
              {
                c[cOffset + j * ldc + i] *= beta;
              }
            }
          }
        }
        else // Lower triangle
        {
          if (beta == 0.0)
          {
            for (j = 0; j < n; j++)
            {
              for (i = j; i < n; i++)
              {
                c[cOffset + j * ldc + i] = 0;
              }
            }
          }
          else if (beta != 1.0)
          {
            for (j = 0; j < n; j++)
            {
              for (i = j; i < n; i++)
              {
                c[cOffset + j * ldc + i] *= beta;
              }
            }
          }
        }
        return;
      }

      int l;
      // Only the triangle of C named by triangleMode is computed; the product op(A) * op(A)^T is
      // symmetric, so the other half is implied.
      if (triangleMode == MatrixTriangleMode.UpperTriangle)
      {
        // trans == None: C = alpha * A * A^T + beta * C with A n-by-k. Each column j of the upper
        // triangle is scaled first, then alpha * A(j, l) times the first j + 1 entries of column l
        // of A is added for each l.
        if (trans == TransposeOperation.None)
        {
          for (j = 0; j < n; j++)
          {
            // Scales the j + 1 entries C(0, j) to C(j, j) with stride 1 before the products are
            // added.
            level1.Dscal(j + 1, beta, c, cOffset + j * ldc, 1);
            for (l = 0; l < k; l++)
            {
              double temp = alpha * a[aOffset + l * lda + j];
              for (i = 0; i <= j; i++)
              {
                c[cOffset + j * ldc + i] += temp * a[aOffset + l * lda + i];
              }
            }
          }
        }
        else
        {
          // Any value other than None takes this branch, C = alpha * A^T * A + beta * C with A
          // k-by-n: C(i, j) is the dot product of columns i and j of A, both contiguous.
          for (j = 0; j < n; j++)
          {
            for (i = 0; i <= j; i++)
            {
              double temp = 0;
              for (l = 0; l < k; l++)
              {
                temp += a[aOffset + i * lda + l] * a[aOffset + j * lda + l];
              }
              if (beta == 0)
              {
                c[cOffset + j * ldc + i] = 0;
              }
              else if (beta != 1)
              {
                c[cOffset + j * ldc + i] *= beta;
              }
              c[cOffset + j * ldc + i] += alpha * temp;
            }
          }
        }
      }
      else // Lower triangle
      {
        if (trans == TransposeOperation.None)
        {
          for (j = 0; j < n; j++)
          {
            // Lower triangle: Dscal covers the n - j entries from the diagonal C(j, j) down.
            // Example: n = 4 and j = 1 scale C(1, 1) to C(3, 1).
            level1.Dscal(n - j, beta, c, cOffset + j + j * ldc, 1);
            for (l = 0; l < k; l++)
            {
              double temp = alpha * a[aOffset + j + l * lda];
              for (i = j; i < n; i++)
              {
                c[cOffset + i + j * ldc] += temp * a[aOffset + i + l * lda];
              }
            }
          }
        }
        else
        {
          // Lower triangle, transposed: C(i, j) for i >= j is the dot product of columns i and j
          // of A, scaled by beta just before the sum is added.
          for (j = 0; j < n; j++)
          {
            for (i = j; i < n; i++)
            {
              double temp = 0;
              for (l = 0; l < k; l++)
              {
                temp += a[aOffset + i * lda + l] * a[aOffset + j * lda + l];
              }
              if (beta == 0)
              {
                c[cOffset + i + j * ldc] = 0;
              }
              else if (beta != 1)
              {
                c[cOffset + i + j * ldc] *= beta;
              }
              c[cOffset + i + j * ldc] += alpha * temp;
            }
          }
        }
      }
    }

    /// <summary>
    /// Performs the following rank-2k update operation.
    /// C = alpha * op(A) * op(B)^T + alpha * op(B) * op(A)^T + beta * C
    /// </summary>
    public override void Dsyr2k(MatrixTriangleMode triangleMode, TransposeOperation trans, int n, int k, double alpha, double[] a, int aOffset, int lda, double[] b, int bOffset, int ldb, double beta, double[] c, int cOffset, int ldc)
    {
      // Parameter control
      if (a == null) ThrowException.ArgumentNull("a");
      if (b == null) ThrowException.ArgumentNull("b");
      if (c == null) ThrowException.ArgumentNull("c");

      // Early exit.
      if ((n == 0) || ((alpha == 0 || k == 0) && (beta == 1.0)))
      {
        // Returns when C is empty, or when beta == 1 and nothing is added.
        return;
      }

      int i, j;
      // alpha == 0: only the chosen triangle of C is scaled by beta. Here i indexes the column and
      // j the row, so c[cOffset + i * ldc + j] is C(j, i).
      if (alpha == 0.0)
      {
        if (triangleMode == MatrixTriangleMode.UpperTriangle)
        {
          if (beta == 0.0)
          {
            for (i = 0; i < n; i++)
            {
              for (j = 0; j <= i; j++)
              {
                c[cOffset + i * ldc + j] = 0;
              }
            }
          }
          else if (beta != 1.0)
          {
            for (i = 0; i < n; i++)
            {
              for (j = 0; j <= i; j++)
              {
                c[cOffset + i * ldc + j] *= beta;
              }
            }
          }
        }
        else // Lower triangle
        {
          if (beta == 0.0)
          {
            for (i = 0; i < n; i++)
            {
              for (j = i; j < n; j++)
              {
                c[cOffset + i * ldc + j] = 0;
              }
            }
          }
          else if (beta != 1.0)
          {
            for (i = 0; i < n; i++)
            {
              for (j = i; j < n; j++)
              {
                c[cOffset + i * ldc + j] *= beta;
              }
            }
          }
        }
        return;
      }

      int l;
      double temp1, temp2;
      // Only the triangle named by triangleMode is produced, since the sum of the two products is
      // symmetric.
      if (triangleMode == MatrixTriangleMode.UpperTriangle)
      {
        // trans == None: C = alpha * (A * B^T + B * A^T) + beta * C with A and B n-by-k. Running
        // counters replace index multiplications: ai and bi hold row i, ail and bil move along
        // that row in steps of lda and ldb, and al and bl mark the start of column l.
        if (trans == TransposeOperation.None)
        {
          int ai = 0;
          int bi = 0;
          int ci = 0;
          for (i = 0; i < n; i++)
          {
            level1.Dscal(i + 1, beta, c, ci + cOffset, 1);
            int ail = ai;
            int bil = bi;
            int al = 0;
            int bl = 0;
            for (l = 0; l < k; l++)
            {
              temp1 = alpha * a[aOffset + ail];
              temp2 = alpha * b[bOffset + bil];
              int aj = al;
              int bj = bl;
              int cj = ci;
              for (j = 0; j <= i; j++)
              {
                // C(j, i) += alpha * (B(i, l) * A(j, l) + A(i, l) * B(j, l)), one term from each
                // product.
                c[cOffset + cj] += temp2 * a[aOffset + aj] + temp1 * b[bOffset + bj];
                aj++;
                bj++;
                cj++;
              }
              ail += lda;
              bil += ldb;
              al += lda;
              bl += ldb;
            }
            ai++;
            bi++;
            ci += ldc;
          }
        }
        else
        {
          // Transposed: C = alpha * (A^T * B + B^T * A) + beta * C with A and B k-by-n. For column
          // i of C and row j <= i, temp1 is the dot product of column j of A with column i of B,
          // and temp2 that of column j of B with column i of A.
          int ai = 0;
          int bi = 0;
          int ci = 0;

          for (i = 0; i < n; i++)
          {
            int aj = 0;
            int bj = 0;
            int cj = ci;
            for (j = 0; j <= i; j++)
            {
              temp1 = 0.0;
              temp2 = 0.0;
              int ajl = aj;
              int ail = ai;
              int bjl = bj;
              int bil = bi;

              for (l = 0; l < k; l++)
              {
                temp1 += a[aOffset + ajl] * b[bOffset + bil];
                temp2 += b[bOffset + bjl] * a[aOffset + ail];
                ajl++;
                ail++;
                bjl++;
                bil++;
              }
              if (beta == 0)
              {
                c[cOffset + cj] = 0;
              }
              else if (beta != 1.0)
              {
                c[cOffset + cj] *= beta;
              }
              // beta is applied just before the sum is added, so the old C(j, i) is read only
              // once.
              c[cOffset + cj] += alpha * temp1 + alpha * temp2;

              aj += lda;
              bj += ldb;
              cj++;
            }

            ai += lda;
            bi += ldb;
            ci += ldc;
          }
        }
      }
      else // Lower triangle
      {
        if (trans == TransposeOperation.None)
        {
          int ai = 0;
          int bi = 0;
          int ci = 0;

          for (i = 0; i < n; i++)
          {
            // Lower triangle: ci is i * ldc, so Dscal starts at the diagonal C(i, i) and covers
            // the n - i entries below it.
            level1.Dscal(n - i, beta, c, i + ci + cOffset, 1);
            int ail = ai;
            int bil = bi;
            int al = 0;
            int bl = 0;
            for (l = 0; l < k; l++)
            {
              temp1 = alpha * a[aOffset + ail];
              temp2 = alpha * b[bOffset + bil];
              // aj, bj and cj start at row i of column l of A, of column l of B and of column i of
              // C, so the inner loop covers only rows i to n - 1.
              int aj = i + al;
              int bj = i + bl;
              int cj = i + ci;
              for (j = i; j < n; j++)
              {
                c[cOffset + cj] += temp2 * a[aOffset + aj] + temp1 * b[bOffset + bj];
                aj++;
                bj++;
                cj++;
              }
              ail += lda;
              bil += ldb;
              al += lda;
              bl += ldb;
            }
            ai++;
            bi++;
            ci += ldc;
          }
        }
        else
        {
          int ai = 0;
          int bi = 0;
          int ci = 0;
          for (i = 0; i < n; i++)
          {
            // Lower, transposed: aj and bj start at column i of A and B and move on by one column
            // per j, so rows j >= i of column i of C are filled.
            int aj = i * lda;
            int bj = i * ldb;
            int cj = i + ci;

            for (j = i; j < n; j++)
            {
              temp1 = 0.0;
              temp2 = 0.0;

              int ajl = aj;
              int ail = ai;
              int bjl = bj;
              int bil = bi;

              for (l = 0; l < k; l++)
              {
                temp1 += a[aOffset + ajl] * b[bOffset + bil];
                temp2 += b[bOffset + bjl] * a[aOffset + ail];
                ajl++;
                ail++;
                bjl++;
                bil++;
              }

              if (beta == 0)
              {
                c[cOffset + cj] = 0;
              }
              else if (beta != 1.0)
              {
                c[cOffset + cj] *= beta;
              }
              c[cOffset + cj] += alpha * temp1 + alpha * temp2;

              aj += lda;
              bj += ldb;
              cj++;
            }
            ai += lda;
            bi += ldb;
            ci += ldc;
          }
        }
      }
    }
  }
}
