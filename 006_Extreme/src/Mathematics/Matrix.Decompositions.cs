using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

// The decompositions that run on the provider's DecompositionOperations, handed out by the matrices as the factories
// of GenericPlatform and ComplexPlatform choose them: real element types get the generic classes, Complex<A> the
// complex ones of part type A. An element type that no provider serves keeps the managed decompositions.
namespace Extreme
{
    internal static class ProviderDecompositions
    {
        /// <summary>Whether a provider supplies the decomposition operations of real element type <typeparamref name="T"/>.</summary>
        internal static bool Serves<T>() { return CoreImplementations<T>.Decompositions != null; }

        /// <summary>The part type A when <typeparamref name="T"/> is Complex&lt;A&gt; and a provider serves A; otherwise null.</summary>
        internal static Type ServedComplexPart<T>()
        {
            if (!typeof(T).IsGenericType || typeof(T).GetGenericTypeDefinition() != typeof(Complex<>)) return null;
            Type part = typeof(T).GetGenericArguments()[0];
            object operations = typeof(CoreImplementations<>).MakeGenericType(part).GetProperty("Decompositions").GetValue(null, null);
            return operations == null ? null : part;
        }

        /// <summary>An instance of the complex decomposition <paramref name="definition"/> for part type <paramref name="part"/>.</summary>
        internal static TResult Create<TResult>(Type definition, Type part, params object[] arguments)
        {
            return (TResult)Activator.CreateInstance(definition.MakeGenericType(part), arguments);
        }
    }
}

namespace Extreme.Mathematics
{
    public abstract partial class Matrix<T>
    {
        /// <summary>The LQ decomposition A = L·Q of this matrix.</summary>
        public LQDecomposition<T> GetLQDecomposition() { return GetLQDecomposition(false); }

        /// <summary>The LQ decomposition A = L·Q of this matrix, possibly overwriting it.</summary>
        public virtual LQDecomposition<T> GetLQDecomposition(bool overwriteMatrix)
        {
            Type part = ProviderDecompositions.ServedComplexPart<T>();
            if (part != null)
                return ProviderDecompositions.Create<LQDecomposition<T>>(typeof(BLB<>), part, AsDenseMatrix(), overwriteMatrix);
            return new DenseLQDecomposition<T>(AsDenseMatrix(), overwriteMatrix);
        }

        /// <summary>The generalized eigenvalue decomposition of the pair (this, <paramref name="secondaryMatrix"/>): A·x = λ·B·x.</summary>
        public GeneralizedEigenvalueDecomposition<T> GetGeneralizedEigenvalueDecomposition(Matrix<T> secondaryMatrix)
        {
            return GetGeneralizedEigenvalueDecomposition(secondaryMatrix, false);
        }

        /// <summary>
        /// The generalized eigenvalue decomposition of the pair (this, <paramref name="secondaryMatrix"/>): for two symmetric
        /// (Hermitian) matrices of which the second is positive definite the symmetric-definite one, otherwise the general one.
        /// </summary>
        public virtual GeneralizedEigenvalueDecomposition<T> GetGeneralizedEigenvalueDecomposition(Matrix<T> secondaryMatrix, bool overwrite)
        {
            Type part = ProviderDecompositions.ServedComplexPart<T>();
            if (part != null)
            {
                if (this is HermitianMatrix<T> hermitian && secondaryMatrix is HermitianMatrix<T> hermitian2 && hermitian2.GetCholeskyDecomposition().TryDecompose())
                    return ProviderDecompositions.Create<GeneralizedEigenvalueDecomposition<T>>(typeof(WHB<>), part, hermitian, hermitian2, overwrite);
                return ProviderDecompositions.Create<GeneralizedEigenvalueDecomposition<T>>(typeof(ZLB<>), part, AsDenseMatrix(), secondaryMatrix.AsDenseMatrix(), overwrite);
            }
            if (this is SymmetricMatrix<T> symmetric && secondaryMatrix is SymmetricMatrix<T> symmetric2 && symmetric2.GetCholeskyDecomposition().TryDecompose())
                return new SymmetricGeneralizedEigenvalueDecomposition<T>(symmetric, symmetric2, overwrite);
            return new QLB<T>(AsDenseMatrix(), secondaryMatrix.AsDenseMatrix(), overwrite);
        }

        /// <summary>The L·D·Lᵀ decomposition of this symmetric indefinite matrix, with D block diagonal.</summary>
        public SymmetricIndefiniteDecomposition<T> GetSymmetricIndefiniteDecomposition() { return GetSymmetricIndefiniteDecomposition(false); }

        /// <summary>The L·D·Lᵀ decomposition of this symmetric indefinite matrix (its lower triangle when it is not a
        /// <see cref="SymmetricMatrix{T}"/>), possibly overwriting it; L·D·Lᴴ for a complex <see cref="HermitianMatrix{T}"/>.</summary>
        public virtual SymmetricIndefiniteDecomposition<T> GetSymmetricIndefiniteDecomposition(bool overwriteMatrix)
        {
            Type part = ProviderDecompositions.ServedComplexPart<T>();
            if (part != null && this is HermitianMatrix<T>)
                return ProviderDecompositions.Create<SymmetricIndefiniteDecomposition<T>>(typeof(ZKB<>), part, this, overwriteMatrix);
            return new YLB<T>(this, overwriteMatrix);
        }
    }
}

namespace Extreme.Mathematics.LinearAlgebra
{
    public partial class SymmetricMatrix<T>
    {
        /// <summary>The Cholesky decomposition of this symmetric positive definite matrix; the provider's
        /// (CholeskyFactorization) when one serves the element type.</summary>
        public override CholeskyDecomposition<T> GetCholeskyDecomposition(bool overwriteMatrix)
        {
            if (ProviderDecompositions.Serves<T>()) return new CholeskyFactorization<T>(this, overwriteMatrix);
            return base.GetCholeskyDecomposition(overwriteMatrix);
        }
    }
}
