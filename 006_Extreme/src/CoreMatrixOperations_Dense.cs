/*
 * Copies or fills parts of a two-dimensional array and multiplies it by a vector, always working
 * one column at a time through Array2D.Column and handing each column to the vector routines in
 * Mathematics.LinearAlgebra.Implementation. DenseTriangleOperations<T> treats Upper and Lower as
 * the two triangles including the diagonal, and any other MatrixTriangle value as the whole
 * rowCount by columnCount block. DenseMatrixVectorOperations forms y = beta·y + alpha·A·x or y =
 * beta·y + alpha·Aᵀ·x. It always scales y by beta first and then only adds to it, so that order of
 * steps is part of every method.
 */
using System;
using Extreme.Collections;
using Extreme.Mathematics;

namespace Extreme
{
	/// <summary>
	/// Each method takes the logical size as rowCount and columnCount and touches no cell outside
	/// that block, even when the arrays are larger.
	/// </summary>
	internal static class DenseTriangleOperations<T>
	{
		/// <summary>
		/// Copy part of the triangle (upper/lower) of a matrix.
		/// </summary>
		public static void CopyTriangle(MatrixTriangle triangle, int rowCount, int columnCount, Array2D<T> source, Array2D<T> destination)
		{
			int i = 0;
			// Upper copies rows 0 to min(i, rowCount-1) of column i, the diagonal included. For
			// example, with rowCount 2 and columnCount 3 the columns copy 1, 2 and 2 elements, and
			// the last count is capped by rowCount.
			if (triangle == MatrixTriangle.Upper)
			{
				i = 0;
				for (; i < columnCount; i += 1)
				{
					Array1D<T> destinationColumn = destination.Column(i);
					Array1D<T> sourceColumn = source.Column(i);
					Mathematics.LinearAlgebra.Implementation.VectorOperations.Copy(Math.Min(i + 1, rowCount), sourceColumn, destinationColumn);
				}
				return;
			}
			// Lower starts each column at its diagonal through From(i) and copies rowCount-i
			// elements. With rowCount 3, column 0 copies rows 0-2, column 1 copies rows 1-2 and
			// column 2 copies row 2 only.
			if (triangle == MatrixTriangle.Lower)
			{
				i = 0;
				// With columnCount greater than rowCount, rowCount - i would go to zero and then
				// negative for the later columns, so only the first min(rowCount, columnCount)
				// columns are copied.
				for (; i < Math.Min(rowCount, columnCount); i += 1)
				{
					Array1D<T> destinationColumn = destination.Column(i);
					Array1D<T> sourceColumn = source.Column(i);
					Mathematics.LinearAlgebra.Implementation.VectorOperations.Copy(rowCount - i, sourceColumn.From(i), destinationColumn.From(i));
				}
				return;
			}
			// Any triangle value other than Upper or Lower falls through to here and copies all
			// rowCount rows of every column.
			i = 0;
			for (; i < columnCount; i += 1)
			{
				Array1D<T> destinationColumn = destination.Column(i);
				Array1D<T> sourceColumn = source.Column(i);
				Mathematics.LinearAlgebra.Implementation.VectorOperations.Copy(rowCount, sourceColumn, destinationColumn);
			}
		}

		/// <summary>
		/// Set triangular part of a matrix to a constant, and 
		/// set diagonal elements to another value.
		/// </summary>
		public static void SetTriangle(MatrixTriangle triangle, int rowCount, int columnCount, T offDiagonalValue, T diagonalValue, Array2D<T> matrix)
		{
			int k = 0;
			int column = 0;
			// Column 0 is skipped because it has no element above the diagonal. Column j gets
			// min(j, rowCount) values in rows 0..j-1, so the diagonal itself is left for the final
			// loop. With rowCount 2, column 3 fills rows 0 and 1.
			if (triangle == MatrixTriangle.Upper)
			{
				column = 1;
				for (; column < columnCount; column += 1)
				{
					Array1D<T> columnVector = matrix.Column(column);
					Mathematics.LinearAlgebra.Implementation.VectorDataOperations<T>.SetValue(Math.Min(column, rowCount), offDiagonalValue, columnVector);
				}
			}
			else if (triangle == MatrixTriangle.Lower)
			{
				column = 0;
				// Lower fills rows column+1 to rowCount-1, strictly below the diagonal. With
				// rowCount 3 the counts are 2, 1 and 0, and a count of zero writes nothing.
				while (column < Math.Min(rowCount, columnCount))
				{
					Array1D<T> columnVector = matrix.Column(column);
					Mathematics.LinearAlgebra.Implementation.VectorDataOperations<T>.SetValue(rowCount - column - 1, offDiagonalValue, columnVector.From(column + 1));
					column += 1;
				}
			}
			else
			{
				// The full case also writes offDiagonalValue on the diagonal, and the loop below
				// then overwrites it.
				column = 0;
				for (; column < columnCount; column += 1)
				{
					Array1D<T> columnVector = matrix.Column(column);
					Mathematics.LinearAlgebra.Implementation.VectorDataOperations<T>.SetValue(rowCount, offDiagonalValue, columnVector);
				}
			}
			// The diagonal is written last so that diagonalValue wins over the fill above. It
			// covers min(rowCount, columnCount) entries, so a 3x5 block sets (0,0), (1,1) and
			// (2,2).
			k = 0;
			for (; k < Math.Min(rowCount, columnCount); k += 1)
			{
				matrix[k, k] = diagonalValue;
			}
		}
	}
	/// <summary>
	/// The overloads differ only in whether x and y are strided ArraySlice or Array1D, and whether
	/// alpha is passed (the forms without it use x[column] unscaled, as with alpha 1). The
	/// Contiguous non-transposed forms also update y through its raw Values and Offset.
	/// </summary>
	internal static class DenseMatrixVectorOperations
	{
		public static void MultiplyAndAdd(int rowCount, int columnCount, double alpha, Array2D<double> matrix, ArraySlice<double> x, double beta, ArraySlice<double> y)
		{
			// Scaling must come before the loop because the loop only adds. Scaling afterward
			// would also scale the product. Example with rows (1,2) and (3,4), x=(1,1), alpha=1
			// and beta=0: y becomes (1,3)+(2,4) = (3,7).
			Mathematics.LinearAlgebra.Implementation.VectorOperations.Scale(rowCount, beta, y);
			for (int column = 0; column < columnCount; column += 1)
			{
				// Each column adds alpha·x[column] times its first rowCount elements into y, so x
				// needs columnCount entries and y needs rowCount entries.
				Mathematics.LinearAlgebra.Implementation.VectorOperations.AddScaled(rowCount, y, alpha * x[column], matrix.Column(column));
			}
		}

		public static void MultiplyAndAdd(int rowCount, int columnCount, double alpha, Array2D<double> matrix, Array1D<double> x, double beta, ArraySlice<double> y)
		{
			Mathematics.LinearAlgebra.Implementation.VectorOperations.Scale(rowCount, beta, y);
			for (int column = 0; column < columnCount; column += 1)
			{
				Mathematics.LinearAlgebra.Implementation.VectorOperations.AddScaled(rowCount, y, alpha * x[column], matrix.Column(column));
			}
		}

		public static void MultiplyAndAddContiguous(int rowCount, int columnCount, double alpha, Array2D<double> matrix, ArraySlice<double> x, double beta, Array1D<double> y)
		{
			Mathematics.LinearAlgebra.Implementation.VectorOperations.Scale(rowCount, beta, y);
			for (int column = 0; column < columnCount; column += 1)
			{
				Array1D<double> columnVector = matrix.Column(column);
				// The backing arrays and offsets of y and of the column are passed directly, so
				// both are walked as unit-stride runs of rowCount elements from their offsets.
				Mathematics.LinearAlgebra.Implementation.VectorOperations.AddScaled(rowCount, y.Values, y.Offset, alpha * x[column], columnVector.Values, columnVector.Offset);
			}
		}

		public static void MultiplyAndAddContiguous(int rowCount, int columnCount, double alpha, Array2D<double> matrix, Array1D<double> x, double beta, Array1D<double> y)
		{
			Mathematics.LinearAlgebra.Implementation.VectorOperations.Scale(rowCount, beta, y);
			for (int column = 0; column < columnCount; column += 1)
			{
				Array1D<double> columnVector = matrix.Column(column);
				Mathematics.LinearAlgebra.Implementation.VectorOperations.AddScaled(rowCount, y.Values, y.Offset, alpha * x[column], columnVector.Values, columnVector.Offset);
			}
		}

		public static void MultiplyAndAdd(int rowCount, int columnCount, Array2D<double> matrix, ArraySlice<double> x, double beta, ArraySlice<double> y)
		{
			Mathematics.LinearAlgebra.Implementation.VectorOperations.Scale(rowCount, beta, y);
			for (int column = 0; column < columnCount; column += 1)
			{
				// Without alpha, x[column] alone is the factor for the column.
				Mathematics.LinearAlgebra.Implementation.VectorOperations.AddScaled(rowCount, y, x[column], matrix.Column(column));
			}
		}

		public static void MultiplyAndAdd(int rowCount, int columnCount, Array2D<double> matrix, Array1D<double> x, double beta, ArraySlice<double> y)
		{
			Mathematics.LinearAlgebra.Implementation.VectorOperations.Scale(rowCount, beta, y);
			for (int column = 0; column < columnCount; column += 1)
			{
				Mathematics.LinearAlgebra.Implementation.VectorOperations.AddScaled(rowCount, y, x[column], matrix.Column(column));
			}
		}

		public static void MultiplyAndAddContiguous(int rowCount, int columnCount, Array2D<double> matrix, ArraySlice<double> x, double beta, Array1D<double> y)
		{
			Mathematics.LinearAlgebra.Implementation.VectorOperations.Scale(rowCount, beta, y);
			for (int column = 0; column < columnCount; column += 1)
			{
				Array1D<double> columnVector = matrix.Column(column);
				Mathematics.LinearAlgebra.Implementation.VectorOperations.AddScaled(rowCount, y.Values, y.Offset, x[column], columnVector.Values, columnVector.Offset);
			}
		}

		public static void MultiplyAndAddContiguous(int rowCount, int columnCount, Array2D<double> matrix, Array1D<double> x, double beta, Array1D<double> y)
		{
			Mathematics.LinearAlgebra.Implementation.VectorOperations.Scale(rowCount, beta, y);
			for (int column = 0; column < columnCount; column += 1)
			{
				Array1D<double> columnVector = matrix.Column(column);
				Mathematics.LinearAlgebra.Implementation.VectorOperations.AddScaled(rowCount, y.Values, y.Offset, x[column], columnVector.Values, columnVector.Offset);
			}
		}

		public static void TransposeMultiplyAndAdd(int rowCount, int columnCount, double alpha, Array2D<double> matrix, ArraySlice<double> x, double beta, ArraySlice<double> y)
		{
			// In the transposed form y has columnCount entries, and x is dotted with each column
			// over rowCount rows. Example with rows (1,2) and (3,4), x=(1,1), alpha=1 and beta=0:
			// y = (1+3, 2+4) = (4,6).
			Mathematics.LinearAlgebra.Implementation.VectorOperations.Scale(columnCount, beta, y);
			for (int column = 0; column < columnCount; column += 1)
			{
				y[column] += alpha * Mathematics.LinearAlgebra.Implementation.VectorOperations.Dot(rowCount, matrix.Column(column), x);
			}
		}

		public static void TransposeMultiplyAndAdd(int rowCount, int columnCount, double alpha, Array2D<double> matrix, Array1D<double> x, double beta, ArraySlice<double> y)
		{
			Mathematics.LinearAlgebra.Implementation.VectorOperations.Scale(columnCount, beta, y);
			for (int column = 0; column < columnCount; column += 1)
			{
				y[column] += alpha * Mathematics.LinearAlgebra.Implementation.VectorOperations.Dot(rowCount, matrix.Column(column), x);
			}
		}

		public static void TransposeMultiplyAndAddContiguous(int rowCount, int columnCount, double alpha, Array2D<double> matrix, ArraySlice<double> x, double beta, Array1D<double> y)
		{
			Mathematics.LinearAlgebra.Implementation.VectorOperations.Scale(columnCount, beta, y);
			for (int column = 0; column < columnCount; column += 1)
			{
				// The Contiguous transposed forms update y through the same indexer and Dot call
				// as the plain ones.
				y[column] += alpha * Mathematics.LinearAlgebra.Implementation.VectorOperations.Dot(rowCount, matrix.Column(column), x);
			}
		}

		public static void TransposeMultiplyAndAddContiguous(int rowCount, int columnCount, double alpha, Array2D<double> matrix, Array1D<double> x, double beta, Array1D<double> y)
		{
			Mathematics.LinearAlgebra.Implementation.VectorOperations.Scale(columnCount, beta, y);
			for (int column = 0; column < columnCount; column += 1)
			{
				y[column] += alpha * Mathematics.LinearAlgebra.Implementation.VectorOperations.Dot(rowCount, matrix.Column(column), x);
			}
		}

		public static void TransposeMultiplyAndAdd(int rowCount, int columnCount, Array2D<double> matrix, ArraySlice<double> x, double beta, ArraySlice<double> y)
		{
			Mathematics.LinearAlgebra.Implementation.VectorOperations.Scale(columnCount, beta, y);
			for (int column = 0; column < columnCount; column += 1)
			{
				// Without alpha, each dot product is added to y[column] unscaled.
				y[column] += Mathematics.LinearAlgebra.Implementation.VectorOperations.Dot(rowCount, matrix.Column(column), x);
			}
		}

		public static void TransposeMultiplyAndAdd(int rowCount, int columnCount, Array2D<double> matrix, Array1D<double> x, double beta, ArraySlice<double> y)
		{
			Mathematics.LinearAlgebra.Implementation.VectorOperations.Scale(columnCount, beta, y);
			for (int column = 0; column < columnCount; column += 1)
			{
				y[column] += Mathematics.LinearAlgebra.Implementation.VectorOperations.Dot(rowCount, matrix.Column(column), x);
			}
		}

		public static void TransposeMultiplyAndAddContiguous(int rowCount, int columnCount, Array2D<double> matrix, ArraySlice<double> x, double beta, Array1D<double> y)
		{
			Mathematics.LinearAlgebra.Implementation.VectorOperations.Scale(columnCount, beta, y);
			for (int column = 0; column < columnCount; column += 1)
			{
				y[column] += Mathematics.LinearAlgebra.Implementation.VectorOperations.Dot(rowCount, matrix.Column(column), x);
			}
		}

		public static void TransposeMultiplyAndAddContiguous(int rowCount, int columnCount, Array2D<double> matrix, Array1D<double> x, double beta, Array1D<double> y)
		{
			Mathematics.LinearAlgebra.Implementation.VectorOperations.Scale(columnCount, beta, y);
			for (int column = 0; column < columnCount; column += 1)
			{
				y[column] += Mathematics.LinearAlgebra.Implementation.VectorOperations.Dot(rowCount, matrix.Column(column), x);
			}
		}
	}
}
