/*
 * Checks the arguments of matrix and vector operations and builds the DimensionMismatchException
 * values that those checks throw. The matrix checks take TransposeOperation flags that decide
 * whether an operand's rows and columns are compared as they are or swapped. The side-based
 * CheckCompatibility only reorders its operands and delegates to the left/right overload, which
 * also reports the result's shape through out parameters. The paired exception builders fall back
 * to their single-name form when the first name is null or empty. Slice-range checks and
 * null-tolerant length helpers complete the class.
 */
using System;
using System.Runtime;
using Extreme.Mathematics;

namespace Extreme
{
	internal static class HelperCommon
	{
		public static void CheckMatrixCompatibility(
			Matrix matrix, string paramName,
			Matrix otherMatrix, string otherParamName,
			TransposeOperation transpose)
		{
			// Masking with Transpose drops every other flag bit, so only whether the Transpose bit
			// is set picks the branch below.
			transpose = transpose & TransposeOperation.Transpose;

			if (matrix == null)
				throw new ArgumentNullException(paramName);

			if (otherMatrix == null)
				throw new ArgumentNullException(otherParamName);

			// Without transposition both matrices must have exactly the same shape; rows are
			// checked before columns, so a matrix wrong in both reports the row mismatch.
			if (transpose == TransposeOperation.NoTranspose)
			{
				if (matrix.RowCount != otherMatrix.RowCount)
					throw RowMismatchException(paramName, otherParamName);

				if (matrix.ColumnCount != otherMatrix.ColumnCount)
					throw ColumnMismatchException(paramName, otherParamName);
			}
			else
			{
				// With transposition the matrix must match the other matrix's transposed shape: a
				// 2x3 matrix passes against a 3x2 one. An empty paramName switches to the
				// constructor that names only the other matrix.
				if (matrix.ColumnCount != otherMatrix.RowCount)
				{
					if (string.IsNullOrEmpty(paramName))
						throw new DimensionMismatchException(DimensionType.Row, otherParamName, DimensionType.Column);
					throw new DimensionMismatchException(DimensionType.Column, paramName, DimensionType.Row, otherParamName);
				}

				if (matrix.RowCount != otherMatrix.ColumnCount)
				{
					if (string.IsNullOrEmpty(paramName))
						throw new DimensionMismatchException(DimensionType.Column, otherParamName, DimensionType.Row);
					throw new DimensionMismatchException(DimensionType.Row, paramName, DimensionType.Column, otherParamName);
				}
			}
		}

		/// <summary>
		/// Same layout as CheckMatrixCompatibility, but each dimension only has to be no larger
		/// than the other's. For example, a 2x3 matrix fits a 4x3 one, while a 5x3 matrix throws
		/// the row mismatch.
		/// </summary>
		public static void CheckMatrixFits(
			Matrix matrix, string paramName,
			Matrix otherMatrix, string otherParamName,
			TransposeOperation transpose)
		{
			transpose = transpose & TransposeOperation.Transpose;

			if (matrix == null)
				throw new ArgumentNullException(paramName);

			if (otherMatrix == null)
				throw new ArgumentNullException(otherParamName);

			if (transpose == TransposeOperation.NoTranspose)
			{
				if (matrix.RowCount > otherMatrix.RowCount)
					throw RowMismatchException(paramName, otherParamName);

				if (matrix.ColumnCount > otherMatrix.ColumnCount)
					throw ColumnMismatchException(paramName, otherParamName);
			}
			else
			{
				if (matrix.ColumnCount > otherMatrix.RowCount)
				{
					if (string.IsNullOrEmpty(paramName))
						throw new DimensionMismatchException(DimensionType.Row, otherParamName, DimensionType.Column);
					throw new DimensionMismatchException(DimensionType.Column, paramName, DimensionType.Row, otherParamName);
				}

				if (matrix.RowCount > otherMatrix.ColumnCount)
				{
					if (string.IsNullOrEmpty(paramName))
						throw new DimensionMismatchException(DimensionType.Column, otherParamName, DimensionType.Row);
					throw new DimensionMismatchException(DimensionType.Row, paramName, DimensionType.Column, otherParamName);
				}
			}
		}

		public static void CheckCompatibility(
			MatrixOperationSide side,
			Matrix matrix, TransposeOperation matrixTranspose,
			Matrix otherMatrix, TransposeOperation otherMatrixTranspose,
			out int dimension, out int resultColumnCount)
		{
			// For Right the arguments keep their order; any other side swaps them, so otherMatrix
			// becomes the left operand of the delegated check.
			if (side == MatrixOperationSide.Right)
				CheckCompatibility(matrix, matrixTranspose, otherMatrix, otherMatrixTranspose,
					out dimension, out resultColumnCount);
			else
				CheckCompatibility(otherMatrix, otherMatrixTranspose, matrix, matrixTranspose,
					out dimension, out resultColumnCount);
		}

		public static void CheckCompatibility(
			this Matrix left, TransposeOperation leftTranspose,
			Matrix right, TransposeOperation rightTranspose)
		{
			// The out values are required by the overload it calls and are simply discarded here.
			int dimension, resultColumnCount;
			CheckCompatibility(left, leftTranspose, right, rightTranspose,
				out dimension, out resultColumnCount);
		}

		/// <summary>
		/// NoTranspose and Conjugate keep the left operand's orientation; any other value,
		/// ConjugateTranspose included, takes the swapped branch. The result has dimension rows and
		/// resultColumnCount columns. Example: left 4x3 untransposed and right 5x3 transposed give
		/// 3 equal to 3, so dimension is 4 and resultColumnCount is 5.
		/// </summary>
		public static void CheckCompatibility(
			this Matrix left, TransposeOperation leftTranspose,
			Matrix right, TransposeOperation rightTranspose,
			out int dimension, out int resultColumnCount)
		{
			if (leftTranspose == TransposeOperation.NoTranspose
				|| leftTranspose == TransposeOperation.Conjugate)
			{
				dimension = left.RowCount;

				if (rightTranspose == TransposeOperation.NoTranspose
					|| rightTranspose == TransposeOperation.Conjugate)
				{
					if (left.ColumnCount != right.RowCount)
						throw new DimensionMismatchException(DimensionType.Row, "right", DimensionType.Column);

					resultColumnCount = right.ColumnCount;
				}
				else
				{
					if (left.ColumnCount != right.ColumnCount)
						throw HelperCommon.ColumnMismatchException("right");

					resultColumnCount = right.RowCount;
				}
			}
			else
			{
				dimension = left.ColumnCount;

				if (rightTranspose == TransposeOperation.NoTranspose
					|| rightTranspose == TransposeOperation.Conjugate)
				{
					if (left.RowCount != right.RowCount)
						throw HelperCommon.RowMismatchException("right");

					resultColumnCount = right.ColumnCount;
				}
				else
				{
					if (left.RowCount != right.ColumnCount)
						throw new DimensionMismatchException(DimensionType.Column, "right", DimensionType.Row);

					resultColumnCount = right.RowCount;
				}
			}
		}

		/// <summary>
		/// The vector's length must equal the column count of the effective matrix, and a non-null
		/// resultVector's length its row count. A null resultVector skips that second check, and
		/// any TransposeOperation value outside the four named ones throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public static void CheckCompatibility(
			this Matrix matrix, IVector vector,
			TransposeOperation matrixTranspose, IVector resultVector)
		{
			if (vector == null)
				throw new ArgumentNullException("vector");

			if (matrixTranspose == TransposeOperation.NoTranspose
				|| matrixTranspose == TransposeOperation.Conjugate)
			{
				if (vector.Length != matrix.ColumnCount)
					throw new DimensionMismatchException(DimensionType.Length, "vector", DimensionType.Row);

				if (resultVector != null)
				{
					if (resultVector.Length != matrix.RowCount)
						throw new DimensionMismatchException(DimensionType.Length, "resultVector", DimensionType.Column);
				}
			}
			else if (matrixTranspose == TransposeOperation.Transpose
				|| matrixTranspose == TransposeOperation.ConjugateTranspose)
			{
				if (vector.Length != matrix.RowCount)
					throw new DimensionMismatchException(DimensionType.Length, "vector", DimensionType.Column);

				if (resultVector != null)
				{
					if (resultVector.Length != matrix.ColumnCount)
						throw new DimensionMismatchException(DimensionType.Length, "resultVector", DimensionType.Row);
				}
			}
			else
				throw new ArgumentOutOfRangeException("trans");
		}

		/// <summary>
		/// The transpose flags come before otherMatrix in the parameter list. When both
		/// orientations agree the shapes must be identical; when they differ, each matrix must
		/// match the other's transposed shape.
		/// </summary>
		public static void CheckCompatibility(
			this Matrix matrix, TransposeOperation matrixTranspose,
			TransposeOperation otherMatrixTranspose, Matrix otherMatrix)
		{
			if ((matrixTranspose == TransposeOperation.NoTranspose
				|| matrixTranspose == TransposeOperation.Conjugate)
				&& (otherMatrixTranspose == TransposeOperation.NoTranspose
					|| otherMatrixTranspose == TransposeOperation.Conjugate))
			{
				if (matrix.ColumnCount != otherMatrix.ColumnCount)
					throw ColumnMismatchException("matrix");

				if (matrix.RowCount != otherMatrix.RowCount)
					throw RowMismatchException("matrix");
			}
			else if (matrixTranspose == TransposeOperation.NoTranspose
				|| matrixTranspose == TransposeOperation.Conjugate)
			{
				if (matrix.ColumnCount != otherMatrix.RowCount)
					throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Column);

				if (matrix.RowCount != otherMatrix.ColumnCount)
					throw new DimensionMismatchException(DimensionType.Column, "matrix", DimensionType.Row);
			}
			else if (otherMatrixTranspose == TransposeOperation.NoTranspose
				|| otherMatrixTranspose == TransposeOperation.Conjugate)
			{
				if (matrix.ColumnCount != otherMatrix.RowCount)
					throw new DimensionMismatchException(DimensionType.Row, "matrix", DimensionType.Column);

				if (matrix.RowCount != otherMatrix.ColumnCount)
					throw new DimensionMismatchException(DimensionType.Column, "matrix", DimensionType.Row);
			}
			else
			{
				if (matrix.ColumnCount != otherMatrix.ColumnCount)
					throw ColumnMismatchException("matrix");

				if (matrix.RowCount != otherMatrix.RowCount)
					throw RowMismatchException("matrix");
			}
		}

		/// <summary>
		/// Plain shape equality with null checks and no transpose handling, used where both
		/// matrices take part unchanged.
		/// </summary>
		public static void CheckMatrixCompatibility(
			string thisParamName, Matrix thisMatrix,
			string otherParamName, Matrix otherMatrix)
		{
			if (thisMatrix == null)
				throw new ArgumentNullException(thisParamName);

			if (otherMatrix == null)
				throw new ArgumentNullException(otherParamName);

			if (thisMatrix.RowCount != otherMatrix.RowCount)
				throw RowMismatchException(thisParamName, otherParamName);

			if (thisMatrix.ColumnCount != otherMatrix.ColumnCount)
				throw ColumnMismatchException(thisParamName, otherParamName);
		}

		public static void CheckVectorCompatibility(
			string thisParamName, IVector thisVector,
			string otherParamName, IVector otherVector)
		{
			if (thisVector == null)
				throw new ArgumentNullException(thisParamName);

			if (otherVector == null)
				throw new ArgumentNullException(otherParamName);

			// A length mismatch between vectors is reported through the column form of the
			// exception.
			if (thisVector.Length != otherVector.Length)
				throw ColumnMismatchException(thisParamName, otherParamName);
		}

		public static DimensionMismatchException RowMismatchException(string otherParamName)
		{
			return new DimensionMismatchException(DimensionType.Row, otherParamName, DimensionType.Row);
		}

		public static DimensionMismatchException RowMismatchException(
			string matrixDimensionName, string otherMatrixDimensionName)
		{
			// With no matrix name only the other name is passed on; otherwise the other name comes
			// first and matrixDimensionName last.
			if (string.IsNullOrEmpty(matrixDimensionName))
				return RowMismatchException(otherMatrixDimensionName);
			else
				return new DimensionMismatchException(DimensionType.Row,
					otherMatrixDimensionName, DimensionType.Row,
					matrixDimensionName);
		}

		public static DimensionMismatchException ColumnMismatchException(string otherParamName)
		{
			return new DimensionMismatchException(DimensionType.Column, otherParamName, DimensionType.Column);
		}

		public static DimensionMismatchException ColumnMismatchException(
			string matrixDimensionName, string otherMatrixDimensionName)
		{
			// Unlike the row version, the named form passes matrixDimensionName first and
			// otherMatrixDimensionName last.
			if (string.IsNullOrEmpty(matrixDimensionName))
				return ColumnMismatchException(otherMatrixDimensionName);
			else
				return new DimensionMismatchException(DimensionType.Column,
					matrixDimensionName, DimensionType.Column,
					otherMatrixDimensionName);
		}

		public static DimensionMismatchException MatrixNotSquareException(string paramName)
		{
			// An empty name selects the instance message with empty dimension names; otherwise
			// both dimensions carry paramName in the named message.
			if (paramName.Length == 0)
				return new DimensionMismatchException(
					Properties.Resources.matrixNotSquareInstance,
					null,
					DimensionType.Row, string.Empty,
					DimensionType.Column, string.Empty);
			else
				return new DimensionMismatchException(
					Properties.Resources.matrixNotSquare,
					null,
					DimensionType.Row, paramName,
					DimensionType.Column, paramName);
		}

		public static DimensionMismatchException MatrixNotSquareException()
		{
			return new DimensionMismatchException(
				Properties.Resources.matrixNotSquareInstance,
				null,
				DimensionType.Row, string.Empty,
				DimensionType.Column, string.Empty);
		}

		/// <summary>
		/// Both indexes must be non-negative before the segment end is checked. Example: with
		/// paramLength 10, start 7 and length 4 reach 11 and throw, while start 10 and length 0
		/// pass as an empty segment at the end.
		/// </summary>
		public static void CheckIndexing(string paramName, int paramLength, int startIndex, int length)
		{
			if (startIndex < 0)
				throw new ArgumentOutOfRangeException("startIndex");
			if (length < 0)
				throw new ArgumentOutOfRangeException("length");

			// Throw an exception if the segment is inside the vector, but reaches beyond the end.
			if (startIndex + length > paramLength)
			{
				string messageFormat =
					Properties.Resources.segmentLengthTooLong;
				// The resource string is a format string that receives paramName as its only
				// argument.
				string message = string.Format(messageFormat, paramName);
				throw new ArgumentException(message);
			}
		}

		public static int Length<T>(Vector<T> vector)
		{
			// A null vector counts as length zero instead of throwing.
			return (vector == null) ? 0 : vector.Length;
		}

		public static int Length<T>(T[] vector)
		{
			// Same null-as-zero rule for plain arrays.
			return (vector == null) ? 0 : vector.Length;
		}
	}
}
