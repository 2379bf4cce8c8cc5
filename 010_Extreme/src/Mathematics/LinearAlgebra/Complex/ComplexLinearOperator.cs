namespace Extreme.Mathematics.LinearAlgebra.Complex
{
    using System;
    using System.Runtime.Serialization;

    using Extreme.Mathematics;

    /// <summary>
    /// Base class for complex linear operators.
    /// </summary>
    [Serializable]
    public abstract class ComplexLinearOperator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexLinearOperator"/> class.
        /// </summary>
        protected ComplexLinearOperator()
        {
            // The license check runs only on this constructor; the serialization constructor does
            // not call it, so deserialized instances skip the check.
            License.Verify();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexLinearOperator"/> class from serialized data.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        protected ComplexLinearOperator(SerializationInfo info, StreamingContext context)
        {
        }

        /// <summary>
        /// Calculates the product of this operator with a vector.
        /// </summary>
        /// <param name="vector">The vector to be multiplied.</param>
        /// <returns>The product vector.</returns>
        public abstract ComplexVector Multiply(ComplexVector vector);

        /// <summary>
        /// Calculates the product of the transpose of this operator with a vector.
        /// </summary>
        /// <param name="vector">The vector to be multiplied.</param>
        /// <returns>The product vector.</returns>
        public abstract ComplexVector MultiplyTranspose(ComplexVector vector);

        /// <summary>
        /// Calculates the product of this operator with a matrix.
        /// </summary>
        /// <param name="matrix">The matrix to be multiplied.</param>
        /// <returns>The product matrix.</returns>
        public abstract ComplexMatrix Multiply(ComplexMatrix matrix);

        /// <summary>
        /// Calculates the product of the transpose of this operator with a matrix.
        /// </summary>
        /// <param name="matrix">The matrix to be multiplied.</param>
        /// <returns>The product matrix.</returns>
        public abstract ComplexMatrix MultiplyTranspose(ComplexMatrix matrix);

        /// <summary>
        /// Solves a system of equations with a vector right-hand side.
        /// </summary>
        /// <param name="rightHandSide">The right-hand side.</param>
        /// <param name="overwrite">Specifies whether the right-hand side may be overwritten.</param>
        /// <returns>The solution vector.</returns>
        public abstract ComplexDenseVector Solve(ComplexDenseVector rightHandSide, bool overwrite);

        /// <summary>
        /// Solves a system of equations with a matrix right-hand side.
        /// </summary>
        /// <param name="rightHandSide">The right-hand side.</param>
        /// <param name="overwrite">Specifies whether the right-hand side may be overwritten.</param>
        /// <returns>The solution matrix.</returns>
        public abstract ComplexDenseMatrix Solve(ComplexDenseMatrix rightHandSide, bool overwrite);

        /// <summary>
        /// Solves a transposed system of equations with a vector right-hand side.
        /// </summary>
        /// <param name="rightHandSide">The right-hand side.</param>
        /// <param name="overwrite">Specifies whether the right-hand side may be overwritten.</param>
        /// <returns>The solution vector.</returns>
        public abstract ComplexDenseVector SolveTranspose(ComplexDenseVector rightHandSide, bool overwrite);

        /// <summary>
        /// Solves a transposed system of equations with a matrix right-hand side.
        /// </summary>
        /// <param name="rightHandSide">The right-hand side.</param>
        /// <param name="overwrite">Specifies whether the right-hand side may be overwritten.</param>
        /// <returns>The solution matrix.</returns>
        public abstract ComplexDenseMatrix SolveTranspose(ComplexDenseMatrix rightHandSide, bool overwrite);

        /// <summary>
        /// Returns the determinant of the operator.
        /// </summary>
        /// <returns>The determinant.</returns>
        public abstract DoubleComplex GetDeterminant();

        /// <summary>
        /// Returns the inverse of the operator.
        /// </summary>
        /// <param name="overwrite">Specifies whether the underlying data may be overwritten.</param>
        /// <returns>The inverse matrix.</returns>
        public abstract ComplexMatrix GetInverse(bool overwrite);

        /// <summary>
        /// Estimates the condition number of the operator.
        /// </summary>
        /// <returns>An estimate of the condition number.</returns>
        public abstract double EstimateConditionNumber();

        /// <summary>
        /// Indicates whether the operator is singular.
        /// </summary>
        /// <returns><see langword="true"/> if the operator is singular, otherwise <see langword="false"/>.</returns>
        public abstract bool IsSingular();

        /// <summary>
        /// Determines the rank of the operator with a specified tolerance.
        /// </summary>
        /// <param name="tolerance">The tolerance.</param>
        /// <returns>The rank.</returns>
        public abstract int Rank(double tolerance);

        /// <summary>
        /// Multiplies a linear operator by a vector.
        /// </summary>
        /// <param name="transformation">The linear operator.</param>
        /// <param name="vector">The vector.</param>
        /// <returns>The product vector.</returns>
        public static ComplexVector operator *(ComplexLinearOperator transformation, ComplexVector vector)
        {
            // No null check here: a null transformation throws NullReferenceException rather than
            // ArgumentNullException, and a null vector is passed straight to the derived Multiply.
            return transformation.Multiply(vector);
        }

        /// <summary>
        /// Multiplies a linear operator by a matrix.
        /// </summary>
        /// <param name="transformation">The linear operator.</param>
        /// <param name="matrix">The matrix.</param>
        /// <returns>The product matrix.</returns>
        public static ComplexMatrix operator *(ComplexLinearOperator transformation, ComplexMatrix matrix)
        {
            // As with the vector operator, null operands are not checked here and are left to
            // Multiply.
            return transformation.Multiply(matrix);
        }

        /// <summary>
        /// Solves a system of equations with a vector right-hand side.
        /// </summary>
        /// <param name="rightHandSide">The right-hand side.</param>
        /// <returns>The solution vector.</returns>
        public ComplexDenseVector Solve(ComplexVector rightHandSide)
        {
            if (object.ReferenceEquals(rightHandSide, null))
            {
                throw new ArgumentNullException("rightHandSide");
            }

            // Passing true for overwrite lets the solver reuse the dense copy returned by
            // ToDenseVector. If ToDenseVector can return the caller's own dense instance rather
            // than a copy, the caller's right-hand side may be overwritten.
            return Solve(rightHandSide.ToDenseVector(), true);
        }

        /// <summary>
        /// Solves a system of equations with a matrix right-hand side.
        /// </summary>
        /// <param name="rightHandSide">The right-hand side.</param>
        /// <returns>The solution matrix.</returns>
        public ComplexDenseMatrix Solve(ComplexMatrix rightHandSide)
        {
            if (object.ReferenceEquals(rightHandSide, null))
            {
                throw new ArgumentNullException("rightHandSide");
            }

            // Same overwrite rule as the vector overload: true is passed, so the result of
            // ToDenseMatrix may be modified in place.
            return Solve(rightHandSide.ToDenseMatrix(), true);
        }

        /// <summary>
        /// Solves a transposed system of equations with a vector right-hand side.
        /// </summary>
        /// <param name="rightHandSide">The right-hand side.</param>
        /// <returns>The solution vector.</returns>
        public ComplexDenseVector SolveTranspose(ComplexVector rightHandSide)
        {
            if (object.ReferenceEquals(rightHandSide, null))
            {
                throw new ArgumentNullException("rightHandSide");
            }

            // The transposed solve also passes true for overwrite, so the same rule about the
            // dense instance applies.
            return SolveTranspose(rightHandSide.ToDenseVector(), true);
        }

        /// <summary>
        /// Solves a transposed system of equations with a matrix right-hand side.
        /// </summary>
        /// <param name="rightHandSide">The right-hand side.</param>
        /// <returns>The solution matrix.</returns>
        public ComplexDenseMatrix SolveTranspose(ComplexMatrix rightHandSide)
        {
            if (object.ReferenceEquals(rightHandSide, null))
            {
                throw new ArgumentNullException("rightHandSide");
            }

            // Passes true for overwrite, so the result of ToDenseMatrix may be changed by the
            // solve.
            return SolveTranspose(rightHandSide.ToDenseMatrix(), true);
        }

        /// <summary>
        /// Returns the inverse of the operator.
        /// </summary>
        /// <returns>The inverse matrix.</returns>
        public ComplexMatrix GetInverse()
        {
            // Never overwrites the underlying data; callers who accept overwriting must call
            // GetInverse(true) explicitly.
            return GetInverse(false);
        }

        /// <summary>
        /// Determines the rank of the operator with the default tolerance.
        /// </summary>
        /// <returns>The rank.</returns>
        public int Rank()
        {
            // Negative tolerance is the sentinel for the default. Each implementation must treat
            // it that way, because a comparison such as magnitude >= -1 counts every element.
            return Rank(-1d);
        }

        /// <summary>
        /// Populates a <see cref="SerializationInfo"/> with the data needed to serialize the object.
        /// </summary>
        /// <param name="info">The serialization information.</param>
        /// <param name="context">The streaming context.</param>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }
    }
}
