using System.Collections.ObjectModel;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// The L·D·Lᵀ (or U·D·Uᵀ; conjugate transposes for Hermitian matrices) decomposition of a
    /// symmetric or Hermitian indefinite matrix, with D block diagonal (1×1 and 2×2 blocks).
    /// <see cref="Decomposition{T}.Decompose"/> factors the matrix in packed form; the explicit factors
    /// are built by <see cref="ComputeFactors"/> when first read.
    /// </summary>
    public abstract class SymmetricIndefiniteDecomposition<T> : Decomposition<T>
    {
        Matrix<T> l, u, d;
        bool factorsComputed;

        protected SymmetricIndefiniteDecomposition(Matrix<T> matrix, bool overwrite) : base(matrix, overwrite) { }

        /// <summary>Builds the explicit factors from the packed factorization.</summary>
        protected abstract void ComputeFactors();

        void EnsureFactors()
        {
            Decompose();
            if (factorsComputed) return;
            factorsComputed = true;
            ComputeFactors();
        }

        public Matrix<T> LowerTriangularFactor { get { EnsureFactors(); return l; } protected set { l = value; } }
        public Matrix<T> UpperTriangularFactor { get { EnsureFactors(); return u; } protected set { u = value; } }
        public Matrix<T> BlockDiagonalFactor { get { EnsureFactors(); return d; } protected set { d = value; } }

        public override ReadOnlyCollection<Matrix<T>> Factors
        {
            get { return new ReadOnlyCollection<Matrix<T>>(new Matrix<T>[] { LowerTriangularFactor, BlockDiagonalFactor, UpperTriangularFactor }); }
        }
    }
}
