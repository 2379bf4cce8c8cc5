namespace Extreme.Mathematics.LinearAlgebra {
	using System;
	using System.Runtime.Serialization;
	using System.Security.Permissions;
	
	/// <summary>
	/// Represents a view into another matrix.
	/// </summary>
	[Serializable]
	public sealed class MatrixView: Matrix, ISerializable {

		private Matrix matrix;
		private int startRow;
		private int startColumn;
		private int rowStride;
		private int columnStride;
		private TransposeOperation transpose;

		/// <summary>
		/// Initializes a new instance of the MatrixView class as a refernece to the original matrix.
		/// </summary>
		/// <param name="matrix">The matrix to create a view into.</param>
		/// <param name="transposeOperation">A transpose operation that is applied when accessing the view.</param>
		public MatrixView(Matrix matrix, TransposeOperation transposeOperation): this(matrix, 0, 0, 1, 0, 0, 1, transposeOperation) {
			// The delegating constructor has already run by the time this check executes, so a
			// null matrix fails there first.
			if (matrix == null) { ThrowException.ArgumentNull("matrix"); }
			// The chained constructor sizes the view as 1 × 1 from the zero ranges. The real
			// dimensions are set here from the source matrix, swapped when the view is transposed.
			if (transpose == TransposeOperation.Transpose
				|| transpose == TransposeOperation.ConjugateTranspose) {
				rowCount = matrix.columnCount;
				columnCount = matrix.rowCount;
			} else {
				rowCount = matrix.rowCount;
				columnCount = matrix.columnCount;
			}
		}

		private MatrixView(SerializationInfo info, StreamingContext context) : base(info, context) {
			double[] data = (double[])info.GetValue("data", typeof(double[]));
			// A deserialized view owns a fresh matrix built from its flattened components, with no
			// offset and no transpose.
			matrix = new GeneralMatrix(rowCount, columnCount, data, true);
			rowStride = columnStride = 1;
		}

		/// <summary>
		/// Initializes a new instance of the MatrixView class.
		/// </summary>
		/// <param name="matrix">The matrix containing the data.</param>
		/// <param name="startRow">The first row of this view.</param>
		/// <param name="endRow">The last row of this view.</param>
		/// <param name="rowStride">The row increment, i.e. the distance between
		/// two rows of this view in the original matrix.</param>
		/// <param name="startColumn">The first column of this view.</param>
		/// <param name="endColumn">The last column of this view.</param>
		/// <param name="columnStride">The column increment, i.e. the distance between
		/// two columns of this view in the original matrix.</param>
		/// <param name="transposeOperation">The transposition operation that should be applied
		/// when accessing this view.</param>
		public MatrixView(Matrix matrix, int startRow, int endRow, int rowStride, int startColumn, int endColumn, int columnStride, TransposeOperation transposeOperation)
			: base(1 + (endRow - startRow) / rowStride, 1 + (endColumn - startColumn) / columnStride) {
			this.matrix = matrix;
			this.startRow = startRow;
			this.startColumn = startColumn;
			this.rowStride = rowStride;
			this.columnStride = columnStride;
			transpose = transposeOperation;
			if (transpose == TransposeOperation.Transpose
				|| transpose == TransposeOperation.ConjugateTranspose) {
				// Offsets and strides stay in source coordinates. Only the reported dimensions are
				// swapped, and every accessor maps the indices back.
				int tmp = rowCount;
				rowCount = columnCount;
				columnCount = tmp;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this matrix has sparse storage.
		/// </summary>
		/// <remarks>
		/// <para>Always returns the IsSparse property of the matrix instance used as source.</para>
		/// </remarks>
		public override bool IsSparse {
			get { return matrix.IsSparse; }
		}

		/// <summary>
		/// Determines whether a component of the matrix can be set by the user.
		/// </summary>
		/// <param name="row">The component's row index.</param>
		/// <param name="column">The component's column index.</param>
		/// <returns>True if the component can be changed; otherwise false.</returns>
		public override bool IsComponentWritable(int row, int column) {
			if (row < 0 || row >= rowCount) { ThrowException.ArgumentOutOfRange("row"); }
			if (column < 0 || column >= columnCount) { ThrowException.ArgumentOutOfRange("column"); }

			if (transpose == TransposeOperation.None) {
				return matrix.IsComponentWritable(startRow + rowStride * row, startColumn + columnStride * column);
			} else {
				// For a transposed view, a view column selects a source row and a view row selects
				// a source column.
				return matrix.IsComponentWritable(startRow + rowStride * column, startColumn + columnStride * row);
			}
		}

		/// <summary>
		/// Gets the value of the specified component.
		/// </summary>
		/// <param name="row">The row index.</param>
		/// <param name="column">The column index.</param>
		/// <returns>The value of the specified component.</returns>
		public override double GetValue(int row, int column) {
			if (transpose == TransposeOperation.None) {
				return matrix[startRow + rowStride * row, startColumn + columnStride * column];
			} else {
				return matrix[startRow + rowStride * column, startColumn + columnStride * row];
			}
		}

		/// <summary>
		/// Sets the value of the specified matrix component.
		/// </summary>
		/// <param name="value">The value to set.</param>
		/// <param name="row">The row index of the component.</param>
		/// <param name="column">The column index of the component.</param>
		public override void SetValue(double value, int row, int column) {
			if (transpose == TransposeOperation.None) {
				matrix[startRow + rowStride * row, startColumn + columnStride * column] = value;
			} else {
				matrix[startRow + rowStride * column, startColumn + columnStride * row] = value;
			}
		}

		/// <summary>
		/// Gets a new matrix which is the transpose of this matrix.
		/// </summary>
		/// <returns>An matrix.</returns>
		/// <remarks>
		/// <para>The Transpose method creates a transposed view of the matrix.
		/// Any operation done on the transposed view is seen in the original matrix.
		/// The Transpose method is implemented by setting the transposed flag on the
		/// original matrix and reassigning rows and columns of the target
		/// accordingly.</para>
		/// </remarks>
		public override Matrix Transpose() {
			// The source extent is recovered by undoing the swap, so the new view covers the same
			// source block with the flag flipped. A conjugate-transpose view becomes untransposed.
			int sourceRows = transpose == TransposeOperation.None ? rowCount : columnCount;
			int sourceColumns = transpose == TransposeOperation.None ? columnCount : rowCount;
			return new MatrixView(matrix, startRow, startRow + rowStride * (sourceRows - 1), rowStride, startColumn, startColumn + columnStride * (sourceColumns - 1), columnStride, transpose == TransposeOperation.None ? TransposeOperation.Transpose : TransposeOperation.None);
		}

		/// <summary>
		/// Gets a range of components from the specified row of this matrix.
		/// </summary>
		/// <param name="row">The row to get components from.</param>
		/// <param name="startColumn">The first column to get.</param>
		/// <param name="endColumn">The last column to get.</param>
		/// <param name="columnStride"></param>
		/// <returns>A vector view into the matrix.</returns>
		public override Vector GetRow(int row, int startColumn, int endColumn, int columnStride) {
			if (transpose == TransposeOperation.None) {
				// Strides compose. A view stride s over a source stride t advances s * t in the
				// source.
				return matrix.GetRow(startRow + rowStride * row, this.startColumn + this.columnStride * startColumn, this.startColumn + this.columnStride * endColumn, this.columnStride * columnStride);
			} else {
				// In a transposed view, a view row is a source column. Its start uses startColumn,
				// and its elements step by rowStride.
				return matrix.GetColumn(this.startColumn + this.columnStride * row, startRow + rowStride * startColumn, startRow + rowStride * endColumn, rowStride * columnStride);
			}
		}

		/// <summary>
		/// Gets a range of components from the specified column of this matrix.
		/// </summary>
		/// <param name="column">The column to get components from.</param>
		/// <param name="startRow">The first row to get.</param>
		/// <param name="endRow">The last row to get.</param>
		/// <param name="rowStride"></param>
		/// <returns>A vector view into the matrix.</returns>
		public override Vector GetColumn(int column, int startRow, int endRow, int rowStride) {
			if (transpose == TransposeOperation.None) {
				return matrix.GetColumn(startColumn + columnStride * column, this.startRow + this.rowStride * startRow, this.startRow + this.rowStride * endRow, this.rowStride * rowStride);
			} else {
				return matrix.GetRow(this.startRow + this.rowStride * column, startColumn + columnStride * startRow, startColumn + columnStride * endRow, columnStride * rowStride);
			}
		}


		/// <summary>
		/// Clones the original matrix data and changes the matrix to reference
		/// this copy rather than the original.
		/// </summary>
		/// <remarks>
		/// <para>After calling this method, changes to the original matrix
		/// are no longer visible in this view and vice versa.
		/// Use of this method is not recommended for MatrixView objects.
		/// </para>
		/// </remarks>
		[Obsolete("Use of CloneData is not recommended for MatrixView objects. Use the ToGeneralMatrix method instead.")]
		public override void CloneData() {
			matrix = ToGeneralMatrix();
			// After copying, the view addresses its own dense matrix directly, so the offsets,
			// strides and transpose flag are reset to identity.
			startRow = startColumn = 0;
			rowStride = columnStride = 1;
			transpose = TransposeOperation.None;
		}

		/// <summary>
		/// Populates a SerializationInfo with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">The SerializationInfo to populate with data.</param>
		/// <param name="context"></param>
		[SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			if (info == null) { ThrowException.ArgumentNull("info"); }
			base.GetObjectData(info, context);

			// Only the visible components are stored, not the whole source matrix. The
			// deserializing constructor rebuilds a plain view from them.
			double[] data = GetComponents();
			info.AddValue("data", data, data.GetType());
		}
	}
}
