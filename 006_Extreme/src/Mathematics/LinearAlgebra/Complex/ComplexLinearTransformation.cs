using System;
using Extreme.Mathematics.LinearAlgebra;
using System.Runtime.Serialization;

namespace Extreme.Mathematics.LinearAlgebra.Complex
{
    /// <summary>
    /// Only the base is marked serializable; the serialization constructor and GetObjectData save
    /// nothing here.
    /// </summary>
    [SerializableAttribute]
    public abstract class ComplexLinearTransformation
    {
        protected ComplexLinearTransformation()
        {
            // Every transformation checks the license when built, but not when deserialized.
            License.Verify();
        }

        protected ComplexLinearTransformation(SerializationInfo info, StreamingContext context)
        {
        }

        /// <summary>Solve a system of linear equations A * X = rightHandSide.</summary>
        public abstract ComplexGeneralVector Solve(ComplexGeneralVector rightHandSide, bool overwrite);

        /// <summary>Solve a system of linear equations A * X = rightHandSide.</summary>
        public ComplexGeneralVector Solve(ComplexVector rightHandSide)
        {
            if (rightHandSide == null) ThrowException.ArgumentNull("rightHandSide");
            // The right-hand side is converted to a general vector and passed with overwrite true,
            // so the solver may change that converted vector.
            return Solve(rightHandSide.ToGeneralVector(), true);
        }

        /// <summary>Solve a system of linear equations A * X = rightHandSide.</summary>
        public abstract ComplexGeneralMatrix Solve(ComplexGeneralMatrix rightHandSide, bool overwrite);

        /// <summary>Solve a system of linear equations A * X = rightHandSide.</summary>
        public ComplexGeneralMatrix Solve(ComplexMatrix rightHandSide)
        {
            if (rightHandSide == null) ThrowException.ArgumentNull("rightHandSide");
            // The matrix form converts the right-hand side the same way and allows it to be
            // overwritten.
            return Solve(rightHandSide.ToGeneralMatrix(), true);
        }

        /// <summary>Efficient evaluation of the determinant.</summary>
        public abstract DoubleComplex GetDeterminant();

        /// <summary>Efficient evaluation of A inverse.</summary>
        public abstract ComplexMatrix GetInverse();

        /// <summary>Estimate the condition number (the ratio of the largest to the smallest
        /// nonzero singular value).</summary>
        public abstract double EstimateConditionNumber();
        
        /// <summary>Returns whether the transformation is singular.</summary>
        public abstract bool IsSingular();
        
        /// <summary>Determine the rank (using the default tolerance).</summary>
        public int Rank()
        {
            // -1 means the implementation chooses its default tolerance.
            return Rank(-1);
        }

        /// <summary>Determine the rank (using the specified relative tolerance).</summary>
        public abstract int Rank(double tolerance);

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }
    }
}
