/*
 * Factors a complex band matrix as P·L·U with row pivoting, then reuses the factors to solve
 * systems, invert, count rank and estimate the condition number. Decompose runs once, guarded by
 * Done. The public methods shown here call it before they use the factors, so the band array,
 * bandwidths, pivot vector and one-norm it fills are shared by all of them. The band array follows
 * the LU band routine's layout: U's superdiagonals on top, its diagonal at row lowerBandwidth +
 * upperBandwidth, and L's multipliers below that row.
 */
namespace Extreme {
  using Extreme;
  using Extreme.Collections;
  using Extreme.Mathematics;
  using Mathematics.LinearAlgebra;
  using System;
  
  internal sealed class ComplexBandLUDecomposition<T>: LUDecomposition<Complex<T>> {
    private int lowerBandwidth;
    private int upperBandwidth;
    private Array2D<Complex<T>> storage;
    private PivotVector pivots;
    private T oneNorm;
    private T defaultTolerance;
    
    /// <summary>
    /// The default tolerance is epsilon times the smaller dimension, so a 100 by 80 matrix gets 80
    /// × epsilon.
    /// </summary>
    public ComplexBandLUDecomposition(BandMatrix<Complex<T>> bandMatrix, bool overwrite): base(bandMatrix, overwrite) {
      defaultTolerance = Operations<T>.Epsilon;
      if (bandMatrix == null) {
        throw new ArgumentNullException("bandMatrix{T}");
      }
      defaultTolerance = Operations<T>.Multiply(Operations<T>.Epsilon, Operations<T>.FromInt32(Math.Min(bandMatrix.RowCount, bandMatrix.ColumnCount)));
    }
    
    public override void Decompose() {
      if (Done) return;
      var bandMatrix = BaseMatrix as BandMatrix<Complex<T>>;
      lowerBandwidth = bandMatrix.LowerBandwidth;
      upperBandwidth = bandMatrix.UpperBandwidth;
      if (storage.IsVoid) {
        // The view starts lowerBandwidth rows before the stored band. This leaves lowerBandwidth
        // extra superdiagonal rows, so U can hold lowerBandwidth + upperBandwidth superdiagonals
        // after pivoting. The matrix's own storage is used only when it was allocated with those
        // rows; otherwise a general copy is made.
        if (Overwrite && bandMatrix.Storage.Offset >= lowerBandwidth) storage = ((BandMatrix<Complex<T>>) BaseMatrix).Storage.From(-lowerBandwidth, 0);  else storage = bandMatrix.ToGeneralBandMatrix(true).Storage.From(-lowerBandwidth, 0);
      }
      // The norm is taken before the factorization runs because, with Overwrite, the band array
      // may be the matrix's own storage and is then replaced by the factors. The condition
      // estimate needs the norm of the original matrix.
      oneNorm = bandMatrix.OneNorm().Re;
      // There is one pivot index per elimination step, which gives min(rows, columns) entries.
      pivots = new PivotVector(bandMatrix.RowCount, new int[Math.Min(bandMatrix.RowCount, bandMatrix.ColumnCount)]);
      var info = 0;
      CoreImplementations<T>.Decompositions.BandLUDecompose(bandMatrix.RowCount, bandMatrix.ColumnCount, lowerBandwidth, upperBandwidth, storage, pivots.O, out info);
      // A positive info means an exact zero on U's diagonal. The factors are still kept, but the
      // solve and inverse methods refuse to run.
      if (info > 0) SetSingular();
      RowPermutation = pivots.ToPermutation();
      ColumnPermutation = new Permutation(bandMatrix.ColumnCount);
      // U spans the whole band array down to its diagonal row, so it has lowerBandwidth +
      // upperBandwidth superdiagonals to take the fill-in from row swaps. L begins one row below
      // and has an implicit unit diagonal. For example, with bandwidths 1 and 2, U's diagonal is
      // row 3 and L's multipliers are in row 4.
      UpperTriangularFactor = new BandMatrix<Complex<T>>(MatrixTriangle.Upper, Math.Min(bandMatrix.RowCount, bandMatrix.ColumnCount), bandMatrix.ColumnCount, lowerBandwidth + upperBandwidth, MatrixDiagonal.NonUnitDiagonal, storage);
      LowerTriangularFactor = new BandMatrix<Complex<T>>(MatrixTriangle.Lower, bandMatrix.RowCount, Math.Min(bandMatrix.RowCount, bandMatrix.ColumnCount), lowerBandwidth, MatrixDiagonal.UnitDiagonal, storage.From(lowerBandwidth + upperBandwidth + 1, 0));
      Done = true;
    }
    
    public override Vector<Complex<T>> SolveInto(TransposeOperation operation, Vector<Complex<T>> rightHandSide, Vector<Complex<T>> result) {
      CC.O(this, null);
      CC.O(rightHandSide, "rightHandSide");
      if (BaseMatrix.RowCount != rightHandSide.Length) throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Row);
      Decompose();
      if (IsSingular()) throw new MatrixSingularException();
      if (result == null) result = Vector.Create<Complex<T>>(rightHandSide.Length);
       else if (result.Length != rightHandSide.Length) throw DC.AB("rightHandSide", "result");
      // The right-hand side is copied into the dense form of result and solved in place there as a
      // single column. The last copy writes the solution back into result.
      var dense = result.AsDenseVector();
      rightHandSide.CopyTo(dense);
      var info = 0;
      var values = dense.EG();
      CoreImplementations<T>.Decompositions.BandLUSolve(operation, RowCount, lowerBandwidth, upperBandwidth, 1, storage, pivots.O, values.AsArray2DFrom(0, result.Length), out info);
      dense.EG(values);
      return dense.CopyTo(result);
    }
    
    public override Matrix<Complex<T>> SolveInto(TransposeOperation operation, Matrix<Complex<T>> rightHandSide, Matrix<Complex<T>> result) {
      CC.O(this, null);
      CC.O(rightHandSide, "rightHandSide");
      if (BaseMatrix.RowCount != rightHandSide.RowCount) throw CN.O("rightHandSide");
      Decompose();
      if (IsSingular()) throw new MatrixSingularException();
      if (result == null) result = rightHandSide.CopyTo(Matrix.Create<Complex<T>>(rightHandSide.RowCount, rightHandSide.ColumnCount));
       else rightHandSide.EG<Complex<T>>("rightHandSide", result, "result");
      var dense = result.AsDenseMatrix();
      var info = 0;
      var values = dense.EG();
      CoreImplementations<T>.Decompositions.BandLUSolve(operation, RowCount, lowerBandwidth, upperBandwidth, result.ColumnCount, storage, pivots.O, values, out info);
      dense.EG(values);
      return dense.CopyTo(result);
    }
    
    public override int Rank(Complex<T> tolerance) {
      Decompose();
      var realTolerance = tolerance.Re;
      Decomposition<Complex<T>>.EG<T>(ref realTolerance, BaseMatrix, oneNorm);
      // Row lowerBandwidth + upperBandwidth holds U's diagonal. Rank counts the entries whose
      // magnitude reaches the tolerance, after the call above has adjusted it using the stored
      // one-norm.
      var diagonal = storage.Row(lowerBandwidth + upperBandwidth);
      var rank = 0;
      for (var i = 0; i < Math.Min(RowCount, ColumnCount); i++) if (Operations<T>.GreaterThanOrEqual(diagonal[i].Magnitude, realTolerance)) rank += 1;
      return rank;
    }
    
    public override Matrix<Complex<T>> GetInverse(bool overwriteBaseMatrix) {
      if (BaseMatrix.RowCount != BaseMatrix.ColumnCount) throw new DimensionMismatchException(Resources.GetString("matrixNotSquare"));
      Decompose();
      if (IsSingular()) throw new MatrixSingularException();
      var inverse = DenseMatrix<Complex<T>>.GetIdentity(BaseMatrix.ColumnCount);
      var info = 0;
      CoreImplementations<T>.Decompositions.BandLUSolve(TransposeOperation.None, BaseMatrix.RowCount, lowerBandwidth, upperBandwidth, inverse.ColumnCount, storage, pivots.O, inverse.Storage, out info);
      return inverse;
    }
    
    public override Complex<T> EstimateConditionNumber() {
      Decompose();
      var info = 0;
      var reciprocalCondition = default(T);
      // The routine returns the reciprocal of the one-norm condition number, computed from the
      // factors and the norm of the original matrix. Inverting it gives the condition number.
      CoreImplementations<T>.Decompositions.BandLUEstimateCondition(MatrixNorm.OneNorm, RowCount, lowerBandwidth, upperBandwidth, storage, pivots.O, oneNorm, out reciprocalCondition, out info);
      return (Complex<T>) Operations<T>.Reciprocal(reciprocalCondition);
    }
  }
}
