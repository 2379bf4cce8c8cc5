#region Using directives

using System;
using System.Collections.Generic;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Statistics;
using System.Threading.Tasks;

#endregion

namespace Extreme
{
	/// <summary>
	/// Contains methods for building matrices from lists of column vectors.
	/// </summary>
	internal static class ColumnMatrixExtensions
	{
		/// <summary>
		/// Creates a new matrix with each vector considered a column,
		/// suitable for systems regression functions.
		/// </summary>
		/// <param name="columns">The vectors to use as columns in the matrix.</param>
		/// <param name="includeIntercept">A value indicating whether the matrix should
		/// contain the vector of an intercept constant column as its first column.</param>
		/// <param name="center">A value indicating whether each column should be
		/// centered around its mean.</param>
		/// <param name="scale">A value indicating whether each column should be
		/// scaled to unit norm.</param>
		/// <param name="parallelOptions">Options that control parallel execution.</param>
		/// <param name="means">On return, the column means, or null if the columns
		/// were not centered.</param>
		/// <param name="norms">On return, the column norms, or null if the columns
		/// were not scaled.</param>
		/// <returns>The combined matrix.</returns>
		public static Matrix<double> ToColumnMatrix(this IList<IVector> columns, bool includeIntercept,
			bool center, bool scale, ParallelOptions parallelOptions, out Vector<double> means,
			out Vector<double> norms)
		{
			means = null;
			norms = null;
			// All columns are assumed to be as long as the first; an empty list throws here.
			var rowCount = columns[0].Length;
			var offset = includeIntercept ? 1 : 0;
			var matrix = Matrix.Create<double>(rowCount, offset + columns.Count);
			if (includeIntercept)
			{
				// Column 0 is filled with ones, and data columns start at offset so they never
				// overwrite it.
				var constantVector = matrix.GetColumn(0).SetValue(1d);
			}

			if (scale)
			{
				norms = Vector.Create<double>(columns.Count);
			}

			if (center)
			{
				means = Vector.Create<double>(columns.Count);
			}

			if (ParallelHelper.IsParallel(parallelOptions))
			{
				// Locals are copied because a lambda cannot capture out parameters.
				var columnMeans = means;
				var columnNorms = norms;
				// Each iteration writes only its own matrix column and its own element of the
				// means and norms, so iterations don't share output slots.
				Parallel.For(0, columns.Count, d =>
				{
					var va = matrix.Columns[d + offset];
					var vb = columns[d].As<double>();
					vb.CopyTo(va);
					if (center)
					{
						// The mean comes from the source vector; the copy in the matrix is what
						// gets centered.
						columnMeans[d] = Stats.Mean<double>(vb);
						va.SubtractInPlace(columnMeans[d]);
					}
					if (scale)
					{
						// The norm is taken after centering, so with centering on it is the norm
						// of deviations from the mean.
						columnNorms[d] = va.Norm();

						// Be careful to avoid dividing by zero
						if (columnNorms[d] < 2.220446049250313e-016)
						{
							// A column with norm below machine epsilon, such as a constant column
							// after centering, is left unscaled and reported as norm 1.
							columnNorms[d] = 1;
						}
						va.MultiplyInPlace(1 / columnNorms[d]);
					}
				});
			}
			else
			{
				var d = 0;
				while (d < columns.Count)
				{
					var va = matrix.Columns[d + offset];
					var vb = columns[d].As<double>();
					vb.CopyTo(va);
					if (center)
					{
						// The sequential branch mirrors the parallel one step for step so both
						// give the same matrix.
						means[d] = Stats.Mean<double>(vb);
						va.SubtractInPlace(means[d]);
					}
					if (scale)
					{
						norms[d] = va.Norm();

						// Be careful to avoid dividing by zero
						if (norms[d] < 2.220446049250313e-016)
						{
							norms[d] = 1;
						}
						va.MultiplyInPlace(1 / norms[d]);
					}
					d++;
				}
			}
			return matrix;
		}
	}
}
