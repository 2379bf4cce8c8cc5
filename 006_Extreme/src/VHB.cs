using System;
using System.Collections.ObjectModel;
using System.Linq;

using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme {
  /// <summary>
  /// Represents the eigenvalue decomposition of a complex Hermitian matrix.
  /// </summary>
  /// <typeparam name="A">Type name of matrix element data type.</typeparam>
  internal class VHB<A> :
    Mathematics.LinearAlgebra.EigenvalueDecomposition<Complex<A>> where A:
    struct,
    IEquatable<A>,
    IFormattable {
    #region Private fields

    /// <summary>
    /// Private field containing the factors.
    /// </summary>
    private ReadOnlyCollection<Matrix<Complex<A>>> factors;

    #endregion

    #region Constructors

    /// <summary>
    /// Creates a new <see cref="VHB{A}"/> instance.
    /// </summary>
    /// <param name="matrix">The matrix to decompose.</param>
    /// <param name="overwrite"><c>true</c> to allow overwriting the original
    /// matrix with calculation results, <c>false</c> otherwise.</param>
    public VHB(HermitianMatrix<Complex<A>> matrix, bool overwrite) : base(
      matrix, overwrite) {
      CF.O((object)matrix, "matrix");
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Creates the decomposition of the given matrix.
    /// </summary>
    public override void Decompose() {
      // Decompose is idempotent. Every public member calls it first, and the Done flag keeps the
      // work from repeating.
      if (this.Done) {
        return;
      }
      HermitianMatrix<Complex<A>> input = this.BaseMatrix as
        HermitianMatrix<Complex<A>>;
      // The eigenvalue routine writes into the storage it is given, so without overwrite
      // permission it works on a clone.
      if (!this.Overwrite) {
        input = (HermitianMatrix<Complex<A>>)this.BaseMatrix.Clone();
      }
      int order = input.RowCount;
      int info;
      // The dense view shares the working copy's storage, which the routine overwrites with the
      // eigenvectors.
      DenseMatrix<Complex<A>> eigenvectors =
        Matrix.Create<Complex<A>>(order, order, input.Storage, MatrixElementOrder.ColumnMajor, ArrayMutability.MutableValues);
      DenseVector<A> eigenvalues = Vector.Create<A>(order);
      CoreImplementations<A>.Decompositions.HermitianEigenvalueDecompose(
        'V', input.StoredTriangle, order, input.Storage,
        eigenvalues.Storage.AsArray1D(), out info);
      // The matrix counts as singular only when some eigenvalue is exactly zero. Tiny nonzero
      // eigenvalues pass, so use Rank with a tolerance to detect near-singularity.
      if (Operations<A>.IsZero(
        Vector.AbsoluteMin<A>(eigenvalues))) {
        this.SetSingular();
      }
      this.Eigenvectors = eigenvectors;
      // Eigenvalues of a Hermitian matrix are real, so the complex vector is built from the real
      // parts with a null imaginary part.
      this.Eigenvalues = new ComposedComplexVector<A>
        (eigenvalues, null);
      this.HasComplexEigenvalues = false;
      this.Done = true;
    }
    /// <summary>
    /// Returns the determinant of the matrix represented by the current
    /// <see cref="VHB{A}"/> instance.
    /// </summary>
    /// <returns>The determinant.</returns>
    public override Complex<A> GetDeterminant() {
      this.Decompose();
      // The determinant is the product of the eigenvalues. Eigenvalues 2, -3 and 1 give -6.
      return this.Eigenvalues.Product();
    }

    /// <summary>
    /// Computes the inverse of the matrix represented by the current
    /// <see cref="VHB{A}"/> instance.
    /// </summary>
    /// <param name="overwrite"><c>true</c> to allow overwriting the original
    /// matrix with the result, <c>false</c> otherwise.</param>
    /// <returns><see cref="Matrix{T}"/> containing the inverse.</returns>
    public override Matrix<Complex<A>> GetInverse(bool overwrite) {
      this.Decompose();
      if (this.IsSingular()) {
        throw new MatrixSingularException();
      }
      Vector<Complex<A>> eigenvalues = this.Eigenvalues;
      Matrix<Complex<A>> eigenvectors = this.Eigenvectors;
      HermitianMatrix<Complex<A>> result =
        Matrix.CreateHermitian<Complex<A>>(eigenvalues.Length);
      for (int i = 0; i < eigenvalues.Length; i++) {
        // The inverse is the sum of (1/λᵢ)·vᵢvᵢᴴ over all eigenpairs. Only the real part is used
        // because the eigenvalues are real. For example, λ = 4 adds the outer product with weight
        // 0.25.
        result.AddOuterProduct(Operations<A>.Reciprocal(eigenvalues[i].Re),
          eigenvectors.GetColumn(i));
      }
      return result;
    }
    /// <summary>
    /// Calculates and returns the condition number of the matrix
    /// represented by the current <see cref="VHB{A}"/> instance.
    /// </summary>
    /// <returns>The condition number.</returns>
    public override Complex<A> EstimateConditionNumber() {
      this.Decompose();
      Vector<Complex<A>> eigenvalues = this.Eigenvalues;
      // Ratio of the largest to the smallest eigenvalue in magnitude. For example, 8 and -2 give
      // 4.
      Complex<A> result = (eigenvalues.AbsoluteMax()
        / eigenvalues.AbsoluteMin()).Magnitude;
      return result;
    }
    /// <summary>
    /// Returns the numeric rank of the matrix related to the current
    /// decomposition.
    /// </summary>
    /// <param name="tolerance">A positive number indicating the tolerance for
    /// considering an eigenvalue to be zero.</param>
    /// <returns>The numeric rank of the matrix.</returns>
    public override int Rank(Complex<A> tolerance) {
      int result = 0;
      Vector<Complex<A>> eigenvalues = this.Eigenvalues;
      // A negative tolerance selects the default eps * n * largest eigenvalue magnitude.
      if (Operations<A>.Sign(tolerance.Re) < 0)
        tolerance = Operations<A>.Multiply(Operations<A>.Multiply(Operations<A>.Epsilon,
          Operations<A>.FromInt32(eigenvalues.Length)), Vector.AbsoluteMax<A>(eigenvalues));
      for (int i = 0; i < eigenvalues.Length; i++) {
        // An eigenvalue counts toward the rank when its absolute value is at least the real part
        // of the tolerance; the imaginary part of the tolerance is ignored. With eigenvalues 5,
        // 1e-12 and -2 and a tolerance of 1e-10, the rank is 2.
        if (Operations<A>.GreaterThanOrEqual(Operations<A>.Abs(
          eigenvalues[i].Re), tolerance.Re)) {
          result++;
        }
      }
      return result;
    }
    /// <summary>
    /// Computes a <see cref="Vector{T}"/> that is the solution of a system
    /// of linear equations with the specified right hand side.
    /// </summary>
    /// <param name="operation">A <see cref="TransposeOperation"/> value
    /// indicating whether to solve the linear system for the given matrix
    /// (<see cref="TransposeOperation.None"/>), or its transpose
    /// (<see cref="TransposeOperation.ConjugateTranspose"/>).</param>
    /// <param name="rightHandSide">The right hand side.</param>
    /// <param name="result">The destination vector for the solution. This
    /// vector may be <see langword="null"/>.</param>
    /// <returns><see cref="Vector{T}"/> containing the result.</returns>
    /// <exception cref="MatrixSingularException">
    /// The matrix is singular.</exception>
    /// <exception cref="DimensionMismatchException">The length of
    /// <paramref name="rightHandSide"/> is not equal to the number of rows of
    /// the base matrix.</exception>
    public override Vector<Complex<A>> SolveInto(TransposeOperation operation,
      Vector<Complex<A>> rightHandSide, Vector<Complex<A>> result) {
      CF.O(this, null);
      CF.O(rightHandSide, "rightHandSide");
      // Dimensions are checked before Decompose, so a mismatch throws without paying for the
      // decomposition.
      if (this.BaseMatrix.RowCount != rightHandSide.Length) {
        throw new DimensionMismatchException(DimensionType.Length,
          "rightHandSide", DimensionType.Row);
       }
      this.Decompose();
      if (this.IsSingular()) {
        throw new MatrixSingularException();
      }
      Vector<Complex<A>> eigenvalues = this.Eigenvalues;
      Matrix<Complex<A>> eigenvectors = this.Eigenvectors;
      // A Hermitian matrix factors as V·Λ·Vᴴ, so the solve applies one transposed eigenvector
      // product, divides by the eigenvalues, then applies the adjoint product. A equals Aᴴ, so
      // None acts as ConjugateTranspose and Conjugate as Transpose. `result` may be null here
      // and is allocated by the multiply.
      if ((operation & TransposeOperation.Transpose) == 0)
        operation ^= TransposeOperation.ConjugateTranspose;
      result = LinearOperator<Complex<A>>.MultiplyInto(eigenvectors,
        operation, rightHandSide, result);
      // This is the Λ⁻¹ step. The singular check above guarantees no eigenvalue is exactly zero,
      // so no element divides by zero.
      result = result.ElementwiseDivideInPlace(eigenvalues);
      // XOR with ConjugateTranspose makes this product the adjoint of the first one. `result` is both input and output.
      result = LinearOperator<Complex<A>>.MultiplyInto(eigenvectors,
        operation ^ TransposeOperation.ConjugateTranspose, result, result);
      return result;
    }
    /// <summary>
    /// Computes a <see cref="Matrix{T}"/> that is the solution of a system
    /// of linear equations with the specified right hand side.
    /// </summary>
    /// <param name="operation">A <see cref="TransposeOperation"/> value
    /// indicating whether to solve the linear system for the given matrix
    /// (<see cref="TransposeOperation.None"/>), or its transpose
    /// (<see cref="TransposeOperation.ConjugateTranspose"/>).</param>
    /// <param name="rightHandSide">The right hand side.</param>
    /// <param name="result">The destination matrix for the solution. This
    /// matrix may be <see langword="null"/>.</param>
    /// <returns><see cref="Matrix{T}"/> containing the result.</returns>
    /// <exception cref="MatrixSingularException">
    /// The matrix is singular.</exception>
    /// <exception cref="DimensionMismatchException">The number of rows of
    /// <paramref name="rightHandSide"/> is not equal to the number of rows of
    /// the base matrix.</exception>
    public override Matrix<Complex<A>> SolveInto(TransposeOperation operation,
      Matrix<Complex<A>> rightHandSide, Matrix<Complex<A>> result) {
      CF.O(this, null);
      CF.O((object)rightHandSide, "rightHandSide");
      if (this.BaseMatrix.RowCount != rightHandSide.RowCount) {
        throw JDB.O("rightHandSide");
      }
      this.Decompose();
      if (this.IsSingular()) {
        throw new MatrixSingularException();
      }
      Vector<Complex<A>> eigenvalues = this.Eigenvalues;
      Matrix<Complex<A>> eigenvectors = this.Eigenvectors;
      if ((operation & TransposeOperation.Transpose) == 0)
        operation ^= TransposeOperation.ConjugateTranspose;
      result = LinearOperator<Complex<A>>.MultiplyInto(eigenvectors,
        operation, rightHandSide, result);
      // Matrix counterpart of the elementwise divide: row i of every column is divided by
      // eigenvalue i.
      result = result.UnscaleRowsInPlace(eigenvalues);
      result = LinearOperator<Complex<A>>.MultiplyInto(eigenvectors,
        operation ^ TransposeOperation.ConjugateTranspose, result, result);
      return result;
    }
    #endregion

    #region Public properties
    /// <summary>
    /// Gets a list of matrices containing the result of the
    /// decomposition.
    /// </summary>
    /// <value>The factors.</value>
    public override ReadOnlyCollection<Matrix<Complex<A>>> Factors {
      get {
        this.Decompose();
        // Factors are built once on first access and cached, in the order V, D, Vᴴ, whose
        // product is the matrix.
        if (this.factors == null) {
          Matrix<Complex<A>>[] factors = new Matrix<Complex<A>>[]{
            this.Eigenvectors, Matrix.CreateDiagonal<Complex<A>>(
            this.Eigenvalues), this.Eigenvectors.ConjugateTranspose()};
          this.factors = new ReadOnlyCollection<Matrix<Complex<A>>>(factors);
        }
        return this.factors;
      }
    }
#endregion
  }
}
