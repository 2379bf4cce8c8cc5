using Extreme.Mathematics.LinearAlgebra;

// The eigenvalue decompositions the matrices hand out: the general real (nonsymmetric) one of a dense matrix, the general
// complex (non-Hermitian) one for Complex<A> elements, and the symmetric one, all computed by the decomposition operations
// of the core provider.
namespace Extreme.Mathematics
{
    public abstract partial class Matrix<T>
    {
        /// <summary>The eigenvalue decomposition of this square matrix.</summary>
        public EigenvalueDecomposition<T> GetEigenvalueDecomposition() { return GetEigenvalueDecomposition(false); }

        /// <summary>The eigenvalue decomposition of this square matrix, possibly overwriting it.</summary>
        public virtual EigenvalueDecomposition<T> GetEigenvalueDecomposition(bool overwriteMatrix)
        {
            if (!IsSquare) throw Matrix.NotSquareException();
            System.Type part = ProviderDecompositions.ServedComplexPart<T>();
            if (part != null)
                return ProviderDecompositions.Create<EigenvalueDecomposition<T>>(typeof(Generic.LinearAlgebra.NonHermitianEigenvalueDecomposition<>), part, AsDenseMatrix(), overwriteMatrix);
            return new DenseEigenvalueDecomposition<T>(this as LinearAlgebra.DenseMatrix<T> ?? ToDenseMatrix(), overwriteMatrix);
        }
    }
}

namespace Extreme.Mathematics.LinearAlgebra
{
    public partial class SymmetricMatrix<T>
    {
        /// <summary>The eigenvalue decomposition A = V·D·Vᵀ of this symmetric matrix.</summary>
        public override EigenvalueDecomposition<T> GetEigenvalueDecomposition(bool overwriteMatrix)
        {
            return new SymmetricEigenvalueDecomposition<T>(this, overwriteMatrix);
        }
    }
}
