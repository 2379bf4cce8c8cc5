namespace Extreme.Mathematics.LinearAlgebra
{
    using System;
    using System.Collections.ObjectModel;

    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra.Complex;

    /// <summary>
    /// Base class for complex eigenvalue decompositions.
    /// </summary>
    public abstract class ComplexEigenvalueDecomposition : ComplexDecomposition
    {
        private ComplexMatrix eigenVectors;

        private ComplexVector eigenValues;

        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexEigenvalueDecomposition"/> class.
        /// </summary>
        /// <param name="matrix">The matrix to be decomposed.</param>
        /// <param name="overwrite">Specifies whether the <paramref name="matrix"/> content may be overwritten.</param>
        public ComplexEigenvalueDecomposition(ComplexMatrix matrix, bool overwrite)
            : base(matrix, overwrite)
        {
            // The base constructor has already stored the matrix by the time this runs. Checking
            // here still rejects null before any use.
            if (object.ReferenceEquals(matrix, null))
            {
                throw new ArgumentNullException("matrix");
            }

            // Eigenvalues are defined only for square matrices.
            if (matrix.RowCount != matrix.ColumnCount)
            {
                throw Error.MatrixMustBeSquare("matrix");
            }
        }

        /// <summary>
        /// Gets the eigenvalues.
        /// </summary>
        /// <value>A vector with the eigenvalues.</value>
        public ComplexVector Eigenvalues
        {
            get
            {
                // Lazy: the first access runs the full decomposition, and later accesses return
                // cached results because Done short-circuits.
                Decompose();
                return this.eigenValues;
            }

            protected set
            {
                this.eigenValues = value;
            }
        }

        /// <summary>
        /// Gets the normalized eigenvectors.
        /// </summary>
        /// <value>The matrix with the normalized eigenvectors in its columns.</value>
        public ComplexMatrix Eigenvectors
        {
            get
            {
                Decompose();
                return this.eigenVectors;
            }

            protected set
            {
                this.eigenVectors = value;
            }
        }

        /// <summary>
        /// Returns the determinant of the original matrix.
        /// </summary>
        /// <returns>The <see cref="DoubleComplex" /> determinant.</returns>
        public override DoubleComplex GetDeterminant()
        {
            Decompose();

            // The determinant equals the product of the eigenvalues. For eigenvalues 2 and 3i, the
            // determinant is 6i.
            return this.eigenValues.GetProduct();
        }

        /// <summary>
        /// Returns the inverse of the original matrix.
        /// </summary>
        /// <param name="overwrite">Not used.</param>
        /// <returns>The <see cref="ComplexMatrix" /> inverse.</returns>
        /// <remarks>The <paramref name="overwrite" /> argument has no effect in this implementation and is ignored.</remarks>
        public override ComplexMatrix GetInverse(bool overwrite)
        {
            // Computed directly from the original matrix, not from the eigen factors. If the
            // decomposition overwrote BaseMatrix, the inverse is of the overwritten content.
            return BaseMatrix.GetInverse();
        }

        /// <summary>
        /// Estimates the condition number of the original matrix.
        /// </summary>
        /// <returns>An estimate of the condition number.</returns>
        public override double EstimateConditionNumber()
        {
            var eigen = Eigenvalues;

            // The ratio of the largest to the smallest eigenvalue magnitude. For magnitudes 10 and
            // 0.5 this gives 20. A zero eigenvalue makes the divisor zero.
            return eigen.AbsoluteMax() / eigen.AbsoluteMin();
        }

        /// <summary>
        /// Determines the rank of the original matrix with a specified tolerance.
        /// </summary>
        /// <param name="tolerance">The tolerance to be used by the rank-decision algorithm.</param>
        /// <returns>The matrix rank.</returns>
        public override int Rank(double tolerance)
        {
            Decompose();

            int count = 0;

            if (tolerance < 0)
            {
                // Machine epsilon for double precision, scaled by the size and the largest eigenvalue.
                tolerance = this.eigenValues.AbsoluteMax() * this.eigenValues.Length * 2.220446049250313e-16;
            }

            for (int i = 0; i < this.eigenValues.Length; i++)
            {
                // Counts eigenvalues whose magnitude reaches the tolerance. A negative tolerance
                // is replaced by one scaled from the largest eigenvalue magnitude.
                if (this.eigenValues.GetValue(i).Magnitude >= tolerance)
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Solves a matrix equation with a square matrix.
        /// </summary>
        /// <param name="rightHandSide">The right-hand side of the equation to be solved.</param>
        /// <param name="overwrite">The matrices may be overwritten during the calculations.</param>
        /// <returns>The solution matrix.</returns>
        /// <remarks>This is just calls BaseMatrix.Solve.</remarks>
        public override ComplexDenseMatrix Solve(ComplexDenseMatrix rightHandSide, bool overwrite)
        {
            // Delegates to the original matrix, not the eigen factors, so it sees any overwritten
            // content.
            return BaseMatrix.Solve(rightHandSide, overwrite);
        }

        /// <summary>
        /// Solves a matrix equation with a square matrix.
        /// </summary>
        /// <param name="rightHandSide">The right-hand side of the equation to be solved.</param>
        /// <param name="overwrite">The matrices may be overwritten during the calculations.</param>
        /// <returns>The solution vector.</returns>
        /// <remarks>This is just calls BaseMatrix.Solve.</remarks>
        public override ComplexDenseVector Solve(ComplexDenseVector rightHandSide, bool overwrite)
        {
            return BaseMatrix.Solve(rightHandSide, overwrite);
        }

        /// <summary>
        /// Solves a matrix-transpose equation with a square matrix.
        /// </summary>
        /// <param name="rightHandSide">The right-hand side of the equation to be solved.</param>
        /// <param name="overwrite">The matrices may be overwritten during the calculations.</param>
        /// <returns>The solution matrix.</returns>
        /// <remarks>This is just calls BaseMatrix.SolveTranspose.</remarks>
        public override ComplexDenseMatrix SolveTranspose(ComplexDenseMatrix rightHandSide, bool overwrite)
        {
            return BaseMatrix.SolveTranspose(rightHandSide, overwrite);
        }

        /// <summary>
        /// Solves a matrix-transpose equation with a square matrix.
        /// </summary>
        /// <param name="rightHandSide">The right-hand side of the equation to be solved.</param>
        /// <param name="overwrite">The matrices may be overwritten during the calculations.</param>
        /// <returns>The solution vector.</returns>
        /// <remarks>This is just calls BaseMatrix.SolveTranspose.</remarks>
        public override ComplexDenseVector SolveTranspose(ComplexDenseVector rightHandSide, bool overwrite)
        {
            return BaseMatrix.SolveTranspose(rightHandSide, overwrite);
        }

        /// <summary>
        /// Gets a read-only list of matrix factors.
        /// </summary>
        /// <value>The list of matrix factors.</value>
        /// <exception cref="NotSupportedException">Every time.</exception>
        public override ReadOnlyCollection<ComplexMatrix> Factors
        {
            get
            {
                // Eigen decompositions expose no factor list, so the inherited Multiply and
                // MultiplyTranspose overloads throw through this getter.
                throw new NotSupportedException(); 
            }
        }
    }
}
