/*
 * Adapts a sparse LU decomposition to compressed-column matrices, factoring on first use and
 * solving against sparse or dense right-hand sides. Factorize works on the base matrix or, unless
 * Overwrite is set, on a clone kept in workingMatrix. It picks a column ordering when ordering is
 * BMB.Z and the identity otherwise, and stores the factors and permutations it gets back. The RG
 * solve overloads move the right-hand side into permuted row order, then pass it through the lower
 * factor and then the upper factor.
 */
using System;
using System.Threading;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme
{
  internal class CMB<A> : LUDecomposition<A>
  {
    /// <summary>
    /// tolerance ends as Epsilon times the smaller dimension, e.g. 80·Epsilon for a 100×80 matrix;
    /// pivotThreshold One is the value Decompose uses.
    /// </summary>
    public CMB(SparseMatrix<A> matrix, bool overwrite) : base(matrix, overwrite)
    {
      this.tolerance = Operations<A>.Epsilon;
      this.ordering = BMB.Z;
      this.pivotThreshold = Operations<A>.One;
      this.workspace = new ThreadLocal<A[]>();
      if (null == matrix)
      {
        throw new ArgumentNullException("matrix");
      }
      this.tolerance = Operations<A>.Multiply(Operations<A>.Epsilon, Operations<A>.FromInt32(Math.Min(matrix.RowCount, matrix.ColumnCount)));
    }

    internal BMB Ordering
    {
      get
      {
        return this.ordering;
      }
      set
      {
        this.ordering = value;
      }
    }

    internal A PivotThreshold
    {
      get
      {
        return this.pivotThreshold;
      }
      set
      {
        this.pivotThreshold = value;
      }
    }

    public override void Decompose()
    {
      this.SG(this.pivotThreshold);
    }

    public void SG(A threshold)
    {
      this.Factorize(threshold);
    }

    internal int SingularIndex
    {
      get
      {
        return this.singularIndex;
      }
    }

    /// <summary>
    /// Does nothing and returns false once Done is set. A negative status s marks the matrix
    /// singular and stores -1 - s as SingularIndex, so -3 gives 2. The factors and permutations are
    /// still assigned, and Done is still set.
    /// </summary>
    private bool Factorize(A threshold)
    {
      if (base.Done)
      {
        return false;
      }
      if (null == this.workingMatrix)
      {
        if (base.Overwrite)
        {
          this.workingMatrix = (SparseMatrix<A>)base.BaseMatrix;
        }
        else
        {
          this.workingMatrix = (SparseMatrix<A>)base.BaseMatrix.Clone();
        }
      }
      if (this.workingMatrix is SparseCompressedColumnMatrix<A> sparseCompressedColumnMatrix)
      {
        Permutation rowPermutation;
        Permutation columnPermutation;
        if (this.ordering == BMB.Z)
        {
          columnPermutation = sparseCompressedColumnMatrix.GetColumnOrdering();
        }
        else
        {
          columnPermutation = new Permutation(sparseCompressedColumnMatrix.ColumnCount);
        }
        int status = sparseCompressedColumnMatrix.RG(threshold, columnPermutation, out var lowerTriangularFactor, out var upperTriangularFactor, out rowPermutation);
        if (status < 0)
        {
          this.SetSingular();
          this.singularIndex = -1 - status;
        }
        if (rowPermutation != null)
        {
          this.inverseRowPermutation = rowPermutation.GetInverse();
        }
        if (columnPermutation != null)
        {
          this.inverseColumnPermutation = columnPermutation.GetInverse();
        }
        this.LowerTriangularFactor = lowerTriangularFactor;
        this.UpperTriangularFactor = upperTriangularFactor;
        base.RowPermutation = rowPermutation;
        base.ColumnPermutation = columnPermutation;
      }
      else
      {
        throw new NotSupportedException();
      }
      base.Done = true;
      return true;
    }

    public DenseVector<A> RG(SparseVector<A> rightHandSide)
    {
      DenseVector<A> denseVector = Vector.Create<A>(rightHandSide.Length);
      this.RG(rightHandSide, denseVector);
      return denseVector;
    }

    /// <summary>
    /// values serves as a dense scratch array indexed by row, and result is rebuilt from the count
    /// positions the solve reports in indexes.
    /// </summary>
    internal SparseVector<A> RG(LJB<A> rightHandSide, SparseVector<A> result)
    {
      SparseCompressedColumnMatrix<A>.YIB work = new SparseCompressedColumnMatrix<A>.YIB(result.Length);
      A[] values = new A[((Vector<A>)rightHandSide).Length];
      int[] indexes = new int[values.Length];
      int count = this.RG(rightHandSide, values, indexes, work);
      CU.BB(indexes, 0, count);
      result.fto(count);
      result.SetValue(Operations<A>.Zero);
      for (int i = 0; i < count; i++)
      {
        int index = indexes[i];
        result.RG(values[index], index);
      }
      return result;
    }

    internal int RG(LJB<A> rightHandSide, DenseVector<A> result)
    {
      return this.RG(rightHandSide, result.Storage.Values, new int[result.Length], new SparseCompressedColumnMatrix<A>.YIB(result.Length));
    }

    /// <summary>
    /// Factorize(One) has no effect once the matrix is factored, so a threshold given earlier
    /// through SG is kept. A singular factorization throws before any solving. Each right-hand-side
    /// entry is placed at RowPermutation.Inverse of its row. The count returned from the lower
    /// factor's step is what the upper factor's step starts from.
    /// </summary>
    internal int RG(LJB<A> rightHandSide, A[] values, int[] indexes, SparseCompressedColumnMatrix<A>.YIB work)
    {
      this.Factorize(Operations<A>.One);
      if (this.IsSingular())
      {
        throw new MatrixSingularException();
      }
      NJB<A> nJB = rightHandSide.RF();
      A[] sourceValues = nJB.Values;
      int count = nJB.Count;
      int start = nJB.Z;
      for (int i = 0; i < count; i++)
      {
        int row = base.RowPermutation.Inverse(nJB.O[start + i]);
        indexes[i] = row;
        values[row] = sourceValues[start + i];
      }
      SparseCompressedColumnMatrix<A> lowerFactor = (SparseCompressedColumnMatrix<A>)this.LowerTriangularFactor;
      SparseCompressedColumnMatrix<A> upperFactor = (SparseCompressedColumnMatrix<A>)this.UpperTriangularFactor;
      int lowerCount = lowerFactor.RG(count, indexes, values, work);
      return upperFactor.RG(lowerCount, indexes, values, work);
    }

    private SparseMatrix<A> workingMatrix;
    private Permutation inverseRowPermutation;
    private Permutation inverseColumnPermutation;
    private A tolerance;
    private BMB ordering;
    private A pivotThreshold;
    /// <summary>
    /// Meaningful only after Factorize met a negative status.
    /// </summary>
    private int singularIndex;
    private ThreadLocal<A[]> workspace;
  }
}
