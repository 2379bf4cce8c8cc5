using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics
{
    public abstract partial class Matrix<T>
    {
        /// <summary>The 2-norm condition number: the ratio of the largest singular value to the smallest.</summary>
        public virtual T GetConditionNumber()
        {
            return GetSingularValueDecomposition(SingularValueDecompositionFactors.SingularValues, false).EstimateConditionNumber();
        }

        /// <summary>The Moore-Penrose pseudo-inverse, from the singular value decomposition.</summary>
        public virtual Matrix<T> GetPseudoInverse()
        {
            return GetSingularValueDecomposition(SingularValueDecompositionFactors.Thin, false).GetPseudoInverse();
        }

        /// <summary>The rank: the number of singular values at or above the tolerance.</summary>
        public override int Rank(T tolerance)
        {
            return GetSingularValueDecomposition(SingularValueDecompositionFactors.SingularValues, false).Rank(tolerance);
        }
    }
}
