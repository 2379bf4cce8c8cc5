#region Using Directives
using Extreme.Mathematics.LinearAlgebra;
#endregion

namespace Extreme.Mathematics
{
	/// <summary>
	/// Extensions for <b>Matrix</b> parameters.
	/// </summary>
	public static class MatrixExtensions
	{
		/// <summary>
		/// Estimates the condition number corresponding to an eigenvalue decomposition.
		/// </summary>
		/// <typeparam name="T">The type of the eigenvalue decomposition.</typeparam>
		/// <param name="eig">The eigenvalue decomposition from which to calculate the condition number.</param>
		/// <returns>An estimate of the condition number.</returns>
		public static T EstimateConditionNumber<T>(this EigenvalueDecomposition<T> eig)
		{
			// The ratio of the largest to the smallest eigenvalue magnitude, for example 10/0.1 =
			// 100. A zero eigenvalue in the denominator is left to Operations<T>.Divide.
			var eigenvalues = eig.Eigenvalues;
			return Operations<T>.Divide(Vector.AbsoluteMax(eigenvalues), Vector.AbsoluteMin(eigenvalues));
		}
	}
}
