using System.Collections.ObjectModel;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// The generalized singular value decomposition of a pair (A, B) with equal column counts:
    /// A = U·Σ1·[0 R]·Qᵀ, B = V·Σ2·[0 R]·Qᵀ. Derived classes compute the factors in <see cref="Decomposition{T}.Decompose"/>.
    /// </summary>
    public abstract class GeneralizedSingularValueDecomposition<T> : GeneralizedDecomposition<T>
    {
        readonly GeneralizedSingularValueDecompositionFactors requested;
        Matrix<T> u, v, q, r, trimmedR;
        Vector<T> alpha, beta, values;
        int rank;

        protected GeneralizedSingularValueDecomposition(Matrix<T> matrix, Matrix<T> secondaryMatrix,
            GeneralizedSingularValueDecompositionFactors factors, bool overwrite)
            : base(matrix, secondaryMatrix, overwrite)
        {
            requested = factors;
        }

        public GeneralizedSingularValueDecompositionFactors RequestedFactors { get { return requested; } }

        public Matrix<T> PrimarySingularVectors { get { Decompose(); return u; } protected set { u = value; } }
        public Matrix<T> SecondarySingularVectors { get { Decompose(); return v; } protected set { v = value; } }
        public Matrix<T> SharedOrthogonalFactor { get { Decompose(); return q; } protected set { q = value; } }
        public Matrix<T> SharedTriangularFactor { get { Decompose(); return r; } protected set { r = value; } }
        public Matrix<T> TrimmedSharedTriangularFactor { get { Decompose(); return trimmedR; } protected set { trimmedR = value; } }
        public Vector<T> PrimarySingularValues { get { Decompose(); return alpha; } protected set { alpha = value; } }
        public Vector<T> SecondarySingularValues { get { Decompose(); return beta; } protected set { beta = value; } }
        public Vector<T> GeneralizedSingularValues { get { Decompose(); return values; } protected set { values = value; } }

        /// <summary>The effective numerical rank k + l of the stacked pair.</summary>
        public new int Rank { get { Decompose(); return rank; } protected set { rank = value; } }

        public override ReadOnlyCollection<Matrix<T>> Factors
        {
            get { return new ReadOnlyCollection<Matrix<T>>(new Matrix<T>[] { PrimarySingularVectors, SecondarySingularVectors, SharedTriangularFactor, SharedOrthogonalFactor }); }
        }

    }
}
