/*
 * Factors a symmetric, possibly indefinite matrix with symmetric pivoting into packed form plus a
 * pivot array, then answers solves, determinant, inverse, condition estimate and rank from it.
 * Decompose copies the matrix into symmetric storage, calls the core SymmetricDecompose and flags
 * singularity. Every solve, determinant, inverse, condition and rank method calls Decompose first,
 * and it does nothing once Done is set. ComputeFactors expands the packed result into explicit
 * triangular factors and a tridiagonal block diagonal factor of 1×1 and 2×2 blocks, scanning
 * forward for upper storage and backward for lower.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;

namespace Extreme
{
    // Symmetric indefinite matrices
  internal class YLB<A> : SymmetricIndefiniteDecomposition<A>
  {
    public YLB(Matrix<A> matrix, bool overwrite) : base(matrix, overwrite)
    {
    }

    public override void Decompose()
    {
      if (base.Done)
      {
        return;
      }
      // Taken from the base matrix before any copying, for the singularity test after factoring.
      A oneNorm = base.BaseMatrix.OneNorm();
      this.factors = base.BaseMatrix as SymmetricMatrix<A>;
      if (this.factors == null)
      {
        this.factors = Matrix.ExtractSymmetric<A>(base.BaseMatrix.AsDenseMatrix(), MatrixTriangle.Lower, true);
      }
      this.factors = (SymmetricMatrix<A>)this.factors.ShallowCopy();
      if (!base.Overwrite)
      {
        this.factors.CloneData();
      }
      this.pivots = new int[this.factors.RowCount];
      // Computed before SymmetricDecompose replaces the stored values, and kept for
      // EstimateConditionNumber.
      this.matrixNorm = LinearAlgebraOperations.SymmetricMatrixNorm<A>(MatrixNorm.OneNorm, this.factors.SG.StoredTriangle, this.factors.RowCount, this.factors.Storage);
      DecompositionOperations<A, Complex<A>> decompositions = CoreImplementations<A>.Decompositions;
      decompositions.SymmetricDecompose(this.factors.SG.StoredTriangle, this.factors.RowCount, this.factors.Storage, this.pivots, out _);
      // The matrix is singular when the largest absolute diagonal entry of the factored storage is
      // below 100·Epsilon times the original one norm. With doubles and a norm of 10, the cut-off
      // is about 2.2e-13.
      if (Operations<A>.LessThan(Operations<A>.Abs(this.factors.Storage.Diagonal(0)[LinearAlgebraOperations.AbsoluteMaxIndex(this.factors.RowCount, this.factors.Storage.Diagonal(0))]), Operations<A>.Multiply(Operations<A>.Multiply(Operations<A>.FromInt32(100), Operations<A>.Epsilon), oneNorm)))
      {
        this.SetSingular();
      }
      base.Done = true;
    }

    /// <summary>
    /// Starts from the identity and, pivot block by pivot block, applies rank updates with the
    /// stored multipliers and the recorded row swaps. It also copies each 1×1 or 2×2 diagonal block
    /// into a banded matrix with one sub- and one superdiagonal.
    /// </summary>
    protected override void ComputeFactors()
    {
      ILinearAlgebraOperations<A> operations = CoreImplementations<A>.RawLinearAlgebra;
      int size = this.factors.RowCount;
      int rowCount = size;
      var storage = this.factors.Storage;
      DenseMatrix<A> denseMatrix = DenseMatrix<A>.GetIdentity(size);
      var storage2 = denseMatrix.Storage;
      var blockDiagonalFactor = Matrix.CreateBanded<A>(size, size, 1, 1);
      if (this.factors.StoredTriangle == MatrixTriangle.Upper)
      {
        for (int i = 0; i < size; i++)
        {
          // A positive entry p is a 1×1 block swapped with row p-1. Otherwise i starts a 2×2 block
          // over rows i and i+1, which is why i takes an extra step at its end.
          if (this.pivots[i] > 0)
          {
            blockDiagonalFactor[i, i] = storage[i, i];
            if (i > 0)
            {
              operations.RankUpdate(i, rowCount, Operations<A>.One, storage.Column(i), storage2.Row(i), storage2);
              int pivot = this.pivots[i] - 1;
              if (pivot != i)
              {
                operations.Swap(rowCount, storage2.Row(i), storage2.Row(pivot));
              }
            }
          }
          else
          {
            blockDiagonalFactor[i, i] = storage[i, i];
            blockDiagonalFactor[i + 1, i + 1] = storage[i + 1, i + 1];
            // The off-diagonal value is written to both sides so the block stays symmetric.
            blockDiagonalFactor[i + 1, i] = (blockDiagonalFactor[i, i + 1] = storage[i, i + 1]);
            if (i > 0)
            {
              operations.RankUpdate(i, rowCount, Operations<A>.One, storage.Column(i), storage2.Row(i), storage2);
              operations.RankUpdate(i, rowCount, Operations<A>.One, storage.Column(i + 1), storage2.Row(i + 1), storage2);
              int pivot = Math.Abs(this.pivots[i]) - 1;
              if (pivot != i)
              {
                operations.Swap(rowCount, storage2.Row(i), storage2.Row(pivot));
              }
            }
            i++;
          }
        }
        // The accumulated matrix is the upper factor and its transpose the lower; the
        // lower-storage branch below does the reverse.
        DenseMatrix<A> denseMatrix2 = denseMatrix;
        this.UpperTriangularFactor = denseMatrix2;
        this.LowerTriangularFactor = denseMatrix2.Transpose();
        this.BlockDiagonalFactor = blockDiagonalFactor;
        return;
      }
      // Lower storage is read from the bottom, where a 2×2 block ends at j and covers rows j-1 and
      // j, so j drops an extra step.
      for (int j = size - 1; j >= 0; j--)
      {
        if (this.pivots[j] > 0)
        {
          blockDiagonalFactor[j, j] = storage[j, j];
          // The last row has nothing below it, so only its diagonal block is copied.
          if (j + 1 != size)
          {
            int pivot = this.pivots[j] - 1;
            operations.RankUpdate(size - j - 1, rowCount, Operations<A>.One, storage.ColumnFrom(j + 1, j), storage2.Row(j), storage2.From(j + 1, 0));
            if (pivot != j)
            {
              operations.Swap(rowCount, storage2.Row(j), storage2.Row(pivot));
            }
          }
        }
        else
        {
          blockDiagonalFactor[j - 1, j - 1] = storage[j - 1, j - 1];
          blockDiagonalFactor[j, j] = storage[j, j];
          blockDiagonalFactor[j, j - 1] = (blockDiagonalFactor[j - 1, j] = storage[j, j - 1]);
          if (j + 1 != size)
          {
            operations.RankUpdate(size - j - 1, rowCount, Operations<A>.One, storage.ColumnFrom(j + 1, j), storage2.Row(j), storage2.From(j + 1, 0));
            operations.RankUpdate(size - j - 1, rowCount, Operations<A>.One, storage.ColumnFrom(j + 1, j - 1), storage2.Row(j - 1), storage2.From(j + 1, 0));
            int pivot = Math.Abs(this.pivots[j]) - 1;
            if (pivot != j)
            {
              operations.Swap(rowCount, storage2.Row(j), storage2.Row(pivot));
            }
          }
          j--;
        }
      }
      DenseMatrix<A> denseMatrix3 = denseMatrix;
      this.LowerTriangularFactor = denseMatrix3;
      this.UpperTriangularFactor = denseMatrix3.Transpose();
      this.BlockDiagonalFactor = blockDiagonalFactor;
    }

    /// <summary>
    /// The length is checked before Decompose, so a mismatch fails without factoring. The
    /// right-hand side is copied into result's dense form and solved there in place with the packed
    /// factors and pivots.
    /// </summary>
    public override Vector<A> SolveInto(TransposeOperation operation, Vector<A> rightHandSide, Vector<A> result)
    {
      CF.O(rightHandSide, "rightHandSide");
      if (base.BaseMatrix.ColumnCount != rightHandSide.Length)
      {
        throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Column);
      }
      this.Decompose();
      if (this.IsSingular())
      {
        throw new MatrixSingularException();
      }
      // A null result is allocated, and a given one must match the length.
      if (result == null)
      {
        result = Vector.Create<A>(rightHandSide.Length);
      }
      else if (result.Length != rightHandSide.Length)
      {
        throw DF.BB("rightHandSide", "result");
      }
      DenseVector<A> denseVector = result.AsDenseVector();
      rightHandSide.CopyTo(denseVector);
      Array1D<A> array = denseVector.RG();
      CoreImplementations<A>.Decompositions.SymmetricSolve(this.factors.SG.StoredTriangle, this.factors.RowCount, 1, this.factors.Storage, this.pivots, array.AsArray2DFrom(0, result.Length), out _);
      denseVector.RG(array);
      return denseVector.CopyTo(result);
    }

    public override Matrix<A> SolveInto(TransposeOperation operation, Matrix<A> rightHandSide, Matrix<A> result)
    {
      CF.O(rightHandSide, "rightHandSide");
      if (base.BaseMatrix.ColumnCount != rightHandSide.RowCount)
      {
        throw new DimensionMismatchException(DimensionType.Row, "rightHandSide", DimensionType.Column);
      }
      this.Decompose();
      if (this.IsSingular())
      {
        throw new MatrixSingularException();
      }
      if (result == null)
      {
        result = Matrix.Create<A>(rightHandSide.RowCount, rightHandSide.ColumnCount);
      }
      else
      {
        // Row and column counts are checked separately so each mismatch raises its own error.
        if (result.RowCount != rightHandSide.RowCount)
        {
          throw JDB.O("rightHandSide", "result");
        }
        if (result.ColumnCount != rightHandSide.ColumnCount)
        {
          throw JDB.Z("rightHandSide", "result");
        }
      }
      DenseMatrix<A> denseMatrix = result.AsDenseMatrix();
      rightHandSide.CopyTo(denseMatrix);
      Array2D<A> array = denseMatrix.ftg();
      CoreImplementations<A>.Decompositions.SymmetricSolve(this.factors.SG.StoredTriangle, this.factors.RowCount, result.ColumnCount, this.factors.Storage, this.pivots, array, out _);
      denseMatrix.RG(array);
      return denseMatrix.CopyTo(result);
    }

    /// <summary>
    /// Multiplies each 1×1 pivot and, for each 2×2 block [a b; b c], its determinant a·c − b²,
    /// stepping i past the block's second row. For example, blocks 2 and [1 3; 3 4] give 2·(4 − 9)
    /// = −10. Singularity is not checked here.
    /// </summary>
    public override A GetDeterminant()
    {
      this.Decompose();
      A determinant = Operations<A>.One;
      int rowCount = this.factors.RowCount;
      int i = 0;
      while (i < rowCount)
      {
        if (this.pivots[i] > 0)
        {
          determinant = Operations<A>.Multiply(determinant, this.factors[i, i]);
        }
        else
        {
          determinant = Operations<A>.Multiply(determinant, Operations<A>.Subtract(Operations<A>.Multiply(this.factors[i, i], this.factors[i + 1, i + 1]), Operations<A>.PowN(this.factors[i, i + 1], 2)));
          i++;
        }
        i++;
      }
      return determinant;
    }

    public override Matrix<A> GetInverse(bool overwrite)
    {
      this.Decompose();
      if (this.IsSingular())
      {
        throw new MatrixSingularException();
      }
      // With overwrite, the inversion runs on this.factors itself, whose storage every later
      // solve, determinant and condition estimate reads.
      var symmetricMatrix = this.factors;
      if (!overwrite)
      {
        symmetricMatrix = (SymmetricMatrix<A>)this.factors.Clone();
      }
      CoreImplementations<A>.Decompositions.SymmetricInvert(this.factors.SG.StoredTriangle, this.factors.RowCount, symmetricMatrix.Storage, this.pivots, out _);
      return symmetricMatrix;
    }

    public override A EstimateConditionNumber()
    {
      this.Decompose();
      // Uses the one norm saved by Decompose and returns the reciprocal of the estimated
      // reciprocal condition number.
      CoreImplementations<A>.Decompositions.SymmetricEstimateCondition(this.factors.SG.StoredTriangle, this.factors.RowCount, this.factors.Storage, this.pivots, this.matrixNorm, out var reciprocalConditionEstimate, out _);
      return Operations<A>.Reciprocal(reciprocalConditionEstimate);
    }

    public override int Rank(A tolerance)
    {
      this.Decompose();
      // A negative tolerance selects Epsilon·max(rows, columns)·one norm, e.g. 200·Epsilon for a
      // 50×50 matrix of norm 4.
      if (Operations<A>.Sign(tolerance) < 0)
      {
        tolerance = Operations<A>.Multiply(Operations<A>.Multiply(Operations<A>.Epsilon, Operations<A>.FromInt32(Math.Max(base.BaseMatrix.RowCount, base.BaseMatrix.ColumnCount))), base.BaseMatrix.OneNorm());
      }
      // Counts the 1x1 blocks of the block diagonal factor at or above the tolerance; each 2x2
      // block from the pivoting is nonsingular and counts fully.
      var diagonal = this.BlockDiagonalFactor.GetDiagonal(0);
      int rank = 0;
      for (int i = 0; i < diagonal.Length; i++)
      {
        if (this.pivots[i] < 0 || Operations<A>.GreaterThanOrEqual(Operations<A>.Abs(diagonal[i]), tolerance))
        {
          rank++;
        }
      }
      return rank;
    }

    private SymmetricMatrix<A> factors;
    /// <summary>
    /// Pivot codes are read throughout: positive p is a 1×1 block swapped with row p-1, and
    /// nonpositive entries mark 2×2 blocks.
    /// </summary>
    private int[] pivots;
    private A matrixNorm;
  }
}
