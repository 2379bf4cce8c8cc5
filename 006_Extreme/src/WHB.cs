using System;

using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme {
  /// <summary>
  /// Represents the generalized eigenvalue decomposition of a pair of
  /// complex Hermitian matrices.
  /// </summary>
  /// <typeparam name="A">Type name of matrix element data type.</typeparam>
  internal class WHB<A> :
    Mathematics.LinearAlgebra.GeneralizedEigenvalueDecomposition<Complex<A>> where A :
    struct,
    IEquatable<A>,
    IFormattable {
    #region Constructors

    /// <summary>
    /// Creates a new <see cref="WHB{A}"/> instance.
    /// </summary>
    /// <param name="primaryMatrix">The primary matrix of the eigenvalue
    /// problem.</param>
    /// <param name="secondaryMatrix">The secondary matrix of the eigenvalue
    /// problem.</param>
    /// <param name="overwrite">Determines whether the primary and secondary
    /// matrix may be overwritten in the course of the calculations.</param>
    public WHB(HermitianMatrix<Complex<A>> primaryMatrix,
      HermitianMatrix<Complex<A>> secondaryMatrix, bool overwrite) : base(
      primaryMatrix, secondaryMatrix, overwrite) {
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Creates the decomposition of the given matrix.
    /// </summary>
    public override void Decompose() {
      if (this.Done) {
        return;
      }
      HermitianMatrix<Complex<A>> primaryMatrix = this.BaseMatrix as
        HermitianMatrix<Complex<A>>;
      // With Overwrite set, both matrices are passed straight to the routine and their contents
      // change.
      if (this.Overwrite) {
        primaryMatrix = (HermitianMatrix<Complex<A>>)this.BaseMatrix;
      }
      else {
        primaryMatrix = (HermitianMatrix<Complex<A>>)this.BaseMatrix.Clone();
      }
      HermitianMatrix<Complex<A>> secondaryMatrix = this.SecondaryBaseMatrix as
        HermitianMatrix<Complex<A>>;
      if (this.Overwrite) {
        secondaryMatrix = (HermitianMatrix<Complex<A>>)this.SecondaryBaseMatrix;
      }
      else {
        secondaryMatrix =
          (HermitianMatrix<Complex<A>>)this.SecondaryBaseMatrix.Clone();
      }
      // The routine takes a single triangle flag for both storages, so both matrices must store
      // the same triangle or the values would be read from the wrong halves.
      if (secondaryMatrix.SG.StoredTriangle !=
        primaryMatrix.SG.StoredTriangle) {
        throw new InvalidOperationException(
          "Both matrices must store their values in the same triangle.");
      }
      int order = primaryMatrix.RowCount;
      int info;
      DenseVector<A> eigenvalues;
      eigenvalues = Vector.Create<A>(order);
      CoreImplementations<A>.Decompositions.HermitianGeneralizedEigenvalueDecompose(
        1, 'V', primaryMatrix.SG.StoredTriangle, order,
        primaryMatrix.Storage, secondaryMatrix.Storage,
        eigenvalues.Storage.Values, out info);
      if (info != 0) {
        throw new InvalidOperationException(
          "The generalized eigenvalue decomposition could not be computed.");
      }
      // Same rule as the standard case: the decomposition is singular only when an eigenvalue is
      // exactly zero.
      if (Operations<A>.IsZero(
        Vector.AbsoluteMin<A>(eigenvalues))) {
        this.SetSingular();
      }
      ComposedComplexVector<A> eigenvaluesComplex =
        new ComposedComplexVector<A>(eigenvalues, null);
      this.Eigenvalues = eigenvaluesComplex;
      // The eigenvectors are read back from the primary matrix's storage, in column-major order,
      // after the routine has written them there. With Overwrite set, the caller's primary matrix
      // therefore now holds the eigenvectors.
      this.Eigenvectors = Matrix.Create<Complex<A>>(order, order,
        primaryMatrix.Storage, MatrixElementOrder.ColumnMajor,
        ArrayMutability.MutableValues);
      this.EigenvalueNumerators = eigenvaluesComplex;
      // All denominators are one, so each eigenvalue equals its numerator.
      this.EigenvalueDenominators = Vector.CreateConstant<Complex<A>>(order,
        Complex<A>.One);
      this.HasComplexEigenvalues = false;
      this.Done = true;
    }

    #endregion
  }
}
