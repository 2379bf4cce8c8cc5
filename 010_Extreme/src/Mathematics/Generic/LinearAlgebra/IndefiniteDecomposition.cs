using System;
using System.Collections.ObjectModel;
using System.Security.Permissions;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.Generic.LinearAlgebra
{
    /// <summary>
    /// Represents a <i>P</i><strong>LDL</strong><sup>T</sup>
    /// <i>P</i><sup>T</sup> or
    /// <strong>U</strong><i>D</i><strong>U</strong><sup>T</sup> decomposition of a symmetric, indefinite matrix.
    /// </summary>
    public abstract class IndefiniteDecomposition<T> : Decomposition<T>
    {
        /// <summary>
        /// The triangular factors. A derived class sets them through the protected setters.
        /// </summary>
        private Matrix<T> l, u;
        private ReadOnlyCollection<Matrix<T>> factors;

        /// <summary>
        /// Initializes a new instance of the <see cref="IndefiniteDecomposition&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="matrix">The matrix to decompose.</param>
        /// <param name="overwrite">If true, overwrites the original matrix.</param>
        protected IndefiniteDecomposition(Matrix<T> matrix, bool overwrite)
            : base(matrix, overwrite)
        {
        }

        /// <summary>
        /// Gets the upper-triangular factor, U.
        /// </summary>
        /// <value>The upper-triangular factor.</value>
        public Matrix<T> UpperTriangularFactor
        {
            get
            {
                // The factors are computed on first access.
                Decompose();
                return u;
            }
            protected set { u = value; }
        }

        /// <summary>
        /// Gets the lower-triangular factor, L.
        /// </summary>
        /// <value>The lower-triangular factor.</value>
        public Matrix<T> LowerTriangularFactor
        {
            get
            {
                Decompose();
                return l;
            }
            protected set { l = value; }
        }

        /// <summary>
        /// Gets the rank of the matrix, using the specified tolerance in the computation.
        /// </summary>
        /// <param name="tolerance">
        /// The estimated number of correct decimal digits in the matrix elements;
        /// use a negative value to let the method calculate a suitable tolerance.
        /// </param>
        /// <returns>
        /// The rank of the matrix.
        /// </returns>
        public override int Rank(T tolerance)
        {
            // The factorization is needed before the diagonal can be read.
            Decompose();
            // A negative tolerance asks for the default: epsilon * max(rows, columns) * ||A||_1.
            // For example, a 100x100 matrix with norm 10 gives 1000 * epsilon.
            if (Operations<T>.Compare(tolerance, Operations<T>.Zero) < 0)
            {
                tolerance = Operations<T>.Multiply(
                    Operations<T>.Multiply(
                        Operations<T>.Epsilon,
                        Operations<T>.FromInt32(Math.Max(BaseMatrix.RowCount, BaseMatrix.ColumnCount))),
                    BaseMatrix.OneNorm());
            }

            // The rank counts the diagonal entries of L whose magnitude exceeds the tolerance.
            var d = LowerTriangularFactor.GetDiagonal(0);
            int rank = 0;
            for (int i = 0; i < d.Length; i++)
            {
                // The comparison is strict here, so an entry equal to the tolerance is not
                // counted, unlike the LU and QR versions.
                if (Operations<T>.Compare(Operations<T>.Abs(d[i]), tolerance) > 0)
                {
                    rank++;
                }
            }
            return rank;
        }

        /// <summary>
        /// Gets an array containing custom factors.
        /// </summary>
        /// <value>
        /// An array containing the factors.
        /// </value>
        public override ReadOnlyCollection<Matrix<T>> Factors
        {
            get
            {
                // The factors must exist before the collection is built.
                Decompose();
                if (Object.ReferenceEquals(factors, null))
                {
                    // The collection holds L and its transpose. It is built once and then kept.
                    factors = new ReadOnlyCollection<Matrix<T>>(new Matrix<T>[] {
                        LowerTriangularFactor,
                        LowerTriangularFactor.Transpose()
                        });
                }

                return factors;
            }
        }
    }
}
