namespace Extreme.Mathematics.LinearAlgebra.Complex
{
    using System;
    using System.Collections.ObjectModel;

    using Extreme.Mathematics;

    /// <summary>
    /// Base class for all complex matrix decompositions.
    /// </summary>
    public abstract class ComplexDecomposition : ComplexLinearOperator
    {
        private ComplexMatrix baseMatrix;

        /// <summary>
        /// Fixed once decomposition is done; the Overwrite setter rejects changes after that.
        /// </summary>
        private bool overwrite;

        /// <summary>
        /// Decompose implementations check this flag to return early, so the work runs at most once
        /// per instance.
        /// </summary>
        private bool done;

        /// <summary>
        /// Only ever set, never cleared; it is meaningful only after Decompose has run.
        /// </summary>
        private bool singular;

        /// <summary>
        /// Gets a read-only list of the matrix factors.
        /// </summary>
        /// <value>The <see cref="ComplexMatrix"/> factors of this decomposition.</value>
        public abstract ReadOnlyCollection<ComplexMatrix> Factors
        {
            get;
        }

        /// <summary>
        /// Performs the decomposition.
        /// </summary>
        public abstract void Decompose();

        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexDecomposition"/> class.
        /// </summary>
        /// <param name="matrix">The matrix to be decomposed.</param>
        /// <param name="overwrite">Specifies whether the <paramref name="matrix"/> content may be overwritten with the decomposition.</param>
        protected ComplexDecomposition(ComplexMatrix matrix, bool overwrite)
        {
            this.overwrite = overwrite;
            this.baseMatrix = matrix;
        }

        /// <summary>
        /// Sets the singularity flag.
        /// This should be done by an implementing class in the Decompose method if the matrix is found to be singular.
        /// </summary>
        protected void SetSingular()
        {
            // There is no way to reset the flag, so a decomposition that is marked singular stays
            // singular.
            this.singular = true;
        }

        /// <summary>
        /// Gets or sets the Boolean value indicating that the operator was decomposed.
        /// </summary>
        /// <value><see langword="true"/> if the operator has been decomposed, otherwise <see langword="false"/>.</value>
        protected bool Done
        {
            get
            {
                return this.done;
            }

            set
            {
                this.done = value;
            }
        }

        /// <summary>
        /// Gets a reference to the base matrix of this decomposition.
        /// </summary>
        /// <value>The <see cref="ComplexMatrix"/> used to build this decomposition.</value>
        public ComplexMatrix BaseMatrix
        {
            get
            {
                return this.baseMatrix;
            }
        }

        /// <summary>
        /// Calculates the matrix-vector product A * x.
        /// </summary>
        /// <param name="vector">The vector to be multiplied by this matrix.</param>
        /// <returns>The vector representing A * <paramref name="vector"/>.</returns>
        public override ComplexVector Multiply(ComplexVector vector)
        {
            var f = this.Factors;

            // This exploits the A = P * S * ... * Q product sequence.
            for (int i = f.Count - 1; i >= 0; i--)
            {
                vector = f[i].Multiply(vector);
            }

            return vector;
        }

        /// <summary>
        /// Calculates the product of the transpose of the matrix with a vector.
        /// </summary>
        /// <param name="vector">The vector to be multiplied by the transpose of this matrix.</param>
        /// <returns>The product vector.</returns>
        public override ComplexVector MultiplyTranspose(ComplexVector vector)
        {
            // The transpose reverses the factor order: (F0 F1 F2)^T x = F2^T(F1^T(F0^T x)). The
            // factors are therefore applied first to last, the reverse of Multiply.
            foreach (var m in this.Factors)
            {
                vector = m.MultiplyTranspose(vector);
            }

            return vector;
        }

        /// <summary>
        /// Calculates the matrix-matrix product A * B.
        /// </summary>
        /// <param name="matrix">The matrix <var>B</var> to be multiplied by this matrix.</param>
        /// <returns>The matrix representing A * <paramref name="matrix"/>.</returns>
        public override ComplexMatrix Multiply(ComplexMatrix matrix)
        {
            ReadOnlyCollection<ComplexMatrix> f = this.Factors;

            // This exploits the A = P * S * ... * Q product sequence.
            for (int i = f.Count - 1; i >= 0; i--)
            {
                matrix = f[i].Multiply(matrix);
            }

            return matrix;
        }

        /// <summary>
        /// Calculates the product of the transpose of the matrix with a matrix <var>B</var>.
        /// </summary>
        /// <param name="matrix">The matrix <var>B</var> to be multiplied by the transpose of this matrix.</param>
        /// <returns>The product matrix.</returns>
        public override ComplexMatrix MultiplyTranspose(ComplexMatrix matrix)
        {
            // Forward order here because transposing the product reverses the factors.
            foreach (var m in this.Factors)
            {
                matrix = m.MultiplyTranspose(matrix);
            }

            return matrix;
        }

        /// <summary>
        /// Gets or sets the flag indicating if the <see cref="BaseMatrix"/> may be overwritten with the decomposition.
        /// </summary>
        /// <value><see langword="true"/> if overwriting is allowed, otherwise <see langword="false"/>.</value>
        public bool Overwrite
        {
            get
            {
                return this.overwrite;
            }

            set
            {
                // After Decompose the matrix may already hold the factors in place, so changing
                // this flag would be inconsistent with the state.
                if (this.done)
                {
                    throw new InvalidOperationException();
                }

                this.overwrite = value;
            }
        }

        /// <summary>
        /// Performs a rank-revealing operation and indicates whether the underlying matrix is singular.
        /// </summary>
        /// <returns><see langword="true"/> if the operator is singular, otherwise <see langword="false"/>.</returns>
        /// <remarks>This is not intended for performance-critical situations.</remarks>
        public override bool IsSingular()
        {
            // Forces the decomposition because the singular flag is set only inside Decompose.
            Decompose();
            return this.singular;
        }
    }
}
