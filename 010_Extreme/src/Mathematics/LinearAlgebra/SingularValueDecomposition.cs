namespace Extreme.Mathematics.LinearAlgebra {
  using System;
  using System.Collections.ObjectModel;

  /// <summary>
  /// Defines an abstract base class for singular value decomposition of a
  /// matrix.
  /// </summary>
  /// <typeparam name="T">
  /// The type of the matrix elements.
  /// </typeparam>
  /// <remarks>
  /// <para>
  /// A matrix <b>A</b> with <i>m</i> rows and <i>n</i> columns can be
  /// decomposed as
  /// <div style="margin: 1em">
  ///   <b>A</b> = <b>USV</b><sup>H</sup>
  /// </div>
  /// where <b>S</b> is a diagonal matrix with <i>p</i> = min (<i>m</i>, <i>n</i>)
  /// diagonal elements, <b>U</b> is a matrix with <i>m</i> rows and
  /// <i>p</i> columns, and <b>V</b> a matrix with <i>n</i> rows and
  /// <i>p</i> columns, such that <b>U</b><sup>H</sup> <b>U</b> and
  /// <b>V</b><sup>H</sup> <b>V</b> = <b>I</b><sub>p</sub>.
  /// The upper index H denotes the conjugate transpose, which in the case
  /// of real matrix values is the same as the ordinary transpose.
  /// </para><para>
  /// The singular values &sigma;<i><subscript>i</subscript></i>
  /// are listed in descending order in the matrix <b>S</b> and are the
  /// square roots of the eigenvalues of the matrix <b>A</b><sup>H</sup><b>A</b>,
  /// so they are all real and nonnegative.
  /// The columns of <b>U</b> and <b>V</b> form the left and right
  /// singular vectors, respectively.
  /// </para><para>
  /// Unlike the eigenvalue problem, the singular value problem, and hence this
  /// decomposition, always has a solution. You can solve an overdetermined
  /// linear system by least squares regression using the
  /// <see cref="LeastSquaresSolve"/> method. The
  /// corresponding matrix decomposition can be found under the property
  /// <see cref="Decomposition.Factors"/>.
  /// </para>
  /// </remarks>
  public abstract class SingularValueDecomposition<T> : Decomposition<T> {

    /// <summary>
    /// Singular values in descending order; the condition number, rank, solves and pseudo-inverse
    /// all rely on that order.
    /// </summary>
    Vector<T> singularValues;
    /// <summary>
    /// Cached diagonal form of the singular values, built on first use and cleared whenever the
    /// values are replaced.
    /// </summary>
    DiagonalMatrix<T> singularValueMatrix;
    Matrix<T> leftSingularVectors;
    Matrix<T> rightSingularVectors;

    /// <summary>
    /// Flags for the factors Decompose should compute; they only have an effect while the
    /// decomposition has not yet run.
    /// </summary>
    SingularValueDecompositionFactors requestedFactors = SingularValueDecompositionFactors.All;

    /// <summary>
    /// Cached read-only list returned by Factors, built once after a full decomposition.
    /// </summary>
    ReadOnlyCollection<Matrix<T>> factorList;

    /// <summary>
    /// Initializes a new instance of the <see cref="SingularValueDecomposition"/>
    /// class with its decomposition factors.
    /// The argument <paramref name="overwrite"/> is used to specify
    /// whether matrix A data should be overwritten with the factorization data
    /// during the decomposition.
    /// </summary>
    /// <param name="matrix">
    /// The matrix to be factorized.
    /// </param>
    /// <param name="overwrite">
    /// <c>true</c> if the original matrix data should be overwritten;
    /// otherwise, <c>false</c>.
    /// </param>
    public SingularValueDecomposition(DenseMatrix<T> matrix, bool overwrite)
      : this(matrix, SingularValueDecompositionFactors.All, overwrite) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="SingularValueDecomposition"/>
    /// class with the specified decompositon factors.
    /// </summary>
    /// <param name="matrix">
    /// The matrix to be factorized.
    /// </param>
    /// <param name="requestedFactors">
    /// The factors to compute.
    /// </param>
    /// <param name="overwrite">
    /// <c>true</c> if the original matrix data should be overwritten;
    /// otherwise, <c>false</c>.
    /// </param>
    public SingularValueDecomposition(
      DenseMatrix<T> matrix,
      SingularValueDecompositionFactors requestedFactors,
      bool overwrite)
      : base(matrix, overwrite) {
      // Stored only; the factors are computed later when Decompose runs.
      this.requestedFactors = requestedFactors;
    }

    /// <summary>
    /// Gets or sets the factors to calculate when performing a decompostion.
    /// </summary>
    /// <value>
    /// A combination of <see cref="SingularValueDecompositionFactors"/> flags specifying
    /// the factors to calculate.
    /// </value>
    public SingularValueDecompositionFactors RequestedFactors {
      get { return requestedFactors; }
      set {
        // Once the decomposition has run, the computed factors cannot change, so a new request is
        // rejected rather than silently ignored.
        if (Done)
          throw new InvalidOperationException();
        requestedFactors = value;
      }
    }

    /// <summary>
    /// Gets the singular values of the matrix.
    /// </summary>
    /// <value>
    /// The singular values of the decompostion.
    /// </value>
    public Vector<T> SingularValues {
      get {
        Decompose();

        return singularValues;
      }
      protected set {
        singularValues = value;
        // Drop the cached diagonal matrix so the next read of SingularValueMatrix rebuilds it from
        // the new values.
        singularValueMatrix = null;
      }
    }

    /// <summary>
    /// Gets a diagonal matrix with the singular values on the diagonal
    /// in descending order.
    /// </summary>
    /// <value>
    /// A <see cref="DiagonalMatrix{T}"/> containing the singular values.
    /// </value>
    public DiagonalMatrix<T> SingularValueMatrix {
      get {
        Decompose();

        // Built lazily with the shape of the base matrix and the singular values on its diagonal.
        if (singularValueMatrix == null) {
          singularValueMatrix
            = Matrix.CreateDiagonal(
              BaseMatrix.RowCount,
              BaseMatrix.ColumnCount,
              singularValues);
        }
        return singularValueMatrix;
      }
    }

    /// <summary>
    /// Gets a matrix whose columns are the left singular vectors.
    /// </summary>
    /// <value>
    /// A matrix with <see cref="BaseMatrix.RowCount"/> rows and
    /// <see cref="BaseMatrix.ColumnCount"/> columns, containing the
    /// left singular vectors of the matrix.
    /// </value>
    public Matrix<T> LeftSingularVectors {
      get {
        // The flag is added only before decomposing. After that, the stored field is returned as
        // it stands.
        if (!Done) {
          requestedFactors |= SingularValueDecompositionFactors.LeftSingularVectors;
          Decompose();
        }
        return leftSingularVectors;
      }
      protected set {
        leftSingularVectors = value;
      }
    }

    /// <summary>
    /// Gets a matrix whose columns are the right singular vectors.
    /// </summary>
    /// <value>
    /// A matrix with <see cref="BaseMatrix.ColumnCount"/> rows and
    /// <see cref="BaseMatrix.ColumnCount"/> columns, containing the
    /// right singular vectors of the matrix.
    /// </value>
    public Matrix<T> RightSingularVectors {
      get {
        // Same rule as for the left vectors: only a pending decomposition can still be asked to
        // compute these.
        if (!Done) {
          requestedFactors |= SingularValueDecompositionFactors.RightSingularVectors;
          Decompose();
        }
        return rightSingularVectors;
      }
      protected set {
        rightSingularVectors = value;
      }
    }

    /// <summary>
    /// Estimates the condition number of the matrix.
    /// </summary>
    public override T EstimateConditionNumber() {
      Decompose();

      // Largest over smallest singular value, e.g. 8 and 0.5 give 16. The last element is the
      // smallest because of the descending order.
      return Operations<T>.Divide(singularValues[0], singularValues[singularValues.Length - 1]);
    }

    /// <summary>
    /// Returns the determinant of the matrix.
    /// </summary>
    /// <returns>
    /// A number of type <typeparamref name="T"/> giving the
    /// determinant.
    /// </returns>
    public override T GetDeterminant() {
      if (Done && (leftSingularVectors == null || rightSingularVectors == null))
        throw new InvalidOperationException();
      // The sign or phase comes from the singular vectors, so both sides are requested before
      // decomposing.
      if (!Done)
        requestedFactors |= SingularValueDecompositionFactors.All;
      Decompose();

      // det U times the conjugate of det V times all singular values, e.g. det U = 1, det V = -1
      // and 3, 2 and 0.5 give -3.
      T determinant = Operations<T>.Multiply(leftSingularVectors.GetDeterminant(),
        Operations<T>.Conjugate(rightSingularVectors.GetDeterminant()));

      for (int i = 0; i < singularValues.Length; i++)
        determinant = Operations<T>.Multiply(determinant, singularValues.GetValue(i));

      return determinant;
    }

    /// <summary>
    /// Returns the inverse of the matrix.
    /// </summary>
    public override Matrix<T> GetInverse(bool overwrite) {
      CC.RequireNotNull(this, null);
      if (Done && (leftSingularVectors == null || rightSingularVectors == null))
        throw new InvalidOperationException();
      // Sets the request only before decomposing, so factors already computed stay available.
      // The inverse below uses both the left and the right vectors.
      if (!Done)
        requestedFactors = SingularValueDecompositionFactors.Thin;
      Decompose();

      // Checked before the loop, because each term takes the reciprocal of a singular value.
      if (IsSingular())
        throw new MatrixSingularException();

      // The inverse has the transposed shape: ColumnCount rows and RowCount columns.
      DenseMatrix<T> result = Matrix.Create<T>(BaseMatrix.ColumnCount, BaseMatrix.RowCount);

      // Accumulates the sum of (1/sigma_i) v_i u_i^H over all singular triplets, one rank-one
      // update per index.
      for (int i = result.RowCount - 1; i >= 0; i--)
        result.AddConjugateOuterProductInPlace(
          Operations<T>.Reciprocal(singularValues[i]),
          rightSingularVectors.GetColumn(i),
          leftSingularVectors.GetColumn(i));

      return result;
    }

    /// <summary>
    /// Determines the numerical rank of the matrix.
    /// </summary>
    /// <param name="tolerance">
    /// The tolerance to use in the estimation of the rank.
    /// </param>
    /// <returns>
    /// The numerical rank of the matrix.
    /// </returns>
    public override int Rank(T tolerance) {
      Decompose();
      // A negative tolerance selects the default eps * max(rows, columns) * sigma_0. For doubles,
      // a 100 by 50 matrix with sigma_0 = 10 gives about 2.2e-16 * 100 * 10 = 2.2e-13.
      if (Operations<T>.Sign(tolerance) < 0)
        tolerance = Operations<T>.Multiply(
          Operations<T>.Multiply(
            Operations<T>.Epsilon,
            Operations<T>.FromInt32(Math.Max(BaseMatrix.RowCount, BaseMatrix.ColumnCount))),
          singularValues.GetValue(0));

      int rank = 0;
      // Counts leading singular values at or above the tolerance. Because the values are
      // descending, the first smaller value ends the count, and an empty vector gives rank 0.
      while (rank < singularValues.Length && Operations<T>.GreaterThanOrEqual(singularValues.GetValue(rank), tolerance))
        rank++;

      return rank;
    }

    /// <summary>
    /// Sets the numerical rank of the matrix, setting some or all numerically
    /// zero singular values to zero.
    /// </summary>
    /// <param name="rank">
    /// The rank to set to set the matrix to. The rank must be between 0 and
    /// 1 + min(rows, columns).
    /// </param>
    public void SetRank(int rank) {
      CC.RequireInRange(rank, 0, 1 + Math.Min(RowCount, ColumnCount), "rank");
      Decompose();

      T value = Operations<T>.Zero;
      // Zeroes every singular value from index rank onward in the stored vector, so later calls to
      // Rank, the solves and the pseudo-inverse see the reduced values.
      for (int i = rank; i < SingularValues.Length; i++)
        SingularValues[i] = value;
    }

    /// <summary>
    /// Solves a linear system using least squares.
    /// </summary>
    /// <param name="rightHandSide">
    /// The right hand side vector.
    /// </param>
    /// <param name="result">
    /// The vector to store the result.
    /// </param>
    public override Vector<T> LeastSquaresSolveInto(Vector<T> rightHandSide, Vector<T> result) {
      CC.RequireNotNull(rightHandSide, "rightHandSide");
      if (BaseMatrix.RowCount != rightHandSide.Length)
        throw ExceptionHelper.Create.NumberOfRowsMustMatch("rightHandSide");

      if (result != null) {
        if (BaseMatrix.ColumnCount != result.Length)
          throw ExceptionHelper.Create.NumberOfColumnsMustMatch("result");
      }
      else {
        result = Vector.Create<T>(BaseMatrix.ColumnCount);
        // The solution is indexed like the columns of the base matrix, since x has one entry per
        // column.
        result.Index = BaseMatrix.ColumnIndex;
      }

      // Set before Decompose, so it only matters if the decomposition has not run yet.
      requestedFactors = SingularValueDecompositionFactors.LeftSingularVectors;
      Decompose();

      // Rank() is called without a tolerance, so only the leading rank triplets take part and
      // near-zero singular values are never divided by.
      int rank = Rank();

      // Keep the first rank columns of U and V, giving the truncated factors U_r and V_r.
      Matrix<T> leftVectors = LeftSingularVectors.GetSubmatrix(0, leftSingularVectors.RowCount - 1, 0, rank - 1);
      Matrix<T> rightVectors = RightSingularVectors.GetSubmatrix(0, rightSingularVectors.RowCount - 1, 0, rank - 1);
      Vector<T> singularValues = SingularValues.GetSlice(0, rank - 1);

      // Computes x = V_r S_r^-1 U_r^H b in three steps. For example, U_r^H b = (6, 1) and sigma =
      // (3, 0.5) give (2, 2) before the product with V_r.
      Vector<T> left = Matrix.Multiply(leftVectors, TransposeOperation.ConjugateTranspose, rightHandSide);
      left.ElementwiseDivideInPlace(singularValues);

      return Matrix.MultiplyInto(rightVectors, TransposeOperation.None, left, result);
    }

    /// <summary>
    /// Solves a linear system using least squares.
    /// </summary>
    /// <param name="rightHandSide">
    /// The right hand side vector.
    /// </param>
    /// <param name="result">
    /// The vector to store the result.
    /// </param>
    public override Matrix<T> LeastSquaresSolveInto(Matrix<T> rightHandSide, Matrix<T> result) {
      CC.RequireNotNull(rightHandSide, "rightHandSide");

      if (BaseMatrix.RowCount != rightHandSide.RowCount)
        throw ExceptionHelper.Create.NumberOfRowsMustMatch("rightHandSide");

      if (result != null) {
        if (BaseMatrix.ColumnCount != result.RowCount)
          throw ExceptionHelper.Create.NumberOfColumnsMustMatch("result");
        if (rightHandSide.ColumnCount != result.ColumnCount)
          throw ExceptionHelper.Create.LengthMustMatch("rightHandSide");
      }
      else {
        result = Matrix.Create<T>(BaseMatrix.ColumnCount, rightHandSide.ColumnCount);
        // Rows follow the base matrix columns and columns follow the right-hand side, the same as
        // in the vector overload.
        result.RowIndex = BaseMatrix.ColumnIndex;
        result.ColumnIndex = rightHandSide.ColumnIndex;
      }

      requestedFactors = SingularValueDecompositionFactors.LeftSingularVectors;
      Decompose();

      int rank = Rank();

      Matrix<T> leftVectors = this.LeftSingularVectors;
      leftVectors = leftVectors.GetSubmatrix(0, leftVectors.RowCount - 1, 0, rank - 1);
      Matrix<T> rightVectors = this.RightSingularVectors;
      rightVectors = rightVectors.GetSubmatrix(0, rightVectors.RowCount - 1, 0, rank - 1);
      Vector<T> singularValues = SingularValues.GetSlice(0, rank - 1);

      Matrix<T> left = Matrix.Multiply(leftVectors, TransposeOperation.ConjugateTranspose, rightHandSide, TransposeOperation.None);

      // Divides row i of U_r^H B by sigma_i in place; the product below uses left, which now holds
      // the scaled rows.
      Matrix<T> temp = left.UnscaleRowsInPlace(singularValues);

      return Matrix.MultiplyInto(rightVectors, TransposeOperation.None, left, result);
    }

    #region ISolver<T,Matrix<T>> Members

    /// <summary>
    /// Solves the given linear system, using the specified operation, and stores the
    /// result in the given matrix.
    /// </summary>
    /// <param name="operation">
    /// The <see cref="TransposeOperation"/> to apply to this instance.
    /// </param>
    /// <param name="rightHandSide">
    /// The right hand side of the system.
    /// </param>
    /// <param name="result">
    /// The matrix to store the result.
    /// </param>
    /// <exception cref="DimensionMismatchException">
    /// The dimensions of the given matrices do not match.
    /// </exception>
    /// <exception cref="MatrixSingularException">
    /// The linear systems involves a singular matrix.
    /// </exception>
    /// <exception cref="DivideByZeroException">
    /// A division by zero occurred during the calculation.
    /// </exception>
    /// <exception cref="ArgumentException">A wrong value was specified for an argument.</exception>
    public override Matrix<T> SolveInto(TransposeOperation operation, Matrix<T> rightHandSide, Matrix<T> result) {
      CC.RequireNotNull(this, null);
      CC.RequireNotNull(rightHandSide, "rightHandSide");
      if (BaseMatrix.RowCount != rightHandSide.RowCount)
        throw ExceptionHelper.Create.NumberOfRowsMustMatch("rightHandSide");

      if (Done && (leftSingularVectors == null || rightSingularVectors == null))
        throw new InvalidOperationException();
      // A full solve needs U, S and V.
      requestedFactors = SingularValueDecompositionFactors.All;
      Decompose();

      // Rejected before any division by a singular value.
      if (IsSingular())
        throw new MatrixSingularException();

      // Without the transpose bit, x = V S^-1 U^H b. With it, U and V swap roles, so x = U S^-1
      // V^H b for the conjugate transpose and conj(U) S^-1 V^T b for the transpose.
      if ((operation & TransposeOperation.Transpose) == 0) {
        // XOR with ConjugateTranspose applies the adjoint of U. If operation already carries only
        // a conjugate flag, the XOR cancels it.
        result = LinearOperator<T>.MultiplyInto(leftSingularVectors, operation ^ TransposeOperation.ConjugateTranspose, rightHandSide, result);
        result.UnscaleRowsInPlace(singularValues);
        return LinearOperator<T>.MultiplyInto(rightSingularVectors, operation, result, result);
      }
      else {
        // V takes the operation itself and U the operation XOR ConjugateTranspose.
        operation = operation ^ TransposeOperation.ConjugateTranspose;
        result = LinearOperator<T>.MultiplyInto(rightSingularVectors, operation ^ TransposeOperation.ConjugateTranspose, rightHandSide, result);
        Matrix<T> temp = result.UnscaleRowsInPlace(singularValues);
        return LinearOperator<T>.MultiplyInto(leftSingularVectors, operation, result, result);
      }
    }

    /// <summary>
    /// Solves the given linear system, using the specified operation, and stores the
    /// result in the given vector.
    /// </summary>
    /// <param name="operation">
    /// The <see cref="TransposeOperation"/> to apply to this instance.
    /// </param>
    /// <param name="rightHandSide">
    /// The right hand side of the system.
    /// </param>
    /// <param name="result">
    /// The vector to store the result.
    /// </param>
    /// <exception cref="DimensionMismatchException">
    /// The dimensions of the given matrices do not match.
    /// </exception>
    /// <exception cref="MatrixSingularException">
    /// The linear systems involves a singular matrix.
    /// </exception>
    /// <exception cref="DivideByZeroException">
    /// A division by zero occurred during the calculation.
    /// </exception>
    /// <exception cref="ArgumentException">A wrong value was specified for an argument.</exception>
    public override Vector<T> SolveInto(TransposeOperation operation, Vector<T> rightHandSide, Vector<T> result) {
      CC.RequireNotNull(this, null);
      CC.RequireNotNull(rightHandSide, "rightHandSide");
      if (BaseMatrix.RowCount != rightHandSide.Length)
        throw new DimensionMismatchException(
          DimensionType.Length, "rightHandSide", DimensionType.Row);

      if (Done && (leftSingularVectors == null || rightSingularVectors == null))
        throw new InvalidOperationException();
      requestedFactors = SingularValueDecompositionFactors.All;
      Decompose();

      if (IsSingular())
        throw new MatrixSingularException();

      if ((operation & TransposeOperation.Transpose) == 0) {
        result = LinearOperator<T>.MultiplyInto(leftSingularVectors, operation ^ TransposeOperation.ConjugateTranspose, rightHandSide, result);
        // Element i of U^H b is divided by sigma_i, giving S^-1 U^H b in place.
        Vector<T> temp = result.ElementwiseDivideInPlace(singularValues);
        return LinearOperator<T>.MultiplyInto(rightSingularVectors, operation, result, result);
      }
      else {
        operation = operation ^ TransposeOperation.ConjugateTranspose;
        result = LinearOperator<T>.MultiplyInto(rightSingularVectors, operation ^ TransposeOperation.ConjugateTranspose, rightHandSide, result);
        result.ElementwiseDivideInPlace(singularValues);
        return LinearOperator<T>.MultiplyInto(leftSingularVectors, operation, result, result);
      }
    }

    #endregion

    /// <summary>
    /// Returns the pseudo-inverse of the matrix.
    /// </summary>
    /// <returns>
    /// The Moore-Penrose pseudo-inverse of the matrix.
    /// </returns>
    public DenseMatrix<T> GetPseudoInverse() {
      // The default tolerance is machine epsilon as an absolute bound, not scaled by matrix size
      // or sigma_0 as in Rank.
      return GetPseudoInverse(Operations<T>.Epsilon);
    }

    /// <summary>
    /// Returns the pseudo-inverse of the matrix.
    /// </summary>
    /// <param name="tolerance">
    /// The tolerance that determines when a singular value will be regarded
    /// as zero.
    /// </param>
    /// <returns>
    /// The Moore-Penrose pseudo-inverse of the matrix.
    /// </returns>
    public DenseMatrix<T> GetPseudoInverse(T tolerance) {
      if (Done && (leftSingularVectors == null || rightSingularVectors == null))
        throw new InvalidOperationException();
      // Both the left and right vectors are needed for the outer products.
      requestedFactors = SingularValueDecompositionFactors.All;
      Decompose();

      // The pseudo-inverse has ColumnCount rows and RowCount columns.
      DenseMatrix<T> result = Matrix.Create<T>(BaseMatrix.ColumnCount, BaseMatrix.RowCount);

      int i = 0;
      // Only singular values at or above the tolerance contribute 1/sigma_i terms. The descending
      // order lets the loop stop at the first smaller one, and the terms left out contribute zero.
      while (i < singularValues.Length && Operations<T>.GreaterThanOrEqual(singularValues[i], tolerance)) {
        result.AddConjugateOuterProductInPlace(
          Operations<T>.Reciprocal(singularValues[i]),
          rightSingularVectors.GetColumn(i),
          leftSingularVectors.GetColumn(i));

        i++;
      }

      return result;
    }

    /// <summary>
    /// Gets the factors of the decomposition.
    /// </summary>
    /// <value>
    /// A read-only list of matrices containing the factors that result after the
    /// decomposition.
    /// </value>
    public override ReadOnlyCollection<Matrix<T>> Factors {
      get {
        // The list needs U, S and V. If a partial decomposition has already run, those factors
        // cannot be supplied.
        if (requestedFactors != SingularValueDecompositionFactors.All) {
          if (Done)
            throw new InvalidOperationException();

          requestedFactors = SingularValueDecompositionFactors.All;
        }

        Decompose();

        if (factorList == null) {
          // Stored in the order U, S, V conjugate transposed, matching A = U S V^H.
          Matrix<T>[] factors = new Matrix<T>[] {
            LeftSingularVectors, SingularValueMatrix, RightSingularVectors.ConjugateTranspose()};
          factorList = new ReadOnlyCollection<Matrix<T>>(factors);
        }

        return factorList;
      }
    }
  }
}
