using System;
using System.Collections.Generic;
using Extreme.Mathematics;
using Extreme.Mathematics.Optimization;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme
{
  /// <summary>
  /// Maintains a sparse LU factorization of the basis matrix, updated with eta columns between refactorizations.
  /// </summary>
  internal partial class UGB : WFB
  {
    /// <summary>
    /// Average nonzeros per column of L plus U, using integer division, for example 700 nonzeros
    /// over 200 columns gives 3.
    /// </summary>
    private int _avgNonzeros;
    private CMB<double> _sparseDecomposition;
    private SparseCompressedColumnMatrix<double> _sparseDecompositionTranspose;
    private EtaMatrix _vectorEta;
    private SparseCompressedColumnMatrix<double> _startingBasis;
    private double _regularization;
    private DenseVector<double> _ftranTemporary;
    private int[] _vectorY;
    private SparseCompressedColumnMatrix<double>.YIB _scatteredPermutationVector;

    /// <summary>
    /// Initializes a new instance of the <see cref="UGB"/> class for the specified program.
    /// </summary>
    /// <param name="program">The linear program to solve.</param>
    public UGB(DualSimplexSolver program)
      : base(program)
    {
      // Passed to the decomposition through SG on every refactorization.
      _regularization = 1;
      _vectorY = new int[program.RowCount];
    }
    public override void O(WFB basisUpdate)
    {
      base.O(basisUpdate);
      // The scratch index array must match the new basis dimension, or the sparse solve in DB
      // would index past its end.
      _vectorY = new int[basisUpdate.BasisSize];
    }
    public override bool AB
    {
      get
      {
        if (_sparseDecomposition == null)
        {
          throw new InvalidOperationException();
        }
        return _sparseDecomposition.IsSingular();
      }
    }
    public override void CB()
    {
      base.CB();

      singularFactorizations++;
      // Each call raises the singular count and shortens the refactorization period. For example, with
      // a period of 120 and the count going from 1 to 2, delta is 40, the period drops to 80 and the
      // update count moves up by 40.
      int delta = RefactorizationFrequency / (1 + singularFactorizations);
      int initialValue = UpdateCount;
      RefactorizationFrequency = RefactorizationFrequency - delta;
      IB(initialValue + delta);
    }
    
    public override int BB()
    {
      return _startingBasis.ColumnCount;
    }
    
    public override bool GB(int colummIndex, int leavingVariableIndex, Vector<double> updateVector)
    {
      LB();
      // Once the update count reaches the period, this returns true without storing the eta
      // column, so the column is not added to the eta file.
      if (UpdateCount >= RefactorizationFrequency)
      {
        return true;
      }

      SparseVector<double> sparseUpdateVector = updateVector as SparseVector<double>;
      if (!(updateVector is SparseVector<double>))
      {
        sparseUpdateVector = updateVector.ToSparseVector();
      }

      _vectorEta.PutEtaColumn(sparseUpdateVector, colummIndex);
      return false;
    }
    /// <summary>
    /// Gets the sparse representation of the basis for the system
    /// </summary>
    /// <param name="location">The matrix in which to store the sparse representation of the basis. If <c>location</c> is null,
    /// then a new matrix is created.</param>
    /// <returns>The sparse matrix representation of the basis.</returns>
    private SparseCompressedColumnMatrix<double> BasisToSparse(SparseCompressedColumnMatrix<double> location)
    {
      int basisDimension = aqp.RowCount;
      int nonzeroCount = 0;
      for (int i = 0; i < basisDimension; i++)
      {
        // The summed column nonzeros size the storage up front, so the copy loop below does not
        // grow it.
        nonzeroCount += aqp.columns[HB(i)].NonzeroCount;
      }

      if (location == null)
        location = Matrix.CreateSparse<double>(basisDimension, basisDimension, nonzeroCount);
      else
        location.EnsureCapacity(nonzeroCount);

      // Make sure there are no values in the matrix
      location.SG();

      // Copy the columns of the constraint matrix that are the basic variables into the new matrix
      for (int j = 0; j < basisDimension; j++)
      {
        location.RG(j, aqp.columns[HB(j)] as LJB<double>);
      }
      
      return location;
    }

    /// <summary>
    /// Refreshes the factorization of the basis matrix.
    /// </summary>
    protected override void FB()
    {
      _startingBasis = BasisToSparse(_startingBasis);
      _sparseDecomposition = (CMB<double>)_startingBasis.GetLUDecomposition(true);

      // Integer division: 250 nonzeros over 100 columns gives 2, so very sparse bases set RG to
      // 10.
      if (_startingBasis.NonzeroCount / _startingBasis.ColumnCount < 3)
      {
        _sparseDecomposition.PivotThreshold = 10;
      }
      _sparseDecomposition.SG(_regularization);

      HB(_sparseDecomposition.ColumnPermutation);
      int luNonzeros = _sparseDecomposition.LowerTriangularFactor.NonzeroCount + _sparseDecomposition.UpperTriangularFactor.NonzeroCount;
      _avgNonzeros = luNonzeros / _sparseDecomposition.BaseMatrix.ColumnCount;
      // On a singular result, the singular count is raised and the method returns early. The transpose, the period,
      // the eta reset and KB are skipped, so they keep their earlier state.
      if (_sparseDecomposition.IsSingular())
      {
        singularFactorizations++;
        return;
      }
      _sparseDecompositionTranspose = (SparseCompressedColumnMatrix<double>)_sparseDecomposition.UpperTriangularFactor.Transpose();

      // Determine the refactorization period based on the number of constraints
      int dim = aqp.RowCount;
      // The refactorization period becomes smaller with ever-increasing instability
      RefactorizationFrequency = Math.Min(LinearProgram.ThresholdLow + dim / LinearProgram.ThresholdHigh, 1800)
        / (1 + Math.Min(10, singularFactorizations + 1) / 2);
      // Room for the period + 2 eta columns, since GB stops adding columns once the update count reaches the period.
      if (_vectorEta == null)
      {
        _vectorEta = new EtaMatrix(RefactorizationFrequency + 2, (double)_startingBasis.NonzeroCount / _startingBasis.ColumnCount);
      }
      else
      {
        _vectorEta.Reset();
      }

      KB();
    }
    /// <summary>
    /// Gets the vector used for ftran and btran operations.
    /// </summary>
    /// <returns>The dense vector used for ftran and btran operations.</returns>
    private DenseVector<double> FtranTemporary()
    {
      if (_ftranTemporary == null)
      {
        _ftranTemporary = Vector.Create<double>(aqp.RowCount);
      }
      return _ftranTemporary;
    }
    public override void DB(Vector<double> updateVector, Vector<double> resultingVector)
    {
      SparseVector<double> sparseResult = resultingVector as SparseVector<double>;
      // The work vector
      DenseVector<double> tempVector = resultingVector as DenseVector<double>;

      // If the right-hand side is sparse and its nonzero density is low, use the sparse
      // triangular solver. This usually avoids scanning large parts of the vector, which
      // causes more cache misses.
      bool solved = false;
      if (updateVector.IsSparse)
      {
        const double _sparsityThreshold = 0.02;
        // For example, a length of 1000 takes this path only with at most 20 nonzeros.
        if (updateVector.NonzeroCount < 1 + _sparsityThreshold * updateVector.Length)
        {
          if (tempVector == null)
          {
            tempVector = FtranTemporary();
          }
          else
          {
            // The sparse solver writes only the positions it reaches, so a reused output vector
            // must start all zero.
            tempVector.SetValue(0);
          }
          if (_scatteredPermutationVector == null)
          {
            _scatteredPermutationVector = new SparseCompressedColumnMatrix<double>.YIB(tempVector.Length);
          }
          _sparseDecomposition.RG(updateVector as LJB<double>, tempVector.Storage.Values, _vectorY, _scatteredPermutationVector);
          solved = true;
        }
      }
      
      // Otherwise do it the usual way
      if (!solved)
      {
        if (tempVector == null)
        {
          tempVector = FtranTemporary();
        }
        updateVector.CopyTo(tempVector);
        tempVector.PermuteInPlace(_sparseDecomposition.RowPermutation);

        // RHS is now permuted in 'tempVector'
        _sparseDecomposition.LowerTriangularFactor.Solve(tempVector, true);
        _sparseDecomposition.UpperTriangularFactor.Solve(tempVector, true);
      }

      // And solve FTRAN
      double[] results = tempVector.Storage.Values;
      // The eta columns are applied after the LU solve because they record pivots made after the
      // factorization.
      _vectorEta.Ftran(results);

      // When the caller passed a dense vector, the work was done in place and nothing is left to
      // move.
      if (ReferenceEquals(tempVector, resultingVector))
      {
        return;
      }

      // Move the result so it is in the output vector
      if (sparseResult != null)
      {
        // We want to get rid of the small values from the work vector in order to
        // keep the result vector sparse.
        sparseResult.SetValue(0.0);
        double[] values = tempVector.Storage.Values;
        // Each read entry is zeroed so the shared temporary is all zero for the next call. Values
        // below 1e-14 in magnitude are dropped.
        for (int i = 0; i < values.Length; i++)
        {
          double value = values[i];
          if (value != 0)
          {
            values[i] = 0;
            if (Math.Abs(value) >= 1e-14)
            {
              sparseResult.RG(value, i);
            }
          }
        }          
      }
      else
      {
        tempVector.CopyTo(resultingVector);
      }
    }
    public override void EB(Vector<double> updateVector, Vector<double> resultingVector)
    {
      DenseVector<double> tempResult = resultingVector as DenseVector<double>;
      if (tempResult == null)
      {
        // Only the nonzeros are written, which relies on the shared temporary already being all
        // zero from earlier calls.
        tempResult = FtranTemporary();
        // Copy the nonzero elements manually, setting existing elements to zero each time is too expensive.
        foreach (IndexValuePair<double> item in updateVector.NonzeroElements)
        {
          tempResult.SetValue(item.Value, item.Index);
        }
      }
      else
      {
        updateVector.CopyTo(tempResult);
      }

      // BTRAN takes the factors in the reverse of FTRAN order: eta first, then the transpose of U,
      // then the transpose of L, and the row permutation last.
      double[] results = tempResult.Storage.Values;

      // First apply BTRAN to the Eta matrix
      _vectorEta.Btran(results);

      // Solve Ut x = z
      _sparseDecompositionTranspose.Solve(tempResult, true);
      
      // Solve Lt x = y, where y is the result of the last operation
      _sparseDecomposition.LowerTriangularFactor.SolveTranspose(tempResult, true);

      SparseVector<double> sparseResult = resultingVector as SparseVector<double>;
      if (sparseResult != null)
      {
        // We want to get rid of the small values from the work vector in order to
        // keep the result vector sparse.
        Permutation rowPermutation = _sparseDecomposition.RowPermutation;
        sparseResult.SetToZero();
        double[] values = tempResult.Storage.Values;
        for (int i = 0; i < values.Length; i++)
        {
          double value = values[i];
          if (value != 0)
          {
            values[i] = 0;
            if (Math.Abs(value) > 1e-14)
            {
              // The row permutation is applied while scattering, so there is no separate permute
              // pass on this path.
              sparseResult.RG(value, rowPermutation[i]);
            }
          }
        }
      }
      else
      {
        // Apply the row permutation to the result
        tempResult.Permute(_sparseDecomposition.RowPermutation, true);
      }

    }
    /// <summary>
    /// Stores the eta columns of the basis updates since the last refactorization.
    /// </summary>
    class EtaMatrix
    {
      private double[] _vectorValue;
      private int[] _vectorIndex;
      private int[] _permutation;
      private int[] _indexList;
      private int _storageCount;

      public EtaMatrix(int startingBasisDimension, double averageNonZeros)
      {
        // The initial guess is (3 + average column nonzeros) slots per column; PutEtaColumn grows
        // the arrays when this runs out.
        int size = (int)(startingBasisDimension * (3 + averageNonZeros));
        _vectorValue = new double[size];
        _vectorIndex = new int[size];
        _permutation = new int[startingBasisDimension];
        _indexList = new int[startingBasisDimension];
      }
      public void Reset()
      {
        _storageCount = 0;
      }
      public void PutEtaColumn(SparseVector<double> updateVector, int colummIndex)
      {
        // Increase the storage capacity if there isn't enough space to store the added vector
        int indexListIndex = _indexList[_storageCount];
        int nonzeroCount = updateVector.NonzeroCount;
        if (indexListIndex + nonzeroCount > _vectorValue.Length)
        {
          Array.Resize(ref _vectorValue, Math.Max(indexListIndex + nonzeroCount, 2 * _vectorValue.Length));
          Array.Resize(ref _vectorIndex, Math.Max(indexListIndex + nonzeroCount, 2 * _vectorValue.Length));
        }

        // Now copy the vector values and indices into the eta matrix (stored as columns)

        NJB<double> part = ((LJB<double>)updateVector).RF();
        Array.Copy(part.O, part.Z, _vectorIndex, indexListIndex, nonzeroCount);
        Array.Copy(part.Values, part.Z, _vectorValue, indexListIndex, nonzeroCount);

        // Negate all elements in the vector except those in the pivot column. 
        int end = indexListIndex + nonzeroCount;
        // The pivot entry p becomes 1/p - 1 and every other entry v becomes -v/p. For example,
        // with p = 2 and v = 4, they become -0.5 and -2. Storing the eta column minus the identity
        // lets Ftran and Btran add onto the existing entry.
        double norm = 1.0 / updateVector[colummIndex];
        for (int i = indexListIndex; i < end; i++)
        {
          if (_vectorIndex[i] == colummIndex)
          {
            _vectorValue[i] = norm - 1;
          }
          else
          {
            _vectorValue[i] *= -norm;
          }
        }

        // Each column's pivot row is kept so the solves know which entry drives that column.
        _permutation[_storageCount] = colummIndex;
        _storageCount++;
        _indexList[_storageCount] = indexListIndex + nonzeroCount;
      }
      public void Ftran(double[] result)
      {
        double[] vectorValue = _vectorValue;
        int[] vectorIndex = _vectorIndex;
        int[] permutation = _permutation;
        int[] indexList = _indexList;
        int storageCount = _storageCount;

        // The columns are packed back to back, so i runs on from one column into the next without
        // a reset.
        int i = 0;

        for (int n = 0; n < storageCount; n++)
        {
          int pivotIndex = permutation[n];
          int lineEndIndex = indexList[n + 1];
          // The pivot entry is read before the loop, because the loop may also update
          // result[pivotIndex].
          double temp = result[pivotIndex];

          while (i < lineEndIndex)
          {
            result[vectorIndex[i]] += temp * vectorValue[i];
            i++;
          }
        }
      }
      public void Btran(double[] result)
      {
        int[] indexList = _indexList;
        int[] permutation = _permutation;

        int previousIndex = indexList[_storageCount];
        // Btran walks the columns newest first, the reverse of the Ftran order.
        for (int n = _storageCount - 1; n >= 0; n--)
        {
          int pivotIndex = permutation[n];
          int stopIndex = previousIndex;
          previousIndex = indexList[n];
          double temp = 0;
          for (int i = previousIndex; i < stopIndex; i++)
          {
            temp += result[_vectorIndex[i]] * _vectorValue[i];
          }
          result[pivotIndex] += temp;
        }
      }
    }
  }
}
