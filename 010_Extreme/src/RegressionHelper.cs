/*
 * Turns a data frame into regression inputs by evaluating model terms with StatsTransform.
 * TransformXMatrix builds the numeric design matrix with one column per term, and
 * TransformXVectors and TransformFirstRow reuse that matrix. TransformXVector evaluates a single
 * term. The categorical methods produce categorical vectors instead. IndicesMatch aligns a vector
 * with a string index.
 */
using System;
using System.IO;
using System.Linq;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.DataAnalysis;
using Extreme.Statistics;
using Extreme.Statistics.TimeSeriesAnalysis;
using Extreme.Statistics.Distributions;

namespace Extreme
{
	/// <summary>
	///  This class contains utility functions that can be used to facilitate
	///  regression problems.
	/// </summary>
	internal class RegressionHelper
	{

		/// <summary>
		/// The vector is passed through as is when it already uses this exact index, has no index,
		/// or has non-string keys. Otherwise it is reordered to the positions of the index's keys.
		/// Returns false on a length mismatch or when those positions cannot be found.
		/// </summary>
		private static bool IndicesMatch(Vector<double> vector, Index<string> index, out Vector<double> result)
		{
			result = null;
			if (vector.Length != index.Length)
			{
				return false;
			}
			if (object.ReferenceEquals(vector.Index, index) || vector.Index == null || vector.Index.KeyType != typeof(string))
			{
				result = vector;
				return true;
			}
			int[] positions;
			if (((Index<string>)vector.Index).TryGetPositions(index, out positions))
			{
				result = vector[positions];
				return true;
			}
			return false;
		}

		public static Matrix<double> TransformXMatrix(IDataFrame data, ModelTermCollection terms)
		{
			DenseMatrix<double> result = Matrix.Create<double>(data.RowCount, terms.Count);
			StatsTransform stats = new StatsTransform(data);
			for (int i = 0; i < terms.Count; i++)
			{
				ModelTerm term = terms[i];
				// Each term is evaluated into column i through a ref parameter.
				Vector<double> column = result.GetColumn(i);
				stats.TransformToVector(term, ref column);
			}
			// The rows keep the data's labels, and the columns are labelled from the terms.
			result.RowIndex = data.RowIndex;
			result.ColumnIndex = terms.GetIndex(false);
			return result;
		}

		public static Vector<double>[] TransformXVectors(IDataFrame data, ModelTermCollection terms)
		{
			Matrix<double> xMatrix = TransformXMatrix(data, terms);
			if (xMatrix == null)
				return null;

			return xMatrix.Rows.ToArray();
		}

		public static Vector<double> TransformXVector(IDataFrame data, ModelTermCollection terms)
		{
			if (data == null)
				return null;

			Vector<double> result = Vector.Create<double>(data.RowCount);
			int i = 0;
			// A leading intercept is skipped, so terms [Intercept, x] yield x's values, named
			// after x.
			if (terms[0].Kind == ModelTermKind.Intercept)
				i = 1;

			StatsTransform stats = new StatsTransform(data);
			stats.TransformToVector(terms[i], ref result);
			result.Index = data.RowIndex;
			result.Name = terms[i].ToString();
			return result;
		}

		public static ICategoricalVector TransformCategoricalVector(IDataFrame data, ModelTermCollection terms)
		{
			if (data == null)
				return null;

			if (terms == null)
			{
				if (data.ColumnCount != 1)
					throw new DimensionMismatchException("Cannot transform multiple columns into a single vector.");
				return data[0].AsCategorical();
			}

			// After expansion to categorical terms, more than one term cannot fit in a single
			// vector.
			ModelTermCollection categoricalTerms = terms.ExpandToCategorical();

			if (categoricalTerms.Count > 1)
				throw new DimensionMismatchException("Cannot transform multiple columns into a single vector.");

			// When the data is itself a vector, it is converted directly and the expanded terms
			// are not evaluated.
			IVector v = data as IVector;
			if (v != null)
			{
				return v.AsCategorical();
			}

			else
			{
				StatsTransform stats = new StatsTransform(data);
				ModelTerm term = categoricalTerms[0];
				return stats.TransformToNewCategoricalVector(term);
			}
		}

		public static ICategoricalVector[] TransformCategoricalVectors(IDataFrame data, ModelTermCollection terms)
		{
			if (data == null)
				return null;

			StatsTransform stats = new StatsTransform(data);
			ICategoricalVector[] result = new ICategoricalVector[terms.Count];
			for (int i = 0; i < result.Length; i++)
			{
				ICategoricalVector column = stats.TransformToNewCategoricalVector(terms[i]).AsCategorical();
				((IVector)column).Index = data.RowIndex;
				result[i] = column;
			}
			return result;
		}

		/// <summary>
		/// Builds the full design matrix and keeps only row 0.
		/// </summary>
		public static Vector<double> TransformFirstRow(IDataFrame data, ModelTermCollection terms)
		{
			return TransformXMatrix(data, terms).GetRow(0);
		}
	}
}
