using System;
using System.Collections.ObjectModel;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// The base class of decompositions of a pair of matrices (generalized eigenvalue and singular
    /// value decompositions): the first matrix is the <see cref="Decomposition{T}.BaseMatrix"/>.
    /// </summary>
    public abstract class GeneralizedDecomposition<T> : Decomposition<T>
    {
        readonly Matrix<T> secondary;

        protected GeneralizedDecomposition(Matrix<T> matrix1, Matrix<T> matrix2, bool overwrite)
            : base(matrix1, overwrite)
        {
            secondary = matrix2;
        }

        /// <summary>Gets the second matrix of the pair.</summary>
        public Matrix<T> SecondaryBaseMatrix { get { return secondary; } }

        /// <summary>A pair of matrices has no single factor list (as for eigenvalue decompositions).</summary>
        public override ReadOnlyCollection<Matrix<T>> Factors { get { throw new NotSupportedException(); } }

        /// <summary>Products use the first matrix of the pair.</summary>
        protected override Vector<T> MultiplyAsLeftCore(TransposeOperation transpose, Vector<T> right, Vector<T> result)
        {
            return LinearOperator<T>.MultiplyInto(BaseMatrix, transpose, right, result);
        }
    }
}
