using System;

using Extreme.Mathematics.LinearAlgebra;

namespace Extreme.Mathematics.LinearAlgebra.Complex
{
	/// <summary>
	/// Represents a view of a <see cref="ComplexMatrix"/>.
	/// </summary>
	/// <remarks>
	/// <para>The ComplexMatrixView is optimized to represent columns and rows of matrices,
	/// diagonals, rectangular subsets of matrices and transposes.</para>
	/// </remarks>
	public sealed class ComplexMatrixView
		: ComplexMatrix
	{
		/// <summary>
		/// All indexes are mapped onto this backing matrix; writes through the view change it.
		/// </summary>
		ComplexMatrix matrix;
		int startRow;
		int startColumn;
		int rowStride;
		int columnStride;
		TransposeOperation transpose;

		/// <summary>
		/// Returns whether the specified component is writable.
		/// </summary>
		/// <param name="row">The row of the component.</param>
		/// <param name="column">The column of the component.</param>
		public override bool IsComponentWritable(int row, int column)
		{
			if (row < 0 || row >= rowCount)
				ThrowException.ArgumentOutOfRange("row");
			if (column < 0 || column >= columnCount)
				ThrowException.ArgumentOutOfRange("column");

			// In the transposed modes the view's row and column swap roles in the backing matrix.
			if (transpose == TransposeOperation.None || transpose == TransposeOperation.Conjugate)
				return matrix.IsComponentWritable(
					startRow + rowStride * row, startColumn + columnStride * column);
			else
				return matrix.IsComponentWritable(
					startColumn + columnStride * column, startRow + rowStride * row);
		}

		/// <summary>
		/// Gets the value of a component.
		/// </summary>
		/// <param name="row">The row of the component to get.</param>
		/// <param name="column">The column of the component to get.</param>
		/// <returns>Returns the component at the specified row and collumn.</returns>
		public override DoubleComplex GetValue(int row, int column)
		{
			switch (transpose)
			{
				case TransposeOperation.None:
					return matrix[startRow + rowStride * row, startColumn + columnStride * column];

				case TransposeOperation.Transpose:
					return matrix[startColumn + columnStride * column, startRow + rowStride * row];

				case TransposeOperation.Conjugate:
					// Conjugate views read and write through conjugation, so the backing matrix
					// keeps its original values.
					var result = matrix[startRow + rowStride * row, startColumn + columnStride * column];
					return result.Conjugate();

				case TransposeOperation.ConjugateTranspose:
					return matrix[startColumn + columnStride * column, startRow + rowStride * row].Conjugate();

				default:
					ThrowException.InvalidOperation();
					return DoubleComplex.NaN;
			}
		}
		/// <summary>
		/// Sets the value of a component.
		/// </summary>
		/// <param name="value">The new value to assign to the component.</param>
		/// <param name="row">The row of the component to get or set.</param>
		/// <param name="column">The column of the component to get or set.</param>
		public override void SetValue(DoubleComplex value, int row, int column)
		{
			switch (transpose)
			{
				case TransposeOperation.None:
					matrix[startRow + rowStride * row, startColumn + columnStride * column] = value;
					break;

				case TransposeOperation.Transpose:
					matrix[startColumn + columnStride * column, startRow + rowStride * row] = value;
					break;

				case TransposeOperation.Conjugate:
					matrix[startRow + rowStride * row, startColumn + columnStride * column] =
						value.Conjugate();
					break;

				case TransposeOperation.ConjugateTranspose:
					matrix[startColumn + columnStride * column, startRow + rowStride * row] =
						value.Conjugate();
					break;
			}
		}

		/// <summary>
		/// Returns the transpose of this matrix.
		/// </summary>
		public override ComplexMatrix Transpose()
		{
			// Transposing swaps None with Transpose and Conjugate with ConjugateTranspose.
			return CreateView(
				transpose == TransposeOperation.None ? TransposeOperation.Transpose
				: transpose == TransposeOperation.Transpose ? TransposeOperation.None
				: transpose == TransposeOperation.Conjugate ? TransposeOperation.ConjugateTranspose
				: TransposeOperation.Conjugate);
		}
		/// <summary>
		/// Returns the complex conjugate of this matrix.
		/// </summary>
		public override ComplexMatrix Conjugate()
		{
			var newTranspose = TransposeOperation.None;
			switch (transpose)
			{
				case TransposeOperation.None:
					newTranspose = TransposeOperation.Conjugate;
					break;
				case TransposeOperation.Transpose:
					newTranspose = TransposeOperation.ConjugateTranspose;
					break;
				case TransposeOperation.Conjugate:
					newTranspose = TransposeOperation.None;
					break;
				case TransposeOperation.ConjugateTranspose:
					newTranspose = TransposeOperation.Transpose;
					break;
			}
			return CreateView(newTranspose);
		}
		/// <summary>
		/// Returns the conjugate transpose of this matrix.
		/// </summary>
		public override ComplexMatrix ConjugateTranspose()
		{
			var newTranspose = TransposeOperation.None;
			switch (transpose)
			{
				case TransposeOperation.None:
					newTranspose = TransposeOperation.ConjugateTranspose;
					break;
				case TransposeOperation.Transpose:
					newTranspose = TransposeOperation.Conjugate;
					break;
				case TransposeOperation.Conjugate:
					newTranspose = TransposeOperation.Transpose;
					break;
				case TransposeOperation.ConjugateTranspose:
					newTranspose = TransposeOperation.None;
					break;
			}

			return CreateView(newTranspose);
		}

		/// <summary>
		/// Creates a view on the same backing window with the specified transpose mode.
		/// </summary>
		private ComplexMatrixView CreateView(TransposeOperation newTranspose)
		{
			bool transposed = transpose == TransposeOperation.Transpose
				|| transpose == TransposeOperation.ConjugateTranspose;
			int rows = transposed ? columnCount : rowCount;
			int columns = transposed ? rowCount : columnCount;
			return new ComplexMatrixView(
				matrix,
				startRow, startRow + (rows - 1) * rowStride, rowStride,
				startColumn, startColumn + (columns - 1) * columnStride, columnStride,
				newTranspose);
		}

		/// <summary>
		/// Returns a view representing the specified row.
		/// </summary>
		/// <param name="row">The index of the row.</param>
		/// <param name="startColumn">The index of the first element of the subvector to retrieve.</param>
		/// <param name="endColumn">The index of the last element of the subvector to retrieve.</param>
		/// <param name="columnStride">The column stride.</param>
		/// <returns>A vector representing the specified row.</returns>
		public override ComplexVector GetRow(int row, int startColumn, int endColumn, int columnStride)
		{
			switch (transpose)
			{
				case TransposeOperation.None:
					// A view row maps onto a backing row with both strides multiplied. For
					// example, a view column stride of 2 with a requested stride of 3 gives a
					// backing stride of 6.
					return matrix.GetRow(
						startRow + rowStride * row,
						this.startColumn + this.columnStride * startColumn,
						this.startColumn + this.columnStride * endColumn,
						this.columnStride * columnStride);
				case TransposeOperation.Transpose:
					return matrix.GetColumn(
						this.startColumn + this.columnStride * row,
						startRow + rowStride * startColumn,
						startRow + rowStride * endColumn,
						rowStride * columnStride);
				case TransposeOperation.Conjugate:
					var result = matrix.GetRow(
						startRow + rowStride * row,
						this.startColumn + this.columnStride * startColumn,
						this.startColumn + this.columnStride * endColumn,
						this.columnStride * columnStride);
					var cResult = result as ComplexVectorView;
					if (cResult == null)
						return new ComplexVectorView(result, 0, result.Length - 1, 1, true);
					else
					{
						// This flips the flag on the vector view returned by the backing matrix,
						// which may be a shared object.
						cResult.conjugate = !(cResult.conjugate);
						return cResult;
					}
				case TransposeOperation.ConjugateTranspose:
					var result2 = matrix.GetColumn(
						this.startColumn + this.columnStride * row,
						startRow + rowStride * startColumn,
						startRow + rowStride * endColumn,
						rowStride * columnStride);
					var cResult2 = result2 as ComplexVectorView;
					if (cResult2 == null)
						return new ComplexVectorView(result2, 0, result2.Length - 1, 1, true);
					else
					{
						cResult2.conjugate = !(cResult2.conjugate);
						return cResult2;
					}
			}
			// An unrecognized transpose mode returns null.
			return null;
		}
		/// <summary>
		/// Returns a view representing the specified column.
		/// </summary>
		/// <param name="column">The index of the column.</param>
		/// <param name="startRow">The index of the first element of the subvector to retrieve.</param>
		/// <param name="endRow">The index of the last element of the subvector to retrieve.</param>
		/// <param name="rowStride">The row stride.</param>
		/// <returns>A vector representing the specified column.</returns>
		public override ComplexVector GetColumn(int column, int startRow, int endRow, int rowStride)
		{
			switch (transpose)
			{
				case TransposeOperation.None:
					return matrix.GetColumn(
						startColumn + columnStride * column,
						this.startRow + this.rowStride * startRow,
						this.startRow + this.rowStride * endRow,
						this.rowStride * rowStride);
				case TransposeOperation.Transpose:
					return matrix.GetRow(
						this.startRow + this.rowStride * column,
						startColumn + columnStride * startRow,
						startColumn + columnStride * endRow,
						columnStride * rowStride);
				case TransposeOperation.Conjugate:
					var result = matrix.GetColumn(
						startColumn + columnStride * column,
						this.startRow + this.rowStride * startRow,
						this.startRow + this.rowStride * endRow,
						this.rowStride * rowStride);
					var cResult = result as ComplexVectorView;
					if (cResult == null)
						return new ComplexVectorView(result, 0, result.Length - 1, 1, true);
					else
					{
						cResult.conjugate = !(cResult.conjugate);
						return cResult;
					}
				case TransposeOperation.ConjugateTranspose:
					var result2 = matrix.GetRow(
						this.startRow + this.rowStride * column,
						startColumn + columnStride * startRow,
						startColumn + columnStride * endRow,
						columnStride * rowStride);
					var cResult2 = result2 as ComplexVectorView;
					if (cResult2 == null)
						return new ComplexVectorView(result2, 0, result2.Length - 1, 1, true);
					else
					{
						cResult2.conjugate = !(cResult2.conjugate);
						return cResult2;
					}
			}
			return null;
		}

		/// <summary>
		/// Detaches a view from the underlying storage.
		/// </summary>
		/// <remarks>
		/// <para>Views are generally backed by another object.
		/// This function detaches the view from its underlying data, making a copy
		/// of the implicated data.
		/// </para>
		/// </remarks>
		[Obsolete("Use of CloneData is not recommended for ComplexMatrixView objects. Use the ToGeneralMatrix method instead.")]
		public override void CloneData()
		{
			// After copying, the view becomes an identity window over a private general matrix.
			matrix = ToGeneralMatrix();
			startRow = startColumn = 0;
			rowStride = columnStride = 1;
			transpose = TransposeOperation.None;
		}

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ComplexMatrixView"/> class.
		/// </summary>
		/// <param name="matrix">A ComplexMatrix to provide a "window" on.</param>
		/// <param name="transposeOperation">Indicates whether to view the transpose
		/// rather than the matrix itself.</param>
		/// <remarks>
		/// <para>The use of the transpose parameter of the synchronous products enables
		/// you to compute vector operations using transposed matrices without actually
		/// creating the transpose matrix.
		/// </para>
		/// </remarks>
		public ComplexMatrixView(ComplexMatrix matrix, TransposeOperation transposeOperation)
			: this(matrix, 0, 0, 1, 0, 0, 1, transposeOperation)
		{
			// This constructor forwards zero end indexes, so the base sizes come out as 1 by 1 and
			// the real sizes are set here.
			if (transpose == TransposeOperation.Transpose
				|| transpose == TransposeOperation.ConjugateTranspose)
			{
				rowCount = matrix.columnCount;
				columnCount = matrix.rowCount;
			}
			else
			{
				rowCount = matrix.rowCount;
				columnCount = matrix.columnCount;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ComplexMatrixView"/> class.
		/// </summary>
		/// <param name="matrix">A ComplexMatrix to provide a "window" on.</param>
		/// <param name="startRow">The start row.</param>
		/// <param name="endRow">The end row.</param>
		/// <param name="rowStride">The row stride.</param>
		/// <param name="startColumn">The start column.</param>
		/// <param name="endColumn">The end column.</param>
		/// <param name="columnStride">The column stride.</param>
		/// <param name="transposeOperation">Indicates whether to view the transpose
		/// rather than the matrix itself.</param>
		/// <remarks>
		/// <para>The use of the transpose parameter of the synchronous products enables
		/// you to compute vector operations using transposed matrices without actually
		/// creating the transpose matrix.
		/// </para>
		/// </remarks>
		public ComplexMatrixView(ComplexMatrix matrix, int startRow, int endRow, int rowStride, int startColumn, int endColumn, int columnStride, TransposeOperation transposeOperation)
			: base(
				1 + (endRow - startRow) / rowStride,
				1 + (endColumn - startColumn) / columnStride)
		{
			if (matrix == null)
				ThrowException.ArgumentNull("matrix");

			this.matrix = matrix;
			this.startRow = startRow;
			this.startColumn = startColumn;
			this.rowStride = rowStride;
			this.columnStride = columnStride;
			this.transpose = transposeOperation;

			if (transpose == TransposeOperation.Transpose
				|| transpose == TransposeOperation.ConjugateTranspose)
			{
				// Base sizes describe the backing window, so transposed modes swap them to give
				// the view's shape.
				int count = rowCount;
				rowCount = columnCount;
				columnCount = count;
			}
		}

		#endregion
	}
}
