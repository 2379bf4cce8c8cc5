using System;
using System.Collections.ObjectModel;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.Generic;

namespace Extreme.Mathematics.Generic.LinearAlgebra {
    /// <summary>
    /// Represents a singular value decomposition (SVD) of a complex matrix.
    /// </summary>
    /// <remarks>
    /// <para>Every matrix <m>M</m> can be decomposed as
    /// <math>M = U
    /// \begin{bmatrix}
    /// S \\ 0
    /// \end{bmatrix}
    /// V^\ast</math> where <m>U</m> and <m>V</m> are unitary, i.e.
    /// <m>U U^\ast = I</m> and <m>V V^\ast = I</m>, and <m>S</m>
    /// is a diagonal matrix. The diagonal elements of <m>S</m> are called the
    /// <em>singular values</em> of <m>M</m>.
    /// </para>
    /// <para>The exact properties of the decomposition depends on the way the SVD is computed.</para>
    /// </remarks>
    public abstract class ComplexSingularValueDecomposition<T> : Decomposition<Complex<T>> {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexSingularValueDecomposition{T}"/> class, given the 
        /// matrix to decompose.
        /// </summary>
        /// <param name="matrix">The matrix to decompose.</param>
        /// <param name="overwrite">If <c>true</c>, the <paramref name="matrix"/> is overwritten with 
        /// its decomposition.</param>
        public ComplexSingularValueDecomposition(DenseMatrix<Complex<T>> matrix,
            bool overwrite)
            : this(matrix, SingularValueDecompositionFactors.All, overwrite) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexSingularValueDecomposition{T}"/> class, given the 
        /// matrix to decompose, and a value specifying which parts of the decomposition are required.
        /// </summary>
        /// <param name="matrix">The matrix to decompose.</param>
        /// <param name="requestedFactors">A value that specifies that the left or right singular vectors are
        /// required or skipped.</param>
        /// <param name="overwrite">If <c>true</c>, the <paramref name="matrix"/> is overwritten with 
        /// its decomposition.</param>
        public ComplexSingularValueDecomposition(DenseMatrix<Complex<T>> matrix,
            SingularValueDecompositionFactors requestedFactors, bool overwrite)
            : base(matrix, overwrite) {
            // RequestedFactors is set before any decomposition runs, so its setter's Done check
            // cannot throw from the constructor.
            RequestedFactors = requestedFactors;
        }

        #region Public properties
        /// <summary>
        /// Gets or sets a value that specifies which parts of the decomposition are required.
        /// </summary>
        /// <remarks>
        /// <para>The value can only be set before the matrix is decomposed.</para>
        /// </remarks>
        public SingularValueDecompositionFactors RequestedFactors {
            get { return requestedFactors; }
            set {
                if (Done)
                    throw new InvalidOperationException();
                requestedFactors = value;
            }
        }

        #region Singular value stuff
        /// <summary>
        /// Gets the singular values of the decomposition as a vector.
        /// </summary>
        public Vector<T> SingularValues {
            get {
                Decompose();
                // The singular values are real, so only the real part of the stored complex vector
                // is exposed.
                return singularValues.GetRealPart();
            }
            protected set {
                singularValues = (ComposedComplexVector<T>)value;
                // Replacing the values drops the cached diagonal matrix, so it is rebuilt from the
                // new values on the next read.
                singularValueMatrix = null;
            }
        }

        /// <summary>
        /// Gets a matrix holding the singular values of the decomposition in the diagonal.
        /// </summary>
        /// <value>An instance of the <see cref="DiagonalMatrix{T}"/> class that holds the singular value
        /// matrix.</value>
        public DiagonalMatrix<Complex<T>> SingularValueMatrix {
            get {
                Decompose();
                if (singularValueMatrix == null)
                    singularValueMatrix = new DiagonalMatrix<Complex<T>>(BaseMatrix.RowCount, BaseMatrix.ColumnCount, singularValues);
                return singularValueMatrix;
            }
        }
        #endregion

        #region Singular vectors
        /// <summary>
        /// Gets a matrix holding the left singular vectors.
        /// </summary>
        /// <value>An instance of the <see cref="UnitaryMatrix{T}"/> class that holds
        /// the <see cref="SingularValueDecompositionFactors.LeftSingularVectors"/> matrix <m>U</m>.</value>
        /// <remarks>
        /// <para>The default value for the <see cref="RequestedFactors"/> property is
        /// <see cref="SingularValueDecompositionFactors.All"/>.</para>
        /// </remarks>
        public Matrix<Complex<T>> LeftSingularVectors {
            get {
                if (!Done) {
                    // Before decomposing, the left vectors are added to the request so this getter
                    // gets them. After decomposing, U is returned as is and is null if it was not
                    // requested.
                    requestedFactors |= SingularValueDecompositionFactors.LeftSingularVectors;
                    Decompose();
                }
                return U;
            }
            protected set {
                U = value;
            }
        }

        /// <summary>
        /// Gets a matrix holding the right singular vectors.
        /// </summary>
        /// <value>An instance of the <see cref="UnitaryMatrix{T}"/> class that holds
        /// the <see cref="SingularValueDecompositionFactors.RightSingularVectors"/> matrix <m>V</m>.</value>
        /// <remarks>
        /// <para>The default value for the <see cref="RequestedFactors"/> property is
        /// <see cref="SingularValueDecompositionFactors.All"/>.</para>
        /// </remarks>
        public Matrix<Complex<T>> RightSingularVectors {
            get {
                if (!Done) {
                    requestedFactors |= SingularValueDecompositionFactors.RightSingularVectors;
                    Decompose();
                }
                return V;
            }
            protected set {
                V = value;
            }
        }
        #endregion
        #endregion

        #region Public methods
        #region Solving for a right hand side
        /// <summary>
        /// Computes the determinant.
        /// </summary>
        public override Complex<T> GetDeterminant() {
            requestedFactors = SingularValueDecompositionFactors.All;
            Decompose();
            if (BaseMatrix.RowCount != BaseMatrix.ColumnCount)
                throw new DimensionMismatchException();

            // The product of the singular values equals |det M|. The phase of the determinant
            // comes from det U and det V^*.
            return Operations<Complex<T>>.Multiply(
                Operations<Complex<T>>.Multiply(U.GetDeterminant(), (Complex<T>)singularValues.GetRealPart().Product()),
                V.ConjugateTranspose().GetDeterminant());
        }

        /// <summary>
        /// Gets the inverse of the decomposition.
        /// </summary>
        /// <param name="overwrite">Whether or not to overwrite the matrix decomposition with the inverse.</param>
        public override Matrix<Complex<T>> GetInverse(bool overwrite) {
            CheckState();
            // Overwrite is ignored. The request is set only before decomposing, so factors
            // already computed stay available. The inverse below uses both U and V.
            if (!Done)
                requestedFactors = SingularValueDecompositionFactors.Thin;
            Decompose();

            if (IsSingular())
                throw new MatrixSingularException();

            // Create working array
            var result = (DenseMatrix<Complex<T>>)Matrix<Complex<T>>.Create(BaseMatrix.ColumnCount, BaseMatrix.RowCount);
            // The inverse is built as the sum over i of (1/s_i) v_i u_i^*. There is one term per
            // row of the result, which is ColumnCount of the original.
            for (int i = result.RowCount - 1; i >= 0; i--)
                result = result.AddOuterProduct(Operations<Complex<T>>.Reciprocal(singularValues[i]), V.GetColumn(i), U.GetColumn(i));
            return result;
        }

        /// <summary>
        /// Solves the specified linear system.
        /// </summary>
        /// <param name="operation">An operation to apply to each column of the right hand side matrix.</param>
        /// <param name="rightHandSide">A matrix that specifies the right hand side <m>B</m> of the system.</param>
        /// <param name="result">A matrix that will hold the result.</param>
        /// <returns>A matrix that will hold the result of the solution step.</returns>
        public override Matrix<Complex<T>> SolveInto(TransposeOperation operation, Matrix<Complex<T>> rightHandSide,
            Matrix<Complex<T>> result) {
            CheckState();
            if (rightHandSide == null)
                throw new ArgumentNullException("rightHandSide");
            CheckRightHandSide(rightHandSide, "rightHandSide");

            // Overwrite is ignored. We need all factors, so we force all available
            requestedFactors = SingularValueDecompositionFactors.All;
            Decompose();

            if (IsSingular())
                throw new MatrixSingularException();

            // The solution is x = V inv(S) U^* b. The operation argument is not consulted.
            result = LinearOperator<Complex<T>>.MultiplyInto(U, TransposeOperation.ConjugateTranspose, rightHandSide, result);
            result.UnscaleRowsInPlace(singularValues);
            return LinearOperator<Complex<T>>.MultiplyInto(V, TransposeOperation.None, result, result);
        }

        /// <summary>
        /// Solves the specified linear system.
        /// </summary>
        /// <param name="operation">An operation to apply to the right hand side.</param>
        /// <param name="rightHandSide">A vector that specifies the right hand side <m>b</m> of the system.</param>
        /// <param name="result">A vector that will hold the result.</param>
        /// <returns>A vector that will hold the result of the solution step.</returns>
        public override Vector<Complex<T>> SolveInto(TransposeOperation operation, Vector<Complex<T>> rightHandSide,
            Vector<Complex<T>> result) {
            CheckState();
            if (rightHandSide == null)
                throw new ArgumentNullException("rightHandSide");
            if (BaseMatrix.RowCount != rightHandSide.Length)
                throw new DimensionMismatchException(DimensionType.Length, "rightHandSide", DimensionType.Row);

            // Overwrite is ignored. We need all factors, so we force all available
            requestedFactors = SingularValueDecompositionFactors.All;
            Decompose();

            if (IsSingular())
                throw new MatrixSingularException();

            result = LinearOperator<Complex<T>>.MultiplyInto(U, TransposeOperation.ConjugateTranspose, rightHandSide, result);
            // Each element of U^* b is divided by its singular value; IsSingular above is meant to
            // keep a zero divisor out.
            result.ElementwiseDivideInPlace(singularValues);
            return LinearOperator<Complex<T>>.MultiplyInto(V, TransposeOperation.None, result, result);
        }

        /// <summary>
        /// Gets the pseudo-inverse with the default tolerance.
        /// </summary>
        /// <returns>The unique pseudo-inverse of the matrix.</returns>
        public DenseMatrix<Complex<T>> GetPseudoInverse() {
            // The default cutoff is plain machine epsilon; it is not scaled by the matrix norm.
            return GetPseudoInverse(Operations<T>.Epsilon);
        }

        /// <summary>
        /// Gets the pseudo-inverse.
        /// </summary>
        /// <returns>The unique pseudo-inverse of the matrix.</returns>
        public DenseMatrix<Complex<T>> GetPseudoInverse(T tolerance) {
            requestedFactors = SingularValueDecompositionFactors.All;
            Decompose();

            // Create working array
            var result = (DenseMatrix<Complex<T>>)Matrix<Complex<T>>.Create(BaseMatrix.ColumnCount, BaseMatrix.RowCount);
            int i = 0;
            var d = singularValues.GetRealPart();
            // The loop stops at the first value below the tolerance. This relies on the singular
            // values being sorted in descending order; any larger value that comes after a small
            // one is dropped.
            while (i < d.Length && Operations<T>.GreaterThanOrEqual(d[i], tolerance)) {
                result = result.AddOuterProduct((Complex<T>)Operations<T>.Reciprocal(d[i]), V.GetColumn(i), U.GetColumn(i));
                i++;
            }
            return result;
        }
        #endregion
        #endregion

        #region IDecomposition<Complex<T>> Members

        /// <summary>
        /// Gets the factors of the decomposition.
        /// </summary>
        public override ReadOnlyCollection<Matrix<Complex<T>>> Factors {
            get {
                // If a partial set of factors was decomposed, all three factors can no longer be
                // given, so this throws rather than decomposing again.
                if (requestedFactors != SingularValueDecompositionFactors.All) {
                    if (Done)
                        throw new InvalidOperationException();
                    else
                        requestedFactors = SingularValueDecompositionFactors.All;
                }

                Decompose();
                if (factors == null) {
                    var fa = new Matrix<Complex<T>>[]
                        { LeftSingularVectors, SingularValueMatrix, RightSingularVectors.ConjugateTranspose() };
                    factors = new ReadOnlyCollection<Matrix<Complex<T>>>(fa);
                }
                return factors;
            }
        }
        #endregion

        #region Private code
        SingularValueDecompositionFactors requestedFactors = SingularValueDecompositionFactors.All;

        // Decomposition data
        DiagonalMatrix<Complex<T>> singularValueMatrix;
        ComposedComplexVector<T> singularValues;

        Matrix<Complex<T>> U;
        Matrix<Complex<T>> V;

        ReadOnlyCollection<Matrix<Complex<T>>> factors;

        #endregion
    }
}
