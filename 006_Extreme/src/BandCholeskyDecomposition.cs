/*
 * Factors a symmetric band matrix as the product of an upper band factor U with its transpose,
 * then uses U for solving, determinant, inverse, condition estimate and rank. TryDecompose takes
 * the matrix's one-norm before factoring, because factoring in place would otherwise destroy the
 * values it needs. It then builds U over the factored storage and keeps Uᵀ as the lower factor.
 * The solve, condition, rank and Factors members call Decompose before they read
 * UpperTriangularFactor. Factors is built on first use and cached in the factors field.
 */
using System;
using System.Collections.ObjectModel;
using Extreme.Collections;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme {
  internal sealed class BandCholeskyDecomposition<T> : CholeskyDecomposition<T> {
    /// <summary>
    /// One-norm of the unfactored matrix, set by TryDecompose; EstimateConditionNumber and the
    /// default tolerance of Rank read it.
    /// </summary>
    T oneNorm;
    ReadOnlyCollection<Matrix<T>> factors;

    public BandCholeskyDecomposition(BandMatrix<T> matrix, Boolean overwrite)
      : base(matrix, overwrite) {
      CF.O(matrix, "matrix");
      return ;
    }
    public override Boolean TryDecompose() {
      if(this.Done) {
        return true;
      }
      BandMatrix<T> matrix=this.BaseMatrix as BandMatrix<T>;
      if(matrix==null) {
        throw new InvalidOperationException("The base matrix of a band "+
          "decomposition must be a band matrix.");
      }
      // Taken here because the factorization below may overwrite matrix.Storage when Overwrite is
      // true.
      this.oneNorm=matrix.OneNorm();
      Int32 info;
      Array2D<T> storage=matrix.Storage;
      if(!this.Overwrite) {
        // Without Overwrite the factorization works on a clone, so the base matrix keeps its
        // values.
        storage=storage.Clone();
      }
      CoreImplementations<T>.Decompositions.BandCholeskyDecompose(
        matrix.SG.StoredTriangle, matrix.RowCount, matrix.UpperBandwidth, 
        storage, out info);
      // A positive info reports a failed factorization; Done stays false and no factor is set.
      if(info>0) {
        return false;
      }

      // Wraps the factored array as an upper band matrix with lower bandwidth 0 and the original
      // upper bandwidth.
      matrix=new BandMatrix<T>(matrix.RowCount, matrix.ColumnCount, 
        0, matrix.UpperBandwidth, storage.Values, storage.Offset, 
        storage.LeadingDimension);
      this.UpperTriangularFactor=matrix;
      // With A = UᵀU, the lower factor is the transpose of the upper one.
      this.LowerTriangularFactor=matrix.Transpose();

      this.Done=true;
      return true;
    }
    public override Vector<T> SolveInto(TransposeOperation operation, 
      Vector<T> rightHandSide, Vector<T> result) {
      CF.O(rightHandSide, "rightHandSide");
      if(this.BaseMatrix.ColumnCount!=rightHandSide.Length) {
        throw new DimensionMismatchException(DimensionType.Length, 
          "rightHandSide", DimensionType.Column);
      }
      this.Decompose();
      if(this.IsSingular()) {
        throw new MatrixSingularException();
      }

      if(result==null) {
        result=Vector.Create<T>(rightHandSide.Length);
      }
      else if(result.Length!=rightHandSide.Length) {
        throw DF.BB("rightHandSide", "result");
      }

      // The right-hand side is copied into the dense result first because the band solve
      // overwrites its input values with the solution.
      DenseVector<T> solution=result.AsDenseVector();
      Vector<T> copy=rightHandSide.CopyTo(solution);

      Int32 info;
      BandMatrix<T> factor=this.UpperTriangularFactor as BandMatrix<T>;
      Array1D<T> values=solution.RG();
      Array2D<T> factorStorage=factor.Storage;

      CoreImplementations<T>.Decompositions.BandCholeskySolve(
        factor.MatrixTriangle, factor.RowCount, factor.UpperBandwidth, 
        1, factorStorage, values.AsArray2DFrom(0, solution.Length), out info);

      solution.RG(values);

      return solution.CopyTo(result);
    }
    public override Matrix<T> SolveInto(TransposeOperation operation, 
      Matrix<T> rightHandSide, Matrix<T> result) {
      CF.O(rightHandSide, "rightHandSide");
      if(this.BaseMatrix.ColumnCount!=rightHandSide.RowCount) {
        throw new DimensionMismatchException(DimensionType.Row, 
          "rightHandSide", DimensionType.Column);
      }
      this.Decompose();
      if(this.IsSingular()) {
        throw new MatrixSingularException();
      }

      if(result==null) {
        result=Matrix.Create<T>(rightHandSide.RowCount, 
          rightHandSide.ColumnCount);
      }
      else {
        rightHandSide.RG<T>("rightHandSide", result, "result");
      }

      DenseMatrix<T> solution=result.AsDenseMatrix();
      Matrix<T> copy=rightHandSide.CopyTo(solution);

      Int32 info;
      BandMatrix<T> factor=this.UpperTriangularFactor as BandMatrix<T>;
      // Every column of the dense result is passed as a right-hand side in one call.
      Array2D<T> values=solution.ftg();
      Array2D<T> factorStorage=factor.Storage;

      CoreImplementations<T>.Decompositions.BandCholeskySolve(
        factor.MatrixTriangle, factor.RowCount, factor.UpperBandwidth, 
        result.ColumnCount, factorStorage, values, out info);

      solution.RG(values);

      return solution.CopyTo(result);
    }
    public override T GetDeterminant() {
      // Since A = UᵀU, det(A) = det(U)²; for example det(U) = 3 gives 9.
      T determinant=this.UpperTriangularFactor.GetDeterminant();
      return Operations<T>.Multiply(determinant, determinant);
    }
    public override Matrix<T> GetInverse(Boolean overwrite) {
      DenseMatrix<T> identity=DenseMatrix<T>.GetIdentity(
        this.BaseMatrix.RowCount);
      // The identity serves as both right-hand side and result, so the solve replaces it with A⁻¹.
      Matrix<T> inverse=this.SolveInto(TransposeOperation.None, identity, 
        identity);
      // The inverse of a symmetric matrix is symmetric, so its upper triangle is enough to build
      // the returned matrix.
      return Matrix.ExtractSymmetric<T>(identity, identity.RowCount, 
        0, 0, MatrixTriangle.Upper);
    }
    public override T EstimateConditionNumber() {
      this.Decompose();
      Int32 info;
      T rcond;
      var factor=this.UpperTriangularFactor as BandMatrix<T>;
      var storage=factor.Storage;
      CoreImplementations<T>.Decompositions.BandCholeskyEstimateCondition(
        factor.MatrixTriangle, factor.RowCount, factor.UpperBandwidth, 
        storage, this.oneNorm, out rcond, out info);
      // The core routine yields a reciprocal condition number, so its reciprocal is returned; for
      // example rcond = 0.01 gives 100.
      return Operations<T>.Reciprocal(rcond);
    }
    public override Int32 Rank(T tolerance) {
      this.Decompose();
      // A negative tolerance selects the default eps·max(rows, columns)·oneNorm; for example 4
      // rows and a norm of 10 give 40·eps.
      if(Operations<T>.Sign(tolerance)<0) {
        tolerance=Operations<T>.Multiply(
          Operations<T>.Multiply(Operations<T>.Epsilon, 
            Operations<T>.FromInt32(Math.Max(
              this.BaseMatrix.RowCount, this.BaseMatrix.ColumnCount))), 
              this.oneNorm);
      }
      Vector<T> diagonal=this.UpperTriangularFactor.GetDiagonal(0);
      Int32 rank=0;
      // Rank counts the diagonal entries of U whose magnitude reaches the tolerance.
      for(Int32 index=0; index<diagonal.Length; index++) {
        if(Operations<T>.GreaterThanOrEqual(
          Operations<T>.Abs(diagonal[index]), tolerance)) {
          rank++;
        }
      }
      return rank;
    }
    public override ReadOnlyCollection<Matrix<T>> Factors {
      get {
        this.Decompose();
        if(this.factors==null) {
          // Ordered as [Uᵀ, U], so the product of the two entries in order gives the base matrix.
          Matrix<T>[] array= {
            this.UpperTriangularFactor.Transpose(), 
            this.UpperTriangularFactor
          };
          this.factors=new ReadOnlyCollection<Matrix<T>>(array);
        }
        return this.factors;
      }
    }
  }
}
