using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme
{
    #region TriangularDecomposition<A> Class

    /// <summary>
    /// Decomposes a triangular matrix.
    /// </summary>
    /// <typeparam name="A">Computational type.</typeparam>
    internal class TriangularDecomposition<A> : Decomposition<A>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TriangularDecomposition{A}"/>
        /// class with a specified matrix.
        /// </summary>
        /// <param name="a">
        /// A <see cref="TriangularMatrix{A}"/> that represents a
        /// triangular matrix.
        /// </param>
        /// <param name="overwrite">
        /// Indicates whether the specified matrix should be overwritten by its decomposition.
        /// If so, <paramref name="a"/> must be a variable that holds a reference to a mutable matrix.
        /// </param>
        public TriangularDecomposition(TriangularMatrix<A> a, bool overwrite)
            : base(a, overwrite)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Inverts the stored triangle of a in place; the caller decides whether a shares storage
        /// with the base matrix.
        /// </summary>
        protected virtual void TriangularInvert(TriangularMatrix<A> a)
        {
            int info;

            CoreImplementations<A>.Decompositions.TriangularInvert(
                a.StoredTriangle, a.MatrixDiagonal, a.RowCount, a.Storage, out info);

            // A positive info reports a zero diagonal element, so no inverse exists and the partly
            // overwritten storage must not be returned.
            if (info > 0)
            {
                throw new MatrixSingularException();
            }
        }

        /// <summary>
        /// Returns the core routine's estimate unchanged, measured in the one-norm; info is not
        /// checked, so a singular matrix still yields a value.
        /// </summary>
        protected virtual A EstimateTriangularConditionNumber(TriangularMatrix<A> a)
        {
            int info;
            A estimate;

            CoreImplementations<A>.Decompositions.TriangularEstimateCondition(
                MatrixNorm.OneNorm,
                a.StoredTriangle,
                a.MatrixDiagonal,
                a.RowCount,
                a.Storage,
                out estimate,
                out info);

            return estimate;
        }

        #endregion

        #region IDecomposition<A> Members

        /// <summary>
        /// When overridden in a derived class, performs the decomposition implemented by this instance.
        /// </summary>
        public override void Decompose()
        {
        }

        /// <summary>
        /// Gets the factors of this decomposition.
        /// </summary>
        /// <value>A <see cref="System.Collections.ObjectModel.ReadOnlyCollection{T}"/> where each member is a <see cref="Matrix{A}"/>.</value>
        public override System.Collections.ObjectModel.ReadOnlyCollection<Matrix<A>> Factors 
        {
            // A triangular matrix is its own single factor, so the collection always holds exactly
            // the base matrix.
            get
            {
                return new System.Collections.ObjectModel.ReadOnlyCollection<Matrix<A>>(new Matrix<A>[] 
                {
                    this.BaseMatrix
                });
            }
        }

        /// <summary>
        /// When overridden in a derived class, inverts this matrix.
        /// </summary>
        /// <param name="overwrite">
        /// Indicates whether the base matrix must be overwritten by the inverse.
        /// </param>
        /// <returns>
        /// A <see cref="Matrix{A}"/> that represents the inverse.
        /// </returns>
        public override Matrix<A> GetInverse(bool overwrite)
        {
            // Checks the state of this instance before the base matrix is read.
            CF.O(this, null);

            // Shallow copy of the base matrix.
            var z = this.BaseMatrix.ShallowCopy() as TriangularMatrix<A>;

            // Without a private copy of the data, z shares storage with the base matrix and the
            // inversion below overwrites it.
            if (!overwrite)
            {
                z.CloneData();
            }

            // Inverts the core of z.
            this.TriangularInvert(z);

            // Return the inverse.
            return z;
        }

        /// <summary>
        /// When overridden in a derived class, estimates the condition number of this decomposition.
        /// </summary>
        /// <returns>
        /// An estimate of the condition number.
        /// </returns>
        /// <remarks>
        /// <para>
        /// The condition number is a measure of the relative error
        /// of the solution when the right-hand side vectors are affected by rounding errors.
        /// It is given as
        /// <para>
        /// <strong>cond(A) = ||A|| * ||A<sup>-1</sup>||</strong>.
        /// </para>
        /// </para>
        /// </remarks>
        public override A EstimateConditionNumber()
        {
            CF.O(this, null);

            // The cast yields null if the base matrix is not triangular; the constructor only
            // accepts a TriangularMatrix, so it holds here.
            var c = this.EstimateTriangularConditionNumber(this.BaseMatrix as TriangularMatrix<A>);

            // The core routine's estimate is inverted here, so a value of 0.01 is returned as a
            // condition number of 100.
            return Operations<A>.Reciprocal(c);
        }


        #endregion
    }

    #endregion
}
