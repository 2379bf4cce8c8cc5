/*
 * Factors complex Hermitian matrices in two ways: a Cholesky factorization A = L·L^H for positive
 * definite input, and a pivoted indefinite factorization with 1x1 and 2x2 diagonal blocks. In each
 * class the factor step runs once and sets Done. Solves, the determinant, the inverse, rank, the
 * condition estimate and the factor list call it first, then read the factored storage, the
 * one-norm and any pivots it left. Both classes factor a shallow copy of the matrix whose data is
 * cloned unless overwriting was requested. They then expose the stored triangle as one factor and
 * its conjugate transpose as the other.
 */
namespace Extreme {
  using Extreme;
  using Extreme.Collections;
  using Extreme.Mathematics;
  using Mathematics.LinearAlgebra;
  using System;
  using System.Collections.ObjectModel;
  using System.Collections.Generic;
  
  /// <summary>
  /// Singularity is judged by the smallest diagonal magnitude of the computed factor, compared
  /// against singularityTolerance.
  /// </summary>
  internal sealed class ComplexCholeskyDecomposition<T>: CholeskyDecomposition<Complex<T>> {
    private T oneNorm;
    private ReadOnlyCollection<Matrix<Complex<T>>> factors = null;
    private T singularityTolerance = Operations<T>.Epsilon;
    
    /// <summary>
    /// Only this constructor scales the tolerance by the dimension, so a 50 by 50 matrix gets 50 ×
    /// epsilon. The two-argument constructor leaves it at plain epsilon.
    /// </summary>
    public ComplexCholeskyDecomposition(HermitianMatrix<Complex<T>> matrix): this(matrix, false) {
      singularityTolerance = Operations<T>.Multiply(Operations<T>.Epsilon, Operations<T>.FromInt32(Math.Min(matrix.RowCount, matrix.ColumnCount)));
    }
    
    public ComplexCholeskyDecomposition(HermitianMatrix<Complex<T>> matrix, bool overwrite): base(matrix, overwrite) {
      if (matrix == null) {
        throw new ArgumentNullException("matrix");
      }
    }
    
    /// <summary>
    /// Prefers the lower factor when it is a triangular matrix and falls back to the upper one. The
    /// solves pass that factor's stored triangle and storage straight to the Cholesky solve.
    /// </summary>
    private TriangularMatrix<Complex<T>> GetStoredFactor(out MatrixTriangle triangle) {
      var factor = LowerTriangularFactor as TriangularMatrix<Complex<T>>;
      triangle = MatrixTriangle.Lower;
      if (factor == null) {
        factor = UpperTriangularFactor as TriangularMatrix<Complex<T>>;
        triangle = MatrixTriangle.Upper;
      }
      return factor;
    }
    
    public override bool TryDecompose() {
      if (Done) return true;
      var matrix = BaseMatrix as HermitianMatrix<Complex<T>>;
      // The norm is read before factoring because, with Overwrite, the matrix's own data receives
      // the factor. The condition estimate needs the original norm.
      oneNorm = matrix.OneNorm().Re;
      matrix = (HermitianMatrix<Complex<T>>) matrix.ShallowCopy();
      // Without Overwrite the data is cloned, so BaseMatrix keeps its values and only the copy is
      // factored.
      if (!Overwrite) matrix.CloneData();
      var info = 0;
      CoreImplementations<T>.Decompositions.CholeskyDecompose(matrix.StoredTriangle, matrix.RowCount, matrix.Storage, out info);
      // A positive info means a leading minor is not positive definite. The method then reports
      // failure and leaves Done unset.
      if (info > 0) {
        return false;
      }
      // A nearly singular matrix still gets its factors; only the flag is set. For example, a
      // smallest diagonal magnitude of 1e-20 against 2 × epsilon marks it singular, yet Done
      // becomes true.
      var minimumDiagonal = Vector.AbsoluteMin(matrix.GetDiagonal(0));
      if (Operations<T>.LessThanOrEqual(minimumDiagonal, singularityTolerance)) SetSingular();
      // The stored triangle holds the factor, and the other factor is its conjugate transpose, so
      // A = L·L^H whichever triangle was stored.
      if (matrix.StoredTriangle == MatrixTriangle.Lower) {
        var lower = matrix.ExtractLowerTriangle();
        LowerTriangularFactor = lower;
        UpperTriangularFactor = lower.ConjugateTranspose();
      } else {
        var upper = matrix.ExtractUpperTriangle();
        UpperTriangularFactor = upper;
        LowerTriangularFactor = upper.ConjugateTranspose();
      }
      Done = true;
      return true;
    }
    
    public override Vector<Complex<T>> SolveInto(TransposeOperation operation, Vector<Complex<T>> rightHandSide, Vector<Complex<T>> result) {
      CC.O(rightHandSide, "rightHandSide");
      if (BaseMatrix.ColumnCount != rightHandSide.Length) throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Column);
      Decompose();
      if (IsSingular()) throw new MatrixSingularException();
      if (result == null) result = Vector.Create<Complex<T>>(rightHandSide.Length);
       else if (result.Length != rightHandSide.Length) throw DC.AB("rightHandSide", "result");
      var dense = result.AsDenseVector();
      rightHandSide.CopyTo(dense);
      var info = 0;
      MatrixTriangle triangle;
      var factor = GetStoredFactor(out triangle);
      var values = dense.EG();
      // The Cholesky solve overwrites the copied right-hand side with the solution, treating it as
      // one column.
      CoreImplementations<T>.Decompositions.CholeskySolve(factor.StoredTriangle, factor.RowCount, 1, factor.Storage, values.AsArray2DFrom(0, dense.Length), out info);
      dense.EG(values);
      return dense.CopyTo(result);
    }
    
    public override Matrix<Complex<T>> SolveInto(TransposeOperation operation, Matrix<Complex<T>> rightHandSide, Matrix<Complex<T>> result) {
      CC.O(rightHandSide, "rightHandSide");
      if (BaseMatrix.ColumnCount != rightHandSide.RowCount) throw new DimensionMismatchException(DimensionType.Row, "rightHandSide", DimensionType.Column);
      Decompose();
      if (IsSingular()) throw new MatrixSingularException();
      if (result == null) result = Matrix.Create<Complex<T>>(rightHandSide.RowCount, rightHandSide.ColumnCount);
       else {
        if (result.RowCount != rightHandSide.RowCount) throw CN.O("rightHandSide", "result");
        if (result.ColumnCount != rightHandSide.ColumnCount) throw CN.V("rightHandSide", "result");
      }
      var dense = result.AsDenseMatrix();
      rightHandSide.CopyTo(dense);
      var info = 0;
      MatrixTriangle triangle;
      var factor = GetStoredFactor(out triangle);
      var values = dense.EG();
      CoreImplementations<T>.Decompositions.CholeskySolve(factor.StoredTriangle, factor.RowCount, result.ColumnCount, factor.Storage, values, out info);
      dense.EG(values);
      return dense.CopyTo(result);
    }
    
    public override Complex<T> GetDeterminant() {
      Decompose();
      // Since A = L·L^H, det A = det L · conj(det L) = |det L|². For example, L with diagonal 2
      // and 3i gives det L = 6i and a determinant of 36.
      return (Complex<T>) LowerTriangularFactor.GetDeterminant().MagnitudeSquared;
    }
    
    public override Matrix<Complex<T>> GetInverse(bool overwrite) {
      Decompose();
      if (IsSingular()) throw new MatrixSingularException();
      // Inverts whichever factor matches the stored triangle. Without overwrite a clone is
      // inverted, so the factors stay valid for later solves. With overwrite the factor's own
      // storage receives the inverse.
      var triangle = UpperTriangularFactor.FG.StoredTriangle;
      TriangularMatrix<Complex<T>> factor;
      if (triangle == MatrixTriangle.Upper) factor = (TriangularMatrix<Complex<T>>) UpperTriangularFactor; else factor = (TriangularMatrix<Complex<T>>) LowerTriangularFactor;
      if (!overwrite) factor = (TriangularMatrix<Complex<T>>) factor.Clone();
      var info = 0;
      CoreImplementations<T>.Decompositions.CholeskyInvert(triangle, factor.RowCount, factor.Storage, out info);
      // The result wraps the inverted storage as a Hermitian matrix that uses the same stored
      // triangle as the factor.
      return new HermitianMatrix<Complex<T>>(factor.RowCount, factor.Storage, ArrayAttributes.Default | ArrayAttributes.Hermitian | ArrayAttributes.V(factor.FG.StoredTriangle) | ArrayAttributes.O(ArrayMutability.MutableValues));
    }
    
    public override Complex<T> EstimateConditionNumber() {
      Decompose();
      var info = 0;
      var reciprocalCondition = default(T);
      var factor = (TriangularMatrix<Complex<T>>) UpperTriangularFactor;
      var triangle = UpperTriangularFactor.FG.StoredTriangle;
      // The estimate uses the upper factor's storage and triangle together with the norm recorded
      // before factoring, and the reciprocal is inverted on return.
      CoreImplementations<T>.Decompositions.CholeskyEstimateCondition(triangle, factor.RowCount, factor.Storage, oneNorm, out reciprocalCondition, out info);
      return (Complex<T>) Operations<T>.Reciprocal(reciprocalCondition);
    }
    
    public override int Rank(Complex<T> tolerance) {
      Decompose();
      var realTolerance = tolerance.Re;
      var baseMatrix = BaseMatrix;
      // The tolerance may be adjusted from the current one-norm of BaseMatrix. Rank then counts
      // L's diagonal magnitudes that reach it.
      Decomposition<Complex<T>>.EG<T>(ref realTolerance, baseMatrix, BaseMatrix.OneNorm().Re);
      var diagonal = LowerTriangularFactor.GetDiagonal(0);
      var rank = 0;
      for (var i = 0; i < diagonal.Length; i++) if (Operations<T>.GreaterThanOrEqual(diagonal[i].Magnitude, realTolerance)) rank++;
      return rank;
    }
    
    public override ReadOnlyCollection<Matrix<Complex<T>>> Factors {
      get {
        Decompose();
        // The list of the two factors is built on first access and the same collection is returned
        // after that.
        if (factors == null) {
          var factorArray = new Matrix<Complex<T>>[] {LowerTriangularFactor, UpperTriangularFactor};
          factors = new ReadOnlyCollection<Matrix<Complex<T>>>(factorArray);
        }
        return factors;
      }
    }
  }

  /// <summary>
  /// factorized holds the factored data in place of the matrix. In pivots, a positive entry marks a
  /// 1x1 diagonal block, and any other value marks the first row of a 2x2 block, which the loops
  /// skip past.
  /// </summary>
  internal class ComplexHermitianIndefiniteDecomposition<T>: SymmetricIndefiniteDecomposition<Complex<T>> {
    private HermitianMatrix<Complex<T>> factorized;
    private int[] pivots;
    private T oneNorm;
    
    public ComplexHermitianIndefiniteDecomposition(Matrix<Complex<T>> matrix, bool overwrite): base(matrix, overwrite) {
    }
    
    public override void Decompose() {
      if (Done) return;
      factorized = BaseMatrix as HermitianMatrix<Complex<T>>;
      // When the input is not a HermitianMatrix, it is read from the lower triangle of its dense
      // form, and its upper triangle is not used.
      if (factorized == null) factorized = HermitianMatrix<Complex<T>>.Extract(BaseMatrix.AsDenseMatrix(), MatrixTriangle.Lower, true);
      factorized = (HermitianMatrix<Complex<T>>) factorized.ShallowCopy();
      if (!Overwrite) factorized.CloneData();
      pivots = new int[factorized.RowCount];
      var info = 0;
      // The one-norm is computed from the storage before it is factored, because factoring
      // replaces it, and the condition estimate needs the original norm.
      oneNorm = LinearAlgebraOperations.HermitianMatrixNorm(MatrixNorm.OneNorm, factorized.StoredTriangle, factorized.RowCount, factorized.Storage);
      CoreImplementations<T>.Decompositions.HermitianDecompose(factorized.StoredTriangle, factorized.RowCount, factorized.Storage, pivots, out info);
      var epsilon = Operations<T>.Epsilon;
      // A zero block reported by the factorization, or a tiny 1x1 pivot, marks the matrix singular.
      // The test of 1x1 pivots uses plain epsilon, without scaling by the dimension.
      if (info > 0) SetSingular();
      // Only 1x1 blocks are tested, and the index jumps over the second row of each 2x2 block. For
      // example, pivots 2, −1, −1, 3 check rows 0 and 3 and skip rows 1 and 2.
      for (var i = 0; i < factorized.RowCount; i++) {
        if (pivots[i] > 0) {
          if (Operations<T>.LessThanOrEqual(factorized[i, i].Magnitude, epsilon)) SetSingular();
        }
        else i++;
      }
      if (factorized.StoredTriangle == MatrixTriangle.Lower) {
        var lower = factorized.ExtractLowerTriangle();
        LowerTriangularFactor = lower;
        UpperTriangularFactor = lower.ConjugateTranspose();
      } else {
        var upper = factorized.ExtractUpperTriangle();
        UpperTriangularFactor = upper;
        LowerTriangularFactor = upper.ConjugateTranspose();
      }
      Done = true;
    }
    
    public override Vector<Complex<T>> SolveInto(TransposeOperation operation, Vector<Complex<T>> rightHandSide, Vector<Complex<T>> result) {
      CC.O(rightHandSide, "rightHandSide");
      if (BaseMatrix.ColumnCount != rightHandSide.Length) throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Column);
      Decompose();
      if (IsSingular()) throw new MatrixSingularException();
      if (result == null) result = Vector.Create<Complex<T>>(rightHandSide.Length);
       else if (result.Length != rightHandSide.Length) throw DC.AB("rightHandSide", "result");
      var dense = result.AsDenseVector();
      rightHandSide.CopyTo(dense);
      var info = 0;
      var values = dense.EG();
      CoreImplementations<T>.Decompositions.HermitianSolve(factorized.StoredTriangle, factorized.RowCount, 1, factorized.Storage, pivots, values.AsArray2DFrom(0, result.Length), out info);
      dense.EG(values);
      return dense.CopyTo(result);
    }
    
    public override Matrix<Complex<T>> SolveInto(TransposeOperation operation, Matrix<Complex<T>> rightHandSide, Matrix<Complex<T>> result) {
      CC.O(rightHandSide, "rightHandSide");
      if (BaseMatrix.ColumnCount != rightHandSide.RowCount) throw new DimensionMismatchException(DimensionType.Row, "rightHandSide", DimensionType.Column);
      Decompose();
      if (IsSingular()) throw new MatrixSingularException();
      if (result == null) result = Matrix.Create<Complex<T>>(rightHandSide.RowCount, rightHandSide.ColumnCount);
       else {
        if (result.RowCount != rightHandSide.RowCount) throw CN.O("rightHandSide", "result");
        if (result.ColumnCount != rightHandSide.ColumnCount) throw CN.V("rightHandSide", "result");
      }
      var dense = result.AsDenseMatrix();
      rightHandSide.CopyTo(dense);
      var info = 0;
      var values = dense.EG();
      CoreImplementations<T>.Decompositions.HermitianSolve(factorized.StoredTriangle, factorized.RowCount, result.ColumnCount, factorized.Storage, pivots, values, out info);
      dense.EG(values);
      return dense.CopyTo(result);
    }
    
    public override Complex<T> GetDeterminant() {
      Decompose();
      // The determinant is the product of the block determinants of D. A 1x1 block contributes its
      // diagonal entry. A 2x2 block [[a, b], [conj b, c]] contributes a·c − |b|²; for example, a =
      // 2, c = 3 and b = 1 + i give 6 − 2 = 4.
      var determinant = Operations<Complex<T>>.One;
      for (var n = factorized.RowCount, i = 0; i < n; i++) {
        if (pivots[i] > 0) {
          determinant = Operations<Complex<T>>.Multiply(determinant, factorized[i, i]);
        }
        else {
          determinant = Operations<Complex<T>>.Multiply(determinant, Operations<Complex<T>>.Subtract(Operations<Complex<T>>.Multiply(factorized[i, i], factorized[i + 1, i + 1]), (Complex<T>) factorized[i, i + 1].MagnitudeSquared));
          i++;
        }
      }
      return determinant;
    }
    
    public override Matrix<Complex<T>> GetInverse(bool overwrite) {
      Decompose();
      if (IsSingular()) throw new MatrixSingularException();
      // Without overwrite a clone is inverted, so later solves still see the factors. With
      // overwrite, factorized itself is replaced by the inverse.
      var inverse = factorized;
      if (!overwrite) inverse = (HermitianMatrix<Complex<T>>) factorized.Clone();
      var info = 0;
      CoreImplementations<T>.Decompositions.HermitianInvert(factorized.StoredTriangle, factorized.RowCount, inverse.Storage, pivots, out info);
      return inverse;
    }
    
    public override Complex<T> EstimateConditionNumber() {
      Decompose();
      var info = 0;
      var reciprocalCondition = Operations<T>.Zero;
      CoreImplementations<T>.Decompositions.HermitianEstimateCondition(factorized.StoredTriangle, factorized.RowCount, factorized.Storage, pivots, oneNorm, out reciprocalCondition, out info);
      // The routine yields the reciprocal of the one-norm condition number, and inverting it gives
      // the estimate.
      return Operations<Complex<T>>.Reciprocal((Complex<T>) reciprocalCondition);
    }
    
    public override int Rank(Complex<T> tolerance) {
      Decompose();
      var realTolerance = tolerance.Re;
      // A negative tolerance is replaced by epsilon × max(rows, columns) × one-norm; for example,
      // a 10 by 10 matrix with norm 4 gives 40 × epsilon. Entries count only when their magnitude
      // is strictly greater than the tolerance.
      if (Operations<T>.Sign(realTolerance) < 0) realTolerance = Operations<T>.Multiply(Operations<T>.Multiply(Operations<T>.Epsilon, Operations<T>.FromInt32(Math.Max(BaseMatrix.RowCount, BaseMatrix.ColumnCount))), BaseMatrix.OneNorm().Re);
      var diagonal = LowerTriangularFactor.GetDiagonal(0);
      var rank = 0;
      for (var i = 0; i < diagonal.Length; i++) if (Operations<T>.Compare(diagonal[i].Magnitude, realTolerance) > 0) rank++;
      return rank;
    }
  }
}
