/*
 * Estimates a condition number from an eigenvalue decomposition as the largest eigenvalue
 * magnitude divided by the smallest.
 */
namespace Extreme.Mathematics
{
    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra;

    public static class MatrixExtensions
    {
        public static T EstimateConditionNumber<T>(this EigenvalueDecomposition<T> eig)
        {
            Vector<T> vector = eig.Eigenvalues;
            // For eigenvalues {-4, 0.5} this gives 4 / 0.5 = 8.
            return Operations<T>.Divide.Invoke(Vector.AbsoluteMax<T>(vector), Vector.AbsoluteMin<T>(vector));
        }
    }
}
