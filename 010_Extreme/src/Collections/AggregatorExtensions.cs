#region Using directives


using Extreme.Mathematics;
using Extreme.Mathematics.Generic;
using Extreme.Statistics;
#endregion

namespace Extreme.Collections {
	/// <summary>
	/// Provides extension methods that extend the functionality of the <see cref="Vector&lt;T&gt;"/>
	/// and <see cref="Matrix&lt;T&gt;"/> types for aggregation.
	/// </summary>
	public static class AggregatorExtensions
    {
        /// <summary>
        /// Returns the arithmetic mean over the values of the specified vector.
        /// </summary>
        /// <typeparam name="T">The element type of the numerical vector.</typeparam>
        /// <param name="vector">The vector to compute the mean of.</param>
        /// <returns>The arithmetic mean of the elements in <paramref name="vector"/>.</returns>
        public static double Mean<T>(this Vector<T> vector)
        {
            double result;
            // The success flag is ignored, and the mean is returned even if aggregation failed.
            bool b = Aggregators.Mean.Specialize<T>().TryAggregate(vector, out result);
            return result;
        }

        /// <summary>
        /// Returns a vector of arithmetic means over the rows or columns of a matrix.
        /// </summary>
        /// <typeparam name="T">The element type of the matrix.</typeparam>
        /// <param name="matrix">The matrix for which to compute the means.</param>
        /// <param name="aggregatedDimension">Specifies whether rows or columns are aggregated.</param>
        /// <returns>A vector of means.</returns>
        public static Vector<double> Mean<T>(
            this Matrix<T> matrix, DimensionType aggregatedDimension = DimensionType.Column)
        {
            // Each row or column is reduced with the vector Mean overload. The default aggregates
            // columns.
            return matrix.Reduce(Mean<T>, aggregatedDimension);
        }
    }
}
